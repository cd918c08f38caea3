/*
 * JSON pair of a user name and password under the keys userName and password.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
	public class SecurityPolciyCompliance
	{
		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }
	}
}
