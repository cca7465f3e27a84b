/*
 * Gives managed code the COM structured storage interface. It can create or open named streams and
 * child storages, copy or move elements into another storage, rename, delete, restamp or enumerate
 * them, and commit or revert pending changes. Every member keeps PreserveSig and returns the
 * HRESULT as an int for the caller to test. New streams, storages and enumerators come back as raw
 * IntPtr interface pointers that the caller wraps and releases.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelbeLia.Controls.FileBrowser
{
    using API = ShellAPI;

    /// <summary>
    /// Declaration order fixes the native vtable slot of each member, so the order must not change.
    /// </summary>
    [ComImport(),
     Guid("0000000b-0000-0000-C000-000000000046"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStorage
    {
        /// <summary>
        /// reserved1 and reserved2 must be zero. grfMode combines STGM access, sharing and create
        /// flags, and the new stream arrives as a raw pointer in ppstm.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                        API.STGM grfMode,
                        int reserved1,
                        int reserved2,
                        out IntPtr ppstm);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                        IntPtr reserved1,
                        API.STGM grfMode,
                        int reserved2,
                        out IntPtr ppstm);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                            API.STGM grfMode,
                            int reserved1,
                            int reserved2,
                            out IntPtr ppstg);

        /// <summary>
        /// pstgPriority must be null, and snbExclude is IntPtr.Zero when no elements are excluded.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                        IStorage pstgPriority,
                        API.STGM grfMode,
                        IntPtr snbExclude,
                        int reserved,
                        out IntPtr ppstg);

        /// <summary>
        /// ciidExclude counts the interface IDs at rgiidExclude. With zero the GUID is ignored and
        /// the whole storage is copied into pstgDest.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CopyTo(int ciidExclude,
                    ref Guid rgiidExclude,
                    IntPtr snbExclude,
                    IStorage pstgDest);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                            IStorage pstgDest,
                            [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName,
                            API.STGMOVE grfFlags);

        /// <summary>
        /// In transacted mode, changes stay pending until Commit; Revert discards them instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Commit(API.STGC grfCommitFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Revert();

        /// <summary>
        /// All three reserved arguments must be zero; ppenum receives an enumerator of STATSTG
        /// records.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumElements(int reserved1,
                            IntPtr reserved2,
                            int reserved3,
                            out IntPtr ppenum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RenameElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName,
                            [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetElementTimes([MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
                            API.FILETIME pctime,
                            API.FILETIME patime,
                            API.FILETIME pmtime);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetClass(ref Guid clsid);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetStateBits(int grfStateBits,
                            int grfMask);

        /// <summary>
        /// Unless STATFLAG asks for no name, the name in the returned STATSTG is allocated for the
        /// caller and must be freed with the COM task allocator.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Stat(out API.STATSTG pstatstg,
                    API.STATFLAG grfStatFlag);
    }
}
