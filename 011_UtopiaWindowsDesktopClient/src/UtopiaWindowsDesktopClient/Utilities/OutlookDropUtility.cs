/*
 * MainWindow's Outlook drop calls GetFileNames first and passes its count to GetFileContents, so
 * names and contents line up by index. Names are cut from the descriptor block at fixed offsets.
 * Contents are fetched per index through the COM IDataObject, because FileContents needs an lindex
 * and the WPF GetData(string) has no way to pass one. ReadMedium turns whichever medium arrives
 * into bytes, and each medium is released after it is read. Storages, such as those holding mails,
 * are turned into bytes through a temporary compound file in ReadStorage.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using UtopiaWindowsDesktopClient.Classes;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace UtopiaWindowsDesktopClient.Utilities
{
    /// <summary>
    /// Reads items dropped from Outlook (mails, attachments and other virtual files): their names
    /// from "FileGroupDescriptorW" and the bytes of each from "FileContents" by index.
    /// </summary>
    public static class OutlookDropUtility
    {
        private const string FileGroupDescriptorFormat = "FileGroupDescriptorW";
        private const string FileContentsFormat = "FileContents";

        /// <summary>
        /// A FILEDESCRIPTORW's cFileName is 260 WCHARs; the descriptor's size and the name's offset are
        /// VirtualFileDataObject's, which writes the same layout.
        /// </summary>
        private const int FileNameBytes = 520;
        /// <summary>
        /// Flags for StgCreateDocfile: create or overwrite the file, open it for reading and
        /// writing, and deny other access while it is open.
        /// </summary>
        private const uint STGM_READWRITE = 0x0002;
        private const uint STGM_SHARE_EXCLUSIVE = 0x0010;
        private const uint STGM_CREATE = 0x1000;

        /// <summary>
        /// GlobalLock, GlobalSize and GlobalUnlock read an HGLOBAL medium's bytes in place.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);

        /// <summary>
        /// Frees the medium's handle or interface as its tymed and pUnkForRelease require; it is
        /// called once for each GetData.
        /// </summary>
        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        private static extern int StgCreateDocfile(string pwcsName, uint grfMode, uint reserved, out IStorage ppstgOpen);

        public static string[] GetFileNames(System.Windows.IDataObject dataObject)
        {
            // WPF hands the descriptor over as a MemoryStream. A null or any other type throws
            // here, and the exception reaches the caller's catch.
            using (var descriptor = (MemoryStream)dataObject.GetData(FileGroupDescriptorFormat))
            {
                byte[] block = descriptor.ToArray();
                // The block starts with a 4-byte item count, followed by the descriptors back to
                // back.
                int count = BitConverter.ToInt32(block, 0);
                var names = new string[count];
                for (int i = 0; i < count; i++)
                {
                    // For example, for i = 2 the name starts at 4 + 2 * FileDescriptorSize +
                    // FileNameOffset and spans 520 bytes, which decode as 260 UTF-16 characters.
                    string name = Encoding.Unicode.GetString(block, 4 + i * VirtualFileDataObject.FileDescriptorSize + VirtualFileDataObject.FileNameOffset, FileNameBytes);
                    // The name's fixed buffer is padded with NULs after the name. A name that
                    // fills all 260 characters has no NUL and is kept whole.
                    int end = name.IndexOf('\0');
                    names[i] = end < 0 ? name : name.Substring(0, end);
                }
                return names;
            }
        }

        /// <summary>
        /// One stream per item, in the descriptor's order; contents come as a stream, a memory block
        /// or (for mails, .msg) a storage, whichever the source offers.
        /// </summary>
        public static Stream[] GetFileContents(System.Windows.IDataObject dataObject, int count)
        {
            // The cast reaches the COM interface behind the WPF one, and it throws
            // InvalidCastException if the object does not implement it.
            var comDataObject = (IComDataObject)dataObject;
            var contents = new Stream[count];
            for (int i = 0; i < count; i++)
            {
                // lindex picks the i-th item. All three media are accepted, so the source can
                // offer whichever it has.
                var format = new FORMATETC
                {
                    cfFormat = (short)DataFormats.GetDataFormat(FileContentsFormat).Id,
                    dwAspect = DVASPECT.DVASPECT_CONTENT,
                    lindex = i,
                    ptd = IntPtr.Zero,
                    tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_HGLOBAL | TYMED.TYMED_ISTORAGE
                };

                STGMEDIUM medium;
                // A source that refuses the request throws a COMException here. That aborts the
                // whole call, and the items read before it are lost.
                comDataObject.GetData(ref format, out medium);
                try
                {
                    // The bytes are copied into a MemoryStream, so nothing returned refers to the
                    // medium after it is released.
                    contents[i] = new MemoryStream(ReadMedium(medium));
                }
                finally
                {
                    // This runs even when ReadMedium throws, for example on an unsupported tymed.
                    ReleaseStgMedium(ref medium);
                }
            }
            return contents;
        }

        private static byte[] ReadMedium(STGMEDIUM medium)
        {
            if (medium.tymed == TYMED.TYMED_ISTREAM)
            {
                var stream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                try
                {
                    System.Runtime.InteropServices.ComTypes.STATSTG stat;
                    // Flag 1 (STATFLAG_NONAME) skips allocating the name; cbSize gives the length
                    // to read.
                    stream.Stat(out stat, 1);
                    // Seeks to the start (origin 0, STREAM_SEEK_SET), since the stream's current
                    // position is not known.
                    stream.Seek(0, 0, IntPtr.Zero);
                    byte[] bytes = new byte[stat.cbSize];
                    // Read writes the count of bytes read through a pointer, so a native int is
                    // allocated for it and freed afterwards.
                    IntPtr readCount = Marshal.AllocHGlobal(sizeof(int));
                    try
                    {
                        stream.Read(bytes, bytes.Length, readCount);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(readCount);
                    }
                    return bytes;
                }
                finally
                {
                    Marshal.ReleaseComObject(stream);
                }
            }

            if (medium.tymed == TYMED.TYMED_HGLOBAL)
            {
                IntPtr pointer = GlobalLock(medium.unionmember);
                try
                {
                    // GlobalSize reports the size of the allocated block, which can be larger than
                    // was asked for; every byte of it is copied.
                    byte[] bytes = new byte[(long)GlobalSize(medium.unionmember)];
                    Marshal.Copy(pointer, bytes, 0, bytes.Length);
                    return bytes;
                }
                finally
                {
                    GlobalUnlock(medium.unionmember);
                }
            }

            if (medium.tymed == TYMED.TYMED_ISTORAGE)
            {
                // ReadStorage releases this storage's COM object when it is done.
                return ReadStorage((IStorage)Marshal.GetObjectForIUnknown(medium.unionmember));
            }

            // Reached for file, GDI and any other media. GetFileContents still releases the medium
            // in its finally.
            throw new NotSupportedException("Dropped item contents of type " + medium.tymed + " are not read.");
        }

        /// <summary>
        /// A storage is copied into a compound file in the temp folder, whose bytes are the item.
        /// </summary>
        private static byte[] ReadStorage(IStorage storage)
        {
            // GetTempFileName creates an empty file, which STGM_CREATE then replaces with a
            // compound file.
            string tempFilePath = Path.GetTempFileName();
            try
            {
                IStorage copy;
                Marshal.ThrowExceptionForHR(StgCreateDocfile(tempFilePath, STGM_CREATE | STGM_READWRITE | STGM_SHARE_EXCLUSIVE, 0, out copy));
                try
                {
                    // With no exclusions, CopyTo copies every stream and substorage into the
                    // file-backed copy.
                    storage.CopyTo(0, IntPtr.Zero, IntPtr.Zero, copy);
                    // Commit(0) writes the copy through to the file before it is read.
                    copy.Commit(0);
                }
                finally
                {
                    // Releasing the copy closes the file, which was opened share-exclusive, before
                    // ReadAllBytes opens it.
                    Marshal.ReleaseComObject(copy);
                }
                return File.ReadAllBytes(tempFilePath);
            }
            finally
            {
                Marshal.ReleaseComObject(storage);
                // The temporary file is deleted even when the copy or the read fails.
                File.Delete(tempFilePath);
            }
        }

        /// <summary>
        /// COM IStorage up to Commit, the methods used here; the slots before them keep the native
        /// vtable order and are never called.
        /// </summary>
        [ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IStorage
        {
            void CreateStream();
            void OpenStream();
            void CreateStorage();
            void OpenStorage();
            void CopyTo(int ciidExclude, IntPtr rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
            void MoveElementTo();
            void Commit(int grfCommitFlags);
        }
    }
}
