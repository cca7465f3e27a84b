/*
 * Edits the four safe-area margins of an album type, for the cover or for inner pages depending on
 * the cover flag. On load it reads the stored values, which are in centimetres, divides them by
 * 2.54 when the configured unit is inches, and shows them to three decimals. OK validates every
 * box: empty becomes zero, and non-numeric or negative input is marked red. For covers it also
 * checks that each opposite pair fits the printed cover size. Only then are the values converted
 * back to centimetres, written into the AlbumTypeData, and DialogResult set to OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Controls;
using AlbumMaker.Utils;

namespace AlbumMaker.Config
{
	public class CoverSafeAreaDlg : Form
	{
		private const int WS_EX_LAYOUTRTL = 0x00400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
		/// <summary>
		/// When the global texts are right-to-left, the window is created mirrored, and
		/// WS_EX_NOINHERITLAYOUT keeps child windows from inheriting that mirroring. Nothing
		/// changes in design mode or before the global texts exist.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if (!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
				{
					if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
						cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);
				}

				return cp;
			}
		}
		private AlbumMaker.Controls.MirroredGroupBox groupBox6;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.TextBox foldingBottomCtl;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox foldingLeftCtl;
		private System.Windows.Forms.TextBox foldingTopCtl;
		private System.Windows.Forms.TextBox foldingRightCtl;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label leftLabelCtl;
		private System.Windows.Forms.Label rightLabelCtl;
		/// <summary>
		/// Parent album-type dialog, read on load for the product type and the selected printable
		/// cover.
		/// </summary>
		private DefineAlbumTypeDLG m_albumtype = null;
		private CommonData m_commonData = null;
		private AlbumTypeData m_albumData = null;
		/// <summary>
		/// True edits the cover margins and turns on the printed-size checks; false edits the
		/// inner-page margins.
		/// </summary>
		private bool m_cover = false;

		public CoverSafeAreaDlg(DefineAlbumTypeDLG dlg, CommonData commonData, AlbumTypeData albumData, bool cover)
		{
			m_albumtype = dlg;
			m_commonData = commonData;
			m_albumData = albumData;
			m_cover = cover;
			InitializeComponent();

			ApplicationTexts.Global.SetDialogTexts(this);
			// Visits only the form's top-level controls, not the ones inside the group box.
			for (int i=0; i<Controls.Count; i++)
			{
				Control ctl = Controls[i];
				if (ApplicationTexts.Global.RightToLeft )
					ctl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}
			this.groupBox6.InheritAll();
			// The four number boxes are forced back to left-to-right so values are typed and shown
			// in normal digit order under a mirrored layout.
			this.foldingLeftCtl.RightToLeft = RightToLeft.No;
			this.foldingRightCtl.RightToLeft = RightToLeft.No;
			this.foldingTopCtl.RightToLeft = RightToLeft.No;
			this.foldingBottomCtl.RightToLeft = RightToLeft.No;
		}
		/// <summary>
		/// Builds only the controls with no album data attached. The argument is unused.
		/// </summary>
		public CoverSafeAreaDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox6 = new AlbumMaker.Controls.MirroredGroupBox();
			this.label27 = new System.Windows.Forms.Label();
			this.foldingBottomCtl = new System.Windows.Forms.TextBox();
			this.leftLabelCtl = new System.Windows.Forms.Label();
			this.rightLabelCtl = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.foldingLeftCtl = new System.Windows.Forms.TextBox();
			this.foldingTopCtl = new System.Windows.Forms.TextBox();
			this.foldingRightCtl = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.label27);
			this.groupBox6.Controls.Add(this.foldingBottomCtl);
			this.groupBox6.Controls.Add(this.leftLabelCtl);
			this.groupBox6.Controls.Add(this.rightLabelCtl);
			this.groupBox6.Controls.Add(this.label25);
			this.groupBox6.Controls.Add(this.foldingLeftCtl);
			this.groupBox6.Controls.Add(this.foldingTopCtl);
			this.groupBox6.Controls.Add(this.foldingRightCtl);
			this.groupBox6.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.groupBox6.Location = new System.Drawing.Point(4, 0);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(256, 64);
			this.groupBox6.TabIndex = 0;
			this.groupBox6.TabStop = false;
			// 
			// label27
			// 
			this.label27.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label27.Location = new System.Drawing.Point(136, 40);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(60, 16);
			this.label27.TabIndex = 26;
			this.label27.Text = "Bottom:";
			// 
			// foldingBottomCtl
			// 
			this.foldingBottomCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.foldingBottomCtl.Location = new System.Drawing.Point(200, 36);
			this.foldingBottomCtl.Name = "foldingBottomCtl";
			this.foldingBottomCtl.Size = new System.Drawing.Size(48, 20);
			this.foldingBottomCtl.TabIndex = 3;
			this.foldingBottomCtl.Text = "";
			// 
			// leftLabelCtl
			// 
			this.leftLabelCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.leftLabelCtl.Location = new System.Drawing.Point(4, 16);
			this.leftLabelCtl.Name = "leftLabelCtl";
			this.leftLabelCtl.Size = new System.Drawing.Size(60, 16);
			this.leftLabelCtl.TabIndex = 26;
			this.leftLabelCtl.Text = "Left:";
			// 
			// rightLabelCtl
			// 
			this.rightLabelCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.rightLabelCtl.Location = new System.Drawing.Point(136, 16);
			this.rightLabelCtl.Name = "rightLabelCtl";
			this.rightLabelCtl.Size = new System.Drawing.Size(60, 16);
			this.rightLabelCtl.TabIndex = 26;
			this.rightLabelCtl.Text = "Right:";
			// 
			// label25
			// 
			this.label25.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.label25.Location = new System.Drawing.Point(4, 40);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(60, 16);
			this.label25.TabIndex = 26;
			this.label25.Text = "Top:";
			// 
			// foldingLeftCtl
			// 
			this.foldingLeftCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.foldingLeftCtl.Location = new System.Drawing.Point(68, 12);
			this.foldingLeftCtl.Name = "foldingLeftCtl";
			this.foldingLeftCtl.Size = new System.Drawing.Size(48, 20);
			this.foldingLeftCtl.TabIndex = 0;
			this.foldingLeftCtl.Text = "";
			// 
			// foldingTopCtl
			// 
			this.foldingTopCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.foldingTopCtl.Location = new System.Drawing.Point(68, 36);
			this.foldingTopCtl.Name = "foldingTopCtl";
			this.foldingTopCtl.Size = new System.Drawing.Size(48, 20);
			this.foldingTopCtl.TabIndex = 2;
			this.foldingTopCtl.Text = "";
			// 
			// foldingRightCtl
			// 
			this.foldingRightCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.foldingRightCtl.Location = new System.Drawing.Point(200, 12);
			this.foldingRightCtl.Name = "foldingRightCtl";
			this.foldingRightCtl.Size = new System.Drawing.Size(48, 20);
			this.foldingRightCtl.TabIndex = 1;
			this.foldingRightCtl.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOK.Location = new System.Drawing.Point(104, 70);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(184, 70);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// CoverSafeAreaDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(264, 100);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox6);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CoverSafeAreaDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Cover Safe Area Setting";
			this.Load += new System.EventHandler(this.CoverSafeAreaDlg_Load);
			this.groupBox6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Stops at the first invalid box and leaves the dialog open with that box marked and
			// focused.
			if (!CheckData())
				return;

			this.GetData();
			// Setting DialogResult closes the modal dialog. Cancel relies on its button's
			// DialogResult instead.
			DialogResult = DialogResult.OK;

		}

		private bool CheckControl(TextBox control)
		{
			if (control.Text == "")
				control.Text = "0";

			double value = 0;
			try
			{
				value = Convert.ToDouble(control.Text);
			}
			catch
			{
				control.BackColor = Color.Red;
				control.Focus();
				return false;
			}
			if (value < 0)
			{
				control.BackColor = Color.Red;
				control.Focus();
				return false;
			}

			return true;
		}

		private bool CheckData()
		{
			// Clears red marks left by an earlier failed attempt before validating again.
			foldingLeftCtl.BackColor = Color.White;
			foldingRightCtl.BackColor = Color.White;
			foldingTopCtl.BackColor = Color.White;
			foldingBottomCtl.BackColor = Color.White;

			if (!CheckControl(foldingLeftCtl))
				return false;
			if (!CheckControl(foldingRightCtl))
				return false;
			if (!CheckControl(foldingTopCtl))
				return false;
			if (!CheckControl(foldingBottomCtl))
				return false;

			// Parsing cannot fail here because every box has already passed CheckControl.
			double foldingLeft = Convert.ToDouble(foldingLeftCtl.Text);
			double foldingRight = Convert.ToDouble(foldingRightCtl.Text);
			double foldingTop = Convert.ToDouble(foldingTopCtl.Text);
			double foldingBottom = Convert.ToDouble(foldingBottomCtl.Text);

			// Inner-page margins only need to be non-negative numbers.
			if (!m_cover)  //edit inner page
				return true;

			// The printed cover size is in centimetres, so inch input is converted before comparing.
			if (m_commonData.ConfigData.Unit == UnitTypes.Inch)
			{
				foldingLeft *= 2.54;
				foldingRight *= 2.54;
				foldingTop *= 2.54;
				foldingBottom *= 2.54;
			}

			// Skipped when both sides are zero. Example with PrintedCoverSizeX 30: left 20 and
			// right 15 sum to 35, and since neither alone exceeds 30, both boxes are marked and
			// left gets focus. With left 32, only left is marked.
			if (foldingLeft != 0 || foldingRight != 0)
			{
				if (foldingLeft + foldingRight > m_albumData.PrintedCoverSizeX)
				{
					if (foldingLeft > m_albumData.PrintedCoverSizeX)
					{
						foldingLeftCtl.BackColor = Color.Red;
						foldingLeftCtl.Focus();
					}
					else if (foldingRight > m_albumData.PrintedCoverSizeX)
					{
						foldingRightCtl.BackColor = Color.Red;
						foldingRightCtl.Focus();
					}
					else
					{
						foldingRightCtl.BackColor = Color.Red;
						foldingLeftCtl.BackColor = Color.Red;
						foldingLeftCtl.Focus();
					}
					return false;
				}
			}
			// Same rule for the vertical pair against PrintedCoverSizeY, with top taking focus
			// when both are marked.
			if (foldingTop != 0 || foldingBottom != 0)
			{
				if (foldingTop + foldingBottom > m_albumData.PrintedCoverSizeY)
				{
					if (foldingTop > m_albumData.PrintedCoverSizeY)
					{
						foldingTopCtl.BackColor = Color.Red;
						foldingTopCtl.Focus();
					}
					else if (foldingBottom > m_albumData.PrintedCoverSizeY)
					{
						foldingBottomCtl.BackColor = Color.Red;
						foldingBottomCtl.Focus();
					}
					else
					{
						foldingTopCtl.BackColor = Color.Red;
						foldingBottomCtl.BackColor = Color.Red;
						foldingTopCtl.Focus();
					}
					return false;
				}
			}

			return true;
		}

		private void CoverSafeAreaDlg_Load(object sender, EventArgs e)
		{
			// For book products the left and right labels get alternate texts. Inner pages always
			// get them; covers get them only when the selected printable cover is a spiral cover.
			if (m_albumtype.SelectedProductType == AlbumProductTypes.Book)
			{
				if ( m_cover ? m_albumtype.GetSelectedPrintableCover() == EditableCoverTypes.SpiralCover : true )
				{
					leftLabelCtl.Text = ApplicationTexts.Global.Text(10622);
					rightLabelCtl.Text = ApplicationTexts.Global.Text(10623);
				}
			}
			ShowData();
		}

		private void ShowData()
		{
			// Picks the cover or the inner-page fields by the cover flag.
			double foldingLeft = m_cover?m_albumData.CoverFoldingLeft:m_albumData.InnerFoldingLeft;
			double foldingRight =m_cover? m_albumData.CoverFoldingRight:m_albumData. InnerFoldingRight;
			double foldingTop = m_cover?m_albumData.CoverFoldingTop:m_albumData.InnerFoldingTop;
			double foldingBottom = m_cover?m_albumData.CoverFoldingBottom:m_albumData.InnerFoldingBottom;

			// Example: a stored 2.54 shows as "1.000" in inch mode.
			if (m_commonData.ConfigData.Unit == UnitTypes.Inch)
			{
				foldingLeft /=  2.54;
				foldingRight /=  2.54;
				foldingTop /=  2.54;
				foldingBottom /=  2.54;
			}

			foldingLeftCtl.Text = foldingLeft.ToString("0.000");
			foldingRightCtl.Text = foldingRight.ToString("0.000");
			foldingTopCtl.Text = foldingTop.ToString("0.000");
			foldingBottomCtl.Text = foldingBottom.ToString("0.000");
		}

		private void GetData()
		{
			double foldingLeft = Convert.ToDouble(foldingLeftCtl.Text);
			double foldingRight = Convert.ToDouble(foldingRightCtl.Text);
			double foldingTop = Convert.ToDouble(foldingTopCtl.Text);
			double foldingBottom = Convert.ToDouble(foldingBottomCtl.Text);

			// Reverses ShowData's conversion, so 1 inch is stored as 2.54. Because the display
			// rounds to three decimals, an untouched round trip can shift a value: 1 cm shows as
			// 0.394 and is saved as 1.00076.
			if (m_commonData.ConfigData.Unit == UnitTypes.Inch)
			{
				foldingLeft *= 2.54;
				foldingRight *= 2.54;
				foldingTop *= 2.54;
				foldingBottom *= 2.54;
			}

			if (m_cover)
			{
				m_albumData.CoverFoldingLeft = foldingLeft;
				m_albumData.CoverFoldingRight = foldingRight;
				m_albumData.CoverFoldingTop = foldingTop;
				m_albumData.CoverFoldingBottom = foldingBottom;
			}
			else
			{
				m_albumData.InnerFoldingLeft = foldingLeft;
				m_albumData.InnerFoldingRight = foldingRight;
				m_albumData.InnerFoldingTop = foldingTop;
				m_albumData.InnerFoldingBottom = foldingBottom;
			}
		}

	}
}
