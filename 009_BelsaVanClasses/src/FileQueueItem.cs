/*
 * Tracks one entry in a file queue: the node, account and file info it refers to, when it was
 * queued, its current and previous status, its remaining tries and its last error.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class FileQueueItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("fileInfoID")]
        public long FileInfoID { get; set; }
        [JsonProperty("queuedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime QueuedOn { get; set; }
        [JsonProperty("currentStatus")]
        public FileQueueStatusEnum CurrentStatus { get; set; }
        /// <summary>
        /// Nullable, unlike CurrentStatus, so JSON may carry null here.
        /// </summary>
        [JsonProperty("previousStatus")]
        public FileQueueStatusEnum? PreviousStatus { get; set; }
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        /// <summary>
        /// Unlike EmailQueueItem, nothing here sets a starting try count, so a new instance holds 0
        /// until a value is assigned.
        /// </summary>
        [JsonProperty("tryCountRemaining")]
        public int TryCountRemaining { get; set; }
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
