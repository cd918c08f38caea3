/*
 * Models an outgoing email in a queue: the account, recipients, subject, content, attachments by
 * node id, and a remaining try count. Every constructor chains down to the parameterless one, so
 * each instance starts with DateQueued at the current UTC time, three tries remaining and empty
 * recipient and attachment lists. EmailQueueItemDetailed adds the account's Guid, attachment
 * details and storage type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class EmailQueueItem
    {
        /// <summary>
        /// Starting value that the parameterless constructor copies into TryCountRemaining.
        /// </summary>
        private const int TryCount = 3;

        public EmailQueueItem()
        {
            DateQueued = DateTime.UtcNow;
            TryCountRemaining = TryCount;

            EmailRecipients = new List<EmailRecipient>();
            FileAttachmentNodeIDs = new List<long>();
        }

        /// <summary>
        /// Shared private step: it runs this() first, so both lists exist before the public
        /// constructors add to them.
        /// </summary>
        private EmailQueueItem(int accountId, EmailEnum type, string subject, string content) :
            this()
        {

            AccountID = accountId;
            EmailType = type;
            Subject = subject;
            Content = content;
        }

        public EmailQueueItem(int accountId, EmailRecipient emailRecipient, EmailEnum type, string subject, string contents) :
            this(accountId, type, subject, contents)
        {
            EmailRecipients.Add(emailRecipient);
        }

        /// <summary>
        /// Always sets EmailEnum.Workflow. A null emailRecipients makes List.AddRange throw
        /// ArgumentNullException, while a null fileAttachmentNodeIDs leaves the attachment list
        /// empty.
        /// </summary>
        public EmailQueueItem(int accountId, string subject, string content, IEnumerable<EmailRecipient> emailRecipients, IEnumerable<long> fileAttachmentNodeIDs) :
            this(accountId, EmailEnum.Workflow, subject, content)
        {
            EmailRecipients.AddRange(emailRecipients);
            if (fileAttachmentNodeIDs != null)
            {
                FileAttachmentNodeIDs.AddRange(fileAttachmentNodeIDs);
            }
        }

        // Email Queue properties
        public long Id { get; set; }
        public int AccountID { get; set; }
        public int? EmailSettingId { get; set; }

        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime DateQueued { get; set; }

        // Mail Message properties
        public EmailEnum EmailType { get; set; }
        public string Content { get; set; }
        public int TryCountRemaining { get; set; }
        public string ErrorMessage { get; set; }
        public string Subject { get; set; }
        public List<EmailRecipient> EmailRecipients { get; set; }
        public List<long> FileAttachmentNodeIDs { get; set; }
    }

    public class EmailQueueItemDetailed : EmailQueueItem
    {
        public Guid AccountIdentifier { get; set; }
        public List<AttachmentInfo> AttachmentInfoes { get; set; }
        public PermanentFileStorageTypeEnum StorageType { get; set; }
    }
}
