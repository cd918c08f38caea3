/*
 * Wraps the authentication endpoint: reading the signed-in user, ending the session with DELETE,
 * and listing accounts for a token. Calls that take a token send it as the bearer header in place
 * of the stored one.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace UtopiaAPIAccess.Controllers
{
    public class AuthenticationController : ControllerBase
    {
        public AuthenticationController() : base("api/Authentication/") { }

        public async Task<AuthUser> Get()
        {
            return await SendAsync<AuthUser>(HttpMethod.Get);
        }

        public async Task<AuthUser> GetAuthUser(Guid? accessToken = null, TimeSpan? requestTimeout = null)
        {
            return await SendAsync<AuthUser>(HttpMethod.Get, accessToken: accessToken, requestTimeout: requestTimeout);
        }

        public async Task LogoutAsync(TimeSpan? requestTimeout = null)
        {
            await SendAsync(HttpMethod.Delete, requestTimeout: requestTimeout);
        }

        public async Task<SelectAuthAccounts> GetAuthAccounts(Guid accessToken)
        {
            // The base address ends in a slash, so the token forms the last path segment, and the
            // same token is also the bearer credential.
            return await SendAsync<SelectAuthAccounts>(HttpMethod.Get, accessToken.ToString(), accessToken : accessToken);
        }
    }
}
