/*
 * Lists the dynamic texts of a segment (school or sports): its names (school, class, person) and
 * its custom data, read from the lab database. General custom data is always offered, class data
 * and person data only where the caller allows them. Each entry reads "caption (%keyword param)";
 * after OK the chosen entry is in m_dynText, and the caller inserts the part in parentheses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class SegmentDynTextDlg : Form
	{
		/// <summary>The chosen entry, "caption (%keyword param)".</summary>
		public string m_dynText = string.Empty;

		private ListBox lstDynTexts;
		private Button btnOk;
		private Button btnCancel;

		public SegmentDynTextDlg(DBDatabase database, string segmentName, bool allowClassContent, bool allowPersonContent)
		{
			InitializeComponent();
			if (ApplicationTexts.Global != null)
			{
				ApplicationTexts.Global.SetDialogTexts(this);
				if (ApplicationTexts.Global.RightToLeft)
				{
					RightToLeft = RightToLeft.Yes;
					RightToLeftLayout = true;
				}
			}
			FillList(database, segmentName, allowClassContent, allowPersonContent);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstDynTexts = new ListBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lstDynTexts
			// 
			this.lstDynTexts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstDynTexts.IntegralHeight = false;
			this.lstDynTexts.Location = new Point(8, 8);
			this.lstDynTexts.Name = "lstDynTexts";
			this.lstDynTexts.Size = new Size(304, 232);
			this.lstDynTexts.TabIndex = 0;
			this.lstDynTexts.SelectedIndexChanged += new EventHandler(this.lstDynTexts_SelectedIndexChanged);
			this.lstDynTexts.DoubleClick += new EventHandler(this.btnOk_Click);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new Point(156, 248);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(237, 248);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SegmentDynTextDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(320, 279);
			this.Controls.Add(this.lstDynTexts);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SegmentDynTextDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Segment dynamic text";
			this.ResumeLayout(false);
		}
		#endregion

		private static string Entry(string caption, string keyword, string param)
		{
			string code = "%" + keyword;
			if (!string.IsNullOrEmpty(param))
				code += DynamicTextSampleBuilder.DT_SEP + param;
			return caption + " (" + code + ")";
		}

		private void FillList(DBDatabase database, string segmentName, bool allowClassContent, bool allowPersonContent)
		{
			lstDynTexts.Items.Add(Entry("School name", DynamicTextSampleBuilder.DT_SEGMENTSCHOOLNAME, null));
			if (allowClassContent)
				lstDynTexts.Items.Add(Entry("Class name", DynamicTextSampleBuilder.DT_SEGMENTCLASSNAME, null));
			if (allowPersonContent)
			{
				lstDynTexts.Items.Add(Entry("First name", DynamicTextSampleBuilder.DT_SEGMENTPERSONFNAME, null));
				lstDynTexts.Items.Add(Entry("Last name", DynamicTextSampleBuilder.DT_SEGMENTPERSONLNAME, null));
				lstDynTexts.Items.Add(Entry("Person ID", DynamicTextSampleBuilder.DT_SEGMENTPERSONID, null));
			}

			long segmentId = SegmentData.NO_SEGMENT_ID;
			if (string.Compare(segmentName, SegmentData.SCHOOL_SEGMENT_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				segmentId = SegmentData.SCHOOL_SEGMENT_ID;
			else if (string.Compare(segmentName, SegmentData.SPORTS_SEGMENT_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				segmentId = SegmentData.SPORTS_SEGMENT_ID;
			if (database == null || segmentId == SegmentData.NO_SEGMENT_ID)
				return;
			try
			{
				DBSegment dbSegment = new DBSegment(database.Handle);
				AddCustomData(dbSegment, segmentId, DBSegment.CustomDataCategory.General, DynamicTextSampleBuilder.DT_SEGMENTSCHOOLDATA);
				if (allowClassContent)
					AddCustomData(dbSegment, segmentId, DBSegment.CustomDataCategory.Class, DynamicTextSampleBuilder.DT_SEGMENTCLASSDATA);
				if (allowPersonContent)
					AddCustomData(dbSegment, segmentId, DBSegment.CustomDataCategory.Person, DynamicTextSampleBuilder.DT_SEGMENTPERSONDATA);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
		}

		private void AddCustomData(DBSegment dbSegment, long segmentId, DBSegment.CustomDataCategory category, string keyword)
		{
			NameIDList list = new NameIDList();
			if (dbSegment.ReadCustomData(segmentId, category, list))
			{
				for (int i = 0; i < list.Count; i++)
					lstDynTexts.Items.Add(Entry(list.Name(i), keyword, list.Name(i)));
			}
		}

		private void lstDynTexts_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnOk.Enabled = lstDynTexts.SelectedIndex >= 0;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (lstDynTexts.SelectedIndex < 0)
				return;
			m_dynText = (string)lstDynTexts.SelectedItem;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
