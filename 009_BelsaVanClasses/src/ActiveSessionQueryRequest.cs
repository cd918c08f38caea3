/*
 * JSON request shape for an active-session query: a paging start and count, a search string, an
 * application ID and a flag to exclude the current user.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
	public class ActiveSessionQueryRequest
	{
		[JsonProperty("start")]
		public int Start { get; set; }

		[JsonProperty("count")]
		public int Count { get; set; }

		[JsonProperty("search")]
		public string Search { get; set; }

		[JsonProperty("applicationID")]
		public string ApplicationID { get; set; }

		[JsonProperty("excludeCurrentUser")]
		public bool ExcludeCurrentUser { get; set; }
	}
}
