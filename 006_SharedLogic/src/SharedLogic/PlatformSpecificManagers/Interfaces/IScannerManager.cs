/*
 * Contract for checking scanner installation and opening the scanner after authentication.
 */
namespace SharedLogic.PlatformSpecificManagers.Interfaces
{
    public interface IScannerManager
    {
        void OpenScannerOnAuthentication();
        bool IsScannerInstalled();
    }
}
