/*
 * Two JSON shapes for tags: Tag holds an account, a name and the list of node IDs it is attached
 * to, while TagNode is a single tag-to-node link row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class Tag
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("nodeIDs")]
        public List<long> NodeIDs { get; set; }
    }

    public class TagNode
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("tagID")]
        public long TagID { get; set; }

        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
    }
}
