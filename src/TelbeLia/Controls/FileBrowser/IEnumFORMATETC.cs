/*
 * Declares IEnumFORMATETC, the COM enumerator over the FORMATETC records a data object offers,
 * which IDataObject.EnumFormatEtc hands out. Its methods follow the native vtable order.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace TelbeLia.Controls.FileBrowser
{
    [ComImport()]
    [Guid("00000103-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumFORMATETC
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] ShellAPI.FORMATETC[] rgelt, IntPtr pceltFetched);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Skip(int celt);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Reset();

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int Clone(out IEnumFORMATETC ppenum);
    }
}
