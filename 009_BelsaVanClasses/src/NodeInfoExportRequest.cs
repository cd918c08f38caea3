/*
 * Describes an export request: which numeric node IDs to export, the destination ID, the account
 * ID, and four independent flags for drawers, folders, files and children. It holds no logic; each
 * flag is a plain boolean that defaults to false when missing from the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class NodeInfoExportRequest
    {
        [JsonProperty("nodeIds")]
        public List<long> NodeIds { get; set; }

        [JsonProperty("destinationId")]
        public long DestinationId { get; set; }

        [JsonProperty("includeDrawers")]
        public bool IncludeDrawers { get; set; }

        [JsonProperty("includeFolders")]
        public bool IncludeFolders { get; set; }

        [JsonProperty("includeFiles")]
        public bool IncludeFiles { get; set; }

        [JsonProperty("includeChildren")]
        public bool IncludeChildren { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }
}
