/*
 * Subclasses the AppKit file promise provider to carry the node being dragged and the queue used
 * to write it. It promises a file URL and attaches a new delegate, which reads both properties
 * back.
 */
using AppKit;
using Foundation;
using MobileCoreServices;
using SharedLogic.Classes;

namespace BellaTo.WebClientInteropTools
{
    public class ZenvivoFilePromiseProvider : NSFilePromiseProvider
    {
        public NodeModel Node { get; }
        public NSOperationQueue OperationQueue { get; }

        public ZenvivoFilePromiseProvider(NodeModel node, NSOperationQueue operationQueue)
        {
            Node = node;
            OperationQueue = operationQueue;

            FileType = UTType.FileURL;
            Delegate = new FilePromiseProviderDelegate();
        }
    }
}
