/*
 * Two request bodies for starting a password reset. RequestPasswordReset names the user, the reset
 * type and whether the user is new. ResetTypesRequest carries only the user name.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
	public class RequestPasswordReset
    {
        [JsonProperty("userName")]
		public string UserName { get; set; }

        [JsonProperty("resetType")]
		public ResetPasswordTypeEnum ResetType { get; set; }

        [JsonProperty("isNewUser")]
		public bool IsNewUser { get; set; }
    }

	public class ResetTypesRequest
	{
        [JsonProperty("userName")]
		public string UserName { get; set; }
	}
}
