/*
 * Small helpers for file names and data folders: adding a missing extension, returning a per-user
 * documents subfolder that is created on demand, and blanking characters that Windows forbids in
 * file names.
 */
using System;
using System.IO;

namespace UtopiaWindowsDesktopClientShared.Utilities
{
    public class FileNameUtilities
    {
        public const string ProductName = "Zenvivo Desktop Client";

        public static string EnsureExtension(string filename, string ext)
        {
            // The extension is only added when none exists: "report" with "pdf" becomes
            // "report.pdf", while "a.txt" stays unchanged.
            if (!Path.HasExtension(filename))
                filename = Path.ChangeExtension(filename, ext);
            return filename;
        }

        public static string GetSybeLixDataDir()
        {
            string folderName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "sybeLix");
            // CreateDirectory does nothing if the folder already exists, so callers always receive
            // a folder that exists.
            Directory.CreateDirectory(folderName);
            return folderName;
        }

        public static string RemoveInvalidFileChars(string path)
        {
            char[] invalidFileChars = Path.GetInvalidFileNameChars();
            string sanitizedFileName = path;
            foreach (var invalidFileChar in invalidFileChars)
            {
                // Each invalid character becomes a space rather than being removed, so the length
                // is kept: "a/b" becomes "a b". Path separators also count as invalid, so pass a
                // name, not a full path.
                sanitizedFileName = sanitizedFileName.Replace(invalidFileChar, ' ');
            }
            return sanitizedFileName;
        }
    }

}
