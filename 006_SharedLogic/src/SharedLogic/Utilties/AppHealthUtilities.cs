/*
 * Tests whether a base URL can be reached by sending a GET and waiting only for the response
 * headers. Any response, even an error status, counts as OK. An exception whose inner message
 * mentions SSL/TLS maps to a certificate issue, and any other exception to a general error.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SharedLogic.Enums;
using UtopiaAPIClient.Utilties;


namespace SharedLogic.Utilties
{
    public static class AppHealthUtilities
    {
        public static async Task<ConnectionTestResult> CanConnectAsync(string baseUrl)
        {

            try
            {
                using (var httpClient = HttpClientUtility.GetHttpClient())
                {
                    await httpClient.GetAsync(baseUrl, HttpCompletionOption.ResponseHeadersRead);
                    return ConnectionTestResult.OK;
                }
            }
            catch (Exception error)
            {
                if(error.InnerException != null && error.InnerException.Message.Contains("SSL/TLS"))
                {
                    return ConnectionTestResult.CertificateIssue;
                }

                return ConnectionTestResult.Error;
            }
        }
    }
}
