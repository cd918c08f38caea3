/*
 * Posts an append operation as a JSON body to the base address and returns the node the server
 * sends back, using ControllerBase for authorization and error mapping.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class AppendController : ControllerBase
    {
        public AppendController() : base("api/Append") { }

        public async Task<Node> PostAsync(AppendOperation appendOperation, TimeSpan? requestTimeout = null)
        {
            return await SendAsync<Node>(HttpMethod.Post, toBeJSON: appendOperation, requestTimeout: requestTimeout);
        }
    }
}
