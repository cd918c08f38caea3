/*
 * Base of the web client messages: each subclass passes its name, which is serialized as
 * operationName beside the subclass's own properties.
 */
using Newtonsoft.Json;

public class WebClientOperation
{
    public WebClientOperation(string operationName)
    {
        OperationName = operationName;
    }
    
    [JsonProperty("operationName")]
    public string OperationName { get; private set; }
}
