/*
 * Holds one mail server setting: the address, server host and port, credentials, SSL flag and
 * authentication type, with an optional link to an external authorization and its provider. A
 * failure count, the last failure text and an in-failure flag record its error state, all under
 * camelCase JSON keys.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class EmailSetting
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("accountID")]
        public int? AccountID { get; set; }

        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("serverAddress")]
        public string ServerAddress { get; set; }

        [JsonProperty("serverPort")]
        public int ServerPort { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("enableSSL")]
        public bool EnableSSL { get; set; }

        [JsonProperty("settingType")]
        public EmailSettingTypeEnum SettingType { get; set; }

        [JsonProperty("isAccountSetting")]
        public bool IsAccountSetting { get; set; }

        [JsonProperty("failureCount")]
        public int FailureCount { get; set; }

        [JsonProperty("lastFailureMessage")]
        public string LastFailureMessage { get; set; }

        [JsonProperty("inFailure")]
        public bool InFailure { get; set; }

        [JsonProperty("authType")]
        public EmailAuthTypeEnum AuthType { get; set; }

        /// <summary>
        /// Mapped to the shorter JSON key externalAuthID and nullable, so JSON may carry no
        /// external authorization.
        /// </summary>
        [JsonProperty("externalAuthID")]
        public long? ExternalAuthorizationID { get; set; }

        [JsonProperty("externalAuthProviderType")]
        public ExternalAuthenticationProviderEnum ExternalAuthProviderType { get; set; }

        [JsonProperty("expiration")]
        public long Expiration { get; set; }

        /// <summary>
        /// JsonIgnore keeps AuthToken out of Newtonsoft serialization in both directions, so it is
        /// only filled in code and is never read from or written to JSON.
        /// </summary>
        [JsonIgnore]
        public string AuthToken { get; set; }
    }
}
