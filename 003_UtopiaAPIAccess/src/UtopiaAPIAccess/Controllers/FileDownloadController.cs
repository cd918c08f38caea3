/*
 * Downloads a file as a stream. It first obtains a one-time token from a separate controller,
 * places the node ID and that token in the path, adds optional query parameters, and streams the
 * response.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;

namespace UtopiaAPIAccess.Controllers
{
    public class FileDownloadController : ControllerBase
    {
        public FileDownloadController() : base("api/FileDownload") { }

        public async Task<Stream> DownloadAsync(string nodeID, string password = null, long? fileVersionId = null, TimeSpan? requestTimeout = null)
        {
            var oneTimeToken = await new OneTimeTokenController().GetAsync();
            var urlExtension = $"/{nodeID}/{oneTimeToken}";

            if (!string.IsNullOrEmpty(password))
            {
                urlExtension += $"?password={password}";
            }

            if (fileVersionId.HasValue)
            {
                // Chooses ? or & depending on whether a query already exists: node n, token t,
                // password p and version 5 give /n/t?password=p&fileVersionId=5.
                urlExtension += (urlExtension.Contains("?") ? "&" : "?") + $"fileVersionId={fileVersionId.Value}";
            }

            return await SendAndGetStreamAsync(HttpMethod.Get, urlExtension, requestTimeout);
        }
    }
}
