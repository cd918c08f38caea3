// Stand-in for CefSharp / CefSharp.Core (Chromium Embedded Framework host): only the members the
// Zenvivo WPF client calls. There is no browser engine behind it.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>
    /// Process-wide start and stop of the (absent) browser engine. Initialize keeps the process
    /// handler and tells it the context is ready; Shutdown releases it.
    /// </summary>
    public static class Cef
    {
        private static IBrowserProcessHandler processHandler;

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettingsBase cefSettings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            if (IsInitialized)
            {
                throw new InvalidOperationException("Cef.Initialize can only be called once per process.");
            }

            processHandler = browserProcessHandler;
            IsInitialized = true;
            processHandler?.OnContextInitialized();
            return true;
        }

        /// <summary>
        /// One pass of the message loop; with no engine there is no work to do.
        /// </summary>
        public static void DoMessageLoopWork()
        {
        }

        public static void Shutdown()
        {
            if (IsInitialized)
            {
                processHandler?.Dispose();
                processHandler = null;
                IsInitialized = false;
            }
        }
    }

    public class CefSettingsBase
    {
        public string CachePath { get; set; }
        public bool MultiThreadedMessageLoop { get; set; } = true;
        public bool ExternalMessagePump { get; set; }
        public CommandLineArgDictionary CefCommandLineArgs { get; } = new CommandLineArgDictionary();

        public void DisableGpuAcceleration()
        {
            if (!CefCommandLineArgs.ContainsKey("disable-gpu"))
            {
                CefCommandLineArgs.Add("disable-gpu", "1");
            }
            if (!CefCommandLineArgs.ContainsKey("disable-gpu-compositing"))
            {
                CefCommandLineArgs.Add("disable-gpu-compositing", "1");
            }
        }
    }

    public class CommandLineArgDictionary : Dictionary<string, string>
    {
    }

    public interface IBrowserProcessHandler : IDisposable
    {
        void OnContextInitialized();
        void OnScheduleMessagePumpWork(long delay);
    }
}
