/*
 * Represents one entry of an account's node tree as exchanged in camelCase JSON, linked to its
 * parent through ParentID and carrying its permission, creation and modification stamps, type and
 * provider. Details about the file's content and checkout state sit in the nested FileInfo and
 * CheckoutInfo objects.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class Node
    {
        /// <summary>
        /// Ids are strings here, whereas several other classes in this set hold node ids as long.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("parentID")]
        public string ParentID { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("size")]
        public long Size { get; set; }
        [JsonProperty("permission")]
        public Permission Permission { get; set; }
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }
        [JsonProperty("createdByUserID")]
        public long CreatedByUserID { get; set; }
        /// <summary>
        /// CreatedOn and ModifiedOn both go through DateUtcConverter.
        /// </summary>
        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }
        [JsonProperty("modifiedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// This is BelsaVan.Classes.FileInfo, not System.IO.FileInfo, because System.IO isn't
        /// imported here.
        /// </summary>
        [JsonProperty("fileInfo")]
        public FileInfo FileInfo { get; set; }
        [JsonProperty("systemType")]
        public NodeEnum SystemType { get; set; }
        [JsonProperty("hasChildren")]
        public bool HasChildren { get; set; }
        [JsonProperty("nodeProvider")]
        public NodeProviderEnum NodeProvider { get; set; }
        [JsonProperty("checkoutInfo")]
        public CheckoutInfo CheckoutInfo { get; set; }
        [JsonProperty("profileId")]
        public int? ProfileId { get; set; }
    }
}
