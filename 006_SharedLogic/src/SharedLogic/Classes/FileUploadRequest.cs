/*
 * JSON body tying a node to a pending file and an upload identifier.
 */
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class FileUploadRequest
	{
		[JsonProperty("node")]
		public NodeModel Node { get; set; }

		[JsonProperty("pendingFileId")]
		public string PendingFileId { get; set; }

		[JsonProperty("fileUploadIdentifier")]
		public string FileUploadIdentifier { get; set; }
	}
}
