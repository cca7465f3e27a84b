/*
 * A tab page that mirrors its layout when the global application texts ask for right-to-left and
 * the designer is not active. Both constructors set RightToLeft as soon as the component is
 * initialized. CreateParams adds the mirroring extended styles when the native handle is created.
 * InheritAll afterwards resets direct children so that they follow the page's direction.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace AlbumMaker.Controls
{
	public class MirroredTabPage : System.Windows.Forms.TabPage
	{
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;
		private System.ComponentModel.Container components = null;

		public MirroredTabPage(System.ComponentModel.IContainer container)
		{
			// Registers the page with the container so that it is disposed along with it.
			container.Add(this);
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
			// Without the global texts object, or in the designer, the page stays left-to-right.
			if(!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
				if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
				    this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
		}
		public MirroredTabPage()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
			if(!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
				if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
				    this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if(!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
					if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
					{
						// The first flag mirrors this window; the second stops its child windows
						// from inheriting that mirroring.
						cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);
						this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
					}
				return cp;
			}
		}
		
		/// <summary>
		/// Call this after the children have been added. Only direct children are reset to Inherit,
		/// so they take the page's RightToLeft, and nested controls keep their own setting.
		/// </summary>
		public void InheritAll()
		{
			for(int i=0; i<Controls.Count;++i)
			{
				Control c = Controls[i];
				c.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
			}
		}

		/// <summary>
		/// Disposes the designer container created in InitializeComponent before the base page is
		/// released.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
