/*
 * Json.NET-mapped settings that pair a HideSpecifiedCharacters flag with two optional counts,
 * FromBeginning and FromEnd, and a list of ProfileItemHiddenCharacterRange entries.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BelsaVan.Classes
{
    public class ProfileItemHiddenCharacterConfiguration
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("hideSpecifiedCharacters")]
        public bool HideSpecifiedCharacters { get; set; }
        /// <summary>
        /// Nullable, so a JSON null or an absent key leaves it null rather than zero.
        /// </summary>
        [JsonProperty("fromBeginning")]
        public int? FromBeginning { get; set; }
        [JsonProperty("fromEnd")]
        public int? FromEnd { get; set; }
        [JsonProperty("characterRanges")]
        public List<ProfileItemHiddenCharacterRange> CharacterRanges { get; set; }
    }
}
