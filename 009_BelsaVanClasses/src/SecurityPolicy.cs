/*
 * Holds one account's security policy for JSON exchange: password composition rules and length,
 * MFA, login-time and IP restrictions, allowed domains, SSO, outgoing email and session timeout.
 * The child lists hold LoginTime, IpAddress and Domain records. Each child carries its own policy
 * and account IDs, and nothing here keeps them equal to the parent's.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class SecurityPolicy
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("passwordLowerCase")]
        public bool PasswordLowerCase { get; set; }
        
        [JsonProperty("passwordUpperCase")]
        public bool PasswordUpperCase { get; set; }
        
        [JsonProperty("passwordNumbers")]
        public bool PasswordNumbers { get; set; }
        
        [JsonProperty("passwordSpecialCharacters")]
        public bool PasswordSpecialCharacters { get; set; }
        
        [JsonProperty("minimumPasswordLength")]
        public int MinimumPasswordLength { get; set; }
        
        /// <summary>
        /// Nullable ints and the nullable enum stay null when the JSON value is null or the key is
        /// absent, while the plain ints fall to 0.
        /// </summary>
        [JsonProperty("passwordChangeFrequency")]
        public int? PasswordChangeFrequency { get; set; }
        
        [JsonProperty("mfaIsRequired")]
        public bool MfaIsRequired { get; set; }
        
        [JsonProperty("mfaType")]
        public MfaTypeEnum? MfaType { get; set; }
        
        [JsonProperty("mfaRequiredDays")]
        public int? MfaRequiredDays { get; set; }
        
        /// <summary>
        /// The flags and their lists are independent properties: setting SpecificLoginTimes or
        /// SpecificIpAddresses neither fills nor checks LoginTimes or IpAddresses.
        /// </summary>
        [JsonProperty("specificLoginTimes")]
        public bool SpecificLoginTimes { get; set; }
        
        [JsonProperty("specificIpAddresses")]
        public bool SpecificIpAddresses { get; set; }
        
        /// <summary>
        /// Lists are null, not empty, when the key is missing from the JSON.
        /// </summary>
        [JsonProperty("loginTimes")]
        public List<SecurityPolicyLoginTime> LoginTimes { get; set; }
        
        [JsonProperty("ipAddresses")]
        public List<SecurityPolicyIpAddress> IpAddresses { get; set; }
        
        [JsonProperty("domains")]
        public List<SecurityPolicyDomain> Domains { get; set; }
        
        [JsonProperty("ssoIsRequired")]
        public bool SsoIsRequired { get; set; }
        
        [JsonProperty("outgoingEmailSettingIsRequired")]
        public bool OutgoingEmailSettingIsRequired { get; set; }
        
        [JsonProperty("maxSessionTimeout")]
        public int? MaxSessionTimeout { get; set; }
    }
}
