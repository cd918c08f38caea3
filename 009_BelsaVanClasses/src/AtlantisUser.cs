/*
 * JSON shape pairing a user ID with signatures and stamps, each carried as one string rather than
 * a list.
 */
namespace BelsaVan.Classes
{
	public class AtlantisUser
	{
		[Newtonsoft.Json.JsonProperty("userId")]
		public string UserId { get; set; }

		[Newtonsoft.Json.JsonProperty("signatures")]
		public string Signatures { get; set; }

		[Newtonsoft.Json.JsonProperty("stamps")]
		public string Stamps { get; set; }
	}
}
