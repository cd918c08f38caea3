using Newtonsoft.Json;
using BelsaVan.Enums;


namespace BelsaVan.Classes.eSignature
{
    /// <summary>
    /// Access Links used by External Providers (Very Similar to utopia access links).
    /// </summary>
    public class ESignatureAccessLink
    {
        /// <summary>
        /// Shows which provider's signing page the Url opens.
        /// </summary>
        [JsonProperty("providerType")]
        public ESignatureProviderTypeEnum ProviderType { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
