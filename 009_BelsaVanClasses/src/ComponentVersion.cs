/*
 * Compares the installed version string with the latest one and offers a download link. There are
 * no JSON attributes, so serialized names are the property names.
 */
namespace BelsaVan.Classes
{
    public class ComponentVersion
    {
        public string CurrentVersion { get; set; }
        public string CurrentVersionInfo { get; set; }

        public string LatestVersion { get; set; }
        public string LatestVersionInfo { get; set; }

        public string DownloadUrl { get; set; }

        /// <summary>
        /// Plain string equality: "1.0" and "1.0.0" count as different, and two nulls count as up
        /// to date.
        /// </summary>
        public bool IsLatestVersionInstalled => CurrentVersion == LatestVersion;
    }
}
