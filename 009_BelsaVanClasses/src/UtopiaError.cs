/*
 * Error payload with a type, optional numeric ID, message, title, operation ID, stack trace and a
 * flag to hide the operation ID, plus an exception object kept out of JSON.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class UtopiaError
    {
        [JsonProperty("errorType")]
        public ExceptionTypeEnum ErrorType { get; set; }

        [JsonProperty("errorId")]
        public int? ErrorID { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("operationId")]
        public string OperationID { get; set; }

        [JsonProperty("stackTrace")]
        public string StackTrace { get; set; }

        [JsonProperty("hideOperationId")]
        public bool HideOperationId { get; set; }

        /// <summary>
        /// JsonIgnore keeps the exception out of serialized output, so it exists only on the
        /// in-process instance.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Exception OriginatingException { get; set; }

        /// <summary>
        /// Parameterless constructor lets a deserializer build an instance and then fill properties
        /// from JSON.
        /// </summary>
        public UtopiaError()
        {
        }

        /// <summary>
        /// Sets every property except OperationID, which stays null until assigned separately.
        /// </summary>
        public UtopiaError(ExceptionTypeEnum errorType, int? errorID, string errorMessage, string title = null, string stackTrace = null, bool hideOperationId = false, Exception originatingException = null)
        {
            ErrorType = errorType;
            ErrorID = errorID;
            Message = errorMessage;
            Title = title;
            StackTrace = stackTrace;
            HideOperationId = hideOperationId;
            OriginatingException = originatingException;
        }
    }
}
