/*
 * Response shape holding one shortened URL under the JSON key shortUrl.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class UrlShortenerResponse
    {
        [JsonProperty("shortUrl")]
        public string ShortUrl { get; set; }
    }
}
