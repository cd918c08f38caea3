/*
 * Wraps one count in a JSON object under the key count.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class FormFillTemplateCount
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
