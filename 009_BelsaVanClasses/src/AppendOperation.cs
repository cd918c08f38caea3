/*
 * Request to join one node's content onto another: DestNode and AppendNode each carry an optional
 * node id, a password and file data, with flags to prepend instead of append and to delete the
 * appended node, plus a comment for the resulting file version.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class AppendOperation
    {
        [JsonProperty(PropertyName = "destNode")]
        public AppendNode DestNode { get; set; }

        [JsonProperty(PropertyName = "appendNode")]
        public AppendNode AppendNode { get; set; }

        [JsonProperty(PropertyName = "deleteAppendedNode")]
        public bool DeleteAppendedNode { get; set; }

        [JsonProperty(PropertyName = "isPrependOperation")]
        public bool IsPrependOperation { get; set; }

        [JsonProperty(PropertyName = "fileVersionComment")]
        public string FileVersionComment { get; set; }
    }

    public class AppendNode
    {
        /// <summary>
        /// Nullable, so a node can be sent without any id.
        /// </summary>
        [JsonProperty(PropertyName = "nodeId")]
        public long? NodeId { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "fileData")]
        public string FileData { get; set; }
    }
}
