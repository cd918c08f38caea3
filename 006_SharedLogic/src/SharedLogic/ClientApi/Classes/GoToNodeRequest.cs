/*
 * JSON body naming the node to navigate to.
 */
using Newtonsoft.Json;

namespace SharedLogic.ClientApi.Classes
{
	public class GoToNodeRequest
	{
		[JsonProperty("nodeID")]
		public string NodeID { get; set; } 
	}
}
