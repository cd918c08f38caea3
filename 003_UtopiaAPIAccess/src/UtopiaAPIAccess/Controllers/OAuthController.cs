using System;
using Newtonsoft.Json;
using BelsaVan.Classes;
using BelsaVan.Utilities;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Managers;
using UtopiaClientSharedResources.Configuration;

namespace UtopiaAPIAccess.Controllers
{
    /// <summary>
    /// Exchanges a username/password or a refresh token for a TokenInfo at the token endpoint.
    /// Every request carries the client application ID and secret as HTTP Basic credentials and
    /// asks for JSON.
    /// </summary>
    public class OAuthController
    {
        #region Constants

        private const string AUTHORIZATION_HEADER_KEY = "Authorization";
        private const string AUTHORIZATION_HEADER_VALUE_TEMPLATE = "Basic {0}";
        private const string EMPTY_RESPONSE_ERROR_MESSAGE = "The token endpoint returned no content.";
        private const string GRANT_TYPE_KEY = "grant_type";
        private const string JSON_ACCEPTANCE_HEADER_VALUE = "application/json";
        private const string LIMITED_ACCESS_KEY = "limited_access";
        private const string MFA_TOKEN_KEY = "mfa_token";
        private const string MFA_SECURITY_CODE_KEY = "mfa_security_code";
        private const string TOKEN_ENDPOINT_URL_TEMPLATE = "{0}/token";
        private const string PASSWORD_KEY = "password";
        private const string PASSWORD_GRANT_TYPE_VALUE = "password";
        private const string REFRESH_TOKEN_GRANT_TYPE_VALUE = "refresh_token";
        private const string REFRESH_TOKEN_KEY = "refresh_token";
        private const string USERNAME_KEY = "username";

        #endregion

        #region Public Methods

        /// <summary>
        /// Authenticates a user with username/password authentication to obtain a token.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="mfaToken">If Utopia requires MFA, then this field should be supplied.</param>
        /// <param name="securityCode">If Utopia requires MFA, then this field should be supplied.</param>
        /// <param name="limitedAccess">Used for downloading/viewing of unsecured content when true.</param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public async Task<TokenInfo> AuthenticateAsync(string username, string password, string mfaToken, string securityCode, bool limitedAccess)
        {
            // Errors are found only from the response body, never from the HTTP status code, so
            // error content must be checked before any token field is read.
            var responseMessage = await SendOAuthRequest(username, password, mfaToken, securityCode, limitedAccess);
            OAuthResponse endpointResponse = await HandleOAuthErrorIfNeeded(responseMessage);
            return ToTokenInfo(endpointResponse);
        }

        /// <summary>
        /// Refreshes an expired token.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        /// <exception cref="JsonException"></exception>
        public async Task<TokenInfo> RefreshAccessTokenAsync(string refreshToken)
        {
            var responseMessage = await SendRefreshTokenRequestAsync(refreshToken);
            var endpointResponse = await HandleOAuthErrorIfNeeded(responseMessage);
            return ToTokenInfo(endpointResponse);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sends an OAuth request for username/password grant type.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="limitedAccess"></param>
        /// <returns></returns>
        private async Task<HttpResponseMessage> SendOAuthRequest(string username, string password, string mfaToken, string securityCode, bool limitedAccess)
        {
            using (HttpClient client = new HttpClient())
            {
                var request = GetBaseOAuthRequest();
                // All six fields are always sent, MFA fields included. limitedAccess goes out as
                // "True" or "False" from bool.ToString, not in lowercase.
                request.Content = new FormUrlEncodedContent(new[]
                {
                        new KeyValuePair<string, string>(GRANT_TYPE_KEY, PASSWORD_GRANT_TYPE_VALUE),
                        new KeyValuePair<string, string>(USERNAME_KEY, username),
                        new KeyValuePair<string, string>(PASSWORD_KEY, password),
                        new KeyValuePair<string, string>(MFA_TOKEN_KEY, mfaToken),
                        new KeyValuePair<string, string>(MFA_SECURITY_CODE_KEY, securityCode),
                        new KeyValuePair<string, string>(LIMITED_ACCESS_KEY, limitedAccess.ToString()),
                    });
                // Awaited inside the using block so the client is not disposed before the response
                // arrives.
                return await client.SendAsync(request);
            }
        }

        /// <summary>
        /// Sends a request to refresh a token.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        private async Task<HttpResponseMessage> SendRefreshTokenRequestAsync(string refreshToken)
        {
            using (HttpClient client = new HttpClient())
            {
                var request = GetBaseOAuthRequest();
                request.Content = new FormUrlEncodedContent(new[]
                {
                        new KeyValuePair<string, string>(GRANT_TYPE_KEY, REFRESH_TOKEN_GRANT_TYPE_VALUE),
                        new KeyValuePair<string, string>(REFRESH_TOKEN_KEY, refreshToken),
                    });
                return await client.SendAsync(request);
            }
        }

        /// <summary>
        /// Returns a base OAuth request.
        /// </summary>
        /// <returns></returns>
        private HttpRequestMessage GetBaseOAuthRequest()
        {
            // Built fresh for each call because an HttpRequestMessage can be sent only once.
            var baseRequest = new HttpRequestMessage(HttpMethod.Post, GetTokenEndpointUrl());
            baseRequest.Headers.Add(AUTHORIZATION_HEADER_KEY, GetAuthorizationHeaderValue());
            baseRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JSON_ACCEPTANCE_HEADER_VALUE));
            return baseRequest;
        }

        /// <summary>
        /// Converts an oAuthResponse into a tokenInfo.
        /// </summary>
        /// <param name="oAuthResponse"></param>
        /// <returns></returns>
        private TokenInfo ToTokenInfo(OAuthResponse oAuthResponse)
        {
            var result = new TokenInfo();
            result.AccessToken = oAuthResponse.access_token;
            result.RefreshToken = oAuthResponse.refresh_token;
            // expires_in counts from the moment the response is read on this machine. For example,
            // 3600 read at 10:00 UTC gives 11:00 UTC. A missing expires_in deserializes as 0,
            // which makes the token expire at once.
            result.Expiration = DateTime.UtcNow.AddSeconds(oAuthResponse.expires_in);

            return result;
        }

        /// <summary>
        /// Converts an HttpResponseMessage into an OAuthResponse.
        /// </summary>
        /// <param name="httpResponse"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="Exception"></exception>
        private async Task<OAuthResponse> HandleOAuthErrorIfNeeded(HttpResponseMessage httpResponse)
        {
            var jsonString = await httpResponse.Content.ReadAsStringAsync();
            // The body is tried as a UtopiaError first. A non-empty Message means a service error,
            // which takes precedence over any OAuth fields.
            var utopiaError = JsonConvert.DeserializeObject<UtopiaError>(jsonString);
            // An empty body, for example from a gateway, holds neither an error nor a token.
            if (utopiaError == null)
            {
                throw new UtopiaException(BelsaVan.Enums.ExceptionTypeEnum.Authentication, EMPTY_RESPONSE_ERROR_MESSAGE);
            }
            if (!string.IsNullOrEmpty(utopiaError.Message))
            {
                throw new UtopiaException(utopiaError.ErrorType, utopiaError.ErrorID, utopiaError.Message);
            }
            
            var oAuthResponse = JsonConvert.DeserializeObject<OAuthResponse>(jsonString);
            // This is a standard OAuth error. error_description may itself hold a serialized
            // UtopiaError.
            if (!string.IsNullOrEmpty(oAuthResponse.error))
            {
                try
                {
                    utopiaError = JsonConvert.DeserializeObject<UtopiaError>(oAuthResponse.error_description);
                }
                catch (Exception)
                {
                    // A null or non-JSON error_description makes deserialization throw. The error
                    // is then reported as General, with the OAuth error code as its message.
                    utopiaError = new UtopiaError(BelsaVan.Enums.ExceptionTypeEnum.General, null, oAuthResponse.error);
                    
                }
                throw new UtopiaException(utopiaError.ErrorType, utopiaError.ErrorID, utopiaError.Message);
            }
            return oAuthResponse;
        }

        /// <summary>
        /// Returns the token endpoint url.
        /// </summary>
        /// <returns></returns>
        private string GetTokenEndpointUrl()
        {
            // The path is appended after a slash. A base URL "X" gives "X/token", so the base must
            // not end in a slash.
            return string.Format(TOKEN_ENDPOINT_URL_TEMPLATE, EndpointSettingsManager.Instance.UtopiaEndpointUrl);
        }

        /// <summary>
        /// Returns the Authorization header value for OAuth.
        /// </summary>
        /// <returns></returns>
        private string GetAuthorizationHeaderValue()
        {
            // HTTP Basic form: id and secret joined by a colon, UTF-8 encoded, then Base64. For
            // example, "id:secret" gives "aWQ6c2VjcmV0".
            string unencodedValue = SystemConfiguration.ClientApplicationID + ":" + SystemConfiguration.ClientApplicationSecret;
            var encodedValue = Convert.ToBase64String(Encoding.UTF8.GetBytes(unencodedValue));
            return string.Format(AUTHORIZATION_HEADER_VALUE_TEMPLATE, encodedValue);
        }

        #endregion
    }
}
