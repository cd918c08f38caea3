/*
 * Tracks six MSI-packaged add-ons (four Office add-ins, a scanner and a printer) and installs or
 * removes them; their installers sit in an AddOnInstallers folder beside the executing assembly.
 * Load builds each add-on as an AddonInstallation from an upgrade code and an installer path, and
 * DetectAddons reruns it so later checks use fresh objects. The install and uninstall methods
 * refresh before deciding; the Office ones, InstallScannerAddon and InstallPrinterAddon refresh
 * again afterwards. Office add-ins are installed only for applications whose CurVer entry under
 * HKEY_CLASSES_ROOT matches one of three OfficeVersion values. Results come back as a bool, with
 * user text through a ref string.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using UtopiaWindowsDesktopClient.Classes;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class AddOnInstallationUtility
    {
        /// <summary>
        /// For each add-on there is an upgrade code, which Load parses into a Guid; a braced
        /// product code used only by IsPreZenvivoRebrandVersionInstalled; and the installer file
        /// name looked up in AddOnDirectory.
        /// </summary>
        private const string ExcelUpgradeCode = "9EFAA1DF-8105-4CC6-8C85-56C1F98AF94B";
        private const string ExcelProductCodeAldenoBrandedVersion = "{B7ED6C66-2403-4AFF-84FF-A5B8B82AF06B}";
        private const string ExcelMsiName = "ZenvivoExcelAddinSetup.msi";
        private const string OutlookUpgradeCode = "85D15CE8-6FA8-4316-BBE5-0F2F3F9652D5";
        private const string OutlookProductCodeAldenoBrandedVersion = "{46E5EF6D-BDA5-4195-BECD-1A3536352D95}";
        private const string OutlookMsiName = "ZenvivoOutlookAddinSetup.msi";
        private const string WordUpgradeCode = "BF00A281-EF34-4AEE-B3F8-4136315E45FB";
        private const string WordProductCodeAldenoBrandedVersion = "{0A47F1DC-50BA-448E-A0F5-305BBEF7DE5C}";
        private const string WordMsiName = "ZenvivoWordAddinSetup.msi";
        private const string PowerPointUpgradeCode = "1FE0807F-EE6B-4F2D-B089-FD7FA63E9B6D";
        private const string PowerPointProductCodeAldenoBrandedVersion = "{C22CEE49-A82C-4DEB-957A-84A80D85C178}";
        private const string PowerPointMsiName = "ZenvivoPowerPointAddinSetup.msi";
        private const string ScannerUpgradeCode = "BE636B4B-F489-4549-BBF1-9B018AF41CB3";
        private const string ScannerProductCodeAldenoBrandedVersion = "{02B6C8E4-1091-4C62-94D2-2923D9826A61}";
        private const string ScannerMsiName = "ScannerInstaller.msi";
        private const string PrinterUpgradeCode = "33F8E93D-1009-40B3-B856-2F83EF15471B";
        private const string PrinterProductCodeAldenoBrandedVersion = "{4A34A0FC-6A89-4F74-9273-F71C873E1AC0}";
        private const string PrinterMsiName = "PrinterSetup.msi";

        /// <summary>
        /// Computed once per process from the executing assembly's location, so an assembly at
        /// C:\App\Client.exe gives C:\App\AddOnInstallers.
        /// </summary>
        private static readonly string AddOnDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AddOnInstallers");

        /// <summary>
        /// Load replaces each of these properties, so a reference a caller kept from before a
        /// DetectAddons call is not the object this class checks afterwards.
        /// </summary>
        public AddonInstallation ZenvivoExcelAddin { get; private set; }
        public AddonInstallation ZenvivoOutlookAddin { get; private set; }
        public AddonInstallation ZenvivoWordAddin { get; private set; }
        public AddonInstallation ZenvivoPowerPointAddin { get; private set; }
        public AddonInstallation ScannerAddon { get; private set; }
        public AddonInstallation PrinterAddon { get; private set; }

        public AddOnInstallationUtility()
        {
            Load();
        }

        /// <summary>
        /// Guid.Parse throws FormatException on a malformed upgrade code, and that would escape
        /// from the constructor and from every DetectAddons call.
        /// </summary>
        private void Load()
        {
            ZenvivoExcelAddin = new AddonInstallation(Guid.Parse(ExcelUpgradeCode), Path.Combine(AddOnDirectory, ExcelMsiName));
            ZenvivoOutlookAddin = new AddonInstallation(Guid.Parse(OutlookUpgradeCode), Path.Combine(AddOnDirectory, OutlookMsiName));
            ZenvivoWordAddin = new AddonInstallation(Guid.Parse(WordUpgradeCode), Path.Combine(AddOnDirectory, WordMsiName));
            ZenvivoPowerPointAddin = new AddonInstallation(Guid.Parse(PowerPointUpgradeCode), Path.Combine(AddOnDirectory, PowerPointMsiName));
            ScannerAddon = new AddonInstallation(Guid.Parse(ScannerUpgradeCode), Path.Combine(AddOnDirectory, ScannerMsiName));
            PrinterAddon = new AddonInstallation(Guid.Parse(PrinterUpgradeCode), Path.Combine(AddOnDirectory, PrinterMsiName));
        }

        public void DetectAddons()
        {
            Load();
        }

        /// <summary>
        /// The || chain stops at the first add-on whose check returns true, and the add-ons after
        /// it are not queried.
        /// </summary>
        public bool IsPreZenvivoRebrandVersionInstalled()
        {
            return ZenvivoExcelAddin.CheckIfUsingPreZenvivoRebrandVersion(ExcelProductCodeAldenoBrandedVersion) ||
                ZenvivoOutlookAddin.CheckIfUsingPreZenvivoRebrandVersion(OutlookProductCodeAldenoBrandedVersion) ||
                ZenvivoWordAddin.CheckIfUsingPreZenvivoRebrandVersion(WordProductCodeAldenoBrandedVersion) ||
                ZenvivoPowerPointAddin.CheckIfUsingPreZenvivoRebrandVersion(PowerPointProductCodeAldenoBrandedVersion) ||
                ScannerAddon.CheckIfUsingPreZenvivoRebrandVersion(ScannerProductCodeAldenoBrandedVersion) ||
                PrinterAddon.CheckIfUsingPreZenvivoRebrandVersion(PrinterProductCodeAldenoBrandedVersion);
                
        }

        /// <summary>
        /// Outlook is judged by OutlookAddonInstalled. With no matching Outlook in the registry
        /// this is false even when every add-in is installed, so InstallOfficeAddons then never
        /// takes its early return.
        /// </summary>
        public bool AllOfficeAddonsAreInstalled()
        {
            return ZenvivoExcelAddin.Installed && OutlookAddonInstalled() && ZenvivoPowerPointAddin.Installed && ZenvivoWordAddin.Installed;
        }

        /// <summary>
        /// Used only by UninstallOfficeAddons, to return early when there is nothing to remove.
        /// </summary>
        private bool NoOfficeAddonsAreInstalled()
        {
            return !ZenvivoExcelAddin.Installed && !ZenvivoOutlookAddin.Installed && !ZenvivoOutlookAddin.Installed && !ZenvivoPowerPointAddin.Installed && !ZenvivoWordAddin.Installed;
        }

        /// <summary>
        /// True only when all twelve checks (three versions times four applications) fail, and each
        /// check reads the registry again. An application whose CurVer number matches none of the
        /// three versions counts as absent.
        /// </summary>
        private bool NoOfficeAppsAreInstalled()
        {
            return !IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Excel) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Outlook) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.PowerPoint) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Word) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Excel) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Outlook) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.PowerPoint) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Word)
                   && !IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Excel) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Outlook) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.PowerPoint) &&
                   !IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Word);
        }

        /// <summary>
        /// Equivalent to the Outlook add-in being Installed while Outlook's CurVer matches one of
        /// the three versions.
        /// </summary>
        private bool OutlookAddonInstalled()
        {
            return (IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Outlook) && ZenvivoOutlookAddin.Installed
                    || (IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Outlook) && ZenvivoOutlookAddin.Installed)
                    || (IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Outlook) && ZenvivoOutlookAddin.Installed));
        }

        /// <summary>
        /// Returns true without setting message when everything is already installed. Returns false
        /// with "application is not installed" when no supported Office application is found.
        /// </summary>
        public bool InstallOfficeAddons(ref string message)
        {
            bool result = true;
            DetectAddons();

            if (AllOfficeAddonsAreInstalled())
                return true;

            if (NoOfficeAppsAreInstalled())
            {
                message = "application is not installed";
                return false;
            }

            try
            {
                // Each add-in is installed only when its own application is present in one of the
                // three versions; an absent application is skipped and does not affect result.
                if (IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Excel)
                    || IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Excel)
                    || IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Excel))
                {
                    // Install() is evaluated before && so every present application gets its
                    // attempt even after an earlier failure, while && keeps any earlier false. For
                    // example, Excel false and then Word true still leaves false.
                    result = ZenvivoExcelAddin.Install() && result;
                }

                if (IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Outlook)
                    || IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Outlook)
                    || IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Outlook))
                {
                    result = ZenvivoOutlookAddin.Install() && result;
                }

                if (IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.PowerPoint)
                    || IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.PowerPoint)
                    || IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.PowerPoint))
                {
                    result = ZenvivoPowerPointAddin.Install() && result;
                }

                if (IsOfficeAppInstalled(OfficeVersion.Office2010, OfficeApplication.Word)
                    || IsOfficeAppInstalled(OfficeVersion.Office2013, OfficeApplication.Word)
                    || IsOfficeAppInstalled(OfficeVersion.Office2016, OfficeApplication.Word))
                {
                    result = ZenvivoWordAddin.Install() && result;
                }

                message = result ? "add-on successfully installed" : "error installing add-on";
            }
            catch(Exception e)
            {
                // An exception from any Install skips the remaining add-ins. The finally refreshes
                // state on success and on failure.
                Serilog.Log.Error(e, "Error Installing Add-On");
                message = "error installing add-on";
                result = false;
            }
            finally
            {
                DetectAddons();
            }

            return result;
        }

        /// <summary>
        /// Unlike install, all four Uninstall calls run whichever Office applications are present,
        /// using the same call-first ordering. The early return leaves message unchanged.
        /// </summary>
        public bool UninstallOfficeAddons(ref string message)
        {
            bool result = true;
            DetectAddons();

            if (NoOfficeAddonsAreInstalled())
                return true;

            try
            {
                result = ZenvivoExcelAddin.Uninstall() && result;
                result = ZenvivoOutlookAddin.Uninstall() && result;
                result = ZenvivoPowerPointAddin.Uninstall() && result;
                result = ZenvivoWordAddin.Uninstall() && result;

                message = result ? "add-on successfully uninstalled" : "error uninstalling add-on";
            }
            catch (Exception exception)
            {
                message = "error uninstalling add-on";
                Serilog.Log.Error(exception, message);
                result = false;
            }
            finally
            {
                DetectAddons();
            }

            return result;
        }

        /// <summary>
        /// The enum name forms a ProgID such as "Excel.Application". If its CurVer is
        /// "Excel.Application.16", the last dot segment 16 is compared with the integer value of
        /// version. A missing CurVer gives false, and a non-numeric last segment makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private bool IsOfficeAppInstalled(OfficeVersion version, OfficeApplication app)
        {
            var currentVersion = GetCurrentOfficeProductVersion(app + ".Application");
            if (!string.IsNullOrEmpty(currentVersion))
            {
                return (int)version == Convert.ToInt32(currentVersion.Split('.').Last());
            }
            return false;
        }

        /// <summary>
        /// Returns the default value of HKEY_CLASSES_ROOT\&lt;ProgID&gt;\CurVer, or an empty string
        /// when either key is absent. A missing default value casts to null, which the caller's
        /// IsNullOrEmpty also treats as absent.
        /// </summary>
        private string GetCurrentOfficeProductVersion(string officeProductName)
        {
            using (var productRegistryRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(officeProductName))
            {
                if (productRegistryRoot != null)
                {
                    using (var currentVersionKey = productRegistryRoot.OpenSubKey("CurVer"))
                    {
                        if (currentVersionKey != null)
                        {
                            return (string)currentVersionKey.GetValue(string.Empty);
                        }
                    }
                }
            }
            return string.Empty;
        }

        public bool ScannerAddonIsInstalled()
        {
            return ScannerAddon.Installed;
        }

        /// <summary>
        /// The scanner requires the printer, so a missing printer prompts the user with a modal
        /// box. Cancel returns false without setting message, though the finally still refreshes.
        /// The printer is installed here through PrinterAddon.Install directly, so unlike
        /// InstallPrinterAddon there are no retries and no SetPrinterConfiguration.
        /// </summary>
        public bool InstallScannerAddon(ref string message, ref bool printerWasInstalled)
        {
            bool result = false;
            DetectAddons();

            if (ScannerAddonIsInstalled())
                return true;

            try
            {
                if (!PrinterAddonIsInstalled())
                {
                    var displayPrinterMessage = MessageBox.Show("sybeLix Scanner requires the sybeLix Printer to work \r\n" +
                                                  "Press Ok to install the sybeLix Printer", "sybeLix Printer Required", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    if (displayPrinterMessage == MessageBoxResult.OK)
                    {
                        result = PrinterAddon.Install();
                        if (result)
                        {
                            // Set only once the printer has installed. It stays true even if the
                            // scanner install then fails, so the caller can tell that a printer
                            // was added.
                            printerWasInstalled = true;
                            result = ScannerAddon.Install();
                            message = result ? "add-on successfully installed" : "error installing add-on";
                        }
                        else
                        {
                            message = "error installing printer add-on";
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    result = ScannerAddon.Install();
                    message = result ? "add-on successfully installed" : "error installing add-on";
                }
            }
            catch
            {
                // Any exception becomes false with the generic message, and nothing is logged.
                message = "error installing add-on";
                result = false;
            }
            finally
            {
                DetectAddons();
            }

            return result;
        }

        /// <summary>
        /// Returns true when the scanner is already absent. There is no refresh after uninstalling,
        /// so ScannerAddon keeps its earlier state until the next DetectAddons; an exception leaves
        /// result false.
        /// </summary>
        public bool UninstallScannerAddon(ref string message)
        {
            bool result = false;
            DetectAddons();

            if (!ScannerAddonIsInstalled())
                return true;

            try
            {
                result = ScannerAddon.Uninstall();
                message = result ? "add-on successfully uninstalled" : "error uninstalling add-on";
            }
            catch
            {
                message = "error uninstalling add-on";
            }

            return result;
        }

        public bool PrinterAddonIsInstalled()
        {
            return PrinterAddon.Installed;
        }

        /// <summary>
        /// Makes up to three attempts, each installing the printer and then applying its registry
        /// configuration. An exception is logged and the next attempt follows.
        /// </summary>
        public bool InstallPrinterAddon(ref string message)
        {
            Serilog.Log.Information(nameof(InstallPrinterAddon));
            bool success = false;
            DetectAddons();

            if (PrinterAddonIsInstalled())
                return true;

            int count = 0;
            const int downloadAttempts = 3;

            // count++ increments after the comparison, so attempts are logged as #1, #2 and #3.
            // After the third, count is 3 and 3 < 3 ends the loop.
            while (!success && count++ < downloadAttempts)
            {
                try
                {
                    Serilog.Log.Information($"Attempt #{count} to download and install");
                    success = PrinterAddon.Install();
                    // A configuration failure turns a successful install into a failed attempt, so
                    // the next attempt calls Install again on a printer that has already
                    // installed.
                    success = SetPrinterConfiguration(success);
                    message = success ? "add-on successfully installed" : "error installing add-on";
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, "error installing add-on");
                }
            }

            // Covers the case where all three attempts ended in exceptions and message was never
            // assigned inside the loop.
            if (!success)
            {
                message = "error installing add-on";
            }

            DetectAddons();

            return success;
        }

        /// <summary>
        /// Passes false through unchanged. On true, an exception from
        /// PrinterConfigurationUtiliity.SetPrinterConfiguration is logged and turned into false.
        /// </summary>
        private static bool SetPrinterConfiguration(bool success)
        {
            if (success)
            {
                try
                {
                    PrinterConfigurationUtiliity.SetPrinterConfiguration();
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, "Printer Configuration Failed");
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Mirrors UninstallScannerAddon: true when the printer is already absent, no refresh
        /// afterwards, and false with an error message on exception.
        /// </summary>
        public bool UninstallPrinterAddon(ref string message)
        {
            bool result = false;
            DetectAddons();

            if (!PrinterAddonIsInstalled())
                return true;

            try
            {
                result = PrinterAddon.Uninstall();
                message = result ? "add-on successfully uninstalled" : "error uninstalling add-on";
            }
            catch
            {
                message = "error uninstalling add-on";
            }

            return result;
        }
    }
}
