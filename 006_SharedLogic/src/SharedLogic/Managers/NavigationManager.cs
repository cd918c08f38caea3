using System;

namespace SharedLogic.Managers
{
    /// <summary>
    /// Singleton that passes navigation requests to whatever handler is assigned to
    /// OnNavigateToNode. Until one is assigned, calls have no effect.
    /// </summary>
    public class NavigationManager
    {
        private NavigationManager()
        {
        }

        public static NavigationManager Instance { get; } = new NavigationManager();

        /// <summary>
        /// Event to notify when we should open another window that navigates to the specified node
        /// </summary>
        public Action<string> OnNavigateToNode = (string nodeId) => { };

        /// <summary>
        /// Navigate to the node with the specified ID
        /// </summary>
        public void NavigateToNode(string nodeId)
        {
            OnNavigateToNode?.Invoke(nodeId);
        }
    }
}
