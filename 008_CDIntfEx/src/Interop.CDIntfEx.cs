/*
 * Declares a late-bound COM interface for reading and setting a coordinate system's type, EPSG
 * code and WKT text. Each property access goes through IDispatch by the dispatch ID on it.
 */
namespace CDIntfEx {

    // CDIntfEx.ICoordinateSystem
    [System.Runtime.InteropServices.Guid("AF3411A0-0CA2-4F0B-B8F2-ADB09AF98EA0")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.ComImport()]
    public interface ICoordinateSystem {
        #region Methods

        /// <summary>
        /// With a dispatch-only interface, the DispId rather than the declaration order selects the
        /// COM member. Reordering these properties is harmless, but renumbering one is not.
        /// </summary>
        [System.Runtime.InteropServices.ComAliasName("CDIntfEx.CoordinateSystems")]
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        CoordinateSystems CSType { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(1)]
        int EPSG { get; set; }

        [System.Runtime.InteropServices.DispIdAttribute(2)]
        string WKT { get; set; }

        #endregion
    }
}
