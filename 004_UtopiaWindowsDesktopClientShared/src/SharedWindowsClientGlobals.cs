/*
 * Central constants that locate the desktop client on disk, in the registry, in the installer
 * database and among running processes. The launch utilities read these values, so every caller
 * works from the same definitions. The folder paths are built once, when the type is first
 * initialised, from the current user's roaming application-data folder. Import and archive folders
 * sit under the current client folder, and a separate import folder sits under the legacy client
 * folder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace UtopiaWindowsDesktopClientShared {
    public static class SharedWindowsClientGlobals {
        private const string ARCHIVE_SUFFIX = " - Archive";

        private const string ZENVIVO_CLIENT_FOLDER_NAME = "Zenvivo";
        /// <summary>
        /// This name builds the legacy client folder path, not the current one.
        /// </summary>
        private const string BELLATO_FOLDER_NAME = "Teldarix";

        private const string ZENVIVO_CLIENT_IMPORT_FOLDER_NAME = "Import To Zenvivo";
        public const string TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_NAME = "Import To sybeLix";

        /// <summary>
        /// Static initialisers run in textual order, so this field must stay above the paths that
        /// combine it; otherwise they would see null and Path.Combine would throw.
        /// </summary>
        private static readonly string APPLICATION_DATA_FOLDER_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public static readonly string ZENVIVO_CLIENT_FOLDER_PATH = Path.Combine(APPLICATION_DATA_FOLDER_PATH, ZENVIVO_CLIENT_FOLDER_NAME);
        public static readonly string TELDARIX_LEGACY_CLIENT_FOLDER_PATH = Path.Combine(APPLICATION_DATA_FOLDER_PATH, BELLATO_FOLDER_NAME);

        public static readonly string ZENVIVO_CLIENT_IMPORT_FOLDER_PATH = Path.Combine(ZENVIVO_CLIENT_FOLDER_PATH, ZENVIVO_CLIENT_IMPORT_FOLDER_NAME);
        /// <summary>
        /// The archive folder is a sibling of the import folder, named by appending the suffix,
        /// giving "Import To Zenvivo - Archive" under the same client folder.
        /// </summary>
        public static readonly string ZENVIVO_CLIENT_IMPORT_ARCHIVE_FOLDER_PATH = Path.Combine(ZENVIVO_CLIENT_FOLDER_PATH, ZENVIVO_CLIENT_IMPORT_FOLDER_NAME + ARCHIVE_SUFFIX);
        public static readonly string TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_PATH = Path.Combine(TELDARIX_LEGACY_CLIENT_FOLDER_PATH, TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_NAME);

        /// <summary>
        /// StartApp passes this to InstallationUtilities.IsInstalled to decide whether the client
        /// can be launched.
        /// </summary>
        public static readonly Guid ZENVIVO_CLIENT_INSTALLATION_UPGRADE_CODE = new Guid("1DA529A2-AE4C-4C87-A078-C3969FA76B3C");

        /// <summary>
        /// Relative key opened under HKEY_CURRENT_USER by GetInstalledDirectory, which reads the
        /// install folder from the value named below.
        /// </summary>
        public const string ZENVIVO_REGISTRY_KEY = @"Software\Zenvivo";
        public const string ZENVIVO_REGISTRY_INSTALL_LOCATION_VALUE_NAME = "InstallDirectory";
        
        public const string ZENVIVO_CLIENT_EXECUTABLE_FILE_NAME = "Zenvivo.exe";

        /// <summary>
        /// This has no ".exe" because Process.GetProcessesByName matches process names without the
        /// extension.
        /// </summary>
        public const string ZENVIVO_CLIENT_PROCESS_NAME = "Zenvivo";
        
        public const string WindowsClientAppInsightsKey = "<app-insights-instrumentation-key>";
    }
}
