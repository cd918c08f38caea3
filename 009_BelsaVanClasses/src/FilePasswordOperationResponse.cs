/*
 * Reply to a FilePasswordOperation: a FilePasswordOperationResultEnum result plus error text.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class FilePasswordOperationResponse
    {
        [JsonProperty("result")]
        public FilePasswordOperationResultEnum Result { get; set; }
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
