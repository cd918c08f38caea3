/*
 * One login window of a security policy: the allowed weekdays plus start and end minute values,
 * with policy and account IDs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class SecurityPolicyLoginTime
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("securityPolicyID")]
        public int SecurityPolicyID { get; set; }
        
        [JsonProperty("daysOfWeekAllowed")]
        public List<DaysOfWeekEnum> DaysOfWeekAllowed { get; set; }
        
        /// <summary>
        /// These are plain ints; nothing here checks their range or that start comes before end.
        /// </summary>
        [JsonProperty("startTimeMinutes")]
        public int StartTimeMinutes { get; set; }
        
        [JsonProperty("endTimeMinutes")]
        public int EndTimeMinutes { get; set; }
        
        [JsonProperty("accountID")]
        public int AccountID { get; set; }
    }
}
