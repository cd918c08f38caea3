/*
 * A WKWebView subclass that attaches this app's UI and navigation delegates and takes over drags
 * that start in the web content. When a drag starts, the string on the pasteboard is parsed as
 * WebClientDragData JSON. If parsing fails, the default drag runs. If it succeeds, the nodes are
 * fetched off the main thread, and a new dragging session is started on the main thread with one
 * file-promise item per node. The original pasteboard string is kept in a field so that a drop
 * back onto this view gets that string instead of the file promises.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using BellaTo.Classes;
using SharedLogic.Classes;
using SharedLogic.Managers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using UtopiaAPIAccess.Controllers;
using WebKit;

#pragma warning disable CA1416

namespace BellaTo.WebClientInteropTools
{
    public class WKWebViewWrapper : WKWebView, INSDraggingSource
    {
        /// <summary>
        /// Written in DragImage and read in PerformDragOperation. It holds the string data of the
        /// first pasteboard item from the latest drag.
        /// </summary>
        private NSData _originalPasteboardItemData;

        public WKWebViewWrapper(NSCoder coder) : base(coder)
        {
        }

        protected WKWebViewWrapper(NSObjectFlag t) : base(t)
        {
        }

        protected internal WKWebViewWrapper(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Only this constructor assigns the UI and navigation delegates. The coder and handle
        /// constructors leave them unset.
        /// </summary>
        public WKWebViewWrapper(CGRect frame, WKWebViewConfiguration configuration) : base(frame, configuration)
        {
            this.UIDelegate = new WKWebViewUIDelegate();
            this.NavigationDelegate = new WKWebViewNavigationDelegate();
        }

        public override void DragImage(NSImage dragImage, CGPoint viewLocation, CGSize initialOffset,
            NSEvent e, NSPasteboard pasteboard, NSObject sourceObj, bool slideFlag)
        {
            // The null-conditional operator guards only the item. Indexing [0] still requires at
            // least one pasteboard item.
            _originalPasteboardItemData = pasteboard.PasteboardItems[0]?.GetDataForType(NSPasteboard.NSPasteboardTypeString);
            WebClientDragData dragData = null;
            try
            {
                // Any parse error is swallowed and dragData stays null, so plain text or the JSON
                // literal null falls through to the default drag below.
                dragData = Newtonsoft.Json.JsonConvert.DeserializeObject<WebClientDragData>(_originalPasteboardItemData?.ToString() ?? string.Empty);
            }
            catch
            {

            }
            if (dragData == null)
            {
                base.DragImage(dragImage, viewLocation, initialOffset, e, pasteboard, sourceObj, slideFlag);
                return;
            }
            BeginFilePromiseDragOperation(dragData, dragImage, viewLocation, e, sourceObj);
        }


        [Export("performDragOperation:")]
        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            // This applies only to drops that come from this same view. The file promises are
            // replaced with the original string, so the page gets the text it started the drag
            // with.
            if (sender.DraggingSource == this)
            {
                sender.DraggingPasteboard.ClearContents();

                var pasteboardItem = new NSPasteboardItem();
                pasteboardItem.SetDataForType(_originalPasteboardItemData, NSPasteboard.NSPasteboardTypeString);

                sender.DraggingPasteboard.WriteObjects(new INSPasteboardWriting[] { pasteboardItem });
            }

            return base.PerformDragOperation(sender);
        }

        /// <summary>
        /// Loads the dragged nodes and starts a drag operation with file promises for them.
        /// </summary>
        /// <param name="dragData"></param>
        /// <param name="dragImageImage"></param>
        /// <param name="dragImageViewLocation"></param>
        /// <param name="dragImageEvent"></param>
        /// <param name="dragImageSourceObj"></param>
        private void BeginFilePromiseDragOperation(WebClientDragData dragData, NSImage dragImageImage, CGPoint dragImageViewLocation,
            NSEvent dragImageEvent, NSObject dragImageSourceObj)
        {
            // If the dragged node is not in the selection, only that node is dragged. For example,
            // NodeId "9" with SelectedNodeIds "3,5" gives ["9"], while NodeId "5" gives ["3","5"].
            var nodeIDs = !dragData.SelectedNodeIdsAsEnumerable.Contains(dragData.NodeId) ? new List<string> { dragData.NodeId } : dragData.SelectedNodeIdsAsEnumerable;
            Task.Run(async () =>
            {
                // The batch query runs on the thread pool. The JSON round trip below converts the
                // result into NodeModel objects for the file-promise providers.
                var nodes = await new NodeBatchController().Query(nodeIDs);
                var nodeModels = Newtonsoft.Json.JsonConvert.DeserializeObject<List<NodeModel>>(Newtonsoft.Json.JsonConvert.SerializeObject(nodes));
                // The dragging session is started back on the main thread, where AppKit UI calls
                // belong.
                InvokeOnMainThread(() =>
                {
                    BeginFilePromiseDragOperation(nodeModels, dragImageImage, dragImageViewLocation, dragImageEvent, dragImageSourceObj);
                });
            });
        }

        /// <summary>
        /// Generates a drag item that utilizes the file promises as the content. Starts a drag operation with
        /// this item.
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="dragImageImage"></param>
        /// <param name="dragImageViewLocation"></param>
        /// <param name="dragImageEvent"></param>
        /// <param name="dragImageSourceObj"></param>
        private void BeginFilePromiseDragOperation(IEnumerable<NodeModel> nodes, NSImage dragImageImage, CGPoint dragImageViewLocation,
            NSEvent dragImageEvent, NSObject dragImageSourceObj)
        {
            // Every file-promise provider in this drag shares one operation queue.
            var operationQueue = new NSOperationQueue();
            var dragItems = new List<NSDraggingItem>();

            foreach (var node in nodes)
            {
                var dragItem = GenerateDragItem(node, operationQueue, dragImageImage, dragImageViewLocation, dragImageEvent);
                dragItems.Add(dragItem);
            }

            // The source object passed in by the original drag is cast to INSDraggingSource and
            // used as the session's source.
            this.BeginDraggingSession(dragItems.ToArray(), dragImageEvent, (INSDraggingSource)dragImageSourceObj);
        }

        private NSDraggingItem GenerateDragItem(NodeModel node, NSOperationQueue operationQueue, NSImage dragImageImage, CGPoint dragImageViewLocation, NSEvent dragImageEvent)
        {
            var filePromiseProvider = new ZenvivoFilePromiseProvider(node, operationQueue);
            var dragItem = new NSDraggingItem(filePromiseProvider);

            // X comes from the drag image location and Y from the mouse position converted into
            // view coordinates. Each item gets the image's size, so all items share one frame.
            dragItem.SetDraggingFrame(new CGRect(dragImageViewLocation.X, this.ConvertPointFromView(dragImageEvent.LocationInWindow, null).Y,
                    dragImageImage.Size.Width, dragImageImage.Size.Height), dragImageImage);

            return dragItem;
        }
    }
}
