/*
 * Installs, configures and removes the Amyuni-based virtual printer named by
 * AmyuniResources.PrinterName, and reports progress, status and errors through three static
 * events. InstallPrinter first runs the bundled Install.exe (RunPrinterInstaller). It then sets
 * image options through the CDIntfEx COM interface, writes the registry defaults, moves the
 * printer onto the ZENVIVO port and restarts the spooler (ConfigurePrinterInstallation). If the
 * COM driver initialisation fails, CleanAndRestore retries the whole install once, guarded by the
 * static FirstTry flag. UninstallPrinter runs the same Install.exe with -u and clears the registry
 * configuration. Both public operations finish by reporting progress 100.
 */
using System;
using CDIntfEx;
using System.Diagnostics;
using System.IO;
using System.Threading;

using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace TorriNo
{
    public class PrinterInstall
    {

        /// <summary>
        /// Assigned to the interface's JPeg2000Compression option during configuration.
        /// </summary>
        private const bool JPEGCompressionEnabled = true;
        private const int JPEGCompressionLevel = 6;
        private const int PrinterResolution = 300;
        public const string CustomPrinterPort = "ZENVIVO";
        /// <summary>
        /// Subfolder under "drivers" beside the assembly, giving e.g. &lt;install
        /// dir&gt;\drivers\drivers600\Install.exe.
        /// </summary>
        private const string DriverFolder = "drivers600";
        /// <summary>
        /// Static, so only the first COM failure in the whole process leads to a retry. Later
        /// failures return false.
        /// </summary>
        private static bool FirstTry = true;
        /// <summary>
        /// A 60-second limit polled every 100 ms means at most 600 polls of a running Install.exe.
        /// </summary>
        private const int SecondsToWait = 60;
        private const int MsWaitInterval = 100;
        
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers (as under
        /// InstallerClass) never hits a null delegate.
        /// </summary>
        public static event Action<string> StatusChanged = s => { };
        public static event Action<string> OnError = s => { };
        public static event Action<int> ProgressChanged = i => { };

        /// <summary>
        /// Treats the printer as installed when the COM interface can be created and DriverInit
        /// accepts the printer name. Any exception, such as an unregistered COM class or a missing
        /// printer, yields false.
        /// </summary>
        public static bool IsPrinterInstalled()
        {
            try
            {
                CDIntfEx.CDIntfEx intf = (CDIntfEx.CDIntfEx)Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("2C249CD7-79F9-422B-9FF7-D37364EF2362"))
                );
                AmyuniResources.PrinterName.log("Printer Name:");
                intf.DriverInit(AmyuniResources.PrinterName);
            }
            catch (Exception ex)
            {
                ex.log();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Progress goes 0, then 50 after the driver install, then 100. It returns true only when
        /// both stages succeed. When RunPrinterInstaller fails it has already raised its own
        /// OnError, so only the failed status follows here. A configuration failure adds the
        /// configuring-printer error. Exceptions rethrown from RegistryAlterations land in the
        /// catch block. CleanAndRestore calls this method again from inside
        /// ConfigurePrinterInstallation, so during a retry the progress restarts at 0.
        /// </summary>
        public static bool InstallPrinter()
        {
            try
            {
                ProgressChanged(0);
                StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusInstall"));

                //setup the amyuni driver
                if (RunPrinterInstaller())
                {
                    ProgressChanged(50);
                    StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusConfigure"));
                    //setup the amyuni printer
                    if (ConfigurePrinterInstallation())
                    {
                        ProgressChanged(100);
                        StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusFinished"));

                        return true;
                    }
                    else
                        OnError(StringExt.GetStringFromResource("PrinterInstallErrorConfiguringPrinter"));
                }
            }
            catch (Exception ex)
            {
                DebugLogger.WriteExceptionWithComments(ex, "Installing Printer general exception.");
                OnError(StringExt.GetStringFromResource("PrinterInstallErrorInstallingPrinter"));
            }
            ProgressChanged(100);
            StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusFailed"));
            return false;
        }

        /// <summary>
        /// Returns true only when RunPrinterUninstaller succeeds. On failure it finishes with the
        /// status text from the "Failed" resource key.
        /// </summary>
        public static bool UninstallPrinter()
        {
            try
            {
                ProgressChanged(0);
                StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusUninstall"));

                //uninstall printer
                if (RunPrinterUninstaller())
                {
                    ProgressChanged(100);
                    StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusFinished"));
                    return true;
                }
            }
            catch (Exception ex)
            {
                DebugLogger.WriteExceptionWithComments(ex, "Uninstalling Printer general exception.");
                OnError(StringExt.GetStringFromResource("PrinterInstallErrorUninstallingPrinter"));
            }

            ProgressChanged(100);
            StatusChanged(StringExt.GetStringFromResource("Failed"));
            return false;
        }



        /// <summary>
        /// Run the Amyuni driver installer, with params to install
        /// </summary>
        /// <returns></returns>
        private static bool RunPrinterInstaller()
        {

           logs.log("running printer installer");
           // Registers the ZENVIVO port before the installer is told to use it with -o; an
           // exception here aborts the install.
           RegistryAlterations.SetRegistryPorts();

           ProgressChanged(10);
            // e.g. C:\App\drivers\drivers600\Install.exe, built from the folder of the executing
            // assembly.
            string sDriverPath = Path.Combine(GetInstalledDirectory(), string.Format("drivers\\{0}\\Install.exe", DriverFolder)); 
            sDriverPath.log("Driver Path:");

            if (File.Exists(sDriverPath))
            {
                // Passes -s, then the printer name, licensee and code, each quoted so spaces such
                // as in "Send To Zenvivo" survive as one argument.
                string parameters = string.Format("-s \"{0}\" -n \"{1}\" -c \"{2}\"",
                           AmyuniResources.PrinterName,
                           AmyuniResources.AmyuniLicencee,
                           AmyuniResources.AmyuniCode);

                var version = Environment.OSVersion.Version;
                // Only Windows versions whose major number is 6 or higher are given -o with the
                // ZENVIVO port. Older versions keep the installer's default port.
                if (version.Major >= 6)
                    parameters += " -o \"" + CustomPrinterPort + "\"";

                ProgressChanged(20);
                StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusDriverInstall"));

                AmyuniResources.PrinterName.log("Printer Name:");
                "Install Driver".log();
                using Process p = new Process();
                p.StartInfo.FileName = sDriverPath;
                p.StartInfo.Arguments = parameters;
                // Makes relative paths used by Install.exe resolve against its own folder.
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(sDriverPath);
                p.Start();

                ProgressChanged(30);
                // Counts only the time spent sleeping, so real elapsed time can be somewhat longer
                // than the limit.
                int timer = 0;
                while (!p.HasExited)
                {
                    Thread.Sleep(MsWaitInterval);
                    timer += MsWaitInterval;

                    // Whole seconds map onto 30..45. After 30 s, timer is 30000, so 30 + 30*15/60
                    // = 30 + 7 = 37 with integer division. At 60 s it would reach 45.
                    ProgressChanged(30 + (timer / 1000) * 15 / SecondsToWait);

                    // After 60 counted seconds the installer is killed and the install fails with
                    // a timeout error.
                    if ((timer / 1000) >= SecondsToWait)
                    {
                        logs.log("Driver install timed out");
                        p.Kill();
                        OnError(StringExt.GetStringFromResource("PrinterInstallErrorTimeOutInstall"));
                        return false;
                    }
                }

                logs.log("Driver Install finished");

                ProgressChanged(45);

                // Any non-zero exit code counts as failure. Zero means success.
                if (p.ExitCode != 0)
                {
                    logs.log(string.Format("Driver failed to install with exit code: {0}", p.ExitCode));
                    OnError(StringExt.GetStringFromResource("PrinterInstallErrorDriverInstallFail"));
                    return false;
                }
            }
            else
            {
                "Driver Installer not found".log();
                OnError(string.Format(StringExt.GetStringFromResource("PrinterInstallErrorDriverInstallerNotFound"),sDriverPath));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Once the driver is installed, configure the amyuni driver with
        /// necessary configurations
        /// </summary>
        private static bool ConfigurePrinterInstallation()
        {
            "ConfigurePrinterInstallation".log();
            // Created outside the try blocks, so a failure to create the COM object goes up to
            // InstallPrinter's general catch.
            CDIntfEx.CDIntfEx intf = (CDIntfEx.CDIntfEx)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("2C249CD7-79F9-422B-9FF7-D37364EF2362")));

            ProgressChanged(60);

            try
            {
                "Preparing to initialize the driver".log();
                //initiate the Amyuni printer and interface component.
                intf.DriverInit(AmyuniResources.PrinterName);

                intf.JPeg2000Compression = JPEGCompressionEnabled;
                // The quality, resolution, image and file-name options are cast from enum values
                // and set before SetDefaultConfigEx is called.
                intf.QualityLevel = (short)Enums.ImageQualityEnum.GOOD;
                intf.Resolution = (int)Enums.ImageResolutionEnum.High;
                intf.ImageOptions = (int)Enums.ImageOptionsEnum.IO_DOWNSAMPLE;
                intf.FileNameOptionsEx = (int)PrintFileNameOptions.PreventDuplicateFileNames;


                // The result of this first call is ignored. The second call after the registry
                // defaults decides the outcome.
                intf.SetDefaultConfigEx();

                "Successfully initialized the driver".log();
                ProgressChanged(70);
            }
            catch (COMException ex)
            {
                // Only a COMException leads to the one-time clean retry. Other exceptions are
                // logged and return false.
                ex.log("Com Error occurred");
                // The retried install gives the result; this uninitialised interface is not used
                // further.
                return CleanAndRestore();
            }
            catch (Exception ex)
            {
                ex.log();

                try
                {
                    // Reading the last error goes through the same interface that just failed, so
                    // it is wrapped to keep a second failure from escaping.
                    DebugLogger.WriteLine("PrinterInstall.cs", "Error from Printer: " + intf.GetLastErrorMsg());
                }
                catch
                { DebugLogger.WriteLine("PrinterInstall.cs", "Unable to retrieve error from Printer"); }
                return false;
            }

            //get it ready for our setup with a clean slate.
            try
            {
                "Attempt to setup printer".log();
                // A failure writing the registry defaults is only logged, and the configuration
                // continues.
                RegistryAlterations.ConfigureDefaultRegistryValues();

                ProgressChanged(80);
            }
            catch (Exception ex)
            {
                DebugLogger.WriteException(ex);
            }
            // Next, the second SetDefaultConfigEx decides success. UpdateZenvivoPorts throws on
            // WMI failure, which reaches InstallPrinter's catch. A failed spooler restart is only
            // logged.
            ProgressChanged(90);


            //we have to do this twice, otherwise we won't be able to install the printer
            if (!intf.SetDefaultConfigEx())
                return false;

            //Set project ports //
            RegistryAlterations.UpdateZenvivoPorts(AmyuniResources.PrinterName);

            //At this time, the amyuni driver is installed and we just updated our custom settings. 
            //The print spooler service needs to be restarted to ensure the driver is registered in 
            //Windows. 
            RestartPrinterSpool();
            return true;
        }

        /// <summary>
        /// Restarts the Windows "Spooler" service. It waits for Stopped before calling Start, so
        /// Start is not issued while the service is still stopping. Any exception is logged and
        /// swallowed, so the caller still reports success.
        /// </summary>
        private static void RestartPrinterSpool()
        {
            "Restart printer spool".log();
            //stop print spool. 
            try
            {
                System.Console.WriteLine("Stopping Spooler");
                using ServiceController pSC = new ServiceController("Spooler");
                pSC.Stop();
                pSC.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, MsWaitInterval));

                //Start print spool
                System.Console.WriteLine("Starting Spooler");
                pSC.Start();
                pSC.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, MsWaitInterval));
            }
            catch (Exception ex)
            {
                DebugLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Allows one retry per process. It restarts the spooler, deletes the printer's key under
        /// every HKEY_USERS hive, then reruns the full InstallPrinter, including the driver
        /// install, and returns that result. When the retry fails, both the inner and the outer
        /// InstallPrinter raise their error and failed status.
        /// </summary>
        private static bool CleanAndRestore()
        {
            "Start clean and restore".log();
            if (!FirstTry)
                return false;

            FirstTry = false;
            RestartPrinterSpool();
            RegistryAlterations.DeleteAllPrinterConfigurationRegistryValues();
            return InstallPrinter();
        }

        /// <summary>
        /// Runs Install.exe with -s -u and the quoted printer name, with the same 100 ms polling
        /// and 60-second timeout as the install.
        /// </summary>
        private static bool RunPrinterUninstaller()
        {

            ProgressChanged(10);
            // path to install exe
            string pDriverPath = Path.Combine(GetInstalledDirectory(), string.Format("drivers\\{0}\\Install.exe",DriverFolder));

            if (File.Exists(pDriverPath))
            {
                // unistall command
                string pParameters = string.Format("-s -u \"{0}\"", AmyuniResources.PrinterName);
                ProgressChanged(25);
                StatusChanged(StringExt.GetStringFromResource("PrinterInstallStatusDriverUninstall"));

                using Process p = new Process();
                p.StartInfo.FileName = pDriverPath;
                p.StartInfo.Arguments = pParameters;
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(pDriverPath);
                p.Start();

                // execute it
                ProgressChanged(30);
                int timer = 0;
                while (!p.HasExited)
                {
                    Thread.Sleep(MsWaitInterval);
                    timer += MsWaitInterval;

                    ProgressChanged(30 + ((timer / 1000) / SecondsToWait) * SecondsToWait);

                    if ((timer / 1000) >= SecondsToWait)
                    {
                        p.Kill();
                        OnError(StringExt.GetStringFromResource("PrinterInstallErrorTimeOutUninstall"));
                        return false;
                    }
                }

                ProgressChanged(90);

                // Runs whenever the uninstaller exits within the time limit, before its exit code
                // is checked. The configuration is removed even if the uninstall reports failure,
                // but not after a timeout.
                RegistryAlterations.DeleteAllPrinterConfigurationRegistryValues();

                if (p.ExitCode != 0)
                {
                    OnError(StringExt.GetStringFromResource("PrinterInstallErrorDriverUninstallFail"));
                    return false;
                }
            }
            else
            {
                OnError(string.Format(StringExt.GetStringFromResource("PrinterInstallErrorDriverInstallerNotFound"),pDriverPath));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Folder of the executing assembly. The driver installer path is resolved relative to it.
        /// </summary>
        public static string GetInstalledDirectory()
        {
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
    }
}
