/*
 * Registers or removes a custom URL scheme in the Windows registry, so that links using it launch
 * the dispatcher executable beside this program. It also records a friendly name for that
 * executable. An "uninstall" first argument, in any case, deletes both keys; anything else creates
 * them. Writing under these hives normally needs administrator rights.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace BrilaTro
{
    class Program
    {
        private const string CUSTOM_PROTOCOL = "ZENVIVO";

        static async Task Main(string[] args)
        {
            if (args != null && args.Length > 0 && args[0].ToLower() == "uninstall")
            {
                Console.WriteLine("Uninstalling Zenvivo Desktop App Checkout...");

                // Passing false means a missing key raises no exception, so running uninstall
                // twice is harmless.
                Registry.ClassesRoot.DeleteSubKeyTree(CUSTOM_PROTOCOL, false);
                Registry.LocalMachine.DeleteSubKey(@"SOFTWARE\Classes\Applications\Zenvivo App Dispatcher.exe", false);

                Console.WriteLine("Uninstalling Zenvivo Desktop App Checkout Complete!");
            }
            else
            {
                Console.WriteLine("Setting Up Zenvivo Desktop App Checkout...");

                var protocolKey = Registry.ClassesRoot.CreateSubKey(CUSTOM_PROTOCOL);
                protocolKey.SetValue(string.Empty, $"URL: {CUSTOM_PROTOCOL}");
                // An empty "URL Protocol" value is what marks this key as a URL scheme, so
                // browsers will hand ZENVIVO: links to it.
                protocolKey.SetValue("URL Protocol", string.Empty);
                var shellKey = protocolKey.CreateSubKey(@"shell\open\command");
                // Windows replaces %1 with the full link. Quoting it and the path keeps each one a
                // single argument even when it contains spaces.
                shellKey.SetValue(string.Empty, $"\"{System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)}\\Zenvivo App Dispatcher.exe\" \"%1\"");
                shellKey.Close();
                protocolKey.Close();

                var appDispatcher = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Classes\Applications\Zenvivo App Dispatcher.exe");
                appDispatcher.SetValue("FriendlyAppName", "Zenvivo Desktop App");
                appDispatcher.Close();

                Console.WriteLine("Zenvivo Desktop App Checkout Complete!");
            }

            // Keeps the console output visible for 2.5 seconds before the process exits.
            await Task.Delay(2500);
        }
    }
}
