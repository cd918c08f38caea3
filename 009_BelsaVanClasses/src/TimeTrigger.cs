/*
 * Trigger subtype for time-based actions, created by the Trigger converter when triggerType reads
 * as Time; it adds the delay, a computed expiration date, notification text and a recurrence flag.
 */
using Newtonsoft.Json;
using System;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class TimeTrigger : Trigger
    { 
        [JsonProperty("timeToTrigger")]
        public TimeSpan? TimeToTrigger { get; set; }

        [JsonProperty("calculatedExpirationDate")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime? CalculatedExpirationDate { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Nullable, so a missing value stays distinct from zero days.
        /// </summary>
        [JsonProperty("preActionNotificationTimeSpanInDays")]
        public int? PreActionNotificationTimeSpanInDays { get; set; }

        [JsonProperty("failed")]
        public bool Failed { get; set; }

        /// <summary>
        /// Non-nullable, unlike CalculatedExpirationDate, so it holds DateTime's default when the
        /// JSON leaves it out.
        /// </summary>
        [JsonProperty("dateAppliedToNode")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime DateAppliedToNode { get; set; }

        [JsonProperty("filterItem")]
        public FilterItem FilterItem { get; set; }

        [JsonProperty("isRecurring")]
        public bool IsRecurring { get; set; }
    }
}
