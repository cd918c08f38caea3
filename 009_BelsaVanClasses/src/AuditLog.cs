/*
 * One audit log entry as Json.NET reads and writes it: the user it concerns and the user who
 * generated it, the client application, item type, category and action, when and from which IP it
 * happened, and the node and role ids involved. The action travels both as a SystemActionEnum and
 * as a separate ActionName string, and nothing ties the two together in this class.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class AuditLog
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "accountId")]
        public int AccountId { get; set; }

        [JsonProperty(PropertyName = "userId")]
        public long UserId { get; set; }

        /// <summary>
        /// Nullable, unlike UserId, so an entry can have no generating user;
        /// GeneratedByUserDisplayName is its display counterpart.
        /// </summary>
        [JsonProperty(PropertyName = "generatedByUserID")]
        public long? GeneratedByUserID { get; set; }

        [JsonProperty(PropertyName = "userDisplayName")]
        public string UserDisplayName { get; set; }

        [JsonProperty(PropertyName = "generatedByUserDisplayName")]
        public string GeneratedByUserDisplayName { get; set; }

        /// <summary>
        /// Both client application fields are strings here, whereas ActiveSession types its client
        /// application as a ClientApplication object.
        /// </summary>
        [JsonProperty(PropertyName = "clientApplicationID")]
        public string ClientApplicationID { get; set; }

        [JsonProperty(PropertyName = "clientApplication")]
        public string ClientApplication { get; set; }

        [JsonProperty(PropertyName = "itemType")]
        public SystemTypeEnum ItemType { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "action")]
        public SystemActionEnum Action { get; set; }

        [JsonProperty(PropertyName = "actionName")]
        public string ActionName { get; set; }

        /// <summary>
        /// Read and written through DateUtcConverter, the same converter ActivityFeedItem and
        /// AuditLogFilterRequest apply to their dates.
        /// </summary>
        [JsonProperty(PropertyName = "date")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Nullable bool, so it has three states: true, false, or null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "systemGenerated")]
        public bool? SystemGenerated { get; set; }

        [JsonProperty(PropertyName = "ipAddress")]
        public string IpAddress { get; set; }

        [JsonProperty(PropertyName = "isBatchAuditLog")]
        public bool IsBatchAuditLog { get; set; }

        [JsonProperty(PropertyName = "hasDetails")]
        public bool HasDetails { get; set; }

        /// <summary>
        /// Neither id list has an initializer, so both stay null when the JSON omits them.
        /// </summary>
        [JsonProperty(PropertyName = "nodeIds")]
        public List<long> NodeIDs { get; set; }

        [JsonProperty(PropertyName = "roleIds")]
        public List<long> RoleIDs { get; set; }
    }
}
