/*
 * Acts as the AppKit delegate for file promises created when nodes are dragged out of the app. It
 * expects each provider to be the custom subclass that carries a node and an operation queue. It
 * takes the promised file's name and queue from that subclass, writes the file by exporting the
 * node to the drop location, and reports the result to AppKit through the completion handler.
 */
using System.Threading.Tasks;
using AppKit;
using Foundation;
using SharedLogic.Managers;

namespace BellaTo.WebClientInteropTools
{
    public class FilePromiseProviderDelegate : NSObject, INSFilePromiseProviderDelegate
    {
        [Export("filePromiseProvider:fileNameForType:")]
        public string GetFileNameForDestination(NSFilePromiseProvider filePromiseProvider, string fileType)
        {
            // The dropped file takes the node's name, whatever file type is requested.
            return (filePromiseProvider as ZenvivoFilePromiseProvider).Node.Name;
        }

        [Export("operationQueueForFilePromiseProvider:")]
        public NSOperationQueue OperationQueueForFilePromiseProvider(NSFilePromiseProvider filePromiseProvider)
        {
            // AppKit runs the promise-writing work on the queue stored in the provider.
            return (filePromiseProvider as ZenvivoFilePromiseProvider).OperationQueue;
        }

        [Export("filePromiseProvider:writePromiseToURL:completionHandler:")]
        public void WritePromiseToURL(NSFilePromiseProvider filePromiseProvider, NSUrl url, System.Action<NSError> completionHandler)
        {
            var currentProvider = filePromiseProvider as ZenvivoFilePromiseProvider;
            // The export runs as a thread-pool task, so this method returns to AppKit before the
            // file has been written.
            Task.Run(async () =>
            {
                // Set only after the awaited export finishes without throwing, so the finally
                // block can tell success from failure.
                bool exported = false;
                try
                {
                    // The node is exported to the local path of the URL chosen by the drop
                    // destination.
                    await NodeExportManager.Instance.ExportNodeToPathAsync(currentProvider.Node, url.Path, true);
                    exported = true;
                }
                finally
                {
                    // A failed export is reported to the drop destination as a file write error
                    // (512, NSFileWriteUnknownError).
                    completionHandler(exported ? null : new NSError(NSError.CocoaErrorDomain, 512));
                }
            });
        }
    }
}
