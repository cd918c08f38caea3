using System;

namespace TorriNo
{
    public static class logs
    {

        public static void log(this Exception e)
        {
            DebugLogger.WriteException(e);
        }

        public static void log(this Exception e, string str)
        {
            DebugLogger.WriteExceptionWithComments(e,  str);
        }

        public static void log(this string str1)
        {
            DebugLogger.WriteLine("", str1);
        }

        /// <summary>
        /// The receiver is the value and the argument the label: "x".log("Path:") writes "Path: x".
        /// </summary>
        public static void log(this string str1, string str)
        {
            DebugLogger.WriteLine("", str + " " + str1);
        }
    }
}
