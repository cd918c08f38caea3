/*
 * JSON reply saying whether the session is authenticated.
 */
using Newtonsoft.Json;

namespace SharedLogic.ClientApi.Classes
{
	public class IsUserAuthenticatedResponse
	{
		[JsonProperty("isAuthenticated")]
		public bool IsAuthenticated { get; set; }
	}
}
