/*
 * Reply describing an upload: the node id and upload identifier as strings, the total size and
 * uploaded byte count, the name, and a creation time read through DateUtcConverter.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class UploadFileResponse
    {
        [JsonProperty("nodeID")]
        public string NodeID { get; set; }

        [JsonProperty("uploadIdentifier")]
        public string UploadIdentifier { get; set; }

        [JsonProperty("sizeInBytes")]
        public long SizeInBytes { get; set; }

        [JsonProperty("uploadedBytes")]
        public long UploadedBytes { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }
    }
}
