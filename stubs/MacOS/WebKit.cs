// Stand-in for macOS/Xamarin.Mac: the WebKit types and members BellaTo calls. No page is fetched
// and no JavaScript runs: loads and evaluated scripts are printed, script messages and page
// actions come from standard input (see Host.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
    public delegate void WKJavascriptEvaluationResult(NSObject result, NSError error);

    public enum WKUserScriptInjectionTime : long
    {
        AtDocumentStart = 0,
        AtDocumentEnd = 1
    }

    public enum WKNavigationType : long
    {
        LinkActivated = 0,
        FormSubmitted = 1,
        BackForward = 2,
        Reload = 3,
        FormResubmitted = 4,
        Other = -1
    }

    public enum WKNavigationActionPolicy : long
    {
        Cancel = 0,
        Allow = 1
    }

    public enum WKNavigationResponsePolicy : long
    {
        Cancel = 0,
        Allow = 1
    }

    public class WKPreferences : NSObject
    {
        public bool JavaScriptEnabled { get; set; } = true;
    }

    public class WKUserScript : NSObject
    {
        public WKUserScript(NSString source, WKUserScriptInjectionTime injectionTime, bool isForMainFrameOnly)
        {
            // The injection time and main-frame flag are dropped here and not kept as properties,
            // unlike WebKit's WKUserScript, which keeps both and uses them to decide when a script
            // runs and in which frames.
            Source = source;
        }

        internal NSString Source { get; }
    }

    public class WKScriptMessage : NSObject
    {
        internal WKScriptMessage(string name, NSObject body)
        {
            Name = name;
            Body = body;
        }

        public string Name { get; }
        public NSObject Body { get; }
    }

    public abstract class WKScriptMessageHandler : NSObject
    {
        public abstract void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message);
    }

    public class WKUserContentController : NSObject
    {
        static readonly List<WKUserContentController> WithHandlers = new List<WKUserContentController>();

        readonly Dictionary<string, WKScriptMessageHandler> _handlers = new Dictionary<string, WKScriptMessageHandler>();
        readonly List<WKUserScript> _userScripts = new List<WKUserScript>();

        public void AddScriptMessageHandler(WKScriptMessageHandler scriptMessageHandler, string name)
        {
            lock (WithHandlers)
            {
                // A second handler added under a name already in use replaces the first here,
                // where WebKit throws instead.
                _handlers[name] = scriptMessageHandler;
                if (!WithHandlers.Contains(this))
                {
                    WithHandlers.Add(this);
                }
            }
        }

        public void AddUserScript(WKUserScript userScript)
        {
            // The script is only kept in this list and never injected, unlike WebKit, which runs
            // added user scripts in the pages it loads.
            _userScripts.Add(userScript);
        }

        /// <summary>Posts a page's script message to the handlers registered under its name.</summary>
        internal static bool Deliver(string name, string body)
        {
            List<KeyValuePair<WKUserContentController, WKScriptMessageHandler>> receivers;
            lock (WithHandlers)
            {
                receivers = WithHandlers.Where(c => c._handlers.ContainsKey(name))
                    .Select(c => new KeyValuePair<WKUserContentController, WKScriptMessageHandler>(c, c._handlers[name])).ToList();
            }
            foreach (var receiver in receivers)
            {
                receiver.Value.DidReceiveScriptMessage(receiver.Key, new WKScriptMessage(name, new NSString(body)));
            }
            return receivers.Count > 0;
        }
    }

    public class WKWebsiteDataRecord : NSObject
    {
    }

    public static class WKWebsiteDataType
    {
        public static NSString DiskCache { get; } = new NSString("WKWebsiteDataTypeDiskCache");
        public static NSString MemoryCache { get; } = new NSString("WKWebsiteDataTypeMemoryCache");
    }

    public class WKHttpCookieStore : NSObject
    {
        readonly List<NSHttpCookie> _cookies = new List<NSHttpCookie>();

        public void SetCookie(NSHttpCookie cookie, Action completionHandler)
        {
            lock (_cookies)
            {
                _cookies.RemoveAll(c => c.Cookie.Name == cookie.Cookie.Name && c.Cookie.Domain == cookie.Cookie.Domain && c.Cookie.Path == cookie.Cookie.Path);
                _cookies.Add(cookie);
            }
            if (completionHandler != null)
            {
                Host.Post(completionHandler);
            }
        }
    }

    /// <summary>
    /// Nothing is cached here, as no page is fetched, so there are no records to fetch or remove.
    /// </summary>
    public class WKWebsiteDataStore : NSObject
    {
        public static WKWebsiteDataStore DefaultDataStore { get; } = new WKWebsiteDataStore();

        public WKHttpCookieStore HttpCookieStore { get; } = new WKHttpCookieStore();

        public void FetchDataRecordsOfTypes(NSSet<NSString> dataTypes, Action<NSArray> completionHandler)
        {
            Host.Post(() => completionHandler(new NSArray(new WKWebsiteDataRecord[0])));
        }

        public void RemoveDataOfTypes(NSSet<NSString> websiteDataTypes, WKWebsiteDataRecord[] dataRecords, Action completionHandler)
        {
            Host.Post(completionHandler);
        }
    }

    public class WKWebViewConfiguration : NSObject
    {
        public WKPreferences Preferences { get; set; } = new WKPreferences();
        public WKUserContentController UserContentController { get; set; } = new WKUserContentController();
        public WKWebsiteDataStore WebsiteDataStore { get; set; } = WKWebsiteDataStore.DefaultDataStore;
    }

    public class WKFrameInfo : NSObject
    {
    }

    public class WKWindowFeatures : NSObject
    {
    }

    public class WKOpenPanelParameters : NSObject
    {
        public bool AllowsDirectories { get; internal set; }
        public bool AllowsMultipleSelection { get; internal set; }
    }

    public class WKNavigationAction : NSObject
    {
        internal WKNavigationAction(NSUrlRequest request, WKNavigationType navigationType)
        {
            Request = request;
            NavigationType = navigationType;
        }

        public NSUrlRequest Request { get; }
        public WKNavigationType NavigationType { get; }
    }

    public class WKNavigationResponse : NSObject
    {
        internal WKNavigationResponse(NSUrlResponse response)
        {
            Response = response;
        }

        public NSUrlResponse Response { get; }
    }

    public class WKNavigationDelegate : NSObject
    {
        public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            decisionHandler(WKNavigationActionPolicy.Allow);
        }

        public virtual void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {
            decisionHandler(WKNavigationResponsePolicy.Allow);
        }
    }

    public class WKUIDelegate : NSObject
    {
        public virtual void RunOpenPanel(WKWebView webView, WKOpenPanelParameters parameters, WKFrameInfo frame, Action<NSUrl[]> completionHandler)
        {
            completionHandler(null);
        }

        public virtual void RunJavaScriptAlertPanel(WKWebView webView, string message, WKFrameInfo frame, Action completionHandler)
        {
            completionHandler();
        }

        public virtual void RunJavaScriptConfirmPanel(WKWebView webView, string message, WKFrameInfo frame, Action<bool> completionHandler)
        {
            completionHandler(false);
        }

        public virtual WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            return null;
        }
    }

    public interface IWKUrlSchemeTask
    {
    }

    public interface IWKUrlSchemeHandler
    {
    }

    public class WKWebView : NSView
    {
        public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame)
        {
            Configuration = configuration;
            if (configuration.UserContentController != null && Main == null)
            {
                Main = this;
            }
        }

        public WKWebView(NSCoder coder) : base(coder)
        {
        }

        protected WKWebView(NSObjectFlag t) : base(t)
        {
        }

        protected internal WKWebView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>The first web view made: the one the page actions of standard input act on.</summary>
        internal static WKWebView Main { get; private set; }

        public WKWebViewConfiguration Configuration { get; }
        public WKUIDelegate UIDelegate { get; set; }
        public WKNavigationDelegate NavigationDelegate { get; set; }
        public NSUrl Url { get; private set; }

        public void LoadRequest(NSUrlRequest request)
        {
            Navigate(request, WKNavigationType.Other);
        }

        /// <summary>No script engine: the script is printed and the result is nil.</summary>
        public void EvaluateJavaScript(string javascript, WKJavascriptEvaluationResult completionHandler)
        {
            Host.Write("JS", javascript);
            completionHandler?.Invoke(null, null);
        }

        void Navigate(NSUrlRequest request, WKNavigationType navigationType)
        {
            var action = new WKNavigationAction(request, navigationType);
            Action<WKNavigationActionPolicy> decided = policy =>
            {
                if (policy == WKNavigationActionPolicy.Allow)
                {
                    Host.Invoke(() =>
                    {
                        Url = request.Url;
                        Host.Write("LOAD", request.Url.AbsoluteString);
                    });
                }
            };

            // Only the navigation action is put to the delegate here; WebKit also asks the
            // delegate's navigation response overload once the server answers, and this stub never
            // calls that overload.
            if (NavigationDelegate == null)
            {
                decided(WKNavigationActionPolicy.Allow);
            }
            else
            {
                NavigationDelegate.DecidePolicy(this, action, decided);
            }
        }

        /// <summary>What the page does on its own: NAVIGATE, NEWWINDOW, JSALERT, JSCONFIRM, FILEINPUT, DRAG.</summary>
        internal void PageAction(string action, string argument)
        {
            var ui = UIDelegate ?? new WKUIDelegate();
            switch (action)
            {
                case "NAVIGATE":
                    Navigate(new NSUrlRequest(new NSUrl(argument)), WKNavigationType.LinkActivated);
                    break;
                case "NEWWINDOW":
                    // The web view the delegate returns is dropped and nothing is loaded into it,
                    // unlike WebKit, which loads the new window's request into the returned view.
                    ui.CreateWebView(this, Configuration, new WKNavigationAction(new NSUrlRequest(new NSUrl(argument)), WKNavigationType.LinkActivated), new WKWindowFeatures());
                    break;
                case "JSALERT":
                    ui.RunJavaScriptAlertPanel(this, argument, new WKFrameInfo(), () => { });
                    break;
                case "JSCONFIRM":
                    ui.RunJavaScriptConfirmPanel(this, argument, new WKFrameInfo(), confirmed => Host.Write("CONFIRMED", confirmed ? "true" : "false"));
                    break;
                case "FILEINPUT":
                    var words = argument.ToLowerInvariant().Split(' ');
                    var parameters = new WKOpenPanelParameters
                    {
                        AllowsDirectories = words.Contains("directories"),
                        AllowsMultipleSelection = words.Contains("multiple")
                    };
                    ui.RunOpenPanel(this, parameters, new WKFrameInfo(), urls =>
                        Host.Write("CHOSEN", string.Join("\t", (urls ?? new NSUrl[0]).Select(u => u.AbsoluteString))));
                    break;
                case "DRAG":
                    int space = argument.IndexOf(' ');
                    DropFolder = System.IO.Path.GetFullPath(space < 0 ? argument : argument.Substring(0, space));
                    var item = new NSPasteboardItem();
                    item.SetDataForType(new NSData(System.Text.Encoding.UTF8.GetBytes(space < 0 ? string.Empty : argument.Substring(space + 1))), NSPasteboard.NSPasteboardTypeString);
                    var pasteboard = new NSPasteboard();
                    pasteboard.WriteObjects(new INSPasteboardWriting[] { item });
                    DragImage(new NSImage(), new CGPoint(), new CGSize(), new NSEvent(), pasteboard, this, false);
                    break;
            }
        }
    }
}
