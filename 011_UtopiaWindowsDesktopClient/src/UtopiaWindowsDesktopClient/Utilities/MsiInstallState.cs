using System.Linq;

namespace UtopiaWindowsDesktopClient.Utilities
{
    /// <summary>
    /// Representation of installation state according to:
    /// http://msdn.microsoft.com/en-us/library/aa369358(vs.85).aspx
    /// </summary>
    public enum MsiInstallState : int
    {
        /// <summary>
        /// Values follow the Windows Installer INSTALLSTATE codes, so they must not be renumbered.
        /// </summary>
        msiInstallStateNotUsed = -7,  // component disabled
        msiInstallStateBadConfig = -6,  // configuration data corrupt
        msiInstallStateIncomplete = -5,  // installation suspended or in progress
        msiInstallStateSourceAbsent = -4,  // feature must be installed from source
        msiInstallStateInvalidArg = -2,  // invalid function argument
        msiInstallStateUnknown = -1,  // unrecognized product or feature
        msiInstallStateBroken = 0,  // broken
        /// <summary>
        /// Advertised and Removed share 1; converting 1 back to a name always yields the same one.
        /// </summary>
        msiInstallStateAdvertised = 1,  // advertised feature
        msiInstallStateRemoved = 1,  // component being removed (action state, not settable)
        msiInstallStateAbsent = 2,  // uninstalled (or action state absent but clients remain)
        msiInstallStateLocal = 3,  // installed on local drive
        msiInstallStateSource = 4,  // run from source, CD or net
        msiInstallStateDefault = 5
    }
}
