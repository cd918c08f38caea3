/*
 * Closes the main window on the main thread and then waits on a semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;

namespace BellaTo.Utilities
{
    public static class AppLifecycleUtilities
    {
        public static async Task ShutDownAppAsync()
        {
            var semaphoreSlim = new SemaphoreSlim(initialCount: 1, maxCount: 1);
            // Taking the only count here means the WaitAsync below completes only after something
            // releases the semaphore.
            semaphoreSlim.Wait();

            NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                NSWindowUtilities.MainWindow.Close();
            });

            await semaphoreSlim.WaitAsync();
        }
    }
}
