/*
 * Builds the application's data paths and picks file names that don't clash with existing ones. On
 * first use of the class it makes sure the data folders exist. It also moves the checked-out file
 * record from its legacy place inside CheckedOutFiles up to the app data folder. A clashing name
 * gets a numbered suffix, and a separate check tells whether a name has any part before its
 * extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UtopiaClientSharedResources.Configuration;


namespace SharedLogic.Utilities
{
    public static class FileUtilities
    {
        /// <summary>
        /// These are expression-bodied properties, so each path is recomputed on every access from
        /// the current SystemConfiguration values.
        /// </summary>
        public static string DEFAULT_CHECKOUT_FOLDER_PATH => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Zenvivo Checked Out Files");
        public static string CHECKED_OUT_FILES_DIRECTORY => Path.Combine(SystemConfiguration.AppDataFolderPath, "CheckedOutFiles");
        /// <summary>
        /// The legacy record sits inside the CheckedOutFiles folder, while
        /// CHECKED_OUT_FILE_DATA_PATH sits directly in the app data folder.
        /// </summary>
        public static string LEGACY_CHECKED_OUT_FILE_DATA_PATH => Path.Combine(CHECKED_OUT_FILES_DIRECTORY, "CheckedOutFileInfo.dat");
        public static string CHECKED_OUT_FILE_DATA_PATH => Path.Combine(SystemConfiguration.AppDataFolderPath, "CheckedOutFileInfo.dat");
        public static string SETTING_FILE_PATH => Path.Combine(SystemConfiguration.AppDataFolderPath, "Setting.dat");

        public static string LEGACY_SETTING_FILE_PATH => Path.Combine(SystemConfiguration.LegacyAppDataFolderPath, "Setting.dat");

        public static string LEGACY_CHECKED_OUT_FILES_DIRECTORY => Path.Combine(SystemConfiguration.LegacyAppDataFolderPath, "CheckedOutFiles");

        /// <summary>
        /// Runs once, before the first member of the class is used, so any caller can count on both
        /// folders existing.
        /// </summary>
        static FileUtilities()
        {
            if (!Directory.Exists(SystemConfiguration.AppDataFolderPath))
            {
                Directory.CreateDirectory(SystemConfiguration.AppDataFolderPath);
            }

            if (!Directory.Exists(CHECKED_OUT_FILES_DIRECTORY))
            {
                Directory.CreateDirectory(CHECKED_OUT_FILES_DIRECTORY);
            }

            // The move happens only when no current record exists yet, so an existing current file
            // is never overwritten.
            if (File.Exists(LEGACY_CHECKED_OUT_FILE_DATA_PATH) &&
                !File.Exists(CHECKED_OUT_FILE_DATA_PATH))
            {
                File.Move(LEGACY_CHECKED_OUT_FILE_DATA_PATH, CHECKED_OUT_FILE_DATA_PATH);
            }
        }

        /// <summary>
        /// GetFiles lists files only and throws if directoryPath is missing; matching ignores case.
        /// Example: with report.txt and report(1).txt present, "report.txt" first becomes
        /// report(1).txt (found), then report(2).txt (free), and "report(2).txt" is returned as a
        /// bare name, not a full path.
        /// </summary>
        public static string GetUniqueFilename(string desiredFileName, string directoryPath)
        {
            var filePathsInDirectory = new HashSet<string>(Directory.GetFiles(directoryPath), StringComparer.OrdinalIgnoreCase);

            string outputPath = Path.Combine(directoryPath, desiredFileName);

            int attempts = 1;
            while (filePathsInDirectory.Contains(outputPath))
            {
                outputPath = Path.Combine(directoryPath,
               String.Format("{0}({1}){2}",
               Path.GetFileNameWithoutExtension(desiredFileName),
               attempts++,
               Path.GetExtension(desiredFileName)));
            }
            
            return Path.GetFileName(outputPath);
        }

        /// <summary>
        /// Example: ".gitignore" has nothing before its extension and gives false; null and "" also
        /// give false.
        /// </summary>
        public static bool FileHasName(string fileName)
        {
            if(string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(fileName)))
            {
                return false;
            }

            return true;
        }
}
}
