/*
 * A progress message made of an identifier, a double percentage, an account, an update type and a
 * status, each mapped to a fixed JSON key. The generic subclass adds a typed Record, which is
 * serialized as a sibling key beside the inherited fields.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class ProgressNotificationUpdate
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("percentage")]
        public double Percentage { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("updateType")]
        public ProgressNotificationUpdateType UpdateType { get; set; }

        [JsonProperty("status")]
        public ProgressNotificationUpdateStatus Status { get; set; }
    }

    public class ProgressNotificationUpdate<T> : ProgressNotificationUpdate
    {
        [JsonProperty("record")]
        public T Record { get; set; }
    }
}
