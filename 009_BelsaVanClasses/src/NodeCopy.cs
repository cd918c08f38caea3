using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    /// <summary>
    /// One destination with one or more source ids, all as strings.
    /// </summary>
    public class NodeCopy
    {
        [JsonProperty("destinationNodeID")]
        public string DestinationNodeID { get; set; }

        /// <summary>
        /// This is a list that will include the SourceNodeIDs
        /// </summary>
        [JsonProperty("sourceNodeIDs")]
        public List<string> SourceNodeIDs { get; set; }
    }
}
