/*
 * One start and end position pair with its own id, as listed in
 * ProfileItemHiddenCharacterConfiguration.CharacterRanges; the attributes fix the JSON keys.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class ProfileItemHiddenCharacterRange
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("startingPosition")]
        public int StartingPosition { get; set; }
        [JsonProperty("endingPosition")]
        public int EndingPosition { get; set; }
    }
}
