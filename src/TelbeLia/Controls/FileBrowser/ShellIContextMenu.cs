/*
 * Declares a handler type for hovering over context menu items, plus managed views of the shell's
 * IContextMenu and IContextMenu2 COM interfaces. A caller first has the handler insert its items
 * into a native menu with QueryContextMenu, giving it the identifier range idCmdFirst to
 * idCmdLast. The identifier the user picks, minus idCmdFirst, is the offset later passed to
 * GetCommandString and InvokeCommand. While the menu is shown, IContextMenu2 adds HandleMenuMsg,
 * through which the owner window forwards menu messages so owner-drawn items and submenus can be
 * measured, drawn and filled.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace TelbeLia.Controls.FileBrowser
{
    /// <summary>
    /// Eventhandler when hovering with the mousepointer
    /// over a menuitem in a context menu.
    /// </summary>
    public delegate void ContextMenuMouseHoverEventHandler(
        object sender, ContextMenuMouseHoverEventArgs e);

    #region IContextMenu

    /// <summary>
    /// Exposes methods that enable client application to modify the context menu (Windows 95 Shell).
    /// </summary>
    [ComImport()]
    [Guid("000214e4-0000-0000-c000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu
    {
        /// <summary>
        /// Adds commands to a shortcut menu.
        /// </summary>
        /// <param name="hMenu">
        /// Handle of the shortcut menu. 
        /// The IContextMenu interface can add menu items to this menu.
        /// </param>
        /// <param name="iMenu">
        /// Zero-based position at which to insert the first new menu item.</param>
        /// <param name="idCmdFirst">
        /// Minimum value that the handler can specify for a menu item identifier. 
        /// If successful, the method should return an HRESULT with the severity bit (31) set to zero 
        /// and the return code (bits 0 through 15) set to one more than the maximum command identifier 
        /// added to the menu.
        /// </param>
        /// <param name="idCmdLast">
        /// Maximum value that the handler can specify for a menu item identifier.</param>
        /// <param name="uFlags">Optional flags that specify how the shortcut menu can be changed.</param>
        /// <returns>
        /// If successful, returns an HRESULT value with the severity bit (bit 31) set to zero 
        /// and the return code containing one more than the maximum identifier that was used. 
        /// For example, if idCmdFirst is 5 and you add three items to the menu with the identifiers 
        /// 5, 7, and 8, the method should return MAKE_HRESULT(SEVERITY_SUCCESS, FACILITY_NULL, 9). 
        /// This assumes that idCmdLast is greater than or equal to 9.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int QueryContextMenu(
            IntPtr hmenu,
            uint iMenu,
            uint idCmdFirst,
            uint idCmdLast,
            ShellAPI.CMF uFlags);

        /// <summary>
        /// Carries out the command associated with a shortcut menu item.
        /// </summary>
        /// <param name="info">Pointer to a CMINVOKECOMMANDINFOEX structure that contains 
        /// information about the command.</param>
        /// <returns>If successful, returns NOERROR.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int InvokeCommand(
            ref ShellAPI.CMINVOKECOMMANDINFOEX info);

        /// <summary>
        /// Gets information about a shortcut menu command, including the help string and the language-independent, 
        /// or canonical, name for the command.
        /// </summary>
        /// <param name="idcmd">Menu command identifier offset.</param>
        /// <param name="uflags">Flags specifying the information to return.</param>
        /// <param name="reserved">Reserved. Must be null when calling this method.</param>
        /// <param name="commandstring">
        /// Address of the buffer to receive the null-terminated string being retrieved.
        /// </param>
        /// <param name="cch">Size of the buffer, in characters, to receive the null-terminated string.</param>
        /// <returns>If successful, returns NOERROR.</returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetCommandString(
            uint idcmd,
            ShellAPI.GCS uflags,
            uint reserved,
            [MarshalAs(UnmanagedType.LPArray)]
            byte[] commandstring,
            int cch);
    }
    #endregion

    #region IContextMenu2

    /// <summary>
    /// Enables client objects of the IContextMenu interface to handle 
    /// messages associated with owner-drawn menu items. 
    /// </summary>
    [ComImport()]
    [Guid("000214f4-0000-0000-c000-000000000046")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IContextMenu2
    {
        /// <summary>
        /// A ComImport interface gets only the vtable slots it declares itself. IContextMenu2
        /// therefore repeats the three IContextMenu methods first, in the same order, ahead of
        /// HandleMenuMsg. Removing or reordering them would move HandleMenuMsg into the wrong slot.
        /// Example offset: with idCmdFirst 1, a chosen menu id of 5 is passed to the other methods
        /// as offset 4.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int QueryContextMenu(
            IntPtr hmenu,
            uint iMenu,
            uint idCmdFirst,
            uint idCmdLast,
            ShellAPI.CMF uFlags);

        /// <summary>
        /// Before the call, the first field of the native structure must hold the structure's byte
        /// size. Its verb field can carry either a verb string or a command offset in its low word,
        /// such as 4 in the example above.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int InvokeCommand(
            ref ShellAPI.CMINVOKECOMMANDINFOEX info);

        /// <summary>
        /// Unlike the byte array in IContextMenu, this declaration receives the text as UTF-16
        /// through a StringBuilder, which suits the wide-character GCS flags. cch counts
        /// characters, so the builder's capacity should be at least cch for the shell's write to
        /// fit. Example: a builder created with capacity 260 is passed with cch 260.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetCommandString(
            uint idcmd,
            ShellAPI.GCS uflags,
            uint reserved,
            [MarshalAs(UnmanagedType.LPWStr)]
            StringBuilder commandstring,
            int cch);

        /// <summary>
        /// Enables client objects of the IContextMenu interface to handle 
        /// messages associated with owner-drawn menu items.
        /// </summary>
        /// <param name="uMsg">The message to be processed.</param>
        /// <param name="wParam">
        /// Additional message-dependent information. 
        /// The contents of this parameter depend on the value of the Msg parameter.
        /// </param>
        /// <param name="lParam">
        /// Additional message-dependent information. 
        /// The contents of this parameter depend on the value of the Msg parameter.
        /// </param>
        /// <returns>
        /// If an owner-drawn menu item sends this message through the WM_MEASUREITEM, 
        /// WM_DRAWITEM, or WM_INITMENUPOPUP message to the shell view or folder view, 
        /// then the message should be processed by this method.
        /// </returns>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int HandleMenuMsg(
            uint uMsg,
            IntPtr wParam,
            IntPtr lParam);
    }
    #endregion
}
