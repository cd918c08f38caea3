/*
 * Lets the app answer CEF certificate errors and authentication challenges through its own async
 * dialogs. Both overrides return true at once, which tells CEF the request waits on the callback.
 * A pool task later completes that callback with the answer from SSLUtilities or from the user.
 */
using CefSharp;
using CefSharp.Handler;
using SharedLogic.Classes;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilties;
using System.Security;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class WebBrowserClientRequestHandler : RequestHandler
    {
        protected override bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Task.Run(async () => {
                // SSLUtilities decides from the certificate; passing false to Continue cancels the
                // request instead of loading it.
                bool shouldContinue = await SSLUtilities.HandleInvalidSSLCertificateAsync(sslInfo.X509Certificate);
                callback.Continue(shouldContinue);
            });
            // True keeps the request pending on the callback; returning false would cancel it
            // right away.
            return true;
        }

        protected override bool GetAuthCredentials(IWebBrowser browserControl, IBrowser browser, string originalUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            Task.Run(async () => {
                // A modal text dialog with a secure field collects the username in Text and the
                // password in Password.
                DisplayDialogResponse response = await DialogManager.Instance.DisplayTextDialogAsync(new DisplayDialogRequest() { Title = "Login", Message = "Please enter Username and Password.", AlertType = SharedLogic.Enums.AlertTypeEnum.Information, IsTextAndSecure = true, Button1 = new ButtonItem() { Title = "Ok", Visible = true, Type = ButtonTypeEnum.Button1 }, Button2 = new ButtonItem() { Title = "Cancel", Visible = true, IsCancel = true, Type = ButtonTypeEnum.Button2 }, IsModal = true });
                if(response.Response == ButtonTypeEnum.Button1 && !string.IsNullOrEmpty(response.Text) && !string.IsNullOrEmpty(response.Password))
                {
                    if (!callback.IsDisposed)
                    {
                        // Continue is called once and the callback is then disposed, so it cannot
                        // be answered twice.
                        using (callback)
                        {
                            callback.Continue(response.Text, response.Password);
                        }
                    }
                } else
                {
                    // Cancel, a close, or OK without both a username and a password cancels the
                    // request. The callback is disposed after use, so it is checked first to avoid
                    // calling into a released callback.
                    if (!callback.IsDisposed)
                    {
                        using (callback)
                        {
                            callback.Cancel();
                        }
                    }
                }
            });
            return true;
        }
    }
}
