/*
 * Batch node calls, each a POST with a JSON list body to a named sub-path: fetching nodes by ID,
 * adding nodes, and reading the children of several parents. Add and children return per-item
 * responses.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class NodeBatchController : ControllerBase
    {
        public NodeBatchController() : base("api/NodeBatch") { }

        public async Task<List<Node>> Query(List<string> nodeIDs)
        {
            var urlExtension = "/Query";
            // The ID list fills the toBeJSON slot by position, and no timeout is set for this
            // call.
            return await SendAsync<List<Node>>(HttpMethod.Post, urlExtension, nodeIDs);
        }

        public async Task<List<BatchItemResponse<Node>>> Add(List<BatchItem<Node>> newNodes, TimeSpan? requestTimeout = null)
        {
            var urlExtension = "/Add";
            return await SendAsync<List<BatchItemResponse<Node>>>(HttpMethod.Post, urlExtension, toBeJSON: newNodes, requestTimeout: requestTimeout);
        }

        public async Task<List<BatchItemResponse<Node>>> GetChildren(List<BatchItem<Node>> parentItems, TimeSpan? requestTimeout = null)
        {
            var urlExtension = "/GetChildren";
            return await SendAsync<List<BatchItemResponse<Node>>>(HttpMethod.Post, urlExtension, toBeJSON: parentItems, requestTimeout: requestTimeout);
        }
    }
}
