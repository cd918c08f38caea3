/*
 * Configuration values with no JsonProperty attributes: instance and version, URLs for frontend,
 * login, help and previews, upload limits, nudge messages, reserved names and workflow display
 * counts. Many members share names and types with UtopiaSettings, while some differ in form, such
 * as Region against RegionIdentifier and a DateTime here against DisableUploadsBeforeDateString
 * there.
 */
using System;
using System.Collections.Generic;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class UtopiaConfiguration
    {
        public string InstanceID { get; set; }
        public string Version { get; set; }
        public string DefaultPreviewUrl { get; set; }
        public string SalesForceClientID { get; set; }
        public List<string> O365PreviewableExtensions { get; set; }
        public bool IsHostedPrivately { get; set; }
        public bool HideNodeProfilePushdown { get; set; }
        public string AtlantisFrontendUrl { get; set; }
        public string AtlantisLoginUrl { get; set; }
        public string ZenvivoInfoUrl { get; set; }
        public string AtlantisDesktopVersion { get; set; }
        /// <summary>
        /// Kept as one string rather than a list, unlike the extension and file-type lists.
        /// </summary>
        public string DoNotRedirectToAtlantisPathPrefixes { get; set; }
        public string QuickStartGuideUrl { get; set; }
        public string CompleteUserGuideUrl { get; set; }
        public string HelpUrl { get; set; }
        public string ChatNowUrl { get; set; }
        public string ReleaseNotesUrl { get; set; }
        public NudgeMessage[] NudgeMessages { get; set; }
        public string DefaultUrl { get; set; }

        public string PreviewerXWebserverUrl { get; set; }
        public List<string> PreviewerXSupportedFileTypes { get; set; }
        public string PreviewerXDesktopVersion { get; set; }
        public string Region { get; set; }

        /// <summary>
        /// Non-nullable and read through DateUtcConverter, so it always holds a date, DateTime's
        /// default if never set.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(DateUtcConverter))]
        public DateTime DisableUploadsBeforeDate { get; set; }

        public int MaxConcurrentUploadThreads { get; set; }
        public int MaxUploadChunkSizeInBytes { get; set; }
        public List<string> ReservedCNames { get; set; }

        public int LoginRedirectDelayInMs { get; set; }

        /// <summary>
        /// These counts have no initializers here, so they stay 0 unless assigned, whereas
        /// UtopiaSettings defaults them to 100.
        /// </summary>
        public int WFDisplayCount { get; set; }
	    public int WFInstanceDisplayCount { get; set; }
	    public int WFHistoryDisplayCount { get; set; }
	    public int WFSelectorDisplayCount { get; set; }

        public IEnumerable<string> LoginRedirectApplicationIds { get; set; }
    }
}
