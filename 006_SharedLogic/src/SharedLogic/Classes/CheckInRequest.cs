/*
 * JSON body that checks a node in, with or without changes.
 */
using Newtonsoft.Json;

namespace SharedLogic.Classes
{
	public class CheckInRequest
	{
		[JsonProperty("node")]
		public NodeModel Node { get; set; }

		[JsonProperty("checkInWithChanges")]
		public bool CheckInWithChanges { get; set; }
	}
}
