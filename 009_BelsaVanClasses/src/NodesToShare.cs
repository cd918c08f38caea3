/*
 * Groups nodes for a sharing operation into the top-level nodes, the nodes that can be shared, and
 * a map from a top-level node ID, keyed as a string, to the nodes that fail under it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using BelsaVan.Enums;
namespace BelsaVan.Classes
{
    public class NodesToShare
    {
        [JsonProperty("topLevelNodesToShare")]
        public List<Node> TopLevelNodesToShare { get; set; }

        [JsonProperty("shareableNodes")]
        public List<Node> ShareableNodes { get; set; }

        [JsonProperty("topLevelNodeIdToFailingNodes")]
        public Dictionary<string, List<Node>> TopLevelNodeIdToFailingNodes { get; set; }
    }
}
