/*
 * Treats the first window in the application's window list as the main window.
 */
using AppKit;

namespace BellaTo.Utilities
{
    public static class NSWindowUtilities
    {
        public static NSWindow MainWindow => NSApplication.SharedApplication.DangerousWindows[0];
    }
}
