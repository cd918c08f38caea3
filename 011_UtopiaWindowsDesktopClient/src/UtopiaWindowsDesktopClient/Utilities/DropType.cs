/*
 * Enumerates five drop kinds: Windows, Outlook, Internal, InternalVirtual and Uknown.
 */
namespace UtopiaWindowsDesktopClient.Utilities
{
    public enum DropType
    {
        Windows, Outlook, Internal, InternalVirtual, Uknown
    }
}
