/*
 * A named annotation on a node, holding its data as a string, with an int id and a long node id.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class NodeAnnotation
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; }
    }
}
