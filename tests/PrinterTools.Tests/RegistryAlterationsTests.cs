/*
 * Runs the printer installer's registry steps against Mono's emulated registry, which the
 * TempRegistry class fixture moves to a temp folder. Call finds a public static method by name on
 * a type that is not public, and rethrows the inner exception so a failure shows the method's own
 * error rather than reflection's wrapper. Install must add a port next to the ones already there,
 * and uninstall must remove the printer settings key from each user hive while leaving other keys
 * alone.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace PrinterTools.Tests
{
    /// <summary>
    /// Moves Mono's emulated registry to a temp folder before the first registry use; Mono keeps
    /// the first path for the whole process, so every test here shares it.
    /// </summary>
    public class TempRegistry : IDisposable
    {
        /// <summary>
        /// A GUID folder under temp, so each run starts with an empty registry.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());

        public TempRegistry()
        {
            // Set in the constructor, before any registry call in the class runs.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path);
        }

        public void Dispose()
        {
            // The folder may never have been made, so it is deleted only if it exists.
            if (Directory.Exists(Path))
                Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// The registry steps of TorriNo's install and uninstall.
    /// </summary>
    public class RegistryAlterationsTests : IClassFixture<TempRegistry>
    {
        private const string PortsKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Ports";

        private static void Call(string method)
        {
            Type registryAlterations = typeof(TorriNo.PrinterInstall).Assembly.GetType("TorriNo.RegistryAlterations");
            try
            {
                // Invoke wraps any exception from the method in TargetInvocationException.
                registryAlterations.GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void InstallAddsTheZenvivoPortBesideTheExistingPorts()
        {
            // One port exists beforehand, to show that install keeps it.
            using (RegistryKey ports = Registry.LocalMachine.CreateSubKey(PortsKey))
                ports.SetValue("LPT1:", "");

            Call("SetRegistryPorts");

            using (RegistryKey ports = Registry.LocalMachine.OpenSubKey(PortsKey))
            {
                // Install adds its port and NUL: with empty values, and leaves LPT1: in place.
                Assert.Equal("", ports.GetValue("ZENVIVO"));
                Assert.Equal("", ports.GetValue("NUL:"));
                Assert.Equal("", ports.GetValue("LPT1:"));
            }
        }

        [Fact]
        public void UninstallRemovesThePrinterSettingsFromEveryUserHiveOnly()
        {
            // Two user hives each get the printer settings key, both of which must go.
            foreach (string hive in new[] { ".Default", "S-1-5-21-1000" })
            {
                using (RegistryKey printer = Registry.Users.CreateSubKey(hive + @"\Software\Send To Zenvivo"))
                    printer.SetValue("Options", 63, RegistryValueKind.DWord);
            }
            // An unrelated key in the same hive, which must survive.
            using (RegistryKey other = Registry.Users.CreateSubKey(@"S-1-5-21-1000\Software\Other"))
                other.SetValue("Kept", "yes");
            // A hive without a Software key is skipped.
            Registry.Users.CreateSubKey("S-1-5-18").Close();

            Call("DeleteAllPrinterConfigurationRegistryValues");

            // The settings key is gone from both hives.
            Assert.Null(Registry.Users.OpenSubKey(@".Default\Software\Send To Zenvivo"));
            Assert.Null(Registry.Users.OpenSubKey(@"S-1-5-21-1000\Software\Send To Zenvivo"));
            // The other key and its value are kept.
            using (RegistryKey other = Registry.Users.OpenSubKey(@"S-1-5-21-1000\Software\Other"))
                Assert.Equal("yes", other.GetValue("Kept"));
        }
    }
}
