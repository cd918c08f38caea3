/*
 * Detects, installs and uninstalls a Windows Installer add-on that is identified by its upgrade
 * code, calling msi.dll directly and launching Msiexec.exe. The constructor runs
 * DetectAddonInstall at once, and Uninstall runs it again. It fills the shared fields installed
 * and installGuid from the first product related to the upgrade code. Install and Uninstall read
 * those fields to skip work that is already done. Install does not refresh them, so callers must
 * run DetectAddonInstall again after installing before Installed reflects the new state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Serilog;
using UtopiaWindowsDesktopClient.Utilities;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class AddonInstallation
    {
        /// <summary>
        /// Passed to the MSI calls in braced uppercase form, and fixed for the life of the object.
        /// </summary>
        private Guid upgradeCode;
        private string msiInstallerLocation;

        /// <summary>
        /// Product code of the first related product found. It is null whenever nothing related is
        /// installed, and Uninstall needs it to build its command line.
        /// </summary>
        private Guid? installGuid;
        protected bool installed;

        /// <summary>
        /// Returns 0 when it finds a product at productIndex and a nonzero code once the index runs
        /// past the last one, so callers loop until they get a nonzero result.
        /// </summary>
        [DllImport("msi.dll")]
        private static extern uint MsiEnumRelatedProducts(string upgradeCode, uint reserved, uint productIndex, StringBuilder buffer);

        /// <summary>
        /// Only the Default state counts as installed. Any other state leaves installed false even
        /// though a related product code was found.
        /// </summary>
        [DllImport("msi.dll")]
        private static extern MsiInstallState MsiQueryProductState(string productGuid);

        /// <summary>
        /// Product code max length, from Microsoft documentation.
        /// </summary>
        private static int ProductCodeMaxLength
        {
            // A braced GUID is 38 characters, so 39 leaves room for the terminating null in the
            // native buffer.
            get { return 39; }
        }

        public AddonInstallation(Guid upgradeCode, string msiInstallerLocation)
        {
            this.upgradeCode = upgradeCode;
            this.msiInstallerLocation = msiInstallerLocation;

            this.installed = false;
            installGuid = null;

            DetectAddonInstall();
        }

        public virtual bool Installed
        {
            get
            {
                return installed;
            }
        }

        /// <summary>
        /// Both fields are reset first, so a failed or empty enumeration always leaves the add-on
        /// reported as not installed. If several products share the upgrade code, only the first
        /// one enumerated is checked.
        /// </summary>
        public virtual void DetectAddonInstall()
        {
            installed = false;
            installGuid = null;

            List<StringBuilder> relatedGuids = new List<StringBuilder>();
            // Guid.ToString() gives lowercase with no braces, and the MSI API takes the braced
            // uppercase form.
            AppendRelatedGuids("{" + upgradeCode.ToString().ToUpper() + "}", relatedGuids);

            if (relatedGuids.Count > 0)
            {
                string guid = relatedGuids[0].ToString();
                installGuid = new Guid(guid);
                installed = MsiQueryProductState(guid) == MsiInstallState.msiInstallStateDefault;
            }
        }

        /// <summary>
        /// See if you are on a Pre Rebrand Version by passing in a known pre rebrand productcode and comparing it to what we get from the rebrand version
        /// </summary>
        /// <param name="nonRebrandedProductCode"></param>
        public virtual bool CheckIfUsingPreZenvivoRebrandVersion(string nonRebrandedProductCode)
        {
            // This takes only the first related product code and compares it ordinally, so the
            // argument must be in the same braced uppercase form MSI returns. If nothing is
            // related, the lookup gives null, and the result is true only when the argument is
            // null too.
            string rebrandedProductCode = GetProductCodesFromUpgradeCode("{" + upgradeCode.ToString().ToUpper() + "}");
            if (rebrandedProductCode == nonRebrandedProductCode)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Product indexes start at 0 and rise by 1 until MSI reports no more items. Each index
        /// gets a fresh buffer because the list keeps the StringBuilder objects themselves.
        /// </summary>
        protected static void AppendRelatedGuids(string guid, IList<StringBuilder> listToAppend)
        {
            uint i = 0;
            while (true)
            {
                StringBuilder relatedGuidBuffer = new StringBuilder(ProductCodeMaxLength);

                if (MsiEnumRelatedProducts(guid, 0, i, relatedGuidBuffer) != 0)
                    break;

                listToAppend.Add(relatedGuidBuffer);
                i += 1;
            }
        }

        /// <summary>
        /// An already-installed add-on returns true without running anything. A null or empty
        /// installer path returns false. A passive install counts as successful only when msiexec
        /// exits with code 0, and any exception is logged and turns into false.
        /// </summary>
        public virtual bool Install()
        {
            if (installed)
                return true;

            if (!String.IsNullOrEmpty(this.msiInstallerLocation))
            {
                try
                {
                    Log.Information("Install Path: " + msiInstallerLocation);
                    System.Diagnostics.Process processResult = ProcessExtensions.RunAndWaitForExit("Msiexec.exe", "/i \"" + this.msiInstallerLocation + "\" /passive");
                    return processResult.ExitCode == 0;
                }
                catch(Exception e)
                {
                    Log.Error(e, "Error Install");
                }
            }

            return false;
        }

        /// <summary>
        /// Here success is judged by detecting the state again rather than by the msiexec exit
        /// code. The result is true only if the product is gone after the passive uninstall.
        /// </summary>
        public virtual bool Uninstall()
        {
            if (!installed)
                return true;

            if (installGuid != null)
            {
                string processName = "Msiexec.exe";
                // Guid.ToString gives the form without braces, so the braces are added in the
                // argument below.
                string productCodeGuid = installGuid.ToString();

                //Add quiet switch to uninstall
                string processArgument = "/uninstall {" + productCodeGuid + "} /passive /norestart";

                UtopiaWindowsDesktopClient.Utilities.ProcessExtensions.RunAndWaitForExit(processName, processArgument);
                DetectAddonInstall();

                //we are done if the addon is no longer installed
                return !installed;
            }

            return false;
        }

        /// <summary>
        /// Only index 0 is queried, so this returns the first related product code, or null when
        /// none exists.
        /// </summary>
        private static string GetProductCodesFromUpgradeCode(string upgradeCode)
        {
            uint i = 0;
            StringBuilder relatedGuid = new StringBuilder(ProductCodeMaxLength);
            if (MsiEnumRelatedProducts(upgradeCode.ToUpper(), 0, i, relatedGuid) != 0)
            { 
                return null;
            }
            return relatedGuid.ToString();
        }
    }
}
