/*
 * Tracks files the user has checked out locally, persisting them as JSON keyed by node id and
 * polling them about once a second to decide when each can be checked in. Initialize must run
 * before Instance is used; the constructor reloads the saved state and starts the endless
 * WatchCheckedOutFiles loop. The four async accessors and each watcher pass hold one
 * SemaphoreSlim, so only one of them touches the dictionary at a time. A file counts as released
 * once it is unlocked and unchanged for the configured delay. Depending on ShouldSendNotification,
 * the watcher then starts an automatic check-in or shows a ready-for-check-in notification.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FileInfo = System.IO.FileInfo;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.PlatformSpecificManagers.Interfaces;
using SharedLogic.Utilities;
using BelsaVan.Classes;

namespace SharedLogic.Managers
{
    public class CheckedOutFilesManager
    {
        public static void Initialize()
        {
            Instance = new CheckedOutFilesManager();
        }


        public static CheckedOutFilesManager Instance { get; private set; }

        /// <summary>
        /// Binary semaphore guarding the dictionary. SemaphoreSlim is not reentrant, so code
        /// already holding it cannot await another locked method and expect it to finish first.
        /// </summary>
        private SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        private Dictionary<string, CheckedOutFileInfo> _nodeIdToCheckedOutFileInfo =
            new Dictionary<string, CheckedOutFileInfo>();

        /// <summary>
        /// Pause between watcher passes, so each cycle lasts this delay plus the time a pass takes.
        /// </summary>
        private const int STATUS_CHECK_DELAY_IN_MS = 1000;

        private CheckedOutFilesManager()
        {
            // Loads before the watcher starts, so the first pass sees the saved entries.
            LoadCheckedOutFileInfoFromFile();
            // The watcher runs for the life of the process, and its Task is not awaited.
            Task.Run(WatchCheckedOutFiles);
        }

        public async Task<CheckedOutFileInfo> GetCheckedOutFileInfo(string nodeID)
        {
            try
            {
                await _lock.WaitAsync();
                // Returns the stored object itself, so its fields keep changing as the watcher
                // updates them.
                return _nodeIdToCheckedOutFileInfo.ContainsKey(nodeID) ? _nodeIdToCheckedOutFileInfo[nodeID] : null;
            }
            finally
            {
                _lock.Release();
            }
        }

        public async Task AddAsync(NodeModel node, string filePath, Process fileEditingProcess)
        {
            try
            {
                await _lock.WaitAsync();
                // CheckedOutOn and LastModified both start at the file's current write time, so
                // the first watcher pass sees no change.
                var file = new FileInfo(filePath);
                var checkedOutFileInfo = new CheckedOutFileInfo()
                {
                    CheckedOutOn = file.LastWriteTime,
                    FilePath = filePath,
                    IsReleased = false,
                    LastModified = file.LastWriteTime,
                    Node = node,
                    FileEditingProcess = fileEditingProcess
                };
                // Dictionary.Add throws on a node id that is already tracked; the lock is still
                // released, but nothing is saved.
                _nodeIdToCheckedOutFileInfo.Add(node.Id, checkedOutFileInfo);
                SaveCheckedOutFileInfoDataToFile();
            }
            finally
            {
                _lock.Release();
            }
        }

        public async Task RemoveAsync(Node node)
        {
            try
            {
                await _lock.WaitAsync();
                // A missing id is ignored, yet the file is rewritten either way.
                if (_nodeIdToCheckedOutFileInfo.ContainsKey(node.Id))
                {
                    _nodeIdToCheckedOutFileInfo.Remove(node.Id);
                }

                SaveCheckedOutFileInfoDataToFile();
            }
            finally
            {
                _lock.Release();
            }
        }

        public async Task UpdateAsync(Node node, Process fileEditingProcess)
        {
            try
            {
                await _lock.WaitAsync();
                // Only the process is swapped here, and the JSON is not rewritten; the next
                // watcher pass saves it.
                if (_nodeIdToCheckedOutFileInfo.ContainsKey(node.Id))
                {
                    _nodeIdToCheckedOutFileInfo[node.Id].FileEditingProcess = fileEditingProcess;
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// A missing file, empty text or JSON that deserializes to null all leave an empty
        /// dictionary. The loaded nodes are then registered with NodeChangesManager, so its
        /// Instance must exist by this point, and the file is written straight back.
        /// </summary>
        private void LoadCheckedOutFileInfoFromFile()
        {
            _nodeIdToCheckedOutFileInfo = new Dictionary<string, CheckedOutFileInfo>();
            if (File.Exists(FileUtilities.CHECKED_OUT_FILE_DATA_PATH))
            {
                var data = File.ReadAllText(FileUtilities.CHECKED_OUT_FILE_DATA_PATH);
                if (!string.IsNullOrEmpty(data))
                {
                    _nodeIdToCheckedOutFileInfo =
                        JsonConvert.DeserializeObject<Dictionary<string, CheckedOutFileInfo>>(data) ??
                        _nodeIdToCheckedOutFileInfo;
                }
            }

            NodeChangesManager.Instance.TrackModels(_nodeIdToCheckedOutFileInfo.Values.Select(i => i.Node));
            SaveCheckedOutFileInfoDataToFile();
        }

        private void SaveCheckedOutFileInfoDataToFile()
        {
            var json = JsonConvert.SerializeObject(_nodeIdToCheckedOutFileInfo);
            // Overwrites the whole file on each call; every caller holds the lock except the
            // constructor.
            File.WriteAllText(FileUtilities.CHECKED_OUT_FILE_DATA_PATH, json);
        }

        private async Task WatchCheckedOutFiles()
        {
            while (true)
            {
                try
                {
                    // The lock is held for the entire pass, so the accessors can wait as long as a
                    // pass takes.
                    await _lock.WaitAsync();

                    foreach (var checkedOutFileInfo in _nodeIdToCheckedOutFileInfo.Values)
                    {
                        var fileInfo = new FileInfo(checkedOutFileInfo.FilePath);
                        // Entries whose file no longer exists are skipped and keep their last
                        // state.
                        if (fileInfo.Exists)
                        {
                            UpdateCheckedOutFileData(fileInfo, checkedOutFileInfo);
                            HandleReadyForCheckInIfNeeded(checkedOutFileInfo);
                        }
                    }

                    SaveCheckedOutFileInfoDataToFile();
                }
                catch (Exception e)
                {
                    // Errors are logged, and the loop carries on with the next pass.
                    Log.Fatal(e, ErrorMessageTemplates.CHECKED_OUT_FILE_WATCHER_ERROR);
                }
                finally
                {
                    _lock.Release();
                }

                await Task.Delay(STATUS_CHECK_DELAY_IN_MS);
            }
        }

        /// <summary>
        /// Worked case with CheckInDelaySeconds 30: the file is first found unlocked at T, so
        /// FileReleasedTime becomes T and IsReleased turns true on the first pass after T+30. A
        /// save at T+10 changes the write time, clears FileReleasedTime and restarts the count from
        /// that pass. Any pass that finds the file locked sets IsReleased to false.
        /// </summary>
        private void UpdateCheckedOutFileData(FileInfo fileInfo, CheckedOutFileInfo checkedOutFileInfo)
        {
            //If the file was editted after having been released, reset the released state.
            if (checkedOutFileInfo.LastModified != fileInfo.LastWriteTime)
            {
                checkedOutFileInfo.FileReleasedTime = null;
            }

            checkedOutFileInfo.LastModified = fileInfo.LastWriteTime;
            if (IsFileLocked(checkedOutFileInfo))
            {
                checkedOutFileInfo.IsReleased = false;
                checkedOutFileInfo.FileReleasedTime = null;
                return;
            }

            if (checkedOutFileInfo.FileReleasedTime == null)
            {
                checkedOutFileInfo.FileReleasedTime = DateTime.Now;
            }

            checkedOutFileInfo.IsReleased =
                checkedOutFileInfo.FileReleasedTime.Value.AddSeconds(SettingsManager.Instance.CheckInDelaySeconds) <
                DateTime.Now;
        }

        /// <summary>
        /// Any exception from the exclusive open counts as locked, not only a sharing violation.
        /// With AutoCheckIn on, a still-running editing process also counts as locked, even when
        /// the file could be opened.
        /// </summary>
        private bool IsFileLocked(CheckedOutFileInfo checkedOutFileInfo)
        {
            //Sometimes the file seems auto-save and save without closing the file in question. In that case, the last writte time changes.            
            if (SettingsManager.Instance.AutoCheckIn)
            {
                // Checking process only if the AutoCheckIn is enabled.
                if (checkedOutFileInfo.FileEditingProcess != null &&
                    !checkedOutFileInfo.FileEditingProcess.HasExited)
                {
                    return true;
                }
            }

            try
            {
                //For MS Office, it holds a write lock on files. So you will immediately get an exception.
                using (new FileStream(checkedOutFileInfo.FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }

                return false;
            }
            catch
            {
                return true;
            }
        }

        private void HandleReadyForCheckInIfNeeded(CheckedOutFileInfo checkedOutFileInfo)
        {
            // ShouldSendNotification makes the decision; setting LastModifiedForNotification
            // afterwards records which file version this notice was sent for.
            if (checkedOutFileInfo.ShouldSendNotification)
            {
                if (SettingsManager.Instance.AutoCheckIn)
                {
                    PlatformSpecificManagerProvider<INotificationManager>.Instance.DisplayNotification(
                        BuildAutoCheckInNotification(checkedOutFileInfo.Node));

                    // Not awaited. Inside it, GetCheckedOutFileInfo waits on the lock this pass
                    // holds, so the check-in goes ahead only after the pass releases the lock.
                    CheckinWithChangesAsync(checkedOutFileInfo.Node);
                }
                else
                {
                    PlatformSpecificManagerProvider<INotificationManager>.Instance.DisplayNotification(
                        BuildReadyForCheckInNotification(checkedOutFileInfo.Node));
                }

                checkedOutFileInfo.LastModifiedForNotification = checkedOutFileInfo.LastModified;
            }
        }
        /// <summary>
        /// Short-lived notice (5 s), shown when the watcher starts a check-in by itself.
        /// </summary>
        private NotificationRequest BuildAutoCheckInNotification(NodeModel nodeModel)
        {
            return new NavigateToNodeNotificationRequest()
            {
                ClientId = nodeModel.Id,
                NodeId = nodeModel.Id,
                Title = nodeModel.Name ?? "",
                Message = "Your file is being automatically checked in.",
                NotificationStyle = NotificationStyleEnum.Information,
                NotificationType = NotificationTypeEnum.AutomaticallyCheckedIn,
                NotifyExpirationTime = TimeSpan.FromSeconds(5),              
                Button1 = null,
                Button2 = new NotificationButton()
                {
                    Title = "Dismiss",
                }
            };
        }

        /// <summary>
        /// Stays until dismissed (TimeSpan.MaxValue); Check In Now goes through
        /// CheckinWithChangesAsync, which checks tracking again first.
        /// </summary>
        private NotificationRequest BuildReadyForCheckInNotification(NodeModel nodeModel)
        {
            return new NavigateToNodeNotificationRequest()
            {
                Title = nodeModel.Name ?? "",
                NodeId = nodeModel.Id,
                Message = "Your file is available for check in.",
                ClientId = nodeModel.Id,
                NotificationStyle = NotificationStyleEnum.Information,
                NotificationType = NotificationTypeEnum.ReadyForCheckIn,
                NotifyExpirationTime = TimeSpan.MaxValue,
                Button1 = new NotificationButton()
                {
                    Title = "Check In Now",
                    OnClick = () =>
                    {
                        CheckinWithChangesAsync(nodeModel);
                    }
                },
                Button2 = new NotificationButton()
                {
                    Title = "Dismiss"
                }
            };
        }

        /// <summary>
        /// Fire-and-forget entry used by the watcher and the notification button. The notice can be
        /// clicked long after it appears, so this first confirms the node is still tracked and
        /// otherwise shows a warning instead of starting a check-in.
        /// </summary>
        private async void CheckinWithChangesAsync(NodeModel nodeModel)
        {
            if (await GetCheckedOutFileInfo(nodeModel.Id) == null)
            {
                await DialogManager.Instance.DisplayAlertDialogAsync(
                    new DisplayDialogRequest()
                    {
                        Title = "Error Checking In File",
                        Message = "This file is no longer available for check in",
                        AlertType = AlertTypeEnum.Warning
                    });
            }
            else
            {
                await CheckInManager.Instance.CheckInWithChangesAsync(nodeModel);
            }
        }
    }
}
