/*
 * Wraps a FilterItem, serialized under the key filterItem, in a "performSearch" message.
 */
using Newtonsoft.Json;
using BelsaVan.Classes;

public class PerformSearchOperation : WebClientOperation
{
    public PerformSearchOperation() : base("performSearch")
    {
    }

    [JsonProperty("filterItem")]
    public FilterItem FilterItem { get; set; }
}
