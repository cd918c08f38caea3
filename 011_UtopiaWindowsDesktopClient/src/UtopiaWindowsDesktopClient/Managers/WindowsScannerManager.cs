using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Serilog;
using SharedLogic.Managers;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using UtopiaWindowsDesktopClient.Utilities;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsScannerManager : IScannerManager
    {
        private static bool _onAuthenticatedHasBeenCalledThisSession;
        private static bool _openScannerRequestedWhileUnauthenticated;
        private const string EFileScannerExecutable = "ZenvivoScanner.exe";
        private const string EFileScannerFolder = "Zenvivo Scanner";
        private const string EFileScannerProcessName = "ZenvivoScanner";
        private string DefaultScannerExecutablePath { get; } = @"C:\Program Files (x86)\eFileCabinet\Zenvivo Scanner\ZenvivoScanner.exe";
        private const string UnexpectedErrorMessage = "An unexpected error occurred and we couldn't start the scanner.";

        private const string AssembliesRegistryKey = @"Assemblies";
        private const string InstallerRegistryKey = @"Installer";

        public static WindowsScannerManager Instance { get; } = new WindowsScannerManager();

        /// <summary>
        /// This sets it up so that wherever we create an instance of WindowsScannerManager 
        /// it'll subscribe to the SessionManager.Instance.OnAuthenticated method.
        /// As long as there is at least one instance of this manager, the code that loads scanner metadata after authentication will run after authentication.
        /// </summary>
        private WindowsScannerManager() 
        {
            SessionManager.Instance.OnAuthenticated += OnAuthenticated;
        }

        /// <summary>
        /// Opens at once only after OnAuthenticated has fired this session; otherwise the request
        /// is remembered and served by OnAuthenticated.
        /// </summary>
        public void OpenScannerOnAuthentication()
        {
            if (SessionManager.Instance.IsAuthenticated && _onAuthenticatedHasBeenCalledThisSession)
            {
                OpenScanner();
            }
            else
            {
                _openScannerRequestedWhileUnauthenticated = true;
            }
        }

        public void OpenScanner()
        {
            if (ScannerIsInstalled())
            {
                if (ScannerIsRunning())
                {
                    BringScannerWindowToFront();
                }
                else
                {
                    StartScanner();
                }
            }
        }

        public bool IsScannerInstalled()
        {
            return ScannerIsInstalled();
        }

        /// <summary>
        /// Fields are static, so the pending request and the session flag are shared across the
        /// process.
        /// </summary>
        private void OnAuthenticated()
        {
            _onAuthenticatedHasBeenCalledThisSession = true;
            if (_openScannerRequestedWhileUnauthenticated)
            {
                OpenScanner();

                // The flag is cleared only after OpenScanner returns; if OpenScanner throws, the
                // request stays pending.
                _openScannerRequestedWhileUnauthenticated = false;
            }
        }

        private bool ScannerIsInstalled()
        {
            return new AddOnInstallationUtility().ScannerAddonIsInstalled();
        }

        private bool ScannerIsRunning()
        {
            // Compares the process name without extension, so "ZenvivoScanner" matches
            // ZenvivoScanner.exe.
            return Process.GetProcesses().Any(process => process.ProcessName == EFileScannerProcessName); 
        }

        private void BringScannerWindowToFront()
        {
            WindowsUtility.BringProcessToFront(Process.GetProcesses().FirstOrDefault(process => process.ProcessName == EFileScannerProcessName));
        }

        private void StartScanner()
        {
            string fileName = GetScannerExecutablePath();
            Process process = new Process();
            process.StartInfo.FileName = fileName;
            process.StartInfo.UseShellExecute = true;
            process.Start();
            process.Dispose();
        }
        
        /// <summary>
        /// Falls back to deriving the path from the printer add-on's installed location: the last
        /// two segments are replaced, so "C:\A\B\Printer\bin\DalreRix.exe" becomes
        /// "C:\A\B\Printer\Zenvivo Scanner\ZenvivoScanner.exe".
        /// </summary>
        private string GetScannerExecutablePath()
        {
            // Sometimes we need to use the default path, sometimes we need to use the path from the registry 
            if (File.Exists(DefaultScannerExecutablePath))
            {
                return DefaultScannerExecutablePath;
            }
            
            var path = GetPrinterExecutablePath().Split('\\');
            return string.Join("\\", path.Take(path.Length - 2).Concat(new []{ EFileScannerFolder, EFileScannerExecutable }));
        }

        /// <summary>
        /// Scans HKEY_CLASSES_ROOT\Installer\Assemblies for a subkey name ending in
        /// DalreRix.exe; those names use "|" as the path separator, so it is replaced by a
        /// backslash.
        /// </summary>
        private static string GetPrinterExecutablePath()
        {
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(InstallerRegistryKey))
                {
                    using (RegistryKey subKey = key.OpenSubKey(AssembliesRegistryKey))
                    {
                        foreach (string sub in subKey.GetSubKeyNames())
                        {
                            if (sub.EndsWith("DalreRix.exe"))
                            {
                                return sub.Replace("|", @"\");
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, UnexpectedErrorMessage);
                throw new System.Exception(UnexpectedErrorMessage);
            }
            
            // Reached when no matching subkey exists; callers get the same generic message either
            // way.
            throw new System.Exception(UnexpectedErrorMessage);
        }
    }
}
