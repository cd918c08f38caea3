/*
 * Creates a view controller whose view is a web view that starts with a zero-sized frame and loads
 * the given URL right away.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using WebKit;

namespace BellaTo.WebClientInteropTools
{
    public class ZenvivoViewUrlWindowViewController : NSViewController
    {
        public ZenvivoViewUrlWindowViewController(NSUrl url)
        {
            View = new WKWebView(new CGRect(0, 0, 0, 0), new WKWebViewConfiguration
            {
            });
            (View as WKWebView).LoadRequest(new NSUrlRequest(url));
        }
    }
}
