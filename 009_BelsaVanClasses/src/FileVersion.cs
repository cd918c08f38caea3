/*
 * Describes one stored version of a node, with the node itself, its creator, creation time,
 * comment, size and form fill settings, under camelCase JSON keys.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class FileVersion
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }
        /// <summary>
        /// Carries both NodeId and a nested Node, and nothing here keeps the two in agreement.
        /// </summary>
        [JsonProperty("node")]
        public Node Node { get; set; }
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
        [JsonProperty("createdByUserId")]
        public long CreatedByUserId { get; set; }
        [JsonProperty("createdByUser")]
        public string CreatedByUser { get; set; }
        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }
        [JsonProperty("nodeComment")]
        public NodeComment NodeComment { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// The initializer runs on construction, so JSON that omits allowPreview, when deserialized
        /// through the parameterless constructor, leaves it true.
        /// </summary>
        [JsonProperty("allowPreview")]
        public bool AllowPreview { get; set; } = true;

        [JsonProperty("formFillDefinitionId")]
        public int? FormFillDefinitionId { get; set; }

        [JsonProperty("needsFlattening")]
        public bool NeedsFlattening { get; set; }

    }
}
