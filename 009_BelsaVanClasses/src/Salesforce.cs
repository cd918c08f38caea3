/*
 * Json.NET data shapes that link Salesforce records to nodes and roles. SfMapping holds
 * per-account object-type settings with user and group permissions, and SfMappingDestination ties
 * a mapping to a parent Node and a Role. The link types return or request node and role pairings
 * for a Salesforce id or object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class SfMapping
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("sFObjectType")]
        public string SFObjectType { get; set; }
        [JsonProperty("creationFieldName")]
        public string CreationFieldName { get; set; }
        [JsonProperty("userPermission")]
        public Permission UserPermission { get; set; }
        [JsonProperty("groupPermission")]
        public Permission GroupPermission { get; set; }
        /// <summary>
        /// Stored as a plain count; nothing in these classes keeps it in step with actual
        /// SfMappingDestination entries.
        /// </summary>
        [JsonProperty("mappingDestinationCount")]
        public int MappingDestinationCount { get; set; }
    }

    public class SfMappingDestination
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Refers back to SfMapping.Id by value; the mapping object itself is not embedded.
        /// </summary>
        [JsonProperty("salesforceMappingID")]
        public long SalesforceMappingID { get; set; }
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        
        [JsonProperty("parentNode")]
        public Node ParentNode { get; set; }
        
        [JsonProperty("role")]
        public Role Role { get; set; }
    }

    public class NodeLinkResponse
    {
        [JsonProperty("status")]
        public NodeLinkStatusEnum Status { get; set; }
        /// <summary>
        /// A status enum plus two lists, either of which stays null when its key is absent from the
        /// JSON.
        /// </summary>
        [JsonProperty("sfLinkedNodes")]
        public List<SfLinkedNode> SfLinkedNodes { get; set; }
        [JsonProperty("availableMappingDestinations")]
        public List<SfMappingDestination> AvailableMappingDestinations { get; set; }
    }

    public class SfIdToNodeLinks
    {
        [JsonProperty("salesforceId")]
        public string SalesforceId { get; set; }

        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("sfLinkedNodes")]
        public List<SfLinkedNode> SfLinkedNodes { get; set; }
    }

    public class SfLinkedNode
    {
        [JsonProperty("node")]
        public Node Node { get; set; }
        [JsonProperty("role")]
        public Role Role { get; set; }
    }

    public class SfLinkToCreate
    {
        /// <summary>
        /// JObject keeps the Salesforce record's fields untyped, so any set of fields passes
        /// through without a matching class.
        /// </summary>
        [JsonProperty("sfObject")]
        public JObject SfObject { get; set; }
        [JsonProperty("sfMappingDestination")]
        public SfMappingDestination SfMappingDestination { get; set; }
    }
}
