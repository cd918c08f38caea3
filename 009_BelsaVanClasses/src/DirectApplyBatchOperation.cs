/*
 * JSON payload that pairs a list of node IDs with an account ID and the template operations to
 * apply to all of them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class DirectApplyBatchOperation
    {
        [JsonProperty("nodeIds")]
        public List<long> NodeIds { get; set; }
        
        [JsonProperty("accountId")]
        public int AccountID { get; set; }
        
        [JsonProperty("templateOperations")]
        public List<TemplateOperation> TemplateOperations { get; set; }
    }
}
