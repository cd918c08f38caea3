/*
 * Query for audit logs: paging through Start and Count, an optional date window, a sort order, and
 * lists of display names, actions, item, node and role types, plus an IP address, a
 * system-generated flag, a full-details flag and a path node.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class AuditLogFilterRequest
    {
        /// <summary>
        /// Both paging values are nullable so a request can leave either out.
        /// </summary>
        [JsonProperty(PropertyName = "start")]
        public int? Start { get; set; }

        [JsonProperty(PropertyName = "count")]
        public int? Count { get; set; }

        [JsonProperty(PropertyName = "startDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? StartDate { get; set; }

        [JsonProperty(PropertyName = "endDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? EndDate { get; set; }

        [JsonProperty(PropertyName = "orderBy")]
        public AuditLogOrderEnum OrderBy { get; set; }

        [JsonProperty(PropertyName = "displayNames")]
        public List<string> DisplayNames { get; set; }

        [JsonProperty(PropertyName = "ipAddress")]
        public string IpAddress { get; set; }

        /// <summary>
        /// Action and type filters are raw ints rather than the enums AuditLog uses, so
        /// deserialization does not check them against any enum.
        /// </summary>
        [JsonProperty(PropertyName = "actions")]
        public List<int> Actions { get; set; }

        [JsonProperty(PropertyName = "itemTypes")]
        public List<int> ItemTypes { get; set; }

        [JsonProperty(PropertyName = "nodeTypes")]
        public List<int> NodeTypes { get; set; }

        [JsonProperty(PropertyName = "roleTypes")]
        public List<int> RoleTypes { get; set; }

        /// <summary>
        /// Non-nullable, so an omitted key deserializes as false.
        /// </summary>
        [JsonProperty(PropertyName = "includeFullDetails")]
        public bool IncludeFullDetails { get; set; }

        /// <summary>
        /// Nullable unlike IncludeFullDetails, so omitting it gives a third state besides true and
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "systemGenerated")]
        public bool? SystemGenerated { get; set; }

        [JsonProperty(PropertyName = "filterPathNode")]
        public Node FilterPathNode { get; set; }
    }
}
