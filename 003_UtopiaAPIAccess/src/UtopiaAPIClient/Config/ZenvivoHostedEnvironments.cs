/*
 * Fixed account URLs for each hosted region. The class is internal, so callers reach it only
 * through its interface.
 */
using UtopiaAPIClient.Classes.Interfaces;

namespace UtopiaAPIClient.Config
{
    internal class ZenvivoHostedEnvironments : IZenvivoHostedEnvironments
    {
        public string UK => "https://account-uk.hosted.example";

        public string US => "https://account.hosted.example";
        
        public string GovCloud => "https://govcloud.hosted.example";
        
        public string Canada => "https://account-ca.hosted.example";
    }
}
