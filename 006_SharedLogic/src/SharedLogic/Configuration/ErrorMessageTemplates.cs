/*
 * Holds a fixed set of error identifiers as string constants, and each value is spelled exactly
 * like its constant's name. Code can therefore pass these identifiers around as text and compare
 * them as plain text keys.
 */
namespace SharedLogic.Configuration
{
    /// <summary>
    /// Static with only const members, so it has no instances or state. Const values are copied
    /// into calling assemblies at compile time, so a changed value reaches other assemblies only
    /// after they are rebuilt.
    /// </summary>
    public static class ErrorMessageTemplates
    {
        /// <summary>
        /// New entries should keep value equal to name, since two constants sharing one value could
        /// not be told apart by text comparison.
        /// </summary>
        public const string ARCHIVE_IMPORT_FOLDER_ERROR = "ARCHIVE_IMPORT_FOLDER_ERROR";
        public const string AUTH_USER_NOT_AUTHENTICATED_ERROR = "AUTH_USER_NOT_AUTHENTICATED_ERROR";
        public const string CHECK_IN_FAILED_UNKNOWN_ERROR = "CHECK_IN_FAILED_UNKNOWN_ERROR";
        public const string CHECK_OUT_FILE_ERROR = "CHECK_OUT_FILE_ERROR";
        public const string CHECKED_OUT_FILE_WATCHER_ERROR = "CHECKED_OUT_FILE_WATCHER_ERROR";
        public const string FILE_DOWNLOAD_ERROR = "FILE_DOWNLOAD_ERROR";
        public const string FILE_UPLOAD_ERROR = "FILE_UPLOAD_ERROR";
        public const string IMPORT_FILE_UPLOAD_ERROR = "IMPORT_FILE_UPLOAD_ERROR";
        public const string IMPORT_FILE_ADD_ERROR = "IMPORT_FILE_ADD_ERROR";
        public const string INVALID_QUICK_LINK_ERROR = "INVALID_QUICK_LINK_ERROR";
        public const string LOAD_SETTING_ERROR = "LOAD_SETTING_ERROR";
        public const string SAVE_SETTINGS_ERROR = "SAVE_SETTINGS_ERROR";
        public const string SESSION_MANAGER_NOT_AUTHENTICATED_ERROR = "SESSION_MANAGER_NOT_AUTHENTICATED_ERROR";
        public const string WATCH_FOLDER_FILE_WATCHING_ERROR = "WATCH_FOLDER_FILE_WATCHING_ERROR";
        public const string WATCH_FOLDER_ON_FILE_UPLOAD_COMPLETE_ERROR = "WATCH_FOLDER_ON_FILE_UPLOAD_COMPLETE_ERROR";
        public const string WATCH_FOLDER_TRY_QUEUE_FOR_UPLOAD_ERROR = "WATCH_FOLDER_TRY_QUEUE_FOR_UPLOAD_ERROR";
        public const string ZIP_FILE_DOWNLOAD_ERROR = "ZIP_FILE_DOWNLOAD_ERROR";
    }
}
