using System;
using UtopiaWindowsDesktopClient.Classes;
using Xunit;

namespace WindowsClient.Tests
{
    public class AddonInstallationTests
    {
        /// <summary>
        /// Detection asks msi.dll, which Mono lacks; the detected state is given instead.
        /// </summary>
        private class DetectedAddon : AddonInstallation
        {
            [ThreadStatic]
            private static bool detectedInstalled;

            private DetectedAddon(string msiInstallerLocation) : base(Guid.NewGuid(), msiInstallerLocation) { }

            public static DetectedAddon Create(bool installed, string msiInstallerLocation)
            {
                detectedInstalled = installed;
                return new DetectedAddon(msiInstallerLocation);
            }

            public override void DetectAddonInstall()
            {
                installed = detectedInstalled;
            }
        }

        [Fact]
        public void InstallAndUninstallOnlyActWhenTheStateNeedsIt()
        {
            // Nothing is run for an add-on that is already where it was asked to be.
            Assert.True(DetectedAddon.Create(true, "Setup.msi").Install());
            Assert.True(DetectedAddon.Create(false, "Setup.msi").Uninstall());
            // Without an installer, or without the installed product's code, nothing can be done.
            Assert.False(DetectedAddon.Create(false, null).Install());
            Assert.False(DetectedAddon.Create(true, null).Uninstall());
        }
    }
}
