using AppKit;
using Foundation;
using BellaTo.PlatformSpecificManagers;
using SharedLogic.Classes;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WebKit;

namespace BellaTo.WebClientInteropTools
{
    /// <summary>
    /// Handles JavaScript alert, confirm and file upload dialogs.
    /// </summary>
    public class WKWebViewUIDelegate : WKUIDelegate, IDisposable
    {
        /// <summary>
        /// Called when the web view is running from an open file panel.
        /// </summary>
        /// <param name="webView">web view</param>
        /// <param name="parameters">parameters</param>
        /// <param name="frame">frame</param>
        /// <param name="completionHandler">completion handler to respond to with the selected files or nil</param>
        [Export("webView:runOpenPanelWithParameters:initiatedByFrame:completionHandler:")]
        public override void RunOpenPanel(WKWebView webView, WKOpenPanelParameters parameters, WKFrameInfo frame, Action<NSUrl[]> completionHandler)
        {
            // The dialog is awaited off the main thread. The completion handler is then called on
            // the main thread, as WebKit expects.
            Task.Run(async () =>
            {
                var filePaths = parameters.AllowsDirectories ?
                    await MacDialogManager.Instance.DisplayFolderSelectDialogAsync(allowMultipleSelection: parameters.AllowsMultipleSelection) :
                    await MacDialogManager.Instance.DisplayFileSelectDialogAsync(allowMultipleSelection: parameters.AllowsMultipleSelection);

                // Each selected path becomes a file URL; the second argument marks it as a
                // directory when it is not an existing file.
                InvokeOnMainThread(() => { completionHandler(filePaths.Select(i => new NSUrl(i, !File.Exists(i))).ToArray()); });
            });
        }

        /// <summary>
        /// A webpage wants to display a JavaScript alert panel.
        /// </summary>
        /// <param name="webView">Web view</param>
        /// <param name="message">JavaScript alert message</param>
        /// <param name="frame">Frame that requested the alert panel</param>
        /// <param name="completionHandler">Completion handler</param>
        [Export("webView:runJavaScriptAlertPanelWithMessage:initiatedByFrame:completionHandler:")]
        public override void RunJavaScriptAlertPanel(WKWebView webView, string message, WKFrameInfo frame, Action completionHandler)
        {
            // The page stays blocked until the handler runs, so the handler is called only after
            // the dialog is dismissed.
            Task.Run(async () =>
            {
                await DialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
                {
                    Title = "Just so you know...",
                    Message = message,
                    AlertType = AlertTypeEnum.Warning
                });

                InvokeOnMainThread(completionHandler);
            });
        }


        /// <summary>
        /// A webpage wants to display a JavaScript confirm panel.
        /// </summary>
        /// <param name="webView">Web view</param>
        /// <param name="message">JavaScript confirm message</param>
        /// <param name="frame">Frame that requested the confirm panel</param>
        /// <param name="completionHandler">Completion handler</param>
        [Export("webView:runJavaScriptConfirmPanelWithMessage:initiatedByFrame:completionHandler:")]
        public override void RunJavaScriptConfirmPanel(WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler)
        {
            // Button2 is made visible so the dialog offers two choices.
            Task.Run(async () =>
            {
                var displayAlertRequest = new DisplayDialogRequest
                {
                    Title = "Just so you know...",
                    Message = message,
                    AlertType = AlertTypeEnum.Warning
                };
                displayAlertRequest.Button2.Visible = true;

                var dialogResponse = await DialogManager.Instance.DisplayAlertDialogAsync(displayAlertRequest);

                // Only Button1 ("Ok") counts as confirmation; any other response returns false.
                // As for the alert, the handler is called on the main thread.
                InvokeOnMainThread(() => completionHandler(dialogResponse.Response == ButtonTypeEnum.Button1));
            });
        }

        /// <summary>
        /// Creates a web view for the specified navigation action.
        /// </summary>
        /// <param name="webView">web view</param>
        /// <param name="configuration">configuration</param>
        /// <param name="navigationAction">navigation action</param>
        /// <param name="windowFeatures">appearance characteristics</param>
        /// <returns>web view</returns>
        [Export("webView:createWebViewWithConfiguration:forNavigationAction:windowFeatures:")]
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            // Only http and https links are handed to the browser, and other schemes are dropped.
            // No web view is ever created, because null is returned.
            if (!string.IsNullOrEmpty(navigationAction?.Request?.Url?.AbsoluteString ?? string.Empty) && IsWebUrl(navigationAction.Request.Url))
            {
                Task.Run(async () =>
                {
                    // This test is case-sensitive, unlike the download checks. Sign-on URLs get an
                    // explanation before the browser opens.
                    if (navigationAction.Request.Url.AbsoluteString.Contains("api/BrowserAuthentication"))
                    {
                        await MacDialogManager.Instance.DisplayAlertDialogAsync(new DisplayDialogRequest
                        {
                            AlertType = AlertTypeEnum.Information,
                            Title = "Single Sign On",
                            Message = "To use single-sign on, Zenvivo will open a new tab in your browser. " +
                            "After authenticating, you can close your browser and return to Zenvivo."
                        });
                    }

                    NSWorkspace.SharedWorkspace.OpenUrl(navigationAction.Request.Url);
                });
            }

            return null;
        }

        /// <summary>
        /// Determines whether the url uses a scheme that is opened in the browser.
        /// </summary>
        /// <param name="url">url</param>
        private static bool IsWebUrl(NSUrl url)
        {
            // A null URL gives a null scheme, which matches neither scheme.
            var scheme = url?.Scheme;
            return string.Equals(scheme, "https", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase);
        }
    }
}
