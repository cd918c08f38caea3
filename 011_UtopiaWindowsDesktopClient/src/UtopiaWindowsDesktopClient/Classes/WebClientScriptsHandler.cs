using CefSharp;
using UtopiaWindowsDesktopClient.Utilities;

namespace UtopiaWindowsDesktopClient.Classes
{
    /// <summary>
    /// Runs the client's scripts in each new page of the main frame before the page's own: the
    /// application info the web client reads, and the clientInterop binding with its message
    /// listener.
    /// </summary>
    public class WebClientScriptsHandler : IRenderProcessMessageHandler
    {
        public void OnContextCreated(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
            if (frame.IsMain)
            {
                frame.ExecuteJavaScriptAsync(WebClientScriptsUtility.GetInitialScript(LocalGlobals.ApplicationId, LocalGlobals.Secret, WindowsClientUpdateUtility.GetCurrentVersion()));
                frame.ExecuteJavaScriptAsync(WebClientScriptsUtility.GetClientInteropScript());
            }
        }

        public void OnContextReleased(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {
        }

        public void OnFocusedNodeChanged(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IDomNode node)
        {
        }

        public void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, JavascriptException exception)
        {
        }
    }
}
