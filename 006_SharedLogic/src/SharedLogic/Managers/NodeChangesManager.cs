/*
 * Batches property changes of tracked node models and reports them at most once per second.
 * TrackModel subscribes to PropertyChanged, and the handler records each changed model by its ID.
 * A background loop started in the constructor drains the pending set every second and raises
 * OnNodesUpdated with the batch. Dispose cancels that loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharedLogic.Classes;

namespace SharedLogic.Managers
{
    public class NodeChangesManager
        : IDisposable
    {
        public static NodeChangesManager Instance { get; private set; } = new NodeChangesManager();

        public event Action<IEnumerable<NodeModel>> OnNodesUpdated = (IEnumerable<NodeModel> nodeModels) => { };

        Task UIUpdateTask;
        /// <summary>
        /// Keyed by node ID, so several changes to one model within a second produce a single entry
        /// in the next batch.
        /// </summary>
        ConcurrentDictionary<string, NodeModel> itemsToUpdateUI = new ConcurrentDictionary<string, NodeModel>();
        CancellationTokenSource uiCancellationTokenSource = new CancellationTokenSource();

        private NodeChangesManager()
        {
            UIUpdateTask = Task.Run(async () =>
            {
                await ProcessUIUpdatesAsync();
            });
        }

        public void TrackModels(IEnumerable<NodeModel> models)
        {
            foreach (var model in models)
            {
                TrackModel(model);
            }
        }

        public void TrackModel(NodeModel model)
        {
            model.PropertyChanged += TrackedModel_PropertyChanged;
        }

        /// <summary>
        /// Cancel the UI update loop
        /// </summary>
        public void Dispose()
        {
            uiCancellationTokenSource.Cancel();
        }

        async Task ProcessUIUpdatesAsync()
        {
            while (!uiCancellationTokenSource.IsCancellationRequested)
            {
                var itemsToUpdate = new List<NodeModel>();

                // Copies the keys first and removes each entry on its own, so a model added while
                // draining lands in this batch or the next one.
                foreach (var nodeID in itemsToUpdateUI.Keys.ToList())
                {
                    if (itemsToUpdateUI.TryRemove(nodeID, out var nodeModel))
                    {
                        itemsToUpdate.Add(nodeModel);
                    }
                }

                if (itemsToUpdate.Count > 0)
                {
                    OnNodesUpdated?.Invoke(itemsToUpdate);
                }

                await Task.Delay(1000);
            }
        }

        void TrackedModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var model = sender as NodeModel;
            itemsToUpdateUI.TryAdd(model.Id, model);
        }
    }
}
