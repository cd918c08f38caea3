/*
 * Opens the desktop client for the user. If a process with the client's name is already running,
 * its window is brought to the front. Otherwise the installer database is checked, and the
 * executable is started from the install folder recorded in the registry. If it is not installed,
 * the user is told so. Any exception along this path is logged and shown as a generic message.
 */
using Microsoft.Win32;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace UtopiaWindowsDesktopClientShared.Utilities
{
    public static class ZenvivoWindowsCommunicationUtilities
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        public static void StartStoreProcess()
        {
            try
            {
                if (AppIsRunning())
                    BringAppToFront();
                else
                    StartApp();
            }
            catch (Exception e)
            {
                // The same text is logged and shown, and exception details go only to the log.
                string message = "There was an issue starting the Zenvivo app.";
                Log.Error(e, message);
                MessageBox.Show(message);
            }
        }

        public static string GetInstalledDirectory()
        {
            // Reads HKEY_CURRENT_USER, so the location is per-user. OpenSubKey returns null when
            // the key is missing.
            using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(SharedWindowsClientGlobals.ZENVIVO_REGISTRY_KEY))
            {
                if (registryKey != null)
                    return (string)registryKey.GetValue(
                        SharedWindowsClientGlobals.ZENVIVO_REGISTRY_INSTALL_LOCATION_VALUE_NAME, null);
            }

            // This is also reached when the key is missing. A missing value returns null through
            // the GetValue default.
            return null;
        }

        public static void BringAppToFront()
        {
            Process[] zenvivoProcesses = Process.GetProcessesByName(SharedWindowsClientGlobals.ZENVIVO_CLIENT_PROCESS_NAME);
            if (zenvivoProcesses.Length > 0)
            {
                // Only the first process found by name is focused.
                SetForegroundWindow(zenvivoProcesses[0].MainWindowHandle);
            }
        }

        private static bool AppIsRunning()
        {
            return Process.GetProcessesByName(SharedWindowsClientGlobals.ZENVIVO_CLIENT_PROCESS_NAME).Length > 0;
        }

        private static void StartApp()
        {
            if (InstallationUtilities.IsInstalled(SharedWindowsClientGlobals.ZENVIVO_CLIENT_INSTALLATION_UPGRADE_CODE))
            {
                // If the registry has no install folder, Path.Combine throws on null, and the
                // catch in StartStoreProcess reports the error.
                var zenvivoExecutablePath = Path.Combine(GetInstalledDirectory(),
                    SharedWindowsClientGlobals.ZENVIVO_CLIENT_EXECUTABLE_FILE_NAME);
                Process.Start(zenvivoExecutablePath);
            }
            else
            {
                MessageBox.Show(
                    "The Zenvivo app is not installed. To store your document, the Zenvivo app must first be installed.");
            }
        }
    }
}
