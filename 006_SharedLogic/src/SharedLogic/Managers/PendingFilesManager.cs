/*
 * Collects files that are received or removed from any thread and reports them to listeners in
 * batches while a session is authenticated. ReceiveFiles and RemoveFiles enqueue items and update
 * FileIdentifiersStorageManager. A background loop is started on each authentication and cancelled
 * on logout or domain change. Once per second it drains both queues and raises OnFilesRemoved
 * before OnFilesRecieved. Items queued while logged out stay queued until a loop runs again after
 * authentication.
 */
using SharedLogic.Classes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtopiaWindowsDesktopClient.Classes;

namespace SharedLogic.Managers
{
    public class PendingFilesManager
    {
        const int UI_UPDATE_DELAY_IN_MS = 1000;

        static PendingFilesManager _instance;

        /// <summary>
        /// Replaced on each authentication after the previous source is cancelled. The old loop
        /// exits at its next check, so only the newest loop keeps running.
        /// </summary>
        CancellationTokenSource uiCancellationTokenSource;
        Task UIUpdateTask;

        private readonly ConcurrentQueue<FileItem> _filesToRemoveQueue = new ConcurrentQueue<FileItem>();
        private readonly ConcurrentQueue<FileItem> _pendingFilesQueue = new ConcurrentQueue<FileItem>();

        private PendingFilesManager()
        {
            SessionManager.Instance.OnAuthenticated += OnAuthenticated;
            SessionManager.Instance.OnLogout += Instance_OnLogout;
            SessionManager.Instance.OnDomainChange += Instance_OnLogout;
        }

        public static PendingFilesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PendingFilesManager();
                }

                return _instance;
            }
        }

        public event EventHandler<IEnumerable<FileItem>> OnFilesRecieved;
        public event EventHandler<IEnumerable<FileItem>> OnFilesRemoved;

        public void ReceiveFile(FileItem fileItem)
        {
            ReceiveFiles(new FileItem[] { fileItem });
        }

        public void ReceiveFiles(IEnumerable<FileItem> fileItems)
        {
            foreach (var fileItem in fileItems)
            {
                _pendingFilesQueue.Enqueue(fileItem);
                FileIdentifiersStorageManager.Instance.Add(fileItem.Path);
            }
        }

        public void RemoveFile(FileItem fileItem)
        {
            RemoveFiles(new FileItem[] { fileItem });
        }

        public void RemoveFiles(IEnumerable<FileItem> fileItems)
        {
            foreach (var fileItem in fileItems)
            {
                _filesToRemoveQueue.Enqueue(fileItem);
                FileIdentifiersStorageManager.Instance.Remove(fileItem.Name);
            }
        }

        void OnAuthenticated()
        {
            StopUIUpdateTask();
            uiCancellationTokenSource = new CancellationTokenSource();

            UIUpdateTask = Task.Run(async () =>
            {
                await ProcessUIUpdatesAsync(uiCancellationTokenSource.Token);
            }, uiCancellationTokenSource.Token);
        }

        void Instance_OnLogout()
        {
            StopUIUpdateTask();
        }

        void StopUIUpdateTask()
        {
            // Does nothing before the first authentication, when no loop or token source exists
            // yet.
            if (UIUpdateTask != null && uiCancellationTokenSource != null)
            {
                uiCancellationTokenSource.Cancel();
            }
        }

        async Task ProcessUIUpdatesAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                // Checked on every tick, so a running loop raises nothing while the session is not
                // authenticated, and queued items wait.
                if (SessionManager.Instance.IsAuthenticated)
                {
                    NotifyItemsToRemove();

                    NotifyEnqueuedItems();
                }

                await Task.Delay(UI_UPDATE_DELAY_IN_MS);
            }
        }

        void NotifyEnqueuedItems()
        {
            var items = new List<FileItem>();
            // Drains everything present now. Items enqueued during draining may join this batch or
            // the next, and an empty tick raises no event.
            while (_pendingFilesQueue.TryDequeue(out var item) == true)
            {
                items.Add(item);
            }

            if (items.Count > 0)
            {
                OnFilesRecieved?.Invoke(this, items);
            }
        }

        void NotifyItemsToRemove()
        {
            var items = new List<FileItem>();
            while (_filesToRemoveQueue.TryDequeue(out var item) == true)
            {
                items.Add(item);
            }

            if (items.Count > 0)
            {
                OnFilesRemoved?.Invoke(this, items);
            }
        }
    }
}
