/*
 * Wraps the user-sessions endpoints under the base path "api/UserSessions/". It can list an
 * account's active sessions by paging values in the URL, run a filtered query sent as a JSON body,
 * or delete sessions by role. All three calls use ControllerBase's SendAsync, and none of them
 * passes a request timeout.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;
using UtopiaAPIClient.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class UserSessionsController : ControllerBase
    {
        /// <summary>
        /// The base path ends in a slash, and the query strings below start without one, unlike the
        /// other controllers' "/..." paths.
        /// </summary>
        public UserSessionsController() : base("api/UserSessions/") { }
        /// <summary>
        /// Get active users session.
        /// </summary>
        /// <param name="accountID"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public async Task<List<ActiveSession>> GetUserSessionsAsync(int accountID, int start, int count, string search = null)
        {
            // For example, accountID 7, start 0 and count 25 give "7?start=0&count=25".
            var queryString = $"{accountID}?start={start}&count={count}";

            // A null or empty search leaves the search parameter out of the query string.
            if (!string.IsNullOrEmpty(search))
            {
                // The search text is escaped, so spaces or '&' cannot split the query. For
                // example, "a b&c" becomes "a%20b%26c".
                queryString += $"&search={Uri.EscapeDataString(search)}";
            }

            return await SendAsync<List<ActiveSession>>(HttpMethod.Get, 
                queryString);
        }

        /// <summary>
        /// Query user sessions with usersession filter.
        /// </summary>
        /// <param name="accountID"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="applicationID"></param>
        /// <param name="excludeCurrentUser"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public async Task<List<ActiveSession>> QueryUserSessionsAsync(int accountID, int start, int count, string applicationID, bool excludeCurrentUser, string search = null)
        {
            // The type is fully qualified because both imported namespaces declare
            // ActiveSessionQueryRequest, and the bare name would be ambiguous.
            var activeSessionRequest = new BelsaVan.Classes.ActiveSessionQueryRequest()
            {
                Start = start,
                Count = count,
                Search = search,
                ApplicationID = applicationID,
                ExcludeCurrentUser = excludeCurrentUser
            };

            // Here the filter travels in the POST body instead of the URL, so search needs no
            // escaping.
            var queryString = $"{accountID}/Query";
            return await SendAsync<List<ActiveSession>>(HttpMethod.Post,
                queryString, toBeJSON: activeSessionRequest);
        }


        /// <summary>
        /// Deletes active session by role id.
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public async Task DeleteUserSessionByRoleId(long roleId)
        {
            var queryString = "DeleteByRolesIds";
            // The endpoint takes a list of role IDs, so the single roleId is wrapped in a
            // one-element list.
            List<long> roleIds = new List<long> { roleId };

            await SendAsync(HttpMethod.Post, queryString, toBeJSON: roleIds);
        }
    }
}
