/*
 * Flat settings object of plain auto-properties with no JSON attributes: backend and frontend
 * endpoints, keys and connection strings, account and user ID lists, upload limits, nudge messages
 * and batch sizes. Scalars without initializers start as 0, false or null, and collections without
 * initializers start as null. UtopiaConfiguration shares many of these member names.
 */
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class UtopiaSettings
    {
        public string AtlantisBackendAppKey { get; set; }
        public string AtlantisBackendUrl { get; set; }
        public string AtlantisDesktopVersion { get; set; }
        public long[] AtlantisFileProcessingAccountIds { get; set; }
        public string AtlantisFileProcessingUrl { get; set; }
        public string AtlantisFrontendUrl { get; set; }
        public string AtlantisLoginUrl { get; set; }
        public string ChatNowUrl { get; set; }
        public string CompleteUserGuideUrl { get; set; }
        public string ContentModeratorEndpoint { get; set; }
        public string ContentModeratorKey { get; set; }
        public string CNameBlacklist { get; set; }
        public string CNameWhitelist { get; set; }
        public int DelayForReadReplicaMS { get; set; }
        /// <summary>
        /// Date kept as a string here, whereas UtopiaConfiguration holds DisableUploadsBeforeDate
        /// as a converted DateTime.
        /// </summary>
        public string DisableUploadsBeforeDateString { get; set; }
        public string DoNotRedirectToAtlantisPathPrefixes { get; set; }
        public string DoNotRedirectToZenvivoDocsDomainHostnameSuffixes { get; set; }
        public string HelpUrl { get; set; }
        public bool IsFunctionApp { get; set; }
        public int MaxConcurrentUploadThreads { get; set; }
        public int MaxUploadChunkSizeInBytes { get; set; }
        /// <summary>
        /// These lists use int for accounts and long for users, as UserSession does;
        /// WFTestAccountIDs and AtlantisFileProcessingAccountIds hold long account IDs instead.
        /// </summary>
        public List<int> NewSearchEnabledAccountIds { get; set; }
        public List<long> NewSearchEnabledUserIds { get; set; }
        public NudgeMessage[] NudgeMessages { get; set; }
        public string OffloadBusinessLogicUrl { get; set; }
        public string OffloadMassApplyTemplateUrl { get; set; }
        public IEnumerable<int> OffloadMassApplyTemplateAccountIds { get; set; }
        public IEnumerable<int> OffloadDirectApplyTemplateAccountIds { get; set; }
        public string PreviewerXWebserverUrl { get; set; }
        public string PreviewerXDesktopVersion { get; set; }
        public List<string> PreviewerXSupportedFileTypes { get; set; }
        public string ProductBoardPrivateKey { get; set; }
        public string ProductUpdatesUrl { get; set; }
        public string QuickStartGuideUrl { get; set; }
        public string RegionIdentifier { get; set; }
        public string ReleaseNotesUrl { get; set; }
        public string ZenvivoInfoUrl { get; set; }
        public string ZenvivoDocsDomain { get; set; }
        public string SignalRServiceConnectionString { get; set; }
        public List<long> WFTestAccountIDs { get; set; }
        public List<long> WFTestUserIDs { get; set; }
        public string PublicOptOutDateCheck { get; set; }
        public List<string> LoginRedirectApplicationIds { get; set; }

        /// <summary>
        /// Initializers supply these values when nothing assigns them: for example
        /// EventGridReportingBatchSize stays 1000 and LoginRedirectDelayInMs stays 500.
        /// </summary>
        public int EventGridReportingBatchSize { get; set; } = 1000;
        public int GetSearchAncestorsOnlyBatchSize { get; set; } = 500;
        public int LoginRedirectDelayInMs { get; set; } = 500;
        /// <summary>
        /// Initialized to empty lists, so reading them needs no null check unless a binder or
        /// caller assigns null.
        /// </summary>
        public List<int> PreviewerXDisabledAccounts { get; set; } = new List<int>();
        public List<int> PreviewerXEnabledAccounts { get; set; } = new List<int>();

        /// <summary>
        /// Each workflow display count defaults to 100, unlike the uninitialized counterparts in
        /// UtopiaConfiguration, which stay 0.
        /// </summary>
        public int WFDisplayCount { get; set; } = 100;
        public int WFInstanceDisplayCount { get; set; } = 100;
        public int WFHistoryDisplayCount { get; set; } = 100;
        public int WFSelectorDisplayCount { get; set; } = 100;
    }
}
