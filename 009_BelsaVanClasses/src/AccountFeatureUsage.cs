/*
 * Reports how many of one feature type an account has used; only account, feature type and count
 * travel in JSON.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AccountFeatureUsage
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("featureType")]
        public AccountFeatureEnum FeatureType { get; set; }

        [JsonProperty("numberUsed")]
        public long NumberUsed { get; set; }
        
        /// <summary>
        /// MaxCount and HashesAreValid are JsonIgnore, so they are never written out nor filled on
        /// read and exist only in memory.
        /// </summary>
        [JsonIgnore]
        public long MaxCount { get; set; }

        [JsonIgnore]
        public bool HashesAreValid { get; set; }
    }
}
