/*
 * One IP address entry of a security policy, kept as a raw string with no parsing or format check,
 * plus policy and account IDs.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class SecurityPolicyIpAddress
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("securityPolicyID")]
        public int SecurityPolicyID { get; set; }
        
        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }
}
