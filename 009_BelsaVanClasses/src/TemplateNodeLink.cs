/*
 * Links a template node to the node it was applied to, grouped by an apply Guid and marked by an
 * Inactive flag. The same "applyIdentifier" key also appears in AppliedTemplateInfo.
 */
using System;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class TemplateNodeLink
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("applyIdentifier")]
        public Guid ApplyIdentifier { get; set; }

        [JsonProperty("templateNodeID")]
        public long TemplateNodeID { get; set; }

        [JsonProperty("appliedNodeID")]
        public long AppliedNodeID { get; set; }

        [JsonProperty("inactive")]
        public bool Inactive { get; set; }
    }
}
