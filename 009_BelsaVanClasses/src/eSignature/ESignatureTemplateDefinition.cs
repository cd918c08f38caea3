using Newtonsoft.Json;
using BelsaVan.Enums;


namespace BelsaVan.Classes.eSignature
{
    /// <summary>
    /// Used for both sending when creating a new transaction and viewing an existing transaction.
    /// </summary>
    public class ESignatureTemplateDefinition
    {
        /// <summary>
        /// Doubles as the request and response shape for templates.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A display name only, unlike the role name and user ID pair on the transaction submitter.
        /// </summary>
        [JsonProperty("submitterName")]
        public string SubmitterName { get; set; }

        /// <summary>
        /// Only present when retrieving a list of eSignature templates, used for quick filtering templates by transaction status.
        /// Not used to update anything.
        /// </summary>
        [JsonProperty("status")]
        public ESignatureTransactionStatusEnum Status { get; set; }
    }
}
