using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Controllers;
using UtopiaAPIClient.Managers;
using BelsaVan.Classes;
using BelsaVan.Enums;
using BelsaVan.Utilities;
using SharedLogic.Configuration;

namespace SharedLogic.Managers
{
    /// <summary>
    /// Singleton holding the login state and access token. It coordinates token refreshes done by
    /// the browser client so that callers wait for the fresh token.
    /// </summary>
    public class SessionManager
    {
        private const int MAX_WEB_CLIENT_TOKEN_REFRESH_TIME_IN_MS = 10000;

        private static SessionManager _instance;
        public event Action OnAuthenticated = () => { };
        public event Action OnLogout = () => { };
        public event Action OnDomainChange = () => { }; // needed to clear PendingFilesManager stuff
        private int _threadSafeIsRefreshing;
        /// <summary>
        /// Backed by an int with Interlocked so callers and the timer thread share one flag. The
        /// getter's CompareExchange(1, 1) changes nothing and returns the current value.
        /// </summary>
        private bool IsRefreshing
        {
            get { return System.Threading.Interlocked.CompareExchange(ref _threadSafeIsRefreshing, 1, 1) == 1; }
            set
            {
                if (value) { System.Threading.Interlocked.CompareExchange(ref _threadSafeIsRefreshing, 1, 0); }
                else { System.Threading.Interlocked.CompareExchange(ref _threadSafeIsRefreshing, 0, 1); }
            }
        }
        /// <summary>
        /// Caps the wait for a browser refresh. If no result arrives within 10 seconds, the timer
        /// clears IsRefreshing and waiting callers carry on with the current token. It fires once
        /// per start, so each refresh gets the full 10 seconds.
        /// </summary>
        private Timer _externalTokenRefreshTimer = new Timer(MAX_WEB_CLIENT_TOKEN_REFRESH_TIME_IN_MS) { AutoReset = false };
        private AuthUser _authUser;
        private IEnumerable<AccountSettings> _accountSettings = new List<AccountSettings>();

        private SessionManager()
        {
            _externalTokenRefreshTimer.Elapsed += (object source, ElapsedEventArgs args) => IsRefreshing = false;
        }

        public static SessionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionManager();
                }

                return _instance;
            }
        }

        public bool IsAuthenticated => AuthenticationManager.Instance.IsAuthenticated;

        public AccountSettings GetAccountSettings(int accountID)
        {
            return _accountSettings.FirstOrDefault(i => i.AccountID == accountID);
        }

        public AuthUser GetAuthUser()
        {
            // Returns null when not authenticated, even if a user is still held.
            if (!IsAuthenticated)
            {
                return null;
            }

            return _authUser;
        }

        public async Task OnSuccessfulLoginAsync(TokenInfo tokenInfo)
        {
            // Expiration is forced to the maximum so the token never expires locally. It is
            // replaced only by a refresh, a failure or a logout.
            tokenInfo.Expiration = DateTime.MaxValue;
            await AuthenticationManager.Instance.SetTokenInfoAsync(tokenInfo);
            // Settings and the user are loaded before OnAuthenticated is raised so that handlers
            // can read them.
            _accountSettings = await new AccountSettingController().GetAsync();
            _authUser = await new AuthenticationController().GetAuthUser();
            OnAuthenticated?.Invoke();
        }

        public async Task LoggedOutAsync()
        {
            await AuthenticationManager.Instance.SetTokenInfoAsync(null);
            _authUser = null;
            _accountSettings = new List<AccountSettings>();
            OnLogout?.Invoke();
        }

        /// <summary>
        /// Runs synchronously and only raises OnDomainChange, which stops the pending files loop.
        /// </summary>
        public void DomainChanged()
        {
            OnDomainChange?.Invoke();
        }

        public async Task<string> GetAccessTokenAsync()
        {
            // Throws UtopiaException when not authenticated, then waits out any refresh in
            // progress so that a stale token is not returned.
            ValidateAuthenticated();
            await WaitForRefreshFinishAsync();

            return AuthenticationManager.Instance.AccessToken;
        }

        //a guarrentee call must be received from the browser client for every call sent to refresh
        //if _externalTokenRefreshTimer reaches 0, we assume that the call to refresh the token from the browser client has failed
        public void PrepareForTokenInfoUpdate()
        {
            IsRefreshing = true;
            _externalTokenRefreshTimer.Start();
        }

        public async Task UpdateAccessTokenFromRefreshAsync(string accessToken, int expiresIn)
        {
            //I think its possible that the refreshed token could request will be take longer than expected
            //so I stop the timer just in case it comes back within the timeout but just after the timer
            _externalTokenRefreshTimer.Stop();

            // The token is stored only while still authenticated, so a refresh that arrives after
            // logout does not sign the user back in.
            if (IsAuthenticated)
            {
                //keeping this as max coercion approach for now until new long running user access token that doesn't expire is implemented
                //just know it can be expired when a new user access token is returned vs refreshed
                await AuthenticationManager.Instance.SetTokenInfoAsync(new TokenInfo
                {
                    AccessToken = accessToken,
                    Expiration = DateTime.MaxValue
                });
            }

            // Cleared on every path so that waiting callers resume.
            IsRefreshing = false;
        }

        public async Task RefreshTokenFailedAsync()
        {
            _externalTokenRefreshTimer.Stop();
            // A failed refresh clears the token info, which ends the session. IsRefreshing is then
            // cleared so that waiters stop.
            await AuthenticationManager.Instance.SetTokenInfoAsync(null);
            IsRefreshing = false;
        }

        async Task WaitForRefreshFinishAsync()
        {
            while (IsRefreshing)
            {
                // Polls every 250 ms. The wait ends when a refresh result arrives, or after 10
                // seconds through the timer.
                await Task.Delay(250);
            }
        }

        void ValidateAuthenticated()
        {
            if (!IsAuthenticated)
            {
                var utopiaException = new UtopiaException(ExceptionTypeEnum.Authentication);
                Serilog.Log.Fatal(ErrorMessageTemplates.SESSION_MANAGER_NOT_AUTHENTICATED_ERROR, utopiaException);
                throw utopiaException;
            }
        }
    }
}
