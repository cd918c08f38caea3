/*
 * Shows a progress bar for an update download, driven by events from a ProgressStream. The window
 * closes itself when that stream is disposed.
 */
using SharedLogic.Utilities;
using System;
using System.Windows;

namespace UtopiaWindowsDesktopClient
{
    public partial class UpdateDownloadProgressWindow : Window
    {
        long _sizeInBytes;

        public UpdateDownloadProgressWindow(ProgressStream ps, long sizeInBytes)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;

            ps.BytesMoved += Ps_BytesMoved;
            ps.Disposed += Ps_Disposed;
            _sizeInBytes = sizeInBytes;
        }

        private void Ps_Disposed(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Close();
            });
        }

        /// <summary>
        /// The stream raises its events from whatever thread is doing the copying, so the UI
        /// changes are marshalled through Dispatcher.Invoke. For example, a position of 512 out of
        /// 2048 bytes gives 25. A size of zero produces NaN or Infinity rather than an exception.
        /// </summary>
        private void Ps_BytesMoved(object sender, ProgressStreamReportEventArgs args)
        {
            this.Dispatcher.Invoke(() =>
            {
                progressBar.Value = ((double)args.StreamPosition / (double)_sizeInBytes) * 100;
            });
        }
    }
}
