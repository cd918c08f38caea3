using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using BelsaVan.Classes;
using BelsaVan.Enums;
using System.Linq;

namespace UtopiaAPIAccess.Controllers
{
    /// <summary>
    /// Single-role access under api/Role.
    /// </summary>
    public class RoleController : ControllerBase
    {
        public RoleController() : base("api/Role") { }

        /// <summary>
        /// Gets the role by the given id.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<Role> Get(long id, TimeSpan? requestTimeout = null)
        {
            // The id becomes a path segment, so 42 gives "/42".
            var queryString = string.Format("/{0}", id);
            return await SendAsync<Role>(HttpMethod.Get, queryString, requestTimeout: requestTimeout);
        }

        /// <summary>
        /// Gets roles by the provided role types for the user.
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="roleTypes"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<IEnumerable<Role>> QueryAsync(int accountId, IEnumerable<RoleEnum> roleTypes, TimeSpan? requestTimeout = null)
        {
            // Role types are sent as their integer values, joined by commas. Values 1 and 3 give
            // "roleTypes=1,3". An empty sequence sends "roleTypes=" with no values. A null
            // sequence throws from Select.
            var queryString = string.Format("?accountId={0}&roleTypes={1}", accountId, string.Join(",", roleTypes.Select(i => ((int)i).ToString()).ToList()));
            return await SendAsync<IEnumerable<Role>>(HttpMethod.Get, queryString, requestTimeout: requestTimeout);
        }


        /// <summary>
        /// Adds a new role.
        /// </summary>
        /// <param name="role"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<Role> Add(Role role, TimeSpan? requestTimeout = null)
        {
            // No query string, so the role is posted to the base route itself.
            return await SendAsync<Role>(HttpMethod.Post, toBeJSON: role, requestTimeout: requestTimeout);
        }

    }
}
