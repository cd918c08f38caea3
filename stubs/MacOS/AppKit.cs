// Stand-in for macOS/Xamarin.Mac: the AppKit application, window, view and menu types BellaTo
// calls, doing the host's part on a terminal (see Host.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Imitates the AppKit application, window, view, storyboard and workspace types on a terminal.
    /// NSApplication.Main reads the main storyboard's XML, builds its scenes by reflection onto the
    /// app's [Register]ed classes, shows the initial window and then serves Host's loop. Windows,
    /// sheets, opened URLs and drops are reported through Host.Write instead of being drawn.
    /// </summary>
    public class NSApplication : NSObject
    {
        readonly List<NSWindow> _windows = new List<NSWindow>();

        NSApplication()
        {
        }

        public static NSApplication SharedApplication { get; } = new NSApplication();

        internal NSApplicationDelegate Delegate { get; set; }

        internal List<NSMenuItem> MenuItems { get; } = new List<NSMenuItem>();

        /// <summary>The open windows, in the order they were shown.</summary>
        public NSWindow[] DangerousWindows
        {
            get
            {
                lock (_windows)
                {
                    return _windows.ToArray();
                }
            }
        }

        /// <summary>
        /// This does nothing here, whereas in Xamarin.Mac Init sets up the native runtime before
        /// any AppKit call.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Launches the app from its main storyboard and runs the main-thread loop; it does not
        /// return (the process exits on terminate).
        /// </summary>
        public static void Main(string[] args)
        {
            var app = SharedApplication;
            Host.Run();

            var storyboard = NSStoryboard.FromName(NSBundle.MainBundle.ObjectForInfoDictionary("NSMainStoryboardFile").ToString(), null);
            storyboard.LoadApplicationScene(app);

            app.Delegate?.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification"));
            (storyboard.InstantiateInitialController() as NSWindowController)?.ShowWindow(app);
            Host.Write("LAUNCHED");

            Host.StartInput();
            Host.RunUntil(null);
        }

        internal void AddWindow(NSWindow window)
        {
            lock (_windows)
            {
                _windows.Add(window);
            }
        }

        internal bool RemoveWindow(NSWindow window)
        {
            lock (_windows)
            {
                return _windows.Remove(window);
            }
        }

        /// <summary>
        /// Unlike AppKit's terminate, this asks the delegate nothing before quitting: it goes
        /// straight to WillTerminate and ends the process with exit code 0.
        /// </summary>
        internal void Terminate()
        {
            Delegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification"));
            Host.Write("TERMINATE");
            Environment.Exit(0);
        }

        /// <summary>The user chooses a menu item: exact title first, else the first containing it.</summary>
        internal void ChooseMenuItem(string title)
        {
            var item = MenuItems.FirstOrDefault(i => string.Equals(i.Title, title, StringComparison.OrdinalIgnoreCase))
                ?? MenuItems.FirstOrDefault(i => title.Length > 0 && (i.Title ?? string.Empty).IndexOf(title, StringComparison.OrdinalIgnoreCase) >= 0);

            if (item == null)
            {
                Host.Write("ERROR", "no menu item " + title);
            }
            else if (!(item.ValidateMenuItem?.Invoke(item) ?? true))
            {
                Host.Write("ERROR", "menu item disabled: " + item.Title);
            }
            else
            {
                item.Activate();
            }
        }

        /// <summary>The system opens a file with the app.</summary>
        internal void OpenFile(string path)
        {
            if (!(Delegate?.OpenFile(this, Path.GetFullPath(path)) ?? false))
            {
                Host.Write("ERROR", "the app could not open " + path);
            }
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }

        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender)
        {
            return false;
        }

        public virtual bool OpenFile(NSApplication sender, string filename)
        {
            return false;
        }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; }

        public event EventHandler Activated;

        public Func<NSMenuItem, bool> ValidateMenuItem { get; set; }

        internal void Activate()
        {
            Activated?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NSView : NSObject
    {
        public NSView()
        {
        }

        public NSView(CGRect frameRect)
        {
            Frame = frameRect;
        }

        /// <summary>
        /// The coder is ignored here, while AppKit decodes the view's state from it.
        /// </summary>
        public NSView(NSCoder coder)
        {
        }

        protected NSView(NSObjectFlag t) : base(t)
        {
        }

        protected internal NSView(IntPtr handle) : base(handle)
        {
        }

        public CGRect Frame { get; set; }

        public NSWindow Window { get; internal set; }

        /// <summary>An ordinary drag: a terminal has nowhere to drop it.</summary>
        public virtual void DragImage(NSImage anImage, CGPoint viewLocation, CGSize initialOffset, NSEvent theEvent, NSPasteboard pboard, NSObject sourceObj, bool slideFlag)
        {
        }

        public virtual bool PerformDragOperation(NSDraggingInfo sender)
        {
            return false;
        }

        /// <summary>The local folder the current drag is dropped on (command DRAG).</summary>
        internal string DropFolder { get; set; }

        /// <summary>
        /// The drop on DropFolder: each file promise gives its file name and is asked to write
        /// the file there, as Finder asks.
        /// </summary>
        public NSDraggingSession BeginDraggingSession(NSDraggingItem[] items, NSEvent theEvent, INSDraggingSource source)
        {
            // Unlike AppKit, which returns at once and lets the user drop later, this resolves
            // every file promise into DropFolder before returning.
            foreach (var provider in items.Select(i => i.Item).OfType<NSFilePromiseProvider>())
            {
                string path = Path.Combine(DropFolder, provider.Delegate.GetFileNameForDestination(provider, provider.FileType));
                provider.Delegate.WritePromiseToURL(provider, new NSUrl(path, false), error => Host.Write("DROPPED", error == null ? path : "error " + path));
            }
            return new NSDraggingSession(items);
        }

        /// <summary>Views here are not laid out, so window and view coordinates are the same.</summary>
        public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView)
        {
            return aPoint;
        }
    }

    public class NSProgressIndicator : NSView
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; } = 100;
        public double DoubleValue { get; set; }

        /// <summary>
        /// Both animation calls do nothing here, while AppKit starts and stops the indicator's
        /// animation.
        /// </summary>
        public void StartAnimation(NSObject sender)
        {
        }

        public void StopAnimation(NSObject sender)
        {
        }
    }

    public class NSViewController : NSObject
    {
        NSView _view;

        public NSViewController()
        {
        }

        protected internal NSViewController(IntPtr handle) : base(handle)
        {
        }

        internal NSWindow HostWindow { get; set; }

        public NSView View
        {
            get => _view;
            set
            {
                _view = value;
                if (value != null && HostWindow != null)
                {
                    value.Window = HostWindow;
                }
            }
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }
    }

    public class NSWindow : NSObject
    {
        readonly List<NSWindow> _sheets = new List<NSWindow>();

        internal NSWindow(string title, CGRect frame)
        {
            Title = title;
            Frame = frame;
        }

        internal string Title { get; }

        internal NSViewController ContentViewController { get; set; }

        internal Action<nint> SheetEnded { get; set; }

        public CGRect Frame { get; private set; }

        public CGSize MinSize { get; set; }

        public NSWindow AttachedSheet
        {
            get
            {
                lock (_sheets)
                {
                    return _sheets.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// The display and animate flags are ignored, so only the stored frame changes and nothing
        /// is redrawn.
        /// </summary>
        public void SetFrame(CGRect frameRect, bool display)
        {
            Frame = frameRect;
        }

        public void SetFrame(CGRect frameRect, bool display, bool animate)
        {
            Frame = frameRect;
        }

        public void SetContentSize(CGSize size)
        {
            // Here the content size becomes the whole frame size, with no room for a title bar,
            // whereas AppKit sizes the content area and grows the frame around it.
            Frame = new CGRect(Frame.X, Frame.Y, size.Width, size.Height);
        }

        /// <summary>A terminal has no screen to centre on.</summary>
        public void Center()
        {
        }

        internal void Show()
        {
            if (NSApplication.SharedApplication.DangerousWindows.Contains(this))
            {
                return;
            }
            NSApplication.SharedApplication.AddWindow(this);
            Host.Write("WINDOW", Title ?? string.Empty);
            if (ContentViewController != null)
            {
                ContentViewController.HostWindow = this;
                ContentViewController.View = ContentViewController.View;
                ContentViewController.ViewWillAppear();
            }
        }

        public void Close()
        {
            var app = NSApplication.SharedApplication;
            if (!app.DangerousWindows.Contains(this))
            {
                return;
            }
            ContentViewController?.ViewWillDisappear();
            app.RemoveWindow(this);
            Host.Write("CLOSED", Title ?? string.Empty);

            if (app.DangerousWindows.Length == 0 && (app.Delegate?.ApplicationShouldTerminateAfterLastWindowClosed(app) ?? false))
            {
                Host.Post(app.Terminate);
            }
        }

        /// <summary>Attaches a dialog's sheet; its steps wait on standard input.</summary>
        internal void BeginSheet(NSWindow sheet, IEnumerable<Question> steps)
        {
            lock (_sheets)
            {
                _sheets.Add(sheet);
            }
            Host.Ask(steps);
        }

        /// <summary>Closes an attached sheet with a return code; its handler runs on the main thread.</summary>
        public void EndSheet(NSWindow sheetWindow, nint returnCode)
        {
            lock (_sheets)
            {
                if (sheetWindow == null || !_sheets.Contains(sheetWindow))
                {
                    throw new ArgumentException("The window has no such sheet attached.", nameof(sheetWindow));
                }
            }
            Host.Withdraw(sheetWindow);
            SheetAnswered(sheetWindow, returnCode);
        }

        internal void SheetAnswered(NSWindow sheetWindow, nint returnCode)
        {
            lock (_sheets)
            {
                if (!_sheets.Remove(sheetWindow))
                {
                    return;
                }
            }
            Host.Post(() => sheetWindow.SheetEnded?.Invoke(returnCode));
        }
    }

    public class NSWindowController : NSObject
    {
        internal NSWindow Window { get; set; }

        public NSViewController ContentViewController { get; internal set; }

        public void ShowWindow(NSObject sender)
        {
            Window.ContentViewController = ContentViewController;
            Window.Show();
        }
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        /// <summary>
        /// This only prints the URL and always reports success, whereas AppKit hands the URL to its
        /// default app.
        /// </summary>
        public bool OpenUrl(NSUrl url)
        {
            Host.Write("OPEN", url.AbsoluteString);
            return true;
        }

        public bool OpenFile(string fullPath)
        {
            Host.Write("OPEN", fullPath);
            // This reports success when the path exists, without launching anything, unlike
            // AppKit.
            return File.Exists(fullPath) || Directory.Exists(fullPath);
        }
    }

    /// <summary>
    /// Reads Xcode's storyboard XML: scenes, their objects (application, customObject, menuItem,
    /// windowController, window, viewController, view, progressIndicator), outlet connections and
    /// the window content segue. Custom classes are the app's [Register]ed types.
    /// </summary>
    public class NSStoryboard : NSObject
    {
        readonly System.Xml.Linq.XDocument _document;

        NSStoryboard(System.Xml.Linq.XDocument document)
        {
            _document = document;
        }

        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            var bundle = storyboardBundleOrNil ?? NSBundle.MainBundle;
            // This loads Xcode's .storyboard XML source from the bundle folder, whereas AppKit's
            // FromName reads the compiled storyboard.
            return new NSStoryboard(System.Xml.Linq.XDocument.Load(Path.Combine(bundle.BundlePath, name + ".storyboard")));
        }

        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            var element = _document.Descendants().FirstOrDefault(e => (string)e.Attribute("storyboardIdentifier") == identifier)
                ?? throw new ArgumentException($"Storyboard doesn't contain a controller with identifier '{identifier}'", nameof(identifier));
            return Instantiate(element);
        }

        internal NSObject InstantiateInitialController()
        {
            string id = (string)_document.Root.Attribute("initialViewController");
            return id == null ? null : Instantiate(ElementById(id));
        }

        /// <summary>Creates the application scene: the delegate and the main menu's items.</summary>
        internal void LoadApplicationScene(NSApplication app)
        {
            var application = _document.Descendants("application").First();
            var objects = InstantiateScene(application.Ancestors("scene").First());
            app.MenuItems.AddRange(application.Descendants("menuItem").Select(e => (NSMenuItem)objects[(string)e.Attribute("id")]));
        }

        System.Xml.Linq.XElement ElementById(string id)
        {
            return _document.Descendants().First(e => (string)e.Attribute("id") == id);
        }

        NSObject Instantiate(System.Xml.Linq.XElement element)
        {
            return InstantiateScene(element.Ancestors("scene").First())[(string)element.Attribute("id")];
        }

        Dictionary<string, NSObject> InstantiateScene(System.Xml.Linq.XElement scene)
        {
            var objects = new Dictionary<string, NSObject>();
            var elements = scene.Element("objects").Descendants().Where(e => e.Attribute("id") != null).ToList();

            foreach (var element in elements)
            {
                var created = Create(element);
                if (created != null)
                {
                    objects[(string)element.Attribute("id")] = created;
                }
            }

            foreach (var element in elements.Where(e => objects.ContainsKey((string)e.Attribute("id"))))
            {
                var owner = objects[(string)element.Attribute("id")];
                string key = (string)element.Attribute("key");
                if (key == "window" && objects.TryGetValue((string)element.Parent.Attribute("id"), out var windowController))
                {
                    ((NSWindowController)windowController).Window = (NSWindow)owner;
                }
                if (key == "view" && objects.TryGetValue((string)element.Parent.Attribute("id"), out var viewController))
                {
                    ((NSViewController)viewController).View = (NSView)owner;
                }

                var connections = element.Element("connections");
                if (connections == null)
                {
                    continue;
                }
                foreach (var outlet in connections.Elements("outlet"))
                {
                    SetOutlet(owner, (string)outlet.Attribute("property"), objects[(string)outlet.Attribute("destination")]);
                }
                foreach (var segue in connections.Elements("segue").Where(s => (string)s.Attribute("relationship") == "window.shadowedContentViewController"))
                {
                    ((NSWindowController)owner).ContentViewController = (NSViewController)Instantiate(ElementById((string)segue.Attribute("destination")));
                }
            }

            return objects;
        }

        static NSObject Create(System.Xml.Linq.XElement element)
        {
            string customClass = (string)element.Attribute("customClass");
            if (customClass != null && RegisteredTypes.TryGetValue(customClass, out var type))
            {
                var handleConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr) }, null);
                return handleConstructor != null
                    ? (NSObject)handleConstructor.Invoke(new object[] { IntPtr.Zero })
                    : (NSObject)Activator.CreateInstance(type, true);
            }

            switch (element.Name.LocalName)
            {
                case "application":
                    return NSApplication.SharedApplication;
                case "menuItem":
                    return new NSMenuItem { Title = (string)element.Attribute("title") };
                case "windowController":
                    return new NSWindowController();
                case "window":
                    return new NSWindow((string)element.Attribute("title"), ReadRect(element, "contentRect"));
                case "viewController":
                    return new NSViewController();
                case "view":
                    return new NSView(ReadRect(element, "frame"));
                case "progressIndicator":
                    return new NSProgressIndicator();
                default:
                    return null;
            }
        }

        static CGRect ReadRect(System.Xml.Linq.XElement element, string key)
        {
            var rect = element.Elements("rect").FirstOrDefault(r => (string)r.Attribute("key") == key);
            double Read(string name) => double.Parse((string)rect?.Attribute(name) ?? "0", System.Globalization.CultureInfo.InvariantCulture);
            return new CGRect(Read("x"), Read("y"), Read("width"), Read("height"));
        }

        static void SetOutlet(NSObject owner, string name, NSObject value)
        {
            if (owner is NSApplication application && name == "delegate")
            {
                application.Delegate = (NSApplicationDelegate)value;
                return;
            }

            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var outlet = property.GetCustomAttribute<OutletAttribute>();
                    if (outlet != null && (outlet.Name ?? property.Name) == name)
                    {
                        property.SetValue(owner, value);
                        return;
                    }
                }
            }

            throw new InvalidOperationException($"[<{owner.GetType().Name}> setValue:forUndefinedKey:]: this class is not key value coding-compliant for the key {name}.");
        }

        static Dictionary<string, Type> _registeredTypes;

        /// <summary>The [Register]ed classes of the loaded assemblies built against this one.</summary>
        static Dictionary<string, Type> RegisteredTypes => _registeredTypes ?? (_registeredTypes = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == typeof(NSObject).Assembly.GetName().Name))
            .SelectMany(a => a.GetTypes())
            .Select(t => new { Type = t, Register = t.GetCustomAttribute<RegisterAttribute>() })
            .Where(r => r.Register != null)
            .ToDictionary(r => r.Register.Name ?? r.Type.Name, r => r.Type));
    }
}
