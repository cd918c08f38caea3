namespace UtopiaAPIClient.Classes
{
    /// <summary>
    /// This class is used as a request to query for active sessions
    /// </summary>
    public class ActiveSessionQueryRequest
    {
        /// <summary>
        /// The start index to utilize in the query.
        /// </summary>
        public int Start { get; set; }
        /// <summary>
        /// The maximum amount of records to return.
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// A search query to refine the search
        /// </summary>
        public string Search { get; set; }
        /// <summary>
        /// The application Id to query the user sessions for
        /// </summary>
        public string ApplicationID { get; set; }
        /// <summary>
        /// True if you do not want to include the current user in the results.
        /// </summary>
        public bool ExcludeCurrentUser { get; set; }
    }
}
