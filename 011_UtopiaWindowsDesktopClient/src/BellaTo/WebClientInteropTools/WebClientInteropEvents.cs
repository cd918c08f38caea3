/*
 * Holds the message names that link the C# host to the JavaScript injected into the web view. Each
 * constant's value is the same as its name, and the scripts splice it in as
 * window.webkit.messageHandlers.<name>, so every value has to stay a valid JavaScript identifier
 * and match a handler registered under that name. ALL lists each of the 18 constants once, in
 * declaration order.
 */
using System.Collections.Generic;

namespace BellaTo.WebClientInteropTools
{
    public static class WebClientInteropEvents
    {
        public const string APP_LOADED = "APP_LOADED";
        public const string APPEND = "APPEND";
        public const string CANCEL_UPLOAD = "CANCEL_UPLOAD";
        public const string CHECK_IN = "CHECK_IN";
        public const string CHECK_OUT = "CHECK_OUT";
        public const string DELETE_PENDING_FILE = "DELETE_PENDING_FILE";
        public const string DOWNLOAD_SYSTEM_LOGS = "DOWNLOAD_SYSTEM_LOGS";
        public const string FILE_UPLOAD = "FILE_UPLOAD";
        public const string FILE_UPLOAD_COMPLETE = "FILE_UPLOAD_COMPLETE";
        public const string HOST_CONNECTION_LOST = "HOST_CONNECTION_LOST";
        public const string LOGOUT = "LOGOUT";
        public const string OPEN_EXTERNAL_IFRAME = "OPEN_EXTERNAL_IFRAME";
        public const string PREVIEW_FILE_BY_ID = "PREVIEW_FILE_BY_ID";
        public const string REFRESH_TOKEN_COMPLETE = "REFRESH_TOKEN_COMPLETE";
        public const string REFRESHING_ACCESS_TOKEN = "REFRESHING_ACCESS_TOKEN";
        /// <summary>
        /// This value also serves as the operationName string carried in cross-window messages, not
        /// only as a handler name.
        /// </summary>
        public const string REPORT_UTOPIA_ENDPOINT = "REPORT_UTOPIA_ENDPOINT";
        public const string SUCCESSFUL_LOGIN = "SUCCESSFUL_LOGIN";
        public const string UPLOAD_COMPLETE = "UPLOAD_COMPLETE";

        /// <summary>
        /// A new constant must be added here as well, or ALL will stop listing every event.
        /// </summary>
        public static readonly IReadOnlyList<string> ALL = new List<string>
        {
            APP_LOADED,
            APPEND,
            CANCEL_UPLOAD,
            CHECK_IN,
            CHECK_OUT,
            DELETE_PENDING_FILE,
            DOWNLOAD_SYSTEM_LOGS,
            FILE_UPLOAD,
            FILE_UPLOAD_COMPLETE,
            HOST_CONNECTION_LOST,
            LOGOUT,
            OPEN_EXTERNAL_IFRAME,
            PREVIEW_FILE_BY_ID,
            REFRESH_TOKEN_COMPLETE,
            REFRESHING_ACCESS_TOKEN,
            REPORT_UTOPIA_ENDPOINT,
            SUCCESSFUL_LOGIN,
            UPLOAD_COMPLETE
        };
    }
}
