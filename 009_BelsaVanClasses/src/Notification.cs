/*
 * Defines the JSON shape of user notifications. Base Notification holds IDs, type enums, queue,
 * completion and dismissal dates, content, a link and an email flag. Four subclasses each add the
 * fields for one kind of notification. Unlike FilterValue, no converter is attached to pick a
 * subclass while reading. A separate wrapper holds a count.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class Notification
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("recipientRoleID")]
        public long RecipientRoleID { get; set; }

        [JsonProperty("accountID")]
        public long AccountID { get; set; }

        [JsonProperty("notificationType")]
        public NotificationTypeEnum NotificationType { get; set; }

        [JsonProperty("actionType")]
        public SystemActionEnum ActionType { get; set; }

        [JsonProperty("systemType")]
        public SystemTypeEnum SystemType { get; set; }

        /// <summary>
        /// All three dates pass through DateUtcConverter from BelsaVan.Utilities, so every date in
        /// this class is read and written by the same rule.
        /// </summary>
        [JsonProperty("dateQueued")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime DateQueued { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("itemUrl")]
        public string ItemUrl { get; set; }

        [JsonProperty("requiresEmail")]
        public bool RequiresEmail { get; set; }

        /// <summary>
        /// Nullable so a notification that is not completed can carry no completion date; the same
        /// converter is applied to the nullable type.
        /// </summary>
        [JsonProperty("completedDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? CompletedDate { get; set; }

        /// <summary>
        /// Nullable for the same reason as CompletedDate: a notification not dismissed has no
        /// dismissal date.
        /// </summary>
        [JsonProperty("dismissedDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? DismissedDate { get; set; }
    }

    public class WorkYouCareAboutNotification : Notification
    {
        [JsonProperty("supportText")]
        public string SupportText { get; set; }
    }

    public class WorkflowNotification : Notification
    {
        /// <summary>
        /// Holds both the stage instance ID and the workflow instance ID, plus the instance name
        /// for display.
        /// </summary>
        [JsonProperty("workflowStageInstanceId")]
        public long WorkflowStageInstanceId { get; set; }

        [JsonProperty("workflowInstanceId")]
        public long WorkflowInstanceId { get; set; }

        [JsonProperty("workflowInstanceName")]
        public string WorkflowInstanceName { get; set; }
    }

    public class DocumentRequestNotification : Notification
    {
        /// <summary>
        /// A string ID, while every other ID in this file is a long.
        /// </summary>
        [JsonProperty("documentRequestId")]
        public string DocumentRequestId { get; set; }

        [JsonProperty("senderDisplayName")]
        public string SenderDisplayName { get; set; }

        [JsonProperty("formFillCount")]
        public int FormFillCount { get; set; }

        [JsonProperty("fileUploadCount")]
        public int FileUploadCount { get; set; }
    }

    /// <summary>
    /// A sibling of DocumentRequestNotification, so its SenderDisplayName is declared again rather
    /// than shared.
    /// </summary>
    public class ESignatureNotification : Notification
    {
        [JsonProperty("senderDisplayName")]
        public string SenderDisplayName { get; set; }

        /// <summary>
        /// A raw int, not an enum, so its values are not named in this code.
        /// </summary>
        [JsonProperty("externalType")]
        public int ExternalType { get; set; }

        [JsonProperty("transactionId")]
        public long TransactionId { get; set; }
    }

    /// <summary>
    /// Wraps a bare int so it serializes as an object with a count key.
    /// </summary>
    public class NotificationCount
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
