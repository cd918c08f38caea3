/*
 * Carries a user name, a password and a SAML token as plain strings under camelCase JSON keys.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class AnonymousEndpointAccess
    {
        [JsonProperty(PropertyName = "userName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "samlToken")]
        public string SamlToken { get; set; }
    }
}
