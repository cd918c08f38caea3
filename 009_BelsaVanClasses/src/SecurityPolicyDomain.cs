/*
 * One allowed domain string under a security policy, linked by policy ID and account ID, as sent
 * in the policy's domains list.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class SecurityPolicyDomain
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("securityPolicyID")]
        public int SecurityPolicyID { get; set; }
        
        [JsonProperty("domain")]
        public string Domain { get; set; }
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }
}
