/*
 * Carries two values to DragEnter handlers, the shell item and the control where the drag began.
 * Both are set once in the constructor and can only be read afterwards.
 */
using System;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
	/// <summary>
	/// DragEnter event handler arguments
	/// </summary>
	internal class DragEnterEventArgs :  EventArgs
	{
		private ShellItem  parent=null;
		private Control dragStartControl=null;

		public DragEnterEventArgs(ShellItem parent, Control dragStartControl)
		{
			this.parent=parent;
			this.dragStartControl=dragStartControl;
		}
		public ShellItem Parent{ get{ return parent;} }
		public Control DragStartControl{ get{ return dragStartControl;} }
	}

}
