/*
 * JSON payload that applies template operations to a single node ID in an account. Unlike the
 * direct batch, it names one node under the key "nodeID".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class MassApplyBatchOperation
    {
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        
        [JsonProperty("templateOperations")]
        public List<TemplateOperation> TemplateOperations { get; set; }
    }
}
