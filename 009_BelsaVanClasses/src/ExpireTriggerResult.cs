/*
 * Outcome of expiring one trigger; the JSON key wasSuccessful is bound to the property Successful,
 * so renaming either side breaks the mapping.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ExpireTriggerResult
    {
        [JsonProperty("triggerId")]
        public long TriggerId { get; set; }

        [JsonProperty("wasSuccessful")]
        public bool Successful { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
