using System.Collections.Concurrent;
using BelsaVan.Classes;

namespace SharedLogic.Managers
{
    /// <summary>
    /// Holds searches requested before login and runs them once authentication has happened in this
    /// process.
    /// </summary>
    public class SearchManager
    {
        static bool _onAuthenticatedHasBeenCalledThisSession = false;
        ConcurrentQueue<SearchRequest> _searchRequestQueue { get; } = new ConcurrentQueue<SearchRequest>();

        private SearchManager()
        {
            SessionManager.Instance.OnAuthenticated += OnAuthenticated;
        }

        public static SearchManager Instance { get; } = new SearchManager();

        public System.Action<SearchRequest> OnPerformSearch = (SearchRequest searchRequest) => { };

        /// <summary>
        /// Raises the perform search event if authenticated and _onAuthenticated has been called this session
        /// otherwise clears queue and enques the search request
        /// </summary>
        public void PerformSearchOnAuthentication(SearchRequest searchRequest)
        {
            // Being authenticated is not enough on its own. Searches run directly only after
            // OnAuthenticated has fired, so they do not overtake a queued request.
            if (SessionManager.Instance.IsAuthenticated && _onAuthenticatedHasBeenCalledThisSession)
            {
                PerformSearch(searchRequest);
            }
            else
            {
                //clear the queue, this is to prevent windows from sending different search folder ids or search request each with there own search folder id
                _searchRequestQueue.TryDequeue(out var _);

                // Because one item is removed first, the queue holds at most one request, the
                // latest.
                _searchRequestQueue.Enqueue(searchRequest);
            }
        }

        public void PerformSearch(SearchRequest searchRequest)
        {
            OnPerformSearch?.Invoke(searchRequest);
        }

        void OnAuthenticated()
        {
            _onAuthenticatedHasBeenCalledThisSession = true;
            // Runs on whatever thread raised OnAuthenticated.
            while (_searchRequestQueue.TryDequeue(out var searchRequest))
            {
                PerformSearch(searchRequest);
            }
        }
    }
}
