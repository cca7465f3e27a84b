/*
 * Extends the edition dialog with an installer location: a folder path box with a browse button
 * and a file name box. Both are filled from SetupPath when the dialog loads, and SetupPath is
 * written back when the user confirms. Key handlers filter typed and pasted characters, checking
 * folder text against invalid path characters and file name text against invalid file name
 * characters and non-Latin letters. On closing with OK the text is trimmed and checked; when
 * CheckFolderSharing is set, the folder must exist and pass the ConfigUtil network-path step. Any
 * failed check shows a message and cancels the close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Database;
using TelbeLia.Objects;
using System.ComponentModel;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for CreateSetupBaseDlg.
	/// </summary>
	public class CreateSetupBaseDlg: VersionManagementBaseDlg
    {
        #region Properties

        /// <summary>
        /// OnLoad reads this to fill the two boxes, and OnClosing replaces it only after an OK
        /// close passes validation, so a cancelled dialog leaves it as set.
        /// </summary>
        public string SetupPath
        {
            get
            {
                return m_setupPath;
            }
            set
            {
                m_setupPath = value;

            }
        }

        /// <summary>
        /// Must be set before the dialog closes. When true, OnClosing requires a non-empty,
        /// existing folder and runs it through ConfigUtil's UNC checks.
        /// </summary>
        public bool CheckFolderSharing
        {
            get
            {
                return m_checkFolderSharing;
            }
            set
            {
                m_checkFolderSharing = value;
            }

        }
        #endregion
        #region Member Variables

        protected string m_setupPath = string.Empty;
        protected bool m_checkFolderSharing = false;

        public GroupBox grpProgramPath;
        public Label lblFolderPath;
        public Label lblFileName;
        public Button btnBrowser;
        public TextBox txtFileName;
        public TextBox txtFolderPath;
        public Label lblWarning;
        #endregion

        private System.ComponentModel.Container components = null;

        internal CreateSetupBaseDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public CreateSetupBaseDlg(DBDatabase connection, CommonConfigData commonData, CustomerVersionConfig versionConfig)
            : base(connection, commonData, versionConfig)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

        }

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

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateSetupBaseDlg));
            this.grpProgramPath = new GroupBox();
            this.lblWarning = new Label();
            this.btnBrowser = new Button();
            this.txtFileName = new TextBox();
            this.txtFolderPath = new TextBox();
            this.lblFileName = new Label();
            this.lblFolderPath = new Label();
            this.grpProgramPath.SuspendLayout();
            this.SuspendLayout();
            //
            // grpProgramPath
            //
            this.grpProgramPath.Controls.Add(this.lblWarning);
            this.grpProgramPath.Controls.Add(this.btnBrowser);
            this.grpProgramPath.Controls.Add(this.txtFileName);
            this.grpProgramPath.Controls.Add(this.txtFolderPath);
            this.grpProgramPath.Controls.Add(this.lblFileName);
            this.grpProgramPath.Controls.Add(this.lblFolderPath);
            this.grpProgramPath.Location = new System.Drawing.Point(12, 79);
            this.grpProgramPath.Name = "grpProgramPath";
            this.grpProgramPath.Size = new System.Drawing.Size(664, 69);
            this.grpProgramPath.TabIndex = 28;
            this.grpProgramPath.TabStop = false;
            this.grpProgramPath.Text = "Program path";
            //
            // lblWarning
            //
            this.lblWarning.Location = new System.Drawing.Point(535, 39);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(119, 23);
            this.lblWarning.TabIndex = 5;
            this.lblWarning.Text = "(english letters only)";
            this.lblWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // btnBrowser
            //
            this.btnBrowser.Location = new System.Drawing.Point(628, 16);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new System.Drawing.Size(24, 23);
            this.btnBrowser.TabIndex = 4;
            this.btnBrowser.Text = "...";
            this.btnBrowser.UseVisualStyleBackColor = true;
            this.btnBrowser.Click += new System.EventHandler(this.btnBrowser_KeyPress);
            //
            // txtFileName
            //
            this.txtFileName.Location = new System.Drawing.Point(112, 39);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(417, 20);
            this.txtFileName.TabIndex = 3;
            this.txtFileName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFileName_KeyPress);
            //
            // txtFolderPath
            //
            this.txtFolderPath.Location = new System.Drawing.Point(112, 17);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Size = new System.Drawing.Size(510, 20);
            this.txtFolderPath.TabIndex = 2;
            this.txtFolderPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFolderPath_KeyPress);
            //
            // lblFileName
            //
            this.lblFileName.Location = new System.Drawing.Point(6, 39);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(100, 23);
            this.lblFileName.TabIndex = 1;
            this.lblFileName.Text = "File name";
            this.lblFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lblFolderPath
            //
            this.lblFolderPath.Location = new System.Drawing.Point(6, 16);
            this.lblFolderPath.Name = "lblFolderPath";
            this.lblFolderPath.Size = new System.Drawing.Size(100, 23);
            this.lblFolderPath.TabIndex = 0;
            this.lblFolderPath.Text = "Folder path";
            this.lblFolderPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // CreateSetupBaseDlg
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(685, 657);
            this.Controls.Add(this.grpProgramPath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateSetupBaseDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create setup";
            this.grpProgramPath.ResumeLayout(false);
            this.grpProgramPath.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Each split sits in its own try, so an exception from one, for example on a path with
        /// invalid characters, still leaves the other box filled. For C:\Out\setup.exe the folder
        /// box gets C:\Out and the name box gets setup.exe.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);
            if (!this.DesignMode)
            {
                try
                {
                    if (!String.IsNullOrEmpty(m_setupPath))
                        txtFolderPath.Text = Path.GetDirectoryName(m_setupPath);
                }
                catch{}
                try
                {
                    if (!String.IsNullOrEmpty(m_setupPath))
                        txtFileName.Text = Path.GetFileName(m_setupPath);
                }
                catch{}
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing (e);
            if (!this.DesignMode)
            {
                // Validation runs only for OK, so Cancel or the window's close box closes without
                // checks.
                if (DialogResult == DialogResult.OK)
                {
                    string str;

                    // The trimmed name, with leading separators removed, is written back to the
                    // box before the test, so " \setup.exe " becomes setup.exe. An empty result
                    // shows message 56099 and cancels.
                    if (string.IsNullOrEmpty(txtFileName.Text = str = txtFileName.Text.Trim().TrimStart(Path.DirectorySeparatorChar)))
                    {
                        this.txtFileName.Focus();
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56099), ApplicationTexts.Global.Text(2));
                        e.Cancel = true;
                        return;

                    }

                    // Trailing separators are stripped, so C:\Out\ becomes C:\Out before
                    // combining. An empty folder goes to the branch that either refuses the close
                    // under the sharing check or keeps the bare file name.
                    if (!string.IsNullOrEmpty(txtFolderPath.Text = str = txtFolderPath.Text.Trim().TrimEnd(Path.DirectorySeparatorChar)))
                    {
                        if (str.EndsWith(Path.VolumeSeparatorChar.ToString()))
                            txtFolderPath.Text = str + Path.DirectorySeparatorChar;
                        try
                        {
                            if (this.m_checkFolderSharing)
                            {
                                if (Directory.Exists(txtFolderPath.Text))
                                {
                                    // A zero result from ConfigUtil.PathIsUNC sends the path
                                    // through ConfigUtil.GetUNC, whose returned string replaces
                                    // the folder text, while a false return shows message 56100
                                    // and cancels. Paths with a nonzero result are kept as typed.
                                    if (ConfigUtil.PathIsUNC(txtFolderPath.Text) == 0)
                                    {
                                        string computerName = string.Empty;
                                        if (ConfigUtil.GetUNC(txtFolderPath.Text, ref computerName))
                                        {
                                            txtFolderPath.Text = computerName;
                                        }
                                        else
                                        {
                                            this.txtFolderPath.Focus();
                                            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56100), ApplicationTexts.Global.Text(2));
                                            e.Cancel = true;
                                            return;
                                        }

                                    }
                                }
                                else
                                {
                                    // A folder that does not exist fails the sharing check with
                                    // message 56101.
                                    this.txtFolderPath.Focus();
                                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56101), ApplicationTexts.Global.Text(2));
                                    e.Cancel = true;
                                    return;

                                }
                            }

                            // Reached only after every check passes; this combined path is what
                            // SetupPath returns to the caller.
                            m_setupPath = Path.Combine(txtFolderPath.Text, txtFileName.Text);

                        }
                        catch(Exception ex)
                        {
                            // Any exception from the checks or from Path.Combine goes to
                            // ConfigUtil.OnException, and the dialog stays open.
                            ConfigUtil.OnException(ex);
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        if (this.m_checkFolderSharing)
                        {
                            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56102), ApplicationTexts.Global.Text(2));
                            e.Cancel = true;
                            return;

                        }

                        // With no folder and no sharing check, SetupPath becomes just the file
                        // name.
                        m_setupPath = txtFileName.Text;

                    }

                }

            }

        }

        private void txtFileName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Ctrl+V arrives here as control character 22. The whole clipboard text is scanned,
            // and the paste is rejected if any character would be rejected when typed. Other
            // control keys such as backspace always pass.
            if(char.IsControl(e.KeyChar))
            {
                if(e.KeyChar == (char)22)
                {
                    string paste = Clipboard.GetText();

                    for(int i = 0; i < paste.Length; i ++)
                    {
                        if(e.Handled = IsValideFileNameChar(paste[i]))
                        {
                            break;
                        }

                    }

                }

            }
            else
            {
                // A typed character is blocked when IsValideFileNameChar returns true, so only
                // Latin letters, digits and other valid file name symbols get through.
                e.Handled = IsValideFileNameChar (e.KeyChar);
            }

        }

        private void txtFolderPath_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Uses the same paste scan as the file name box, but only invalid path characters are
            // refused, so non-Latin folder names are accepted.
            if(char.IsControl(e.KeyChar))
            {
                if(e.KeyChar == (char)22)
                {
                    string paste = Clipboard.GetText();

                    for(int i = 0; i < paste.Length; i ++)
                    {
                        if(e.Handled = IsInvalidPathChars(paste[i]))
                        {
                            break;
                        }

                    }

                }
            }
            else
            {
                e.Handled = IsInvalidPathChars (e.KeyChar);
            }
        }

        private void btnBrowser_KeyPress(object sender, System.EventArgs e)
        {
            // The picker starts at the current folder text, and the box changes only when the user
            // confirms a folder.
            using (FolderBrowserDialog dlgFolder = new FolderBrowserDialog())
            {
                dlgFolder.ShowNewFolderButton = true;
                dlgFolder.SelectedPath = txtFolderPath.Text.Trim();

                if ( dlgFolder.ShowDialog() == DialogResult.OK )
                {
                    txtFolderPath.Text = dlgFolder.SelectedPath;
                }
            }
        }
    }
}
