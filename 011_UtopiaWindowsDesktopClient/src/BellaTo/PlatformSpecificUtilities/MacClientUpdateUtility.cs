/*
 * Adds Mac-specific steps to the shared client update flow. StartUpdateCheckAsync gives the base
 * check the running version and the Mac version-manifest path, and keeps UpdateInProcess set while
 * it runs. StartUpdateAsync asks for a download folder, downloads the installer disk image, opens
 * it and shuts the app down. Any failure during that sequence is logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using BellaTo.Utilities;
using Serilog;
using BellaTo.PlatformSpecificManagers;
using SharedLogic.Utilties;
using static BellaTo.Utilities.ConfigurationUtilities;

namespace BellaTo.PlatformSpecificUtilities
{
    public class MacClientUpdateUtility : ClientUpdateUtility
	{
		/// <summary>
		/// Starts as true and is reset to false in a finally block once each check ends, including
		/// a check that throws.
		/// </summary>
		public static Boolean UpdateInProcess = true;
		const long EXPECTED_INSTALLER_SIZE_IN_BYTES = 18000000;
		const string MAC_CLIENT_INSTALLER_FILENAME = "ZenvivoInstaller.dmg";
		const string BASE_MAC_CLIENT_INSTALLER_PATH = "/ClientApplicationInstallers/Mac/";

		public override async Task StartUpdateCheckAsync(Boolean manualCheck)
		{
			try
			{
				UpdateInProcess = true;
				await base.StartUpdateCheckAsync(GetCurrentVersion(), $"{BASE_MAC_CLIENT_INSTALLER_PATH}ZenvivoClientVersion.json", manualCheck);
            }
			finally
            {
				UpdateInProcess = false;
            }
		}

		protected override async Task StartUpdateAsync()
		{
			try
			{
				var installerPath = await GetInstallerDownloadPath();
				Log.Information("Install Path: " + installerPath);
				var urlSuffix = $"{BASE_MAC_CLIENT_INSTALLER_PATH}{MAC_CLIENT_INSTALLER_FILENAME}";
				// The expected byte count goes to the shared download routine along with the URL
				// suffix and the local path.
				await base.DownloadUpdateFileAsync(urlSuffix, installerPath, EXPECTED_INSTALLER_SIZE_IN_BYTES);
				NSWorkspace.SharedWorkspace.OpenFile(installerPath);
				// Shutdown comes only after the installer file has been handed to the workspace to
				// open.
				await AppLifecycleUtilities.ShutDownAppAsync();
			}
			catch (Exception e)
			{
				Log.Error(e, "Error Installing Update");
			}
		}

		async Task<string> GetInstallerDownloadPath()
		{
			var urls = await MacDialogManager.Instance.DisplayFolderSelectDialogAsync(false, false, "Select a Folder to Dowload Installer");
			var path = urls.FirstOrDefault();

			// If the dialog returns no folder, or an empty path, the installer goes to the user's
			// Desktop, for example Desktop/ followed by the installer file name.
			if (String.IsNullOrEmpty(path))
			{
				path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			}

            return Path.Combine(path, MAC_CLIENT_INSTALLER_FILENAME);
		}
	}
}
