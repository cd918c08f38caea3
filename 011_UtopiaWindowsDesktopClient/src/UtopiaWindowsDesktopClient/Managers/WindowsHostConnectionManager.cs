using SharedLogic.Managers;
using System.Threading.Tasks;

namespace UtopiaWindowsDesktopClient.Managers
{
    public class WindowsHostConnectionManager : HostConnectionManager
    {
        /// <summary>
        /// Shutdown must run on the UI thread, so it is handed to the dispatcher; the returned task
        /// completes once it has run.
        /// </summary>
        public override Task ShutDownAppAsync()
        {
            return App.Current.Dispatcher.InvokeAsync(() => App.Current.Shutdown()).Task;
        }
    }
}
