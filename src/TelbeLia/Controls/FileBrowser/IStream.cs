/*
 * Gives managed code the COM stream interface for byte-level reading, writing, seeking, resizing,
 * copying, locking and cloning. Each member keeps PreserveSig and returns the HRESULT as an int.
 * Byte counts and new positions come back through optional IntPtr slots rather than through return
 * values.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelbeLia.Controls.FileBrowser
{
    using API = ShellAPI;
    
    [ComImport(),
     Guid("0000000c-0000-0000-C000-000000000046"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStream
    {
        /// <summary>
        /// SizeParamIndex = 1 ties cb to the length of pv. pcbRead may be IntPtr.Zero, or it may
        /// point to an int that receives the bytes read, which can be fewer than cb at the end of
        /// the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Read([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 1), Out]
                   byte[] pv,
                   int cb,
                   IntPtr pcbRead);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Write([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1, SizeParamIndex = 1)]
                   byte[] pv,
                   int cb,
                   IntPtr pcbWritten);

        /// <summary>
        /// SeekOrigin's Begin, Current and End are 0, 1 and 2, the same codes the native call
        /// expects, so the managed enum passes straight through. If plibNewPosition is not zero, it
        /// receives a 64-bit position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Seek(long dlibMove,
                SeekOrigin dwOrigin,
                IntPtr plibNewPosition);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetSize(long libNewSize);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CopyTo(IStream pstm,
                    long cb,
                    IntPtr pcbRead,
                    IntPtr pcbWritten);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Commit(API.STGC grfCommitFlags);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Revert();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int LockRegion(long libOffset,
                        long cb,
                        API.LOCKTYPE dwLockType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int UnlockRegion(long libOffset,
                        long cb,
                        API.LOCKTYPE dwLockType);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Stat(out API.STATSTG pstatstg,
                API.STATFLAG grfStatFlag);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Clone(out IntPtr ppstm);
    }
}
