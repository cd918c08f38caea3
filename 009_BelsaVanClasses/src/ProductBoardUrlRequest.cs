/*
 * Wraps one URL string in a single-field JSON request body.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ProductBoardUrlRequest
    {
        [JsonProperty("productBoardUrl")]
        public string ProductBoardUrl { get; set; }
    }
}
