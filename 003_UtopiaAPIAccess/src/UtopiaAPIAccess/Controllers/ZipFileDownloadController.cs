/*
 * Requests the given nodes as one zip and hands back the response stream unread. The access token
 * goes in the query string instead of a header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Managers;

namespace UtopiaAPIAccess.Controllers
{
    public class ZipFileDownloadController : ControllerBase
    {
        public ZipFileDownloadController() : base("api/ZipFileDownload") { }

        /// <summary>
        /// Downloads the given nodes as a zip stream.
        /// </summary>
        /// <param name="nodeIDs"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<System.IO.Stream> DownloadAsync(IEnumerable<String> nodeIDs, TimeSpan? requestTimeout = null)
        {

            // Reading AccessToken can block while an expired token is refreshed. If no one is
            // authenticated, it is null and the parameter goes out empty.
            var queryString = $"?accessToken={AuthenticationManager.Instance.AccessToken}&ids={string.Join(",",nodeIDs)}";

            return await SendAndGetStreamAsync(HttpMethod.Get, queryString, requestTimeout);
        }
    }
}
