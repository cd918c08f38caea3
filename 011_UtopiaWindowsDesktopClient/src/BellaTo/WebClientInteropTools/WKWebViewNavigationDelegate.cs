using AppKit;
using Foundation;
using BellaTo.PlatformSpecificManagers;
using BellaTo.Utilities;
using SharedLogic.Classes;
using SharedLogic.Managers;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtopiaAPIAccess.Controllers;
using WebKit;

namespace BellaTo.WebClientInteropTools
{
    /// <summary>
    /// Implements the platform specific <see cref="WKWebView"/> navigation delegate.
    /// <para>
    /// See <see href="http://developer.apple.com/library/ios/#documentation/WebKit/Reference/WKNavigationDelegate_Protocol/"/> 
    /// </para>
    /// </summary>
    public class WKWebViewNavigationDelegate : WKNavigationDelegate
    {
        /// <summary>
        /// gets called when the webview wants to decide if navigation should be allowed.
        /// </summary>
        /// <param name="webView"></param>
        /// <param name="navigationAction"></param>
        /// <param name="decisionHandler"></param>
        [Export("webView:decidePolicyForNavigationAction:decisionHandler:")]
        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            // A reload is cancelled and replaced by the interop manager's refresh, so the web view
            // never reloads itself.
            if (navigationAction.NavigationType == WKNavigationType.Reload)
            {
                decisionHandler(WKNavigationActionPolicy.Cancel);
                Task.Run(async () => await WebClientInteropManager.Instance.Refresh());
            }
            else if (IsFileDownload(navigationAction))
            {
                // The download is started before cancelling; it runs in the background, so the
                // policy decision is not delayed by it.
                RequestFileDownload(navigationAction);
                decisionHandler(WKNavigationActionPolicy.Cancel);
            }
            else if (IsZipFileDownload(navigationAction))
            {
                RequestZipFileDownload(navigationAction);
                decisionHandler(WKNavigationActionPolicy.Cancel);
            }
            else
            {
                // Every other navigation goes ahead unchanged; each branch calls the handler
                // exactly once.
                decisionHandler(WKNavigationActionPolicy.Allow);
            }
        }


        /// <summary>
        /// gets called when the webview wants to decide if a response is available to navigate to
        /// </summary>
        /// <param name="webView"></param>
        /// <param name="navigationResponse"></param>
        /// <param name="decisionHandler"></param>
        public override void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {
            try
            {
                // Cookies from each response's Set-Cookie headers are copied into the web view's
                // cookie store. A response that is not HTTP makes the cast null and lands in the
                // catch.
                var cookies = NSHttpCookie.CookiesWithResponseHeaderFields((navigationResponse.Response as NSHttpUrlResponse).AllHeaderFields, navigationResponse.Response.Url);
                foreach (NSHttpCookie cookie in cookies)
                {
                    webView.Configuration.WebsiteDataStore.HttpCookieStore.SetCookie(cookie, null);
                }
            }
            catch (Exception e)
            {
                // A cookie failure is only logged, so navigation still goes ahead.
                Serilog.Log.Error(e, "Error occured while setting cookies");
            }
            finally
            {
                // Very important to call decisionHandler when finished, otherwise webview will not navigate anywhere
                decisionHandler(WKNavigationResponsePolicy.Allow);
            }
        }


        /// <summary>
        /// Determines whether the navigation is a file download
        /// </summary>
        /// <param name="navigationAction"></param>
        private bool IsFileDownload(WKNavigationAction navigationAction)
        {
            // Matching is case-insensitive and on the whole URL, so a query value containing the
            // text also matches. A missing URL gives false.
            var navigationUrl = navigationAction?.Request?.Url?.AbsoluteString?.ToLower();
            return (!string.IsNullOrEmpty(navigationUrl) && navigationUrl.Contains("api/filedownload"));
        }


        /// <summary>
        /// Determines whether the navigation is a zip file download
        /// </summary>
        /// <param name="navigationAction"></param>
        private bool IsZipFileDownload(WKNavigationAction navigationAction)
        {
            var navigationUrl = navigationAction?.Request?.Url?.AbsoluteString?.ToLower();
            // This is checked after the single-file test, and "api/zipfiledownload" does not
            // contain "api/filedownload", so the two never overlap.
            return (!string.IsNullOrEmpty(navigationUrl) && navigationUrl.Contains("api/zipfiledownload"));
        }


        /// <summary>
        /// Requests the file download
        /// </summary>
        /// <param name="navigationAction"></param>
        private void RequestFileDownload(WKNavigationAction navigationAction)
        {
            var uri = new Uri(navigationAction.Request.Url.AbsoluteString);
            var fileVersionIdParam = UrlUtilities.GetQueryParameter(uri.Query, "fileVersionId");

            // A missing or non-numeric fileVersionId parses to 0, which means "no specific
            // version" below.
            _ = long.TryParse(fileVersionIdParam, out var fileVersionIdLongValue);
            var nodeID = GetNodeIdFromUrl(uri);
            var password = UrlUtilities.GetQueryParameter(uri.Query, "password");

            // For example, "fileVersionId=42" gives 42, while an absent value gives null.
            var fileVersionID = (fileVersionIdLongValue == 0) ? default(long?) : fileVersionIdLongValue;

            // This runs off the main thread and is not awaited, so an exception here is not
            // observed by the caller.
            Task.Run(async () =>
            {
                var node = await new NodeController().GetAsync(nodeID);
                // The JSON round trip converts the API node into a NodeModel by matching property
                // names.
                var nodeModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NodeModel>(Newtonsoft.Json.JsonConvert.SerializeObject(node));
                NodeChangesManager.Instance.TrackModel(nodeModel);
                var filepath = await FileDownloadManager.Instance.DownloadAsync(nodeModel, password, fileVersionID);

                OnFileDownloadComplete(filepath);
            });
        }

        /// <summary>
        /// Requests the zip file download
        /// </summary>
        /// <param name="navigationAction"></param>
        private void RequestZipFileDownload(WKNavigationAction navigationAction)
        {
            var uri = new Uri(navigationAction.Request.Url.AbsoluteString);
            var ids = UrlUtilities.GetQueryParameter(uri.Query, "ids");
            // With no "ids" parameter this is one empty string, not an empty array. For example,
            // "ids=a,b" gives ["a","b"].
            var nodeIDs = ids.Split(",");

            Task.Run(async () =>
            {
                var filepath = await FileDownloadManager.Instance.DownloadZipAsync(nodeIDs);
                OnFileDownloadComplete(filepath);
            });
        }


        /// <summary>
        /// The "id" query parameter is used first. Without it the id is the second-to-last path
        /// segment, so "/x/123/file" gives "123". A path with fewer than two segments throws.
        /// </summary>
        private string GetNodeIdFromUrl(Uri uri)
        {
            var nodeID = UrlUtilities.GetQueryParameter(uri.Query, "id");

            if (string.IsNullOrEmpty(nodeID))
            {
                var uriSegments = uri.LocalPath.Split("/");
                nodeID = uriSegments[uriSegments.Length - 2];
            }

            return nodeID;
        }


        /// <summary>
        /// Called when file download complete.
        /// </summary>
        /// <param name="filePath"></param>
        private static void OnFileDownloadComplete(string filePath)
        {
            // An empty path means no file was produced, so nothing is opened.
            if (!string.IsNullOrEmpty(filePath))
            {
                NSWorkspace.SharedWorkspace.OpenFile(filePath);
            }
        }
    }
}
