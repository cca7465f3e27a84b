/*
 * Asks the operator for a folder path, typed into a text box or picked with a folder browser, in a
 * small fixed, always-on-top dialog. It reports the choice through DialogResult and the Directory
 * property. The constructor builds the controls, loads the localized texts and applies
 * right-to-left layout. The caller may then set Question and Directory before ShowDialog. OK stays
 * disabled while the text box is empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using static TelbeLia.Utilities.ApplicationTexts;

namespace TelbeLia.Utilities
{
	public class AskForDirDlg : Form
	{
		private const int WS_EX_LAYOUTRTL = 0x400000; // RTL mirrored window. 
        private const int WS_EX_NOINHERITLAYOUT = 0x100000; // Disable inheritence of mirroring by children 
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TextBox txtDirectory;
        private System.Windows.Forms.Button btnBrowse;
        private FolderBrowserDialog folderBrowserDialog;

		public string Question
		{
			get { return this.lblQuestion.Text; }
			set { this.lblQuestion.Text = value; }
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        public AskForDirDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so the localized texts replace the designer defaults;
            // a Question set by the caller afterwards replaces the label text again.
            SetCnrlTexts();

            // Only the form's direct children are switched to right-to-left here; the window
            // itself is mirrored separately through CreateParams.
            for (int i = 0; i < this.Controls.Count; i ++)
            {
                Control ctrl = this.Controls[i];
                if (ApplicationTexts.Global.RightToLeft)
                    ctrl.RightToLeft = RightToLeft.Yes;
            }
        }

        protected void SetCnrlTexts()
        {
            lblQuestion.Text = Global.Text(13048);
            btnOk.Text = Global.Text(8);
            btnCancel.Text = Global.Text(14);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AskForDirDlg));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.txtDirectory = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(280, 80);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(360, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// pictureBox
			// 
			this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
			this.pictureBox.Location = new System.Drawing.Point(8, 16);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(48, 48);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox.TabIndex = 2;
			this.pictureBox.TabStop = false;
			// 
			// lblQuestion
			// 
			this.lblQuestion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.lblQuestion.Location = new System.Drawing.Point(64, 8);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(368, 40);
			this.lblQuestion.TabIndex = 1;
			// 
			// txtDirectory
			// 
			this.txtDirectory.Location = new System.Drawing.Point(64, 48);
			this.txtDirectory.Name = "txtDirectory";
			this.txtDirectory.Size = new System.Drawing.Size(344, 20);
			this.txtDirectory.TabIndex = 3;
			this.txtDirectory.Text = "";
			this.txtDirectory.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(412, 48);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(20, 20);
			this.btnBrowse.TabIndex = 4;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// AskForDirDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 112);
			this.Controls.Add(btnOk);
			this.Controls.Add(btnCancel);
			this.Controls.Add(pictureBox);
			this.Controls.Add(lblQuestion);
			this.Controls.Add(txtDirectory);
			this.Controls.Add(btnBrowse);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskForDirDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AskForDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AskForDlg_Load(object sender, System.EventArgs e)
		{
			this.OnLoad();
		}

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Mirroring is requested only outside the designer, and it must be set here
                // because the extended styles are read when the window handle is created.
                if (!DesignMode && ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft)
                        cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return cp;
            }
        }

		private void OnLoad()
		{
			// Only an exactly empty string disables OK; whitespace still enables it, and nothing
			// checks that the folder exists.
			this.btnOk.Enabled = this.txtDirectory.Text != string.Empty;
			this.txtDirectory.Focus();
		}

		private void txtPassword_TextChanged(object sender, System.EventArgs e)
		{
			this.btnOk.Enabled = this.txtDirectory.Text != string.Empty;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it; this handler runs after the button's
			// own Cancel result is applied, so the caller sees OK.
			this.DialogResult = DialogResult.OK;
		}

        public string Directory
		{
			get {return this.txtDirectory.Text;}
			set { this.txtDirectory.Text = value; }
		}

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Seeds the browser with the typed path; if the browser is cancelled the text box
            // keeps its old value.
            folderBrowserDialog.SelectedPath = txtDirectory.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtDirectory.Text = folderBrowserDialog.SelectedPath;
            }
        }
	}
}
