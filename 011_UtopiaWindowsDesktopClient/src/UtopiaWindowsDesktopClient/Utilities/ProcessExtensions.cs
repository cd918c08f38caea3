/*
 * Starts a program with the given arguments and blocks the calling thread, polling HasExited every
 * 100 ms. It returns the exited Process so its ExitCode can be read, or null if waiting throws.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public static class ProcessExtensions
    {
        public static Process RunAndWaitForExit(string startPath, string args)
        {
            Process current = Process.Start(startPath, args);
            try
            {
                while (!current.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                return null;
            }

            return current;
        }
    }
}
