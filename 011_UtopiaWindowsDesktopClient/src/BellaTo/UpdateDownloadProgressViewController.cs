/*
 * Shows an update download's progress as the fraction of an expected byte count. SetProgressStream
 * stores that count and subscribes to the stream's BytesMoved and Disposed events. Each reported
 * position moves the bar, and disposing the stream closes the window. Both handlers move their
 * work onto the main thread.
 */
using System;
using AppKit;
using Foundation;
using SharedLogic.Utilities;

namespace BellaTo
{
    [Register ("UpdateDownloadProgressViewController")]
    public class UpdateDownloadProgressViewController : NSViewController
    {
        long _sizeInBytes;

        [Outlet]
        NSProgressIndicator ProgressIndicator { get; set; }

        public UpdateDownloadProgressViewController (IntPtr handle) : base (handle)
        {
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // With a range of 0 to 1, the indicator value is simply the fraction of bytes moved so
            // far.
            ProgressIndicator.MinValue = 0;
            ProgressIndicator.MaxValue = 1.0;
            ProgressIndicator.DoubleValue = 0;
        }

        public void SetProgressStream(ProgressStream installerFileStream, long sizeInBytes)
        {
            // The size must be set before the events are subscribed, because the BytesMoved
            // handler divides by it.
            _sizeInBytes = sizeInBytes;
            installerFileStream.BytesMoved += ProgressStream_BytesMoved;
            installerFileStream.Disposed += ProgressStream_Disposed;
        }

        void ProgressStream_Disposed(object sender, EventArgs e)
        {
            InvokeOnMainThread(() =>
            {
                // The window closes whenever the stream is disposed, whether the download finished
                // or not.
                View.Window.Close();
            });
        }

        void ProgressStream_BytesMoved(object sender, ProgressStreamReportEventArgs args)
        {
            InvokeOnMainThread(() =>
            {
                // For example, position 9,000,000 with an expected 18,000,000 bytes shows 0.5.
                ProgressIndicator.DoubleValue = args.StreamPosition / (double)_sizeInBytes;
            });
        }

        void ReleaseDesignerOutlets()
        {
            if (ProgressIndicator != null)
            {
                ProgressIndicator.Dispose();
                ProgressIndicator = null;
            }
        }
    }
}
