/*
 * Models one access grant on a node for a role in an account, with per-action flags, an
 * inheritance behavior and an optional nested child permission. Two legacy JSON keys, preview and
 * read, are mapped onto View and Download, so payloads that still send them set the current flags.
 * Clone makes a shallow copy, and IsEqualTo compares only a subset of the flags. The classes after
 * Permission group permissions into add and update batches, or refer to them by ID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class Permission
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nodeID")]
        public long? NodeID { get; set; }

        [JsonProperty("roleID")]
        public long? RoleID { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("createdByUserID")]
        public long? CreatedByUserID { get; set; }

        [JsonProperty("createdByUsername")]
        public string CreatedByUsername { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("systemType")]
        public int SystemType { get; set; }

        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("role")]
        public string RoleName { get; set; }

        [JsonProperty("roleData")]
        public Role RoleData { get; set; }

        [Obsolete("View should be used instead of Preview")]
        [JsonProperty("preview")]
        public bool Preview { get { return View; } set { if (value) { View = value; } } }

        [JsonProperty("view")]
        public bool View { get; set; }

        [Obsolete("Read has been split into 'View' and 'Download' permissions")]
        [JsonProperty("read")]
        public bool Read { get { return this.Download && this.View; } set { if (value) { this.Download = value; this.View = value; } } }

        [JsonProperty("download")]
        public bool Download { get; set; }

        [JsonProperty("uploadFiles")]
        public bool UploadFiles { get; set; }

        [JsonProperty("createDirectories")]
        public bool CreateDirectories { get; set; }

        [JsonProperty("write")]
        public bool Write { get; set; }

        [JsonProperty("delete")]
        public bool Delete { get; set; }

        [JsonProperty("enforce")]
        public bool Enforce { get; set; }

        [JsonProperty("admin")]
        public bool Admin { get; set; }

        [JsonProperty("restrict")]
        public bool Restrict { get; set; }

        [JsonProperty("inheritanceBehavior")]
        public PermissionInheritanceEnum InheritanceBehavior { get; set; }

        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("remove")]
        public bool Remove { get; set; }

        [JsonProperty("childPermission")]
        public Permission ChildPermission { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so RoleData and ChildPermission in the copy
        /// refer to the same objects as in the original. The result is typed object, so callers
        /// must cast it.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Compares nine fields only; IDs, names, UploadFiles, CreateDirectories, dates, RoleData
        /// and ChildPermission are ignored, so grants on different nodes can compare equal. A null
        /// argument throws.
        /// </summary>
        public bool IsEqualTo(Permission other)
        {
            return this.View == other.View &&
                   this.Download == other.Download &&
                   this.Write == other.Write &&
                   this.Delete == other.Delete &&
                   this.Enforce == other.Enforce &&
                   this.Admin == other.Admin &&
                   this.Restrict == other.Restrict &&
                   this.InheritanceBehavior == other.InheritanceBehavior &&
                   this.Remove == other.Remove;
        }
    }

    /// <summary>
    /// Public fields without JsonProperty, so Newtonsoft writes them under their own names. The
    /// constructor starts both as empty lists, so items can be added without null checks.
    /// </summary>
    public class AddAndUpdatePermissionsContainer
    {
        public List<BatchItem<Permission>> batchAddPermissions;
        public List<BatchItem<Permission>> batchUpdatePermissions;

        public AddAndUpdatePermissionsContainer()
        {
            this.batchAddPermissions = new List<BatchItem<Permission>>();
            this.batchUpdatePermissions = new List<BatchItem<Permission>>();
        }
    }

    public class PermissionPushdownRequest
    {
        [JsonProperty("permissionId")]
        public long PermissionId { get; set; }
    }

    /// <summary>
    /// Ties one account ID to a list of role IDs.
    /// </summary>
    public class AccountIdToPermissionCreatorIds
    {
        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("creatorRoleIds")]
        public List<long> CreatorRoleIds { get; set; }
    }
}
