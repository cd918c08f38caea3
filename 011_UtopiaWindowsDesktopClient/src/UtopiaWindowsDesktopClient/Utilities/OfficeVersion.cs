/*
 * Names four Office releases, each mapped to a fixed integer value.
 */
namespace UtopiaWindowsDesktopClient.Utilities
{
    public enum OfficeVersion
    {
        Office2007 = 12,
        Office2010 = 14,
        Office2013 = 15,
        Office2016 = 16
    }
}
