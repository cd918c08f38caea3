/*
 * Checks which node IDs a drag carries, and how a file drop is recognised as the app's own from
 * the dropped file names alone.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UtopiaWindowsDesktopClient.Classes;
using UtopiaWindowsDesktopClient.Utilities;
using Xunit;

namespace WindowsClient.Tests
{
    public class DragDataTests
    {
        [Fact]
        public void DraggedNodeCarriesTheSelectionOnlyWhenItIsPartOfIt()
        {
            // selectedNodeIds arrives as one comma-separated string.
            var dragData = JsonConvert.DeserializeObject<UtopiaDragData>("{\"nodeId\":\"b\",\"selectedNodeIds\":\"a,b\"}");
            // b is among a and b, so the whole selection is dragged.
            Assert.Equal(new List<string> { "a", "b" }, dragData.GetDragNodeIDs());

            dragData.NodeId = "c";
            // c is not selected, so only c is dragged.
            Assert.Equal(new List<string> { "c" }, dragData.GetDragNodeIDs());

            // A null selection also gives just the dragged node.
            dragData.SelectedNodeIds = null;
            Assert.Equal(new List<string> { "c" }, dragData.GetDragNodeIDs());
        }

        [Fact]
        public void OnlyALoneDragMarkerCountsAsTheAppsOwnDrop()
        {
            // DragDropManager names its marker "~{ticks in hex}efc.tmp".
            Assert.True(DropTypeUtility.IsInternalDropFromNames(new List<string> { @"C:\Users\me\AppData\Roaming\Zenvivo\~8DC1A2B3C4D5E6Fefc.tmp" }));
            // A marker together with another file does not count, nor does a list without a
            // marker, nor a null list.
            Assert.False(DropTypeUtility.IsInternalDropFromNames(new List<string> { @"C:\a\~8DCefc.tmp", @"C:\a\report.docx" }));
            Assert.False(DropTypeUtility.IsInternalDropFromNames(new List<string> { @"C:\a\report.docx" }));
            Assert.False(DropTypeUtility.IsInternalDropFromNames(null));
        }
    }
}
