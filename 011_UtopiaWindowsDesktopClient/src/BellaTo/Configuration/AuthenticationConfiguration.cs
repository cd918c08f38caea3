/*
 * Holds the client credential pair and one base address per regional deployment as compile-time
 * constants for authentication.
 */
namespace BellaTo.Configuration
{
    public static class AuthenticationConfiguration
    {
        public const string CLIENT_ID = "<CLIENT_ID>";
        public const string CLIENT_SECRET = "<CLIENT_SECRET>";
        /// <summary>
        /// Const strings are copied into each referencing assembly, so changing one needs those
        /// assemblies rebuilt.
        /// </summary>
        public const string US_URL = "https://utopia.docs.example";
        public const string UK_URL = "https://utopia-uk.docs.example";
        public const string CA_URL = "https://utopia-ca.docs.example";
        public const string GOVCLOUD_URL = "https://utopia-gov.docs.example";
    }
}
