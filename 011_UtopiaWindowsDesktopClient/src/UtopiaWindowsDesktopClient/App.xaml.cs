/*
 * Starts up and shuts down the WPF desktop client. On startup it migrates the legacy client folder
 * and configures Serilog. It then either restores an already running copy in the same session and
 * exits, or runs a fixed sequence: exception handlers, an optional legacy helper process, the
 * CefSharp cache and runtime, printer registry values, platform managers, shared managers and the
 * local API listener. On exit it disposes the node-change manager, shuts down CefSharp and kills
 * the helper process if one was started. LocalGlobals holds the paths under the client folder that
 * these steps use.
 */
using CefSharp;
using CefSharp.Wpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Serilog;
using Serilog.Sinks.ApplicationInsights.Sinks.ApplicationInsights.TelemetryConverters;
using SharedLogic;
using SharedLogic.ClientApi;
using SharedLogic.Interfaces;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using UtopiaClientSharedResources.Classes;
using UtopiaClientSharedResources.Configuration;
using UtopiaWindowsDesktopClient.Classes;
using UtopiaWindowsDesktopClient.Managers;
using UtopiaWindowsDesktopClient.Utilities;
using UtopiaWindowsDesktopClientShared;

namespace UtopiaWindowsDesktopClient
{
    public partial class App
    {
        /// <summary>
        /// Set only when the rebranded add-ons are not yet validated, and null otherwise;
        /// Application_Exit kills it when set.
        /// </summary>
        private Process legacyTeldarixProcess;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Runs before logging is set up and before any manager reads from the client folder,
            // so copied legacy data is already in place; any failure inside it is swallowed
            // without logging.
            CheckTeldarixBackwardsCompatibility();
            SerilogConfiguration.Initialize(new AppInsightsSerilogConfig(SystemConfiguration.ApplicationInsightsInstrumentationKey));

            try
            {
                var proc = Process.GetCurrentProcess();
                // Matches processes by name within the same Windows session, so a copy running for
                // another user does not count; the result includes the current process, hence the
                // check for more than one.
                var procs = Process.GetProcesses().Where(p => p.ProcessName == proc.ProcessName && proc.SessionId == p.SessionId);

                if (procs.Count() > 1)
                {
                    // Takes whichever other matching process is found first, so with three copies
                    // running only that one is restored.
                    var mainProc = procs.FirstOrDefault(p => p.Id != proc.Id);
                    WindowPlacement.RestoreWindow(mainProc.MainWindowHandle);

                    // Shutdown is requested here, so none of the initialisation in the else branch
                    // runs for a second instance.
                    Current.Shutdown();
                }
                else
                {
                    // Attached before the remaining steps so background work they start, such as
                    // the watcher task, is covered; exceptions thrown directly in this method go
                    // to the catch below instead.
                    SetupExceptionHandlers();

                    InitializeLegacyTeldarixProcess();

                    InitializeWebClientCache();

                    ConfigurePrinterRegistryValuesIfNeeded();

                    InitializePlatformSpecificManagers();

                    InitializeManagers();

                    LocalApiClientListener.Initialize();

                    WindowPlacement.RestoreWindow(proc.MainWindowHandle);
                }
            }
            catch (Exception ex)
            {
                // Startup errors are only logged; the application keeps running with whatever
                // steps completed before the failure.
                Log.Error(ex, "Uncaught Error on Startup");
            }
        }

        /// <summary>
        /// Launches Teldarix.exe from the directory of the executing assembly, hidden and
        /// windowless, until SettingsManager reports the rebranded add-ons as validated.
        /// </summary>
        private void InitializeLegacyTeldarixProcess()
        {
            if (!SettingsManager.Instance.ValidatedZenvivoRebrandedAddOns)
            {
                legacyTeldarixProcess = Process.Start(new ProcessStartInfo($"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\\Teldarix.exe") { CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden });
            }
        }

        /// <summary>
        /// Copies the legacy folder only when the new client folder is missing and the legacy one
        /// exists, so after a successful copy later starts skip it; the legacy import subfolder is
        /// then renamed to the new import path.
        /// </summary>
        private void CheckTeldarixBackwardsCompatibility()
        {
            try
            {
                if (!Directory.Exists(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH) && Directory.Exists(SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_FOLDER_PATH))
                {
                    FileUtilities.CopyDirectory(SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_FOLDER_PATH, SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH);

                    var legacyImportFolderPath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, "Import To sybeLix");
                    if (Directory.Exists(legacyImportFolderPath))
                    {
                        // Directory.Move throws if the target import folder already exists; that
                        // exception ends the method through the catch below.
                        Directory.Move(legacyImportFolderPath, SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH);
                    }
                }
            }
            catch
            {
                return;
            }
        }

        #region Setup PlatformSpecificManagers

        /// <summary>
        /// Registers the Windows implementations with the shared-logic providers; startup calls
        /// this before InitializeManagers.
        /// </summary>
        private static void InitializePlatformSpecificManagers()
        {
            DialogManager.Setup(new WindowsDialogManager());
            HostConnectionManager.Setup(new WindowsHostConnectionManager());
            PlatformSpecificManagerProvider<IFileManager>.Initialize(WindowsFileManager.Instance);
            PlatformSpecificManagerProvider<INotificationManager>.Initialize(WindowsNotificationManager.Instance);
            PlatformSpecificManagerProvider<IScannerManager>.Initialize(WindowsScannerManager.Instance);
        }

        private static void InitializeManagers()
        {
            CheckOutManager.Initialize();
            CheckedOutFilesManager.Initialize();
            WatchFolderManager.Initialize();
            // The watcher starts on a thread-pool task that is not awaited, so startup continues
            // at once and its exceptions reach only the UnobservedTaskException handler.
            Task.Run(async () => await WindowsFileManager.Instance.InitializeWatcherAsync());
        }

        #endregion

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The instance may not exist, for example when a second copy shut down before any
            // managers were set up.
            if (NodeChangesManager.Instance != null)
            {
                NodeChangesManager.Instance.Dispose();
            }

            Cef.Shutdown();
            // The null-conditional skips the kill when the helper process was never started.
            legacyTeldarixProcess?.Kill();
        }

        /// <summary>
        /// Initializes WebClient's Cache
        /// </summary>
        private void InitializeWebClientCache()
        {
            // Clearing runs before the directory check, so after a version change the cache folder
            // is deleted and then recreated empty before CefSharp starts.
            ClearWebCacheOnFirstVersionLoad();
            EnsureWebClientCacheDirectoryExists();

            Cef.Initialize(GetCefSharpSettings(), true, new WebBrowserProcessHandler(Dispatcher));
        }

        private static void EnsureWebClientCacheDirectoryExists()
        {
            if (!Directory.Exists(LocalGlobals.DesktopClientWebClientCachePath))
            {
                Directory.CreateDirectory(LocalGlobals.DesktopClientWebClientCachePath);
            }
        }

        private static void ClearWebCacheOnFirstVersionLoad()
        {
            if(SettingsManager.Instance.LastClearCacheVersion != WindowsClientUpdateUtility.GetCurrentVersion().ToString())
            {
                if (Directory.Exists(LocalGlobals.DesktopClientWebClientCachePath))
                {
                    Directory.Delete(LocalGlobals.DesktopClientWebClientCachePath, true);
                }
                SettingsManager.Instance.LastClearCacheVersion = WindowsClientUpdateUtility.GetCurrentVersion().ToString();
            }
        }

        private CefSettings GetCefSharpSettings()
        {
            // With the multi-threaded loop off and the external pump on, CefSharp's message loop
            // runs on the WPF thread, driven through the WebBrowserProcessHandler that receives
            // the dispatcher.
            var settings = new CefSettings
                           {
                               CachePath = LocalGlobals.DesktopClientWebClientCachePath,
                               MultiThreadedMessageLoop = false,
                               ExternalMessagePump = true,
                           };

            // When the setting is on, both CEF and WPF fall back to software rendering;
            // ProcessRenderMode applies to the whole process.
            if (SettingsManager.Instance.DisableGPURendering)
            {
                settings.CefCommandLineArgs.Add("disable-gpu", string.Empty);
                settings.DisableGpuAcceleration();
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }

            return settings;
        }

        #region Exception Handling

        private void SetupExceptionHandlers()
        {
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            Log.Error(e.Exception, "Uncaught Error");
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleUnhandledException((Exception)e.ExceptionObject);
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking it handled stops WPF from terminating, leaving HandleUnhandledException to
            // decide whether to shut down.
            e.Handled = true;
            HandleUnhandledException(e.Exception);
        }

        private void HandleUnhandledException(Exception ex)
        {
            // Messages containing unauthorized or invalid_grant in any letter case, or exactly
            // equal to the token refresh message, are ignored and the app keeps running; all
            // others show a dialog, are logged as fatal and shut the app down.
            if (!ex.Message.ToLower().Contains("unauthorized") && !ex.Message.ToLower().Contains("invalid_grant") &&
                !(ex.Message == "Failed to refresh token"))
            {
                MessageBox.Show("There was an unhandled exception, refer to the error logs for more information.", "Oops");
                Log.Fatal(ex, "This error was completely unhandled");

                // Shutdown goes through the Dispatcher because the AppDomain and task handlers can
                // run on threads other than the UI thread.
                Dispatcher.Invoke(() =>
                    {
                        Shutdown();
                    });
            }
        }

        #endregion

        #region Registry Configuration

        private void ConfigurePrinterRegistryValuesIfNeeded()
        {

            var addOnInstallationUtility = new AddOnInstallationUtility();

            // Printer registry values are written only when AddOnInstallationUtility reports the
            // printer add-on as installed.
            if (addOnInstallationUtility.PrinterAddon.Installed)
            {
                PrinterConfigurationUtiliity.SetPrinterConfiguration();
            }
        }

        #endregion
    }

    /// <summary>
    /// The path fields are static and built from
    /// SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH; the names they combine are consts, so
    /// they are usable even though declared further down.
    /// </summary>
    public static class LocalGlobals
    {
        public const string ApplicationId = "YOUR_APPLICATION_ID";
        public const string Secret = "YOUR_APPLICATION_SECRET";

        #region Path to User Local/Temp Files

        public static string DesktopClientCheckedOutFilesFilePath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, CheckedOutFilesFileName);

        public static string DesktopClientCheckedOutFilesFolderPath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, CheckedOutFolderName);

        public static string DesktopClientTemporaryFilesFolderPath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, TemporaryFilesFolderName);

        public static string DesktopClientUploadFiles = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, UploadObjectsFileName);

        /// <summary>
        /// Always looks in the 32-bit Program Files folder, whatever the process bitness.
        /// </summary>
        public static string CurrentPrinterExePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Zenvivo", "Zenvivo Printer", "DalreRix.exe");

        public const string CheckedOutFilesFileName = "checkedOutFiles.txt";

        public const string CheckedOutFolderName = "Checked Out Files";

        public const string UploadObjectsFileName = "UploadObjects.dat";

        public const string TemporaryFilesFolderName = "TempFiles";

        public static string DesktopClientWebClientCachePath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_FOLDER_PATH, "WebClientCache");

        /// <summary>
        /// This is 1,000,000,000 bytes, a decimal gigabyte, not 1,073,741,824.
        /// </summary>
        public const int MaxVirtualFileSize = 1000000000; //1GB

        #endregion
    }
}
