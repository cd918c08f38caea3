using Serilog;
using System;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;
using UtopiaAPIAccess.Classes;
using UtopiaAPIAccess.Controllers;
using UtopiaClientSharedResources.Configuration;
using UtopiaClientSharedResources.Utilities;

namespace UtopiaAPIClient.Managers
{
    /// <summary>
    /// Holds the single token for the process. It is kept encrypted on disk so that sign-in
    /// survives restarts.
    /// </summary>
    public class AuthenticationManager
    {
        #region Public Methods
        private AuthenticationManager()
        {
            // The token file is read the first time Instance is used.
            LoadTokenInfoFromDisk();
        }

        /// <summary>
        /// Returns the static instance of the authentication manager.
        /// </summary>
        public static AuthenticationManager Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                    {
                        _instance = new AuthenticationManager();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Returns whether or not the manager is authenticated.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                // True whenever a token is held, even an expired one. This check never refreshes.
                return TokenInfo != null;
            }
        }

        /// <summary>
        /// Returns the current access token, if the access token is expired, it will refresh the access token.
        /// </summary>
        public string AccessToken 
        {
            get 
            {
                try
                {
                    // One semaphore serializes refresh, sign-in and direct set. Callers that find
                    // the token expired refresh it one at a time, and a refresh cannot interleave
                    // with a new sign-in.
                    AccessTokenLock.Wait();
                    // With no token there is nothing to refresh, and null is returned.
                    if (TokenInfo?.IsExpired ?? false)
                    {
                        // Blocks on .Result because a property getter cannot be async. A failed
                        // refresh throws out of the getter, wrapped in an AggregateException, and
                        // leaves the old token and file unchanged.
                        TokenInfo = new OAuthController().RefreshAccessTokenAsync(TokenInfo.RefreshToken).Result;
                        SaveTokenInfoToDisk();
                    }

                    return TokenInfo?.AccessToken;
                }
                finally
                {
                    AccessTokenLock.Release();
                }
            }
        }

        /// <summary>
        /// Authenticates the user with a username and password.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="mfaToken"></param>
        /// <param name="securityCode"></param>
        /// <param name="limitedAccess"></param>
        /// <returns></returns>
        public async Task AuthenticateAsync(string username, string password, string mfaToken, string securityCode, bool limitedAccess)
        {
            try
            {
                await AccessTokenLock.WaitAsync();
                var controller = new OAuthController();
                // If authentication throws, the previous token and its file stay as they were.
                TokenInfo = await controller.AuthenticateAsync(username, password, mfaToken, securityCode, limitedAccess);
                SaveTokenInfoToDisk();
            }
            finally
            {
                AccessTokenLock.Release();
            }
        }

        /// <summary>
        /// Sets token information directly.
        /// </summary>
        /// <param name="tokenInfo"></param>
        /// <returns></returns>
        public async Task SetTokenInfoAsync(TokenInfo tokenInfo)
        {
            try
            {
                await AccessTokenLock.WaitAsync();
                // Passing null clears the token in memory and writes an encrypted "null", which
                // loads back as no token.
                TokenInfo = tokenInfo;
                SaveTokenInfoToDisk();
            }
            finally
            {
                AccessTokenLock.Release();
            }
        }

        #endregion

        #region Token Cache Methods
        /// <summary>
        /// Removes token info from disk.
        /// </summary>
        public void RemoveTokenInfoFromDisk()
        {
            // Only the file is deleted. The in-memory token remains, so IsAuthenticated does not
            // change until the next start.
            if (System.IO.File.Exists(TokenInfoFilePath))
            {
                System.IO.File.Delete(TokenInfoFilePath);
            }
        }

        /// <summary>
        /// Saves token info to a file on disk for storage across application restarts.
        /// </summary>
        private void SaveTokenInfoToDisk()
        {
            // The whole TokenInfo, refresh token included, is serialized and encrypted. Any
            // previous file is overwritten.
            var encryptedString = EncryptionUtilities.Encrypt(JsonConvert.SerializeObject(TokenInfo));
            System.IO.File.WriteAllText(TokenInfoFilePath, encryptedString);
        }

        /// <summary>
        /// Loads token info from a token info file on disk.
        /// </summary>
        private void LoadTokenInfoFromDisk()
        {
            if (System.IO.File.Exists(TokenInfoFilePath))
            {
                var fileString = System.IO.File.ReadAllText(TokenInfoFilePath);
                // An empty file is treated as no token and is left in place.
                if (!string.IsNullOrEmpty(fileString))
                {
                    try
                    {
                        var decryptedString = EncryptionUtilities.Decrypt(fileString);
                        TokenInfo = JsonConvert.DeserializeObject<TokenInfo>(decryptedString);
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to decrypt or deserialize is deleted so the next start
                        // does not hit it again. The user must sign in once more.
                        Log.Error(ex, "failed to decrypt token file string");
                        RemoveTokenInfoFromDisk();
                        TokenInfo = null;
                    }
                }
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// The token info of the session being managed.
        /// </summary>
        private TokenInfo TokenInfo { get; set; }
        /// <summary>
        /// A static instance of this class so it can be used across the application.
        /// </summary>
        private static AuthenticationManager _instance;
        /// <summary>
        /// Makes the first reads of Instance on several threads create one manager.
        /// </summary>
        private static readonly object InstanceLock = new object();
        /// <summary>
        /// This lock controls checking refresh attempts.
        /// This lock is asynchronous.
        /// </summary>
        private SemaphoreSlim AccessTokenLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Returns the path to save the token info file.
        /// </summary>
        private string TokenInfoFilePath
        {
            get
            {
                // Fixed file name under SystemConfiguration.AppDataFolderPath.
                return System.IO.Path.Combine(SystemConfiguration.AppDataFolderPath, "TokenInfo.conf");
            }
        }
        #endregion
    }
}
