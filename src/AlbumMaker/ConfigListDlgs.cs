/*
 * The lab's dialogs for skins, product configurations and customer versions, opened from the
 * Configuration menu of the main window: pick one of them (to clone it), tick several (to delete
 * them), or edit the names of a skin or configuration. Each is listed by its name in the display
 * language, as ConfigUtil gives it. The deletes themselves are done by the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// A list of configurations: one to pick, or several to tick.
	/// </summary>
	public class BaseConfigListDlg<T> : Form where T : BaseConfig
	{
		private ListView listView1;
		private Button btnOK;
		private Button btnCancel;

		private List<T> m_configs;
		private CommonConfigData m_configData;
		private bool m_multiSelect;
		private List<T> m_selectedConfigs = new List<T>();

		public BaseConfigListDlg(List<T> configs, CommonConfigData configData, bool multiSelect, string caption)
		{
			m_configs = configs ?? new List<T>();
			m_configData = configData;
			m_multiSelect = multiSelect;
			InitializeComponent(caption);
			ApplicationTexts.Global.SetDialogTexts(this);
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		private void InitializeComponent(string caption)
		{
			listView1 = new ListView();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			listView1.Name = "listView1";
			listView1.Location = new Point(8, 8);
			listView1.Size = new Size(304, 240);
			listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listView1.View = View.Details;
			listView1.HeaderStyle = ColumnHeaderStyle.None;
			listView1.Columns.Add(string.Empty, 280);
			listView1.FullRowSelect = true;
			listView1.HideSelection = false;
			listView1.MultiSelect = false;
			listView1.CheckBoxes = m_multiSelect;
			listView1.DoubleClick += (sender, e) => { if (!m_multiSelect) btnOK.PerformClick(); };

			btnOK.Name = "btnOK";
			btnOK.Text = m_multiSelect ? "Delete" : "OK";
			btnOK.Location = new Point(156, 256);
			btnOK.Size = new Size(75, 25);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(237, 256);
			btnCancel.Size = new Size(75, 25);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = GetType().Name;
			Text = caption;
			ClientSize = new Size(320, 289);
			Controls.Add(listView1);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		public List<T> Configs
		{
			get { return m_configs; }
		}

		/// <summary>
		/// The ticked configurations (or the one picked), set when the dialog closes with OK.
		/// </summary>
		public List<T> SelectedConfigs
		{
			get { return m_selectedConfigs; }
		}

		public CommonConfigData ConfigData
		{
			get { return m_configData; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			listView1.Items.Clear();
			string lang = m_configData != null ? m_configData.Lang : string.Empty;
			foreach (T config in m_configs)
				listView1.Items.Add(ConfigUtil.GetLangName(config, lang)).Tag = config;
			if (!m_multiSelect && listView1.Items.Count > 0)
				listView1.Items[0].Selected = true;
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (e.Cancel || DialogResult != DialogResult.OK)
				return;

			m_selectedConfigs = new List<T>();
			foreach (ListViewItem item in listView1.Items)
			{
				if (m_multiSelect ? item.Checked : item.Selected)
					m_selectedConfigs.Add((T)item.Tag);
			}
			if (m_selectedConfigs.Count == 0)
			{
				e.Cancel = true;
				return;
			}
			if (m_multiSelect)
			{
				e.Cancel = MessageBox.Show(this, "Delete the ticked items?", Text, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes;
			}
		}
	}

	public class SkinSelectDlg : BaseConfigListDlg<SkinConfig>
	{
		public SkinSelectDlg(List<SkinConfig> skins, CommonConfigData configData)
			: base(skins, configData, false, "Select a skin")
		{
		}

		public List<SkinConfig> Skins
		{
			get { return Configs; }
		}

		public SkinConfig SelectedSkin
		{
			get { return SelectedConfigs.Count > 0 ? SelectedConfigs[0] : null; }
		}
	}

	public class SkinDeleteDlg : BaseConfigListDlg<SkinConfig>
	{
		public SkinDeleteDlg(List<SkinConfig> skins, CommonConfigData configData)
			: base(skins, configData, true, "Delete skins")
		{
		}

		public List<SkinConfig> SelectedSkins
		{
			get { return SelectedConfigs; }
		}
	}

	public class ConfigurationSelectDlg : BaseConfigListDlg<ConfigurationConfig>
	{
		public ConfigurationSelectDlg(List<ConfigurationConfig> configs, CommonConfigData configData)
			: base(configs, configData, false, "Select a configuration")
		{
		}

		public ConfigurationConfig SelectedConfig
		{
			get { return SelectedConfigs.Count > 0 ? SelectedConfigs[0] : null; }
		}
	}

	public class CustomerVersionDeleteDlg : BaseConfigListDlg<CustomerVersionConfig>
	{
		public CustomerVersionDeleteDlg(List<CustomerVersionConfig> versions, CommonConfigData configData)
			: base(versions, configData, true, "Delete customer versions")
		{
		}

		public List<CustomerVersionConfig> SelectedVersionConfigs
		{
			get { return SelectedConfigs; }
		}
	}

	/// <summary>
	/// Edits the names of a skin or a configuration (default name and the name in each language)
	/// and opens its folder; OK saves it to its Config.dat.
	/// </summary>
	public class BaseConfigEditDlg : Form
	{
		private Label lblName;
		private TextBox txtName;
		private DataGridView gridNames;
		private Button btnFolder;
		private Button btnOK;
		private Button btnCancel;

		private BaseConfig m_config;
		private CommonConfigData m_configData;

		public BaseConfigEditDlg(CommonConfigData configData, BaseConfig config, string caption)
		{
			m_configData = configData;
			m_config = config;
			InitializeComponent(caption);
			ApplicationTexts.Global.SetDialogTexts(this);
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		private void InitializeComponent(string caption)
		{
			lblName = new Label();
			txtName = new TextBox();
			gridNames = new DataGridView();
			btnFolder = new Button();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			lblName.Name = "lblName";
			lblName.Text = "Name:";
			lblName.Location = new Point(8, 11);
			lblName.Size = new Size(80, 20);

			txtName.Name = "txtName";
			txtName.Location = new Point(92, 8);
			txtName.Size = new Size(260, 20);

			gridNames.Name = "gridNames";
			gridNames.Location = new Point(8, 36);
			gridNames.Size = new Size(344, 180);
			gridNames.AllowUserToResizeRows = false;
			gridNames.Columns.Add("colLang", "Language");
			gridNames.Columns.Add("colName", "Name");
			gridNames.Columns[0].Width = 120;
			gridNames.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			btnFolder.Name = "btnFolder";
			btnFolder.Text = "Folder...";
			btnFolder.Location = new Point(8, 224);
			btnFolder.Size = new Size(90, 25);
			btnFolder.Click += (sender, e) =>
			{
				if (!string.IsNullOrEmpty(m_config.ConfigFolder))
					Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", m_config.ConfigFolder, null, null, Win32Api.Shell.SW_SHOWNORMAL);
			};

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(196, 224);
			btnOK.Size = new Size(75, 25);
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(277, 224);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = GetType().Name;
			Text = caption;
			ClientSize = new Size(360, 257);
			Controls.AddRange(new Control[] { lblName, txtName, gridNames, btnFolder, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			txtName.Text = m_config.DefaultName;
			foreach (KeyValuePair<string, string> langName in m_config.LangNames)
				gridNames.Rows.Add(langName.Key, langName.Value);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (e.Cancel || DialogResult != DialogResult.OK)
				return;

			if (txtName.Text.Trim().Length == 0)
			{
				txtName.Focus();
				e.Cancel = true;
				return;
			}
			m_config.DefaultName = txtName.Text.Trim();
			m_config.LangNames.Clear();
			foreach (DataGridViewRow row in gridNames.Rows)
			{
				string lang = Convert.ToString(row.Cells[0].Value);
				string name = Convert.ToString(row.Cells[1].Value);
				if (!row.IsNewRow && lang.Trim().Length > 0 && name.Trim().Length > 0)
					m_config.LangNames[lang.Trim()] = name.Trim();
			}
			if (!m_config.Save())
			{
				MessageBox.Show(this, m_config.ConfigPath, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}
	}

	public class SkinConfigDlg : BaseConfigEditDlg
	{
		private bool m_allowCustomization;

		/// <summary>
		/// allowCustomization: the dongle has the Customization module.
		/// </summary>
		public SkinConfigDlg(CommonConfigData configData, SkinConfig skin, bool allowCustomization)
			: base(configData, skin, "Skin")
		{
			m_allowCustomization = allowCustomization;
		}

		public bool AllowCustomization
		{
			get { return m_allowCustomization; }
		}
	}

	public class ConfigurationConfigDlg : BaseConfigEditDlg
	{
		public ConfigurationConfigDlg(CommonConfigData configData, ConfigurationConfig config)
			: base(configData, config, "Configuration")
		{
		}
	}
}
