/*
 * Reads feature usage for one account, either as a map for all features or for a single feature.
 * It appends path segments to the base address and lets ControllerBase send the request and parse
 * the reply.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UtopiaAPIClient.Controllers;
using BelsaVan.Classes;
using BelsaVan.Enums;

namespace UtopiaAPIAccess.Controllers
{
    public class AccountFeatureUsageController : ControllerBase
    {
        public AccountFeatureUsageController() : base("api/AccountFeatureUsage") { }

        public async Task<Dictionary<int, AccountFeatureUsage>> GetAsync(int accountId, TimeSpan? requestTimeout = null)
        {
            string urlExtension = $"/{accountId}";
            return await SendAsync<Dictionary<int, AccountFeatureUsage>>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }

        public async Task<AccountFeatureUsage> GetAsync(int accountId, AccountFeatureEnum accountFeatureType, TimeSpan? requestTimeout = null)
        {
            // A defined enum value is written by its name, so account 7 with a value named X
            // requests /7/X.
            string urlExtension = $"/{accountId}/{accountFeatureType}";
            return await SendAsync<AccountFeatureUsage>(HttpMethod.Get, urlExtension, requestTimeout: requestTimeout);
        }
    }
}
