/*
 * Request bodies that pair a payload, an email setting, an email provider selection or a user,
 * with AnonymousEndpointAccess credentials, plus a per-user result of a security policy compliance
 * check.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class EmailSettingAnonymous
    {
        [JsonProperty(PropertyName="emailSetting")]
        public EmailSetting EmailSetting { get; set; }

        [JsonProperty(PropertyName="anonymousEndpointAccess")]
        public AnonymousEndpointAccess AnonymousEndpointAccess { get; set; }
    }

    /// <summary>
    /// Names a provider by authentication area, setting type, authentication id and user id instead
    /// of carrying a full EmailSetting.
    /// </summary>
    public class EmailProviderAnonymous
    {
        [JsonProperty(PropertyName="externalAuthenticationArea")]
        public ExternalAuthenticationAreaEnum ExternalAuthenticationArea { get; set; }

        [JsonProperty(PropertyName="settingType")]
        public EmailSettingTypeEnum SettingType { get; set; }

        [JsonProperty(PropertyName="authenticationId")]
        public long AuthenticationId { get; set; }

        [JsonProperty(PropertyName="userId")]
        public long UserId { get; set; }

        [JsonProperty(PropertyName="anonymousEndpointAccess")]
        public AnonymousEndpointAccess AnonymousEndpointAccess { get; set; }
    }

    public class UserAnonymous
    {
        [JsonProperty(PropertyName="user")]
        public User User { get; set; }
        
        [JsonProperty(PropertyName="anonymousEndpointAccess")]
        public AnonymousEndpointAccess AnonymousEndpointAccess { get; set; }
    }

    /// <summary>
    /// Carries one user id and a single pass flag for the outgoing email setting; no other policy
    /// results are included.
    /// </summary>
    public class UserSecurityPoliciesCompliancyResult
    {
        [JsonProperty(PropertyName="userId")]
        public long UserId { get; set; }

        [JsonProperty(PropertyName="isOutgoingEmailSettingPassing")]
        public bool IsOutgoingEmailSettingPassing { get; set; }
    }
}
