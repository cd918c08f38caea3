/*
 * Defines keys for logged error messages as constants; each value repeats its constant's own name.
 */
namespace BellaTo.Configuration
{
    public static class LoggingMessageTemplates
    {
        /// <summary>
        /// Renaming a constant alone leaves the logged text unchanged.
        /// </summary>
        public const string OPEN_FILE_ERROR = "OPEN_FILE_ERROR";
        public const string SAVE_MAIN_WINDOW_PLACEMENT_ERROR = "SAVE_MAIN_WINDOW_PLACEMENT_ERROR";
        public const string SET_MAIN_WINDOW_PLACEMENT_ERROR = "SET_MAIN_WINDOW_PLACEMENT_ERROR";
        public const string UNHANDLED_EXCEPTION_ERROR = "UNHANDLED_EXCEPTION_ERROR";
    }
}
