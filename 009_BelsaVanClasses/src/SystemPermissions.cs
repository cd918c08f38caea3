/*
 * Keeps an account's system permissions as a list in which the presence of an entry means the
 * permission is granted. Each older permission field is exposed as a computed property over that
 * list. Each obsolete property's getter calls GetSystemPermission, which builds a fresh
 * SystemPermission whose Enabled is true when any mapped type is in PermissionsList. Each setter
 * calls TrySetSystemPermission, which can only add entries. Because these properties keep their
 * JsonProperty attributes, Json.NET writes them out from the list and routes any incoming legacy
 * keys into it.
 */
using System.Linq;
using BelsaVan.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class SystemPermissions
    {
        /// <summary>
        /// Initialized empty so the legacy setters can add to it on a fresh instance. Every legacy
        /// getter reads its answer from the entries in this list.
        /// </summary>
        [JsonProperty("permissionsList")]
        public List<SystemPermission> PermissionsList { get; set; } = new List<SystemPermission>();
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        /// <summary>
        /// Legacy properties return a new object on every read, so changing the returned Enabled
        /// flag does not affect PermissionsList; assign the property instead. A null assignment is
        /// ignored.
        /// </summary>
        [JsonProperty("users")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Users { 
            get => GetSystemPermission(SystemPermissionEnum.UserManagement); 
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.UserManagement); }
        }

        /// <summary>
        /// Guests maps to UserManagement just as Users and LicenseManagement do. All three
        /// therefore read the same state, and setting any one of them adds that same entry.
        /// </summary>
        [JsonProperty("guests")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Guests
        {
            get => GetSystemPermission(SystemPermissionEnum.UserManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.UserManagement); }
        }

        [JsonProperty("groups")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Groups
        {
            get => GetSystemPermission(SystemPermissionEnum.GroupManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.GroupManagement); }
        }

        [JsonProperty("profiles")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Profiles
        {
            get => GetSystemPermission(SystemPermissionEnum.ProfileManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.ProfileManagement); }
        
        }

        /// <summary>
        /// The legacy node-management field reads and writes the FileManagement entry.
        /// </summary>
        [JsonProperty("nodeManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission NodeManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.FileManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.FileManagement); }
        }

        [JsonProperty("templates")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Templates
        {
            get => GetSystemPermission(SystemPermissionEnum.TemplateManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.TemplateManagement); }
        }

        [JsonProperty("systemSettings")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission SystemSettings
        {
            get => GetSystemPermission(SystemPermissionEnum.SystemSettings);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.SystemSettings); }
        }

        /// <summary>
        /// Maps to two types: the getter reads true if either is present, and setting true adds
        /// both only when neither is present yet.
        /// </summary>
        [JsonProperty("nodePermissionOverride")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission NodePermissionOverride
        {
            get => GetSystemPermission(SystemPermissionEnum.ItemPermissionsOverride, SystemPermissionEnum.ItemPermissionsControl);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.ItemPermissionsOverride, SystemPermissionEnum.ItemPermissionsControl); }
        }

        [JsonProperty("licenseManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission LicenseManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.UserManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.UserManagement); }
        }

        /// <summary>
        /// RetentionAdmin and RetentionUnlock both map to GovernanceAdmin and therefore always
        /// report the same value.
        /// </summary>
        [JsonProperty("retentionAdmin")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission RetentionAdmin
        {
            get => GetSystemPermission(SystemPermissionEnum.GovernanceAdmin);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.GovernanceAdmin); }
        }

        /// <summary>
        /// Example: with only AccessLinks in the list, the getter returns Sharing with Enabled
        /// true, and setting Enabled true adds nothing because AccessLinks is already present. With
        /// none of the three present, setting true adds Sharing, AccessLinks and DocumentRequests.
        /// </summary>
        [JsonProperty("nodeExchange")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission NodeExchange
        {
            get => GetSystemPermission(SystemPermissionEnum.Sharing, SystemPermissionEnum.AccessLinks, SystemPermissionEnum.DocumentRequests);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.Sharing, SystemPermissionEnum.AccessLinks, SystemPermissionEnum.DocumentRequests); }
        }

        [JsonProperty("nodeExchangeManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission NodeExchangeManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.DocumentRequestManagement, SystemPermissionEnum.AccessLinkManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.DocumentRequestManagement, SystemPermissionEnum.AccessLinkManagement); }
        }

        [JsonProperty("salesForceManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission SalesForceManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.SalesforceManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.SalesforceManagement); }
        }

        [JsonProperty("workflow")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Workflow
        {
            get => GetSystemPermission(SystemPermissionEnum.Workflow);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.Workflow); }
        }

        [JsonProperty("workflowManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission WorkflowManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.WorkflowManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.WorkflowManagement); }
        }

        [JsonProperty("auditLogManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission AuditLogManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.AuditLogManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.AuditLogManagement); }
        }

        [JsonProperty("retentionUnlock")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission RetentionUnlock
        {
            get => GetSystemPermission(SystemPermissionEnum.GovernanceAdmin);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.GovernanceAdmin); }
        }

        [JsonProperty("eSignatureManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission ESignatureManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.ESignatureManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.ESignatureManagement); }
        }

        [JsonProperty("eSignature")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission ESignature
        {
            get => GetSystemPermission(SystemPermissionEnum.ESignature);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.ESignature); }
        }

        /// <summary>
        /// AccessLinksManagement and AccessLinksUsage both map to AccessLinkManagement, which
        /// NodeExchangeManagement also covers. A grant through any of these three makes the others
        /// read true.
        /// </summary>
        [JsonProperty("accessLinksManagement")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission AccessLinksManagement
        {
            get => GetSystemPermission(SystemPermissionEnum.AccessLinkManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.AccessLinkManagement); }
        }

        [JsonProperty("accessLinksUsage")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission AccessLinksUsage
        {
            get => GetSystemPermission(SystemPermissionEnum.AccessLinkManagement);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.AccessLinkManagement); }
        }

        [JsonProperty("reporting")]
        [System.Obsolete("reference permissionList for most accurate permissions")]
        public SystemPermission Reporting
        {
            // The legacy reporting field maps to the ZenvivoReports type.
            get => GetSystemPermission(SystemPermissionEnum.ZenvivoReports);
            set { if (value != null) TrySetSystemPermission(value.Enabled, SystemPermissionEnum.ZenvivoReports); }
        }

        /// <summary>
        /// Collects the types present in PermissionsList (an empty set when the list is null) and
        /// reports Enabled when any requested type is among them. The returned type is the first
        /// argument, so multi-type properties always report their first mapping. Every caller
        /// passes at least one type, so First has an element. Example: with the list {Workflow} and
        /// the argument (WorkflowManagement), the result is Enabled false.
        /// </summary>
        private SystemPermission GetSystemPermission(params SystemPermissionEnum[] permissionTypes)
        {
            var availableSystemPermissionTypes = PermissionsList?.Select(j => j.SystemPermissionType).ToList() ?? new List<SystemPermissionEnum>();
            var enabled = permissionTypes.Any(i => availableSystemPermissionTypes.Contains(i));

            return new SystemPermission
            {
                SystemPermissionType = permissionTypes.First(),
                Enabled = enabled
            };
        }
        
        /// <summary>
        /// Only grants, never revokes: if enabled is false, or any listed type is already present,
        /// the list stays unchanged, so clearing a legacy flag keeps existing entries. When none
        /// are present, every listed type is appended as a new SystemPermission holding just its
        /// type. Enabled stays false on these new entries, which the getter ignores because it
        /// counts presence.
        /// </summary>
        private void TrySetSystemPermission(bool enabled, params SystemPermissionEnum[] systemPermissions)
        {
            // Checking all listed types together means a partial set blocks the rest. For example,
            // having only Sharing of the three exchange types prevents AccessLinks and
            // DocumentRequests from being added.
            if (enabled && !PermissionsList.Any(i => systemPermissions.Contains(i.SystemPermissionType)))
            {
                PermissionsList.AddRange(systemPermissions.Where(i => !PermissionsList.Any(p => p.SystemPermissionType == i))
                    .Select(i => new SystemPermission { SystemPermissionType = i }));
            }
        }
    }

    /// <summary>
    /// One permission entry. Only SystemPermissionType is read by the presence checks above; Name
    /// and Description pass through JSON untouched.
    /// </summary>
    public class SystemPermission
    {
        [JsonProperty("systemPermissionType")]
        public SystemPermissionEnum SystemPermissionType { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }
        
        /// <summary>
        /// GetSystemPermission does not consult this flag; membership in PermissionsList alone
        /// decides the legacy getters' result.
        /// </summary>
        [JsonProperty("enabled")]
        [System.Obsolete("this will no longer apply, if it is contained in permissionList you have that permission")]
        public bool Enabled { get; set; }
        
        [JsonProperty("requiredAccountFeature")]
        [System.Obsolete("this property is no longer being populated")]
        public AccountFeatureEnum? RequiredAccountFeature { get; set; }
    }
}
