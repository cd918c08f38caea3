/*
 * Reads a GUID from a request's Authorization header in the form "Bearer <guid>". It returns
 * Guid.Empty when the header is absent, lacks the Bearer prefix, or doesn't parse as a GUID.
 */
using System;
using System.Linq;
using System.Net;

namespace SharedLogic.Utilties
{
    public class AccessTokenUtility
    {
        public static Guid GetCurrentBearerAccessToken(HttpListenerRequest request)
        {
            Guid accessToken = Guid.Empty;
            var headers = request.Headers;
            string authToken = headers.AllKeys.Contains("Authorization") ? headers["Authorization"] : null;
            if (authToken != null && authToken.StartsWith("Bearer"))
            {
                var tokenValue = authToken.Replace("Bearer", "").Trim();
                Guid.TryParse(tokenValue, out accessToken);
            }

            return accessToken;
        }
    }
}
