/*
 * Describes one outgoing API call for an account: the target URL, the method, and the system type
 * and id of the entity concerned.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ApiCalloutDetails
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }
        
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("method")]
        public ApiCalloutMethodEnum Method { get; set; }

        [JsonProperty("systemType")]
        public SystemTypeEnum SystemType { get; set; }

        [JsonProperty("entityId")]
        public string EntityId { get; set; }
    }
}
