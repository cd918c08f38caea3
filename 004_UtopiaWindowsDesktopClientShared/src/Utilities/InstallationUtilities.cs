using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace UtopiaWindowsDesktopClientShared.Utilities
{
    public static class InstallationUtilities
    {
        /// <summary>
        /// Values mirror the Windows Installer install state codes; Advertised and Removed share
        /// the value 1.
        /// </summary>
        enum MsiInstallState
        {
            msiInstallStateNotUsed = -7,  // component disabled
            msiInstallStateBadConfig = -6,  // configuration data corrupt
            msiInstallStateIncomplete = -5,  // installation suspended or in progress
            msiInstallStateSourceAbsent = -4,  // run from source, source is unavailable
            msiInstallStateInvalidArg = -2,  // invalid function argument
            msiInstallStateUnknown = -1,  // unrecognized product or feature
            msiInstallStateBroken = 0,  // broken
            msiInstallStateAdvertised = 1,  // advertised feature
            msiInstallStateRemoved = 1,  // component being removed (action state, not settable)
            msiInstallStateAbsent = 2,  // uninstalled (or action state absent but clients remain)
            msiInstallStateLocal = 3,  // installed on local drive
            msiInstallStateSource = 4,  // run from source, CD or net
            msiInstallStateDefault = 5,  // use default, local or source
        }

        [DllImport("msi.dll")]
        private static extern uint MsiEnumRelatedProducts(string upgradeCode, uint reserved, uint productIndex, StringBuilder buffer);

        [DllImport("msi.dll")]
        private static extern MsiInstallState MsiQueryProductState(string productGuid);

        public static bool IsInstalled(Guid upgradeCode)
        {
            var allRelatedProducts = new List<StringBuilder>();
            // The installer expects the upgrade code in braces, for example "{1DA529A2-...}",
            // which Guid.ToString alone does not add.
            AppendRelatedGuids($"{{{upgradeCode.ToString()}}}", allRelatedProducts);

            // Only the first related product is checked, and only the Default state counts as
            // installed; with no related product this is false without a query.
            var relatedProductsCurrentlyInstalled = allRelatedProducts.Count > 0 && MsiQueryProductState(allRelatedProducts[0].ToString()) == MsiInstallState.msiInstallStateDefault;

            return relatedProductsCurrentlyInstalled;
        }

        private static void AppendRelatedGuids(string guid, IList<StringBuilder> listToAppend)
        {
            uint counter = 0;
            for (;;)
            {
                // Capacity 39 fits a braced product code of 38 characters plus the terminating
                // null.
                StringBuilder code = new StringBuilder(39);
                // Any nonzero result ends the loop, including the end-of-list result and real
                // errors, so failures yield a shorter or empty list.
                if (MsiEnumRelatedProducts(guid, 0, counter, code) != 0)
                {
                    break;
                }
                listToAppend.Add(code);
                counter++;
            }
        }
    }
}
