/*
 * Keeps user settings in memory as a Settings object and mirrors them to one encrypted JSON file.
 * The singleton constructor loads the file. Each property setter changes one field, then
 * SaveSettings writes the whole object back and raises OnSettingsChanged. One SemaphoreSlim makes
 * loads and saves of the file run one at a time. StartupSettings keeps the raw JSON as loaded, so
 * callers can read fields that Settings does not map.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading;
using UtopiaClientSharedResources.Utilities;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Utilities;
using Serilog;

namespace SharedLogic.Managers
{
    public class SettingsManager
    {
        /// <summary>
        /// Created on first access to Instance, without locking.
        /// </summary>
        private static SettingsManager _instance;

        private Settings _settings = new Settings();
        /// <summary>
        /// Holds one permit. ReloadSettings and SaveSettings take it with a blocking Wait, so
        /// callers on any thread wait synchronously.
        /// </summary>
        private SemaphoreSlim _settingsFileLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Starts with an empty handler so the event always has a subscriber. Handlers run inside
        /// SaveSettings before the file lock is released.
        /// </summary>
        public event Action OnSettingsChanged = () => { };

        private SettingsManager()
        {
            ReloadSettings();
        }

        /// <summary>
        /// Null until a non-empty file has been loaded. It reflects the file as of the last reload,
        /// not changes made later through setters.
        /// </summary>
        public JObject StartupSettings { get; private set; }

        public static SettingsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SettingsManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// A missing or empty file leaves the current values untouched. Any read, decrypt or parse
        /// failure is logged and not rethrown.
        /// </summary>
        public void ReloadSettings()
        {
            _settingsFileLock.Wait();

            try
            {
                if (File.Exists(FileUtilities.SETTING_FILE_PATH))
                {
                    var encryptedFileContents = File.ReadAllText(FileUtilities.SETTING_FILE_PATH);

                    if (!string.IsNullOrEmpty(encryptedFileContents))
                    {
                        var rawFileContent = EncryptionUtilities.Decrypt(encryptedFileContents);
                        // The same decrypted text is parsed twice: once into the typed Settings
                        // and once into a raw JObject.
                        _settings = JsonConvert.DeserializeObject<Settings>(rawFileContent);
                        StartupSettings = JObject.Parse(rawFileContent);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, ErrorMessageTemplates.LOAD_SETTING_ERROR);
            }
            finally
            {
                // Released in finally, so an exception never leaves the semaphore held.
                _settingsFileLock.Release();
            }
        }

        public Version SkippedVersion
        {
            get
            {
                // Parsed on every read, so a stored "1.2.3" becomes Version 1.2.3; a malformed
                // string makes the Version constructor throw here.
                return !string.IsNullOrEmpty(_settings.SkippedVersion) ? new Version(_settings.SkippedVersion) : null;
            }
            set
            {
                // Assigning null clears the stored string, so the getter then returns null.
                _settings.SkippedVersion = value?.ToString();
                SaveSettings();
            }
        }

        public Version LastClearedCacheVersion
        {
            get
            {
                // Same parsing as SkippedVersion, but over its own field, separate from the
                // string-typed LastClearCacheVersion.
                return !string.IsNullOrEmpty(_settings.LastClearedCacheVersion) ? new Version(_settings.LastClearedCacheVersion) : null;
            }
            set
            {
                _settings.LastClearedCacheVersion = value?.ToString();
                SaveSettings();
            }
        }

        /// <summary>
        /// Each setter saves right away, so changing several properties writes and encrypts the
        /// whole file once per property.
        /// </summary>
        public string MainWindowPlacement
        {
            get { return _settings.MainWindowPlacement; }
            set
            {
                _settings.MainWindowPlacement = value;
                SaveSettings();
            }
        }

        public string WatchFolderPath
        {
            get { return _settings.WatchFolderPath; }
            set
            {
                _settings.WatchFolderPath = value;
                SaveSettings();
            }
        }

        public string CheckOutFolderPath
        {
            get
            {
                return _settings.CheckOutFolderPath;
            }
            set
            {
                _settings.CheckOutFolderPath = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Stored as given; no range is enforced here.
        /// </summary>
        public double Zoom
        {
            get { return _settings.Zoom; }
            set
            {
                _settings.Zoom = value;
                SaveSettings();
            }
        }

        public uint CheckInDelaySeconds
        {
            get { return _settings.CheckInDelaySeconds; }
            set
            {
                _settings.CheckInDelaySeconds = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Seconds a watch folder file must sit unmodified before WatchFolderManager queues it; 0
        /// lets it be queued as soon as it can be locked.
        /// </summary>
        public uint WatchFolderDelaySeconds
        {
            get { return _settings.WatchFolderDelaySeconds; }
            set
            {
                _settings.WatchFolderDelaySeconds = value;
                SaveSettings();
            }
        }

        public bool AutoCheckIn
        {
            get { return _settings.AutoCheckIn; }
            set
            {
                _settings.AutoCheckIn = value;
                SaveSettings();
            }
        }

        public string ClientApplicationID
        {
            get { return _settings.ClientApplicationID; }
            set
            {
                _settings.ClientApplicationID = value;
                SaveSettings();
            }
        }

        public string ClientApplicationSecret
        {
            get { return _settings.ClientApplicationSecret; }
            set
            {
                _settings.ClientApplicationSecret = value;
                SaveSettings();
            }
        }

        public bool DisableGPURendering
        {
            get { return _settings.DisableGPURendering; }
            set
            {
                _settings.DisableGPURendering = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// A raw string kept in its own field, separate from LastClearedCacheVersion and not
        /// parsed.
        /// </summary>
        public string LastClearCacheVersion
        {
            get { return _settings.LastClearCacheVersion; }
            set
            {
                _settings.LastClearCacheVersion = value;
                SaveSettings();
            }
        }

        public bool CopiedLegacySettings
        {
            get { return _settings.CopiedLegacySettings; }
            set
            {
                _settings.CopiedLegacySettings = value;
                SaveSettings();
            }
        }

        public bool ValidatedZenvivoRebrandedAddOns
        {
            get { return _settings.ValidatedZenvivoRebrandedAddOns; }
            set
            {
                _settings.ValidatedZenvivoRebrandedAddOns = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Serializes all of _settings, encrypts it and overwrites the file. A failure is logged,
        /// not thrown, so the in-memory value stays changed even when the write fails.
        /// </summary>
        private void SaveSettings()
        {
            _settingsFileLock.Wait();

            try
            {
                var jsonToSave = EncryptionUtilities.Encrypt(JsonConvert.SerializeObject(_settings));
                File.WriteAllText(FileUtilities.SETTING_FILE_PATH, jsonToSave);

                OnSettingsChanged?.Invoke();
            }
            catch (Exception e)
            {
                Log.Error(e, ErrorMessageTemplates.SAVE_SETTINGS_ERROR);
            }
            finally
            {
                _settingsFileLock.Release();
            }
        }
    }
}
