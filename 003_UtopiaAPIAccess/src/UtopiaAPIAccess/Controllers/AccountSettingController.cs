/*
 * Fetches the account settings collection with one GET on the base address, with authorization,
 * error handling and JSON parsing done by ControllerBase.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using UtopiaAPIClient.Managers;
using BelsaVan.Classes;

namespace UtopiaAPIAccess.Controllers
{
    public class AccountSettingController : ControllerBase
    {
        public AccountSettingController() : base("api/AccountSetting") { }

        public async Task<IEnumerable<AccountSettings>> GetAsync(TimeSpan? requestTimeout = null)
        {
            return await SendAsync<IEnumerable<AccountSettings>>(System.Net.Http.HttpMethod.Get, requestTimeout: requestTimeout);
        }
    }
}
