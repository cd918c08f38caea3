using CefSharp;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class WebBrowserJsDialogHandler : IJsDialogHandler
    {
        const string Error = "error";

        private bool IsDialogShowing = false;

        public bool OnBeforeUnloadDialog(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, string messageText, bool isReload, CefSharp.IJsDialogCallback callback)
        {
            // The page is always let go, so the navigation or close goes on.
            callback.Continue(true);
            return true;
        }

        public void OnDialogClosed(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
        {
        }

        /// <summary>
        /// Tells the browser how to handle JS dialogs.
        /// </summary>
        /// <param name="chromiumWebBrowser">Chromium web browser</param>
        /// <param name="browser">Browser that invoked the dialog</param>
        /// <param name="originUrl">Origin URL</param>
        /// <param name="dialogType">Type of dialog</param>
        /// <param name="messageText">Message to display</param>
        /// <param name="defaultPromptText">Default prompt option (ex: default actions available)</param>
        /// <param name="callback">Dialog callback</param>
        /// <param name="suppressMessage">Whether or not dialogs should be supressed</param>
        public bool OnJSDialog(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser, string originUrl, CefSharp.CefJsDialogType dialogType, string messageText, string defaultPromptText, CefSharp.IJsDialogCallback callback, ref bool suppressMessage)
        {
            // Returning false leaves confirm dialogs to CEF's default handling.
            if (dialogType == CefSharp.CefJsDialogType.Confirm)
            {
                return false;
            }

            // Alert and prompt dialogs always accept default for now
            callback.Continue(true, defaultPromptText);
            // The alert or prompt has already been accepted, so the script carries on without
            // waiting. A dialog that arrives while another is showing is dropped, not queued.
            if (!IsDialogShowing)
            {
                IsDialogShowing = true;
                Task.Run(() => DisplayDialogAsync(originUrl, messageText));
            }

            return true;
        }

        public void OnResetDialogState(CefSharp.IWebBrowser chromiumWebBrowser, CefSharp.IBrowser browser)
        {
        }

        private async Task DisplayDialogAsync(string originUrl, string messagetext)
        {
            // The type is Error when the message contains "error" in any case. For example,
            // "Upload ERROR" shows as Error and "Saved" shows as Information.
            await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
            {
                Title = originUrl,
                Message = messagetext,
                AlertType = messagetext.ToLower().Contains(Error) ? AlertTypeEnum.Error : AlertTypeEnum.Information
            });
            IsDialogShowing = false;
        }
    }
}
