/*
 * Base trigger model shared by time and event triggers: IDs, action type, applied date, info
 * entries, the node acted on, lock and protection flags, inheritance source and account.
 * Deserializing into Trigger runs through the nested converter, which reads triggerType first and
 * returns a TimeTrigger, EventTrigger or plain Trigger instance for that JSON object. The obsolete
 * ProtectionLevel property has no storage of its own; it is computed from and written into
 * ProtectFromEdit and ProtectFromDelete.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    [JsonConverter(typeof(TriggerConverter))]
    public class Trigger
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("triggerType")]
        public TriggerTypeEnum TriggerType { get; set; }

        [JsonProperty("actionType")]
        public TriggerActionEnum ActionType { get; set; }

        [JsonProperty("dateApplied")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime DateApplied { get; set; }

        [JsonProperty("triggerInfoes")]
        public List<TriggerInfo> TriggerInfoes { get; set; }

        [JsonProperty("triggerActionNode")]
        public Node TriggerActionNode { get; set; }

        [JsonProperty("isLocked")]
        public bool IsLocked { get; set; }

        /// <summary>
        /// Legacy single-value view of the protection flags; because it has no backing field, a
        /// payload carrying both protectionLevel and the protectFrom keys writes the same two
        /// booleans twice, and whichever assignment runs last decides them.
        /// </summary>
        [JsonProperty("protectionLevel")]
        [Obsolete]
        public ProtectionLevelEnum? ProtectionLevel
        {
            get
            {
                // Edit is checked first, so with both flags true the result is Edit, with only
                // ProtectFromDelete it is Delete, and the getter never yields null.
                if (ProtectFromEdit)
                {
                    return ProtectionLevelEnum.Edit;
                }

                if (ProtectFromDelete)
                {
                    return ProtectionLevelEnum.Delete;
                }

                return ProtectionLevelEnum.None;
            }
            set
            {
                // Null and None change nothing, so assigning None never clears flags already set;
                // Edit sets both flags and Delete sets one, so each value reads back unchanged
                // through the getter.
                if (value.HasValue)
                {
                    if (value == ProtectionLevelEnum.Edit)
                    {
                        ProtectFromEdit = ProtectFromDelete = true;
                    }

                    if (value == ProtectionLevelEnum.Delete)
                    {
                        ProtectFromDelete = true;
                    }
                }
            }
        }

        [JsonProperty("protectFromMove")]
        public bool ProtectFromMove { get; set; }

        [JsonProperty("protectFromEdit")]
        public bool ProtectFromEdit { get; set; }

        [JsonProperty("protectFromDelete")]
        public bool ProtectFromDelete { get; set; }
        
        [JsonProperty("protectFromShare")]
        public bool ProtectFromShare { get; set; }

        [JsonProperty("inheritedFromNodeId")]
        public long? InheritedFromNodeId { get; set; }

        [JsonProperty("changeReasonID")]
        public int? ChangeReasonID { get; set; }

        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        private class TriggerConverter : JsonCreationConverter<Trigger>
        {
            protected override Trigger Create(Type objectType, JObject jObject)
            {
                // We can't actually discern what kind of Trigger this is; every one of them
                // should have a TriggerType, though.
                TriggerTypeEnum triggerTypeEnum = (TriggerTypeEnum)jObject.Value<int>("triggerType");

                // The integer is cast without a range check, so any value matching neither Time
                // nor Event falls through to the plain Trigger returned below.
                switch (triggerTypeEnum)
                {
                    case TriggerTypeEnum.Time:
                        return new TimeTrigger();
                    case TriggerTypeEnum.Event:
                        return new EventTrigger();
                }

                return new Trigger();
            }
        }
    }
}
