using Microsoft.Win32;
using Serilog;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Utilities
{
    /// <summary>
    /// "Check out with desktop app" lets the web client open ZENVIVO: links in this app. BrilaTro
    /// (shipped beside the client) registers the scheme; it writes machine-wide keys, so it runs as
    /// administrator.
    /// </summary>
    public static class CheckOutWithDesktopAppUtility
    {
        private const string CUSTOM_PROTOCOL = "ZENVIVO";
        private const string URL_PROTOCOL_VALUE_NAME = "URL Protocol";
        private const string COMMAND_KEY = CUSTOM_PROTOCOL + @"\shell\open\command";
        private const string DISPATCHER_EXECUTABLE = "Zenvivo App Dispatcher.exe";
        private const string DISPATCHER_APPLICATION_KEY = @"SOFTWARE\Classes\Applications\" + DISPATCHER_EXECUTABLE;
        private const string SETUP_EXECUTABLE = "BrilaTro.exe";
        private const int ERROR_CANCELLED = 1223;

        /// <summary>
        /// True when the keys BrilaTro writes are all there: the scheme marked as a URL protocol,
        /// its open command naming the dispatcher, and the dispatcher's application key.
        /// </summary>
        public static bool HasValidCheckOutWithDesktopAppRegistryKeys
        {
            get
            {
                using (RegistryKey protocolKey = Registry.ClassesRoot.OpenSubKey(CUSTOM_PROTOCOL))
                {
                    if (protocolKey == null || protocolKey.GetValue(URL_PROTOCOL_VALUE_NAME) == null)
                    {
                        return false;
                    }
                }

                using (RegistryKey commandKey = Registry.ClassesRoot.OpenSubKey(COMMAND_KEY))
                {
                    string command = commandKey?.GetValue(string.Empty) as string;
                    if (command == null || command.IndexOf(DISPATCHER_EXECUTABLE, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        return false;
                    }
                }

                using (RegistryKey applicationKey = Registry.LocalMachine.OpenSubKey(DISPATCHER_APPLICATION_KEY))
                {
                    return applicationKey != null;
                }
            }
        }

        /// <summary>
        /// Starts BrilaTro elevated (the "runas" verb shows the UAC prompt) and waits for it to
        /// finish. A declined prompt or a missing BrilaTro is logged; the keys then stay as they were.
        /// </summary>
        public static async Task StartCheckOutWithDesktopAppWindowsSetupAsAdmin()
        {
            var startInfo = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), SETUP_EXECUTABLE))
            {
                UseShellExecute = true,
                Verb = "runas"
            };

            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    await Task.Run(() => process.WaitForExit());
                }
            }
            catch (Win32Exception ex) when (ex.NativeErrorCode == ERROR_CANCELLED)
            {
                Log.Information("Check out with desktop app setup was not allowed to run as administrator");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error setting up check out with desktop app");
            }
        }
    }
}
