/*
 * Provides the Mac host connection manager as one lazily created instance, exposed through the
 * base type. Connection setup passes through a one-slot semaphore so base attempts never overlap,
 * and shutdown is handed to the shared lifecycle utility.
 */
using System;
using System.Threading.Tasks;
using SharedLogic.Managers;

namespace BellaTo.PlatformSpecificManagers
{
    public class MacHostConnectionManager : HostConnectionManager
    {
        private static HostConnectionManager _instance;
        private readonly System.Threading.SemaphoreSlim _establishingConnectionLock = new System.Threading.SemaphoreSlim(1, 1);

        private MacHostConnectionManager() { }

        public static HostConnectionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MacHostConnectionManager();
                }
                return _instance;
            }
        }

        public async override Task EstablishConnectionToHost()
        {
            try
            {
                // Later callers queue here; once released, each runs its own attempt instead of
                // reusing the first one's result.
                await _establishingConnectionLock.WaitAsync();
                await base.EstablishConnectionToHost();
            }
            finally
            {
                _establishingConnectionLock.Release();
            }
        }

        public async override Task ShutDownAppAsync()
        {
            await Utilities.AppLifecycleUtilities.ShutDownAppAsync();
        }
    }
}
