/*
 * Posts a set of node IDs as a JSON body to /ExportValidation and returns the server's export
 * validation info for them; the IDs fill the toBeJSON slot by position.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class NodeStatusController : ControllerBase
    {
        public NodeStatusController() : base("api/NodeStatus") { }

        public async Task<NodeExportValidationInfo> GetNodeExportValidationInfoAsync(IEnumerable<String> nodeIds, TimeSpan? requestTimeout = null)
        {
            string urlExtension = "/ExportValidation";
            return await SendAsync<NodeExportValidationInfo>(HttpMethod.Post, urlExtension, nodeIds, requestTimeout: requestTimeout);
        }
    }
}
