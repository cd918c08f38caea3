/*
 * Pairs a nullable password expiration date with the session timeout validation data.
 */
using Newtonsoft.Json;
using System;

namespace BelsaVan.Classes
{
	public class UserSecurityValidation
	{
		[JsonProperty("passwordExpirationDate")]
		public DateTime? PasswordExpirationDate { get; set; }

		[JsonProperty("sessionSecurityValidation")]
		public SessionSecurityValidation SessionSecurityValidation { get; set; }
	}
}
