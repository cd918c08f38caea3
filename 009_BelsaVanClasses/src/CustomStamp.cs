/*
 * Holds two unrelated JSON shapes. CustomAnnotation carries one opaque data string.
 * CustomStampData describes a stamp by title, subtitle, id, font, two colors and four text styles.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class CustomAnnotation
    {
        [JsonProperty("data")]
        public string Data { get; set; }
    }

    public class CustomStampData
    {
        /// <summary>
        /// The style flags are nullable, so a key missing from the JSON stays null instead of
        /// becoming false; readers can then tell an unset style from one that is switched off.
        /// </summary>
        [JsonProperty("bold")]
        public bool? Bold { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("font")]
        public string Font { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("italic")]
        public bool? Italic { get; set; }

        [JsonProperty("strikeout")]
        public bool? Strikeout { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("textColor")]
        public string TextColor { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("underline")]
        public bool? Underline { get; set; }
    }
}
