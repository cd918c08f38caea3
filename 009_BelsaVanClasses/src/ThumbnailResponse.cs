/*
 * Thumbnail reply: a password flag and the content as base64 text, decodable with
 * Convert.FromBase64String.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ThumbnailResponse
    {
        [JsonProperty("hasPassword")]
        public bool HasPassword { get; set; }
        
        [JsonProperty("base64Content")]
        public string Base64Content { get; set; }
    }
}
