/*
 * Collects the fixed web addresses for live chat, the user guides, the help desk and the release
 * notes as compile-time constants.
 */
namespace BellaTo.Configuration
{
    public static class HelpResourcesConfiguration
    {
        public const string CHAT_NOW_URL = "https://www.docs.example/chat/";
        /// <summary>
        /// Each value is a complete absolute address, including its article path, so no base
        /// address needs to be joined to it.
        /// </summary>
        public const string COMPLETE_USER_GUIDE_URL = "https://support.docs.example/hc/en-us/articles/360038355471-Teldarix-Basics-User-Guide";
        public const string HELP_URL = "https://helpdesk.docs.example/hc/en-us";
        public const string QUICK_START_GUIDE_URL = "https://support.docs.example/hc/en-us/articles/360037987512-Teldarix-Quick-Start-Guide-Manual";
        public const string RELEASE_NOTES_URL = "https://releases.docs.example/tabs/6-released";
    }
}
