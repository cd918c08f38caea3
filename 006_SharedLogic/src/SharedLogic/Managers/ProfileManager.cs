using System;
using BelsaVan.Classes;

namespace SharedLogic.Managers
{
    /// <summary>
    /// Singleton that passes node profiles to whatever handler is assigned to OnCacheProfile. Until
    /// one is assigned, calls have no effect.
    /// </summary>
    public class ProfileManager
    {
        private ProfileManager()
        {
        }

        public static ProfileManager Instance { get; } = new ProfileManager();

        /// <summary>
        /// Event to notify when a node profile should be cached for the store window
        /// </summary>
        public Action<NodeProfile> OnCacheProfile = (NodeProfile nodeProfile) => { };

        public void CacheNodeProfileForStoreWindow(NodeProfile nodeProfile)
        {
            OnCacheProfile?.Invoke(nodeProfile);
        }
    }
}
