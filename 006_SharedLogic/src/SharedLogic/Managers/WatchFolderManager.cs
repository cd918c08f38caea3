/*
 * Polls a user-chosen folder once a second, hands settled files to PendingFilesManager, and
 * deletes each file from disk when its upload completes. _filesQueued maps each file path to the
 * FileItem last handed over. One semaphore makes the poll loop, folder changes and completion
 * handling run one at a time, so none sees the map mid-update. Polling starts in the constructor,
 * so Initialize must run to begin it. Each pass is skipped while the session is unauthenticated or
 * the folder setting is empty or missing, and changing or clearing the folder withdraws every
 * queued file.
 */
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Interfaces;
using SharedLogic.PlatformSpecificManagers;
using SharedLogic.Utilities;

namespace SharedLogic.Managers
{
    public class WatchFolderManager
    {
        /// <summary>
        /// Pause between passes, counted from the end of each pass, so passes never overlap.
        /// </summary>
        private const int CHECK_WATCH_FOLDER_DELAY_IN_MS = 1000;

        private SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Keys are full paths as returned by Directory.GetFiles; values are the FileItems
        /// currently with PendingFilesManager.
        /// </summary>
        private ConcurrentDictionary<string, FileItem> _filesQueued = new ConcurrentDictionary<string, FileItem>();

        private WatchFolderManager()
        {
            // Fire-and-forget: the Task is not kept and the loop never ends.
            Task.Run(PollWatchFolder);
        }

        public static WatchFolderManager Instance { get; private set; }

        /// <summary>
        /// Each call builds a new instance with its own poll loop and replaces Instance.
        /// </summary>
        public static void Initialize()
        {
            Instance = new WatchFolderManager();
        }

        /// <summary>
        /// Only the first selected path is used. An unchanged choice leaves the queue alone, and an
        /// empty selection gives null, which clears a folder that was set.
        /// </summary>
        public async Task SelectWatchFolder()
        {
            var files = await DialogManager.Instance.DisplayFolderSelectDialogAsync(false);
            var watchFolderPath = files.FirstOrDefault();
            if (SettingsManager.Instance.WatchFolderPath != watchFolderPath)
            {
                await SetWatchFolder(watchFolderPath);
            }
        }

        public async Task ClearWatchFolderAsync()
        {
            await SetWatchFolder(null);
        }

        /// <summary>
        /// Deleting by id goes through the completion path, so a watch-folder file is removed from
        /// the queue and from disk.
        /// </summary>
        public void DeleteFile(Guid id)
        {
            NotifyFileUploadComplete(id);
        }

        /// <summary>
        /// Returns at once and does the work on the thread pool. An id not found in the queue does
        /// nothing. If the folder is no longer valid, the entry stays queued and the file is kept.
        /// </summary>
        public void NotifyFileUploadComplete(Guid id)
        {
            Task.Run(async () =>
            {
                try
                {
                    // Wait for lock to prevent concurrency issues between the file monitoring loop and the file delete
                    await _lock.WaitAsync();

                    // Linear search by Id; when nothing matches, FirstOrDefault returns the
                    // default pair, which the check below detects.
                    var item = _filesQueued.FirstOrDefault(i => i.Value.Id == id);

                    // Did this completion file come from the watch folder?
                    if (!item.Equals(default(KeyValuePair<string, FileItem>)))
                    {
                        // Is the watch folder still valid?
                        if (WatchFolderIsValidDirectory())
                        {
                            // The file is deleted only if this call removed the entry, so one
                            // entry never triggers two deletes.
                            if (_filesQueued.TryRemove(item.Key, out FileItem fileToRemove))
                            {
                                File.Delete(fileToRemove.Path);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Fatal(e, ErrorMessageTemplates.WATCH_FOLDER_ON_FILE_UPLOAD_COMPLETE_ERROR);
                }
                finally
                {
                    _lock.Release();
                }
            });
        }

        /// <summary>
        /// Exceptions are logged and the loop continues. The delay runs outside the lock so other
        /// callers can take it between passes.
        /// </summary>
        private async Task PollWatchFolder()
        {
            while (true)
            {
                try
                {
                    await _lock.WaitAsync();

                    if (SessionManager.Instance.IsAuthenticated && WatchFolderIsValidDirectory())
                    {
                        var watchableFilesInWatchFolder = GetWatchableFilesInWatchFolder();

                        // New and changed files are queued first, then entries whose files are
                        // gone are dropped, all from one directory snapshot.
                        TryQueueWatchFolderFiles(watchableFilesInWatchFolder);
                        UnQueueFilesDeletedFromWatchFolder(watchableFilesInWatchFolder);
                    }
                }
                catch (Exception e)
                {
                    Log.Fatal(e, ErrorMessageTemplates.WATCH_FOLDER_FILE_WATCHING_ERROR);
                }
                finally
                {
                    _lock.Release();
                }

                await Task.Delay(CHECK_WATCH_FOLDER_DELAY_IN_MS);
            }
        }

        /// <summary>
        /// Tracked paths missing from the current listing are withdrawn from PendingFilesManager
        /// and forgotten.
        /// </summary>
        private void UnQueueFilesDeletedFromWatchFolder(IEnumerable<string> watchableFilesInWatchFolder)
        {
            var watchFileHashSet = new HashSet<string>(watchableFilesInWatchFolder);
            // This creates a copy of the keys, preventing "ConcurrentDictionary modified" exceptions when removing from it while iterating
            foreach (var currentlyTrackingFile in _filesQueued.Keys.ToList())
            {
                if (!watchFileHashSet.Contains(currentlyTrackingFile))
                {
                    // Remove deleted file from queue
                    PendingFilesManager.Instance.RemoveFile(_filesQueued[currentlyTrackingFile]);
                    _filesQueued.TryRemove(currentlyTrackingFile, out _);
                }
            }
        }

        /// <summary>
        /// Saves the new path first, then withdraws every queued file. Files in the new folder are
        /// picked up on the next poll pass.
        /// </summary>
        private async Task SetWatchFolder(string watchFolderPath)
        {
            try
            {
                await _lock.WaitAsync();

                SettingsManager.Instance.WatchFolderPath = watchFolderPath;

                PendingFilesManager.Instance.RemoveFiles(_filesQueued.Values);

                _filesQueued.Clear();
            }
            finally
            {
                _lock.Release();
            }
        }

        private void TryQueueWatchFolderFiles(IEnumerable<string> watchableFilesInWatchFolder)
        {
            foreach (var filePath in watchableFilesInWatchFolder)
            {
                TryQueueFileForUpload(filePath);
            }
        }

        /// <summary>
        /// A known path is re-handed only when a fresh FileItem is not Equal to the stored one. A
        /// new path is queued only once its last modification plus WatchFolderDelaySeconds is not
        /// after now and CanLockFile passes. With a delay of 5, a file modified 3 seconds ago waits
        /// about 2 more seconds, or until a later pass.
        /// </summary>
        private void TryQueueFileForUpload(string filePath)
        {
            try
            {
                var file = new FileItem(filePath, NativeSourceEnum.WatchFolder);

                if (_filesQueued.ContainsKey(filePath))
                {
                    // File is currently in queue. If file has been updated since we last checked, requeue it, else it will just hit the upload throttling limit
                    if (!_filesQueued[filePath].Equals(file))
                    {
                        PendingFilesManager.Instance.RemoveFile(_filesQueued[filePath]);
                        PendingFilesManager.Instance.ReceiveFile(file);
                        _filesQueued[filePath] = file;
                    }
                }
                else if (file.LastModifiedDate.AddSeconds(SettingsManager.Instance.WatchFolderDelaySeconds) <= DateTime.UtcNow && CanLockFile(filePath))
                {
                    _filesQueued.TryAdd(filePath, file);
                    PendingFilesManager.Instance.ReceiveFile(file);
                }
            }
            catch (Exception e)
            {
                Log.Fatal(e, ErrorMessageTemplates.WATCH_FOLDER_TRY_QUEUE_FOR_UPLOAD_ERROR);
            }
        }

        /// <summary>
        /// True only if the file can be opened for read-write with no sharing, which fails while
        /// another process holds it, and it then has a length above 0. Any exception gives false.
        /// </summary>
        private bool CanLockFile(string filePath)
        {
            var successfullyLockedFile = false;

            try
            {
                // Check to see if the file is currently in use. If not, auto check-in should be good
                using (File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }

                // Some programs create a 0-byte file before writing content to it. Better to miss AutoCheckIn than share incomplete document
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length > 0)
                {
                    successfullyLockedFile = true;
                }
            }
            catch { }

            return successfullyLockedFile;
        }

        private bool WatchFolderIsValidDirectory()
        {
            // Checked again on every call, since the setting can change and the directory can be
            // removed between passes.
            return !string.IsNullOrEmpty(SettingsManager.Instance.WatchFolderPath) && Directory.Exists(SettingsManager.Instance.WatchFolderPath);
        }

        private IEnumerable<string> GetWatchableFilesInWatchFolder()
        {
            // Lists top-level files only. It drops hidden files, names that
            // FileUtilities.FileHasName rejects and files the platform file manager marks as not
            // watchable, and ToList fixes one snapshot for both callers.
            return Directory.GetFiles(SettingsManager.Instance.WatchFolderPath).Where(i =>
            {
                var file = new FileInfo(i);

                return FileUtilities.FileHasName(i)
                       && !file.Attributes.HasFlag(FileAttributes.Hidden)
                       && PlatformSpecificManagerProvider<IFileManager>.Instance.IsWatchableFileOnPlatform(i);

            }).ToList();
        }
    }
}
