/*
 * Describes an "addPendingFiles" message whose properties Newtonsoft.Json writes under the JSON
 * names in the attributes, next to the operation name that the base constructor sets.
 */
using Newtonsoft.Json;
using SharedLogic.Classes;
using System.Collections.Generic;

public class AddPendingFilesOperation : WebClientOperation
{
    public AddPendingFilesOperation() : base("addPendingFiles")
    {
    }

    [JsonProperty("identifier")]
    public string Identifier { get; set; }
    
    [JsonProperty("fileItems")]
    public IEnumerable<FileItem> FileItems { get; set; }

    [JsonProperty("isLocalFileUploadAvailable")]
    public bool IsLocalFileUploadAvailable { get; set; }

    [JsonProperty("triggedByOnAppLoaded")]
    public bool TriggedByOnAppLoaded { get; set; }
}
