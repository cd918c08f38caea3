using System;
using System.Diagnostics;
using System.IO;
using UtopiaWindowsDesktopClient.Utilities;
using Xunit;

namespace WindowsClient.Tests
{
    public class CheckOutWithDesktopAppTests
    {
        /// <summary>
        /// Mono keeps HKEY_CLASSES_ROOT and HKEY_LOCAL_MACHINE under MONO_REGISTRY_PATH, read on the
        /// first use of those hives; this process and BrilaTro are both pointed at a temp folder.
        /// </summary>
        [Fact]
        public void KeysWrittenByBrilaTroAreRecognised()
        {
            var registryPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(registryPath);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryPath);
            try
            {
                Assert.False(CheckOutWithDesktopAppUtility.HasValidCheckOutWithDesktopAppRegistryKeys);

                var startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrilaTro.exe") + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                startInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryPath;
                using (var process = Process.Start(startInfo))
                {
                    process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));
                }

                Assert.True(CheckOutWithDesktopAppUtility.HasValidCheckOutWithDesktopAppRegistryKeys);
            }
            finally
            {
                Directory.Delete(registryPath, true);
            }
        }
    }
}
