/*
 * Serializes a single identifier in a message named "markAsPreviewable".
 */
using Newtonsoft.Json;

public class MarkFileAsPreviewable : WebClientOperation
{
    public MarkFileAsPreviewable() : base("markAsPreviewable")
    {
    }

    [JsonProperty("identifier")]
    public string Identifier { get; set; }
}
