/*
 * Forms a recursive filter tree: each item may hold one criterion plus nested lists of further
 * items, joined by AND or by OR.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class FilterItem
    {
        [JsonProperty("filterCriteria")]
        public FilterValue FilterCriteria { get; set; }

        [JsonProperty("andCriteria")]
        public List<FilterItem> AndCriteria { get; set; }

        [JsonProperty("orCriteria")]
        public List<FilterItem> OrCriteria { get; set; }
    }
}
