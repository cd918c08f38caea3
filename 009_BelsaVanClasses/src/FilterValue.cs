/*
 * Describes one filter criterion and chooses its concrete subclass while JSON is read. The
 * attached converter looks only at the numeric type field and returns an empty instance of the
 * matching class; Create sets none of its properties. Date-based types get a time option,
 * profile-item filters get an item ID and a time option, and creator filters get a display name.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    /// <summary>
    /// The converter class is private and nested, so this attribute is the only way it is applied;
    /// every read of a FilterValue, including a FilterItem's criterion, goes through it.
    /// </summary>
    [JsonConverter(typeof(FilterValueConverter))]
    public class FilterValue
    {
        [JsonProperty("type")]
        public FilterTypeEnum Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("comparator")]
        public FilterComparatorEnum Comparator { get; set; }

        private class FilterValueConverter : JsonCreationConverter<FilterValue>
        {
            protected override FilterValue Create(Type objectType, JObject jObject)
            {
                // The type is read as an integer and cast to the enum, so a number with no
                // matching member still reaches the switch and falls to the default branch.
                var type = (FilterTypeEnum)jObject.Value<int>("type");
                switch (type)
                {
                    case FilterTypeEnum.ProfileItem:
                        return new ProfileItemFilterValue();
                    // Three date-based types share DateFilterValue, which adds the timeOption
                    // field.
                    case FilterTypeEnum.DateCreated:
                    case FilterTypeEnum.DeletedOn:
                    case FilterTypeEnum.DateModified:
                        return new DateFilterValue();
                    case FilterTypeEnum.CreatedByUserID:
                        return new CreatedByUserIDFilterValue();

                    // Any other type yields the base class, which has no property for timeOption,
                    // displayName or profileItemID.
                    default:
                        return new FilterValue();
                }
            }
        }
    }

    public class DateFilterValue : FilterValue
    {
        [JsonProperty("timeOption")]
        public TimeEnum TimeOption { get; set; }
    }

    public class CreatedByUserIDFilterValue : FilterValue
    {
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
    }


    /// <summary>
    /// Declares its own TimeOption rather than sharing DateFilterValue's, since the two classes
    /// share only the base.
    /// </summary>
    public class ProfileItemFilterValue : FilterValue
    {
        [JsonProperty("profileItemID")]
        public int ProfileItemID { get; set; }

        [JsonProperty("timeOption")]
        public TimeEnum TimeOption { get; set; }
    }
}
