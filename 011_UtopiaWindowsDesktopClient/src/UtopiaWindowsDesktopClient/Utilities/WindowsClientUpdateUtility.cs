/*
 * Windows-specific ClientUpdateUtility. It passes the assembly's version and the server-relative
 * path of the version file to the base check. StartUpdateAsync downloads the installer into a
 * per-version folder under InternetCache and runs it with fixed arguments, after queuing shutdown
 * of the running application on the dispatcher.
 */
using Serilog;
using SharedLogic.Utilties;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class WindowsClientUpdateUtility : ClientUpdateUtility
    {
        private const string WindowsClientInstallerFileName = "ZenvivoInstaller.exe";
        private const string WindowsClientInstallerArguments = @" /c:""setup.exe /passive /norestart""";
        private const string BaseWindowsClientInstallerPath = "/ClientApplicationInstallers/Windows/";
        private const string BaseWindowsClientAppCheckPath = BaseWindowsClientInstallerPath + "WindowsClientVersion.json";
        /// <summary>
        /// Both server paths are built from BaseWindowsClientInstallerPath, so the version file and
        /// the installer are fetched from the same folder.
        /// </summary>
        private const string BaseWindowsClientInstallerDownloadPath = BaseWindowsClientInstallerPath + WindowsClientInstallerFileName;

        public override async Task StartUpdateCheckAsync(bool manualCheck)
        {
            await base.StartUpdateCheckAsync(GetCurrentVersion(), BaseWindowsClientAppCheckPath, manualCheck);
        }

        protected override async Task StartUpdateAsync()
        {
            var installerPath = GetBaseDownloadPath();

            try
            {
                Serilog.Log.Information("Install Path: " + installerPath);

                // Download the installer to the InternetCache folder
                await DownloadUpdateFileAsync(BaseWindowsClientInstallerDownloadPath, installerPath);

                // Run the installer
                try
                {
                    // BeginInvoke only queues the shutdown, so this method carries on and starts
                    // the installer. The wait below then blocks this thread until the installer
                    // exits.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        Application.Current.Shutdown();
                    }));
                    var process = Utilities.ProcessExtensions.RunAndWaitForExit(installerPath, WindowsClientInstallerArguments);
                    // A null result or a nonzero exit code is logged with the installer path, so
                    // the downloaded file can be found and run by hand.
                    if (process == null || process.ExitCode != 0)
                    {
                        Log.Error("Error Installing Update, installer exited with code: " + (process != null ? process.ExitCode.ToString() : "Uknown") + " Installer can be found here: " + installerPath);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error Installing Update");
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "Error Installing Update");
            }
        }

        /// <summary>
        /// Uses one folder per target version: version 2.1.0 writes to InternetCache\2.1.0\
        /// followed by the installer file name.
        /// </summary>
        private string GetBaseDownloadPath()
        {
            var directoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), clientVersionData.Version.ToString());

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            return Path.Combine(directoryPath, WindowsClientInstallerFileName);
        }

        public static Version GetCurrentVersion()
        {
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return Version.Parse(assemblyVersion.Substring(0, assemblyVersion.Length - 2));
        }
    }
}
