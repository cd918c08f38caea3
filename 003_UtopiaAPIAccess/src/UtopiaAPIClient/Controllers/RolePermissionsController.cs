/*
 * Fetches the permissions granted to one role, with a GET to "api/RolePermissions" that passes the
 * role ID as a query parameter.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using BelsaVan.Classes;
using UtopiaAPIAccess.Controllers;

namespace UtopiaAPIClient.Controllers
{
    public class RolePermissionsController : ControllerBase
    {
        public RolePermissionsController() : base("api/RolePermissions") { }

        /// <summary>
        /// Gets the permissions of a role.
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="requestTimeout"></param>
        /// <returns></returns>
        public async Task<List<Permission>> QueryRolePermissionsAsync(long roleId, TimeSpan? requestTimeout = null)
        {
            // For example, roleId 42 gives "?roleId=42".
            var queryString = string.Format("?roleId={0}", roleId);
            // The JSON response is deserialized into a list of Permission.
            return await this.SendAsync<List<Permission>>(HttpMethod.Get, queryString, requestTimeout: requestTimeout);
        }
    }
}
