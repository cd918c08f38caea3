namespace UtopiaAPIAccess.Classes
{
    /// <summary>
    /// This class defines a response that will be seen when interfacing with the OAuth application.
    /// The wording of these fields are defined by the OAuth specification.
    /// The value of these fields are determined by the responses that the OAuth application sends back.
    /// </summary>
    public class OAuthResponse
    {
        /// <summary>
        /// If an error has occurred, this field will be filled.
        /// </summary>
        public string error { get; set; }

        /// <summary>
        /// This field will describe an error that has occurred.
        /// </summary>
        public string error_description { get; set; }

        /// <summary>
        /// This is the access token to be used in API requests.
        /// </summary>
        public string access_token { get; set; }
        /// <summary>
        /// This is the refresh token that can be used to refresh an existing access token.
        /// </summary>
        public string refresh_token { get; set; }

        /// <summary>
        /// This is the time in seconds that the access token is valid for.
        /// </summary>
        public int expires_in { get; set; }

        /// <summary>
        /// This is the url to be used to query the Utopia server.
        /// </summary>
        public string utopia_url { get; set; }
    }
}
