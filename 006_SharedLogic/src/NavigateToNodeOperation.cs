/*
 * Serializes a "navigateToNode" message that names one node by nodeID.
 */
using Newtonsoft.Json;

public class NavigateToNodeOperation : WebClientOperation
{
    public NavigateToNodeOperation() : base("navigateToNode")
    {
    }

    [JsonProperty("nodeID")]
    public string NodeID { get; set; }
}
