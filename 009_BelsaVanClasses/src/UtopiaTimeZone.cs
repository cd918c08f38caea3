/*
 * A time zone as a string ID and display name for JSON.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class UtopiaTimeZone
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
    }
}
