/*
 * Dialog that lets the user tick configurations for deletion. On load it gathers configurations,
 * either from the caller or from Config.dat files under ConfigsFolder, and lists only those whose
 * DefaultName no customer version under VersionsFolder names as its Config. When the user confirms
 * with Delete and answers Yes, the ticked configurations are collected into SelectedConfigs for
 * the caller to read after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using TelbeLia;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class ConfigurationDeleteDlg : Form
	{
		protected System.Windows.Forms.Panel pnlCaption;
		protected System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		CommonConfigData	m_configData;
		public CommonConfigData	ConfigData
		{
			get { return m_configData; }

			set { m_configData = value; }
		}

		List<ConfigurationConfig>	m_configs										= null;
		public List<ConfigurationConfig>	Configs
		{
			get { return m_configs; }

			set { m_configs = value; }
		}

		/// <summary>
		/// Stays null until the dialog closes with OK. It is never empty then, because an empty
		/// selection keeps the dialog open.
		/// </summary>
		List<ConfigurationConfig>			m_selectedConfigs						= null;
		public List<ConfigurationConfig>	SelectedConfigs
		{
			get { return m_selectedConfigs; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationDeleteDlg));
			this.pnlCaption = new System.Windows.Forms.Panel();
			this.lblCaption = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.pnlCaption.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlCaption
			// 
			this.pnlCaption.BackColor = System.Drawing.Color.White;
			this.pnlCaption.Controls.Add(this.lblCaption);
			this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCaption.Location = new System.Drawing.Point(0, 0);
			this.pnlCaption.Name = "pnlCaption";
			this.pnlCaption.Size = new System.Drawing.Size(683, 73);
			this.pnlCaption.TabIndex = 28;
			this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
			// 
			// lblCaption
			// 
			this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCaption.Location = new System.Drawing.Point(11, 10);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(661, 52);
			this.lblCaption.TabIndex = 1;
			this.lblCaption.Text = "Delete Version Configuration";
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(3, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 29;
			this.button1.Text = "Delete";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(84, 3);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 30;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.listView1);
			this.groupBox1.Location = new System.Drawing.Point(6, 80);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(669, 292);
			this.groupBox1.TabIndex = 32;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Select Version Configuration";
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(7, 17);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(654, 267);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = " Version Configuration";
			this.columnHeader1.Width = 575;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.Controls.Add(this.button1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.button2, 1, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(513, 378);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(162, 29);
			this.tableLayoutPanel1.TabIndex = 33;
			// 
			// ConfigurationDeleteDlg
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(683, 418);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pnlCaption);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationDeleteDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " Delete Version Configuration";
			this.pnlCaption.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Replaces the designer captions with localized texts, so it must run after
		/// InitializeComponent.
		/// </summary>
		protected void SetTexts()
		{
			Text				= ApplicationTexts.Global.Text(TI.ConfigurationDeleteDlg_Title);
			lblCaption.Text		= ApplicationTexts.Global.Text(TI.ConfigurationDeleteDlg_Title);
			groupBox1.Text		= ApplicationTexts.Global.Text(TI.ConfigurationDeleteDlg_GroupBox);
			listView1.Columns[0].Text							= ApplicationTexts.Global.Text(TI.ConfigurationDeleteDlg_List_ConfigColumn);

			button1.Text		= ApplicationTexts.Global.Text(TI.Common_Button_Delete);
			button2.Text		= ApplicationTexts.Global.Text(TI.Common_Button_Cancel);
		}

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// OnLoad reads ConfigData's folders and language, so ConfigData must be set before the
		/// dialog is shown. A null configs list makes OnLoad scan the configs folder itself.
		/// </summary>
		public ConfigurationDeleteDlg(List<ConfigurationConfig> configs, CommonConfigData configData)
		{
			InitializeComponent();

			m_configs	= configs;
			m_configData = configData;

			SetTexts();
            VersionManagementBaseDlg.SetRightToLeft(this);
        }

		public ConfigurationDeleteDlg(CommonConfigData configData)
		{
			InitializeComponent();

			m_configData = configData;

			SetTexts();
            VersionManagementBaseDlg.SetRightToLeft(this);
        }

		public ConfigurationDeleteDlg()
		{
			InitializeComponent();

			SetTexts();
            VersionManagementBaseDlg.SetRightToLeft(this);
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(m_configs == null) {
				m_configs	= new List<ConfigurationConfig>();
				string[] configFolders	= Directory.GetDirectories(m_configData.ConfigsFolder);
				for(int i = 0; i < configFolders.Length; i++) {
					string configDatFile	= Path.Combine(configFolders[i], "Config.dat");
					if(File.Exists(configDatFile)) {
						ConfigurationConfig	tmpConfig	= new ConfigurationConfig();
						if (tmpConfig.Load(configDatFile)) {
							m_configs.Add(tmpConfig);
						}
					}
				}
			}

			// Versions whose folder has no loadable Config.dat are skipped, so they protect no
			// configuration.
			List<CustomerVersionConfig>	versionsConfigs	= new List<CustomerVersionConfig>();
			string[] versionFolders	= Directory.GetDirectories(m_configData.VersionsFolder);
			for(int i = 0; i < versionFolders.Length; i++) {
				string configDatFile	= Path.Combine(versionFolders[i], "Config.dat");
				if(File.Exists(configDatFile)) {
					CustomerVersionConfig	tmpVersionConfig	= new CustomerVersionConfig();
					if (tmpVersionConfig.Load(configDatFile)) {
						versionsConfigs.Add(tmpVersionConfig);
					}
				}
			}

			listView1.Items.Clear();
			bool notFound	= false;
			for(int i = 0; i < m_configs.Count; i++) {
				notFound = true;
				for(int n = 0; n < versionsConfigs.Count; n++) {
					// The comparison is case-insensitive, so a version Config of "Basic" hides a
					// configuration whose DefaultName is "basic". notFound becomes false at the
					// first equal pair.
					if(!(notFound = (string.Compare(versionsConfigs[n].Config, m_configs[i].DefaultName, true, System.Globalization.CultureInfo.InvariantCulture) != 0))) {
						break;
					}
				}
				// The item's Tag holds the configuration, which OnClosing reads back.
				if(notFound) {
					ConfigUtil.ConfigCmbBoxItem newItem = new ConfigUtil.ConfigCmbBoxItem(m_configs[i], m_configData.Lang);
					listView1.Items.Add(newItem.ToString()).Tag	= newItem.Config;
				}
			}
		}

		/// <summary>
		/// This runs on every close attempt, but it builds the selection only when DialogResult is
		/// OK and no earlier handler has cancelled the close.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if(!e.Cancel) {
				if (DialogResult == DialogResult.OK) {
					m_selectedConfigs	= new List<ConfigurationConfig>();
					foreach (ListViewItem lvItem in listView1.Items) {
						if (lvItem.Checked) {
							if (lvItem.Tag != null && lvItem.Tag is ConfigurationConfig) {
								m_selectedConfigs.Add(lvItem.Tag as ConfigurationConfig);
							}
						}
					}
					// The close is cancelled when nothing is ticked. Otherwise a Yes/No prompt
					// with No as the default appears, and any answer but Yes cancels the close.
					if (!(e.Cancel = m_selectedConfigs.Count == 0)) {
						e.Cancel = !(MessageBox.Show(ApplicationTexts.Global.Text(ApplicationTexts.OS_ERROR_DeleteProductConfigurations),
							ApplicationTexts.Global.Text(TI.Common_Title_Confirmation),
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
							== DialogResult.Yes);
					}
				}
			}
		}

		private void pnlCaption_Paint(object sender, PaintEventArgs e)
		{
			if (sender is Panel) {
				Panel pnlCaption = sender as Panel;
				// Draws a dark line above a light one along the bottom edge. With 1-pixel pens on
				// the 73-pixel caption, they fall at y 71 and y 72.
				e.Graphics.DrawLine(SystemPens.ControlDark, 0,
					pnlCaption.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width,
					pnlCaption.ClientRectangle.Width,
					pnlCaption.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);
				e.Graphics.DrawLine(SystemPens.ControlLight, 0,
					pnlCaption.ClientRectangle.Height - SystemPens.ControlLight.Width,
					pnlCaption.ClientRectangle.Width,
					pnlCaption.ClientRectangle.Height - SystemPens.ControlLight.Width);
			}
		}

		/// <summary>
		/// Setting DialogResult closes the modal dialog, which leads into OnClosing's confirmation.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
