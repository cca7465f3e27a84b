/*
 * Picks a .jpg or .jpeg picture for a cover, shown in a preview before OK; ImageFileName holds
 * the chosen file after OK. The selection type says what the picture is for.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using TelbeLia.Utilities;

using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public enum ImageSelectionType
	{
		BackgroundImage = 0
	}

	public class CoverBackgroundImageDialog : Form
	{
		private PictureBox pictureCtl;
		private Button btnBrowse;
		private Button btnOK;

		private ImageSelectionType m_selectionType = ImageSelectionType.BackgroundImage;
		private string m_imageFileName = string.Empty;

		public CoverBackgroundImageDialog(ImageSelectionType selectionType)
		{
			m_selectionType = selectionType;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
		}

		public ImageSelectionType SelectionType
		{
			get { return m_selectionType; }
		}

		public string ImageFileName
		{
			get { return m_imageFileName; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "CoverBackgroundImageDialog", "Cover Background", 328, 276);
			this.pictureCtl = Place(new PictureBox(), this, "pictureCtl", "", 8, 8, 312, 230);
			this.pictureCtl.BorderStyle = BorderStyle.FixedSingle;
			this.pictureCtl.SizeMode = PictureBoxSizeMode.Zoom;
			this.btnBrowse = Place(new Button(), this, "btnBrowse", "Browse...", 8, 246, 75, 25);
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			this.btnOK = OkCancel(this, 164, 246);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "(*.JPG,*.JPEG)|*.JPG;*.JPEG";
			openFileDialog.Multiselect = false;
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
			if (openFileDialog.ShowDialog(this) != DialogResult.OK)
				return;

			try
			{
				using (Image image = Image.FromFile(openFileDialog.FileName))
				{
					if (pictureCtl.Image != null)
						pictureCtl.Image.Dispose();
					pictureCtl.Image = new Bitmap(image);
				}
				m_imageFileName = openFileDialog.FileName;
			}
			catch (Exception ex)
			{
				CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(TextConstants.ErrorCaption));
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (m_imageFileName == string.Empty)
			{
				btnBrowse.Focus();
				return;
			}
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
