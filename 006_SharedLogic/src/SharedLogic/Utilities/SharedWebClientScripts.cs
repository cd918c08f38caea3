/*
 * Builds JavaScript snippets as strings for a hosted web page. One posts a JSON-serialized
 * operation to the page's own window, targeting its own origin. One reads document.platform, and
 * one stores client details in localStorage under applicationInfo and sets a flag that interop is
 * available.
 */
using Newtonsoft.Json;
using System;

namespace SharedLogic.Utilities
{
    public static class SharedWebClientScripts
    {
        public static string SendWebClientMessage(WebClientOperation operation)
        {
            var operationJsonString = JsonConvert.SerializeObject(operation);
            return $@"
    window.postMessage({operationJsonString}, window.location.origin);
";
        }

        public static string GetPlatformScript()
        {
            return $@"
(function(){{
    return document.platform;
}})();
";
        }

        public static string GetInitialScript(string clientID, string clientSecret, Version version)
        {
            return $@"
    localStorage.setItem('applicationInfo', JSON.stringify({{
        clientId: '{clientID}',
        clientSecret: '{clientSecret}',
        version: '{version}'
    }}));
    document.clientInteropAvailable = true;
";
        }
    }
}
