/*
 * Bundles a node ID, an access token and a nested SearchRequest into one JSON request body; the
 * search part keeps the key layout of its own type.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ClientPreviewRequest
    {
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }

        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("searchRequest")]
        public SearchRequest SearchRequest { get; set; }
    }
}
