using SharedLogic.PlatformSpecificManagers.Interfaces;
using Foundation;
using AppKit;
using System.Runtime;

namespace BellaTo.PlatformSpecificManagers
{
    public partial class MacScannerManager : IScannerManager
    {
        /// <summary>
        /// This class contributes no behaviour here.
        /// </summary>
        public MacScannerManager()
        {
        }
    }
}
