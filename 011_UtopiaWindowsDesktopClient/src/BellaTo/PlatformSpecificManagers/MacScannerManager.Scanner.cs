using System.IO;
using AppKit;
using SharedLogic.Managers;

namespace BellaTo.PlatformSpecificManagers
{
    /// <summary>
    /// The IScannerManager half of MacScannerManager, with the meaning of WindowsScannerManager: a
    /// request made before authentication is kept and served once the session authenticates.
    /// </summary>
    public partial class MacScannerManager
    {
        private const string ScannerApplicationPath = "/Applications/Zenvivo Scanner.app";

        private bool _onAuthenticatedHasBeenCalledThisSession;
        private bool _openScannerRequestedWhileUnauthenticated;

        public void OpenScannerOnAuthentication()
        {
            if (SessionManager.Instance.IsAuthenticated && _onAuthenticatedHasBeenCalledThisSession)
            {
                OpenScanner();
            }
            else
            {
                _openScannerRequestedWhileUnauthenticated = true;
            }
        }

        public bool IsScannerInstalled()
        {
            return Directory.Exists(ScannerApplicationPath);
        }

        private void OnAuthenticated()
        {
            _onAuthenticatedHasBeenCalledThisSession = true;
            if (_openScannerRequestedWhileUnauthenticated)
            {
                OpenScanner();
                _openScannerRequestedWhileUnauthenticated = false;
            }
        }

        /// <summary>
        /// Opening the application bundle starts the scanner, or brings it to the front when it is
        /// already running.
        /// </summary>
        private void OpenScanner()
        {
            if (IsScannerInstalled())
            {
                NSWorkspace.SharedWorkspace.OpenFile(ScannerApplicationPath);
            }
        }
    }
}
