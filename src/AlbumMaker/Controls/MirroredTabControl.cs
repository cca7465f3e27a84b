/*
 * A TabControl that switches to right-to-left layout when the application's global text settings
 * ask for it. Both constructors set RightToLeft, and CreateParams adds the mirrored-layout window
 * styles each time the handle is created. Both steps are skipped in the designer or when no global
 * settings exist. InheritAll lets the direct child controls take their direction from the tab
 * control.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace AlbumMaker.Controls
{
	public class MirroredTabControl : System.Windows.Forms.TabControl
	{
		private System.ComponentModel.Container components = null;

		public MirroredTabControl(System.ComponentModel.IContainer container)
		{
			// Registers the control with the container so that disposing the container also
			// disposes it. A null container throws here, before InitializeComponent runs.
			container.Add(this);
			InitializeComponent();
            if (!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
            {
                if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                    this.RightToLeft = RightToLeft.Yes;
            }
		}

        public MirroredTabControl()
        {
			InitializeComponent();
            if (!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
            {
                if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                    this.RightToLeft = RightToLeft.Yes;
            }
        }

        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;

                if (!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
                {
                    if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
                    {
                        createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                        // The property is set here too, so it agrees with the mirrored window
                        // style even when the global settings were absent at construction.
                        this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                    }
                }

                return createParams;
            }
        }

        /// <summary>
        /// Searches for all the children controls and set their RightToLeft property to "Inherit"
        /// </summary>
        public void InheritAll()
        {
            for (int i = 0; i < this.Controls.Count; i++)
            {
                Control ctrl = this.Controls[i];
                // Only direct children, the tab pages, are changed; the controls inside them keep
                // whatever RightToLeft they had.
                ctrl.RightToLeft = RightToLeft.Inherit;
            }
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
