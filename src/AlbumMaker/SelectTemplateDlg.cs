/*
 * Picks the layout (template) of a page being added: the template set's templates of the page
 * type, shown by their sample pictures and filtered by their number of pictures. OK gives the
 * template's pck file and its number of pictures; when asked, whether the template's own
 * background is kept. Templates edited or deleted here are listed for the caller's toolbox;
 * this dialog changes none, so those lists stay empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CrossPlatform;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class SelectTemplateDlg : Form
	{
		private Label lblPictures;
		private ComboBox cmbPictures;
		private ListView listTemplates;
		private ImageList imageList;
		private CheckBox chkUseTemplateBackground;
		private Button btnOK;
		private Button btnCancel;

		private CommonData m_commonData = null;
		private TemplateSetData m_templateSet = null;
		private AlbumPageType m_pageType = AlbumPageType.Middle;
		private bool m_allowEdit = false;
		private int m_picsPerPage = -1;

		private string m_selectedTemplateFile = string.Empty;
		private int m_selectedPicsPerPage = -1;
		private ArrayList m_updatedTemplates = new ArrayList();
		private ArrayList m_deletedTemplates = new ArrayList();
		private Dictionary<string, int> m_picturesCount = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

		public SelectTemplateDlg(CommonData commonData, TemplateSetData tsData, int picsPerPage, AlbumPageType pageType,
			bool allowEdit, bool shouldAskBg)
		{
			m_commonData = commonData;
			m_templateSet = tsData;
			m_picsPerPage = picsPerPage;
			m_pageType = pageType;
			m_allowEdit = allowEdit;
			InitializeComponent();
			chkUseTemplateBackground.Visible = shouldAskBg;
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		public SelectTemplateDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblPictures = new Label();
			cmbPictures = new ComboBox();
			listTemplates = new ListView();
			imageList = new ImageList();
			chkUseTemplateBackground = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			lblPictures.Name = "lblPictures";
			lblPictures.Text = "Pictures on the page:";
			lblPictures.Location = new Point(8, 11);
			lblPictures.Size = new Size(140, 18);

			cmbPictures.Name = "cmbPictures";
			cmbPictures.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbPictures.Location = new Point(152, 8);
			cmbPictures.Size = new Size(120, 21);
			cmbPictures.SelectedIndexChanged += (sender, e) => FillTemplates();

			imageList.ColorDepth = ColorDepth.Depth24Bit;
			imageList.ImageSize = new Size(120, 90);

			listTemplates.Name = "listTemplates";
			listTemplates.Location = new Point(8, 36);
			listTemplates.Size = new Size(544, 300);
			listTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listTemplates.LargeImageList = imageList;
			listTemplates.MultiSelect = false;
			listTemplates.HideSelection = false;
			listTemplates.DoubleClick += (sender, e) => btnOK.PerformClick();

			chkUseTemplateBackground.Name = "chkUseTemplateBackground";
			chkUseTemplateBackground.Text = "Use the template's background";
			chkUseTemplateBackground.Location = new Point(8, 346);
			chkUseTemplateBackground.Size = new Size(290, 20);
			chkUseTemplateBackground.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(396, 344);
			btnOK.Size = new Size(75, 25);
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += new EventHandler(btnOK_Click);

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(477, 344);
			btnCancel.Size = new Size(75, 25);
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "SelectTemplateDlg";
			Text = "Page layout";
			ClientSize = new Size(560, 377);
			Controls.AddRange(new Control[] { lblPictures, cmbPictures, listTemplates, chkUseTemplateBackground, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
		}

		public bool UseTemplateBackground
		{
			get { return chkUseTemplateBackground.Checked; }
			set { chkUseTemplateBackground.Checked = value; }
		}

		/// <summary>
		/// The pck file of the template chosen with OK.
		/// </summary>
		public string SelectedTemplateFile
		{
			get { return m_selectedTemplateFile; }
		}

		public int SelectedPicsPerPage
		{
			get { return m_selectedPicsPerPage; }
		}

		public ArrayList UpdatedTemplates
		{
			get { return m_updatedTemplates; }
		}

		public ArrayList DeletedTemplates
		{
			get { return m_deletedTemplates; }
		}

		public bool AllowEdit
		{
			get { return m_allowEdit; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_commonData == null || m_templateSet == null)
				return;

			// number of pictures of each template of the page type
			SortedList<int, int> counts = new SortedList<int, int>();
			foreach (TemplateSetData.Page page in m_templateSet.Pages)
			{
				if (page.PageType != m_pageType)
					continue;
				int count = (int)(page.PortraitCount + page.LandscapeCount);
				m_picturesCount[page.Name] = count;
				counts[count] = count;
			}
			cmbPictures.Items.Add(ApplicationTexts.Global.Text(12000));
			foreach (int count in counts.Keys)
				cmbPictures.Items.Add(count);
			int index = cmbPictures.Items.IndexOf(m_picsPerPage);
			cmbPictures.SelectedIndex = index < 0 ? 0 : index;
		}

		private void FillTemplates()
		{
			int picsPerPage = cmbPictures.SelectedItem is int ? (int)cmbPictures.SelectedItem : -1;
			ArrayList folders = new ArrayList();
			GeneralUtils.FindMatchingTemplates(m_templateSet, m_commonData.ConfigData.TemplateSetFolder, picsPerPage, m_pageType, folders, false, true);

			listTemplates.BeginUpdate();
			listTemplates.Items.Clear();
			foreach (Image image in imageList.Images)
				image.Dispose();
			imageList.Images.Clear();
			foreach (string folder in folders)
			{
				string samplePath = Path.Combine(folder, GeneralUtils.SAMPLE_FILE_NAME);
				if (!File.Exists(samplePath))
					samplePath = Path.Combine(OsUtils.ApplicationStartup, "TemplateDefaultSample.jpg");
				Image sample = LoadImage(samplePath);
				if (sample != null)
					imageList.Images.Add(sample);
				ListViewItem item = new ListViewItem(Path.GetFileName(folder), sample != null ? imageList.Images.Count - 1 : -1);
				item.Tag = folder;
				listTemplates.Items.Add(item);
			}
			if (listTemplates.Items.Count > 0)
				listTemplates.Items[0].Selected = true;
			listTemplates.EndUpdate();
		}

		private static Image LoadImage(string path)
		{
			try
			{
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (Image image = Image.FromStream(stream))
				{
					return new Bitmap(image);
				}
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (listTemplates.SelectedItems.Count == 0)
				return;
			string folder = (string)listTemplates.SelectedItems[0].Tag;
			m_selectedTemplateFile = NewAlbumDlg.GetTemplateFilePath(folder);
			int count;
			m_selectedPicsPerPage = m_picturesCount.TryGetValue(Path.GetFileName(folder), out count) ? count : -1;
			DialogResult = DialogResult.OK;
		}
	}
}
