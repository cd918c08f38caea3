using System;
using System.Runtime.Serialization;
using System.Security.Claims;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BelsaVan.Enums
{
    /// <summary>
    /// The EnumMember strings sit one above the numeric values; serializers that honour them emit
    /// "1" and "2", not 0 and 1.
    /// </summary>
    public enum AccountChangeRequestEnum
    {
        [EnumMember(Value = "1")]
        Upgrade = 0,
        [EnumMember(Value = "2")]
        Renewal = 1
    }

    /// <summary>
    /// Specifies the name of a feature associated with an Account.
    ///
    /// Please only add to the end of this list and never change the numbers of existing entries
    /// to avoid a data migration.
    /// </summary>
    public enum AccountFeatureEnum
    {
        /// <summary>
        /// The numbers are persisted, so the gaps at 9, 10, 18 and 48 must never be reused.
        /// </summary>
        FullUserLicense = 1,
        GuestUserLicense = 2,
        Governance = 3,
        FileStorageSize = 4,
        FileVersioning = 5,
        Templates = 6,
        CheckInOut = 7,
        AccusoftPreview = 8,
        ZonalOCRLicense = 11,
        AccountTemplateFeature = 12,
        FullTextSearch = 13,
        PersonalProviders = 14,
        DocumentRequests = 15,
        GovernanceLock = 16,
        AccusoftOCR = 17,
        Workflow = 19,
        Salesforce = 20,
        ItemStatus = 21,
        EnterpriseSecurity = 22,
        GovernanceUnlock = 23,
        Branding = 24,
        GuestUserPreview = 25,
        FilePassword = 26,
        GuestUserSearch = 27,
        ConcurrentLicensing = 28,
        EmailFiles = 29,
        BetaAccount = 30,
        Records = 31,
        SSO_SAML = 32,
        EmailImport = 33,
        /// <summary>
        /// Value 34 is a reserved persisted ID.
        /// </summary>
        PreviewerImageStamps = 34, // This feature activates preview toolbars for annotation, rotation, save-as, and print.
        ESignature = 35,
        DualScreenPreview = 36,
        ESignatureKBA = 37,
        ESignatureOTP = 38,
        AnonymousAccessLinks = 39,
        SearchReports = 40,
        Watermark = 41,
        Reporting = 42,
        FormFill = 43,
        PriorityOCR = 44,
        O365 = 45,
        WorkflowStepsPerWorkflow = 46,
        AbbyFineReaderOCR = 47,
        EssentialsUserLicense = 49,
        PublicShareSearch = 50,
        ComplianceUserLicense = 51
    }

    public enum AccountFeatureUsageErrorEnum
    {
        InvalidHash,
        Tampered,
        TemplateLimitReached,
        WorkflowStepCountExceeded,
        LicenseCountExceeded,
        FormFillTemplateCountExceeded
    }

    /// <summary>
    /// Non-contiguous values: 3 is unused, so add new templates after Belletec instead of filling
    /// the gap.
    /// </summary>
    public enum AccountInitializationTemplateEnum
    {
        /// <summary>
        /// Tells Databridge to block Account Duplication & the API to use the default template
        /// </summary>
        None = 0,
        Default = 1,
        SelriRen = 2,
        BRALEMEXAgencyManager = 4,
        BRALEMEXNonRegisteredRep = 5,
        BRALEMEXRegisteredRep = 6,
        TelsaVik = 7,
        JaldeNor = 8,
        Zalbelia = 9,
        /// <summary>
        /// 10 sits between 9 and 11; insert nothing here that would renumber later entries.
        /// </summary>
        DevelopmentDefault = 10, // Functionally the same as Default, but does not migrate the ControlCenter account; allowing multiple environment to share an account.
        Belletec = 11
    }

    /// <summary>
    /// Status of an account in the Control Center.
    ///
    /// This is the inverse of the AccountState on the AppServer. These numbers should not match up.
    /// </summary>
    public enum AccountStatusEnum
    {
        /// <summary>
        /// Implicit values 0, 1 and 2; reordering would change stored statuses.
        /// </summary>
        Enabled,
        Disabled,
        Purged
    }

    public enum AccountTypeEnum
    {
        SecureDrawer,
        Zenvivo,
    }

    public enum ApiCalloutMethodEnum
    {
        POST
    }

    /// <summary>
    /// Sort order specified on AuditLogs search page.
    /// </summary>
    public enum AuditLogOrderEnum
    {
        /// <summary>
        /// Each sort field comes as an Ascending then Descending pair on consecutive implicit
        /// values.
        /// </summary>
        DateAscending,
        DateDescending,
        UserAscending,
        UserDescending,
        ActionAscending,
        ActionDescending,
        CategoryAscending,
        CategoryDescending,
        SystemAscending,
        SystemDescending,
        IpAddressAscending,
        IpAddressDescending,
    }

    /// <summary>
    /// Used for tabular display in the auditlog.
    /// </summary>
    public enum AuditLogPropertyNameEnum
    {
        /// <summary>
        /// Values are grouped in numeric blocks: 0-11 general, 200 node, 300s triggers, 398-406
        /// item permissions, 500s system permissions, 600s and 700s others.
        /// </summary>
        Name = 0,
        CreatedBy = 1,
        CreatedOn = 2,
        Message = 3,
        ProfileItem = 4,
        Failed = 5,
        Size = 6,
        RoleMembershipAdd = 7,
        RoleMembershipRemove = 8,
        RoleLicenseAdd = 9,
        RoleLicenseRemove = 10,
        RoleLicenseUpdate = 11,
        NodeParentID = 200,
        TriggerActionType = 300,
        TriggerChangeReason = 301,
        TriggerActionNodeId = 302,
        TriggerEmailMessage = 303,
        TriggerEvent = 304,
        TriggerExpiration = 305,
        TriggerIsLocked = 306,
        TriggerPreActionNotificationTimeSpan = 307,
        TriggerProtectionLevel = 308,
        TriggerInheritanceBehavior = 309,
        TimeTriggerFailedErrorMessageName = 310,
        /// <summary>
        /// View and Download sit below 400 so the permission block keeps its original numbers.
        /// </summary>
        Permission_View = 398,
        Permission_Download = 399,
        Permission_Read = 400,
        Permission_Write = 401,
        Permission_Delete = 402,
        Permission_Admin = 403,
        Permission_Enforce = 404,
        Permission_Restrict = 405,
        Permission_Preview = 406,
        /// <summary>
        /// Gaps at 501, 502, 511, 515 and 520 are unused; new system permissions go after 540.
        /// </summary>
        SystemPermission_GroupManagement = 500,
        SystemPermission_FileManagement = 503,
        SystemPermission_ItemPermissionsOverride = 504,
        SystemPermission_ProfileManagement = 505,
        SystemPermission_GovernanceAdmin = 506,
        SystemPermission_SystemSettings = 507,
        SystemPermission_TemplateManagement = 508,
        SystemPermission_UserManagement = 509,
        SystemPermission_Sharing = 510,
        SystemPermission_SalesforceManagement = 512,
        SystemPermission_WorkflowManagement = 513,
        SystemPermission_AuditLogManagement = 514,
        SystemPermission_Workflow = 516,
        SystemPermission_ESignatureManagement = 517,
        SystemPermission_ESignature = 518,
        SystemPermission_AccessLinkManagement = 519,
        SystemPermission_ZenvivoReports = 521,
        SystemPermission_ItemPermissionsControl = 522,
        SystemPermission_ViewAuditLogs = 523,
        SystemPermission_PersonalProviders = 524,
        SystemPermission_DocumentRequests = 525,
        SystemPermission_DocumentRequestManagement = 526,
        SystemPermission_FormFill = 527,
        SystemPermission_Profiles = 528,
        SystemPermission_FileVersioning = 529,
        SystemPermission_FilePassword = 530,
        SystemPermission_Search = 531,
        SystemPermission_CheckInOut = 532,
        SystemPermission_PreviewerTools = 533,
        SystemPermission_CreateModifyStructure = 534,
        SystemPermission_Governance = 535,
        SystemPermission_AccessLinks = 536,
        SystemPermission_SessionManagement = 537,
        SystemPermission_WorkflowApproval = 538,
        SystemPermission_Automation = 539,
        SystemPermission_EnterpriseSecurityManagement = 540,
        EmailFilesRequest_EmailAddressAndNodeID = 600,
        WorkflowApprovalAsset = 700
    }


    /// <summary>
    /// Implicit ordinals: append only, because inserting would shift stored values.
    /// </summary>
    public enum AuthenticationTypeEnum
    {
        System,
        Username_Password,
        SSO_Saml,
        AccessLink,
        SSO_Saml_Full_Access
    }

    public enum BooleanOperatorEnum
    {
        And,
        Or
    }

    public enum CheckInOutOperationEnum
    {
        CheckIn,
        CheckOut
    }

    /// <summary>
    ///	What to do with a component
    /// </summary>
    public enum ComponentCommandEnum
    {
        /// <summary>
        /// Implicit values start at 0 in declaration order, so new commands go at the end.
        /// </summary>
        StartRequested,
        Running,
        StopRequested,
        Stopped,
        RestartRequested,
        Unhealthy,
        UpdateRequested,
        BackupRequested,
        BackupFailed,
    }

    /// <summary>
    ///	Status saved in the ComponentStatusHistory table (excludes Status "Unknown").
    /// </summary>
    public enum ComponentStatusHistoryEnum
    {
        /// <summary>
        /// Stored in ComponentStatusHistory, so existing ordinals must keep their positions.
        /// </summary>
        Running,
        Stopped,
        Error,
        Starting,
        Restarting,
        Stopping,
        UpdateRequested,
        UpdateInProgress,
        UpdateComplete,
        UpdateError
    }

    /// <summary>
    /// The supported component types.
    ///
    /// To rename a type's name be sure to also add a database migration to update any *_Value values in the table that may be impacted.
    /// This includes tables: ActiveServerComponent, ActiveServerExecutable and ComponentStatusHistory.
    /// </summary>
    public enum ComponentTypeEnum
    {
        /// <summary>
        /// Names are persisted as *_Value text columns, so a rename needs the migration described
        /// above.
        /// </summary>
        AppServerService,
        EmailImportWorker,
        EmailWorker,
        ESignatureWorker,
        OCRService,
        IndexingService,
        NotificationWorker,
        PhoneHomeWorker,
        PreviewService,
        TimeTriggerWorker,
        WorkflowEventWorker,
        ControlCenterService,
        DatabaseService,
        SearchService,
        BatchService,
        GlobalRelayListenerService,
        ReEncryptionWorker
    }

    public enum ContactTypeEnum
    {
        Email,
        Phone
    }

    public enum CopyPermissionEnum
    {
        Copy,
        Transfer
    }

    /// <summary>
    /// Bit flags: combine days with |. For example, Monday | Wednesday | Friday = 2 + 8 + 32 = 42.
    /// </summary>
    [Flags]
    public enum DaysOfWeekEnum
    {
        /// <summary>
        /// Starts at 1, so 0 means no days selected.
        /// </summary>
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    /// <summary>
    /// 2 is skipped; add new providers with a fresh value and leave 2 unused.
    /// </summary>
    public enum ESignatureProviderTypeEnum
    {
        None = 0,
        Signix = 1,
        Docusign = 3,
    }

    public enum ESignatureProviderViewEnum
    {
        View = 1,
        Edit = 2,
        TemplateCreate = 3,
        TemplateEdit = 4
    }

    public enum ESignatureSignerAuthenticationTypeEnum
    {
        None = 0,

        /// <summary>
        /// Used for CLIQ eSign (Knowledge Based Authentication)
        /// </summary>
        KBA = 1,

        /// <summary>
        /// Specialized feature for providers that support One-Time-Passcode via Email or SMS (CLIQ eSign & Docusign)
        /// </summary>
        OneTimePasscode = 2
    }

    public enum ESignatureSignerTypeEnum
    {
        /// <summary>
        /// Asker of Signature Request
        /// </summary>
        Signer = 1,

        /// <summary>
        /// Copy Requested Party
        /// </summary>
        CarbonCopy = 2
    }

    /// <summary>
    /// StringEnumConverter writes member names rather than numbers, so renaming any member changes
    /// the JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ESignatureTransactionStatusEnum
    {
        // From DocuSign Documentation (For Reference):
        //
        //Specifies the envelope's overall status. Valid values are:
        //
        //sent - The envelope is sent to the recipients.
        //created - The envelope is saved as a draft and can be modified and sent later.
        //delivered - The envelope was delivered to the signer through the DocuSign signing UI. For more information, see Envelope and recipient statuses and events.
        //signed - The envelope was signed by the signer through the DocuSign signing UI. For more information, see Envelope and recipient statuses and events.
        //completed - All recipients have completed their actions.
        //declined - The recipient declined to sign.You can retrieve the declined reason by calling EnvelopeRecipients : get with include_tabs set to true.
        //voided - The sender voided the envelope.
        //timedout - The envelope expired based on the envelope's expiration settings. This setting expires any type of envelope ( draft, sent, delivered, or completed ).
        //template - The request is for a template

        /// <summary>
        /// Docusign = completed, CLIQ eSignature = Finished From Signers (Waiting for Audit Trail)
        /// </summary>
        Completed = 0,

        /// <summary>
        /// Docusign = created, CLIQ eSignature = New
        /// </summary>
        Unsent = 1, // This was previously "Requested"

        /// <summary>
        /// Docusign = sent, CLIQ eSignature = Request Sent
        /// </summary>
        Sent = 2,

        /// <summary>
        /// Docusign = template, CLIQ eSignature = Template
        /// </summary>
        Create = 3,

        /// <summary>
        /// Docusign = none, CLIQ eSignature = Downloaded
        /// </summary>
        Downloaded = 4,

        /// <summary>
        /// Docusign = none, CLIQ eSignature = Error
        /// </summary>
        Error = 5,

        /// <summary>
        /// Docusign = none, CLIQ eSignature = Request Suspended
        /// </summary>
        Suspended = 6,

        /// <summary>
        /// Docusign = delivered(awaiting from user action), CLIQ eSignature = In Progress
        /// </summary>
        InProgress = 7,

        /// <summary>
        /// Docusign = voided, CLIQ eSignature = Void
        /// </summary>
        Canceled = 8,

        /// <summary>
        /// Docusign = timedout, CLIQ eSignature = Expired
        /// </summary>
        Expired = 9,

        /// <summary>
        /// Docusign = declined, CLIQ eSignature = n/a
        /// </summary>
        Declined = 10,

        /// <summary>
        /// Docusign = n/a, CLIQ eSignature = Not Sent
        /// </summary>
        NotSent = 11
    }

    public enum EmailAuthTypeEnum
    {
        UsernameAndPassword = 0,
        OAuth = 1
    }

    /// <summary>
    /// Values 4 and 13 are skipped; these numbers may be stored, so do not reuse them.
    /// </summary>
    public enum EmailEnum
    {
        NewAccount = 1,
        NewUser = 2,
        Status = 3,
        PasswordReset = 5,
        TestEmail = 6,
        MfaAuthCode = 7,
        MfaQrCode = 8,
        NewDocumentRequest = 9,
        Workflow = 10,
        EmailFiles = 11,
        Share = 12,
        AccessLink = 14,
        EmailImportFailure = 15,
        EmailImportMaxFailure = 16,
        SmtpEmailSettingFailure = 17,
        SmtpEmailSettingMaxFailure = 18,
        NewUserCreatePassword = 19,
        GovernanceEmail = 20
    }

    public enum EmailImportStoreTypeEnum
    {
        AttachmentsOnly = 0,
        FullEmail = 1,
        FullEmailAndAttachments = 2
    }

    public enum EmailRecipientType
    {
        To = 1,
        CarbonCopy = 2,
        BlindCarbonCopy = 3
    }

    public enum EmailSettingTypeEnum
    {
        SMTP,
        IMAP
    }

    /// <summary>
    /// 2 is skipped, and None is 3, not 0.
    /// </summary>
    public enum EncryptionVersionEnum
    {
        UtopiaV1 = 0,
        LegacyDesktop = 1,
        None = 3
    }

    /// <summary>
    /// The types of exceptions.
    ///
    /// Please do NOT remove an exception type!
    /// </summary>
    public enum ExceptionTypeEnum
    {
        /// <summary>
        /// Implicit ordinals; removing or reordering entries shifts every later value.
        /// </summary>
        SystemException, General, Authentication, Unauthorized, Template, NotImplemented, OCR, AccountFeatureUsage, O365
    }

    public enum ExportTypeEnum
    {
        CSV, Search
    }

    public enum ExternalAuthenticationAreaEnum
    {
        Account, User
    }

    /// <summary>
    /// The external service provider.
    ///
    /// WARNING - Not all providers will activate functionality without building it. This enum is shared across multiple projects.
    /// 
    /// </summary>
    public enum ExternalAuthenticationProviderEnum
    {
        /// <summary>
        /// Values match the shared provider numbering; 4 and 5 are unused.
        /// </summary>
        GoogleDrive = 1,

        OneDrive = 2,

        Docusign = 3,

        Outlook = 6,
    }

    public enum ExternalAuthenticationProviderScopeEnum
    {
        Account, Email
    }

    public enum FailedAuthenticationRequirementsEnum
    {
        None,
        SecurityCode,
        LimitedAccess,
        SecurityCodeAndLimitedAccess,
        Credentials,
        AdditionalInformation,
        MaxTimeoutSession,
        SamlProviderNotAuthorizedToAuthenticateAsFullUser,
        OutgoingEmailSetting,
        OutgoingEmailSettingAndLimitedAccess,
        InvalidResetCode,
        ExpiredResetCode,
        ExpiredPassword,
        ExpiredPasswordAndLimitedAccess
    }

    public enum FilePasswordOperationEnum
    {
        CheckPassword,
        ApplyPassword,
        UpdatePassword,
        DeletePassword
    }

    public enum FilePasswordOperationResultEnum
    {
        /// <summary>
        /// The operation completed successfully
        /// </summary>
        Completed,

        /// <summary>
        /// The operation failed
        /// </summary>
        Failed,

        /// <summary>
        /// The password matched. Operation was successful.
        /// </summary>
        ValidPassword,

        /// <summary>
        /// The password did not match. Operation was not successful.
        /// </summary>
        InvalidPassword
    }

    /// <summary>
    /// Indexing states sit in 0-2 and OCR states in 10-13; 12 is skipped.
    /// </summary>
    public enum FileQueueStatusEnum
    {
        NeedsIndexing = 0,
        ProcessingIndexing = 1,
        FailedToIndex = 2,
        NeedsOCR = 10,
        ProcessingOCR = 11,
        FailedToOCR = 13
    }

    /// <summary>
    /// The type of way to compare values.
    /// </summary>
    public enum FilterComparatorEnum
    {
        /// <summary>
        /// EnumMember values are the display or wire text; NotContain maps to "Not Contains".
        /// </summary>
        [EnumMember(Value = "Contains")]
        Contains,

        [EnumMember(Value = "Equals")]
        Equals,

        [EnumMember(Value = "Greater Than")]
        GreaterThan,

        [EnumMember(Value = "Less Than")]
        LessThan,

        [EnumMember(Value = "Not Equal")]
        NotEqual,

        /// <summary>
        /// The member name is singular while its wire text is plural.
        /// </summary>
        [EnumMember(Value = "Not Contains")]
        NotContain, //Negation of "Contains"

        [EnumMember(Value = "Greater Than Or Equal To")]
        GreaterThanOrEqualTo,

        [EnumMember(Value = "Less Than Or Equal To")]
        LessThanOrEqualTo,

        [EnumMember(Value = "Ends With")]
        EndsWith,

        [EnumMember(Value = "Starts With")]
        StartsWith,

        [EnumMember(Value = "With In Past")]
        WithInPast,

        [EnumMember(Value = "Matches")]
        Matches,

        [EnumMember(Value = "Has")]
        Has,

        [EnumMember(Value = "Contains Words")]
        ContainsWords,

        [EnumMember(Value = "Match Phrase")]
        MatchPhrase,

        [EnumMember(Value = "Like")]
        Like
    }

    /// <summary>
    /// Type of search field available for searching given NodeType.
    /// </summary>
    public enum FilterTypeEnum
    {
        [EnumMember(Value = "Name")]
        Name,

        [EnumMember(Value = "Profile Value")]
        ProfileValue,

        [EnumMember(Value = "Created By Name")]
        CreatedByName,

        [EnumMember(Value = "Path")]
        Path,

        /// <summary>
        /// DateCreated is exchanged as "Date Added", not its member name.
        /// </summary>
        [EnumMember(Value = "Date Added")]
        DateCreated,

        [EnumMember(Value = "Type")]
        Type,

        /// <summary>
        /// Has no EnumMember, so its plain name is used when member values are honoured.
        /// </summary>
        FullText,

        [EnumMember(Value = "Deleted On")]
        DeletedOn,

        [EnumMember(Value = "Username")]
        Username,

        [EnumMember(Value = "Comment")]
        Comment,

        [EnumMember(Value = "Container")]
        Container,

        [EnumMember(Value = "Date Modified")]
        DateModified,

        Profile,

        ProfileItem,

        [EnumMember(Value = "Created By User ID")]
        CreatedByUserID,

        [EnumMember(Value = "Parent ID")]
        ParentID
    }

    /// <summary>
    /// The different data types for form fill fields
    /// </summary>
    public enum FormFillFieldDataTypeEnum
    {
        TextInputSignature,
        ImageStampRedaction,
        FreehandSignature,
        TextSignature
    }

    public enum GeneralErrorEnum
    {
        DuplicateNodeName,
        IllegalCharacters,
        FieldLengthExceeded
    }

    public enum HubType
    {
        NodeHub, NodeCommentHub, CheckInOutHub, ProgressNotificationHub, NotificationHub, CollectionHub, WorkflowInstanceHub, ESignatureTransactionsHub
    }

    public enum ImportedMappingsDestinationEnum
    {
        Trash,

        Archive
    }

    public enum InheritanceEnum
    {
        /// <summary>
        /// None maps to an empty string, so a blank value reads back as None.
        /// </summary>
        [EnumMember(Value = "")]
        None = 0,

        [EnumMember(Value = "All children")]
        AppliesToAllChildren = 1,

        [EnumMember(Value = "All children with files")]
        AppliesToAllFiles = 2,

        [EnumMember(Value = "Immediate children")]
        AppliesToImmediateChildren = 3
    }

    public enum LoginRequirementsEnum
    {
        PasswordComplexity = 0,
        PasswordExpiration = 1,
        IPAddress = 2,
        LoginTime = 3,
        MoblieAppMFA = 4,
        EmailMFA = 5,
        ConcurrentLicensing = 6,
        SSO = 7,
        OutgoingEmailSetting = 8
    }

    public enum MfaTypeEnum
    {
        App = 0,
        Email = 1,
        Either = 2
    }

    /// <summary>
    /// Values are persisted node types; 3, 8, 9 and 10 are unused.
    /// </summary>
    public enum NodeEnum
    {
        Account = 1,
        Shared = 2,// on Account
        Cabinet = 4, // on Account
        Drawer = 5,  // on Cabinet
        Folder = 6,
        File = 7,
        TemplateLibrary = 11, // on Account
        Template = 12,
        TemplateFolder = 13,
        TemplateFile = 14,
        PredefinedDocument = 15,
        GDWorkspace = 16, // on shared
        ODWorkspace = 17, // on shared
        Record = 18,
        SearchFolder = 19,
    }

    public enum NodeLinkStatusEnum
    {
        OK,
        NeedsObjectTypeMapping,
        ObjectTypeMissingIDField,
        MultipleMatchingMappings,
        NodePermissionMissing,
        MappingCreationFieldNotFoundOnObject,
        NeedsMappingDestination,
        InvalidRoleId,
        NodeIdNotFound
    }

    /// <summary>
    /// Values 1 and 2 match GoogleDrive and OneDrive in ExternalAuthenticationProviderEnum.
    /// </summary>
    public enum NodeProviderEnum
    {
        Utopia = 0,
        GoogleDrive = 1,
        OneDrive = 2
    }

    public enum NotificationOrderEnum
    {
        QueuedOnAsc,
        QueuedOnDesc,
        DismissedOnAsc,
        DismissedOnDesc,
        CompletedOnAsc,
        CompletedOnDesc
    }

    public enum NotificationStatusEnum
    {
        Active,
        Dismissed,
        Completed
    }

    public enum NotificationTypeEnum
    {
        Alert,
        Task
    }

    public enum O365ErrorEnum
    {
        DuplicateNodeName,
        FileLocked,
    }

    public enum OcrErrorEnum
    {
        AccountFeaturePageLimitReached,
        LicensedPageLimitReached
    }

    /// <summary>
    /// Options for how to sort results from a search.
    ///
    /// These types were the legacy types. They need to be kept entact for serialization purposes for existing controlcenter reports, for now.
    /// </summary>
    public enum OrderEnum
    {
        /// <summary>
        /// Must stay unchanged because saved reports serialize these members.
        /// </summary>
        DefaultAscending,
        DefaultDescending,
        NameAscending,
        NameDescending,
        CreatedByAscending,
        CreatedByDescending,
        CreatedOnAscending,
        CreatedOnDescending,
        TypeAscending,
        TypeDescending,
        DeletedOnAscending,
        DeletedOnDescending,
        UserNameAscending,
        UserNameDescending,
        SizeAscending,
        SizeDescending,
        ModifiedOnAscending,
        ModifiedOnDescending
    }

    public enum OrderingEnum
    {
        None,
        Asc,
        Desc
    }

    // NOTE: Changing these enum values may break your environment. 
    public enum PermanentFileStorageTypeEnum
    {
        /// <summary>
        /// Stored configuration values; renumbering would point storage at the wrong backend.
        /// </summary>
        AzureBlobStorage = 0,  //Azure blob storage
        AWS_S3 = 1, //Amazon web services storage
        Local = 2 //Local SQL Server Filestream storage
    }

    /// <summary>
    /// Used to explicitly specify the 'set' inheritance type when updating permissions in the database manually.
    /// </summary>
    public enum PermissionInheritanceEnum
    {
        /// <summary>
        /// Values jump from 0 to 20, and EnumMember text repeats the numbers as strings.
        /// </summary>
        [EnumMember(Value = "0")]
        Default = 0,

        [EnumMember(Value = "20")]
        AppliesToSelfOnly = 20
    }
}
