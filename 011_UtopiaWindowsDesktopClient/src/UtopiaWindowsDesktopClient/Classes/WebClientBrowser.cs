/*
 * StartDragging takes over only the drags whose fragment text parses as UtopiaDragData with a
 * non-empty NodeId; every other drag goes to CEF unchanged. For a taken drag it returns at once
 * and queues DragNodesAsync on the dispatcher. DragNodesAsync reads the nodes' JSON from the page
 * by script and hands the non-null models to DragDropManager. In every outcome it then reports
 * CEF's drag as ended, so the page is not left in the middle of a drag.
 */
using CefSharp;
using CefSharp.Wpf;
using Newtonsoft.Json;
using Serilog;
using SharedLogic.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtopiaWindowsDesktopClient.Managers;
using UtopiaWindowsDesktopClient.Utilities;

namespace UtopiaWindowsDesktopClient.Classes
{
    /// <summary>
    /// The web client's browser. A drag of nodes out of the page (its text is UtopiaDragData JSON)
    /// becomes a drag of their files through DragDropManager; other drags are the browser's own.
    /// </summary>
    public class WebClientBrowser : ChromiumWebBrowser
    {
        protected override bool StartDragging(IDragData dragData, DragOperationsMask allowedOps, int x, int y)
        {
            UtopiaDragData utopiaDragData = ReadUtopiaDragData(dragData.FragmentText);
            if (utopiaDragData == null)
            {
                // Plain text, links and JSON of any other shape keep CEF's own drag behaviour.
                return base.StartDragging(dragData, allowedOps, x, y);
            }

            // The script call and DragDropManager run on the WPF UI thread, and StartDragging does
            // not wait for them.
            Dispatcher.InvokeAsync(async () => await DragNodesAsync(utopiaDragData, x, y));
            // Returning true tells CEF the drag is handled here, so it starts none of its own.
            return true;
        }

        private static UtopiaDragData ReadUtopiaDragData(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            try
            {
                UtopiaDragData dragData = JsonConvert.DeserializeObject<UtopiaDragData>(text);
                // Valid JSON with no NodeId, or the literal null (which gives a null object), is
                // treated as not a node drag.
                return string.IsNullOrEmpty(dragData?.NodeId) ? null : dragData;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// The nodes are read from the page's node cache, then dragged; the page is told the drag
        /// ended either way.
        /// </summary>
        private async Task DragNodesAsync(UtopiaDragData dragData, int x, int y)
        {
            try
            {
                // Each ID becomes a JSON string literal, quotes and escapes included, so it can go
                // into the script text as it is.
                IEnumerable<string> quotedIds = dragData.GetDragNodeIDs().Select(id => JsonConvert.ToString(id));
                JavascriptResponse response = await this.GetMainFrame().EvaluateScriptAsync(WebClientScriptsUtility.GetNodesFromIdsScript(quotedIds));
                // A successful call whose result is not a string also lands in the error branch.
                if (response.Success && response.Result is string nodesJson)
                {
                    // Null entries in the returned array are dropped; an empty list starts no
                    // drag.
                    List<NodeModel> models = JsonConvert.DeserializeObject<List<NodeModel>>(nodesJson).Where(model => model != null).ToList();
                    if (models.Count > 0)
                    {
                        DragDropManager.Instance.HandleDrag(models, this);
                    }
                }
                else
                {
                    Log.Error("Unable to read dragged nodes: " + response.Message);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error dragging nodes out of the web client");
            }
            finally
            {
                // Ending the drag with None and then ending the system drag closes CEF's side
                // whether or not a native drag ran. The browser may already be gone, hence the
                // null checks.
                IBrowserHost host = GetBrowser()?.GetHost();
                host?.DragSourceEndedAt(x, y, DragOperationsMask.None);
                host?.DragSourceSystemDragEnded();
            }
        }
    }
}
