/*
 * Enumerates four Office applications: Word, Outlook, Excel and PowerPoint.
 */
namespace UtopiaWindowsDesktopClient.Utilities
{
    public enum OfficeApplication
    {
        Word, Outlook, Excel, PowerPoint
    }
}
