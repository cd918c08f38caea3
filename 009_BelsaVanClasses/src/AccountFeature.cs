/*
 * Json.NET model tying one feature type and optional numeric value to an account, which is named
 * both by int id and by Guid identifier.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AccountFeature
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("utopiaAccountId")]
        public int UtopiaAccountId { get; set; }

        [JsonProperty("utopiaAccountIdentifier")]
        public System.Guid UtopiaAccountIdentifier { get; set; }

        [JsonProperty("featureType")]
        public AccountFeatureEnum FeatureType { get; set; }

        /// <summary>
        /// Nullable, so a missing value stays distinct from zero.
        /// </summary>
        [JsonProperty("featureValue")]
        public long? FeatureValue { get; set; }

        /// <summary>
        /// Expression-bodied with no setter, so it always serializes as false and Json.NET cannot
        /// set it on read; referencing it raises an Obsolete compiler warning.
        /// </summary>
        [JsonProperty("isAssignable")]
        [System.Obsolete("Account features can no longer be assigned to Roles")]
        public bool IsAssignable => false;
    }
}
