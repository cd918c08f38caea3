/*
 * JSON request body for an append or prepend operation on a file. It names the destination node,
 * whether the appended node is deleted, and a comment.
 */
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class AppendRequest
	{
		[JsonProperty("appendOperationIdentifier")]
		public string AppendOperationIdentifier { get; set; }

		[JsonProperty("fileId")]
		public string FileId { get; set; }

		[JsonProperty("destinationNode")]
		public NodeModel DestinationNode { get; set; }

		[JsonProperty("deleteAppendedNode")]
		public bool DeleteAppendedNode { get; set; }

		[JsonProperty("isPrependOperation")]
		public bool IsPrependOperation { get; set; }

		[JsonProperty("comment")]
		public string Comment { get; set; }
	}
}
