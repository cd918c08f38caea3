/*
 * Carries an eSignature provider type and a description, under the JSON names providerType and
 * description.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;


namespace BelsaVan.Classes.eSignature
{
    public class ESignatureInitializationData
    {
        [JsonProperty("providerType")]
        public ESignatureProviderTypeEnum ProviderType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
