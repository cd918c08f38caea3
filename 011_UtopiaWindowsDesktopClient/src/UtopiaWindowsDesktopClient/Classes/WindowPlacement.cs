/*
 * Saves and restores a window's size, position and show state as XML text. The RECT, POINT and
 * WINDOWPLACEMENT structs use sequential layout so they marshal to the Win32 placement calls, and
 * public fields so XmlSerializer can write them. GetPlacement reads a placement and serializes it.
 * SetPlacement parses such text back and applies it, and the Window overloads supply the HWND.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;

namespace UtopiaWindowsDesktopClient.Classes
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        /// <summary>
        /// Win32 needs this set to the struct's byte size; SetPlacement fills it in before
        /// applying.
        /// </summary>
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }

    public static class WindowPlacement
    {
        /// <summary>
        /// The same UTF-8 encoding turns XML text into bytes for reading, and turns bytes back into
        /// a string after writing.
        /// </summary>
        private static System.Text.Encoding encoding = new System.Text.UTF8Encoding();
        /// <summary>
        /// Built once and shared by both directions, since only WINDOWPLACEMENT is serialized here.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(WINDOWPLACEMENT));

        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public static void RestoreWindow(IntPtr hWnd)
        {
            ShowWindow(hWnd, SW_RESTORE);
        }

        public static void SetPlacement(IntPtr windowHandle, string placementXml)
        {
            // Null or empty text leaves the window unchanged.
            if (string.IsNullOrEmpty(placementXml))
            {
                return;
            }

            byte[] xmlBytes = encoding.GetBytes(placementXml);

            try {
                WINDOWPLACEMENT placement;
                using (var memoryStream = new System.IO.MemoryStream(xmlBytes))
                {
                    placement = (WINDOWPLACEMENT)serializer.Deserialize(memoryStream);
                }

                // Size and flags are set here rather than taken from the text, so edited or stale
                // XML cannot pass a wrong length.
                placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                placement.flags = 0;
                // A window saved minimized reopens normal: showCmd 2 becomes 1, while 3 or any
                // other value is kept.
                placement.showCmd = (placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd);
                SetWindowPlacement(windowHandle, ref placement);
            } catch(InvalidOperationException)
            {
                //throws when trying to deserialize a window placement that's incorrectly formatted
            }
        }

        public static string GetPlacement(IntPtr windowHandle)
        {
            WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
            GetWindowPlacement(windowHandle, out placement);

            using (var memoryStream = new System.IO.MemoryStream())
            {
                using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8))
                {
                    serializer.Serialize(xmlTextWriter, placement);
                    byte[] xmlBytes = memoryStream.ToArray();
                    // The whole buffer is decoded as UTF-8 into the string that SetPlacement later
                    // accepts.
                    return encoding.GetString(xmlBytes);
                }
            }
        }

        public static void SetPlacement(this Window window, string placementXml)
        {
            // WindowInteropHelper gives a zero handle until the window's HWND exists, so this
            // needs a window whose source has been initialized.
            SetPlacement(new WindowInteropHelper(window).Handle, placementXml);
        }

        public static string GetPlacement(this Window window)
        {
            return GetPlacement(new WindowInteropHelper(window).Handle);
        }
    }
}
