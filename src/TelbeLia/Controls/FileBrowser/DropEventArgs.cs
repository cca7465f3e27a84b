/*
 * Carries two values to Drop handlers, the shell item dropped on and the control where the drag
 * began. Both are set once in the constructor and can only be read afterwards.
 */
using System;
using System.Windows.Forms;

namespace TelbeLia.Controls.FileBrowser
{
	/// <summary>
	/// Drop event handler arguments
	/// </summary>
	internal class DropEventArgs : EventArgs
	{
		private ShellItem parent = null;
		private Control dragStartControl = null;

		public DropEventArgs(ShellItem parent, Control dragStartControl)
		{
			this.parent = parent;
			this.dragStartControl = dragStartControl;
		}
		public ShellItem Parent { get { return parent; } }
		public Control DragStartControl { get { return dragStartControl; } }
	}
}
