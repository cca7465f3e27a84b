/*
 * Declares the managed view of the OLE IDataObject interface, which moves data in described
 * formats between a drag source or the clipboard and a consumer. FORMATETC describes each format
 * and STGMEDIUM carries the data. Callers probe with QueryGetData or EnumFormatEtc, then fetch
 * with GetData or GetDataHere.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using TelbeLia.Files;

namespace TelbeLia.Controls.FileBrowser
{
    #region IDataObject

    // The IDataObject interface is a general-purpose data transfer mechanism,
    // used extensively by OLE's clipboard functionality as well as
    // drag-and-drop. It is very generalized (it wasn't designed for only
    // these two tasks alone, just meant to be something useful in more
    // scenarios than one) and as such is kind of hard to deal with in
    // code. We want a managed implementation since the shdocvw DLL's IDataObject
    // is an internal interface (it's implemented by the ShellFolderItem class,
    // but due to design limitations it's not visible).

    [ComImport(), 
    Guid("0000010e-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDataObject
    {
        // normal nonrequired IDataObject methods:
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetData(
            ref ShellAPI.FORMATETC pformatetcIn,
            ref ShellAPI.STGMEDIUM pmedium);

        /// <summary>
        /// Unlike GetData, the caller allocates the medium and the object writes into it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetDataHere(
            ref ShellAPI.FORMATETC pformatetcIn,
            ref ShellAPI.STGMEDIUM pmedium);

        /// <summary>
        /// Returns S_OK when GetData would succeed for that format, without transferring any data.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int QueryGetData(
            ref ShellAPI.FORMATETC pformatetc);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetCanonicalFormatEtc(
            ref ShellAPI.FORMATETC pformatetc,
            ref ShellAPI.FORMATETC pformatetcout);

        /// <summary>
        /// When frelease is true, the object takes ownership of the medium and must release it.
        /// When it is false, the caller keeps ownership.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetData(
            ref ShellAPI.FORMATETC pformatetcIn,
            ref ShellAPI.STGMEDIUM pmedium,
            bool frelease);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int EnumFormatEtc(
            int dwDirection,
            ref IEnumFORMATETC ppenumFormatEtc);

        /// <summary>
        /// Registers an IAdviseSink for change notices in the given format. The connection number
        /// written to pdwConnection is the value DUnadvise takes later.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int DAdvise(
            ref ShellAPI.FORMATETC pformatetc,
            ShellAPI.ADVF advf,
            IAdviseSink pAdvSink,
            ref int pdwConnection);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int DUnadvise(
            int dwConnection);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int EnumDAdvise(ref object ppenumAdvise);
    }
    #endregion
}
