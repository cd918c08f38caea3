/*
 * Security settings for a user: old and new password for a change, whether MFA is required with
 * its type and day count, and a mobile number kept apart from its country code.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class UserSecuritySettings
    {
        [JsonProperty("oldPassword")]
        public string OldPassword { get; set; }

        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }

        [JsonProperty("mfaIsRequired")]
        public bool MfaIsRequired { get; set; }

        [JsonProperty("mfaType")]
        public MfaTypeEnum? MfaType { get; set; }

        [JsonProperty("mfaRequiredDays")]
        public int? MfaRequiredDays { get; set; }

        [JsonProperty("mobilePhoneNumber")]
        public string MobilePhoneNumber { get; set; }

        [JsonProperty("mobilePhoneCountryCode")]
        public string MobilePhoneCountryCode { get; set; }
    }
}
