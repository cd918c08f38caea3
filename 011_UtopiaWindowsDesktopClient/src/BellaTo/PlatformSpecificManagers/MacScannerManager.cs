using SharedLogic.PlatformSpecificManagers.Interfaces;
using Foundation;
using AppKit;
using SharedLogic.Managers;
using System.Runtime;

namespace BellaTo.PlatformSpecificManagers
{
    public partial class MacScannerManager : IScannerManager
    {
        /// <summary>
        /// Subscribes when created, as WindowsScannerManager does, so a login before the first
        /// scanner request is seen.
        /// </summary>
        public MacScannerManager()
        {
            SessionManager.Instance.OnAuthenticated += OnAuthenticated;
        }
    }
}
