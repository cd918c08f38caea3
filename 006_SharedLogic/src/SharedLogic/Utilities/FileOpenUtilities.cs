/*
 * Opens a file with the program that the operating system shell associates with it, and returns
 * the started Process to the caller.
 */
using System.Diagnostics;


namespace SharedLogic.Utilities
{
    public static class FileOpenUtilities
    {
        public static Process OpenFile(string filePath)
        {
            // Shell execute lets a document path, not only an executable, start through its file
            // association; stream redirection has to stay off when shell execute is used.
            var processStartInfo = new ProcessStartInfo(filePath)
            {
                UseShellExecute = true,
                RedirectStandardError = false,
                RedirectStandardOutput = false,
                Verb = "open"
            };

            var process = new Process() { StartInfo = processStartInfo };
            process.Start();

            return process;
        }
    }
}
