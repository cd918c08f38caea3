/*
 * Three unrelated Json.NET data shapes: a reporting URL response, a user's acceptance record and
 * an account-scoped retention change reason.
 */
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class GetReportingUrlResponse
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class ReportingAcceptedUser
    {
        [JsonProperty("userId")]
        public long UserId { get; set; }
        /// <summary>
        /// It has no JsonProperty attribute, so its JSON name follows the serializer's naming
        /// rules.
        /// </summary>
        public System.DateTime DateAccepted { get; set; }
    }

    public class RetentionChangeReason
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
