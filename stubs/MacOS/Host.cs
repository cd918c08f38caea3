// Stand-in for macOS/Xamarin.Mac (classic bindings). This assembly, named Xamarin.Mac, holds only
// the Foundation, AppKit, WebKit, CoreGraphics and MobileCoreServices types and members that the Mac
// client (BellaTo) calls, and does the host's part on a terminal. It is not a UI toolkit: nothing
// is drawn, no page is fetched and no JavaScript runs.
//
// The host's part: NSApplication.Main reads the app's Info.plist (NSMainStoryboardFile) and
// <name>.storyboard from the program's folder, creates the [Register]ed application delegate and
// the menu items of the storyboard, connects the [Outlet]s, calls DidFinishLaunching, shows the
// initial window with its view controller (ViewWillAppear), then runs the main-thread loop that
// serves InvokeOnMainThread/BeginInvokeOnMainThread (and await continuations begun on the main
// thread) until the app terminates: on end of input, or when the last window closes and the
// delegate's ApplicationShouldTerminateAfterLastWindowClosed says so.
//
// TERMINAL PROTOCOL
// Standard output: one item per line, "PREFIX: value" (a few bare words). In every value a
// backslash is written \\, a line feed \n and a carriage return \r, so an item stays on one line.
//   LAUNCHED                 launch is done (DidFinishLaunching called, initial window shown)
//   WINDOW: title            a window is shown            CLOSED: title   a window is closed
//   ALERT: message text      an alert (NSAlert) is shown; then
//   TEXT: informative text     (only when not empty)
//   FIELD: placeholder         a text field of the alert (SECURE: placeholder for a password field),
//   DEFAULT: text                its preset text (only when not empty), then ASK: FIELD
//   BUTTON: n title            each visible button, n its position (1 = first added), then ASK: ALERT
//   PANEL: prompt            an open panel (prompt, else title, else "Open"); TEXT: its message
//                            (only when not empty); then ASK: PANEL
//   ASK: FIELD|ALERT|PANEL   the app waits for the answer on a line of standard input
//   ENDED: ALERT|PANEL       the app closed the dialog itself (NSWindow.EndSheet): that ASK is void
//   JS: script               JavaScript the app evaluates in a web view
//   LOAD: url                a web view loads url (after its navigation delegate allowed it)
//   OPEN: url or path        a URL or file handed to the system (NSWorkspace OpenUrl/OpenFile)
//   NOTIFY: identifier       a notification is shown; then TITLE: title, TEXT: text (if any),
//                            ACTION: action button title (if any), OTHER: other button title (if any),
//                            EXTRA: title of each additional action
//   UNNOTIFY: identifier     a delivered notification is removed
//   CONFIRMED: true|false    answer of the page's confirm() (command JSCONFIRM)
//   CHOSEN: url<TAB>url...   answer of the page's file input (command FILEINPUT), empty if cancelled
//   DROPPED: path            a file promise of a drag was written to path (command DRAG); a failed
//                            one is reported as DROPPED: error path
//   ERROR: text              an input line was refused (after a refused answer the ASK is repeated)
//   TERMINATE                the app terminates (WillTerminate was called); the process exits with 0
// Standard input, one line at a time:
//   While an ASK is pending, the line is its answer:
//     FIELD   the field's text as typed (may be empty)
//     ALERT   the number or the title (any case) of a visible button
//     PANEL   the chosen path (several, where the panel allows, separated by TAB); empty = Cancel
//   Otherwise the line is a command, executed on the main thread:
//     MENU title               choose the main-menu item with this title (any case), else the first
//                              whose title contains it; its validator is asked first
//     OPENFILE path            the system opens a file with the app (delegate OpenFile)
//     CLICK identifier [action|other|extra]   the user clicks a shown notification (body, a button,
//                              or its additional action); the other button only dismisses it
//     NAVIGATE url             the page navigates to url (the navigation delegate decides)
//     NEWWINDOW url            the page opens url in a new window (UI delegate CreateWebView)
//     JSALERT text             the page calls alert(text)
//     JSCONFIRM text           the page calls confirm(text)
//     FILEINPUT [directories] [multiple]   the page's file input opens the open panel
//     DRAG folder TEXT         the user drags from the page, whose pasteboard holds the string TEXT
//                              (the page's drag data), and drops it on the local folder (a path
//                              without spaces): the app's file promises are asked to write there
//     NAME BODY                any other line: a script message named NAME with the string body
//                              BODY (the rest of the line after one space, may be empty) is posted
//                              to the web view's WKUserContentController, as the page's
//                              window.webkit.messageHandlers.NAME.postMessage(BODY) would
//   An empty line with no ASK pending is ignored. A line is an answer only if its ASK is already
//   printed, so a driver waits for "ASK:" before answering. End of input terminates the app.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AppKit;
using WebKit;

namespace Foundation
{
    /// <summary>
    /// A step that waits for a line of standard input. Answer returns null when the line is taken,
    /// else the reason it is refused.
    /// </summary>
    internal sealed class Question
    {
        internal string Kind;
        internal object Owner;
        internal Action Show;
        internal Func<string, string> Answer;
    }

    internal static class Host
    {
        static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action>();
        static readonly List<Question> Questions = new List<Question>();
        static readonly object OutputLock = new object();
        static Thread _mainThread;

        internal static bool IsMainThread => Thread.CurrentThread == _mainThread;

        internal static void Write(string prefix, string value = null)
        {
            lock (OutputLock)
            {
                Console.Out.WriteLine(value == null ? prefix : prefix + ": " + Escape(value));
                Console.Out.Flush();
            }
        }

        static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        internal static void Post(Action action)
        {
            MainQueue.Add(action);
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; on the main thread (or before the
        /// loop exists) it runs at once.
        /// </summary>
        internal static void Invoke(Action action)
        {
            if (_mainThread == null || IsMainThread)
            {
                action();
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                MainQueue.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        /// <summary>
        /// The main-thread loop; nested for modal dialogs, which keep serving the main queue.
        /// </summary>
        internal static void RunUntil(Func<bool> finished)
        {
            while (finished == null || !finished())
            {
                MainQueue.Take()();
            }
        }

        internal static void Run()
        {
            _mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
        }

        internal static void StartInput()
        {
            new Thread(ReadInput) { IsBackground = true, Name = "stdin" }.Start();
        }

        /// <summary>
        /// Queues the steps of one dialog together, so that no other dialog's steps come between.
        /// A step is shown when it reaches the head of the queue.
        /// </summary>
        internal static void Ask(IEnumerable<Question> steps)
        {
            lock (Questions)
            {
                bool wasEmpty = Questions.Count == 0;
                Questions.AddRange(steps);
                if (wasEmpty)
                {
                    ShowHead();
                }
            }
        }

        /// <summary>
        /// Drops the steps of a dialog the app closed itself.
        /// </summary>
        internal static void Withdraw(object owner)
        {
            lock (Questions)
            {
                if (Questions.Count == 0)
                {
                    return;
                }
                var head = Questions[0];
                Questions.RemoveAll(q => q.Owner == owner);
                if (head.Owner == owner)
                {
                    Write("ENDED", head.Kind == "PANEL" ? "PANEL" : "ALERT");
                    ShowHead();
                }
            }
        }

        static void ShowHead()
        {
            if (Questions.Count > 0)
            {
                lock (OutputLock)
                {
                    Questions[0].Show?.Invoke();
                    Write("ASK", Questions[0].Kind);
                }
            }
        }

        static bool TryAnswer(string line)
        {
            lock (Questions)
            {
                if (Questions.Count == 0)
                {
                    return false;
                }
                var question = Questions[0];
                string refusal = question.Answer(line);
                if (refusal != null)
                {
                    Write("ERROR", refusal);
                    Write("ASK", question.Kind);
                    return true;
                }
                Questions.Remove(question);
                ShowHead();
                return true;
            }
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!TryAnswer(line) && line.Length > 0)
                {
                    string command = line;
                    Post(() => Execute(command));
                }
            }
            Post(NSApplication.SharedApplication.Terminate);
        }

        static void Execute(string line)
        {
            int space = line.IndexOf(' ');
            string name = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1);
            var webView = WKWebView.Main;

            switch (name)
            {
                case "MENU":
                    NSApplication.SharedApplication.ChooseMenuItem(rest);
                    break;
                case "OPENFILE":
                    NSApplication.SharedApplication.OpenFile(rest);
                    break;
                case "CLICK":
                    NSUserNotificationCenter.DefaultUserNotificationCenter.Click(rest);
                    break;
                case "NAVIGATE":
                case "NEWWINDOW":
                case "JSALERT":
                case "JSCONFIRM":
                case "FILEINPUT":
                case "DRAG":
                    if (webView == null)
                    {
                        Write("ERROR", "no web view");
                    }
                    else
                    {
                        webView.PageAction(name, rest);
                    }
                    break;
                default:
                    if (!WKUserContentController.Deliver(name, rest))
                    {
                        Write("ERROR", "no script message handler named " + name);
                    }
                    break;
            }
        }

        sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => Host.Post(() => callback(state));

            public override void Send(SendOrPostCallback callback, object state) => Invoke(() => callback(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
