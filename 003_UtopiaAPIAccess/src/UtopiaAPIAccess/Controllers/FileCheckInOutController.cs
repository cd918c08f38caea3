/*
 * Lists the files checked out under the current token and posts a check-in or check-out operation
 * as JSON, returning the affected node. Both calls go through ControllerBase with the stored
 * bearer token.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class FileCheckInOutController : ControllerBase
    {

        public FileCheckInOutController() : base("api/FileCheckInOut") { }

        public async Task<IEnumerable<CheckedOutFile>> GetUserCheckoutFilesAsync(TimeSpan? requestTimeout = null)
        {
            return await SendAsync<IEnumerable<CheckedOutFile>>(HttpMethod.Get, requestTimeout: requestTimeout);
        }

        public async Task<Node> CheckInOutOperationAsync(FileCheckInOutOperation fileCheckInOutOperation, TimeSpan? requestTimeout = null)
        {
            return await SendAsync<Node>(HttpMethod.Post, toBeJSON: fileCheckInOutOperation, requestTimeout: requestTimeout);
        }
    }
}
