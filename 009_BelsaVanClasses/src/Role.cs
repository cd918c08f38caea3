/*
 * Json.NET data shapes built around a Role: its account, optional user and profile links, role
 * type, license, permissions and nested role lists. HasLicense is computed from License rather
 * than stored. Members tied to account features are marked Obsolete, and the class-level message
 * points to the license property instead. The remaining types are request and response shapes for
 * copying permissions, a role's last access time and a display name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    /// <summary>
    /// Role refers to itself through MemberOfRoles and RoleMembers, so a serialized role can
    /// contain further roles nested inside it.
    /// </summary>
    public class Role
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("userID")]
        public long? UserID { get; set; }
        [JsonProperty("profileID")]
        public int? ProfileID { get; set; }
        [JsonProperty("roleType")]
        public RoleEnum RoleType { get; set; }
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("hasLicense")]
        [Obsolete("use new license property")]
        public bool HasLicense
        {
            get
            {
                // Only a License that has a value other than Unassigned counts. Null gives false,
                // Unassigned gives false, and any other enum value gives true. The property has no
                // setter, so Json.NET writes hasLicense but cannot read it back.
                return License != null && License != UserLicenseEnum.Unassigned;
            }
        }

        [JsonProperty("license")]
        public UserLicenseEnum? License { get; set; }

        [JsonProperty("systemPermissions")]
        public SystemPermissions SystemPermissions { get; set; }
        [JsonProperty("memberOfRoles")]
        public List<Role> MemberOfRoles { get; set; }
        [JsonProperty("roleMembers")]
        public List<Role> RoleMembers { get; set; }
        [JsonProperty("profileItems")]
        public List<ProfileItem> ProfileItems { get; set; }
        [JsonProperty("securityPolicyID")]
        public int? SecurityPolicyID { get; set; }
        [JsonProperty("roleManagerID")]
        public long? RoleManagerID { get; set; }
        /// <summary>
        /// JsonIgnore keeps Password out of both JSON output and JSON input, so it can only be set
        /// in code.
        /// </summary>
        [JsonIgnore]
        public string Password { get; set; }
        [JsonProperty("anonymous")]
        public bool Anonymous { get; set; }
        /// <summary>
        /// It is get-only but starts as an empty list, so it is never null; when the key is
        /// present, Json.NET adds items to this existing list rather than replacing it.
        /// </summary>
        [JsonProperty("roleToAccountFeatures")]
        [Obsolete]
        public List<RoleToAccountFeature> RoleToAccountFeatures { get; } = new List<RoleToAccountFeature>();
        [JsonProperty("includeInSalesforceMapping")]
        public bool IncludeInSalesforceMapping { get; set; }
        [JsonProperty("ldapID")]
        public string LdapID { get; set; }
    }

    [Obsolete("Account features are no longer assignable to roles, licenses are managed through 'license' property on Role")]
    public class RoleToAccountFeature
    {
        [JsonProperty("id")]
        [Obsolete]
        public int Id { get; set; }
        [JsonProperty("role")]
        [Obsolete]
        public Role Role { get; set; }
        [JsonProperty("accountFeature")]
        [Obsolete]
        public AccountFeatureEnum AccountFeature { get; set; }
    }

    [Obsolete]
    public class RoleToAccountFeatureItem
    {
        [JsonProperty("roleId")]
        [Obsolete]
        public long RoleID { get; set; }
        [JsonProperty("roleToAccountFeatures")]
        [Obsolete]
        public List<RoleToAccountFeature> RoleToAccountFeatures { get; set; }
    }

    /// <summary>
    /// The request carries a DestinationGroupId and also a CreateNewGroup flag with a NewGroupName;
    /// the class itself does not enforce which of these is filled.
    /// </summary>
    public class CopyPermissionsRequest
    {
        [JsonProperty("sourceIds")]
        public List<long> SourceIds { get; set; }

        [JsonProperty("newGroupName")]
        public string NewGroupName { get; set; }

        [JsonProperty("destinationGroupId")]
        public long DestinationGroupId { get; set; }

        [JsonProperty("copyPermissionType")]
        public CopyPermissionEnum CopyPermissionType { get; set; }

        [JsonProperty("createNewGroup")]
        public bool CreateNewGroup { get; set; }
    }

    public class RoleLastAccessedOn
    {
        [JsonProperty("roleId")]
        public long RoleID { get; set; }

        /// <summary>
        /// Kept as a string rather than a DateTime, so no date parsing or converter applies to it.
        /// </summary>
        [JsonProperty("lastAccessedOn")]
        public string LastAccessedOn { get; set; }
    }

    public class RoleDisplayDetails
    {
        [JsonProperty("roleName")]
        public string RoleName { get; set; }
    }
}
