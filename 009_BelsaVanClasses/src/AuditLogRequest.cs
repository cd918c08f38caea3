/*
 * Pairs one system action with one numeric node ID in a JSON request body, under the keys action
 * and nodeId.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AuditLogRequest
    {
        [JsonProperty("action")]
        public SystemActionEnum Action { get; set; }

        [JsonProperty("nodeId")]
        public long NodeId { get; set; }
    }
}
