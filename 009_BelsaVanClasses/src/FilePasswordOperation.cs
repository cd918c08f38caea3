/*
 * Request to act on a node's password: the node id, the current and new password, and which
 * FilePasswordOperationEnum operation to run.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class FilePasswordOperation
    {
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
        [JsonProperty("currentPassword")]
        public string CurrentPassword { get; set; }
        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }
        [JsonProperty("operation")]
        public FilePasswordOperationEnum Operation { get; set; }
    }
}
