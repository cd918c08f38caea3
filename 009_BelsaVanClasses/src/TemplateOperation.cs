/*
 * One template to apply, given by node ID, with flags for overwriting and for ignoring warning
 * actions. The batch operations carry lists of these.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class TemplateOperation
    {
        [JsonProperty("templateNodeID")]
        public long TemplateNodeID { get; set; }
        
        [JsonProperty("overwrite")]
        public bool Overwrite { get; set; }
        
        [JsonProperty("ignoreWarningActions")]
        public bool IgnoreWarningActions { get; set; }
    }
}
