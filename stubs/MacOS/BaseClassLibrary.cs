// Stand-in for macOS/Xamarin.Mac: members that Xamarin.Mac's base class library has and .NET
// Framework 4.8 lacks, which BellaTo calls (string.Split(string), Enumerable.TakeLast).
using System.Collections.Generic;

namespace System.Linq
{
    public static class XamarinMacBaseClassLibraryExtensions
    {
        public static string[] Split(this string text, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            return text.Split(new[] { separator }, options);
        }

        public static IEnumerable<TSource> TakeLast<TSource>(this IEnumerable<TSource> source, int count)
        {
            var items = source.ToList();
            return items.Skip(Math.Max(0, items.Count - count));
        }
    }
}
