/*
 * Shows the frames of the configured frame folder, one item per frame with its sample image, name
 * and size, the way the effects list shows the effect samples. Opened from the Frames button of the
 * system configuration; Close ends it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class FramesDlg : Form
	{
		private ListView listView;
		private Button btnClose;

		private CommonData m_commonData = null;
		private TemplateSingleDataListViewBuilder m_builder = null;

		public FramesDlg(CommonData commonData)
		{
			m_commonData = commonData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
			Initialize();
		}

		public FramesDlg(bool forTexts)
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "FramesDlg", "Frames", 696, 462);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.listView = Place(new ListView(), this, "listView", "", 0, 0, 696, 425);
			this.listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.btnClose = Place(new Button(), this, "btnClose", "Close", 609, 432, 80, 23);
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.OK;
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Reads the frame definitions of the frame folder and fills the list.
		/// </summary>
		public void Initialize()
		{
			listView.Clear();

			ArrayList frames;
			using (TemplateSingleDataReader reader = new TemplateSingleDataReader())
			{
				frames = reader.ReadAllTemplates(m_commonData.ConfigData.FrameFolder, TemplateSingleTypes.Frame);
			}

			ThumbnailListViewBuilder.Unit = m_commonData.ConfigData.Unit;
			m_builder = new TemplateSingleDataListViewBuilder(TemplateSingleTypes.Frame);
			m_builder.ListView = listView;
			m_builder.AddItems(frames);
		}
	}
}
