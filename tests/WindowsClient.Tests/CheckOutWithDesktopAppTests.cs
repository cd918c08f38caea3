using System;
using System.IO;
using UtopiaWindowsDesktopClient.Utilities;
using Xunit;
using Zenvivo.TestSupport;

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

                BrilaTroProcess.Run(registryPath);

                Assert.True(CheckOutWithDesktopAppUtility.HasValidCheckOutWithDesktopAppRegistryKeys);
            }
            finally
            {
                Directory.Delete(registryPath, true);
            }
        }
    }
}
