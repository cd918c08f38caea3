/*
 * Holds drag data parsed from web-client JSON: the node being dragged and the selected node ids as
 * one comma-separated string, split into a list on each read.
 */
using System.Collections.Generic;
using System.Linq;

namespace BellaTo.Classes
{
    public class WebClientDragData
    {
        public string NodeId { get; set; }

        public string SelectedNodeIds { get; set; }

        public List<string> SelectedNodeIdsAsEnumerable { get => SelectedNodeIds.Split(",").ToList(); }
    }
}
