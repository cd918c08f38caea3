/*
 * Response shape carrying one shortened link under the JSON key shortLink.
 */
namespace BelsaVan.Classes
{
    public class FirebaseUrlShortenerResponse
    {
        [Newtonsoft.Json.JsonProperty("shortLink")]
        public string ShortLink { get; set; }
    }
}
