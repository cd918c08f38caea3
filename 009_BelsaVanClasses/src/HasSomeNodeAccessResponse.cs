/*
 * Carries one JSON flag saying whether the user has some access to a node.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class HasSomeNodeAccessResponse
    {
        [JsonProperty("hasSomeNodeAccess")]
        public bool HasSomeNodeAccess { get; set; }
    }
}
