/*
 * Sends a NodeProfile under the key nodeProfile in a message named "setStoreAreaProfile".
 */
using Newtonsoft.Json;
using BelsaVan.Classes;

public class SetStoreAreaProfileOperation : WebClientOperation
{
    public SetStoreAreaProfileOperation() : base("setStoreAreaProfile")
    {
    }

    [JsonProperty("nodeProfile")]
    public NodeProfile NodeProfile { get; set; }
}
