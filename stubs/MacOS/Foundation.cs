// Stand-in for macOS/Xamarin.Mac: the Foundation types and members BellaTo calls (see Host.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute()
        {
        }

        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string selector)
        {
            Selector = selector;
        }

        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OutletAttribute : Attribute
    {
        public OutletAttribute()
        {
        }

        public OutletAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public sealed class NSObjectFlag
    {
        NSObjectFlag()
        {
        }
    }

    public class NSObject : IDisposable
    {
        public NSObject()
        {
        }

        protected NSObject(NSObjectFlag x)
        {
        }

        /// <summary>
        /// The handle is ignored in this stub, whereas in Xamarin.Mac this constructor wraps the
        /// native object the handle points to.
        /// </summary>
        protected internal NSObject(IntPtr handle)
        {
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void InvokeOnMainThread(Action action) => Host.Invoke(action);

        /// <summary>Queues the action on the main thread.</summary>
        public void BeginInvokeOnMainThread(Action action) => Host.Post(action);

        /// <summary>
        /// Dispose does nothing in this stub, whereas Xamarin.Mac's NSObject.Dispose releases the
        /// Objective-C object it wraps.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class NSCoder : NSObject
    {
    }

    public class NSNotification : NSObject
    {
        internal NSNotification(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public class NSError : NSObject
    {
        /// <summary>
        /// This stub drops the domain and the code, so the error keeps neither, unlike Xamarin.Mac,
        /// where NSError exposes them as Domain and Code.
        /// </summary>
        public NSError(NSString domain, nint code)
        {
        }

        public static NSString CocoaErrorDomain { get; } = new NSString("NSCocoaErrorDomain");
    }

    public class NSOperationQueue : NSObject
    {
    }

    public class NSString : NSObject
    {
        readonly string _value;

        public NSString(string str)
        {
            _value = str;
        }

        public static implicit operator string(NSString str) => str?._value;

        public override string ToString() => _value;
    }

    public class NSData : NSObject
    {
        readonly byte[] _bytes;

        internal NSData(byte[] bytes)
        {
            _bytes = bytes;
        }

        public override string ToString() => Encoding.UTF8.GetString(_bytes);
    }

    public class NSArray : NSObject
    {
        readonly NSObject[] _items;

        internal NSArray(IEnumerable<NSObject> items)
        {
            _items = items.ToArray();
        }

        public nuint Count => (nuint)_items.Length;

        public T GetItem<T>(nuint index) where T : NSObject => (T)_items[(int)index];
    }

    public class NSSet<TKey> : NSObject where TKey : class
    {
        public NSSet(params TKey[] objs)
        {
            Items = new HashSet<TKey>(objs);
        }

        internal HashSet<TKey> Items { get; }
    }

    public class NSDictionary : NSObject
    {
        internal NSDictionary(IDictionary<string, string> values)
        {
            Values = new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
        }

        internal Dictionary<string, string> Values { get; }
    }

    public class NSUrl : NSObject
    {
        readonly string _absoluteString;

        public NSUrl(string urlString)
        {
            _absoluteString = urlString;
        }

        /// <summary>A file URL for a local path.</summary>
        public NSUrl(string path, bool isDir)
        {
            string fullPath = System.IO.Path.GetFullPath(path);
            _absoluteString = new Uri(fullPath).AbsoluteUri + (isDir && !fullPath.EndsWith("/") ? "/" : string.Empty);
        }

        /// <summary>Null when the string is no URL.</summary>
        public static NSUrl FromString(string s)
        {
            return Uri.TryCreate(s, UriKind.RelativeOrAbsolute, out _) ? new NSUrl(s) : null;
        }

        public string AbsoluteString => _absoluteString;

        public string Scheme => Uri.TryCreate(_absoluteString, UriKind.Absolute, out var uri) ? uri.Scheme : null;

        public string Path
        {
            get
            {
                if (!Uri.TryCreate(_absoluteString, UriKind.Absolute, out var uri))
                {
                    return null;
                }
                string path = Uri.UnescapeDataString(uri.AbsolutePath);
                return path.Length > 1 ? path.TrimEnd('/') : path;
            }
        }

        public override string ToString() => _absoluteString;
    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest(NSUrl url)
        {
            Url = url;
        }

        public NSUrl Url { get; }
    }

    public class NSUrlResponse : NSObject
    {
        internal NSUrlResponse(NSUrl url)
        {
            Url = url;
        }

        public NSUrl Url { get; }
    }

    public class NSHttpUrlResponse : NSUrlResponse
    {
        internal NSHttpUrlResponse(NSUrl url, NSDictionary headers) : base(url)
        {
            AllHeaderFields = headers;
        }

        public NSDictionary AllHeaderFields { get; }
    }

    public class NSHttpCookie : NSObject
    {
        public NSHttpCookie(Cookie cookie)
        {
            Cookie = cookie;
        }

        internal Cookie Cookie { get; }

        /// <summary>The cookies the Set-Cookie header of a response sets for url.</summary>
        public static NSHttpCookie[] CookiesWithResponseHeaderFields(NSDictionary headerFields, NSUrl url)
        {
            var uri = new Uri(url.AbsoluteString);
            var container = new CookieContainer();
            if (headerFields.Values.TryGetValue("Set-Cookie", out string setCookie))
            {
                container.SetCookies(uri, setCookie);
            }
            return container.GetCookies(uri).Cast<Cookie>().Select(cookie => new NSHttpCookie(cookie)).ToArray();
        }
    }

    public class NSUrlQueryItem : NSObject
    {
        internal NSUrlQueryItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class NSUrlComponents : NSObject
    {
        readonly string _query;

        public NSUrlComponents(string url)
        {
            int queryStart = url?.IndexOf('?') ?? -1;
            if (queryStart >= 0)
            {
                int fragmentStart = url.IndexOf('#', queryStart);
                _query = fragmentStart < 0 ? url.Substring(queryStart + 1) : url.Substring(queryStart + 1, fragmentStart - queryStart - 1);
            }
        }

        /// <summary>Null when the URL has no query.</summary>
        public NSUrlQueryItem[] QueryItems => _query?.Split('&').Select(pair =>
        {
            int equals = pair.IndexOf('=');
            return equals < 0
                ? new NSUrlQueryItem(Uri.UnescapeDataString(pair), null)
                : new NSUrlQueryItem(Uri.UnescapeDataString(pair.Substring(0, equals)), Uri.UnescapeDataString(pair.Substring(equals + 1)));
        }).ToArray();
    }

    /// <summary>
    /// The app's bundle: the program's folder, with the Info.plist beside the program.
    /// </summary>
    public class NSBundle : NSObject
    {
        Dictionary<string, string> _infoDictionary;

        NSBundle(string path)
        {
            BundlePath = path;
        }

        public static NSBundle MainBundle { get; } = new NSBundle(AppDomain.CurrentDomain.BaseDirectory);

        internal string BundlePath { get; }

        /// <summary>The value of a key of Info.plist, null when the key is missing.</summary>
        public NSObject ObjectForInfoDictionary(string key)
        {
            if (_infoDictionary == null)
            {
                var dictionary = new Dictionary<string, string>();
                var keys = XDocument.Load(Path.Combine(BundlePath, "Info.plist")).Root.Element("dict").Elements("key");
                foreach (var keyElement in keys)
                {
                    // Each value is kept as the plain text of the element after its key, so
                    // ObjectForInfoDictionary gives an NSString even for a boolean, number, array
                    // or dict entry (an empty one for <true/>), whereas Xamarin.Mac gives an
                    // NSNumber, NSArray or NSDictionary for those.
                    dictionary[keyElement.Value] = (keyElement.ElementsAfterSelf().FirstOrDefault()?.Value);
                }
                _infoDictionary = dictionary;
            }
            return _infoDictionary.TryGetValue(key, out string value) && value != null ? new NSString(value) : null;
        }
    }

    public enum NSUserNotificationActivationType : long
    {
        None = 0,
        ContentsClicked = 1,
        ActionButtonClicked = 2,
        Replied = 3,
        AdditionalActionClicked = 4
    }

    public class NSUserNotification : NSObject
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public string InformativeText { get; set; }
        public bool HasActionButton { get; set; }
        public string ActionButtonTitle { get; set; }
        public string OtherButtonTitle { get; set; }
        public NSUserNotificationAction[] AdditionalActions { get; set; }
        public NSUserNotificationActivationType ActivationType { get; internal set; }
    }

    public class NSUserNotificationAction : NSObject
    {
        public static NSUserNotificationAction GetAction(string identifier, string title) => new NSUserNotificationAction { Identifier = identifier, Title = title };

        public string Identifier { get; private set; }
        public string Title { get; private set; }
    }

    public class UNCDidActivateNotificationEventArgs : EventArgs
    {
        internal UNCDidActivateNotificationEventArgs(NSUserNotification notification)
        {
            Notification = notification;
        }

        public NSUserNotification Notification { get; }
    }

    public delegate bool UNCShouldPresentNotification(NSUserNotificationCenter center, NSUserNotification notification);

    /// <summary>
    /// Shows a delivered notification (NOTIFY on standard output) when ShouldPresentNotification
    /// says so, as macOS does for the app in front; CLICK on standard input activates it.
    /// </summary>
    public class NSUserNotificationCenter : NSObject
    {
        readonly List<NSUserNotification> _delivered = new List<NSUserNotification>();

        public static NSUserNotificationCenter DefaultUserNotificationCenter { get; } = new NSUserNotificationCenter();

        public event EventHandler<UNCDidActivateNotificationEventArgs> DidActivateNotification;

        public UNCShouldPresentNotification ShouldPresentNotification { get; set; }

        public NSUserNotification[] DeliveredNotifications
        {
            get
            {
                lock (_delivered)
                {
                    return _delivered.ToArray();
                }
            }
        }

        public void DeliverNotification(NSUserNotification notification)
        {
            lock (_delivered)
            {
                _delivered.RemoveAll(n => n.Identifier == notification.Identifier);
                _delivered.Add(notification);
            }

            // Nothing is shown unless a ShouldPresentNotification delegate returns true; macOS
            // asks that delegate only while the app is in front and shows the notification anyway
            // when the app is in the background.
            if (ShouldPresentNotification?.Invoke(this, notification) ?? false)
            {
                Host.Invoke(() =>
                {
                    Host.Write("NOTIFY", notification.Identifier);
                    Host.Write("TITLE", notification.Title ?? string.Empty);
                    if (!string.IsNullOrEmpty(notification.InformativeText))
                    {
                        Host.Write("TEXT", notification.InformativeText);
                    }
                    if (notification.HasActionButton)
                    {
                        Host.Write("ACTION", notification.ActionButtonTitle ?? string.Empty);
                    }
                    if (!string.IsNullOrEmpty(notification.OtherButtonTitle))
                    {
                        Host.Write("OTHER", notification.OtherButtonTitle);
                    }
                    foreach (var action in notification.AdditionalActions ?? new NSUserNotificationAction[0])
                    {
                        Host.Write("EXTRA", action.Title);
                    }
                });
            }
        }

        public void RemoveDeliveredNotification(NSUserNotification notification)
        {
            bool removed;
            lock (_delivered)
            {
                removed = _delivered.Remove(notification);
            }
            if (removed)
            {
                Host.Write("UNNOTIFY", notification.Identifier);
            }
        }

        public void RemoveAllDeliveredNotifications()
        {
            foreach (var notification in DeliveredNotifications)
            {
                RemoveDeliveredNotification(notification);
            }
        }

        /// <summary>"identifier [action|other|extra]": the user clicks the notification's body, a button or
        /// its additional action. The other button only dismisses it, and the delegate hears nothing.</summary>
        internal void Click(string arguments)
        {
            string[] parts = arguments.Split(' ');
            var notification = DeliveredNotifications.FirstOrDefault(n => n.Identifier == parts[0]);
            if (notification == null)
            {
                Host.Write("ERROR", "no delivered notification " + parts[0]);
                return;
            }

            string part = parts.Length > 1 ? parts[1].ToLowerInvariant() : string.Empty;
            if (part == "other")
            {
                RemoveDeliveredNotification(notification);
                return;
            }
            if (part == "extra" && (notification.AdditionalActions == null || notification.AdditionalActions.Length == 0))
            {
                Host.Write("ERROR", "no additional action on " + parts[0]);
                return;
            }
            notification.ActivationType = part == "action" ? NSUserNotificationActivationType.ActionButtonClicked
                : part == "extra" ? NSUserNotificationActivationType.AdditionalActionClicked
                : NSUserNotificationActivationType.ContentsClicked;
            DidActivateNotification?.Invoke(this, new UNCDidActivateNotificationEventArgs(notification));
        }
    }
}
