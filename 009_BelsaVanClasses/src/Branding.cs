/*
 * Data shapes for branding settings read from JSON: colors, images, link targets and a CSS file.
 * There is also an account-scoped variant and a wrapper that carries only an endpoint key. Each
 * property maps to a camel-case JSON key through a Newtonsoft attribute. Renaming a C# property
 * leaves the wire format unchanged, but editing an attribute string changes it.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class Branding
    {
        [JsonProperty("chatNowUrl")]
        public string ChatNowUrl { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("cname")]
        public string Cname { get; set; }

        [JsonProperty("completeUserGuideUrl")]
        public string CompleteUserGuideUrl { get; set; }

        [JsonProperty("cssFile")]
        public string CssFile { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("isWhiteLabel")]
        public bool IsWhiteLabel { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("loginImage")]
        public string LoginImage { get; set; }

        [JsonProperty("primaryAdvertisingImageUrl")]
        public string PrimaryAdvertisingImageUrl { get; set; }

        [JsonProperty("primaryAdvertisingImageOnClickUrl")]
        public string PrimaryAdvertisingImageOnClickUrl { get; set; }

        /// <summary>
        /// This is an int rather than a bool, so the JSON value is expected to be a number.
        /// </summary>
        [JsonProperty("grayscale")]
        public int Grayscale { get; set; }

        [JsonProperty("helpUrl")]
        public string HelpUrl { get; set; }

        [JsonProperty("quickStartGuideUrl")]
        public string QuickStartGuideUrl { get; set; }

        [JsonProperty("secondaryAdvertisingImageUrl")]
        public string SecondaryAdvertisingImageUrl { get; set; }

        [JsonProperty("secondaryAdvertisingImageOnClickUrl")]
        public string SecondaryAdvertisingImageOnClickUrl { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Inherits every branding field and adds the account it belongs to, so a single JSON object
    /// carries both.
    /// </summary>
    public class AccountBranding : Branding
    {
        [JsonProperty("accountId")]
        public int AccountId { get; set; }

        [JsonProperty("accountIdentifier")]
        public string AccountIdentifier { get; set; }
    }

    /// <summary>
    /// A single-field wrapper, so the key travels as a JSON object rather than as a bare string.
    /// </summary>
    public class BrandingEndpointKey
    {
        [JsonProperty("endpointKey")]
        public string EndpointKey { get; set; }
    }
}
