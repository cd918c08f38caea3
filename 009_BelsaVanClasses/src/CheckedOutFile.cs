/*
 * Data shapes for the file check-out lock: who holds a file, since when, and any O365 client lock.
 * The file also holds a check-in or check-out request, a notification of one, and the result of a
 * batch force check-in. All of them refer to files by node id.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class CheckedOutFile
    {
        [JsonProperty("node")]
        public Node Node { get; set; }

        [JsonProperty("checkedOutBy")]
        public string CheckedOutBy { get; set; }

        [JsonProperty("checkedOutByRoleId")]
        public long CheckedOutByRoleId { get; set; }

        /// <summary>
        /// This date goes through DateUtcConverter. The O365 lock time here and CheckedOutOn in
        /// CheckoutInfo have no converter, so they use Newtonsoft's default date handling.
        /// </summary>
        [JsonProperty("checkedOutOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CheckedOutOn { get; set; }
        
        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("o365ClientLock")]
        public string O365ClientLock { get; set; }

        /// <summary>
        /// Nullable, so a null or missing value means no O365 client lock time is recorded.
        /// </summary>
        [JsonProperty("o365ClientLockedOn")]
        public DateTime? O365ClientLockedOn { get; set; }
    }
   

    public class FileCheckInOutOperation
    {
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }

        [JsonProperty("operation")]
        public CheckInOutOperationEnum Operation { get; set; }
    }

    public class FileCheckInOutNotification
    {
        [JsonProperty("nodeID")]
        public long NodeID { get; set; }

        [JsonProperty("operation")]
        public CheckInOutOperationEnum Operation { get; set; }

        /// <summary>
        /// Nullable, unlike the fields of FileCheckInOutOperation, so a notification can leave the
        /// role out.
        /// </summary>
        [JsonProperty("roleID")]
        public long? RoleID { get; set; }
    }

    /// <summary>
    /// Splits the outcome of a forced check-in over many nodes into two lists. Either list is null
    /// if the JSON leaves its key out.
    /// </summary>
    public class BatchForceCheckInResponse
    {
        [JsonProperty("successfulNodeCheckIns")]
        public System.Collections.Generic.List<Node> SuccessfulNodeCheckIns { get; set; }

        [JsonProperty("failedNodeCheckIns")]
        public System.Collections.Generic.List<Node> FailedNodeCheckIns { get; set; }
    }

    /// <summary>
    /// A flat counterpart of CheckedOutFile, keyed by node id. It holds the same lock fields but
    /// has no Node object, user name or path.
    /// </summary>
    public class CheckoutInfo
    {
        [JsonProperty("nodeId")]
        public long NodeId { get; set; }

        [JsonProperty("checkedOutByRoleID")]
        public long CheckedOutByRoleID { get; set; }

        [JsonProperty("checkedOutOn")]
        public DateTime CheckedOutOn { get; set; }

        [JsonProperty("o365ClientLock")]
        public string O365ClientLock { get; set; }

        [JsonProperty("o365ClientLockedOn")]
        public DateTime? O365ClientLockedOn { get; set; }
    }



}
