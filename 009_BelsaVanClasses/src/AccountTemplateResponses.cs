/*
 * AccountTemplate bundles the nodes, roles, profiles, node-profile links, node triggers,
 * SalesForce mappings and files of an account template under accountTemplate-prefixed JSON keys,
 * and AccountTemplateFileInfo carries one file's content as a list of strings with a length, keyed
 * by node id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class AccountTemplate
    {
        [JsonProperty(PropertyName = "accountTemplateNodes")]
        public List<Node> Nodes { get; set; }

        [JsonProperty(PropertyName = "accountTemplateRoles")]
        public List<Role> Roles { get; set; }

        [JsonProperty(PropertyName = "accountTemplateProfiles")]
        public List<Profile> Profiles { get; set; }

        [JsonProperty(PropertyName = "accountTemplateNodeProfiles")]
        public List<NodeProfile> NodeProfiles { get; set; }

        [JsonProperty(PropertyName = "accountTemplateNodeTriggers")]
        public List<NodeTrigger> NodeTriggers { get; set; }

        [JsonProperty(PropertyName = "accountTemplateSalesForceMappings")]
        public List<SfMapping> SalesForceMappings { get; set; }

        [JsonProperty(PropertyName = "accountTemplateFiles")]
        public List<AccountTemplateFileInfo> Files { get; set; }
        /// <summary>
        /// Every list starts empty so callers can Add without null checks; on read Json.NET fills
        /// these existing lists, but an explicit null in the JSON still sets the property to null.
        /// </summary>
        public AccountTemplate()
        {
            Nodes = new List<Node>();
            Roles = new List<Role>();
            Profiles = new List<Profile>();
            NodeProfiles = new List<NodeProfile>();
            NodeTriggers = new List<NodeTrigger>();
            SalesForceMappings = new List<SfMapping>();
            Files = new List<AccountTemplateFileInfo>();
        }
    }

    public class AccountTemplateFileInfo
    {
        [JsonProperty(PropertyName = "nodeId")]
        public long NodeId { get; set; }

        [JsonProperty(PropertyName = "length")]
        public long Length { get; set; }

        /// <summary>
        /// Unlike AccountTemplate's lists this one has no initializer and stays null when fileData
        /// is absent.
        /// </summary>
        [JsonProperty(PropertyName = "fileData")]
        public List<string> FileData { get; set; }
    }
}
