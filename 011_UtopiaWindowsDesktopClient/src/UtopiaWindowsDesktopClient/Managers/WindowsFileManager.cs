/*
 * Feeds files placed in the client's import folders to the pending-files pipeline and deletes them
 * once uploaded. InitializeWatcherAsync first ensures the import folder exists and archives a
 * pre-existing one, then queues every file already present, then starts FileSystemWatchers on the
 * import folder and, if it exists, the legacy one. A file is queued only after it can be opened
 * exclusively and has a non-zero size. The _importedFilesQueued map, keyed by full path, ties each
 * queued FileItem to its file, so upload completion can delete it and a delete on disk can
 * withdraw it from PendingFilesManager.
 */
using Serilog;
using SharedLogic.Classes;
using SharedLogic.Configuration;
using SharedLogic.Enums;
using SharedLogic.Interfaces;
using SharedLogic.Managers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtopiaWindowsDesktopClient.Utilities;
using UtopiaWindowsDesktopClientShared;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsFileManager : IFileManager
    {
        public static WindowsFileManager Instance { get; private set; } = new WindowsFileManager();

        private FileSystemWatcher ImportWatcher;
        private FileSystemWatcher LegacyImportWatcher;

        /// <summary>
        /// Keyed by full file path and touched both by watcher callbacks on thread-pool threads and
        /// by upload notifications, hence the concurrent dictionary.
        /// </summary>
        private ConcurrentDictionary<string, FileItem> _importedFilesQueued = new ConcurrentDictionary<string, FileItem>();

        private WindowsFileManager() { }

        public string DISABLE_STRING_PARSE_PREFIX => @"\\?\";

        /// <summary>
        /// The archive move must happen before the watcher is attached to the import folder, and
        /// the scan picks up files that were already in the folders before the watchers start.
        /// </summary>
        public async Task InitializeWatcherAsync()
        {
            EnsureNecessaryDirectoriesExist();
            await TryAddAllToPendingFilesAsync();
            InitializeFileWatcher();
        }

        public void DeleteFile(Guid id)
        {
            NotifyImportFileUploadComplete(id);
        }

        public void NotifyImportFileUploadComplete(Guid id)
        {
            try
            {
                // A linear search by Id; when nothing matches, FirstOrDefault returns the default
                // pair, which the next check rejects.
                var file = _importedFilesQueued.FirstOrDefault(i => i.Value.Id == id);
                if (!file.Equals(default(KeyValuePair<string, FileItem>)) && _importedFilesQueued.TryRemove(file.Key, out var fileToDelete))
                {
                    // The entry is removed before the delete, so the watcher's Deleted event for
                    // this file finds no entry and does not call PendingFilesManager.RemoveFile.
                    File.Delete(fileToDelete.Path);
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, ErrorMessageTemplates.IMPORT_FILE_UPLOAD_ERROR);
            }
        }

        public bool IsWatchableFileOnPlatform(string filePath)
        {
            return true;
        }

        private void InitializeFileWatcher()
        {
            try
            {
                EnsureDirectoryExists(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH);

                ImportWatcher = new FileSystemWatcher();
                // Only file-name changes raise events, and only in the folder itself, not its
                // subfolders.
                ImportWatcher.NotifyFilter = NotifyFilters.FileName;
                ImportWatcher.IncludeSubdirectories = false;

                ImportWatcher.Path = SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH;

                ImportWatcher.EnableRaisingEvents = true;
                ImportWatcher.Created += new FileSystemEventHandler(ImportWatcher_Created);
                ImportWatcher.Deleted += new FileSystemEventHandler(ImportWatcher_Deleted);

                // The legacy folder is watched only if it exists at this moment; it shares the
                // same handlers and the same map.
                if (Directory.Exists(SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_PATH))
                {
                    LegacyImportWatcher = new FileSystemWatcher();
                    LegacyImportWatcher.NotifyFilter = NotifyFilters.FileName;
                    LegacyImportWatcher.IncludeSubdirectories = false;

                    LegacyImportWatcher.Path = SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_PATH;

                    LegacyImportWatcher.EnableRaisingEvents = true;
                    LegacyImportWatcher.Created += new FileSystemEventHandler(ImportWatcher_Created);
                    LegacyImportWatcher.Deleted += new FileSystemEventHandler(ImportWatcher_Deleted);
                }
            }
            catch (ThreadAbortException)
            {
                // Cancels the in-progress abort of this thread so it keeps running after
                // initialization stops early.
                Thread.ResetAbort();
            }
            catch (Exception e)
            {
                Log.Error(e, "Error initializing file watcher");
            }
        }

        private void ImportWatcher_Created(object sender, FileSystemEventArgs e)
        {
            // The lock wait can take about twelve seconds, so it runs on the thread pool instead
            // of holding up the watcher's event thread.
            Task.Run(async () =>
            {
                await TryAddToPendingFiles(e.FullPath);
            });
        }

        private async Task TryAddAllToPendingFilesAsync()
        {
            foreach (var file in Directory.GetFiles(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH))
            {
                await TryAddToPendingFiles(file);
            }

            if (Directory.Exists(SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_PATH))
            {
                foreach (var file in Directory.GetFiles(SharedWindowsClientGlobals.TELDARIX_LEGACY_CLIENT_IMPORT_FOLDER_PATH))
                {
                    await TryAddToPendingFiles(file);
                }
            }
        }

        private async Task TryAddToPendingFiles(string filePath)
        {
            // Paths that no longer exist or that name a directory are ignored.
            if (File.Exists(filePath))
            {
                try
                {
                    await WaitForFileLockAsync(filePath);

                    var fileItem = new FileItem(filePath, NativeSourceEnum.ImportToZenvivo);
                    // TryAdd keeps the first entry if the same path is already mapped.
                    _importedFilesQueued.TryAdd(filePath, fileItem);
                    PendingFilesManager.Instance.ReceiveFile(fileItem);
                }
                catch (Exception ex)
                {
                    Log.Fatal(ex, ErrorMessageTemplates.IMPORT_FILE_ADD_ERROR);
                }
            }
        }

        private void ImportWatcher_Deleted(object sender, FileSystemEventArgs e)
        {
            // Only paths still in the map are withdrawn from PendingFilesManager; unknown paths
            // are ignored.
            if (_importedFilesQueued.TryRemove(e.FullPath, out var file))
            {
                PendingFilesManager.Instance.RemoveFile(file);
            }
        }

        private void EnsureNecessaryDirectoriesExist()
        {
            EnsureDirectoryExists(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH);
            ArchiveImportFolderPathIfNeeded();
        }

        private void EnsureDirectoryExists(string filePath)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
        }

        private void ArchiveImportFolderPathIfNeeded()
        {
            try
            {
                // The move runs only while the archive folder does not exist: the whole import
                // folder, contents included, is renamed to the archive path and an empty import
                // folder is recreated. Once the archive folder exists, later starts skip this.
                if (!Directory.Exists(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_ARCHIVE_FOLDER_PATH))
                {
                    Directory.Move(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH, SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_ARCHIVE_FOLDER_PATH);
                    EnsureDirectoryExists(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH);
                }
            }
            catch (Exception e)
            {
                Log.Fatal(e, ErrorMessageTemplates.ARCHIVE_IMPORT_FOLDER_ERROR);
            }
        }

        private async Task WaitForFileLockAsync(string filePath)
        {
            var attempts = 0;
            do
            {
                if (CanLockFile(filePath))
                {
                    return;
                }

                // With attempts starting at 0 and the post-increment test attempts++ <= 10, the
                // body runs 12 times, each failed check followed by a one-second delay, so the
                // wait gives up after roughly 12 seconds.
                await Task.Delay(1000);
            } while (attempts++ <= 10);

            throw new Exception("Unable to obtain file lock or file size always 0");

        }

        private bool CanLockFile(string filePath)
        {
            bool isFileFullySaved = false;
            try
            {
                // Opening with FileShare.None fails while any other incompatible handle on the
                // file is open, for example while it is still being written; the handle is
                // released at once.
                using (File.Open(filePath, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                var size = new FileInfo(filePath).Length;

                // A zero-length file counts as not yet saved; any exception above also leaves the
                // result false.
                if (size > 0)
                {
                    isFileFullySaved = true;
                }
            }
            catch { }

            return isFileFullySaved;
        }

    }
}
