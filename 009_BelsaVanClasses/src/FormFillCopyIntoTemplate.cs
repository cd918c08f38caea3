/*
 * Names an account, a node and a string destination id for copying form fill data into a template.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class FormFillCopyIntoTemplate
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("nodeId")]
        public long NodeId { get; set; }

        [JsonProperty("destinationId")]
        public string DestinationId { get; set; }
    }
}
