/*
 * One user's session record: IDs for user, role and account, creation and last-access times,
 * client, application and IP identifiers, and how the user authenticated.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class UserSession
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("userID")]
        public long UserID { get; set; }

        /// <summary>
        /// Role and account are nullable, so a session may exist without either being set.
        /// </summary>
        [JsonProperty("roleID")]
        public long? RoleID { get; set; }

        [JsonProperty("accountID")]
        public int? AccountID { get; set; }

        /// <summary>
        /// Both timestamps pass through DateUtcConverter and are non-nullable, so absent values
        /// become DateTime's default.
        /// </summary>
        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("lastAccessedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime LastAccessedOn { get; set; }

        [JsonProperty("signalRClientID")]
        public string SignalRClientID { get; set; }

        [JsonProperty("applicationID")]
        public string ApplicationID { get; set; }

        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        /// <summary>
        /// Free-text value kept apart from the AuthenticationType enum below.
        /// </summary>
        [JsonProperty("oAuthenticationType")]
        public string OAuthenticationType { get; set; }

        [JsonProperty("authenticationType")]
        public AuthenticationTypeEnum AuthenticationType { get; set; }
    }
}
