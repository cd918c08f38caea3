/*
 * Describes one external authentication provider as exchanged in JSON: its type, display name,
 * authentication and logo URLs, an authenticated flag and the area it belongs to.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ExternalOAuth
    {
        [JsonProperty("authenticationType")]
        public ExternalAuthenticationProviderEnum AuthenticationType { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("isAuthenticated")]
        public bool IsAuthenticated { get; set; }

        [JsonProperty("authenticationUrl")]
        public string AuthenticationUrl { get; set; }

        [JsonProperty("logoUrl")]
        public string LogoUrl { get; set; }

        [JsonProperty("area")]
        public ExternalAuthenticationAreaEnum Area { get; set; }


    }
}
