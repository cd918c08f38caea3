/*
 * Returns the value of the named query item. It returns an empty string when there is no query or
 * no item with that name, and a repeated name makes SingleOrDefault throw.
 */
using System.Linq;
using Foundation;

namespace BellaTo.Utilities
{
    public static class UrlUtilities
    {
        public static string GetQueryParameter(string url, string paramName)
        {
            var queryParams = new NSUrlComponents(url).QueryItems;
            return queryParams?.SingleOrDefault(i => i.Name == paramName)?.Value ?? "";
        }
    }
}
