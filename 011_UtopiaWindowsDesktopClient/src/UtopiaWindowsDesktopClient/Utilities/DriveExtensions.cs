using System;
using System.Runtime.InteropServices;
using System.Text;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public static class DriveExtensions
    {
        private const int NO_ERROR = 0;
        private const int ERROR_MORE_DATA = 234;

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        /// <summary>
        /// A path on a mapped network drive is given as the share's UNC path, e.g. "Z:\" mapped to
        /// \\server\share gives "\\server\share\"; any other path is returned unchanged.
        /// </summary>
        public static string EnsureNotMappedDrive(this string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':')
            {
                return path;
            }

            string driveName = path.Substring(0, 2);
            int length = 260;
            var remoteName = new StringBuilder(length);
            int result = WNetGetConnection(driveName, remoteName, ref length);
            if (result == ERROR_MORE_DATA)
            {
                remoteName = new StringBuilder(length);
                result = WNetGetConnection(driveName, remoteName, ref length);
            }

            // Local drives are not connections, so they fail here and keep their path.
            if (result != NO_ERROR)
            {
                return path;
            }

            string rest = path.Substring(2).TrimStart('\\');
            return remoteName.ToString().TrimEnd('\\') + "\\" + rest;
        }
    }
}
