/*
 * Attribute marking a controller method as a local API endpoint with its route and HTTP verb. It
 * also records whether authentication is skipped, which defaults to false.
 */
using System;

namespace SharedLogic.ClientApi.Utilities
{
    public class ClientApiRoute : Attribute
    {
        public ClientApiRoute(string route, HttpMethod httpMethod, bool skipAuthentication = false)
        {
            Route = route;
            HttpMethod = httpMethod;
            SkipAuthentication = skipAuthentication;
        }
        public string Route { get; set; }
        public HttpMethod HttpMethod { get; set; }
        public bool SkipAuthentication { get; set; }
    }
}
