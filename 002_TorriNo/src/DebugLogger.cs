using System;
using System.IO;
using System.Reflection;

namespace TorriNo
{
    /// <summary>
    /// Appends lines to a log file in the user's temp folder named after the running program, e.g.
    /// %TEMP%\TorriNo.log or %TEMP%\DalreRix.log. Never throws, as it is called from catch blocks.
    /// </summary>
    public static class DebugLogger
    {
        private static readonly object fileLock = new object();

        public static string LogFilePath
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return Path.Combine(Path.GetTempPath(), (entry != null ? entry.GetName().Name : "TorriNo") + ".log");
            }
        }

        public static void WriteException(Exception ex)
        {
            WriteLine(ex.Source, ex.ToString());
        }

        public static void WriteExceptionWithComments(Exception ex, string comments)
        {
            WriteLine(ex.Source, comments + Environment.NewLine + ex);
        }

        public static void WriteLine(string source, string text)
        {
            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(LogFilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, source, text, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
