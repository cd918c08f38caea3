/*
 * Wraps a payload of any type with a caller-chosen identifier, so that items sent in a batch can
 * be matched to their results one by one. The response type copies both fields from a submitted
 * item and can add an error. The Newtonsoft attributes fix the camel-case JSON names.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class BatchItem<T>
    {
        public BatchItem()
        {
            
        }

        public BatchItem(T batchObj, string ident)
        {
            BatchObject = batchObj;
            ClientIdentifier = ident;
        }

        [JsonProperty("batchObject")]
        public T BatchObject { get; set; }

        [JsonProperty("clientIdentifier")]
        public string ClientIdentifier { get; set; }
    }

    public class BatchItemResponse<T> : BatchItem<T>
    {
        public BatchItemResponse()
        {
            
        }

        /// <summary>
        /// The response gets the same payload reference and the same identifier as the request, so
        /// the two match by ClientIdentifier. Error stays null.
        /// </summary>
        public BatchItemResponse(BatchItem<T> baseItem)
        {
            BatchObject = baseItem.BatchObject;
            ClientIdentifier = baseItem.ClientIdentifier;
        }

        public BatchItemResponse(BatchItem<T> baseItem, UtopiaError utopiaError)
        {
            BatchObject = baseItem.BatchObject;
            ClientIdentifier = baseItem.ClientIdentifier;
            Error = utopiaError;
        }

        [JsonProperty("operationError")]
        public UtopiaError Error { get; set; }
    }
}
