/*
 * Shows one of two images, chosen by whether the control is enabled, and paints its own text on
 * top in a chosen alignment, color and reading direction. Every property setter, and the size,
 * font and enabled change handlers, run the same two steps: set the PictureBox Image to
 * GetPaintImage's pick, then invalidate. The next OnPaint then lets the base class draw that
 * image, and OnPaintImageText draws the text over it. Text is kept in its own field rather than in
 * the base Text.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
	/// <summary>
	/// Picture box that draws its text over the normal or inactive image.
	/// </summary>
	public class ImageLabelCtrl : PictureBox
	{
		private ContentAlignment m_textAlignment = ContentAlignment.MiddleCenter;
		private RightToLeft m_rightToLeft = RightToLeft.Inherit;
		private string m_text = String.Empty;
		private Image m_imageNormal = null;
		private Image m_imageInactive = null;
		private Color m_colorNormal = SystemColors.WindowText;
		/// <summary>
		/// Text is painted in m_colorNormal when enabled and in m_colorInactive when disabled,
		/// matching the image choice.
		/// </summary>
		private Color m_colorInactive = SystemColors.GrayText;
		private System.ComponentModel.IContainer components = null;
		#region Properties

		[DefaultValue(null)]
		public System.Drawing.Image ImageNormal
		{
			get { return m_imageNormal;	}
			set 
			{ 
				m_imageNormal = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}

		[DefaultValue(null)]
		public System.Drawing.Image ImageInactive
		{
			get { return m_imageInactive;	}
			set 
			{ 
				m_imageInactive = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}
		public System.Drawing.Color ColorNormal
		{
			get { return m_colorNormal;	}
			set 
			{ 
				m_colorNormal = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}
		public System.Drawing.Color ColorInactive
		{
			get { return m_colorInactive;	}
			set 
			{ 
				m_colorInactive = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}
		public ContentAlignment TextAlignment
		{
			get { return m_textAlignment;	}
			set 
			{ 
				m_textAlignment = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}
		/// <summary>
		/// Setting Yes turns a MiddleLeft alignment into MiddleRight. Other alignments, and any
		/// later change back to No, leave the alignment as it is.
		/// </summary>
		public override RightToLeft RightToLeft
		{
			get { return m_rightToLeft; }
			set 
			{ 
				m_rightToLeft = value;
				if (m_rightToLeft == RightToLeft.Yes && m_textAlignment == ContentAlignment.MiddleLeft)
					m_textAlignment = ContentAlignment.MiddleRight;
				Image = GetPaintImage();
				Invalidate(); 
			}
		}
		[SettingsBindable(true), 
		Browsable(true), 
		DefaultValue(null)]
		public override string Text
		{
			get { return m_text; }
			set 
			{ 
				m_text = value;
				Image = GetPaintImage();
				Invalidate(); 
			}
		}
		[SettingsBindable(true), 
		Browsable(true)]
		public Font Font
		{
			get { return base.Font;	}
			set 
			{ 
				base.Font = value;
				Image = GetPaintImage();
				Invalidate();
			}
		}
		#endregion
		
		#region Constructors
		public ImageLabelCtrl()
		{
			InitializeComponent();
			// A transparent back color lets the parent show where the image does not cover the
			// control.
			BackColor = Color.Transparent;
		}
		#endregion

		#region Operations
		protected Image GetPaintImage()
		{
			// Disabled with no inactive image set gives null, so only the text is painted.
			return (Enabled) ? m_imageNormal : m_imageInactive;
		}
		protected void OnPaintImageText(PaintEventArgs e)
		{
			try
			{
				if (m_text != String.Empty)
				{
					// Measuring against the control width wraps long text at that width. The
					// measured size then places the text rectangle for the chosen alignment.
					SizeF size = e.Graphics.MeasureString(m_text, this.Font, this.Width, StringFormat.GenericDefault);
					float x=0;
					float y=0;
					switch (m_textAlignment)
					{
						case ContentAlignment.BottomCenter:
							x = (this.Width - size.Width) / 2;
							y = this.Height - size.Height;
							break;
						case ContentAlignment.BottomLeft:
							x = 0;
							y = this.Height - size.Height;
							break;
						case ContentAlignment.BottomRight:
							x = this.Width - size.Width;
							y = this.Height - size.Height;
							break;
						// Example: in the default 150x50 control, text measuring 60x14 at
						// MiddleCenter lands at x 45, y 18.
						case ContentAlignment.MiddleCenter:
							x = (this.Width - size.Width) / 2;
							y = (this.Height - size.Height) / 2;
							break;
						case ContentAlignment.MiddleLeft:
							x = 0;
							y = (this.Height - size.Height) / 2;
							break;
						case ContentAlignment.MiddleRight:
							x = this.Width - size.Width;
							y = (this.Height - size.Height) / 2;
							break;
						case ContentAlignment.TopCenter:
							x = (this.Width - size.Width) / 2;
							y = 0;
							break;
						case ContentAlignment.TopLeft:
							x = 0;
							y = 0;
							break;
						case ContentAlignment.TopRight:
							x = this.Width - size.Width;
							y = 0;
							break;
					}
					// Direction Yes draws with a right-to-left StringFormat; Inherit and No both
					// use the generic default.
					Color color = (Enabled) ? m_colorNormal : m_colorInactive;
					using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
					using (StringFormat rtlFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft))
					{
						if (m_rightToLeft == RightToLeft.Yes)
							e.Graphics.DrawString(m_text, this.Font, 
								brush,
								new RectangleF(x, y, size.Width, size.Height),
								rtlFormat);
						else
							e.Graphics.DrawString(m_text, this.Font, 
								brush,
								new RectangleF(x, y, size.Width, size.Height),
								StringFormat.GenericDefault);
					}
				}
			}
			catch (Exception e1)
			{
				// Drawing errors go only to debug output, so a failure leaves the image painted
				// without text.
				Debug.WriteLine(e1.Message);
			}
		}
		#endregion

		#region Event Handlers
		protected override void OnPaint(PaintEventArgs e)
		{
			// The base call comes first so the image is drawn beneath the text; in the reverse
			// order the image would cover the text.
			base.OnPaint(e);
			OnPaintImageText(e);
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			Image = GetPaintImage();
			Invalidate();
		}
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			Image = GetPaintImage();
			Invalidate();
		}
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			Image = GetPaintImage();
			Invalidate();
		}
		/// <summary>
		/// A parent's enabled change also changes Enabled here, so the image is picked again.
		/// </summary>
		protected override void OnParentEnabledChanged(EventArgs e)
		{
			base.OnParentEnabledChanged (e);
			Image = GetPaintImage();
			Invalidate();
		}
		#endregion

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
			this.SuspendLayout();
			// 
			// ImageLabelCtrl
			// 
			this.Name = "ImageLabelCtrl";
			this.Size = new System.Drawing.Size(150, 50);
			this.ResumeLayout(false);

		}
		#endregion
	}//end class
}//end namespace
