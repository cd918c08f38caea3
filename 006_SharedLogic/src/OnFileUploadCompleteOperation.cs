/*
 * Serializes an "onFileUploadCompleteOperation" message that carries a node ID under the JSON key
 * "nodeId".
 */
using Newtonsoft.Json;

public class OnFileUploadCompleteOperation : WebClientOperation
{
    public OnFileUploadCompleteOperation() : base("onFileUploadCompleteOperation")
    {
    }

    [JsonProperty("nodeId")]
    public string NodeId { get; set; }
}
