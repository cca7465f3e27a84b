/*
 * The lab's affiliate (customer version) management: the customer versions in a list, with the
 * actions the main window offers on them in its Configuration menu - add, delete, customize,
 * create a setup or a software update, publish a full update, new content or a price update.
 * The actions are the main window's own, handed in as delegates; the dialog runs them on the
 * selected version and keeps the list up to date.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class AffiliateManagementDlg : Form
	{
		#region Delegates

		public delegate CustomerVersionConfig AddNewCustomerVersionDelegate(List<CustomerVersionConfig> versions);
		public delegate bool DeleteCustomerVersionDelegate(CustomerVersionConfig version);
		public delegate bool CustomizeCustomerVersionDelegate(CustomerVersionConfig version);
		public delegate bool CreateCustomerVersionSetupDelegate(CustomerVersionConfig version, bool checkFolderSharing, bool saveHistory);
		public delegate bool CreateCustomerVersionSoftwareUpdateDelegate(CustomerVersionConfig version, bool checkFolderSharing, bool saveHistory);
		public delegate bool PublishCustomerVersionFullUpdateDelegate(CustomerVersionConfig version, bool checkFolderSharing, bool saveHistory);
		public delegate bool PublishCustomerVersionNewContentDelegate(CustomerVersionConfig version, bool checkFolderSharing, bool saveHistory);
		public delegate void PublishPriceUpdateDelegate(CustomerVersionConfig version);

		#endregion

		#region Data the caller hands in

		public string DisplayLang = string.Empty;
		public List<CustomerData> Customes = null;
		public Dictionary<long, string> Groups = null;
		public List<SkinConfig> Skins = null;
		public List<ConfigurationConfig> Configs = null;
		public List<CustomerVersionConfig> Versions = null;
		public OdbcConnection Connection = null;
		public CommonConfigData ConfigData = null;
		public bool SaveHistory = false;
		public bool CheckFolderSharing = false;

		public AddNewCustomerVersionDelegate AddNewCustomerVersion = null;
		public DeleteCustomerVersionDelegate DeleteCustomerVersion = null;
		public CustomizeCustomerVersionDelegate CustomerVersionConfig = null;
		public CreateCustomerVersionSetupDelegate CreateCustomerVersionSetup = null;
		public CreateCustomerVersionSoftwareUpdateDelegate CreateCustomerVersionSoftwareUpdate = null;
		public PublishCustomerVersionFullUpdateDelegate PublishCustomerVersionFullUpdate = null;
		public PublishCustomerVersionNewContentDelegate PublishCustomerVersionNewContent = null;
		public PublishPriceUpdateDelegate PublishPriceUpdate = null;

		#endregion

		private ListBox listVersions;
		private FlowLayoutPanel pnlButtons;
		private Button btnClose;

		public AffiliateManagementDlg()
		{
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		private void InitializeComponent()
		{
			listVersions = new ListBox();
			pnlButtons = new FlowLayoutPanel();
			btnClose = new Button();
			SuspendLayout();

			listVersions.Name = "listVersions";
			listVersions.Location = new Point(8, 8);
			listVersions.Size = new Size(260, 300);
			listVersions.IntegralHeight = false;
			listVersions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			pnlButtons.Name = "pnlButtons";
			pnlButtons.FlowDirection = FlowDirection.TopDown;
			pnlButtons.Location = new Point(276, 8);
			pnlButtons.Size = new Size(176, 300);
			pnlButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			AddButton("btnNew", "Add new version", (version) =>
			{
				if (AddNewCustomerVersion != null && AddNewCustomerVersion(Versions) != null)
					ReadVersions();
			}, false);
			AddButton("btnDelete", "Delete version", (version) =>
			{
				if (DeleteCustomerVersion != null && MessageBox.Show(this, ListName(version), Text, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes && DeleteCustomerVersion(version))
					ReadVersions();
			}, true);
			AddButton("btnCustomize", "Customize...", (version) =>
			{
				if (CustomerVersionConfig != null && CustomerVersionConfig(version))
					ReadVersions();
			}, true);
			AddButton("btnCreateSetup", "Create setup", (version) =>
			{
				if (CreateCustomerVersionSetup != null) CreateCustomerVersionSetup(version, CheckFolderSharing, SaveHistory);
			}, true);
			AddButton("btnCreateSoftwareUpdate", "Create software update", (version) =>
			{
				if (CreateCustomerVersionSoftwareUpdate != null) CreateCustomerVersionSoftwareUpdate(version, CheckFolderSharing, SaveHistory);
			}, true);
			AddButton("btnPublishFullUpdate", "Publish full update", (version) =>
			{
				if (PublishCustomerVersionFullUpdate != null) PublishCustomerVersionFullUpdate(version, CheckFolderSharing, SaveHistory);
			}, true);
			AddButton("btnPublishNewContent", "Publish new content", (version) =>
			{
				if (PublishCustomerVersionNewContent != null) PublishCustomerVersionNewContent(version, CheckFolderSharing, SaveHistory);
			}, true);
			AddButton("btnPublishPriceUpdate", "Publish price update", (version) =>
			{
				if (PublishPriceUpdate != null) PublishPriceUpdate(version);
			}, true);

			btnClose.Name = "btnClose";
			btnClose.Text = "Close";
			btnClose.Location = new Point(377, 316);
			btnClose.Size = new Size(75, 25);
			btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnClose.DialogResult = DialogResult.OK;

			Name = "AffiliateManagementDlg";
			Text = "Affiliates management";
			ClientSize = new Size(460, 349);
			Controls.AddRange(new Control[] { listVersions, pnlButtons, btnClose });
			AcceptButton = btnClose;
			CancelButton = btnClose;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		/// <summary>
		/// Adds an action button; one that needs a version runs on the selected one only.
		/// </summary>
		private void AddButton(string name, string text, Action<CustomerVersionConfig> action, bool needsVersion)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.Size = new Size(168, 25);
			button.Click += (sender, e) =>
			{
				CustomerVersionConfig version = listVersions.SelectedItem is VersionItem ? ((VersionItem)listVersions.SelectedItem).Version : null;
				if (needsVersion && version == null)
					return;
				Cursor = Cursors.WaitCursor;
				try
				{
					action(version);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			};
			pnlButtons.Controls.Add(button);
		}

		private string ListName(CustomerVersionConfig version)
		{
			return ConfigUtil.GetLangName(version, DisplayLang);
		}

		private class VersionItem
		{
			public CustomerVersionConfig Version;
			public string Name;
			public override string ToString() { return Name; }
		}

		/// <summary>
		/// Lists the versions found in the versions folder (the list handed in is refreshed too).
		/// </summary>
		private void ReadVersions()
		{
			if (Versions == null)
				Versions = new List<CustomerVersionConfig>();
			if (ConfigData != null && System.IO.Directory.Exists(ConfigData.VersionsFolder))
			{
				Versions.Clear();
				foreach (string folder in System.IO.Directory.GetDirectories(ConfigData.VersionsFolder))
				{
					string path = System.IO.Path.Combine(folder, "Config.dat");
					CustomerVersionConfig version = new CustomerVersionConfig();
					if (System.IO.File.Exists(path) && version.Load(path))
						Versions.Add(version);
				}
			}
			listVersions.Items.Clear();
			foreach (CustomerVersionConfig version in Versions)
				listVersions.Items.Add(new VersionItem { Version = version, Name = ListName(version) });
			if (listVersions.Items.Count > 0)
				listVersions.SelectedIndex = 0;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ReadVersions();
		}
	}
}
