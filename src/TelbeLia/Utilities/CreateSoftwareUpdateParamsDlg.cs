/*
 * Asks the lab what a software update of a customer version holds: the program files, the UI
 * files, the configuration files and the languages (a choice of the Lang folders of the
 * AlbumMaker skeleton), and where the update program is written (SetupPath, from the base
 * dialog). The caller sets the choices before ShowDialog and reads them back after OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class CreateSoftwareUpdateParamsDlg : CreateSetupBaseDlg
	{
		private GroupBox grpContents;
		private CheckBox chkBinaryFiles;
		private CheckBox chkUiFiles;
		private CheckBox chkConfigFiles;
		private CheckBox chkLangs;
		private CheckedListBox lstLangs;

		private ArrayList m_langs = new ArrayList();

		public CreateSoftwareUpdateParamsDlg(DBDatabase connection, CommonConfigData commonData, CustomerVersionConfig versionConfig)
			: base(connection, commonData, versionConfig)
		{
			InitializeComponent();
		}

		#region Properties
		public bool IncludeBinaryFiles
		{
			get { return chkBinaryFiles.Checked; }
			set { chkBinaryFiles.Checked = value; }
		}

		public bool IncludeUiFiles
		{
			get { return chkUiFiles.Checked; }
			set { chkUiFiles.Checked = value; }
		}

		public bool IncludeConfigFiles
		{
			get { return chkConfigFiles.Checked; }
			set { chkConfigFiles.Checked = value; }
		}

		public bool IncludeLangs
		{
			get { return chkLangs.Checked; }
			set { chkLangs.Checked = value; }
		}

		/// <summary>The names of the chosen language folders.</summary>
		public ArrayList Langs
		{
			get { return m_langs; }
			set { m_langs = value ?? new ArrayList(); }
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.grpContents = new GroupBox();
			this.chkBinaryFiles = new CheckBox();
			this.chkUiFiles = new CheckBox();
			this.chkConfigFiles = new CheckBox();
			this.chkLangs = new CheckBox();
			this.lstLangs = new CheckedListBox();
			this.grpContents.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpContents
			// 
			this.grpContents.Controls.Add(this.chkBinaryFiles);
			this.grpContents.Controls.Add(this.chkUiFiles);
			this.grpContents.Controls.Add(this.chkConfigFiles);
			this.grpContents.Controls.Add(this.chkLangs);
			this.grpContents.Controls.Add(this.lstLangs);
			this.grpContents.Location = new Point(12, 160);
			this.grpContents.Name = "grpContents";
			this.grpContents.Size = new Size(664, 440);
			this.grpContents.TabIndex = 29;
			this.grpContents.TabStop = false;
			this.grpContents.Text = "Update contents";
			// 
			// chkBinaryFiles
			// 
			this.chkBinaryFiles.Location = new Point(16, 24);
			this.chkBinaryFiles.Name = "chkBinaryFiles";
			this.chkBinaryFiles.Size = new Size(300, 24);
			this.chkBinaryFiles.TabIndex = 0;
			this.chkBinaryFiles.Text = "Program files";
			// 
			// chkUiFiles
			// 
			this.chkUiFiles.Location = new Point(16, 52);
			this.chkUiFiles.Name = "chkUiFiles";
			this.chkUiFiles.Size = new Size(300, 24);
			this.chkUiFiles.TabIndex = 1;
			this.chkUiFiles.Text = "User interface files";
			// 
			// chkConfigFiles
			// 
			this.chkConfigFiles.Location = new Point(16, 80);
			this.chkConfigFiles.Name = "chkConfigFiles";
			this.chkConfigFiles.Size = new Size(300, 24);
			this.chkConfigFiles.TabIndex = 2;
			this.chkConfigFiles.Text = "Configuration files";
			// 
			// chkLangs
			// 
			this.chkLangs.Location = new Point(16, 108);
			this.chkLangs.Name = "chkLangs";
			this.chkLangs.Size = new Size(300, 24);
			this.chkLangs.TabIndex = 3;
			this.chkLangs.Text = "Languages";
			this.chkLangs.CheckedChanged += new EventHandler(this.chkLangs_CheckedChanged);
			// 
			// lstLangs
			// 
			this.lstLangs.CheckOnClick = true;
			this.lstLangs.IntegralHeight = false;
			this.lstLangs.Location = new Point(36, 136);
			this.lstLangs.Name = "lstLangs";
			this.lstLangs.Size = new Size(300, 290);
			this.lstLangs.TabIndex = 4;
			// 
			// CreateSoftwareUpdateParamsDlg
			// 
			this.Controls.Add(this.grpContents);
			this.Name = "CreateSoftwareUpdateParamsDlg";
			this.grpContents.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			lstLangs.Items.Clear();
			try
			{
				string langsDir = Path.Combine(m_commonData.AlbumMakerSkeletonFolder, "Lang");
				if (Directory.Exists(langsDir))
				{
					foreach (string dir in Directory.GetDirectories(langsDir))
					{
						string lang = Path.GetFileName(dir);
						lstLangs.Items.Add(lang, m_langs.Contains(lang));
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
			lstLangs.Enabled = chkLangs.Checked;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (!e.Cancel && DialogResult == DialogResult.OK)
			{
				ArrayList langs = new ArrayList();
				foreach (object item in lstLangs.CheckedItems)
					langs.Add((string)item);
				m_langs = langs;
			}
		}

		private void chkLangs_CheckedChanged(object sender, EventArgs e)
		{
			lstLangs.Enabled = chkLangs.Checked;
		}
	}
}
