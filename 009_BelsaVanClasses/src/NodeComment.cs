/*
 * A comment on a node, carrying its text, account, author and last editor, with creation and
 * modification times under camelCase JSON keys.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class NodeComment
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }
        [JsonProperty("createdByUserID")]
        public long CreatedByUserID { get; set; }
        /// <summary>
        /// Both timestamps are nullable and go through DateUtcConverter, unlike the non-nullable
        /// dates on Node.
        /// </summary>
        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? CreatedOn { get; set; }
        /// <summary>
        /// A plain long, not nullable like LastModifiedOn, so it reads 0 when unset.
        /// </summary>
        [JsonProperty("lastModifiedByUserID")]
        public long LastModifiedByUserID { get; set; }
        [JsonProperty("lastModifiedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? LastModifiedOn { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
