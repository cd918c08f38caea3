/*
 * Two request bodies for setting a new password. PasswordResetRequest identifies the reset by user
 * name, user ID and reset token. ExpiredPasswordResetRequest identifies it by user name and the
 * expired password. Both carry the new password as a string.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
	public class PasswordResetRequest
	{
		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("userID")]
		public int UserID { get; set; }

		[JsonProperty("resetToken")]
		public string ResetToken { get; set; }

		[JsonProperty("newPassword")]
		public string NewPassword { get; set; }
	}

	public class ExpiredPasswordResetRequest
	{
		[JsonProperty("userName")]
		public string UserName { get; set; }

		[JsonProperty("expiredPassword")]
		public string ExpiredPassword { get; set; }

		[JsonProperty("newPassword")]
		public string NewPassword { get; set; }
	}
}
