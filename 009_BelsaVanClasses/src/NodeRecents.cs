/*
 * A Node plus an audit log date, serialized through DateUtcConverter.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class NodeRecents : Node
    {
        [JsonProperty("auditLogDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime AuditLogDate { get; set; }
    }
}
