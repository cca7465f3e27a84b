/*
 * Gives a group box right-to-left layout when the application's text settings ask for it. The
 * constructor flips its own RightToLeft, and InheritAll, which callers run once the children
 * exist, mirrors each child's horizontal position. For example, with a box width of 300, a child
 * at Left 10 with Width 50 moves to Left 240.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using TelbeLia.Utilities;

namespace AlbumMaker.Controls
{
    public class MirroredGroupBox : GroupBox 
    {
		private System.ComponentModel.Container components = null;

		public MirroredGroupBox()
        {
			InitializeComponent();
            // DesignMode and the null check keep the designer from reading global text settings
            // that may not exist at design time.
            if (!DesignMode && ApplicationTexts.Global != null)
            {
                if(ApplicationTexts.Global.RightToLeft) RightToLeft = RightToLeft.Yes;
            }
        }

        public void InheritAll()
        {
            if (!DesignMode && ApplicationTexts.Global != null)
            {
                for (int i = 0; i < Controls.Count; ++i)
                {
                    Control Ctrl = Controls[i];
                    // Children follow the box's direction instead of keeping their own.
                    Ctrl.RightToLeft = RightToLeft.Inherit;
                    if (ApplicationTexts.Global.RightToLeft) Ctrl.Left = Width - Ctrl.Left - Ctrl.Width;
                }
            }
        }
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        #region Component Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
        #endregion
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
    }
}
