/*
 * Reports eSignature usage against limits for plain, KBA and OTP signatures, where a null total
 * means no limit; the three unlimited flags are computed, not stored.
 */
using Newtonsoft.Json;


namespace BelsaVan.Classes.eSignature
{
    public class ESignatureUsageData
    {
        [JsonProperty("used")]
        public long Used { get; set; }

        [JsonProperty("total")]
        public long? Total { get; set; }

        [JsonProperty("usedKBA")]
        public long UsedKBA { get; set; }

        [JsonProperty("totalKBA")]
        public long? TotalKBA { get; set; }

        [JsonProperty("hasKBA")]
        public bool HasKBA {  get; set; }

        [JsonProperty("usedOTP")]
        public long UsedOTP { get; set; }

        [JsonProperty("totalOTP")]
        public long? TotalOTP { get; set; }

        [JsonProperty("hasOTP")]
        public bool HasOTP { get; set; }

        [JsonProperty("hasUnlimitedSignatures")]
        public bool HasUnlimitedSignatures => !Total.HasValue;

        /// <summary>
        /// Unlimited only when the feature is present: HasKBA false with TotalKBA null gives false,
        /// not unlimited, while plain signatures need no such flag.
        /// </summary>
        [JsonProperty("hasUnlimitedKBA")]
        public bool HasUnlimitedKBA => HasKBA && !TotalKBA.HasValue;

        [JsonProperty("hasUnlimitedOTP")]
        public bool HasUnlimitedOTP => HasOTP && !TotalOTP.HasValue;
    }
}
