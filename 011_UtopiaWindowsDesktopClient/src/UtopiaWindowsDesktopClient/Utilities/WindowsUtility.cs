/*
 * Wraps Win32 calls to restore and focus a process's main window, and exposes an MSI product-info
 * query.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class WindowsUtility
    {

        /// <summary>
        /// The ShowWindow command that restores a minimized window to its previous size and
        /// position.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr handle);

        [DllImport("User32.dll")]
        private static extern bool ShowWindow(IntPtr handle, int nCmdShow);

        [DllImport("User32.dll")]
        private static extern bool IsIconic(IntPtr handle);

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);

        public static void BringProcessToFront(Process process)
        {
            var handle = process.MainWindowHandle;
            // IsIconic is true for a minimized window, which is restored before being focused.
            if (IsIconic(handle))
            {
                ShowWindow(handle, SW_RESTORE);
            }

            SetForegroundWindow(handle);
        }

   
    }
}
