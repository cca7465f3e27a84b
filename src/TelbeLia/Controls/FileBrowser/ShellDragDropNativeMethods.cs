/*
 * Declares managed views of the OLE and shell drag-and-drop COM interfaces, plus two internal
 * handler types for drag entry and drop. Each interface is imported by its interface ID and
 * derives from IUnknown, so the runtime calls its methods by vtable slot. The declared method
 * order must therefore match the native layout exactly. Every method uses PreserveSig, so HRESULTs
 * come back as plain integers and failures never become exceptions. Data objects cross as raw
 * IntPtr values, which leaves any wrapping and reference counting to the code that receives them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

namespace TelbeLia.Controls.FileBrowser
{
    #region DND APIs

    /// <summary>
    /// Internal, so only code in this assembly can use this handler type.
    /// </summary>
    internal delegate void DragEnterEventHandler(object sender, DragEnterEventArgs e);

    internal delegate void DropEventHandler(object sender, DropEventArgs e);

    #region IDataObject

    // The IDataObject interface is a general-purpose data transfer mechanism,
    // used extensively by OLE's clipboard functionality as well as
    // drag-and-drop. It is very generalized (it wasn't designed for only
    // these two tasks alone, just meant to be something useful in more
    // scenarios than one) and as such is kind of hard to deal with in
    // code. We want a managed implementation since the shdocvw DLL's IDataObject
    // is an internal interface (it's implemented by the ShellFolderItem class,
    // but due to design limitations it's not visible).

    #region IAdviseSink

    /// <summary>
    /// One of the interfaces required for IDataObject.
    /// </summary>
    /// <remarks>
    /// Based on http://www.codeproject.com/cs/shell/dragdroptest.asp.
    /// A bare mimimum method of implementation: the Droptarget test
    /// app doesn't call the methods. The other .NET drag-drop test
    /// code on that site i referenced apparently does implement this
    /// and mentions it in the code, but i don't see any code paths
    /// which would give it a chance to do so (doesn't matter much
    /// though).
    /// 
    /// To recap the docs, DAdvise is like an event handling mechanism;
    /// the Shell when it has the data can send it to the application 
    /// that made the request (ie. implementor of this interface).
    /// Not sure exactly what this is used for or when it's called,
    /// hopefully not ever.
    /// </remarks>
    [ComImport()]
    [Guid("0000010f-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAdviseSink
    {
        /// <summary>
        /// The native method receives pointers to the format and the medium, and passing both by
        /// ref produces the same layout. The medium stays owned by the caller, so the sink must not
        /// release it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void OnDataChange(
            ref ShellAPI.FORMATETC pformatetcIn,
            ref ShellAPI.STGMEDIUM pmedium);

        /// <summary>
        /// dwAspect and lindex identify which view of the object changed, with the same meaning as
        /// the FORMATETC fields. Both are 32-bit to match the native parameters.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void OnViewChange(
            System.Int32 dwAspect,
            System.Int32 lindex);

        /// <summary>
        /// The moniker arrives as a raw pointer, so the runtime creates no wrapper for it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void OnRename(IntPtr pmk);

        /// <summary>
        /// OnSave and OnClose carry no data. They only announce that the object was saved or
        /// closed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void OnSave();

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void OnClose();
    }
    #endregion

    #endregion

    #region IDropSource

    /// <summary>
    /// Used by DoDragDrop; must be implemented by the code which
    /// starts a drag/drop operation. Note that we do not implement
    /// this ourselves: drag-drop of the shell type is quite specialized
    /// in a sense and the OLE implementation of IDropSource does the
    /// job fine.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("00000121-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropSource
    {
        /// <summary>
        /// OLE calls this repeatedly during the drag with the Escape state and the current key and
        /// mouse button state. The returned HRESULT tells OLE to keep dragging, drop or cancel.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 QueryContinueDrag(
            Boolean fEscapePressed,
            ShellAPI.MK grfKeyState);

        /// <summary>
        /// Receives the effect the current target chose. The returned HRESULT either asks OLE for
        /// its default cursors or reports that the source set its own. DragDropEffects values line
        /// up with the native DROPEFFECT flags, so the enum passes through as the native DWORD.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 GiveFeedback(DragDropEffects dwEffect);
    }
    #endregion

    #region IDropTarget

    /// <summary>
    /// This interface must be implemented in order for us to receive
    /// OLE drag-drop notifications.
    /// </summary>
    [ComImport()]
    [Guid("00000122-0000-0000-C000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTarget
    {
        // Parameters:
        //		grfKeyState : Current state of keyboard modifier keys
        //		pt : Current mouse position
        //		pdwEffect : Contains the effect of the drag-and-drop operation.
        //			Containing client is in charge of setting this appropriately;
        //			important part previous contents.
        // Returns:
        //		Using MarshalAs isn't really necessary as long as we return
        //		an Int32; one way or another, the important part is that the
        //		runtime must see the return result as a true COM result
        //		(ie. long) not as a .NET-style HRESULT.
        //   MSDN says that this method's return value is ignored, but the
        //		shell implementation always returns S_OK = 0.
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragEnter(
            IntPtr pDataObj,
            ShellAPI.MK grfKeyState,
            ShellAPI.POINT pt,
            ref DragDropEffects pdwEffect);

        // Parameters:
        //		grfKeyState : Current state of keyboard modifier keys
        //		pt : Current mouse position
        //		pdwEffect : Contains the effect of the drag-and-drop operation.
        //			Containing client is in charge of setting this appropriately;
        //			important part previous contents.
        // Returns:
        //      As for DragEnter.
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragOver(
            ShellAPI.MK grfKeyState,
            ShellAPI.POINT pt,
            ref DragDropEffects pdwEffect);

        // Pretty simple: we're going, but not dropping.
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragLeave();

        // Parameters:
        //		grfKeyState : Current state of keyboard modifier keys
        //		pt : Current mouse position
        //		pdwEffect : Contains the effect of the drag-and-drop operation.
        //			Containing client is in charge of setting this appropriately;
        //			important part previous contents.
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragDrop(
            IntPtr pDataObj,
            ShellAPI.MK grfKeyState,
            ShellAPI.POINT pt,
            ref DragDropEffects pdwEffect);
    }
    #endregion

    #region IDragSourceHelper

    /// <summary>
    /// This interface is implemented by the shell.
    /// We use it to initialize drag images during drag operations,
    /// so that we can show cool, explorer-ish drag previews.
    /// </summary>
    [ComImport(),
    Guid("DE5BF786-477A-11d2-839D-00C04FD918D0"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDragSourceHelper
    {
        // Parameters:
        //    pshdi: A SHDRAGIMAGE structure with the information with which to
        //		initialize the drag image. If successful, the system frees this
        //		bitmap when it is no longer needed.
        //    pDataObject: A pointer to an IDataObject containing the drag data.
        //		This interface can be provided by the client through the DataObject
        //		property of DragSourceHelper.
        // Returns: HRESULT
        [PreserveSig]
        Int32 InitializeFromBitmap([In]
            ref ShellAPI.SHDRAGIMAGE pshdi,
            IntPtr pDataObject);

        // Parameters:
        //    hwnd: A handle that identifies the window that is the source of
        //		the drag-and-drop operation.
        //    ppt: Pointer to (screen) cursor position when dragging.
        //    pDataObject: A pointer to an IDataObject containing the drag data.
        //		This interface can be provided by the client through the DataObject
        //		property of DragSourceHelper.
        // Returns: HRESULT
        [PreserveSig]
        System.Int32 InitializeFromWindow(
            IntPtr hwnd,
            [In]
            ref ShellAPI.POINT ppt,
            IntPtr pDataObject);
    }
    #endregion

    #region IDropTargetHelper

    /// <summary>
    /// This interface is required by the shell for coordinating drag-image
    /// effects. Without our own implementation of it, we wouldn't get
    /// the snazzy visual drag-drop effect Windows Explorer has.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("4657278B-411B-11d2-839A-00C04FD918D0")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        /// <summary>
        /// The target forwards its own IDropTarget calls here so the shell draws the drag image
        /// over hwndTarget. The order is DragEnter, any number of DragOver calls, then DragLeave or
        /// Drop. pDataObject is a raw pointer like the one IDropTarget.DragEnter receives, so it
        /// can be passed on unchanged.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragEnter(
            IntPtr hwndTarget,
            IntPtr pDataObject,
            ref ShellAPI.POINT ppt,
            DragDropEffects dwEffect);

        /// <summary>
        /// Call this whenever the target's own DragLeave runs, so that each DragEnter is closed by
        /// either DragLeave or Drop.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragLeave();

        /// <summary>
        /// ppt is the screen cursor position passed by ref, matching the native POINT pointer.
        /// Sending it on every move keeps the image under the cursor.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 DragOver(
            ref ShellAPI.POINT ppt,
            DragDropEffects dwEffect);

        /// <summary>
        /// Ends the drag image at the drop point with the effect actually performed, using the same
        /// raw data object pointer given to DragEnter.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 Drop(
            [In] IntPtr pDataObject,
            [In] ref ShellAPI.POINT ppt,
            [In] DragDropEffects dwEffect);

        /// <summary>
        /// Hides or shows the drag image without ending the drag, for example while the target
        /// window repaints underneath it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        System.Int32 Show(Boolean fShow);
    }
    #endregion

    #endregion
}
