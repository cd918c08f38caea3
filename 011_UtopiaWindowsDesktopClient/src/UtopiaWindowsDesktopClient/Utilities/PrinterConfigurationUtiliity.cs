/*
 * Copies every value under HKEY_USERS\.DEFAULT\Software\<printer key> into the same key under
 * HKEY_CURRENT_USER\Software, creating the current-user key first when it is missing. Values with
 * the same names are overwritten and other values are kept. Any exception is logged here and not
 * rethrown, so the catch in AddOnInstallationUtility.SetPrinterConfiguration does not see failures
 * raised inside this method.
 */
using Microsoft.Win32;
using System;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public static class PrinterConfigurationUtiliity
    {
        private const string SOFTWARE_REGISTRY_KEY = "Software";
        private const string PRINTER_REGISTRY_KEY = "Send To Zenvivo";
        private const string DEFAULT_USER_REGISTRY_KEY = ".DEFAULT";

        public static void SetPrinterConfiguration()
        {
            try
            {
                // Opened writable because CreateSubKey below needs write access on this key.
                using (var currentUserSoftwareRegistryKey = Registry.CurrentUser.OpenSubKey(SOFTWARE_REGISTRY_KEY, true))
                {
                    using (var keyCheck = currentUserSoftwareRegistryKey.OpenSubKey(PRINTER_REGISTRY_KEY))
                    {
                        if (keyCheck == null)
                        {
                            // The key returned by CreateSubKey is closed at once; the writable
                            // OpenSubKey below reopens it for setting values.
                            currentUserSoftwareRegistryKey.CreateSubKey(PRINTER_REGISTRY_KEY).Close();
                        }
                    }

                    using (var currentUserPrinterRegistryKey = currentUserSoftwareRegistryKey.OpenSubKey(PRINTER_REGISTRY_KEY, true))
                    {
                        if(currentUserPrinterRegistryKey != null)
                        {
                            using (var defaultUserPrinterRegistryKey = Registry.Users.OpenSubKey(DEFAULT_USER_REGISTRY_KEY + @"\" + SOFTWARE_REGISTRY_KEY + @"\" + PRINTER_REGISTRY_KEY))
                            {
                                foreach (var registryValue in defaultUserPrinterRegistryKey.GetValueNames())
                                {
                                    // Values pass through as objects, so SetValue infers the
                                    // stored kind from each value's runtime type.
                                    currentUserPrinterRegistryKey.SetValue(registryValue, defaultUserPrinterRegistryKey.GetValue(registryValue));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Serilog.Log.Error(error, "Error Setting Registry Values for Printer.");
            }
        }
    }
}
