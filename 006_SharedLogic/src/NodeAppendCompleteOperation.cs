/*
 * Reports the result of an append or prepend as an "onNodeAppendComplete" message. It carries the
 * identifier, the destination node, a flag for deleting the appended node and an error message.
 */
using Newtonsoft.Json;
using BelsaVan.Classes;

public class NodeAppendCompleteOperation : WebClientOperation
{
    public NodeAppendCompleteOperation() : base("onNodeAppendComplete")
    {
    }

    [JsonProperty("identifier")]
    public string Identifier { get; set; }

    [JsonProperty("destinationNode")]
    public Node DestinationNode { get; set; }

    [JsonProperty("isPrependOperation")]
    public bool IsPrependOperation { get; set; }

    [JsonProperty("deleteAppendedNode")]
    public bool DeleteAppendedNode { get; set; }


    [JsonProperty("errorMessage")]
    public string ErrorMessage { get; set; }
}
