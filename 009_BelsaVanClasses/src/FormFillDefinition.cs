/*
 * A form fill definition: an optional profile link, a template flag, the definition as a string, a
 * nullable override flag, a version number and its owning account.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class FormFillDefinition
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("profileID")]
        public int? ProfileID { get; set; }
        [JsonProperty("isTemplate")]
        public bool IsTemplate { get; set; }
        [JsonProperty("definitionData")]
        public string DefinitionData { get; set; }
        [JsonProperty("override")]
        public bool? Override { get; set; }
        [JsonProperty("version")]
        public long Version { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }
}
