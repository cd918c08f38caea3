using System;
using System.IO;

namespace UtopiaClientSharedResources.Configuration
{
    /// <summary>
    /// Folders and identity shared by the clients. The folders agree with
    /// SharedWindowsClientGlobals on Windows: the user's roaming application data, then "Zenvivo"
    /// (and "Teldarix" for the legacy client). They are read anew on each use.
    /// </summary>
    public static class SystemConfiguration
    {
        private const string APP_DATA_FOLDER_NAME = "Zenvivo";
        private const string LEGACY_APP_DATA_FOLDER_NAME = "Teldarix";

        /// <summary>
        /// Placeholders, as the clients hold them: the real pair is issued by the service.
        /// </summary>
        public const string ClientApplicationID = "<CLIENT_ID>";
        public const string ClientApplicationSecret = "<CLIENT_SECRET>";

        public const string ApplicationInsightsInstrumentationKey = "<app-insights-instrumentation-key>";

        public static string AppDataFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APP_DATA_FOLDER_NAME);

        public static string LegacyAppDataFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), LEGACY_APP_DATA_FOLDER_NAME);
    }
}
