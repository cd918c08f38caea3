/*
 * Registry and WMI changes made around the printer install. SetRegistryPorts adds the NUL: and
 * ZENVIVO port names under HKLM before the driver installer runs. UpdateZenvivoPorts then moves
 * the installed printer onto ZENVIVO through WMI. ConfigureDefaultRegistryValues writes four
 * values under HKEY_USERS\.Default\Software\Send To Zenvivo: output folder, file-name option
 * flags, post-processing program and PrintDisabled. DeleteAllPrinterConfigurationRegistryValues
 * removes that key from every loaded user hive. PRINTER_REGISTRY_KEY names both that registry key
 * and the output subfolder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Reflection;
using System.IO;
using System.Management;

namespace TorriNo
{
    class RegistryAlterations
    {
        private const string SOFTWARE_REGISTRY_KEY = "Software";
        private const string PRINTER_REGISTRY_KEY = "Send To Zenvivo";
        private const string FILE_LOCATION_REGISTRY_KEY = "File Location";
        private const string FILE_NAME_OPTIONS_REGISTRY_KEY = "Options";
        public const string POST_PROCESSING_REGISTRY_KEY = "PostProcessing";
        public const string PRINT_DISABLED_REGISTRY_KEY = "PrintDisabled";

        /// <summary>
        /// Writes both port names with empty string data. If the Ports key can't be opened
        /// writable, pKey is null and SetValue throws, which is logged and rethrown.
        /// </summary>
        public static void SetRegistryPorts()
        {
            logs.log("SetRegistryPorts");
            try
            {
                using (RegistryKey pKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Ports", true))
                {
                    pKey.SetValue("NUL:", "");
                    pKey.SetValue(PrinterInstall.CustomPrinterPort, "");
                }
            }
            catch (Exception ex)
            {
                logs.log(ex, "Failed to set registry");
                throw ex;
            }
        }

        /// <summary>
        /// Looks the printer up by name through WQL and points its PortName at ZENVIVO. Only the
        /// first matching printer is changed. If none matches, nothing changes and no exception is
        /// raised.
        /// </summary>
        public static void UpdateZenvivoPorts(string printerName)
        {
            logs.log("UpdateZenvivoPorts");
            try
            {
                ManagementScope Scope = new ManagementScope(ManagementPath.DefaultPath); //For the local Computer. 
                Scope.Connect();

                //Write query for selecting Printer port. 
                string escapedName = printerName.Replace("\\", "\\\\").Replace("'", "\\'");
                // Backslashes and quotes are escaped for the WQL string literal, so a name like
                // Bob's becomes Bob\'s inside the quotes.
                SelectQuery Query = new SelectQuery(string.Format("select * from Win32_Printer WHERE Name='{0}'", escapedName)); //Win32_Printer is the WMI class for accessing these Port properties.

                //Perform the search of all printer ports. 
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                ManagementObjectCollection queryCollection = Searcher.Get();

                foreach (ManagementObject m in queryCollection)
                {
                    // Compares lower-cased names, so "send to zenvivo" also matches the configured
                    // name.
                    if (m["Name"].ToString().ToLower().Equals(printerName.ToLower()))
                    {
                        ManagementObjectPut(m, "PortName", PrinterInstall.CustomPrinterPort);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown after logging, so an install that leaves the printer on its old port
                // reports failure.
                DebugLogger.WriteException(ex);
                throw;
            }
        }

        public static void ConfigureDefaultRegistryValues()
        {
            // Path.Combine yields ".Default\Software". If that key is missing, key is null and the
            // next line throws to the caller, which logs it.
            using (RegistryKey key = Registry.Users.OpenSubKey(Path.Combine(".Default", SOFTWARE_REGISTRY_KEY), true))
            {
                // Opened read-only only to test whether the key exists. The writable handle is
                // opened separately below.
                using (RegistryKey printerKey = key.OpenSubKey(PRINTER_REGISTRY_KEY))
                {
                    if (printerKey == null)
                        key.CreateSubKey(PRINTER_REGISTRY_KEY);
                }

                using (RegistryKey printerKey = key.OpenSubKey(PRINTER_REGISTRY_KEY, true))
                {
                    // Overwrites these four values and leaves any other values in the key alone.
                    foreach (PrinterConfigurationRegistryValue v in GetRegistryValues())
                        printerKey.SetValue(v.Name, v.Value, v.Kind);
                }
            }
        }

        public static string GetWorkingPrinterLocation()
        {
            // e.g. C:\ProgramData\Zenvivo\Send To Zenvivo; CreateDirectory does nothing if the
            // folder already exists.
            string pFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenvivo", RegistryAlterations.PRINTER_REGISTRY_KEY);
            Directory.CreateDirectory(pFolder);
            return pFolder;
        }

        /// <summary>
        /// Visits each hive loaded under HKEY_USERS, including .Default. Hives without a Software
        /// key are skipped, and a missing printer key is ignored because throwOnMissingSubKey is
        /// false.
        /// </summary>
        public static void DeleteAllPrinterConfigurationRegistryValues()
        {
            using (RegistryKey users = Registry.Users)
            {
                foreach (string subKeyName in users.GetSubKeyNames())
                {
                    using (RegistryKey softwareKey = users.OpenSubKey(string.Format(@"{0}\{1}", subKeyName, SOFTWARE_REGISTRY_KEY), true))
                    {
                        if (softwareKey != null)
                            softwareKey.DeleteSubKeyTree(PRINTER_REGISTRY_KEY, false);
                    }

                }
            }
        }

        private static void ManagementObjectPut(ManagementObject managementObject, string name, object value)
        {
            logs.log("ManagementObjectPut");

            try
            {
                // Put writes the changed property back through WMI; failures are logged and
                // rethrown.
                managementObject[name] = value;
                managementObject.Put();
            }
            catch (Exception ex)
            {

                DebugLogger.WriteException(ex);
                throw;
            }
        }

        /// <summary>
        /// Bitwise OR of the file-name flags, stored as a DWord under "Options".
        /// </summary>
        private static int GetFileNameOptionsValue()
        {
            return (int)
                (
                PrintFileNameOptions.UserInitials 
                | PrintFileNameOptions.Year 
                | PrintFileNameOptions.Month
                | PrintFileNameOptions.DayOfMonth
                | PrintFileNameOptions.DocumentName
                | PrintFileNameOptions.ThreeDigitCounter
                );
        }

        /// <summary>
        /// Program beside the assembly, stored as the PostProcessing value.
        /// </summary>
        private static string GetPrintHandlerLocation()
        {
           return Path.Combine(GetInstalledDirectory(), "DalreRix.exe");
        }

        /// <summary>
        /// Builds a new array on each call. Building it also creates the output folder through
        /// GetWorkingPrinterLocation.
        /// </summary>
        private static IEnumerable<PrinterConfigurationRegistryValue> GetRegistryValues()
        {
            return new[] {
                new PrinterConfigurationRegistryValue
                {
                    Name = FILE_LOCATION_REGISTRY_KEY,
                    Value = RegistryAlterations.GetWorkingPrinterLocation(),
                    Kind = RegistryValueKind.String,
                },
                new PrinterConfigurationRegistryValue
                {
                    Name = FILE_NAME_OPTIONS_REGISTRY_KEY,
                    Value = RegistryAlterations.GetFileNameOptionsValue(),
                    Kind = RegistryValueKind.DWord
                },
                new PrinterConfigurationRegistryValue{
                    Name = RegistryAlterations.POST_PROCESSING_REGISTRY_KEY,
                    Value = RegistryAlterations.GetPrintHandlerLocation(),
                    Kind = RegistryValueKind.String
                },
                new PrinterConfigurationRegistryValue{
                    Name = RegistryAlterations.PRINT_DISABLED_REGISTRY_KEY,
                    Value = string.Empty,
                    Kind = RegistryValueKind.String
                }
            };
        }

        private static string GetInstalledDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
