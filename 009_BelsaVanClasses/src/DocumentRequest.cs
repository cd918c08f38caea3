/*
 * Describes a request sent to recipient roles asking for files: who made it, when it expires,
 * where uploads land, and a list of containers. Each container is a slot with its own file count
 * limits, a required flag and an optional form-fill definition. An upload request names the
 * document request by its Guid and lists the files to send. Each file entry carries a client
 * identifier, a length and the ContainerID of the slot it fills.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class DocumentRequest
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("createdByUserID")]
        public long CreatedByUserID { get; set; }

        [JsonProperty("createdByUserName")]
        public string CreatedByUserName { get; set; }

        [JsonProperty("createdOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime CreatedOn { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// The day count and the computed date are both nullable. CalculatedExpirationDate goes
        /// through DateUtcConverter, as CreatedOn does, so the two timestamps share one date
        /// handling.
        /// </summary>
        [JsonProperty("daysTillExpiration")]
        public int? DaysTillExpiration { get; set; }

        [JsonProperty("calculatedExpirationDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? CalculatedExpirationDate { get; set; }

        [JsonProperty("notifyOnCompletion")]
        public bool NotifyOnCompletion { get; set; }

        [JsonProperty("completed")]
        public bool Completed { get; set; }

        [JsonProperty("isTemplate")]
        public bool IsTemplate { get; set; }

        [JsonProperty("recipientRoles")]
        public List<Role> RecipientRoles { get; set; }

        [JsonProperty("destinationNode")]
        public Node DestinationNode { get; set; }

        [JsonProperty("attachmentNodes")]
        public List<Node> AttachmentNodes { get; set; }

        /// <summary>
        /// Each container repeats the request's Guid in DocumentRequestID, linking it back to Id.
        /// </summary>
        [JsonProperty("documentRequestContainers")]
        public List<DocumentRequestContainer> DocumentRequestContainers { get; set; }

        [JsonProperty("createAccessLinks")]
        public bool CreateAccessLinks { get; set; }

        [JsonProperty("isAnonymous")]
        public bool IsAnonymous { get; set; }

        /// <summary>
        /// A nullable Guid separate from Id, so a request can exist without an access link token.
        /// </summary>
        [JsonProperty("accessLinkToken")]
        public Guid? AccessLinkToken { get; set; }
    }

    public class DocumentRequestContainer
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("documentRequestID")]
        public Guid DocumentRequestID { get; set; }

        [JsonProperty("containerName")]
        public string ContainerName { get; set; }

        /// <summary>
        /// Together with FileCountMinimum, FileCountMaximum and Required, this describes how many
        /// files the slot accepts. The model only holds these values and checks none of them.
        /// </summary>
        [JsonProperty("isMultiple")]
        public bool IsMultiple { get; set; }

        [JsonProperty("required")]
        public bool Required { get; set; }

        [JsonProperty("rename")]
        public bool Rename { get; set; }

        [JsonProperty("fileCountMinimum")]
        public int FileCountMinimum { get; set; }

        [JsonProperty("fileCountMaximum")]
        public int FileCountMaximum { get; set; }

        [JsonProperty("files")]
        public List<Node> Files { get; set; }

        /// <summary>
        /// Kept apart from Files, so the count can travel without the file list.
        /// </summary>
        [JsonProperty("uploadedFileCount")]
        public int UploadedFileCount { get; set; }

        /// <summary>
        /// Order is only a number here; nothing in this model sorts the container list by it.
        /// </summary>
        [JsonProperty("order")]
        public int Order { get; set; }

        [JsonProperty("formFillDefinition")]
        public FormFillDefinition FormFillDefinition { get; set; }

        /// <summary>
        /// A form-fill file can be given by id here or by node in FormFillNode; both are optional.
        /// </summary>
        [JsonProperty("formFillFileInfoId")]
        public long? FormFillFileInfoId { get; set; }

        [JsonProperty("formFillNode")]
        public Node FormFillNode { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }

    public class DocumentRequestUploadRequest
    {
        [JsonProperty("documentRequestID")]
        public Guid DocumentRequestID { get; set; }

        [JsonProperty("uploadInfo")]
        public List<DocumentRequestUploadInfo> UploadInfo { get; set; }
    }

    public class DocumentRequestUploadInfo
    {
        [JsonProperty("clientIdentifier")]
        public string ClientIdentifier { get; set; }

        [JsonProperty("containerID")]
        public long ContainerID { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// A long, so file lengths beyond the int range fit.
        /// </summary>
        [JsonProperty("fileLength")]
        public long FileLength { get; set; }
    }
}
