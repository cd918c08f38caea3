using SharedLogic.Managers;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsHostConnectionManager : HostConnectionManager
    {
        /// <summary>
        /// Shutdown is synchronous, so the returned task is already complete.
        /// </summary>
        public override Task ShutDownAppAsync()
        {
            App.Current.Shutdown();
            return Task.CompletedTask;
        }
    }
}
