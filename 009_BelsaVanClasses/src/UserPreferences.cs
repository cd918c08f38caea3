/*
 * Per-user preference set: active email setting, check-out and append behaviour, default
 * collection, time zone, store area use and which fields a search selects by default.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    /// <summary>
    /// A class-level converter takes over reading and writing this type in Json.NET, so the
    /// JsonProperty names below apply only as far as that converter honours them.
    /// </summary>
    [JsonConverter(typeof(JsonPortfolioToCollectionConverter))]
    public class UserPreferences
    {
        [JsonProperty("activeEmailSettingID")]
        public int? ActiveEmailSettingID { get; set; }

        /// <summary>
        /// Nullable, so an unset preference stays distinct from an explicit false.
        /// </summary>
        [JsonProperty("checkOutOnDoubleClick")]
        public bool? CheckOutOnDoubleClick { get; set; }

        [JsonProperty("alwaysConfirmAppend")]
        public bool AlwaysConfirmAppend { get; set; }

        [JsonProperty("deleteAppendedNode")]
        public bool DeleteAppendedNode { get; set; }

        [JsonProperty("defaultCollectionID")]
        public long? DefaultCollectionID { get; set; }

        /// <summary>
        /// Obsolete beside DefaultCollectionID yet still mapped to its own JSON key, so payloads
        /// may carry either.
        /// </summary>
        [JsonProperty("defaultPortfolioID")]
        [Obsolete]
        public long? DefaultPortfolioID { get; set; }

        [JsonProperty("timeZoneId")]
        public string TimeZoneId { get; set; }

        [JsonProperty("useStoreArea")]
        public bool UseStoreArea { get; set; }

        /// <summary>
        /// Each flag independently marks one search field as selected by default; all start false.
        /// </summary>
        [JsonProperty("searchDefaultByName")]
        public bool SearchDefaultByName { get; set; }

        [JsonProperty("searchDefaultByProfileValue")]
        public bool SearchDefaultByProfileValue { get; set; }

        [JsonProperty("searchDefaultByCreatedByName")]
        public bool SearchDefaultByCreatedByName { get; set; }

        [JsonProperty("searchDefaultByComment")]
        public bool SearchDefaultByComment { get; set; }

        [JsonProperty("searchDefaultByFullText")]
        public bool SearchDefaultByFullText { get; set; }

        [JsonProperty("searchDefaultByPath")]
        public bool SearchDefaultByPath { get; set; }

        [JsonProperty("searchDefaultUseContainsWordsIn")]
        public bool SearchDefaultUseContainsWordsIn { get; set; }

        [JsonProperty("skipSSOFullUserPrompt")]
        public bool SkipSSOFullUserPrompt { get; set; }
    }
}
