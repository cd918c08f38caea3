/*
 * Describes the stored content behind a node: extension, byte size, creation time, upload state
 * and identifier, checkout role and form fill links, under camelCase JSON keys. It is distinct
 * from System.IO.FileInfo, so files importing both namespaces must qualify the name.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class FileInfo
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("fileExtension")]
        public string FileExtension { get; set; }

        [JsonProperty("sizeInBytes")]
        public long SizeInBytes { get; set; }

        /// <summary>
        /// CreatedOn is the only field here that goes through DateUtcConverter.
        /// </summary>
        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }
        [JsonProperty("uploadSuccessful")]
        public bool UploadSuccessful { get; set; }

        [JsonProperty("uploadIdentifier")]
        public string UploadIdentifier { get; set; }

        /// <summary>
        /// Nullable, like the two ids below it, so JSON may carry null for each.
        /// </summary>
        [JsonProperty("checkedOutByRoleID")]
        public long? CheckedOutByRoleID { get; set; }
        [JsonProperty("formFillDefinitionId")]
        public int? FormFillDefinitionId { get; set; }
        /// <summary>
        /// The JSON key ends in Id while the property ends in ID.
        /// </summary>
        [JsonProperty("generatedFromFileInfoId")]
        public long? GeneratedFromFileInfoID { get; set; }
        [JsonProperty("needsFlattening")]
        public bool NeedsFlattening { get; set; }
    }
}
