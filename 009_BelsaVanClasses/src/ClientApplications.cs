/*
 * Describes a registered client application: its secret and the switches that govern how it may
 * sign in. It also describes the reply to a refresh-token exchange, which carries new access and
 * refresh tokens or an error text. HasError lets callers check that text before they use the
 * tokens.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ClientApplication
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("website")]
        public string Website { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("organization")]
        public string Organization { get; set; }
        [JsonProperty("acceptedTermsOfUse")]
        public bool AcceptedTermsOfUse { get; set; }
        /// <summary>
        /// The secret is a Guid, so a JSON value that is not a valid Guid string fails to
        /// deserialize.
        /// </summary>
        [JsonProperty("applicationSecret")]
        public Guid ApplicationSecret { get; set; }
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }
        [JsonProperty("allowRefreshToken")]
        public bool AllowRefreshToken { get; set; }
        [Obsolete]
        [JsonProperty("requiredAccountFeatureType")]
        public AccountFeatureEnum? RequiredAccountFeatureType { get; }
        [JsonProperty("isImportTool")]
        public bool IsImportTool { get; set; }
        [JsonProperty("allowOneTimeTokenBrowserSession")]
        public bool AllowOneTimeTokenBrowserSession { get; set; }

        public ClientApplication()
        {
        }
    }

    public class RefreshTokenResponse
    {
        [JsonProperty("authenticationType")] 
        public string OAuthenticationType { get; set; }

        [JsonProperty("userName")] 
        public string UserName { get; set; }

        [JsonProperty("userId")] 
        public long UserId { get; set; }

        /// <summary>
        /// Both tokens are Guid values, so JSON text that is not a valid Guid fails to deserialize
        /// rather than being stored as-is.
        /// </summary>
        [JsonProperty("accessToken")] 
        public Guid AccessToken { get; set; }
        
        [JsonProperty("refreshToken")]
        public Guid RefreshToken { get; set; }

        /// <summary>
        /// The refresh time passes through DateUtcConverter, as the dates of other models in this
        /// namespace do.
        /// </summary>
        [JsonProperty("lastRefreshedOn")]
        [JsonConverter(typeof(Utilities.DateUtcConverter))]
        public DateTime LastRefreshedOn { get; set; }

        [JsonProperty("error")] 
        public string Error { get; set; }

        /// <summary>
        /// True for any non-empty Error text. An empty string counts as no error, the same as null.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(Error);
    }
}
