using CefSharp;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace UtopiaWindowsDesktopClient.Classes
{
    /// <summary>
    /// Drives CEF's message loop on the WPF dispatcher (CefSettings.ExternalMessagePump): CEF asks for
    /// work through OnScheduleMessagePumpWork from any thread, and a timer covers the idle time.
    /// </summary>
    public class WebBrowserProcessHandler : IBrowserProcessHandler
    {
        /// <summary>
        /// 30 passes a second when CEF asks for none sooner.
        /// </summary>
        private const int MaxTimerDelayInMs = 1000 / 30;

        private readonly Dispatcher dispatcher;
        private readonly DispatcherTimer timer;

        public WebBrowserProcessHandler(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(MaxTimerDelayInMs), DispatcherPriority.Render, (sender, e) => Cef.DoMessageLoopWork(), dispatcher);
            timer.Start();
        }

        public void OnContextInitialized()
        {
        }

        /// <summary>
        /// delay is in milliseconds; zero or less means now. Delays the timer covers anyway are left
        /// to it.
        /// </summary>
        public void OnScheduleMessagePumpWork(long delay)
        {
            if (delay <= 0)
            {
                dispatcher.InvokeAsync(() => Cef.DoMessageLoopWork(), DispatcherPriority.Normal);
            }
            else if (delay < MaxTimerDelayInMs)
            {
                Task.Delay((int)delay).ContinueWith(t => dispatcher.InvokeAsync(() => Cef.DoMessageLoopWork(), DispatcherPriority.Normal));
            }
        }

        public void Dispose()
        {
            if (dispatcher.CheckAccess())
            {
                timer.Stop();
            }
            else
            {
                dispatcher.Invoke(() => timer.Stop());
            }
        }
    }
}
