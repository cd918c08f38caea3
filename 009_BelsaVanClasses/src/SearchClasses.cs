/*
 * Json.NET data shapes for node search: responses listing SearchNode hits, polymorphic search
 * requests, an export item and a validation payload. A SearchRequest is read through a nested
 * converter that inspects the searchType value and creates one of three subclasses. Each subclass
 * carries its own positioning field: a Start offset, a SearchAfter list, or smart-search node ids
 * with an Index. The response subclasses add ServerIndex or SearchAfter in the same way.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace BelsaVan.Classes
{
    #region response objects

    public class UserSearch
    {
        [JsonProperty("id")]
        public long ID { get; set; }

        [JsonProperty("searchedOn")]
        [JsonConverter(typeof(DateUtcConverter))]
        public DateTime SearchedOn { get; set; }

        [JsonProperty("filterItem")]
        public FilterItem FilterItem { get; set; }

        [JsonProperty("saved")]
        public bool Saved { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("smartSearchNodeID")]
        public string SmartSearchNodeID { get; set; }
    }

    public class SearchNode
    {
        [JsonProperty("ancestry")]
        public List<Node> Ancestry { get; set; }
        [JsonProperty("path")]
        public string Path { get; set; }
        [JsonProperty("node")]
        public Node Node { get; set; }
    }

    public class SearchResponse
    {
        [JsonProperty("results")]
        public List<SearchNode> Results { get; set; }
    }

    public class SmartSearchResponse : SearchResponse
    {
        [JsonProperty("serverIndex")]
        public int ServerIndex { get; set; }
    }

    public class DefaultSearchAfterResponse : SearchResponse
    {
        /// <summary>
        /// IList&lt;object&gt; leaves element types open: Json.NET reads scalars as primitive
        /// values and nested objects or arrays as JObject or JArray.
        /// </summary>
        [JsonProperty("searchAfter")]
        public IList<object> SearchAfter { get; set; }
    }

    #endregion response objects

    #region search request

    /// <summary>
    /// Attaching the converter to the base type lets Json.NET build the concrete subclass whenever
    /// the target type is SearchRequest.
    /// </summary>
    [JsonConverter(typeof(SearchRequest.SearchRequestConverter))]
    public class SearchRequest
    {
        [JsonProperty("searchType")]
        public SearchType SearchType { get; set; }

        [JsonProperty("filterItem")]
        public FilterItem FilterItem { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("newSearch")]
        public bool NewSearch { get; set; }
        [JsonProperty("includeAncestryNodes")]
        public bool IncludeAncestryNodes { get; set; }

        /// <summary>
        /// Json.NET only sets keys that are present in the JSON, so an absent orderBy keeps
        /// DefaultDescending.
        /// </summary>
        [JsonProperty("orderBy")]
        public OrderEnum OrderBy { get; set; } = OrderEnum.DefaultDescending;

        /// <summary>
        /// Private and nested, so it is reached only through the attribute on SearchRequest. Create
        /// only chooses and constructs the instance and sets no properties itself.
        /// </summary>
        private class SearchRequestConverter : JsonCreationConverter<SearchRequest>
        {
            protected override SearchRequest Create(Type objectType, JObject jObject)
            {
                // Reads searchType as an int, so the JSON is expected to carry the enum as a
                // number. Value<int> on a missing key gives 0, which is then cast like any other
                // number.
                var searchType = (SearchType)jObject.Value<int>("searchType");
                switch (searchType)
                {
                    case SearchType.SmartSearch:
                        return new SmartSearchRequest();
                    case SearchType.DefaultSearchAfter:
                        return new DefaultSearchAfterRequest();
                    // Any searchType other than SmartSearch and DefaultSearchAfter, including
                    // numbers with no enum member, yields a DefaultSearchRequest with a Start
                    // offset.
                    default:
                        return new DefaultSearchRequest();
                }
            }
        }
    }

    public class DefaultSearchAfterRequest : SearchRequest
    {
        [JsonProperty("searchAfter")]
        public IList<object> SearchAfter { get; set; }
    }

    public class DefaultSearchRequest : SearchRequest
    {
        [JsonProperty("start")]
        public int Start { get; set; }
    }

    public class SmartSearchRequest : SearchRequest
    {
        [JsonProperty("searchNodeIDs")]
        public List<string> SearchNodeIDs { get; set; }

        [JsonProperty("index")]
        public int Index { get; set; }
        
        [JsonProperty("resultsNameFilter")]
        public string ResultsNameFilter { get; set; }
    }

    public class CountResponse
    {
        [JsonProperty("count")]
        public int Count { get; set; }
    }

    #endregion search request

    #region Export

    public class SearchExportItem
    {
        [JsonProperty("node")]
        public Node Node { get; set; }

        [JsonProperty("nodeProfile")]
        public NodeProfile NodeProfile { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }

    #endregion Export

    #region Validation

    /// <summary>
    /// Pairs an account id with a RequireeName string; the class performs no checks of its own.
    /// </summary>
    public class SecondaryEmailRequired
    {
        [JsonProperty("accountID")]
        public int AccountID { get; set; }

        [JsonProperty("requireeName")]
        public string RequireeName { get; set; }
    }

    #endregion Validation
}
