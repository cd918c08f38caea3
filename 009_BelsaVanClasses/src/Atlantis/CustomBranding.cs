/*
 * Plain settable bag of account branding values (identifier, name, logo image string, message,
 * CName and three on/off flags) with no logic of its own.
 */
using Newtonsoft.Json;


namespace BelsaVan.Classes.Atlantis
{
    public class CustomBranding
    {
        public string AccountIdentifier { get; set; }

        public string AccountLogoImgString { get; set; }

        public string AccountMessage { get; set; }

        public string AccountName { get; set; }

        public string CName { get; set; }

        public bool LogoOnSignInPage { get; set; }

        public bool LogoWithMessage { get; set; }

        public bool IsUtopiaBranding { get; set; }
    }
}
