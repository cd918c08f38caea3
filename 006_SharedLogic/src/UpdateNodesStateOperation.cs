/*
 * Carries a collection of NodeModel entries, serialized as the nodes array, in an
 * "updateNodesState" message.
 */
using Newtonsoft.Json;
using SharedLogic.Classes;
using System.Collections.Generic;

public class UpdateNodesStateOperation : WebClientOperation
{
    public UpdateNodesStateOperation() : base("updateNodesState")
    {
    }

    [JsonProperty("nodes")]
    public IEnumerable<NodeModel> Nodes { get; set; }
}
