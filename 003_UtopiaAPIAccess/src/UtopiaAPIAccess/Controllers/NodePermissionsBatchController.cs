/*
 * Queries and creates node permissions in batches, posting the item list as JSON to /Query or
 * /Create under the NodePermissionBatch route and returning per-item responses.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class NodePermissionsBatchController: ControllerBase
    {
        public NodePermissionsBatchController() : base("api/NodePermissionBatch") { }

        /// <summary>
        /// Query items carry long values, while Create items carry full Permission objects; both
        /// calls return wrapped Permission results.
        /// </summary>
        public async Task<IEnumerable<BatchItemResponse<Permission>>> Query(List<BatchItem<long>> batchItems, TimeSpan? requestTimeout = null)
        {
            var urlExtension = "/Query";
            return await SendAsync<IEnumerable<BatchItemResponse<Permission>>>(HttpMethod.Post, urlExtension, toBeJSON: batchItems, requestTimeout: requestTimeout);
        }

        public async Task<IEnumerable<BatchItemResponse<Permission>>> Create(List<BatchItem<Permission>> batchItems, TimeSpan? requestTimeout = null)
        {
            var urlExtension = "/Create";
            return await SendAsync<IEnumerable<BatchItemResponse<Permission>>>(HttpMethod.Post, urlExtension, toBeJSON: batchItems, requestTimeout: requestTimeout);
        }

    }
}
