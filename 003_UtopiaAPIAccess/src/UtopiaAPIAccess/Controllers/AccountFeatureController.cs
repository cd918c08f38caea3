/*
 * Fetches the account feature list with a GET on the base address, leaving URL building, bearer
 * authorization, error mapping and JSON parsing to ControllerBase.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class AccountFeatureController : ControllerBase
    {
        public AccountFeatureController() : base("api/AccountFeature") { }

        public async Task<List<AccountFeature>> GetAsync(TimeSpan? requestTimeout = null)
        {
            return await SendAsync<List<AccountFeature>>(System.Net.Http.HttpMethod.Get, requestTimeout: requestTimeout);
        }
    }
}
