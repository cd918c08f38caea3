// Stand-in for CefSharp.Wpf: CefSettings and the ChromiumWebBrowser control, only the members the
// Zenvivo WPF client uses. There is no browser engine: the control shows the address it was asked
// to load, keeps the bound objects and handlers, and runs no script.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }

    public class ChromiumWebBrowser : ContentControl, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
                new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).Content = e.NewValue));

        private readonly StandInBrowser browser;

        public ChromiumWebBrowser()
        {
            browser = new StandInBrowser(new StandInFrame());
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public bool CanExecuteJavascriptInMainFrame => false;
        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new StandInObjectRepository();
        public IDialogHandler DialogHandler { get; set; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IRenderProcessMessageHandler RenderProcessMessageHandler { get; set; }

        public void Load(string url)
        {
            Address = url;
        }

        public IBrowser GetBrowser() => browser;

        /// <summary>
        /// Called when a drag starts inside the page; the real control starts a system drag here and
        /// answers whether the drag was handled. Without an engine no drag is started.
        /// </summary>
        protected virtual bool StartDragging(IDragData dragData, DragOperationsMask allowedOps, int x, int y)
        {
            return false;
        }

        public void Dispose()
        {
        }

        private class StandInObjectRepository : IJavascriptObjectRepository
        {
            private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

            public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
            {
                objects.Add(name, objectToBind);
            }

        }

        private class StandInBrowser : IBrowser, IBrowserHost
        {
            public StandInBrowser(IFrame mainFrame)
            {
                MainFrame = mainFrame;
            }

            public IFrame MainFrame { get; }
            public IBrowserHost GetHost() => this;
            public void DragSourceEndedAt(int x, int y, DragOperationsMask op) { }
            public void DragSourceSystemDragEnded() { }
        }

        private class StandInFrame : IFrame
        {
            public bool IsMain => true;

            public void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1)
            {
            }

            public Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null)
            {
                return Task.FromResult(new JavascriptResponse { Success = false, Message = "No browser engine in the CefSharp stand-in." });
            }
        }
    }
}
