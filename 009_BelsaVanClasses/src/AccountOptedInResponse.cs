/*
 * Carries one JSON flag saying whether the user is a member of an opted-in account.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class AccountOptedInResponse
    {
        [JsonProperty("userIsMemberOfOptedInAccount")]
        public bool UserIsMemberOfOptedInAccount { get; set; }
    }
}
