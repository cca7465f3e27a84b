/*
 * Gives managed code the Windows shell folder COM interface, so folder browsing can parse a path
 * into an item ID list, enumerate a folder's children, bind to subfolders or storage, and read
 * attributes and display names. Every member keeps PreserveSig, so each call returns the raw
 * HRESULT as an int that the caller must test instead of catching exceptions. Item ID lists and
 * interface pointers travel as IntPtr. Those handed back through out parameters belong to the
 * caller, who releases ID lists through the COM task allocator and interfaces through Release.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelbeLia.Controls.FileBrowser
{

    using API = ShellAPI;

    /// <summary>
    /// Members must stay in this exact order, because with InterfaceIsIUnknown the runtime maps
    /// them to native vtable slots by position; reordering or inserting one makes calls reach the
    /// wrong native method.
    /// </summary>
    [ComImport(),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Guid("000214E6-0000-0000-C000-000000000046")]
    public interface IShellFolder
    {
        /// <summary>
        /// pchEaten returns how many characters were parsed. pdwAttributes goes in as the SFGAO
        /// mask to query and comes back with the bits that hold for the parsed item.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ParseDisplayName(IntPtr hwnd,
                            IntPtr pbc,
                            [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName,
                            ref uint pchEaten,
                            out IntPtr ppidl,
                            ref API.SFGAO pdwAttributes);

        /// <summary>
        /// A success code can come back with a zero enumIDList when there is nothing to list, so
        /// check the pointer as well as the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumObjects(IntPtr hwnd,
                        API.SHCONTF grfFlags,
                        out IntPtr enumIDList);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToObject(IntPtr pidl,
                        IntPtr pbc,
                        ref Guid riid,
                        out IntPtr ppv);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToStorage(IntPtr pidl,
                        IntPtr pbc,
                        ref Guid riid,
                        out IntPtr ppv);

        /// <summary>
        /// The comparison result is in the low 16 bits of the returned HRESULT: negative, zero or
        /// positive as pidl1 sorts before, equal to or after pidl2.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CompareIDs(IntPtr lParam,
                        IntPtr pidl1,
                        IntPtr pidl2);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateViewObject(IntPtr hwndOwner,
                            [MarshalAs(UnmanagedType.LPStruct)] Guid riid,
                            out IntPtr ppv);

        /// <summary>
        /// SizeParamIndex = 0 makes cidl the marshalled length of apidl, so it must match the
        /// array. rgfInOut holds the requested SFGAO bits on entry and, on return, only those true
        /// for every item.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetAttributesOf(uint cidl,
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 0)]
                             IntPtr[] apidl,
                            ref API.SFGAO rgfInOut);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetUIObjectOf(IntPtr hwndOwner,
                            uint cidl,
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.SysInt, SizeParamIndex = 0)]
                             IntPtr[] apidl,
                            ref Guid riid,
                            IntPtr rgfReserved,
                            out IntPtr ppv);

        /// <summary>
        /// lpName must point to STRRET memory that the caller allocates; the name is read from it
        /// afterwards, and any string it carries is freed by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayNameOf(IntPtr pidl,
                            API.SHGNO uFlags,
                            IntPtr lpName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetNameOf(IntPtr hwnd,
                        IntPtr pidl,
                        [MarshalAs(UnmanagedType.LPWStr)] string pszName,
                        API.SHGNO uFlags,
                        out IntPtr ppidlOut);
    }



}
