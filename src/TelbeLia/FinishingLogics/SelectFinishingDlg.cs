using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace TelbeLia.FinishingLogics
{
	/// <summary>
	/// Picks predefined finishings to add to an album type's list (FinishingUtility.AddExistingFinishings):
	/// the offered finishings are listed with check boxes; the checked ones are returned.
	/// </summary>
	public class SelectFinishingDlg : Form
	{
		private const int CS_DROPSHADOW = 0x00020000;
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;

		private ListView lvFinishings;
		private TableLayoutPanel tlpButtons;
		private Button btnOK;
		private Button btnCancel;
		private ToolTip toolTip1;
		private System.ComponentModel.IContainer components = null;

		private List<Finishing> m_finishings = null;

		public SelectFinishingDlg()
		{
			InitializeComponent();
			if (!DesignMode)
			{
				FinishingUtility.InitializeFinishingListView(lvFinishings);
				lvFinishings.CheckBoxes = true;
				FinishingUtility.InitializeListViewToolTip(toolTip1, lvFinishings);
				btnOK.Text = ApplicationTexts.Global.Text(61481);
				btnCancel.Text = ApplicationTexts.Global.Text(61482);
			}
			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		#region Properties
		/// <summary>
		/// The finishings to choose from.
		/// </summary>
		public List<Finishing> Finishings
		{
			get { return m_finishings; }
			set
			{
				m_finishings = value;
				lvFinishings.BeginUpdate();
				lvFinishings.Items.Clear();
				FinishingUtility.SetFinishings(lvFinishings, m_finishings);
				foreach (ColumnHeader column in lvFinishings.Columns)
				{
					column.AutoResize(lvFinishings.Items.Count > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize);
				}
				lvFinishings.EndUpdate();
			}
		}

		/// <summary>
		/// The checked finishings, in list order.
		/// </summary>
		public List<Finishing> SelectedFinishings
		{
			get
			{
				List<Finishing> selected = new List<Finishing>();
				foreach (ListViewItem item in lvFinishings.CheckedItems)
				{
					Finishing finishing = FinishingUtility.GetFinishing(item);
					if (finishing != null)
					{
						selected.Add(finishing);
					}
				}
				return selected;
			}
		}
		#endregion

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				if (!DesignMode)
				{
					createParams.ClassStyle |= CS_DROPSHADOW;
					if (ApplicationTexts.Global != null)
					{
						if (ApplicationTexts.Global.RightToLeft)
						{
							createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
							RightToLeft = RightToLeft.Yes;
						}
					}
				}
				return createParams;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void lvFinishings_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			btnOK.Enabled = lvFinishings.CheckedItems.Count > 0;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			lvFinishings = new ListView();
			tlpButtons = new TableLayoutPanel();
			btnOK = new Button();
			btnCancel = new Button();
			toolTip1 = new ToolTip(components);
			tlpButtons.SuspendLayout();
			SuspendLayout();
			//
			// lvFinishings
			//
			lvFinishings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvFinishings.Location = new Point(8, 8);
			lvFinishings.Name = "lvFinishings";
			lvFinishings.Size = new Size(464, 262);
			lvFinishings.TabIndex = 0;
			lvFinishings.ItemChecked += new ItemCheckedEventHandler(lvFinishings_ItemChecked);
			//
			// tlpButtons
			//
			tlpButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			tlpButtons.AutoSize = true;
			tlpButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tlpButtons.ColumnCount = 2;
			tlpButtons.ColumnStyles.Add(new ColumnStyle());
			tlpButtons.ColumnStyles.Add(new ColumnStyle());
			tlpButtons.Controls.Add(btnOK, 0, 0);
			tlpButtons.Controls.Add(btnCancel, 1, 0);
			tlpButtons.Location = new Point(286, 276);
			tlpButtons.Name = "tlpButtons";
			tlpButtons.RowCount = 1;
			tlpButtons.RowStyles.Add(new RowStyle());
			//
			// btnOK
			//
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Enabled = false;
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(87, 26);
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			//
			// btnCancel
			//
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(87, 26);
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			//
			// SelectFinishingDlg
			//
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(480, 312);
			Controls.Add(lvFinishings);
			Controls.Add(tlpButtons);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SelectFinishingDlg";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select finishings";
			tlpButtons.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}
}
