using Newtonsoft.Json;
using BelsaVan.Enums;


namespace BelsaVan.Classes
{
    /// <summary>
    /// Used primarily to replicate watermark API requests/Options.
    /// </summary>
    public class WatermarkRequest : WatermarkOptions
    {
        /// <summary>
        /// Serialized as "nodeID" alongside the inherited watermark options, so the request
        /// round-trips in the same JSON shape as the API call.
        /// </summary>
        [JsonProperty("nodeID")]
        public string NodeID { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
