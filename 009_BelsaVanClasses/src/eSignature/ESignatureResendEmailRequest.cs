/*
 * Wraps the numeric id of the eSignature transaction to resend, as transactionId.
 */
using Newtonsoft.Json;


namespace BelsaVan.Classes.eSignature
{
    public class ESignatureResendEmailRequest
    {
        [JsonProperty("transactionId")]
        public long TransactionId { get; set; }
    }
}
