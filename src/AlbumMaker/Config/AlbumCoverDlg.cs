/*
 * Edits one external (non printable) cover of an album type: material, texture, color and a
 * picture. The picture may be any .jpg or .jpeg file; its full path is kept until the wizard copies
 * it into the album type folder on Finish, after which the name is relative to that folder. OK
 * writes the fields into the cover data the caller passed; Cancel leaves it untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class AlbumCoverDlg : Form
	{
		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox materialCtl;
		private TextBox textureCtl;
		private TextBox colorCtl;
		private PictureBox pictureCtl;
		private Button btnPicture;
		private Button btnOK;

		private AlbumCoverData m_coverData = null;
		private string m_albumName = string.Empty;
		private CommonData m_commonData = null;
		private string m_pictureFileName = string.Empty;

		public AlbumCoverDlg(ref AlbumCoverData coverData, string albumName, CommonData commonData)
		{
			m_coverData = coverData;
			m_albumName = albumName;
			m_commonData = commonData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);

			materialCtl.Text = m_coverData.Material;
			textureCtl.Text = m_coverData.Texture;
			colorCtl.Text = m_coverData.Color;
			ShowPicture(m_coverData.PictureFileName);
		}

		public AlbumCoverDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "AlbumCoverDlg", "Cover", 392, 176);
			this.label1 = Place(new Label(), this, "label1", "Material:", 8, 12, 70, 16);
			this.materialCtl = Place(new TextBox(), this, "materialCtl", "", 80, 8, 150, 20);
			this.label2 = Place(new Label(), this, "label2", "Texture:", 8, 38, 70, 16);
			this.textureCtl = Place(new TextBox(), this, "textureCtl", "", 80, 34, 150, 20);
			this.label3 = Place(new Label(), this, "label3", "Color:", 8, 64, 70, 16);
			this.colorCtl = Place(new TextBox(), this, "colorCtl", "", 80, 60, 150, 20);
			this.pictureCtl = Place(new PictureBox(), this, "pictureCtl", "", 240, 8, 144, 108);
			this.pictureCtl.BorderStyle = BorderStyle.FixedSingle;
			this.pictureCtl.SizeMode = PictureBoxSizeMode.Zoom;
			this.btnPicture = Place(new Button(), this, "btnPicture", "Picture...", 240, 120, 144, 23);
			this.btnPicture.Click += new EventHandler(this.btnPicture_Click);
			this.btnOK = OkCancel(this, 8, 146);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.ResumeLayout(false);
		}
		#endregion

		private void ShowPicture(string fileName)
		{
			m_pictureFileName = fileName;
			if (pictureCtl.Image != null)
			{
				pictureCtl.Image.Dispose();
				pictureCtl.Image = null;
			}
			if (string.IsNullOrEmpty(fileName))
				return;

			string path = Path.IsPathRooted(fileName) ? fileName :
				Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder, m_albumName), fileName);
			try
			{
				// Read through a copy, so the file stays free for the wizard to copy on Finish.
				using (Image image = Image.FromFile(path))
					pictureCtl.Image = new Bitmap(image);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
		}

		private void btnPicture_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.RestoreDirectory = true;
			openFileDialog.Multiselect = false;
			openFileDialog.Filter = "*.jpg;*.jpeg|*.jpg;*.jpeg";
			openFileDialog.FileOk += delegate(object sndr, CancelEventArgs cancelEventArgs)
			{
				string extension = Path.GetExtension(openFileDialog.FileName);
				if (cancelEventArgs.Cancel = (string.Compare(extension, ".jpg", true, CultureInfo.InvariantCulture) != 0 &&
					string.Compare(extension, ".jpeg", true, CultureInfo.InvariantCulture) != 0))
				{
					CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(TextConstants.InvalidFileExtension),
						ApplicationTexts.Global.Text(TextConstants.ErrorCaption));
				}
			};
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				ShowPicture(openFileDialog.FileName);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			m_coverData.Material = materialCtl.Text.Trim();
			m_coverData.Texture = textureCtl.Text.Trim();
			m_coverData.Color = colorCtl.Text.Trim();
			m_coverData.PictureFileName = m_pictureFileName;
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && pictureCtl != null && pictureCtl.Image != null)
				pictureCtl.Image.Dispose();
			base.Dispose(disposing);
		}
	}
}
