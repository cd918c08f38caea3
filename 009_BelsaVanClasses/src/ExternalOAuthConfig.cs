/*
 * Configuration for an external OAuth provider: type and scope, callback URL, title, logo path and
 * a default expiration in hours, plus IMAP and SMTP hosts and ports held as ConnectionConfig
 * pairs.
 */
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ConnectionConfig
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }

    public class ExternalOAuthConfig
    {
        public ExternalAuthenticationProviderEnum AuthType { get; set; }

        public ExternalAuthenticationProviderScopeEnum AuthScope { get; set; }
        public string CallBackUrl { get; set; }
        public string Title { get; set; }
        public string LogoPath { get; set; }
        public double DefaultExpirationTimeHours { get; set; }
        public ConnectionConfig Imap { get; set; }
        public ConnectionConfig Smtp { get; set; }
    }
}
