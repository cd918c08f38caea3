/*
 * Posts to the one-time-token endpoint and returns the token as plain text.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using UtopiaAPIAccess.Controllers;

namespace UtopiaAPIClient.Controllers
{
    public class OneTimeTokenController : ControllerBase
    {
        public OneTimeTokenController() : base("api/OneTimeToken") { }

        public async Task<string> GetAsync(TimeSpan? requestTimeout = null)
        {
            // The body is a JSON string literal, so the quotes are stripped. For example,
            // "\"abc\"" becomes abc.
            return (await this.SendForStringAsync(HttpMethod.Post, requestTimeout: requestTimeout)).Replace("\"", "");
        }
    }
}
