/*
 * Provides a fixed dialog for the installer tool with a white caption strip showing the configured
 * edition's localized name and icon, OK and Cancel buttons, and static helpers for culture lookup
 * and right-to-left mirroring. The main constructor loads the edition's skin and configuration
 * through the passed common data, reads the default install language and the display language, and
 * fills the caption from them. The character tests under Method are for derived dialogs to call
 * from their key handlers. OK and Cancel only set DialogResult, so any checks on closing belong to
 * a derived dialog's OnClosing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;

using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for VersionManagementBaseDlg.
	/// </summary>
	public class VersionManagementBaseDlg: Form
    {
        /// <summary>
        /// Compares every culture's English name case-insensitively under the invariant culture.
        /// Because the loop never breaks, the last match is returned, and null is returned when
        /// nothing matches.
        /// </summary>
        static public CultureInfo GetCuluteInfoByEnglishName(string englishName)
        {
            CultureInfo cultureInfoMatched = null;

            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

            for (int i = 0; i < cultures.Length; i ++)
            {
                if ( string.Compare(cultures[i].EnglishName, englishName, true, CultureInfo.InvariantCulture) == 0 )
                {
                    cultureInfoMatched = cultures[i];
                }
            }

            return cultureInfoMatched;

        }

        /// <summary>
        /// Uses the same scan as the English-name lookup but on NativeName, so a name written in
        /// its own language also resolves. The last match wins, and the result is null when there
        /// is none.
        /// </summary>
        static public CultureInfo GetCuluteInfoByNativeName(string nativeName)
        {
            CultureInfo cultureInfoMatched = null;

            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

            for (int i = 0; i < cultures.Length; i ++)
            {
                if ( string.Compare(cultures[i].NativeName, nativeName, true, CultureInfo.InvariantCulture) == 0 )
                {
                    cultureInfoMatched = cultures[i];
                }
            }

            return cultureInfoMatched;

        }

        //To ensure that identifying national languages is accurate
        static public CultureInfo GetCuluteInfo(string cultureName)
        {
            CultureInfo cultureInfo = null;

            // English names are tried first, and the native-name scan runs only when that yields
            // null, so the result is null only if both fail.
            if ( (cultureInfo = GetCuluteInfoByEnglishName(cultureName)) == null)
            {
                cultureInfo = GetCuluteInfoByNativeName(cultureName);
            }

            return cultureInfo;
        }

        /// <summary>
        /// Walks the tree depth-first and changes children before their parent, so each control
        /// still reports its old direction when compared. A control whose direction changes is
        /// mirrored horizontally inside its parent: with a parent 685 wide, Left 10 and Width 591
        /// become Left 84. Direct children of a Form are not moved, because the form mirrors them
        /// itself through RightToLeftLayout.
        /// </summary>
        static protected void SetRightToLeft(Control control, RightToLeft rightToLeft)
        {
            foreach(Control child in control.Controls)
            {
                SetRightToLeft(child, rightToLeft);
            }

            if ( control.RightToLeft != rightToLeft )
            {
                if ( !( control.Parent is Form ) )
                    control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;

                control.RightToLeft = rightToLeft;
            }
        }

        /// <summary>
        /// Converts all children first, then sets the form's own direction. RightToLeftLayout is
        /// turned on only for RightToLeft.Yes and off for No or Inherit.
        /// </summary>
        static protected void SetRightToLeft(Form form, RightToLeft rightToLeft)
        {
            foreach(Control child in form.Controls)
            {
                SetRightToLeft(child, rightToLeft);
            }

            form.RightToLeftLayout = ( (form.RightToLeft = rightToLeft) == RightToLeft.Yes );
        }

        static public void SetRightToLeft(Form form)
        {
            // Does nothing when no global text set is loaded, leaving the form's direction
            // untouched.
            if ( ApplicationTexts.Global != null )
            {
                VersionManagementBaseDlg.SetRightToLeft(form, (ApplicationTexts.Global.RightToLeft ? RightToLeft.Yes : RightToLeft.No));
            }
        }
        #region Method
		
        /// <summary>
        /// Returns true when the character is among the platform's invalid path characters; the
        /// folder box uses this to block keys.
        /// </summary>
        protected bool IsInvalidPathChars(char c)
        {
            bool bMatach = false;
            char[] charsInvalidPath = Path.GetInvalidPathChars();
            for(int i = 0; i < charsInvalidPath.Length; i ++)
            {
                if(c == charsInvalidPath[i])
                {
                    bMatach = true;
                    break;
                }
            }
			
            return bMatach;
        }
        /// <summary>
        /// Runs the same test against the invalid file name set, which is stricter than the path
        /// set and also includes separators such as backslash.
        /// </summary>
        protected bool IsInvalidFileNameChars(char c)
        {
            bool bMatach = false;
            char[] charsInvalidPath = Path.GetInvalidFileNameChars();
            for(int i = 0; i < charsInvalidPath.Length; i ++)
            {
                if(c == charsInvalidPath[i])
                {
                    bMatach = true;
                    break;
                }
            }
			
            return bMatach;
        }
        /// <summary>
        /// Accepts only ASCII a to z and A to Z, so accented or other-script letters return false.
        /// </summary>
        protected bool IsLatinLatter(char c)
        {
            return ( 'a' <= c && c <= 'z' || 'A' <= c && c <= 'Z' ) ? true : false;
        }
        /// <summary>
        /// Returns true for digits and for any character that is not an invalid path character.
        /// </summary>
        protected bool IsValideDirectoryNameChar(char c)
        {
            bool bMatch = false;

            if( !(bMatch = char.IsDigit(c)) )
            {
                bMatch = !IsInvalidPathChars(c);
            }

            return bMatch;
        }
        /// <summary>
        /// Returns true for characters to reject, matching how the key handler assigns the result
        /// to Handled: invalid file name characters and letters outside ASCII Latin. Digits, Latin
        /// letters and other symbols return false, so 'a', '7' and '-' pass while 'é' and '*' are
        /// blocked.
        /// </summary>
        protected bool IsValideFileNameChar(char c)
        {
            bool bMatch = false;

            if( IsInvalidFileNameChars(c) )
                bMatch = true;
            else if( Char.IsDigit(c) )
                bMatch = false;
            else if( Char.IsLetter(c) )
                bMatch = !IsLatinLatter(c);
            else
                bMatch = false;

            return bMatch;
        }

        #endregion
		
        #region Properties

        /// <summary>
        /// The edition configuration given to the main constructor, read-only to callers.
        /// </summary>
        public CustomerVersionConfig VersionConfig
        {
            get
            {
                return m_versionConfig;
            }
        }

        #endregion

        #region Member Variables

        protected DBDatabase m_connection = null;
        protected CommonConfigData m_commonData = null;
        protected CustomerVersionConfig m_versionConfig = null;
        protected ConfigurationConfig m_configConfig = null;
        protected SkinConfig m_skinConfig = null;

        /// <summary>
        /// The folder strings start empty and stay empty when the matching configuration fails to
        /// load, so path joins on them resolve relative to the working directory.
        /// </summary>
        protected string m_resourcesFolder = string.Empty;
        protected string m_versionConfigFolder = string.Empty;
        protected string m_configFolder = string.Empty;
        protected string m_configConfigFolder = string.Empty;
        protected string m_configInsatllFolder = string.Empty;
        protected string m_installDefLang = string.Empty;
        protected string m_displayLang = string.Empty;

        protected Panel pnlCaption;
        protected PictureBox pboxCustomerVerson;
        protected Label lblCustomerVerson;
        protected Button btnOk;
        protected Button btnCancel;
        #endregion

        private System.ComponentModel.Container components = null;

        internal VersionManagementBaseDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the skin and configuration are loaded from versionConfig before the
        /// languages and caption are set, and the icon path depends on the skin's resources folder.
        /// </summary>
        public VersionManagementBaseDlg(DBDatabase connection, CommonConfigData commonData, CustomerVersionConfig versionConfig)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_connection = connection;
            m_commonData = commonData;

            if ( (m_versionConfig = versionConfig) != null )
            {
                m_versionConfigFolder = versionConfig.ConfigFolder;
            }

            if ( (m_skinConfig = SkinConfig.LoadSkin(m_versionConfig.Skin, m_commonData)) != null )
            {
                m_resourcesFolder = m_skinConfig.ResourcesFolder;
            }

            if ( ( m_configConfig = ConfigurationConfig.LoadConfiguration(m_versionConfig.Config, m_commonData) ) != null )
            {
                m_configFolder = m_configConfig.ConfigFolder;
                m_configConfigFolder = m_configConfig.ConfigurationFolder;

                m_configInsatllFolder = m_configConfig.InstallFolder;
                // The default install language comes from AlbumMakerInstall.ini inside the
                // configuration's install folder and is read only when the configuration loads.
                m_installDefLang = (new AlbumMakerInstallConfig(Path.Combine(m_configInsatllFolder, "AlbumMakerInstall.ini"))).Lang;
            }

            // The local defaults must be loaded before Lang is read, because the display language
            // selects which localized edition name the caption shows.
            AlbumMakerLocalConfig.LoadDefConfig();
            m_displayLang = AlbumMakerLocalConfig.Lang;

            this.lblCustomerVerson.Text = ConfigUtil.GetLangName(m_versionConfig, m_displayLang);

            string iconFilePath = Path.Combine(m_resourcesFolder, "App.ico");
            // Without a loaded skin the folder is empty, so the check looks for App.ico in the
            // working directory. A missing file leaves the caption without an image.
            if ( File.Exists(iconFilePath) )
            {
                this.pboxCustomerVerson.Image = ConfigUtil.LoadIcon(iconFilePath);
            }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionManagementBaseDlg));
            this.pnlCaption = new System.Windows.Forms.Panel();
            this.pboxCustomerVerson = new System.Windows.Forms.PictureBox();
            this.lblCustomerVerson = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).BeginInit();
            this.SuspendLayout();
            //
            // pnlCaption
            //
            this.pnlCaption.BackColor = System.Drawing.Color.White;
            this.pnlCaption.Controls.Add(this.pboxCustomerVerson);
            this.pnlCaption.Controls.Add(this.lblCustomerVerson);
            this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaption.Location = new System.Drawing.Point(0, 0);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Size = new System.Drawing.Size(685, 73);
            this.pnlCaption.TabIndex = 27;
            this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
            //
            // pboxCustomerVerson
            //
            this.pboxCustomerVerson.Location = new System.Drawing.Point(617, 9);
            this.pboxCustomerVerson.Name = "pboxCustomerVerson";
            this.pboxCustomerVerson.Size = new System.Drawing.Size(56, 50);
            this.pboxCustomerVerson.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pboxCustomerVerson.TabIndex = 2;
            this.pboxCustomerVerson.TabStop = false;
            //
            // lblCustomerVerson
            //
            this.lblCustomerVerson.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
            this.lblCustomerVerson.Location = new System.Drawing.Point(10, 9);
            this.lblCustomerVerson.Name = "lblCustomerVerson";
            this.lblCustomerVerson.Size = new System.Drawing.Size(591, 52);
            this.lblCustomerVerson.TabIndex = 1;
            this.lblCustomerVerson.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // btnOk
            //
            this.btnOk.Location = new System.Drawing.Point(518, 622);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 29;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.Location = new System.Drawing.Point(601, 622);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // VersionManagementBaseDlg
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(685, 657);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pnlCaption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionManagementBaseDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create setup";
            this.pnlCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Draws an etched separator along the bottom edge, a dark line above a light one, each
        /// offset by the pens' widths. With the 73-pixel-high caption and one-pixel pens, the lines
        /// fall at y 71 and y 72.
        /// </summary>
        private void pnlCaption_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if(sender is Panel)
            {
                Panel pnl = sender as Panel;
                e.Graphics.DrawLine(SystemPens.ControlDark, 0, pnl.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, pnl.ClientRectangle.Width, pnl.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
                e.Graphics.DrawLine(SystemPens.ControlLight , 0, pnl.ClientRectangle.Height - SystemPens.ControlLight.Width, pnl.ClientRectangle.Width, pnl.ClientRectangle.Height - SystemPens.ControlLight.Width);
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// On a modal dialog, setting DialogResult starts closing, and a derived OnClosing can
        /// still validate and cancel to keep the dialog open.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
