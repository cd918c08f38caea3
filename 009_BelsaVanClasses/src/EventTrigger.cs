/*
 * Trigger subtype that adds the list of events it reacts to and its watermark options; the Trigger
 * converter creates it when triggerType reads as Event.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class EventTrigger : Trigger
    {
        [JsonProperty("triggerEvents")]
        public List<TriggerEvent> TriggerEvents { get; set; }

        
        [JsonProperty("watermarkOptions")]
        public WatermarkOptions WatermarkOptions { get; set; }
    }
}
