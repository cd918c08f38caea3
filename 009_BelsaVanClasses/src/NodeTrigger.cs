/*
 * Binds one Trigger to a node ID with an inheritance behavior value for JSON exchange. The trigger
 * property carries Json.NET type-name handling settings.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class NodeTrigger
    {
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }

        [JsonProperty("trigger", ItemTypeNameHandling = TypeNameHandling.Objects)]
        public Trigger Trigger { get; set; }

        [JsonProperty("inheritanceBehavior")]
        public InheritanceEnum InheritanceBehavior { get; set; }
    }
}
