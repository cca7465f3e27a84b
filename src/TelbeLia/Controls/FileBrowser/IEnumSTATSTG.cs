/*
 * Declares IEnumSTATSTG, the COM enumerator over STATSTG records that describe a storage's
 * elements. Its methods follow the native vtable order.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace TelbeLia.Controls.FileBrowser
{
    [ComImport()]
    [Guid("0000000d-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumSTATSTG
    {
        /// <summary>
        /// Returns the raw HRESULT as a uint. pceltFetched reports how many of the celt requested
        /// entries were actually filled.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        uint Next(uint celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] ShellAPI.STATSTG[] rgelt, out uint pceltFetched);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void Skip(uint celt);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void Reset();

        IEnumSTATSTG Clone();
    }
}
