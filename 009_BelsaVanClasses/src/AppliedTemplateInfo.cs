/*
 * Carries one node's template-application record as JSON. It pairs a long node ID and a Guid apply
 * identifier with the template name and a flag marking the top-most node.
 */
using System;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class AppliedTemplateInfo
    {
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }
        
        [JsonProperty("applyIdentifier")]
        public Guid ApplyIdentifier { get; set; }
        
        [JsonProperty("templateName")]
        public string TemplateName { get; set; }
        
        [JsonProperty("isTopMostNode")]
        public bool IsTopMostNode { get; set; }
    }
}
