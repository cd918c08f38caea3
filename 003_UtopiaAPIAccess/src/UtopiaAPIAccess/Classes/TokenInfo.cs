using System;

namespace UtopiaAPIAccess.Classes
{
    /// <summary>
    /// This class holds information about a token.
    /// </summary>
    public class TokenInfo
    {
        /// <summary>
        /// The access token that will be used to authenticate requests.
        /// </summary>
        public string AccessToken { get; set; }
        /// <summary>
        /// The refresh token that will be used to refresh an expired access token.
        /// </summary>
        public string RefreshToken { get; set; }
        /// <summary>
        /// The time that the token will expire.
        /// </summary>
        public DateTime Expiration { get; set; }
        /// <summary>
        /// True if the token has expired, otherwise false.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                // A token whose Expiration equals now already counts as expired. Expiration is
                // compared with UtcNow, so it must be held in UTC.
                return Expiration <= DateTime.UtcNow;
            }
        }

        /// <summary>
        /// This empty constructor exists to support Json de-serialization.
        /// </summary>
        public TokenInfo()
        {

        }
        /// <summary>
        /// Converts from an OAuthResponse to a TokenInfo.
        /// </summary>
        /// <param name="authResponse"></param>
        public TokenInfo(OAuthResponse authResponse)
        {
            AccessToken = authResponse.access_token;
            RefreshToken = authResponse.refresh_token;
            // Same rule as OAuthController.ToTokenInfo. expires_in counts from construction, so
            // 3600 means one hour from now.
            Expiration = DateTime.UtcNow.AddSeconds(authResponse.expires_in);
        }
    }
}
