/*
 * Shared query pieces: CriteriaBase carries optional skip and take paging counts, Filter carries
 * an ordering direction and its position, and Filter<T> adds a typed value.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public abstract class CriteriaBase
    {
        [JsonProperty("skip")]
        public int? Skip { get; set; }
        [JsonProperty("take")]
        public int? Take { get; set; }
    }
    public abstract class Filter
    {
        [JsonProperty("order")]
        public OrderingEnum Order { get; set; }
        [JsonProperty("orderPosition")]
        public short OrderPosition { get; set; }
    }

    public class Filter<T> : Filter
    {
        [JsonProperty("value")]
        public T Value { get; set; }
    }
}
