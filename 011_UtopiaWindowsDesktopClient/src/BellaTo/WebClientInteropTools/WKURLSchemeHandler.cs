/*
 * Provides a URL scheme handler whose start and stop callbacks do no work when WebKit calls them.
 */
using Foundation;
using WebKit;

namespace BellaTo.WebClientInteropTools
{
    public class WKURLSchemeHandler : NSObject, IWKUrlSchemeHandler
	{
		public void StartUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
		{
		}

		public void StopUrlSchemeTask(WKWebView webView, IWKUrlSchemeTask urlSchemeTask)
		{
		}
	}
}
