// Stand-in for macOS/Xamarin.Mac: the AppKit alert, text field, open panel, pasteboard and drag
// types BellaTo calls. Dialogs are printed on standard output and answered on standard input
// (see Host.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Imitates AppKit's alerts, open panels, text fields, stack views, pasteboards and drag types
    /// on a terminal. Alerts and panels become Question steps for Host, which prints them and feeds
    /// each line of standard input to an Answer. A sheet's answer reaches its handler through the
    /// parent NSWindow.
    /// </summary>
    public enum NSAlertStyle : ulong
    {
        Warning = 0,
        Informational = 1,
        Critical = 2
    }

    public enum NSModalResponse : long
    {
        OK = 1,
        Cancel = 0,
        Stop = -1000,
        Abort = -1001,
        Continue = -1002
    }

    public enum NSUserInterfaceLayoutOrientation : long
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum NSStackViewGravity : long
    {
        Top = 1,
        Leading = 1,
        Center = 2,
        Bottom = 3,
        Trailing = 3
    }

    public class NSButton : NSView
    {
        internal NSButton(string title)
        {
            Title = title;
        }

        internal string Title { get; }

        public bool Hidden { get; set; }
    }

    public class NSTextField : NSView
    {
        public NSTextField(CGRect frameRect) : base(frameRect)
        {
        }

        public string PlaceholderString { get; set; }

        public string StringValue { get; set; }
    }

    public class NSSecureTextField : NSTextField
    {
        public NSSecureTextField(CGRect frameRect) : base(frameRect)
        {
        }
    }

    public class NSStackView : NSView
    {
        internal readonly List<NSView> Views = new List<NSView>();

        public NSStackView(CGRect frameRect) : base(frameRect)
        {
        }

        public NSUserInterfaceLayoutOrientation Orientation { get; set; }

        public void AddView(NSView view, NSStackViewGravity gravity)
        {
            // Gravity is ignored and nothing is laid out; the list only lets NSAlert find its text
            // fields.
            Views.Add(view);
        }
    }

    /// <summary>
    /// Printed as ALERT (TEXT, FIELD/SECURE, BUTTON); each text field and then the button are
    /// answered by a line of standard input. Button n returns 1000 + n - 1.
    /// </summary>
    public class NSAlert : NSObject
    {
        const int FIRST_BUTTON_RETURN = 1000;

        readonly List<NSButton> _buttons = new List<NSButton>();
        readonly NSWindow _window = new NSWindow(null, default(CGRect));

        public NSAlertStyle AlertStyle { get; set; }
        public string MessageText { get; set; }
        public string InformativeText { get; set; }
        public NSView AccessoryView { get; set; }

        /// <summary>
        /// If no button is added, the alert here offers none and refuses every answer, whereas
        /// AppKit's NSAlert shows a single OK button that returns 1000.
        /// </summary>
        public NSButton AddButton(string title)
        {
            var button = new NSButton(title);
            _buttons.Add(button);
            return button;
        }

        /// <summary>Waits for the answer, serving the main queue meanwhile, as a modal session does.</summary>
        public nint RunModal()
        {
            nint response = 0;
            bool answered = false;
            Host.Ask(Steps(code =>
            {
                response = code;
                answered = true;
                Host.Post(() => { });
            }));
            Host.RunUntil(() => answered);
            return response;
        }

        public void BeginSheet(NSWindow window, Action<NSModalResponse> onEnded)
        {
            _window.SheetEnded = code => onEnded((NSModalResponse)(long)code);
            window.BeginSheet(_window, Steps(code => window.SheetAnswered(_window, code)));
        }

        IEnumerable<Question> Steps(Action<nint> answered)
        {
            var fields = AccessoryView is NSStackView stack ? stack.Views.OfType<NSTextField>().ToList()
                : AccessoryView is NSTextField field ? new List<NSTextField> { field }
                : new List<NSTextField>();
            var steps = fields.Select(f => new Question
            {
                Kind = "FIELD",
                Owner = _window,
                Show = () =>
                {
                    if (f == fields[0])
                    {
                        ShowHeader();
                    }
                    Host.Write(f is NSSecureTextField ? "SECURE" : "FIELD", f.PlaceholderString ?? string.Empty);
                    if (!string.IsNullOrEmpty(f.StringValue))
                    {
                        Host.Write("DEFAULT", f.StringValue);
                    }
                },
                Answer = line =>
                {
                    f.StringValue = line;
                    return null;
                }
            }).ToList();

            steps.Add(new Question
            {
                Kind = "ALERT",
                Owner = _window,
                Show = () =>
                {
                    if (fields.Count == 0)
                    {
                        ShowHeader();
                    }
                    for (int i = 0; i < _buttons.Count; i++)
                    {
                        if (!_buttons[i].Hidden)
                        {
                            Host.Write("BUTTON", $"{i + 1} {_buttons[i].Title}");
                        }
                    }
                },
                Answer = line =>
                {
                    string answer = line.Trim();
                    int index = int.TryParse(answer, out int number) ? number - 1
                        : _buttons.FindIndex(b => !b.Hidden && string.Equals(b.Title, answer, StringComparison.OrdinalIgnoreCase));
                    if (index < 0 || index >= _buttons.Count || _buttons[index].Hidden)
                    {
                        return "no visible button " + answer;
                    }
                    answered(FIRST_BUTTON_RETURN + index);
                    return null;
                }
            });
            return steps;
        }

        void ShowHeader()
        {
            Host.Write("ALERT", MessageText ?? string.Empty);
            if (!string.IsNullOrEmpty(InformativeText))
            {
                Host.Write("TEXT", InformativeText);
            }
        }
    }

    /// <summary>
    /// Printed as PANEL; answered by a line of standard input: the chosen path(s), TAB-separated,
    /// or an empty line for Cancel. Returns 1 for OK and 0 for Cancel.
    /// </summary>
    public class NSOpenPanel : NSObject
    {
        readonly NSWindow _window = new NSWindow(null, default(CGRect));

        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public string Title { get; set; }
        public string Prompt { get; set; }
        public string Message { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];

        public void BeginSheet(NSWindow window, Action<nint> resultHandler)
        {
            _window.SheetEnded = resultHandler;
            window.BeginSheet(_window, new[] { Step(code => window.SheetAnswered(_window, code)) });
        }

        internal Question Step(Action<nint> answered)
        {
            return new Question
            {
                Kind = "PANEL",
                Owner = _window,
                Show = () =>
                {
                    Host.Write("PANEL", !string.IsNullOrEmpty(Prompt) ? Prompt : !string.IsNullOrEmpty(Title) ? Title : "Open");
                    if (!string.IsNullOrEmpty(Message))
                    {
                        Host.Write("TEXT", Message);
                    }
                },
                Answer = line =>
                {
                    if (line.Length == 0)
                    {
                        answered(0);
                        return null;
                    }

                    var paths = line.Split('\t').Select(Path.GetFullPath).ToList();
                    if (paths.Count > 1 && !AllowsMultipleSelection)
                    {
                        return "one item only";
                    }
                    foreach (string path in paths)
                    {
                        bool choosable = (CanChooseFiles && File.Exists(path)) || (CanChooseDirectories && Directory.Exists(path));
                        if (!choosable)
                        {
                            return "not a choosable " + (CanChooseDirectories ? (CanChooseFiles ? "file or folder" : "folder") : "file") + ": " + path;
                        }
                    }
                    Urls = paths.Select(p => new NSUrl(p, Directory.Exists(p))).ToArray();
                    answered(1);
                    return null;
                }
            };
        }
    }

    public interface INSPasteboardWriting
    {
    }

    public interface INSDraggingSource
    {
    }

    public interface INSFilePromiseProviderDelegate
    {
        string GetFileNameForDestination(NSFilePromiseProvider filePromiseProvider, string fileType);

        void WritePromiseToURL(NSFilePromiseProvider filePromiseProvider, NSUrl url, Action<NSError> completionHandler);
    }

    public class NSFilePromiseProvider : NSObject, INSPasteboardWriting
    {
        public string FileType { get; set; }

        public INSFilePromiseProviderDelegate Delegate { get; set; }
    }

    public class NSPasteboardItem : NSObject, INSPasteboardWriting
    {
        readonly Dictionary<string, NSData> _data = new Dictionary<string, NSData>();

        public NSData GetDataForType(string type)
        {
            return _data.TryGetValue(type, out var data) ? data : null;
        }

        public bool SetDataForType(NSData data, string type)
        {
            _data[type] = data;
            return true;
        }
    }

    public class NSPasteboard : NSObject
    {
        readonly List<INSPasteboardWriting> _items = new List<INSPasteboardWriting>();

        public static NSString NSPasteboardTypeString { get; } = new NSString("public.utf8-plain-text");

        public NSPasteboardItem[] PasteboardItems => _items.OfType<NSPasteboardItem>().ToArray();

        public nint ClearContents()
        {
            _items.Clear();
            // This always returns 0, whereas AppKit returns the pasteboard's change count, which
            // each clear increases.
            return 0;
        }

        public bool WriteObjects(INSPasteboardWriting[] objects)
        {
            _items.AddRange(objects);
            return true;
        }
    }

    public class NSDraggingInfo : NSObject
    {
        internal NSDraggingInfo(NSObject draggingSource, NSPasteboard draggingPasteboard)
        {
            DraggingSource = draggingSource;
            DraggingPasteboard = draggingPasteboard;
        }

        public NSObject DraggingSource { get; }
        public NSPasteboard DraggingPasteboard { get; }
    }

    public class NSDraggingItem : NSObject
    {
        public NSDraggingItem(INSPasteboardWriting pasteboardWriter)
        {
            Item = pasteboardWriter;
        }

        internal INSPasteboardWriting Item { get; }

        /// <summary>
        /// This does nothing here, whereas AppKit records the frame and contents for the drag
        /// image.
        /// </summary>
        public void SetDraggingFrame(CGRect frame, NSObject contents)
        {
        }
    }

    public class NSDraggingSession : NSObject
    {
        internal NSDraggingSession(NSDraggingItem[] items)
        {
            Items = items;
        }

        internal NSDraggingItem[] Items { get; }
    }

    public class NSImage : NSObject
    {
        public CGSize Size { get; set; }
    }

    public class NSEvent : NSObject
    {
        public CGPoint LocationInWindow { get; internal set; }
    }
}
