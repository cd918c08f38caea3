/*
 * Copies directory trees and saves streams as files in the client's temporary files folder.
 * CopyDirectory wraps the two paths for the recursive CopyAll. CreateTempFilesAsync writes each
 * stream in turn through CreateTempFileAsync, which creates the folder when needed and reports a
 * failure as an empty path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class FileUtilities
    {

        public static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);

            CopyAll(diSource, diTarget);
        }

        /// <summary>
        /// Existing files of the same name in the target are overwritten. Existing subdirectories
        /// are reused, since CreateSubdirectory does not fail on them, and the recursion goes as
        /// deep as the source tree.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// fileContents is indexed alongside fileNames and must be at least as long. Files that
        /// fail are left out, so there can be fewer returned paths than names, and they cannot be
        /// matched back by index.
        /// </summary>
        public static async Task<string[]> CreateTempFilesAsync(string[] fileNames, Stream[] fileContents)
        {
            var filePaths = new List<string>();
            for (int i = 0; i < fileNames.Count(); i++)
            {

                var currentUploadFile = await CreateTempFileAsync(fileNames[i], fileContents[i]);

                if (!string.IsNullOrEmpty(currentUploadFile))
                {
                    filePaths.Add(currentUploadFile);
                }
            }

            return filePaths.ToArray();
        }

        private static async Task<string> CreateTempFileAsync(string fileName, Stream fileContents)
        {
            EnsureDirectoryExists(LocalGlobals.DesktopClientTemporaryFilesFolderPath);

            // The name is used as given and FileMode.Create overwrites, so two inputs with the
            // same name end up as one file holding the later stream. Copying starts at each
            // stream's current position, and the streams are not disposed here.
            var tempFile = Path.Combine(LocalGlobals.DesktopClientTemporaryFilesFolderPath, fileName);

            try
            {
                using (var tempFileStream = new FileStream(tempFile, FileMode.Create))
                {
                    await fileContents.CopyToAsync(tempFileStream);
                }
            }
            catch (System.Exception e)
            {
                Serilog.Log.Error(e, "Error Saving Outlook Data");
                tempFile = "";
            }

            return tempFile;
        }

        private static void EnsureDirectoryExists(string filePath)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
        }
    }
}
