/*
 * Lets the album type wizard pick the print size of its pages or cover from the lab's output sets.
 * The caller puts the current size into Outputset before ShowDialog; the matching output set is
 * selected and the orientation radio set from it. OK copies the chosen output set into Outputset
 * as stored (width and height of the output set) and leaves the turn to the caller, which swaps
 * width and height when Portrait is true. Add creates a new output set in the lab database.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Utilities;

using AlbumMaker.Utils;
using static AlbumMaker.Config.DialogLayout;

namespace AlbumMaker.Config
{
	public class OutputSetDlg : Form
	{
		private ListBox outputSetsList;
		private RadioButton landscapeCtl;
		private RadioButton portraitCtl;
		private Button btnAdd;
		private Button btnOK;
		private Label label1;

		private CommonData m_commonData = null;
		private AlbumTypeData m_albumData = null;
		private OutputSetData m_outputset = new OutputSetData();

		public OutputSetDlg(CommonData commonData, AlbumTypeData albumData)
		{
			m_commonData = commonData;
			m_albumData = albumData;
			InitializeComponent();
			ApplicationTexts.Global.SetDialogTexts(this);
		}

		public OutputSetDlg(bool forTexts)
		{
			InitializeComponent();
		}

		/// <summary>
		/// The size in and out of the dialog, in centimetres.
		/// </summary>
		public OutputSetData Outputset
		{
			get { return m_outputset; }
		}

		/// <summary>
		/// True when the chosen output set is to be used turned by 90 degrees.
		/// </summary>
		public bool Portrait
		{
			get { return portraitCtl.Checked; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			SetupForm(this, "OutputSetDlg", "Print Size", 344, 330);
			this.label1 = Place(new Label(), this, "label1", "Output sets:", 8, 8, 250, 16);
			this.outputSetsList = Place(new ListBox(), this, "outputSetsList", "", 8, 26, 248, 238);
			this.outputSetsList.DoubleClick += new EventHandler(this.btnOK_Click);
			this.btnAdd = Place(new Button(), this, "btnAdd", "Add...", 262, 26, 75, 25);
			this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
			this.landscapeCtl = Place(new RadioButton(), this, "landscapeCtl", "Landscape", 8, 270, 120, 20);
			this.landscapeCtl.Checked = true;
			this.portraitCtl = Place(new RadioButton(), this, "portraitCtl", "Portrait", 136, 270, 120, 20);
			this.btnOK = OkCancel(this, 182, 298);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.Load += new EventHandler(this.OutputSetDlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private bool IsCm
		{
			get { return m_commonData.ConfigData.Unit == UnitTypes.Cm; }
		}

		private string ItemText(OutputSetData outputSet)
		{
			string name = IsCm ? outputSet.CmDisplay : outputSet.InchDisplay;
			return name + "  (" + ToText(outputSet.Width, IsCm) + " X " + ToText(outputSet.Height, IsCm) + " " + m_commonData.UnitStr + ")";
		}

		private static bool SameSize(double width1, double height1, double width2, double height2)
		{
			return Math.Abs(width1 - width2) < 0.01 && Math.Abs(height1 - height2) < 0.01;
		}

		private void OutputSetDlg_Load(object sender, EventArgs e)
		{
			for (int i = 0; i < m_commonData.OutputSets.Count; i++)
			{
				OutputSetData outputSet = (OutputSetData)m_commonData.OutputSets[i];
				outputSetsList.Items.Add(ItemText(outputSet));

				if (outputSetsList.SelectedIndex != -1)
					continue;
				if (SameSize(outputSet.Width, outputSet.Height, m_outputset.Width, m_outputset.Height))
				{
					outputSetsList.SelectedIndex = i;
				}
				else if (SameSize(outputSet.Width, outputSet.Height, m_outputset.Height, m_outputset.Width))
				{
					outputSetsList.SelectedIndex = i;
					portraitCtl.Checked = true;
				}
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			AddOutputSetDlg dlg = new AddOutputSetDlg(m_commonData);
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			OutputSetData outputSet = dlg.Outputset;
			DBOutputSet dbOutputSet = new DBOutputSet(m_commonData.DataBase.Handle);
			outputSet.Ordering = dbOutputSet.ReadOutputSetCount();
			// The database layer reports its own failure; an output set it did not store is not listed.
			if (dbOutputSet.NewOutputSet(outputSet) <= 0)
				return;
			m_commonData.OutputSets.Add(outputSet);
			outputSetsList.SelectedIndex = outputSetsList.Items.Add(ItemText(outputSet));
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (outputSetsList.SelectedIndex == -1)
			{
				outputSetsList.Focus();
				return;
			}
			m_outputset.Copy((OutputSetData)m_commonData.OutputSets[outputSetsList.SelectedIndex]);
			DialogResult = DialogResult.OK;
		}
	}
}
