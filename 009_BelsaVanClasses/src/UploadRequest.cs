/*
 * Upload request: the target node id, an existing upload identifier, the content length and a
 * comment.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class UploadRequest
    {
        [JsonProperty("nodeID")]
        public string NodeID { get; set; }

        [JsonProperty("existingIdentifier")]
        public string ExistingIdentifier { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
