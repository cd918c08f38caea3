using CefSharp;
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Managers;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using UtopiaAPIAccess.Managers;
using UtopiaWindowsDesktopClient.Classes;
using UtopiaWindowsDesktopClient.Utilities;

namespace UtopiaWindowsDesktopClient
{
    /// <summary>
    /// The App's StartupUri: hosts the web client and joins it to the native side (the bound
    /// clientInterop object, the browser's handlers, drags out and drops in).
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string CLIENT_INTEROP_OBJECT_NAME = "clientInterop";

        public MainWindow()
        {
            InitializeComponent();

            browser.DialogHandler = new FileOpenDialogHandler();
            browser.JsDialogHandler = new WebBrowserJsDialogHandler();
            browser.RequestHandler = new WebBrowserClientRequestHandler();
            browser.RenderProcessMessageHandler = new WebClientScriptsHandler();
            // Method names reach script camel-cased, e.g. OnLogOut as clientInterop.onLogOut.
            browser.JavascriptObjectRepository.Register(CLIENT_INTEROP_OBJECT_NAME, new NativeUtopiaInteropService(browser), isAsync: true, options: BindingOptions.DefaultBinder);
        }

        /// <summary>
        /// Points the app at another server (DomainUserControl): pending files of the old one are
        /// dropped, both endpoint addresses are stored, and the web client loads from the new one.
        /// </summary>
        public void ChangeDomain(string url)
        {
            SessionManager.Instance.DomainChanged();
            EndpointSettingsManager.Instance.UtopiaEndpointUrl = url;
            EndpointSettingsManager.Instance.EndpointUrl = url;
            browser.Load(url);
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            this.SetPlacement(SettingsManager.Instance.MainWindowPlacement);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SettingsManager.Instance.MainWindowPlacement = this.GetPlacement();
        }

        /// <summary>
        /// Checks for an update, makes sure the server can be reached (asking for one when none is
        /// set), then loads the web client from it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Run(async () =>
            {
                try
                {
                    await new WindowsClientUpdateUtility().StartUpdateCheckAsync(false);
                }
                catch (Exception ex)
                {
                    Log.Fatal(ex, "An unexpected exception occured when automatically checking for updates.");
                }

                await HostConnectionManager.Instance.EstablishConnectionToHost();

                // With no server yet the endpoint window is open; its choice loads through ChangeDomain.
                string endpointUrl = EndpointSettingsManager.Instance.EndpointUrl;
                if (!string.IsNullOrEmpty(endpointUrl))
                {
                    Dispatcher.Invoke(() => browser.Load(endpointUrl));
                }
            });
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            new SettingsWindow { Owner = this }.ShowDialog();
        }

        /// <summary>
        /// Outlook items can be dropped (they are saved first); this app's own drags (its marker or
        /// its virtual files) cannot. Anything else is left to the browser.
        /// </summary>
        private void Window_PreviewDragOver(object sender, DragEventArgs e)
        {
            switch (DropTypeUtility.GetDropType(e.Data))
            {
                case DropType.Outlook:
                    e.Effects = DragDropEffects.Copy;
                    e.Handled = true;
                    break;
                case DropType.Internal:
                case DropType.InternalVirtual:
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Outlook items have no file on disk: they are written to the temporary files folder and
        /// offered to the web client as pending files, like the import folder's. Files dropped from
        /// Windows go on to the page, which uploads them itself.
        /// </summary>
        private async void Window_PreviewDrop(object sender, DragEventArgs e)
        {
            switch (DropTypeUtility.GetDropType(e.Data))
            {
                case DropType.Outlook:
                    e.Handled = true;
                    try
                    {
                        string[] fileNames = OutlookDropUtility.GetFileNames(e.Data);
                        Stream[] fileContents = OutlookDropUtility.GetFileContents(e.Data, fileNames.Length);
                        string[] filePaths = await FileUtilities.CreateTempFilesAsync(fileNames, fileContents);
                        PendingFilesManager.Instance.ReceiveFiles(filePaths.Select(path => new FileItem(path, NativeSourceEnum.ImportToZenvivo)).ToList());
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Error reading Outlook drop");
                    }
                    break;
                case DropType.Internal:
                case DropType.InternalVirtual:
                    e.Handled = true;
                    break;
            }
        }
    }
}
