/*
 * Creates a new album: the user picks an album type (the physical album), names the album and
 * chooses the number of middle pages. OK creates the order folder and its pages from the album
 * type's template set - cover, inside covers, first page, middle pages, last page, as the album
 * type's structure asks - and saves it. AlbumData then holds the new album, which the main window
 * opens; the common data is left as it was (no album open).
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;

namespace AlbumMaker
{
	public class NewAlbumDlg : Form
	{
		private Label lblAlbumTypes;
		private ListBox listAlbumTypes;
		private Label lblDescription;
		private TextBox txtDescription;
		private Label lblPages;
		private NumericUpDown numPages;
		private Label lblAlbumTypeInfo;
		private Button btnOK;
		private Button btnCancel;

		private CommonData m_commonData = null;
		private AlbumMakerIO m_albumIo = null;
		private AlbumCommonData m_albumData = null;

		public NewAlbumDlg(CommonData commonData, AlbumMakerIO albumIo)
		{
			m_commonData = commonData;
			m_albumIo = albumIo;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			GeneralUtils.SetRightToLeft(this);
		}

		public NewAlbumDlg(bool forTexts)
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			lblAlbumTypes = new Label();
			listAlbumTypes = new ListBox();
			lblDescription = new Label();
			txtDescription = new TextBox();
			lblPages = new Label();
			numPages = new NumericUpDown();
			lblAlbumTypeInfo = new Label();
			btnOK = new Button();
			btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)numPages).BeginInit();
			SuspendLayout();

			lblAlbumTypes.Name = "lblAlbumTypes";
			lblAlbumTypes.Text = "Album type:";
			lblAlbumTypes.Location = new Point(8, 8);
			lblAlbumTypes.Size = new Size(300, 18);

			listAlbumTypes.Name = "listAlbumTypes";
			listAlbumTypes.Location = new Point(8, 28);
			listAlbumTypes.Size = new Size(300, 220);
			listAlbumTypes.IntegralHeight = false;
			listAlbumTypes.SelectedIndexChanged += new EventHandler(listAlbumTypes_SelectedIndexChanged);
			listAlbumTypes.DoubleClick += (sender, e) => btnOK.PerformClick();

			lblAlbumTypeInfo.Name = "lblAlbumTypeInfo";
			lblAlbumTypeInfo.Location = new Point(316, 28);
			lblAlbumTypeInfo.Size = new Size(220, 220);

			lblDescription.Name = "lblDescription";
			lblDescription.Text = "Album name:";
			lblDescription.Location = new Point(8, 259);
			lblDescription.Size = new Size(100, 18);

			txtDescription.Name = "txtDescription";
			txtDescription.Location = new Point(112, 256);
			txtDescription.Size = new Size(196, 20);

			lblPages.Name = "lblPages";
			lblPages.Text = "Pages:";
			lblPages.Location = new Point(8, 287);
			lblPages.Size = new Size(100, 18);

			numPages.Name = "numPages";
			numPages.Location = new Point(112, 284);
			numPages.Size = new Size(80, 20);

			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Location = new Point(380, 316);
			btnOK.Size = new Size(75, 25);
			btnOK.Click += new EventHandler(btnOK_Click);

			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.Location = new Point(461, 316);
			btnCancel.Size = new Size(75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;

			Name = "NewAlbumDlg";
			Text = "New album";
			ClientSize = new Size(544, 349);
			Controls.AddRange(new Control[] { lblAlbumTypes, listAlbumTypes, lblAlbumTypeInfo, lblDescription, txtDescription, lblPages, numPages, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)numPages).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// The created album, set when the dialog closes with OK.
		/// </summary>
		public AlbumCommonData AlbumData
		{
			get { return m_albumData; }
		}

		/// <summary>
		/// The pck file of a template folder (the folder and the file carry the template's name).
		/// </summary>
		public static string GetTemplateFilePath(string templateFolder)
		{
			string folder = templateFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			return Path.Combine(folder, Path.GetFileNameWithoutExtension(folder) + CommonData.PCK_EXT);
		}

		private class AlbumTypeItem
		{
			public AlbumTypeData AlbumType;
			public override string ToString() { return AlbumType.Name; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (m_commonData == null)
				return;

			foreach (TemplateFileAlbumType albumType in m_commonData.PhysAlbums)
			{
				if (GeneralUtils.ValidatePhysicalAlbum(albumType.AlbumTypeData, m_commonData))
					listAlbumTypes.Items.Add(new AlbumTypeItem { AlbumType = albumType.AlbumTypeData });
			}
			if (listAlbumTypes.Items.Count > 0)
				listAlbumTypes.SelectedIndex = 0;
			btnOK.Enabled = listAlbumTypes.Items.Count > 0;
		}

		private AlbumTypeData SelectedAlbumType
		{
			get { return listAlbumTypes.SelectedItem is AlbumTypeItem ? ((AlbumTypeItem)listAlbumTypes.SelectedItem).AlbumType : null; }
		}

		private void listAlbumTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			AlbumTypeData albumType = SelectedAlbumType;
			if (albumType == null)
				return;
			int min = Math.Max(1, albumType.MinPageCount);
			int max = Math.Max(min, albumType.MaxPageCount);
			numPages.Minimum = min;
			numPages.Maximum = max;
			numPages.Value = min;
			lblAlbumTypeInfo.Text = albumType.Description;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			AlbumTypeData albumType = SelectedAlbumType;
			if (albumType == null)
				return;

			Cursor = Cursors.WaitCursor;
			string error = string.Empty;
			AlbumCommonData albumData = CreateAlbum(albumType, txtDescription.Text.Trim(), (int)numPages.Value, ref error);
			Cursor = Cursors.Default;
			if (albumData == null)
			{
				CultureSupport.ShowMessageBox(error, ApplicationTexts.Global.Text(2));
				return;
			}
			m_albumData = albumData;
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The first template of the template set for the page type, as a pck path; empty if none.
		/// </summary>
		private string FindTemplate(TemplateSetData templateSet, AlbumTypeData albumType, AlbumPageType pageType)
		{
			ArrayList folders = new ArrayList();
			if (pageType == AlbumPageType.SpreadCover)
				GeneralUtils.FindMatchingSpreadCovers(templateSet, m_commonData.ConfigData.TemplateSetFolder, -1, folders, true, albumType);
			else
				GeneralUtils.FindMatchingTemplates(templateSet, m_commonData.ConfigData.TemplateSetFolder, -1, pageType, folders, true, true);
			return folders.Count > 0 ? GetTemplateFilePath((string)folders[0]) : string.Empty;
		}

		/// <summary>
		/// Creates the order on disk with its pages and saves it. On failure the order folder is
		/// removed and null returned, with the reason in error.
		/// </summary>
		private AlbumCommonData CreateAlbum(AlbumTypeData albumType, string description, int pages, ref string error)
		{
			FileTemplateSet fileTemplateSet = new FileTemplateSet();
			if (!fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, albumType.TemplateSetName))
			{
				error = ApplicationTexts.Global.Text(10162) + ": " + albumType.TemplateSetName;
				return null;
			}

			AlbumCommonData previousAlbum = m_commonData.AlbumData;
			AlbumCommonData albumData = new AlbumCommonData();
			albumData.AlbumTypeData = albumType;
			albumData.TemplateSetData = fileTemplateSet.TemplateSet;
			albumData.PagesData = new ArrayList();
			albumData.AlbumOrderData = new AlbumOrderData();
			albumData.AlbumOrderData.FileVersion = 552;
			albumData.AlbumOrderData.OrderData.Number = m_albumIo.GetNewOrderNumber();
			albumData.AlbumOrderData.OrderData.CreatedTime = DateTime.Now;
			albumData.AlbumOrderData.OrderData.Description = description;
			albumData.AlbumOrderData.OrderData.CustomerId = 0;
			albumData.AlbumOrderData.OrderData.CustomerNumber = m_commonData.IsLabUser ? string.Empty : m_commonData.CustomerData.Number;
			albumData.AlbumOrderData.CoverName = albumType.Name;
			albumData.AlbumOrderData.PhysicalAlbumName = albumType.Name;
			albumData.AlbumOrderData.TemplateSetName = fileTemplateSet.TemplateSet.Name;
			albumData.AlbumOrderData.PhotoLabName = m_commonData.PhotoLab.Company;
			albumData.AlbumOrderData.SampleAlbum = false;

			// The album's pages are built through the album reader and writer, which works on
			// the common data's album.
			m_commonData.AlbumData = albumData;
			bool created = false;
			try
			{
				if (!m_albumIo.NewOrder(albumData))
				{
					error = ApplicationTexts.Global.Text(10004);
				}
				else
				{
					created = true;
					Directory.CreateDirectory(FileAlbumOrder.GetAlbumThumbsFolder(m_commonData.LocalConfig.BaseFolder, albumData.AlbumOrderData.OrderData.Number));
					foreach (AlbumPageType pageType in GeneralUtils.BuildAlbumStructure(albumType))
					{
						int count = 1;
						if (pageType == AlbumPageType.Middle)
							count = albumType.BindingMethod == BindingMethodTypes.Spread ? Math.Max(1, pages / 2) : pages;
						string template = FindTemplate(fileTemplateSet.TemplateSet, albumType, pageType);
						for (int i = 0; created && i < count; i++)
							created = m_albumIo.AddPage(template, albumData.PagesData.Count - 1, false, pageType);
						if (!created)
						{
							error = ApplicationTexts.Global.Text(10004);
							break;
						}
					}
					if (created && !(created = m_albumIo.SaveAlbum(true)))
						error = ApplicationTexts.Global.Text(10004);
				}
			}
			catch (Exception ex)
			{
				created = false;
				error = ApplicationTexts.Global.Text(10004) + "\n\n" + ex.Message;
			}
			finally
			{
				albumData.ClosePages();
				m_commonData.AlbumData = previousAlbum;
			}

			if (!created)
			{
				try
				{
					string orderFolder = Path.Combine(m_commonData.LocalConfig.BaseFolder, albumData.AlbumOrderData.OrderData.Number);
					if (Directory.Exists(orderFolder))
						Directory.Delete(orderFolder, true);
				}
				catch (Exception)
				{
				}
				return null;
			}
			return albumData;
		}
	}
}
