/*
 * JSON model of a drag payload that holds the node under the pointer and the current selection as
 * a comma-separated id string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class UtopiaDragData
    {
        [JsonProperty("nodeId")]
        public string NodeId { get; set; }
        [JsonProperty("selectedNodeIds")]
        public string SelectedNodeIds { get; set; }

        public List<string> GetDragNodeIDs()
        {
            // Null is treated as empty, which splits into one empty entry. The whole selection is
            // used only if the dragged node is part of it. For example, "a,b" with NodeId "b"
            // gives [a, b], but NodeId "c" gives just [c].
            List<string> nodeIDsInSelection = new List<string>((SelectedNodeIds ?? string.Empty).Split(','));
            if (nodeIDsInSelection.Contains(NodeId))
            {
                return nodeIDsInSelection;
            }
            else
            {
                return new List<string> { NodeId };
            }
        }

        public void SetSelectedNodeIds(List<string> nodeIDs)
        {
            // This is the inverse of GetDragNodeIDs, so an id that contains a comma would come
            // back as two ids.
            SelectedNodeIds = string.Join(",", nodeIDs);
        }
    }
}
