/*
 * Holds eSignature transaction search filters on top of CriteriaBase, along with the immutable
 * result of a cancel request and the nullable date range the last-updated filter uses. The cancel
 * result can only be built through FromSuccess or FromError, which fix Success to true or false.
 * Its IsTransactionCancelled flag is computed from the new status rather than stored.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;


namespace BelsaVan.Classes.eSignature
{
    public class ESignatureTransactionCriteria : CriteriaBase
    {
        [JsonProperty("lastUpdated")]
        public Filter<DateRange> LastUpdated { get; set; }

        /// <summary>
        /// Submitter's Role Name (Similar to Search 'CreatedByUsername')
        /// </summary>
        [JsonProperty("submitter")]
        public Filter<string> Submitter { get; set; }

        [JsonProperty("description")]
        public Filter<string> Description { get; set; }

        [JsonProperty("status")]
        public Filter<ESignatureTransactionStatusEnum[]> Status { get; set; }
    }

    public class ESignatureCancelTransactionResult
    {
        /// <summary>
        /// Derived, not set: true only when NewTransactionStatus is Canceled, so
        /// FromError(Canceled, ...) still reports cancelled while Success is false.
        /// </summary>
        [JsonProperty("isTransactionCancelled")]
        public bool IsTransactionCancelled => NewTransactionStatus == ESignatureTransactionStatusEnum.Canceled;

        [JsonProperty("success")]
        public bool Success { get; }

        [JsonProperty("message")]
        public string Message { get; }

        [JsonProperty("newTransactionStatus")]
        public ESignatureTransactionStatusEnum NewTransactionStatus { get; }

        /// <summary>
        /// Private so callers must choose FromSuccess or FromError; every property is get-only and
        /// set once here.
        /// </summary>
        private ESignatureCancelTransactionResult(bool success, ESignatureTransactionStatusEnum newTransactionStatus, string message)
        {
            Success = success;
            NewTransactionStatus = newTransactionStatus;
            Message = message;
        }

        public static ESignatureCancelTransactionResult FromSuccess(ESignatureTransactionStatusEnum newTransactionStatus, string message)
        {
            return new ESignatureCancelTransactionResult(true, newTransactionStatus, message);
        }

        public static ESignatureCancelTransactionResult FromError(ESignatureTransactionStatusEnum newTransactionStatus, string message)
        {
            return new ESignatureCancelTransactionResult(false, newTransactionStatus, message);
        }
    }

    public class DateRange
    {
        /// <summary>
        /// Either end may be null; both pass through DateUtcConverter.
        /// </summary>
        [JsonProperty("startDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? StartDate { get; set; }

        [JsonProperty("endDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? EndDate { get; set; }
    }
}
