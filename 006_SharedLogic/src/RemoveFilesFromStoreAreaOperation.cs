/*
 * Lists the pending FileItem entries to drop in a "removeFilesFromStoreArea" message, serialized
 * as a JSON array under pendingFilesToRemove.
 */
using Newtonsoft.Json;
using SharedLogic.Classes;
using System.Collections.Generic;

public class RemoveFilesFromStoreAreaOperation : WebClientOperation
{
    public RemoveFilesFromStoreAreaOperation() : base("removeFilesFromStoreArea")
    {
    }

    [JsonProperty("pendingFilesToRemove")]
    public IEnumerable<FileItem> PendingFilesToRemove { get; set; }
}
