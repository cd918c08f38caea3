/*
 * Outcome of expiring one inherited time trigger: the trigger's ID, a success flag and an error
 * message, mapped to camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ExpireInheritedTriggerResult
    {
        [JsonProperty("inheritedTimeTriggerId")]
        public long InheritedTimeTriggerId { get; set; }

        [JsonProperty("wasSuccessful")]
        public bool WasSuccessful { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
