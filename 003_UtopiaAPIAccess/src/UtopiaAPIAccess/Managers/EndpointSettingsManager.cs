/*
 * Holds the server endpoint settings for the whole process through a lazily created singleton. The
 * constructor loads them from a JSON file in the app data folder, and each property setter writes
 * the full settings back and raises OnEndpointSettingsChanged. A semaphore keeps loading and
 * saving from touching the file at once. If loading finds a legacy host in either address, both
 * addresses are rewritten to current hosts and saved.
 */
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UtopiaAPIAccess.Classes;
using UtopiaClientSharedResources.Configuration;

namespace UtopiaAPIAccess.Managers
{
    // This class is meant to be the place where we keep the end point information
    public class EndpointSettingsManager
    {
        #region Members
        private static EndpointSettingsManager _instance;
        /// <summary>
        /// Starts empty and stays that way if the file is missing, empty or unreadable.
        /// </summary>
        private EndpointSettings _endpointSettings = new EndpointSettings();
        private string SaveServerSettingsErrorTemplate => "Error Saving Server Settings";
        private string ServerSettingsFileName => "ServerEndpoint.json";
        private string ServerSettingsFilePath => Path.Combine(SystemConfiguration.AppDataFolderPath, ServerSettingsFileName);
        /// <summary>
        /// One slot: SaveServerSettings and LoadSettings each take it, and it is not reentrant, so
        /// neither may call the other while holding it.
        /// </summary>
        private SemaphoreSlim _endpointSettingsFileLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Legacy hosts; a stored Url or UtopiaUrl equal to either one triggers the rewrite in
        /// UpdateUtopiaUrl.
        /// </summary>
        private readonly string[] URLsToChange = new string[] { "https://account.legacyvault.example", "https://account-uk.legacyvault.example" };
        public event Action OnEndpointSettingsChanged = () => { };
        #endregion

        #region Constructor
        private EndpointSettingsManager()
        {
            LoadSettings();
        }

        public static EndpointSettingsManager Instance
        {
            get
            {
                // Creation runs LoadSettings, so the first access reads the file and may rewrite
                // it.
                if (_instance == null)
                {
                    _instance = new EndpointSettingsManager();
                }

                return _instance;
            }
        }
        #endregion

        #region Properties

        public string EndpointUrl
        {
            get { return _endpointSettings.Url; }
            set
            {
                _endpointSettings.Url = value;
                SaveServerSettings();
            }
        }

        public string UtopiaEndpointUrl
        {
            // While UtopiaUrl is unset, API calls go to the same host as Url.
            get { return _endpointSettings.UtopiaUrl ?? _endpointSettings.Url; }
            set
            {
                _endpointSettings.UtopiaUrl = value;
                SaveServerSettings();
            }
        }

        #endregion

        #region Private Methods

        private void SaveServerSettings()
        {
            _endpointSettingsFileLock.Wait();

            try
            {
                var serializeEndpoint = Newtonsoft.Json.JsonConvert.SerializeObject(_endpointSettings);
                // The whole settings object is written each time, so setting one property also
                // persists the other.
                File.WriteAllText(ServerSettingsFilePath, serializeEndpoint);

                // Use function operator because the event may not be assigned
                OnEndpointSettingsChanged?.Invoke();
            }
            catch (Exception ex)
            {
                // Failures are logged rather than thrown, and the change event is skipped because
                // it comes after the write.
                Log.Error(ex, SaveServerSettingsErrorTemplate);
            }
            finally
            {
                _endpointSettingsFileLock.Release();
            }
        }

        private void LoadSettings()
        {
            _endpointSettingsFileLock.Wait();

            try
            {
                if (File.Exists(ServerSettingsFilePath))
                {
                    var jsonObject = File.ReadAllText(ServerSettingsFilePath);
                    if (!string.IsNullOrEmpty(jsonObject))
                    {
                        _endpointSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<EndpointSettings>(jsonObject);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, SaveServerSettingsErrorTemplate);
            }
            finally
            {
                _endpointSettingsFileLock.Release();
            }

            // Checked after the lock is released because UpdateUtopiaUrl saves, and saving takes
            // the same lock.
            if (URLsToChange.Contains(_endpointSettings.Url) ||
                URLsToChange.Contains(_endpointSettings.UtopiaUrl))
            {
                UpdateUtopiaUrl();
            }
        }

        /// <summary>
        /// Url is always replaced. UtopiaUrl becomes the UK host only when the address in effect
        /// (UtopiaUrl, or Url when UtopiaUrl is null) was the UK legacy one; otherwise it gets the
        /// default host.
        /// </summary>
        private void UpdateUtopiaUrl()
        {
            // Read before Url is overwritten, since UtopiaEndpointUrl falls back to Url; for
            // example, Url at the UK legacy host with UtopiaUrl null still yields the UK host.
            var utopiaUrl = UtopiaEndpointUrl;
            _endpointSettings.Url = "https://login.docsuite.example";
            if (utopiaUrl == "https://account-uk.legacyvault.example")
            {
                _endpointSettings.UtopiaUrl = "https://utopia-uk.docsuite.example";
            }
            else
            {
                _endpointSettings.UtopiaUrl = "https://utopia.docsuite.example";
            }

            // During construction no outside handler can be attached yet, so the change event
            // reaches only its initial empty handler.
            SaveServerSettings();
        }
        #endregion
    }
}
