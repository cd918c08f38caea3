using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace UtopiaWindowsDesktopClient.Classes
{
    /// <summary>
    /// COM data object for dragging files that do not exist on disk yet. The target reads the names
    /// from "FileGroupDescriptorW" and asks for each file's bytes through "FileContents"; only then is
    /// the descriptor's StreamContents run. Targets that support IAsyncOperation (Explorer) fetch the
    /// contents on their own thread between StartOperation and EndOperation.
    /// </summary>
    public class VirtualFileDataObject : IComDataObject, IAsyncOperation
    {
        private const int S_OK = 0;
        private const int VARIANT_TRUE = -1;
        private const int DV_E_FORMATETC = unchecked((int)0x80040064);
        private const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);
        private const int DATA_S_SAMEFORMATETC = 0x00040130;
        private const uint GMEM_ZEROINIT = 0x0040;

        /// <summary>
        /// FILEDESCRIPTORW is 592 bytes; its cFileName (260 WCHARs) starts at byte 72.
        /// </summary>
        internal const int FileDescriptorSize = 592;
        internal const int FileNameOffset = 72;
        private const int MaxFileNameLength = 259;
        private const uint FD_PROGRESSUI = 0x4000;
        private const uint FD_UNICODE = 0x80000000;

        private static readonly short FileGroupDescriptorFormat = (short)DataFormats.GetDataFormat("FileGroupDescriptorW").Id;
        private static readonly short FileContentsFormat = (short)DataFormats.GetDataFormat("FileContents").Id;

        private readonly Action<VirtualFileDataObject> startAction;
        private readonly Action<VirtualFileDataObject> endAction;
        private readonly List<DataEntry> entries = new List<DataEntry>();
        private bool inOperation;

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalAlloc(uint uFlags, UIntPtr dwBytes);

        [DllImport("ole32.dll")]
        private static extern int CreateStreamOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out IStream ppstm);

        [DllImport("shell32.dll")]
        private static extern int SHCreateStdEnumFmtEtc(uint cfmt, FORMATETC[] afmt, out IEnumFORMATETC ppenumFormatEtc);

        [DllImport("ole32.dll")]
        private static extern int DoDragDrop(IComDataObject pDataObj, IOleDropSource pDropSource, int dwOKEffects, out int pdwEffect);

        /// <param name="startAction">Runs when the target starts reading file contents.</param>
        /// <param name="endAction">Runs when the target has finished.</param>
        public VirtualFileDataObject(Action<VirtualFileDataObject> startAction, Action<VirtualFileDataObject> endAction)
        {
            this.startAction = startAction;
            this.endAction = endAction;
        }

        /// <summary>
        /// Offered to the target through IAsyncOperation; a target that supports it reads the
        /// contents off its UI thread.
        /// </summary>
        public bool IsAsynchronous { get; set; }

        /// <summary>
        /// Offers the bytes under the clipboard format id (e.g. the OemText id), with a trailing zero.
        /// </summary>
        public void SetData(short dataFormat, IEnumerable<byte> data)
        {
            byte[] bytes = data.ToArray();
            AddEntry(dataFormat, -1, TYMED.TYMED_HGLOBAL, () => CreateHGlobalMedium(bytes));
        }

        /// <summary>
        /// Offers the files: their names at once, their contents on request, by index.
        /// </summary>
        public void SetData(IEnumerable<FileDescriptor> fileDescriptors)
        {
            FileDescriptor[] descriptors = fileDescriptors.ToArray();
            AddEntry(FileGroupDescriptorFormat, -1, TYMED.TYMED_HGLOBAL, () => CreateHGlobalMedium(CreateFileGroupDescriptor(descriptors)));

            for (int i = 0; i < descriptors.Length; i++)
            {
                FileDescriptor descriptor = descriptors[i];
                AddEntry(FileContentsFormat, i, TYMED.TYMED_ISTREAM, () => CreateStreamMedium(descriptor));
            }
        }

        /// <summary>
        /// Runs the system drag loop with this object until the drop or cancel, and returns the
        /// effect the target chose. dragSource keeps the shape of WPF's DragDrop.DoDragDrop; the OLE
        /// loop is called directly so the target can reach IAsyncOperation.
        /// </summary>
        public static DragDropEffects DoDragDrop(DependencyObject dragSource, VirtualFileDataObject dataObject, DragDropEffects allowedEffects)
        {
            int finalEffect;
            int result = DoDragDrop(dataObject, new DropSource(), (int)allowedEffects, out finalEffect);
            if (result < 0)
            {
                Marshal.ThrowExceptionForHR(result);
            }

            return (DragDropEffects)finalEffect;
        }

        /// <summary>
        /// Writes the FILEGROUPDESCRIPTORW block: the count, then one FILEDESCRIPTORW per file with
        /// its name (longer names are cut to 259 characters).
        /// </summary>
        private static byte[] CreateFileGroupDescriptor(FileDescriptor[] descriptors)
        {
            byte[] block = new byte[4 + descriptors.Length * FileDescriptorSize];
            BitConverter.GetBytes((uint)descriptors.Length).CopyTo(block, 0);

            for (int i = 0; i < descriptors.Length; i++)
            {
                int start = 4 + i * FileDescriptorSize;
                BitConverter.GetBytes(FD_PROGRESSUI | FD_UNICODE).CopyTo(block, start);
                string name = descriptors[i].Name ?? string.Empty;
                if (name.Length > MaxFileNameLength)
                {
                    name = name.Substring(0, MaxFileNameLength);
                }
                Encoding.Unicode.GetBytes(name).CopyTo(block, start + FileNameOffset);
            }

            return block;
        }

        private void AddEntry(short format, int index, TYMED tymed, Func<STGMEDIUM> getMedium)
        {
            entries.Add(new DataEntry
            {
                Format = new FORMATETC { cfFormat = format, dwAspect = DVASPECT.DVASPECT_CONTENT, lindex = index, ptd = IntPtr.Zero, tymed = tymed },
                GetMedium = getMedium
            });
        }

        /// <summary>
        /// An entry stored with index -1 answers any index; file contents answer only their own.
        /// </summary>
        private DataEntry FindEntry(FORMATETC format)
        {
            return entries.FirstOrDefault(e => e.Format.cfFormat == format.cfFormat &&
                                               (e.Format.tymed & format.tymed) != 0 &&
                                               (e.Format.lindex == -1 || e.Format.lindex == format.lindex));
        }

        /// <summary>
        /// A new block on every request, since the target frees what it receives.
        /// </summary>
        private static STGMEDIUM CreateHGlobalMedium(byte[] bytes)
        {
            IntPtr hGlobal = GlobalAlloc(GMEM_ZEROINIT, (UIntPtr)(uint)(bytes.Length + 1));
            if (hGlobal == IntPtr.Zero)
            {
                throw new OutOfMemoryException();
            }
            Marshal.Copy(bytes, 0, hGlobal, bytes.Length);
            return new STGMEDIUM { tymed = TYMED.TYMED_HGLOBAL, unionmember = hGlobal, pUnkForRelease = null };
        }

        /// <summary>
        /// Produces the file into a memory stream and hands that to the target. A target that did
        /// not call StartOperation (synchronous) still gets the start and end actions around it.
        /// </summary>
        private STGMEDIUM CreateStreamMedium(FileDescriptor descriptor)
        {
            bool synchronous = !inOperation;
            if (synchronous)
            {
                startAction?.Invoke(this);
            }

            try
            {
                IStream stream;
                Marshal.ThrowExceptionForHR(CreateStreamOnHGlobal(IntPtr.Zero, true, out stream));
                using (var writer = new ComStreamWriter(stream))
                {
                    descriptor.StreamContents?.Invoke(writer);
                }
                stream.Seek(0, 0, IntPtr.Zero);

                return new STGMEDIUM { tymed = TYMED.TYMED_ISTREAM, unionmember = Marshal.GetComInterfaceForObject(stream, typeof(IStream)), pUnkForRelease = null };
            }
            finally
            {
                if (synchronous)
                {
                    endAction?.Invoke(this);
                }
            }
        }

        #region IDataObject

        void IComDataObject.GetData(ref FORMATETC format, out STGMEDIUM medium)
        {
            DataEntry entry = FindEntry(format);
            if (entry == null)
            {
                throw new COMException("Format not offered", DV_E_FORMATETC);
            }
            medium = entry.GetMedium();
        }

        void IComDataObject.GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            throw new NotImplementedException();
        }

        int IComDataObject.QueryGetData(ref FORMATETC format)
        {
            return FindEntry(format) != null ? S_OK : DV_E_FORMATETC;
        }

        int IComDataObject.GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            formatOut = formatIn;
            return DATA_S_SAMEFORMATETC;
        }

        /// <summary>
        /// The shell writes its own formats back (drop effect, drag image); they are not kept.
        /// </summary>
        void IComDataObject.SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each format is listed once; file contents are announced with index -1.
        /// </summary>
        IEnumFORMATETC IComDataObject.EnumFormatEtc(DATADIR direction)
        {
            if (direction != DATADIR.DATADIR_GET)
            {
                throw new NotImplementedException();
            }

            FORMATETC[] formats = entries
                .GroupBy(e => e.Format.cfFormat)
                .Select(g => { FORMATETC format = g.First().Format; format.lindex = -1; return format; })
                .ToArray();

            IEnumFORMATETC enumerator;
            Marshal.ThrowExceptionForHR(SHCreateStdEnumFmtEtc((uint)formats.Length, formats, out enumerator));
            return enumerator;
        }

        int IComDataObject.DAdvise(ref FORMATETC pFormatetc, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            connection = 0;
            return OLE_E_ADVISENOTSUPPORTED;
        }

        void IComDataObject.DUnadvise(int connection)
        {
            throw new NotImplementedException();
        }

        int IComDataObject.EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            enumAdvise = null;
            return OLE_E_ADVISENOTSUPPORTED;
        }

        #endregion

        #region IAsyncOperation

        void IAsyncOperation.SetAsyncMode(int fDoOpAsync)
        {
            IsAsynchronous = fDoOpAsync != 0;
        }

        void IAsyncOperation.GetAsyncMode(out int pfIsOpAsync)
        {
            pfIsOpAsync = IsAsynchronous ? VARIANT_TRUE : 0;
        }

        void IAsyncOperation.StartOperation(IBindCtx pbcReserved)
        {
            inOperation = true;
            startAction?.Invoke(this);
        }

        void IAsyncOperation.InOperation(out int pfInAsyncOp)
        {
            pfInAsyncOp = inOperation ? VARIANT_TRUE : 0;
        }

        void IAsyncOperation.EndOperation(int hResult, IBindCtx pbcReserved, uint dwEffects)
        {
            inOperation = false;
            endAction?.Invoke(this);
        }

        #endregion

        public class FileDescriptor
        {
            public string Name { get; set; }

            /// <summary>
            /// Writes the file's bytes into the stream it is given.
            /// </summary>
            public Action<Stream> StreamContents { get; set; }
        }

        private class DataEntry
        {
            public FORMATETC Format;
            public Func<STGMEDIUM> GetMedium;
        }

        /// <summary>
        /// Write-only Stream over a COM IStream; Position and Length count the bytes written.
        /// </summary>
        private class ComStreamWriter : Stream
        {
            private readonly IStream stream;
            private long written;

            public ComStreamWriter(IStream stream)
            {
                this.stream = stream;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => written;

            public override long Position
            {
                get { return written; }
                set { throw new NotSupportedException(); }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (offset != 0)
                {
                    byte[] part = new byte[count];
                    Buffer.BlockCopy(buffer, offset, part, 0, count);
                    buffer = part;
                }
                stream.Write(buffer, count, IntPtr.Zero);
                written += count;
            }

            public override void Flush()
            {
            }

            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }

        /// <summary>
        /// Ends the drag on Escape (cancel) or when the left button is released (drop).
        /// </summary>
        private class DropSource : IOleDropSource
        {
            private const int DRAGDROP_S_DROP = 0x00040100;
            private const int DRAGDROP_S_CANCEL = 0x00040101;
            private const int DRAGDROP_S_USEDEFAULTCURSORS = 0x00040102;
            private const int MK_LBUTTON = 0x0001;

            public int QueryContinueDrag(int fEscapePressed, int grfKeyState)
            {
                if (fEscapePressed != 0)
                {
                    return DRAGDROP_S_CANCEL;
                }

                return (grfKeyState & MK_LBUTTON) == 0 ? DRAGDROP_S_DROP : S_OK;
            }

            public int GiveFeedback(int dwEffect)
            {
                return DRAGDROP_S_USEDEFAULTCURSORS;
            }
        }
    }

    /// <summary>
    /// COM IDropSource; method order must match the native vtable.
    /// </summary>
    [ComImport, Guid("00000121-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleDropSource
    {
        [PreserveSig]
        int QueryContinueDrag(int fEscapePressed, int grfKeyState);
        [PreserveSig]
        int GiveFeedback(int dwEffect);
    }
}
