// Stand-in for Teldarix.exe, the legacy client that the installer ships beside Zenvivo.exe. The WPF
// client starts it at start-up (while the rebranded add-ons are not yet validated) and kills it at
// exit; this stand-in does nothing but stay running until it is killed.
using System.Threading;

namespace Teldarix
{
    internal static class Program
    {
        private static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
