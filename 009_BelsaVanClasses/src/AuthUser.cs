/*
 * Result of authentication: account and user ids, an access token with optional refresh and MFA
 * tokens and an expiry, license type, display name, per-account system permissions and the user's
 * roles. Two legacy members are not plain settable data: SystemPermissionsLegacy is derived from
 * SystemPermissions and AccountID, and RoleToAccountFeatures is a getter-only list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AuthUser
    {
        [JsonProperty(PropertyName = "accountID")]
        public int AccountID { get; set; }

        [JsonProperty(PropertyName = "userID")]
        public long UserID { get; set; }

        [JsonProperty(PropertyName = "accessToken")]
        public Guid AccessToken { get; set; }

        [JsonProperty(PropertyName = "refreshToken")]
        public Guid? RefreshToken { get; set; }

        [JsonProperty(PropertyName = "expiresIn")]
        public int ExpiresIn { get; set; }

        [JsonProperty(PropertyName = "mfaToken")]
        public Guid? MfaToken { get; set; }

        [JsonProperty(PropertyName = "userType")]
        [Obsolete("Deprecated")]
        public RoleEnum UserType { get; set; }

        [JsonProperty(PropertyName = "licenseType")]
        public UserLicenseEnum LicenseType { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "systemPermissionsToAccounts")]
        public List<SystemPermissions> SystemPermissions { get; set; }

        /// <summary>
        /// Computed on each read: picks the single entry whose AccountID equals this user's
        /// AccountID, yields null if SystemPermissions is null or nothing matches, and
        /// SingleOrDefault throws if two entries match; e.g. with entries for accounts 5 and 7 and
        /// AccountID 7, the account-7 entry is written under systemPermissions.
        /// </summary>
        [JsonProperty(PropertyName = "systemPermissions")]
        [Obsolete("reference systemPermissionsToAccounts for most accurate permissions")]
        public SystemPermissions SystemPermissionsLegacy => SystemPermissions?.SingleOrDefault(i => i.AccountID == AccountID);

        [JsonProperty(PropertyName = "multipleAccounts")]
        public bool MultipleAccounts { get; set; }

        [JsonProperty(PropertyName = "userRoles")]
        public List<Role> UserRoles { get; set; }

        /// <summary>
        /// Getter-only and initialized empty, so Json.NET cannot replace it and instead adds any
        /// roleToAccountFeatures items into this existing list.
        /// </summary>
        [JsonProperty(PropertyName = "roleToAccountFeatures")]
        [Obsolete]
        public List<RoleToAccountFeature> RoleToAccountFeatures { get; } = new List<RoleToAccountFeature>();

        [JsonProperty(PropertyName = "samlConfigId")]
        public int? SamlConfigId { get; set; }

        /// <summary>
        /// Nullable enum, so an absent product stays distinct from the enum's default value.
        /// </summary>
        [JsonProperty(PropertyName = "eSigProduct")]
        public ExternalAuthenticationProviderEnum? ESigProduct { get; set; }

        [JsonProperty(PropertyName = "sessionExpirationMismatch")]
        public bool SessionExpirationMismatch { get; set; }
    }

}
