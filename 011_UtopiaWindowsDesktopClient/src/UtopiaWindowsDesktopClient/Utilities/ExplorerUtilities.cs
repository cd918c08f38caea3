using System;
using System.Runtime.InteropServices;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public static class ExplorerUtilities
    {
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const uint SHCNF_IDLIST = 0x0000;

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Tells the shell that its views are out of date, so open Explorer windows re-read their
        /// folders and show files just written there.
        /// </summary>
        public static void RefreshWindowsExplorer()
        {
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
