/*
 * Asks whether the node with the given ID has a password, sending a GET to /{nodeID} and reading
 * the JSON reply as a boolean.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UtopiaAPIAccess.Controllers
{
    public class FilePasswordController : ControllerBase
    {
        public FilePasswordController() : base("api/FilePassword")
        {
        }

        public async Task<bool> HasPasswordAsync(string nodeID, TimeSpan? requestTimeout = null)
        {
            string urlExtension = $"/{nodeID}";
            return await SendAsync<bool>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }
    }
}
