/*
 * One user's role in one account, with the account name, creator email, role ID and type, and a
 * flag to hide that account's workspace.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
	public class UserRolePreference
	{
		[JsonProperty("userID")]
		public long UserID { get; set; }

		[JsonProperty("accountID")]
		public int AccountID { get; set; }

		[JsonProperty("accountName")]
		public string AccountName { get; set; }

		[JsonProperty("createdByEmail")]
		public string CreatedByEmail { get; set; }

		[JsonProperty("roleID")]
		public long RoleID { get; set; }

		[JsonProperty("roleType")]
		public RoleEnum RoleType { get; set; }

		[JsonProperty("hideAccountWorkSpace")]
		public bool HideAccountWorkSpace { get; set; }
	}
}
