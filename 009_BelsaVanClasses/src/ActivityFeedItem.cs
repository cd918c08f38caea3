/*
 * Three-level hierarchy for activity feed entries: the base holds system type, name and date,
 * ActivityNodeItem adds the node involved, and UpcomingActivityItem adds a trigger action and a
 * failure flag.
 */
using System;
using Newtonsoft.Json;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    public class ActivityFeedItem
    {
        [JsonProperty(PropertyName = "systemType")]
        public SystemTypeEnum SystemType { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// DateUtcConverter handles reading and writing this date in place of Json.NET's default
        /// date handling.
        /// </summary>
        [JsonProperty(PropertyName = "date")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime Date { get; set; }
    }



    public class ActivityNodeItem : ActivityFeedItem
    {
        [JsonProperty(PropertyName = "node")]
        public Node Node { get; set; }
    }



    public class UpcomingActivityItem : ActivityNodeItem
    {
        [JsonProperty(PropertyName = "failed")]
        public bool Failed { get; set; }
        [JsonProperty(PropertyName = "action")]
        public TriggerActionEnum Action { get; set; }
    }
}
