/*
 * Session timeout data for a role and account; MaxSessionTimeout is nullable, so a missing maximum
 * stays distinct from zero, while CurrentSessionTimeout is always a number.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
	public class SessionSecurityValidation
	{
		[JsonProperty("maxSessionTimeout")]
		public int? MaxSessionTimeout { get; set; }

		[JsonProperty("currentSessionTimeout")]
		public int CurrentSessionTimeout { get; set; }

		[JsonProperty("roleId")]
		public long RoleId { get; set; }

		[JsonProperty("accountId")]
		public int AccountId { get; set; }
	}
}
