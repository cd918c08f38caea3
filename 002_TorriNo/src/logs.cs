/*
 * Extension methods that send exceptions and text to DebugLogger. The labelled form writes the
 * label, a space, then the value, e.g. "Driver Path: C:\x".
 */
using System;

namespace TorriNo
{
    public static class logs
    {

        public static void log(this Exception e)
        {
            DebugLogger.WriteException(e);
        }

        public static void log(this Exception e, string comments)
        {
            DebugLogger.WriteExceptionWithComments(e,  comments);
        }

        public static void log(this string text)
        {
            DebugLogger.WriteLine("", text);
        }

        public static void log(this string value, string label)
        {
            DebugLogger.WriteLine("", label + " " + value);
        }
    }
}
