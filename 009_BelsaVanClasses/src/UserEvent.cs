/*
 * Holds only a string ID; with no JsonProperty attribute, the serializer's default naming applies.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class UserEvent
    {
        public string Id { get; set; }
    }
}
