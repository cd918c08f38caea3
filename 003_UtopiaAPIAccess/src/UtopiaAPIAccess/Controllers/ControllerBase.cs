/*
 * Shared request pipeline for every API controller. A subclass passes its route to the
 * constructor, which joins it to the configured endpoint. The Send methods build the request with
 * a bearer header, attach an optional JSON body, send it on a fresh client and turn any
 * non-success status into a UtopiaException. They then parse JSON, return text or hand back a
 * stream. A 401 from any controller also raises the shared static UnauthorizedReceived event
 * before the exception is thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UtopiaAPIAccess.Managers;
using UtopiaAPIClient.Managers;
using UtopiaAPIClient.Utilties;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;

namespace UtopiaAPIAccess.Controllers
{
    public abstract class ControllerBase
    {
        #region Public Events

        /// <summary>
        /// Static, so one subscription hears 401 responses from every controller instance, with the
        /// failing controller as the sender.
        /// </summary>
        public static event EventHandler UnauthorizedReceived;

        #endregion

        #region Private Properties

        private const string UNKNOWN_ERROR_MESSAGE = "An unknown error occurred.";
        private const string UTOPIA_API_RESPONSE_ERROR = "UTOPIA_API_RESPONSE_ERROR";
        /// <summary>
        /// Fixed at construction from the endpoint in effect at that moment; a controller created
        /// before the endpoint changes keeps the old address.
        /// </summary>
        private string _baseUrl;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Subclasses return true to send requests with no Authorization header.
        /// </summary>
        protected virtual bool AllowAnonymous => false;

        #endregion

        protected ControllerBase(string baseUrl)
        {
            // Example: endpoint E and route api/Node give E/api/Node.
            _baseUrl = EndpointSettingsManager.Instance.UtopiaEndpointUrl + "/" + baseUrl;
        }

        /// <summary>
        /// Order matters: the error check runs before parsing, so T is only read from a success
        /// response.
        /// </summary>
        protected async Task<T> SendAsync<T>(HttpMethod method, string urlExtension = null, object toBeJSON = null, TimeSpan? requestTimeout = null, Guid? accessToken = null)
        {
            var request = await GenerateHttpRequestMessageAsync(urlExtension, method, accessToken: accessToken);
            var response = await SendRequestAsync(request, toBeJSON, requestTimeout);
            await HandleResponseIfErrorAsync(request.RequestUri.AbsolutePath, response);
            return await DeserializeContent<T>(response);
        }

        protected async Task<string> SendForStringAsync(HttpMethod method, string urlExtension = null, object toBeJSON = null, TimeSpan? requestTimeout = null, Guid? accessToken = null)
        {
            var request = await GenerateHttpRequestMessageAsync(urlExtension, method, accessToken: accessToken);
            var response = await SendRequestAsync(request, toBeJSON, requestTimeout);
            await HandleResponseIfErrorAsync(request.RequestUri.AbsolutePath, response);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Unlike the typed overloads, this one can carry raw bytes as the body but takes no token
        /// override, so it uses the stored token unless the controller is anonymous.
        /// </summary>
        protected async Task SendAsync(HttpMethod method, string urlExtension = null, object toBeJSON = null, byte[] byteContent = null, TimeSpan? requestTimeout = null)
        {
            var request = await GenerateHttpRequestMessageAsync(urlExtension, method, byteContent);
            var response = await SendRequestAsync(request, toBeJSON, requestTimeout);
            await HandleResponseIfErrorAsync(request.RequestUri.AbsolutePath, response);
        }

        /// <summary>
        /// Completes as soon as the headers arrive, so the caller reads the body as a stream; this
        /// path adds no Accept header and no JSON body.
        /// </summary>
        protected async Task<Stream> SendAndGetStreamAsync(HttpMethod method, string urlExtension = null, TimeSpan? requestTimeout = null)
        {
            var httpClient = HttpClientUtility.GetHttpClient();
            if (requestTimeout.HasValue)
            {
                httpClient.Timeout = requestTimeout.Value;
            }

            var request = await GenerateHttpRequestMessageAsync(urlExtension, method);
            var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            await HandleResponseIfErrorAsync(request.RequestUri.AbsolutePath, response);
            return await response.Content.ReadAsStreamAsync();
        }

        private async Task<HttpRequestMessage> GenerateHttpRequestMessageAsync(string urlExtension, HttpMethod method, byte[] byteContent = null, Guid? accessToken = null)
        {
            // The extension is appended as is, so it must start with a slash or a question mark; a
            // null extension leaves the base address unchanged.
            var request = new HttpRequestMessage
            {
                RequestUri = new Uri(_baseUrl + urlExtension),
                Method = method,
                Content = (byteContent == null) ? null : new ByteArrayContent(byteContent)
            };

            if (!AllowAnonymous)
            {
                // A token passed by the caller takes precedence over the one held by
                // AuthenticationManager.
                if (accessToken.HasValue)
                {
                    request.Headers.Add("Authorization", "Bearer " + accessToken.Value.ToString());
                }
                else
                {
                    request.Headers.Add("Authorization", "Bearer " + UtopiaAPIClient.Managers.AuthenticationManager.Instance.AccessToken);
                }
            }
            
            return request;
        }

        private async Task<T> DeserializeContent<T>(HttpResponseMessage response)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }

        private async Task<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request, object toBeJSON, TimeSpan? requestTimeSpan)
        {
            // JSON is written as UTF-8 without a byte order mark; if byte content was set earlier,
            // this body replaces it.
            if (toBeJSON != null)
            {
                var encoding = new UTF8Encoding(false);
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(toBeJSON);
                request.Content = new StringContent(json, encoding, "application/json");
            }

            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            // Each call gets its own client, so setting Timeout here affects only this request;
            // the client is disposed once the response has arrived.
            using (var httpClient = HttpClientUtility.GetHttpClient())
            {
                if (requestTimeSpan.HasValue)
                {
                    httpClient.Timeout = requestTimeSpan.Value;
                }
                return await httpClient.SendAsync(request);
            }
        }

        private async Task HandleResponseIfErrorAsync(string requestPath, HttpResponseMessage response)
        {
            try
            {
                if (!response.IsSuccessStatusCode)
                {
                    // The body is read once here and reused for the log line and for the 409 or
                    // 500 details.
                    var content = await response.Content.ReadAsStringAsync();
                    Serilog.Log.Fatal($"{UTOPIA_API_RESPONSE_ERROR} - RequestPath: {requestPath}, StatusCode: {(int)response.StatusCode}, ReasonPhrase: {response.ReasonPhrase}, Content: {content}");

                    // A 409 body is parsed as a UtopiaError so that its type, ID and message reach
                    // the caller.
                    if (response.StatusCode == HttpStatusCode.Conflict)
                    {
                        var utopiaError = Newtonsoft.Json.JsonConvert.DeserializeObject<UtopiaError>(content);
                        throw new UtopiaException(utopiaError.ErrorType, utopiaError.ErrorID, utopiaError.Message);
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // Listeners run before the exception is thrown, so they see the 401 even
                        // if the caller catches it.
                        UnauthorizedReceived?.Invoke(this, new EventArgs());
                        throw new UtopiaException(ExceptionTypeEnum.Unauthorized);
                    }
                    else if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        throw new UtopiaException(ExceptionTypeEnum.General, content);
                    }
                    else
                    {
                        // Example: a 404 with reason Not Found becomes General with the message
                        // Not Found; a null reason falls back to the unknown-error text.
                        throw new UtopiaException(ExceptionTypeEnum.General, response?.ReasonPhrase ?? UNKNOWN_ERROR_MESSAGE);
                    }
                }
            }
            catch (Exception ex)
            {
                // UtopiaExceptions pass through unchanged. Anything else becomes General
                // with the reason phrase, for example a 409 body that fails to deserialize.
                if (ex is UtopiaException)
                {
                    throw ex;
                }

                throw new UtopiaException(ExceptionTypeEnum.General, response?.ReasonPhrase ?? UNKNOWN_ERROR_MESSAGE);
            }
        }

    }
}
