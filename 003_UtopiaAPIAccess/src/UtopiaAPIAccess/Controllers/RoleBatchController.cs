using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    /// <summary>
    /// Batch role operations under api/RoleBatch. Every call is a POST with the item list as the
    /// JSON body.
    /// </summary>
    public class RoleBatchController : ControllerBase
    {
        public RoleBatchController() : base("api/RoleBatch") { }
        
        /// <summary>
        /// Returns partially filled roles for the requested ids.
        /// </summary>
        /// <param name="batchItems"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<Role>> Query(List<BatchItem<Role>> batchItems, TimeSpan? requestTimeout = null)
        {
            var queryString = "/Query";
            // Reads use POST as well, so the list of requested items travels in the body rather
            // than the URL. This returns partially filled roles; use QueryFull when every field is
            // needed.
            return await SendAsync<List<Role>>(HttpMethod.Post, queryString, toBeJSON: batchItems, 
                requestTimeout: requestTimeout);
        }

        /// <summary>
        /// Returns a fully filled batch record for each requested id.
        /// </summary>
        /// <param name="batchItems"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<Role>> QueryFull(List<BatchItem<Role>> batchItems, TimeSpan? requestTimeout = null)
        {
            var queryString = "/QueryFull";
            return await SendAsync<List<Role>>(HttpMethod.Post, queryString, toBeJSON: batchItems,
                requestTimeout: requestTimeout);
        }

        /// <summary>
        /// Processes a batch of additions on roles.
        /// </summary>
        /// <param name="batchItems"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<BatchItemResponse<Role>>> Add(List<BatchItem<Role>> batchItems, TimeSpan? requestTimeout = null)
        {
            var queryString = "/Add";
            // Add, Update and Delete return BatchItemResponse entries rather than plain roles.
            return await SendAsync<List<BatchItemResponse<Role>>>(HttpMethod.Post, queryString, toBeJSON: batchItems,
                requestTimeout: requestTimeout);
        }

        /// <summary>
        /// Processes a batch of changes to roles.
        /// </summary>
        /// <param name="batchItems"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<BatchItemResponse<Role>>> Update(List<BatchItem<Role>> batchItems, TimeSpan? requestTimeout = null)
        {
            var queryString = "/Update";
            return await SendAsync<List<BatchItemResponse<Role>>>(HttpMethod.Post, queryString, toBeJSON: batchItems,
                requestTimeout: requestTimeout);
        }


        /// <summary>
        /// Processes a batch of deletes on roles.
        /// </summary>
        /// <param name="batchItems"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<BatchItemResponse<Role>>> Delete(List<BatchItem<Role>> batchItems, TimeSpan? requestTimeout = null)
        {
            var queryString = "/Delete";
            return await SendAsync<List<BatchItemResponse<Role>>>(HttpMethod.Post, queryString, toBeJSON: batchItems,
                requestTimeout: requestTimeout);
        }

    }
}
