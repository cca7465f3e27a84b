/*
 * Declares IQueryInfo, which a shell item exposes to supply its info tip text and flags. Both
 * methods return raw HRESULTs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace TelbeLia.Controls.FileBrowser
{
    [ComImport()]
    [Guid("00021500-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IQueryInfo
    {
        /// <summary>
        /// The marshaler copies the returned wide string into a managed string and frees the native
        /// buffer.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetInfoTip(
            ShellAPI.QITIPF dwFlags,
            [MarshalAs(UnmanagedType.LPWStr)]
            out string ppwszTip);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetInfoFlags(out IntPtr pdwFlags);
    }
}
