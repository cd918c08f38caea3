/*
 * Declares a COM interface by its IID, bound through IUnknown, for running an operation
 * asynchronously: set or read async mode, start it, ask whether it is running, and end it with a
 * result and effects.
 */
using System;
using System.Runtime.InteropServices;

namespace UtopiaWindowsDesktopClient.Classes
{
    [ComImport, Guid("3D8B0590-F691-11d2-8EA9-006097DF5BD4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IAsyncOperation
    {
        void SetAsyncMode([In] int fDoOpAsync);
        void GetAsyncMode(out int pfIsOpAsync);
        void StartOperation([In] System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved);
        void InOperation(out int pfInAsyncOp);
        void EndOperation([In] int hResult, [In] System.Runtime.InteropServices.ComTypes.IBindCtx pbcReserved, [In] uint dwEffects);
    }
}
