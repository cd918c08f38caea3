/*
 * Account choice after sign-in: SelectAuthAccounts holds one AuthAccount plus a list of them, and
 * each AuthAccount gives a user, role and account with its own access token, license type, system
 * permissions and Guid identifier.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class SelectAuthAccounts
    {
        [JsonProperty(PropertyName = "authAccount")]
        public AuthAccount AuthAccount { get; set; }

        [JsonProperty(PropertyName = "authAccounts")]
        public List<AuthAccount> AuthAccounts { get; set; }
    }

    public class AuthAccount
    {
        [JsonProperty(PropertyName = "userID")]
        public long UserID { get; set; }

        [JsonProperty(PropertyName = "roleID")]
        public long RoleID { get; set; }

        [JsonProperty(PropertyName = "accountID")]
        public int AccountID { get; set; }

        [JsonProperty(PropertyName = "accountName")]
        public string AccountName { get; set; }

        /// <summary>
        /// A string here while AuthUser.UserType is a RoleEnum; both are marked Obsolete, so any
        /// reference raises a compiler warning.
        /// </summary>
        [JsonProperty(PropertyName = "userType")]
        [Obsolete("Deprecated")]
        public string UserType { get; set; }

        [JsonProperty(PropertyName = "licenseType")]
        public UserLicenseEnum LicenseType { get; set; }

        /// <summary>
        /// Each entry carries its own access token, a field separate from AuthUser.AccessToken.
        /// </summary>
        [JsonProperty(PropertyName = "accessToken")]
        public Guid AccessToken { get; set; }

        [JsonProperty(PropertyName = "systemPermissions")]
        public SystemPermissions SystemPermissions { get; set; }

        [JsonProperty(PropertyName = "identifier")]
        public Guid Identifier { get; set; }
    }
}
