/*
 * Reads a single node by ID, pages through a node's children with start and count in the query,
 * and lists workspaces from the /Data path. All three are authorized GET requests whose replies
 * are parsed from JSON.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class NodeController : ControllerBase
    {
        public NodeController() : base("api/Node") { }

        public async Task<Node> GetAsync(string nodeID, TimeSpan? requestTimeout = null)
        {
            string urlExtension = $"/{nodeID}";
            return await SendAsync<Node>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }

        public async Task<List<Node>> GetChildren(string nodeID, int start, int count, TimeSpan? requestTimeout = null)
        {
            // Example: node n, start 20 and count 10 request /Children?id=n&start=20&count=10.
            string urlExtension = $"/Children?id={nodeID}&start={start}&count={count}";
            return await SendAsync<List<Node>>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }

        public async Task<List<Node>> GetWorkspaces(TimeSpan? requestTimeout = null)
        {
            string urlExtension = "/Data";
            return await SendAsync<List<Node>>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }

    }
}
