// Stand-in for CefSharp (handler interfaces and CefSharp.Handler.RequestHandler): only the members
// the Zenvivo WPF client implements or calls.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    /// <summary>
    /// Imitates CefSharp's file-dialog, script-dialog and request handler interfaces, plus the
    /// RequestHandler base class. As in CefSharp, that class's default answers of false cancel a
    /// request on a certificate error and decline authentication challenges.
    /// </summary>
    public enum CefFileDialogMode
    {
        Open,
        OpenMultiple,
        OpenFolder,
        Save
    }

    public interface IFileDialogCallback : IDisposable
    {
        void Continue(List<string> filePaths);
        void Cancel();
    }

    public interface IDialogHandler
    {
        bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, List<string> acceptFilters, IFileDialogCallback callback);
    }

    public enum CefJsDialogType
    {
        Alert,
        Confirm,
        Prompt
    }

    public interface IJsDialogCallback : IDisposable
    {
        void Continue(bool success, string userInput = "");
    }

    public interface IJsDialogHandler
    {
        bool OnJSDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText, IJsDialogCallback callback, ref bool suppressMessage);
        bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback);
        void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser);
        void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser);
    }

    public enum CefErrorCode
    {
        None = 0,
        CertCommonNameInvalid = -200,
        CertDateInvalid = -201,
        CertAuthorityInvalid = -202
    }

    public interface ISslInfo
    {
        X509Certificate2 X509Certificate { get; }
    }

    public interface IRequestCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(bool allow);
        void Cancel();
    }

    public interface IAuthCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string username, string password);
        void Cancel();
    }

    public interface IRequestHandler
    {
        bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);
        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);
    }
}

namespace CefSharp.Handler
{
    /// <summary>
    /// Base request handler: by default a certificate error cancels the request and an
    /// authentication challenge is not answered.
    /// </summary>
    public class RequestHandler : IRequestHandler
    {
        bool IRequestHandler.OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            return OnCertificateError(chromiumWebBrowser, browser, errorCode, requestUrl, sslInfo, callback);
        }

        bool IRequestHandler.GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return GetAuthCredentials(chromiumWebBrowser, browser, originUrl, isProxy, host, port, realm, scheme, callback);
        }

        protected virtual bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            return false;
        }

        protected virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }
    }
}
