/*
 * Bundles the provider, scope, area, an id and a nullable email setting type for an OAuth flow.
 */
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class OAuthState
    {
        public ExternalAuthenticationProviderEnum AuthType { get; set; }
        public ExternalAuthenticationProviderScopeEnum ProviderScope { get; set; }
        public ExternalAuthenticationAreaEnum AuthArea { get; set; }
        public long Id { get; set; }
        public EmailSettingTypeEnum? SettingType { get; set; }
    }
}
