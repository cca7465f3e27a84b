/*
 * Edits the four page margins of an album type, showing them in centimetres or inches according to
 * the configured unit and always storing them in centimetres. The constructor keeps references to
 * the owning dialog and the album data, localizes the texts and sets the unit labels. On load, the
 * current margins are copied into the text boxes. Preview and OK both validate first through
 * CheckMarginValues. Preview only passes the typed margins to the owning dialog, while OK also
 * writes them into the album data and recomputes the printable image size. Cancel passes the
 * stored margins back to the owner, which undoes any preview.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using AlbumMaker.Utils;
using TelbeLia.Objects;
using TelbeLia.Utilities;

namespace AlbumMaker.Config
{
	/// <summary>
	/// Dialog for editing the page margins of an album type.
	/// </summary>
	public class MarginsSettingsDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// These extended window styles are ORed into CreateParams when the application texts are
        /// right-to-left, so the whole window is created with a mirrored layout.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        #region Member Variables

        private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Label leftLabelCtl;
        private System.Windows.Forms.Label rightLabelCtl;
        private Controls.MirroredGroupBox groupBox1;
        private Controls.MirroredPanel size3Group;
        private System.Windows.Forms.TextBox topCtl;
        private System.Windows.Forms.Label label3;
        private Controls.MirroredPanel size1Group;
        private System.Windows.Forms.TextBox leftCtl;
        private System.Windows.Forms.Label label2;
        private Controls.MirroredPanel size4Group;
        private System.Windows.Forms.TextBox bottomCtl;
        private System.Windows.Forms.Label label1;
        private Controls.MirroredPanel size2Group;
        private System.Windows.Forms.TextBox rightCtl;
        private System.Windows.Forms.Label label13;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// The owning dialog: its product type settings steer the margin rules, and its
        /// UpdateMargins receives previewed, saved or restored margins.
        /// </summary>
        DefineAlbumTypeDLG m_albumtype = null;
        CommonData m_commonData = null;
        /// <summary>
        /// PrintData margins on this object are read and written in centimetres; Width and Height
        /// hold the printable image size derived from them.
        /// </summary>
        AlbumTypeData m_albumData = null;
        /// <summary>
        /// Together with m_albumIsUsed, this decides whether a change of image size is refused:
        /// that happens only for an existing album that is in use.
        /// </summary>
        bool m_newAlbum = false;
        bool m_albumIsUsed = false;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MarginsSettingsDlg(DefineAlbumTypeDLG dlg, CommonData commonData, AlbumTypeData albumData, bool newAlbum, bool albumIsUsed)
        {
            m_albumtype = dlg;
            m_commonData = commonData;
            m_albumData = albumData;
            m_newAlbum = newAlbum;
            m_albumIsUsed = albumIsUsed;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Texts are applied only after InitializeComponent, because the controls must exist
            // before their texts can be set.
            ApplicationTexts.Global.SetDialogTexts(this);

            // Only the form's direct children are set here; the controls inside groupBox1 are not
            // reached by this loop.
            if (ApplicationTexts.Global.RightToLeft)
            {
                // Right-to-left for all controls.
                foreach (Control control in Controls)
                control.RightToLeft = RightToLeft.Yes;
            }

            // Change unit of panel controls
            for (int i = 0; i < 4; i++)
            {
                // Builds the names size1Group to size4Group, which match the designer names of the
                // four unit panels. The recursive Find is needed because the panels sit inside
                // groupBox1. A name that does not match exactly one control is skipped.
                string sizeGroup = string.Format("size{0}Group", i + 1);
                Control[] ctls = Controls.Find(sizeGroup, true);
                if (ctls == null || ctls.Length != 1)
                    continue;
                Control groupPanel = ctls[0];
                // Each panel holds one text box and one label. The type test picks the label
                // whichever index it ended up at, and designer order puts it at index 1.
                Control lblCtl = (groupPanel.Controls[0] is Label) ? groupPanel.Controls[0] : groupPanel.Controls[1];

                if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
                    lblCtl.Text = ApplicationTexts.Global.Text(80);
                else
                    lblCtl.Text = ApplicationTexts.Global.Text(81);
            }

            groupBox1.InheritAll();

            // The numeric boxes stay left-to-right, so digits and decimal points keep their usual
            // order in a right-to-left UI.
            leftCtl.RightToLeft = RightToLeft.No;
            rightCtl.RightToLeft = RightToLeft.No;
            topCtl.RightToLeft = RightToLeft.No;
            bottomCtl.RightToLeft = RightToLeft.No;
        }
		/// <summary>
		/// Builds only the controls and leaves every data field null; no texts, unit labels or
		/// album values are loaded.
		/// </summary>
		public MarginsSettingsDlg(bool forTexts)
		{
			InitializeComponent();
		}
        #region Windows Form Designer generated code


        /// <summary>
        /// CreateParams Handle
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_LAYOUTRTL =              0x00400000
                // WS_EX_NOINHERITLAYOUT =        0x00100000
                if (!DesignMode && ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft)
                        cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return cp; 
            }
        }


        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.groupBox1 = new AlbumMaker.Controls.MirroredGroupBox();
            this.size3Group = new AlbumMaker.Controls.MirroredPanel();
            this.topCtl = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.size1Group = new AlbumMaker.Controls.MirroredPanel();
            this.leftCtl = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.size4Group = new AlbumMaker.Controls.MirroredPanel();
            this.bottomCtl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.size2Group = new AlbumMaker.Controls.MirroredPanel();
            this.rightCtl = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.rightLabelCtl = new System.Windows.Forms.Label();
            this.leftLabelCtl = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.size3Group.SuspendLayout();
            this.size1Group.SuspendLayout();
            this.size4Group.SuspendLayout();
            this.size2Group.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Location = new System.Drawing.Point(129, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(209, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPreview.Location = new System.Drawing.Point(49, 76);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(75, 23);
            this.btnPreview.TabIndex = 1;
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.size3Group);
            this.groupBox1.Controls.Add(this.size1Group);
            this.groupBox1.Controls.Add(this.size4Group);
            this.groupBox1.Controls.Add(this.size2Group);
            this.groupBox1.Controls.Add(this.label21);
            this.groupBox1.Controls.Add(this.rightLabelCtl);
            this.groupBox1.Controls.Add(this.leftLabelCtl);
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(322, 68);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // size3Group
            // 
            this.size3Group.Controls.Add(this.topCtl);
            this.size3Group.Controls.Add(this.label3);
            this.size3Group.Location = new System.Drawing.Point(73, 35);
            this.size3Group.Name = "size3Group";
            this.size3Group.Size = new System.Drawing.Size(76, 22);
            this.size3Group.TabIndex = 45;
            // 
            // topCtl
            // 
            this.topCtl.Location = new System.Drawing.Point(0, 0);
            this.topCtl.Name = "topCtl";
            this.topCtl.Size = new System.Drawing.Size(40, 20);
            this.topCtl.TabIndex = 0;
            this.topCtl.Text = "0.000";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(42, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 16);
            this.label3.TabIndex = 42;
            this.label3.Text = "cm";
            // 
            // size1Group
            // 
            this.size1Group.Controls.Add(this.leftCtl);
            this.size1Group.Controls.Add(this.label2);
            this.size1Group.Location = new System.Drawing.Point(73, 13);
            this.size1Group.Name = "size1Group";
            this.size1Group.Size = new System.Drawing.Size(76, 22);
            this.size1Group.TabIndex = 45;
            // 
            // leftCtl
            // 
            this.leftCtl.Location = new System.Drawing.Point(0, 0);
            this.leftCtl.Name = "leftCtl";
            this.leftCtl.Size = new System.Drawing.Size(40, 20);
            this.leftCtl.TabIndex = 0;
            this.leftCtl.Text = "0.000";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(42, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(27, 16);
            this.label2.TabIndex = 42;
            this.label2.Text = "cm";
            // 
            // size4Group
            // 
            this.size4Group.Controls.Add(this.bottomCtl);
            this.size4Group.Controls.Add(this.label1);
            this.size4Group.Location = new System.Drawing.Point(239, 35);
            this.size4Group.Name = "size4Group";
            this.size4Group.Size = new System.Drawing.Size(76, 22);
            this.size4Group.TabIndex = 45;
            // 
            // bottomCtl
            // 
            this.bottomCtl.Location = new System.Drawing.Point(0, 0);
            this.bottomCtl.Name = "bottomCtl";
            this.bottomCtl.Size = new System.Drawing.Size(40, 20);
            this.bottomCtl.TabIndex = 0;
            this.bottomCtl.Text = "0.000";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(42, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 16);
            this.label1.TabIndex = 42;
            this.label1.Text = "cm";
            // 
            // size2Group
            // 
            this.size2Group.Controls.Add(this.rightCtl);
            this.size2Group.Controls.Add(this.label13);
            this.size2Group.Location = new System.Drawing.Point(239, 13);
            this.size2Group.Name = "size2Group";
            this.size2Group.Size = new System.Drawing.Size(76, 22);
            this.size2Group.TabIndex = 45;
            // 
            // rightCtl
            // 
            this.rightCtl.Location = new System.Drawing.Point(0, 0);
            this.rightCtl.Name = "rightCtl";
            this.rightCtl.Size = new System.Drawing.Size(40, 20);
            this.rightCtl.TabIndex = 0;
            this.rightCtl.Text = "0.000";
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(42, 3);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(27, 16);
            this.label13.TabIndex = 42;
            this.label13.Text = "cm";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(169, 40);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(67, 16);
            this.label21.TabIndex = 18;
            this.label21.Text = "Bottom";
            // 
            // rightLabelCtl
            // 
            this.rightLabelCtl.Location = new System.Drawing.Point(169, 16);
            this.rightLabelCtl.Name = "rightLabelCtl";
            this.rightLabelCtl.Size = new System.Drawing.Size(67, 16);
            this.rightLabelCtl.TabIndex = 21;
            this.rightLabelCtl.Text = "Right";
            // 
            // leftLabelCtl
            // 
            this.leftLabelCtl.Location = new System.Drawing.Point(4, 16);
            this.leftLabelCtl.Name = "leftLabelCtl";
            this.leftLabelCtl.Size = new System.Drawing.Size(67, 16);
            this.leftLabelCtl.TabIndex = 20;
            this.leftLabelCtl.Text = "Left";
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(4, 40);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(67, 16);
            this.label20.TabIndex = 17;
            this.label20.Text = "Top";
            // 
            // MarginsSettingsDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(333, 104);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPreview);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MarginsSettingsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Margin settings";
            this.Load += new System.EventHandler(this.MarginsSettingsDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.size3Group.ResumeLayout(false);
            this.size3Group.PerformLayout();
            this.size1Group.ResumeLayout(false);
            this.size1Group.PerformLayout();
            this.size4Group.ResumeLayout(false);
            this.size4Group.PerformLayout();
            this.size2Group.ResumeLayout(false);
            this.size2Group.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        private bool CheckControl(TextBox control)
        {
            if (control.Text == "")
                control.Text = "0";
            double theValue = 0;

            try
            {
                theValue = Convert.ToDouble(control.Text);
            }
            catch
            {
                control.BackColor = Color.Red;
                control.Focus();
                return false;
            }

            if (theValue < 0)
            {
                control.BackColor = Color.Red;
                control.Focus();
                return false;
            }
            return true;
        }
        /// <summary>
        /// All boxes are reset to white first. Checks run in the order left, right, top, bottom and
        /// stop at the first failure, so at most one box turns red at this stage.
        /// </summary>
        private bool CheckMarginValues()
        {
            leftCtl.BackColor = Color.White;
            rightCtl.BackColor = Color.White;
            topCtl.BackColor = Color.White;
            bottomCtl.BackColor = Color.White;

            if (!CheckControl(leftCtl))
                return false;
            if (!CheckControl(rightCtl))
                return false;
            if (!CheckControl(topCtl))
                return false;
            if (!CheckControl(bottomCtl))
                return false;

            double imageWidth = 0;
            double imageHeight = 0;

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;

            // The values are converted to centimetres so they can be compared with PageWidth and
            // PageHeight, which this method treats as centimetres. For example, 1 inch becomes
            // 2.54.
            if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
            {
                left = Convert.ToDouble(leftCtl.Text);
                right = Convert.ToDouble(rightCtl.Text);
                top = Convert.ToDouble(topCtl.Text);
                bottom = Convert.ToDouble(bottomCtl.Text);
            }
            else
            {
                left = Convert.ToDouble(leftCtl.Text) * 2.54;
                right = Convert.ToDouble(rightCtl.Text) * 2.54;
                top = Convert.ToDouble(topCtl.Text) * 2.54;
                bottom = Convert.ToDouble(bottomCtl.Text) * 2.54;
            }
            // For saddle stitch the left margin is equal to the right margin
            if (m_albumtype.IsSaddleStitch)
                left = right;

            // A double book subtracts both margins twice. With PageWidth 21, left 2 and right 1.5,
            // a single book gives 21 - 3.5 = 17.5, and a double book gives 21 - 7 = 14.
            if (m_albumtype.IsDoubleBook)
                imageWidth = m_albumData.PrintData.PageWidth - 2 * (left + right);
            else
                imageWidth = m_albumData.PrintData.PageWidth - left - right;

            imageHeight = m_albumData.PrintData.PageHeight - top - bottom;

            // A width of exactly zero is accepted; only a negative width marks both horizontal
            // boxes.
            if (imageWidth < 0)
            {
                leftCtl.BackColor = Color.Red;
                rightCtl.BackColor = Color.Red;
                leftCtl.Focus();
                return false;
            }

            if (imageHeight < 0)
            {
                topCtl.BackColor = Color.Red;
                bottomCtl.BackColor = Color.Red;
                topCtl.Focus();
                return false;
            }

            // Check if the album is used but size is changed
            if (!m_newAlbum && m_albumIsUsed)
            {
                // A 0.01 tolerance absorbs rounding from the three-decimal display and the unit
                // conversion. For example, a stored width of 17.5 against a new width of 17.495
                // differs by 0.005 and passes.
                if (Math.Abs(m_albumData.Width - imageWidth) >= 0.01 
                    || Math.Abs(m_albumData.Height - imageHeight) >= 0.01)
                {
                    // Only a message is shown here; no box is highlighted.
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10319), ApplicationTexts.Global.Text(2));
                    return false;
                }
            }

            return true;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (!CheckMarginValues())
                return;

            // Now save margins to the album data
            if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
            {
                m_albumData.PrintData.LeftMargin = Convert.ToDouble(leftCtl.Text);
                m_albumData.PrintData.RightMargin = Convert.ToDouble(rightCtl.Text);
                m_albumData.PrintData.TopMargin = Convert.ToDouble(topCtl.Text);
                m_albumData.PrintData.BottomMargin = Convert.ToDouble(bottomCtl.Text);
            }
            else
            {
                m_albumData.PrintData.LeftMargin = Convert.ToDouble(leftCtl.Text) * 2.54;
                m_albumData.PrintData.RightMargin = Convert.ToDouble(rightCtl.Text) * 2.54;
                m_albumData.PrintData.TopMargin = Convert.ToDouble(topCtl.Text) * 2.54;
                m_albumData.PrintData.BottomMargin = Convert.ToDouble(bottomCtl.Text) * 2.54;
            }

            // For saddle stitch the left margin is equal to the right margin
            if (m_albumtype.IsSaddleStitch)
            {
                // The saddle-stitch copy happens before the width is computed, which keeps the
                // stored width consistent with the one CheckMarginValues tested.
                m_albumData.PrintData.LeftMargin = m_albumData.PrintData.RightMargin;
            }

            // The same width formula as in CheckMarginValues, now applied to the stored margins.
            if (m_albumtype.IsDoubleBook)
            {
                m_albumData.Width = m_albumData.PrintData.PageWidth - 2 * (m_albumData.PrintData.LeftMargin + m_albumData.PrintData.RightMargin);
            }
            else
            {
                m_albumData.Width = m_albumData.PrintData.PageWidth - m_albumData.PrintData.LeftMargin - m_albumData.PrintData.RightMargin;
            }
            m_albumData.Height = m_albumData.PrintData.PageHeight - m_albumData.PrintData.TopMargin - m_albumData.PrintData.BottomMargin;

            // Passes the saved margins to the owning dialog so it shows what was committed.
            m_albumtype.UpdateMargins(m_albumData.PrintData.LeftMargin, m_albumData.PrintData.RightMargin, m_albumData.PrintData.TopMargin, m_albumData.PrintData.BottomMargin);

            // Setting DialogResult closes the modal form with OK.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Any earlier Preview changed only the owner's display, not m_albumData, so resending
            // the stored margins restores the owner's view.
            m_albumtype.UpdateMargins(m_albumData.PrintData.LeftMargin, m_albumData.PrintData.RightMargin, m_albumData.PrintData.TopMargin, m_albumData.PrintData.BottomMargin);
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Validates, converts the typed values to centimetres and sends them to the owner only;
        /// m_albumData is left untouched until OK.
        /// </summary>
        private void btnPreview_Click(object sender, System.EventArgs e)
        {
            if (!CheckMarginValues())
                return;

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;

            if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
            {
                left = Convert.ToDouble(leftCtl.Text);
                right = Convert.ToDouble(rightCtl.Text);
                top = Convert.ToDouble(topCtl.Text);
                bottom = Convert.ToDouble(bottomCtl.Text);
            }
            else
            {
                left = Convert.ToDouble(leftCtl.Text) * 2.54;
                right = Convert.ToDouble(rightCtl.Text) * 2.54;
                top = Convert.ToDouble(topCtl.Text) * 2.54;
                bottom = Convert.ToDouble(bottomCtl.Text) * 2.54;
            }

            // For saddle stitch the left margin is equal to the right margin
            if (m_albumtype.SelectedProductType == AlbumProductTypes.SaddleStitch)
            {
                left = right;
            }

            m_albumtype.UpdateMargins(left, right, top, bottom);
        }

        private void MarginsSettingsDlg_Load(object sender, System.EventArgs e)
        {
            // For the Book and SaddleStitch product types, the left and right captions are
            // replaced with other texts from the text table.
            if (m_albumtype.SelectedProductType == AlbumProductTypes.Book ||
                m_albumtype.SelectedProductType == AlbumProductTypes.SaddleStitch)
            {
                leftLabelCtl.Text = ApplicationTexts.Global.Text(10622); 
                rightLabelCtl.Text = ApplicationTexts.Global.Text(10623);
            }

            // Load current values into text fields
            LoadMarginsFromAlbum();
        }

        /// <summary>
        /// Loads margins from the album into associated controls
        /// </summary>
        private void LoadMarginsFromAlbum()
        {
            // Values are shown with three decimals. For inches, they are divided by 2.54, so 2.54
            // cm is shown as "1.000".
            if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
            {
                leftCtl.Text = m_albumData.PrintData.LeftMargin.ToString("0.000");
                rightCtl.Text = m_albumData.PrintData.RightMargin.ToString("0.000");
                topCtl.Text = m_albumData.PrintData.TopMargin.ToString("0.000");
                bottomCtl.Text = m_albumData.PrintData.BottomMargin.ToString("0.000");
            }
            else
            {
                leftCtl.Text = (m_albumData.PrintData.LeftMargin / 2.54).ToString("0.000");
                rightCtl.Text = (m_albumData.PrintData.RightMargin / 2.54).ToString("0.000");
                topCtl.Text = (m_albumData.PrintData.TopMargin / 2.54).ToString("0.000");
                bottomCtl.Text = (m_albumData.PrintData.BottomMargin / 2.54).ToString("0.000");
            }

            // The assignment inside the condition disables the left box for saddle stitch, and in
            // that case its text is forced to zero. OK and Preview copy the right margin into the
            // left one anyway.
            if (!(leftCtl.Enabled = !(m_albumtype.SelectedProductType == AlbumProductTypes.SaddleStitch)))
            {
                leftCtl.Text = 0.ToString("0.000");
            }
        }
	}
}
