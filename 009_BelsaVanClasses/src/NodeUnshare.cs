/*
 * Unshare request: a removeNodeShare flag and a list of node ids under removeNodeIDs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class NodeUnshare
    {
        [JsonProperty("removeNodeShare")]
        public bool removeNodeShare { get; set; }
        [JsonProperty("removeNodeIDs")]
        public List<long> removeNodeIDs { get; set; }
    }
}
