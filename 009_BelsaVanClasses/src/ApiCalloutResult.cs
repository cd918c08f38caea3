/*
 * Outcome of an API callout, echoing the method, entity and account of the call with a success
 * flag and message.
 */
using System.Net.Http;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ApiCalloutResult
    {
        [JsonProperty("method")]
        public ApiCalloutMethodEnum Method { get; set; }

        [JsonProperty("systemType")]
        public SystemTypeEnum SystemType { get; set; }

        [JsonProperty("entityId")]
        public string EntityId { get; set; }

        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("isSuccessful")]
        public bool IsSuccessful { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Exception and the raw HttpResponseMessage are JsonIgnore, so they stay in memory and
        /// never appear in serialized output.
        /// </summary>
        [JsonIgnore]
        public System.Exception Exception { get; set; }

        [JsonIgnore]
        public HttpResponseMessage ResponseMessage { get; set; }
    }
}
