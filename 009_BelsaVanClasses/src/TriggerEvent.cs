/*
 * One event an event trigger watches: a system action on a system type, optionally tied to a
 * profile item by ID; the nullable target allows events with no item.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class TriggerEvent
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("triggerEventAction")]
        public SystemActionEnum TriggerEventAction { get; set; }

        [JsonProperty("systemType")]
        public SystemTypeEnum SystemType { get; set; }

        [JsonProperty("targetProfileItemID")]
        public long? TargetProfileItemID { get; set; }
    }
}
