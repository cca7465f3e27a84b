/*
 * Asks for the name and size of a new output set, opened from the Add button of OutputSetDlg.
 * The size is typed in the configured unit and kept in centimetres, the longer side as width, as
 * the wizard stores the output sets it adds itself. The name may not repeat the display name of an
 * existing output set. OK fills Outputset; storing it is left to the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class AddOutputSetDlg : Form
	{
		private Label label1;
		private Label label2;
		private Label label3;
		private TextBox nameCtl;
		private TextBox widthCtl;
		private TextBox heightCtl;
		private Button btnOK;

		private CommonData m_commonData = null;
		private OutputSetData m_outputset = new OutputSetData();

		public AddOutputSetDlg(CommonData commonData)
		{
			m_commonData = commonData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
		}

		public AddOutputSetDlg(bool forTexts)
		{
			InitializeComponent();
		}

		public OutputSetData Outputset
		{
			get { return m_outputset; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "AddOutputSetDlg", "New Output Set", 272, 118);
			this.label1 = Place(new Label(), this, "label1", "Name:", 8, 12, 70, 16);
			this.nameCtl = Place(new TextBox(), this, "nameCtl", "", 80, 8, 184, 20);
			this.label2 = Place(new Label(), this, "label2", "Width:", 8, 38, 70, 16);
			this.widthCtl = Place(new TextBox(), this, "widthCtl", "", 80, 34, 60, 20);
			this.label3 = Place(new Label(), this, "label3", "Height:", 148, 38, 54, 16);
			this.heightCtl = Place(new TextBox(), this, "heightCtl", "", 204, 34, 60, 20);
			this.btnOK = OkCancel(this, 110, 86);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, EventArgs e)
		{
			bool metric = m_commonData.ConfigData.Unit == UnitTypes.Cm;
			double width, height;
			if (!ReadLength(widthCtl, metric, out width) || !ReadLength(heightCtl, metric, out height))
				return;

			nameCtl.BackColor = SystemColors.Window;
			string name = nameCtl.Text.Trim();
			bool nameUsed = name == "";
			foreach (OutputSetData outputSet in m_commonData.OutputSets)
			{
				if (string.Compare(outputSet.CmDisplay, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
					string.Compare(outputSet.InchDisplay, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					nameUsed = true;
			}
			if (nameUsed)
			{
				nameCtl.BackColor = Color.Red;
				nameCtl.Focus();
				return;
			}
			if (width == 0)
			{
				widthCtl.BackColor = Color.Red;
				widthCtl.Focus();
				return;
			}
			if (height == 0)
			{
				heightCtl.BackColor = Color.Red;
				heightCtl.Focus();
				return;
			}

			m_outputset.CmDisplay = name;
			m_outputset.InchDisplay = name;
			m_outputset.Width = Math.Max(width, height);
			m_outputset.Height = Math.Min(width, height);
			DialogResult = DialogResult.OK;
		}
	}
}
