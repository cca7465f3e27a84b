/*
 * Draws a preview of how a page is split into background regions. The layout value chooses whether
 * one, two, three or five labelled rectangles are painted across the client area. Each region's
 * width is its relative-width property times the client width. Left-hand regions are placed from
 * the left edge and right-hand regions are measured back from the right edge, so any width not
 * covered by the fractions stays unpainted between them. The property setters only store values,
 * so what is shown reflects them as of the next paint.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using TelbeLia.Files;

namespace TALRONORPhotoLib.Support.Dialogs.BgLayout.Controls
{
	/// <summary>
	/// Summary description for LayoutPreviewCtrl.
	/// </summary>
	public class LayoutPreviewCtrl : System.Windows.Forms.UserControl
	{
		#region Fields (16) 

		/// <summary>
		/// Base colour for all drawing; the pens and brushes derived from it are static, so every
		/// instance shares them, and Dispose does not release them.
		/// </summary>
		private static Color m_color = Color.FromArgb(179, 203, 229);
		private static Pen m_pen = new Pen(m_color, 1);
		/// <summary>
		/// The dark pen draws the borders, and the dark brush reuses its colour for the labels, so
		/// border and text always match.
		/// </summary>
		private static Pen m_penDark = new Pen(ControlPaint.Dark(m_color), 1);
		private static Brush m_brush = new SolidBrush(ControlPaint.LightLight(m_color));
		private static Brush m_brushDark = new SolidBrush(m_penDark.Color);

		/// <summary>
		/// Until a caller sets BackgroundLayout, the preview shows all five regions.
		/// </summary>
		private BgFileElement.MultipleBgLayout m_layout = BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight;

		protected int m_spase = 2;
		/// <summary>
		/// Each relative width is a fraction of the client width, expected between 0 and 1; the
		/// constructor replaces these zeros.
		/// </summary>
		private double m_leftLeftRelativeWidth = 0;
		private double m_leftRelativeWidth = 0;
		private double m_centerRelativeWidth = 0;
		private double m_rightRelativeWidth = 0;
		private double m_rightRightRelativeWidth = 0;
		private System.ComponentModel.IContainer components = null;
		#endregion Fields 

		#region Constructors (1) 

		public LayoutPreviewCtrl()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
			// The defaults sum to 1.0, so the five regions tile the full width; on the 400-pixel
			// default size they are 40, 140, 40, 140 and 40 pixels wide.
			m_leftLeftRelativeWidth = 0.1;
			m_leftRelativeWidth = 0.35;
			m_centerRelativeWidth = 0.1;
			m_rightRelativeWidth = 0.35;
			m_rightRightRelativeWidth = 0.1;
		}

		#endregion Constructors 
		 
		#region Properties (6) 

		public double LeftLeftRelativeWidth
		{
			get
			{
				return m_leftLeftRelativeWidth;
				
			}
			set
			{
				m_leftLeftRelativeWidth = value;
				
			}
		}

		public double LeftRelativeWidth
		{
			get
			{
				return m_leftRelativeWidth;
				
			}
			set
			{
				m_leftRelativeWidth = value;
				
			}
		}

		public double CenterRelativeWidth
		{
			get
			{
				return m_centerRelativeWidth;				
			}
			set
			{
				m_centerRelativeWidth = value;				
			}
		}
		
		public double RightRelativeWidth
		{
			get
			{
				return m_rightRelativeWidth;				
			}
			set
			{
				m_rightRelativeWidth = value;				
			}
		}

		public double RightRightRelativeWidth
		{
			get
			{
				return m_rightRightRelativeWidth;				
			}
			set
			{
				m_rightRightRelativeWidth = value;				
			}
		}

		/// <summary>
		/// Browsable exposes the layout in the designer's property grid, and SettingsBindable
		/// allows it to be bound to application settings.
		/// </summary>
		[Browsable(true)]
		[SettingsBindable(true)]
		public BgFileElement.MultipleBgLayout BackgroundLayout
		{
			get
			{
				return m_layout;
			}
			set
			{
				m_layout = value;
			}
		}

		#endregion Properties 

		#region Methods (2) 

		/// <summary>
		/// Fills the rectangle with the light brush, outlines it with the dark pen and centres the
		/// label in both directions.
		/// </summary>
		private void DrawRectangel(Graphics graphics, Rectangle rectangle, string text)
		{
			graphics.FillRectangle(m_brush, rectangle);
			// The width and height are shrunk by the pen width because GDI+ outlines extend one
			// pixel past the given size; without this, the right and bottom edges would fall
			// outside the rectangle.
			graphics.DrawRectangle(m_penDark, rectangle.X, rectangle.Y, rectangle.Width - m_penDark.Width, rectangle.Height - m_penDark.Width);
			
			// The StringFormat is a copy of the generic typographic format, and the using block
			// disposes it after drawing.
			using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;

				graphics.DrawString(text, this.Font, m_brushDark, rectangle, format);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Rectangle leftLeftRect, leftRect, centerRect, rightRect, rightRightRect;

			// A layout value not listed here paints nothing beyond the base background.
			switch(m_layout)
			{
				case BgFileElement.MultipleBgLayout.Center:
					DrawRectangel(e.Graphics, this.ClientRectangle,"Whole page");
					break;
				case BgFileElement.MultipleBgLayout.LeftRight:					
                    leftRect = new System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, (int) (this.ClientRectangle.Width * m_leftRelativeWidth), this.ClientRectangle.Height);
					// The right region ends at the right edge: with width 400 and a fraction of
					// 0.35, the width is (int)140.0 = 140 and x = 400 - 140 = 260.
					rightRect = new System.Drawing.Rectangle(this.ClientRectangle.X + this.ClientRectangle.Width - (int) (this.ClientRectangle.Width * m_rightRelativeWidth), this.ClientRectangle.Y, (int) (this.ClientRectangle.Width * m_rightRelativeWidth), this.ClientRectangle.Height);
					DrawRectangel(e.Graphics, leftRect,"Left");
					DrawRectangel(e.Graphics, rightRect,"Right");
					break;
				case BgFileElement.MultipleBgLayout.LeftCenterRight:
                    leftRect = new System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_leftRelativeWidth), this.ClientRectangle.Height);
                    // The centre region begins where the left region ends, at X plus the truncated
                    // left width.
                    centerRect = new System.Drawing.Rectangle(this.ClientRectangle.X + (int)(this.ClientRectangle.Width * m_leftRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_centerRelativeWidth), this.ClientRectangle.Height);
                    // With the default fractions on 400 pixels, the regions are left 0–140, centre
                    // 140–180 and right 260–400, leaving 180–260 blank.
                    rightRect = new System.Drawing.Rectangle(this.ClientRectangle.X + this.ClientRectangle.Width - (int)(this.ClientRectangle.Width * m_rightRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_rightRelativeWidth), this.ClientRectangle.Height);
                    DrawRectangel(e.Graphics, leftRect,"Left");
					DrawRectangel(e.Graphics, centerRect,"Center");
					DrawRectangel(e.Graphics, rightRect,"Right");
					break;
				case BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight:

                    // Each width is truncated to int separately, so the regions can fall a pixel
                    // or so short of the fractions. With 400 pixels they are LeftLeft 0–40, Left
                    // 40–180, Center 180–220, Right 220–360 and RightRight 360–400.
                    leftLeftRect = new System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_leftLeftRelativeWidth), this.ClientRectangle.Height);
                    leftRect = new System.Drawing.Rectangle(this.ClientRectangle.X + (int)(this.ClientRectangle.Width * m_leftLeftRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_leftRelativeWidth), this.ClientRectangle.Height);
                    centerRect = new System.Drawing.Rectangle(this.ClientRectangle.X + (int)(this.ClientRectangle.Width * m_leftLeftRelativeWidth) + (int)(this.ClientRectangle.Width * m_leftRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_centerRelativeWidth), this.ClientRectangle.Height);
                    // The right region is placed to the left of the RightRight region by
                    // subtracting both truncated widths from the right edge.
                    rightRect = new System.Drawing.Rectangle(this.ClientRectangle.X + this.ClientRectangle.Width - (int)(this.ClientRectangle.Width * m_rightRelativeWidth) - (int)(this.ClientRectangle.Width * m_rightRightRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_rightRelativeWidth), this.ClientRectangle.Height);
                    rightRightRect = new System.Drawing.Rectangle(this.ClientRectangle.X + this.ClientRectangle.Width - (int)(this.ClientRectangle.Width * m_rightRightRelativeWidth), this.ClientRectangle.Y, (int)(this.ClientRectangle.Width * m_rightRightRelativeWidth), this.ClientRectangle.Height);
                    DrawRectangel(e.Graphics, leftLeftRect, "LeftLeft");
                    DrawRectangel(e.Graphics, leftRect,"Left");
					DrawRectangel(e.Graphics, centerRect,"Center");
					DrawRectangel(e.Graphics, rightRect,"Right");
					DrawRectangel(e.Graphics, rightRightRect,"RightRight");
					break;
			}
		}

		#endregion Methods 

		#region "Component Designer generated code"
		/// <summary> 
		/// Clean up any resources being used.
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
			this.SuspendLayout();
			// 
			// LayoutPreviewCtrl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "LayoutPreviewCtrl";
			this.Size = new System.Drawing.Size(400, 200);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion


		}
	}
