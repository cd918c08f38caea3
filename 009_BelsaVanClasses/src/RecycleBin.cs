/*
 * Json.NET shapes for a recycle bin. RecycleBinItem pairs a Node with its deletion time and path.
 * RecycleBinOperation applies one operation enum to a list of Nodes. RecycleBinFilterRequest
 * narrows and pages a listing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class RecycleBinItem
    {
        [JsonProperty("node")]
        public Node Node { get; set; }

        [JsonProperty("dateDeleted")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime DateDeleted { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }

    public class RecycleBinOperation
    {
        [JsonProperty("operation")]
        public RecycleBinOperationEnum Operation { get; set; }

        [JsonProperty("nodes")]
        public List<Node> Nodes { get; set; }
    }

    public class RecycleBinFilterRequest
    {
        /// <summary>
        /// Nullable, so either bound can be left open; both dates go through DateUtcConverter, as
        /// DateDeleted does.
        /// </summary>
        [JsonProperty("startDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? StartDate { get; set; }

        [JsonProperty("endDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? EndDate { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("orderBy")]
        public OrderEnum OrderBy { get; set; }

        /// <summary>
        /// Start and Count are plain ints, so keys absent from the JSON leave them at 0.
        /// </summary>
        [JsonProperty("start")]
        public int Start { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
