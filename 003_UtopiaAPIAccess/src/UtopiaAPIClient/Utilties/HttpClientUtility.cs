/*
 * Each call builds a new HttpClient over a fresh default handler, and the caller owns the returned
 * client.
 */
using System.Net.Http;

namespace UtopiaAPIClient.Utilties
{
    public class HttpClientUtility
    {
        /// <summary>
        /// Setup HttpClient Configurations
        /// </summary>
        /// <returns></returns>
        public static HttpClient GetHttpClient() 
        {
            return new HttpClient(new HttpClientHandler());
        }
    }
}
