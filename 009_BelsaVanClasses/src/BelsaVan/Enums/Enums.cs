/*
 * Enumerations grouped under one namespace, holding only named integer values with no behaviour of
 * their own. Members with explicit numbers keep those values even if the declarations are
 * reordered. Members without numbers take the previous value plus one, starting from zero, so
 * inserting or moving them changes later values. The System import supplies the Obsolete attribute
 * used on RoleEnum.
 */
using System;

namespace BelsaVan.Enums
{
    public enum PriorityEnum
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }
    public enum ProfileFilterEnum
    {
        NoneSet = 0,
        AnySet = 1
    }
    public enum ProfileItemTypeEnum
    {
        Text = 0,
        Email = 1,
        Number = 2,
        Date = 3,
        PhoneNumber = 4,
        CheckBox = 5,
        Currency = 6,
        Memo = 7,
        PresetValues = 8,
        Percentage = 9,
        HiddenText = 10
    }
    public enum ProgressNotificationUpdateStatus
    {
        /// <summary>
        /// No explicit values, so Processing is 0, Failed is 1 and Completed is 2, and a new member
        /// inserted above Completed would shift its number.
        /// </summary>
        Processing,
        Failed,
        Completed
    }
    public enum ProgressNotificationUpdateType
    {
        AuditLogCSV = 0,
        FileUpload = 1,
        FileAppend = 2,
        NodeCopy = 3,
        NodeMove = 4,
        TemplateApply = 5,
        TemplateSync = 6,
        RecycleBinOperation = 7,
        CsvImport = 8,
        AccountTemplateImport = 9,
        AccountTemplateExport = 10,
        NodeInfoExport = 11
    }
    public enum ProtectionLevelEnum
    {
        None = 0,
        Edit = 1,
        Delete = 2
    }
    public enum RecentNodeTypeEnum
    {
        Uploads = 0,
        Downloads = 1,
        All = 2
    }
    public enum RecycleBinOperationEnum
    {
        Restore = 0,
        RestoreAll = 1,
        Purge = 2,
        PurgeAll = 3
    }
    public enum ResetPasswordTypeEnum
    {
        Email,
        TextMessage
    }
    public enum RoleEnum
    {
        /// <summary>
        /// Obsolete makes the compiler warn wherever Guest is referenced, while the value 1 stays
        /// usable. No member is 0, so default(RoleEnum) matches no named role.
        /// </summary>
        [Obsolete]
        Guest = 1,
        User = 2,
        Group = 3
    }
    public enum Saml2SsoBinding
    {
        HttpRedirect,
        HttpPost
    }
    public enum SamlIdentityLocationTypeEnum
    {
        Subject,
        Attribute
    }
    public enum SamlIdentityTypeEnum
    {
        Username,
        RoleID
    }
    public enum SamlSignatureMethodTypeEnum
    {
        /// <summary>
        /// Any is 0, and so it is the default value of this type.
        /// </summary>
        Any,
        RsaSha1,
        RsaSha256
    }
    public enum ScheduleType
    {
        AllDay,
        Time
    }
    public enum SearchType
    {
        Default,
        SmartSearch,
        DefaultSearchAfter
    }
    public enum StoreTypeEnum
    {
        /// <summary>
        /// Numbering starts at 1, so an unassigned StoreTypeEnum field holds 0, which has no name
        /// here.
        /// </summary>
        NewVersion = 1,
        SameFolder = 2,
        CustomLocation = 3
    }
    public enum SystemActionEnum
    {
        Create = 1,
        Read = 2,
        Update = 3,
        Delete = 4,
        ApplyTemplate = 5,
        Restore = 6,
        Purged = 7,
        Copy = 8,
        Append = 9,
        Expired = 10,
        Failed = 11,
        PreNotify = 12,
        Move = 13,
        Watermark = 14,
        PermissionPushdown = 15,

        /// <summary>
        /// Values from here on are grouped by hundreds, so the numbers between groups are unnamed,
        /// and casting one such as 150 yields a value that ToString prints as a bare number.
        /// </summary>
        FileUpload = 100,
        FileDownload = 101,
        FileCheckOut = 102,
        FileCheckIn = 103,
        FileView = 104,
        FilePrint = 105,

        /// <summary>
        /// This is the only member in the 200 range, and 200 to 203 have no names.
        /// </summary>
        NodeLegacyMappingCreated = 204,

        EmailQueued = 300,
        EmailSent = 301,

        Share = 400,

        AddedToAccount = 500,

        PasswordSet = 600,
        PasswordUpdated = 601,
        PasswordRemoved = 602,

        Login = 700,
        FailedLogin = 701,
        Logout = 702,

        Completed = 800,

        WorkflowCurrentStageChanged = 900,
        OnApproval = 901,
        Approved = 902,
        Rejected = 903,
        BeforeTimeframe = 904,
        AfterPastDue = 905,

        SecurityPolicyChanged = 1000,
        ApproveRequest = 1001,
        Assignment = 1002,
        /// <summary>
        /// Migrate, Suspended and TextExtracted open new hundred-blocks of their own, and 1201
        /// follows Suspended inside its block.
        /// </summary>
        Migrate = 1100,
        Suspended = 1200,
        InProgress = 1201,
        TextExtracted = 1300,
    }
    public enum SystemPermissionEnum
    {
        ItemPermissionsControl = 0,
        /// <summary>
        /// Only the first member has an explicit value, so the rest count up by declaration order.
        /// ESignature is 10, Search is 18 and EnterpriseSecurityManagement is 35, and blank lines
        /// do not affect this.
        /// </summary>
        ItemPermissionsOverride,
        SystemSettings,
        SalesforceManagement,
        AuditLogManagement,
        ViewAuditLogs,
        PersonalProviders,

        DocumentRequests,
        DocumentRequestManagement,

        FormFill,
        ESignature,
        ESignatureManagement,

        Profiles,
        ProfileManagement,

        FileManagement,
        TemplateManagement,
        FileVersioning,
        FilePassword,
        Search,

        CheckInOut,
        PreviewerTools,
        CreateModifyStructure,

        Governance,
        GovernanceAdmin,

        Sharing,
        AccessLinks,
        AccessLinkManagement,

        UserManagement,
        SessionManagement,
        GroupManagement,

        Workflow,
        WorkflowApproval,
        WorkflowManagement,

        Automation,

        ZenvivoReports,

        EnterpriseSecurityManagement
    }
    public enum SystemTypeEnum
    {
        Node = 0,
        NodeShare = 1,
        Role = 2,
        FileInfo = 3,
        /// <summary>
        /// The value 4 is skipped, so NodeComment is 5 and an integer 4 cast to this type has no
        /// name.
        /// </summary>
        NodeComment = 5,
        Email = 6,

        DocumentRequest = 7,

        TimeTrigger = 8,
        EventTrigger = 9,

        Notification = 10,

        Permission = 11,
        Collection = 12,
        ProgressNotification = 13,

        WorkflowInstance = 14,
        WorkflowInstanceStage = 15,
        WorkflowInstanceStep = 16,
        WorkflowInstanceAsset = 17,

        NodeAnnotation = 18,

        NodeProfile = 19,

        EmailFilesRequest = 20,

        ESignatureTransaction = 21,

        AccessLink = 22,

        FormFill = 23,

        ApiCallout = 24,

        UpdateIsAvailable = 25,

        Account = 26,
        User = 27,
        ProfileItem = 28
    }
    public enum TemplateErrorEnum
    {
        /// <summary>
        /// The only member, so this type's default value is also its one named value.
        /// </summary>
        TemplateSyncWarning = 0
    }
    public enum TimeEnum
    {
        Minutes,
        Hours,
        Days,
        Weeks,
        Months,
        Years
    }
    public enum TriggerActionEnum
    {
        /// <summary>
        /// None is 0, so a default TriggerActionEnum already means None.
        /// </summary>
        None = 0,
        Delete = 1,
        Move = 2,
        Copy = 3,
        Email = 4,
        RemoveAccess = 5,
        Purge = 6,
        ApplyTemplate = 7,
        InternalNotification = 8,
        StartWorkflow = 9,
        ExportSearchResults = 10,
        Watermark = 11,
        ApiCallouts = 12
    }
    public enum TriggerInfoEnum
    {
        NodeID = 1,
        RoleID = 2,
        WorkflowID = 3,
        URL = 4,
        WorkflowStartAssetType = 5
    }
    public enum TriggerNodeInfoType
    {
        Destination = 0,
        SmartSearchPath = 1
    }
    public enum TriggerTypeEnum
    {
        /// <summary>
        /// No member is 0, so the default value matches neither trigger type.
        /// </summary>
        Time = 1,
        Event = 2
    }
    public enum UserLicenseEnum
    {
        /// <summary>
        /// Values are not in declaration order, and Unassigned is -1, so 0 is not a named license.
        /// Sorting by numeric value gives Unassigned, Full, Guest, Essentials, Compliance.
        /// </summary>
        Full = 1,
        Essentials = 49,
        Guest = 2,
        Compliance = 51,
        Unassigned = -1
    }
    public enum WatermarkPositionEnum
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        /// <summary>
        /// The explicit 6 leaves 5 unused. TopLeft through MiddleCenter are 0 to 4, and BottomLeft,
        /// BottomCenter and BottomRight continue as 7, 8 and 9.
        /// </summary>
        MiddleRight = 6,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
    public enum WatermarkTypeEnum
    {
        /// <summary>
        /// TimestampAllPages is 0 and is the default, with TimestampFirstPage as 1.
        /// </summary>
        TimestampAllPages,
        TimestampFirstPage
    }
}
