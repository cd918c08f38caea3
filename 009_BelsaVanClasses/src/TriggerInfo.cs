/*
 * Typed info entry attached to a trigger and linked back by TriggerId; the value is kept as a
 * string beside a display form and an asset-type string, so readers interpret it by InfoType.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class TriggerInfo
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("triggerId")]
        public long TriggerId { get; set; }

        [JsonProperty("infoType")]
        public TriggerInfoEnum InfoType { get; set; }

        [JsonProperty("infoValue")]
        public string InfoValue { get; set; }

        [JsonProperty("infoDisplayValue")]
        public string InfoDisplayValue { get; set; }

        [JsonProperty("infoAssetTypeValue")]
        public string InfoAssetTypeValue { get; set; }
    }
}
