// Stand-in for CefSharp (browser, frame and script binding interfaces): only the members the
// Zenvivo WPF client calls.
using System;
using System.Threading.Tasks;

namespace CefSharp
{
    /// <summary>
    /// Interfaces and small types imitating the CefSharp browser, frame, script-binding and drag
    /// members that the client uses.
    /// </summary>
    public interface IWebBrowser : IDisposable
    {
        bool CanExecuteJavascriptInMainFrame { get; }
        IJavascriptObjectRepository JavascriptObjectRepository { get; }
        IDialogHandler DialogHandler { get; set; }
        IJsDialogHandler JsDialogHandler { get; set; }
        IRequestHandler RequestHandler { get; set; }
        IRenderProcessMessageHandler RenderProcessMessageHandler { get; set; }
        void Load(string url);
        IBrowser GetBrowser();
    }

    public static class WebBrowserExtensions
    {
        public static IFrame GetMainFrame(this IWebBrowser browser)
        {
            // CefSharp checks that the browser exists and throws a descriptive exception if it
            // does not; this stub makes no such check, so a null result from GetBrowser gives a
            // NullReferenceException.
            return browser.GetBrowser().MainFrame;
        }
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        IBrowserHost GetHost();
    }

    public interface IBrowserHost
    {
        void DragSourceEndedAt(int x, int y, DragOperationsMask op);
        void DragSourceSystemDragEnded();
    }

    public interface IFrame
    {
        bool IsMain { get; }
        void ExecuteJavaScriptAsync(string code, string scriptUrl = "about:blank", int startLine = 1);
        Task<JavascriptResponse> EvaluateScriptAsync(string script, string scriptUrl = "about:blank", int startLine = 1, TimeSpan? timeout = null);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null);
    }

    public class BindingOptions
    {
        /// <summary>
        /// Method names reach script camel-cased (OnLogOut is called as onLogOut).
        /// </summary>
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }

    public interface IRenderProcessMessageHandler
    {
        void OnContextCreated(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
        void OnContextReleased(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);
        void OnFocusedNodeChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IDomNode node);
        void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, JavascriptException exception);
    }

    public interface IDomNode
    {
    }

    public class JavascriptException
    {
    }

    public interface IDragData
    {
        string FragmentText { get; }
    }

    [Flags]
    public enum DragOperationsMask : uint
    {
        None = 0,
        Copy = 1,
        Link = 2,
        Generic = 4,
        Private = 8,
        Move = 16,
        Delete = 32,
        Every = uint.MaxValue
    }
}
