/*
 * A modal Windows Forms dialog for editing a Finishing. SetFinishing copies the item's name,
 * description, selection mode and methods into the controls, and GetFinishing writes the edited
 * values back into a Finishing. OK and Cancel only set DialogResult. When the form closes with OK,
 * OnClosing checks the name first and then the methods, and stops the close on the first failure.
 * The name check compares against ExistingItems and skips the entry whose Guid SetFinishing
 * stored, so ExistingItems and SetFinishing should both be set before the dialog is shown.
 * Captions come from ApplicationTexts.Global, and right-to-left layout is switched on when that
 * object asks for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using System.Runtime.InteropServices;
using System.Globalization;

namespace TelbeLia.FinishingLogics
{
	public class FinishingEditDlg : Form
	{
		#region CreateParams

		private const int CS_DROPSHADOW = 0x00020000;
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;

		/// <summary>
		/// Adds the drop-shadow class style outside the designer. When the global texts ask for
		/// right-to-left, it also sets the RTL layout extended styles and the form's RightToLeft
		/// property.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;

				//If the designer is running remove all this extra stuff
				// This was causing the designer to crash when CS_DOUPSHADOW is set
				if (!DesignMode)
				{
					createParams.ClassStyle |= CS_DROPSHADOW; // Turn on the shadow style when the form is made visible

					if (ApplicationTexts.Global != null)
					{
						if (ApplicationTexts.Global.RightToLeft)
						{
							createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT; // Turn on RTL style
							RightToLeft = RightToLeft.Yes;
						}
					}
				}
				return createParams;
			}
		}

		#endregion
		
		#region Constructors and Destructors

		/// <summary>
		/// Replaces the designer captions with localized texts. Here ApplicationTexts.Global is
		/// used without the null check that CreateParams makes. Auto-size with GrowAndShrink makes
		/// the form fit tlpMain and the caption panel instead of keeping the designer ClientSize.
		/// </summary>
		public FinishingEditDlg()
		{
			InitializeComponent();

			if (!DesignMode)
			{
				lblCaption.Text = ApplicationTexts.Global.Text(61474);

				Text = ApplicationTexts.Global.Text(61475);
				lblFinishingNameTag.Text = ApplicationTexts.Global.Text(61476);
				lblFinishingDescriptionTag.Text = ApplicationTexts.Global.Text(61477);
				lblFinishingSelectionTag.Text = ApplicationTexts.Global.Text(61478);
				lblFinishingKindTag.Text = ApplicationTexts.Global.Text(61479);
				lblFinishingMehtods.Text = ApplicationTexts.Global.Text(61480);

				btnOK.Text = ApplicationTexts.Global.Text(61481);
				btnCancel.Text = ApplicationTexts.Global.Text(61482);

				SuspendLayout();
				this.AutoSize = true;
				this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				FormBorderStyle = FormBorderStyle.FixedDialog;
				ResumeLayout(true);
			}

			VersionManagementBaseDlg.SetRightToLeft(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region MyRegion

		private TableLayoutPanel tlpButtons;
		private Button btnOK;
		private Button btnCancel;
		protected Label lblCaption;
		protected Panel pnlCaption;

		private Label lblFinishingNameTag;
		private TextBox txtFinishingName;

		private Label lblFinishingSelectionTag;

		private TableLayoutPanel tlpMain;
		private FinishingMethodsCtrl finishingMethodsCtrl1;

		private ToolTip toolTip1;
		private Label lblFinishingDescriptionTag;
		private TextBox txtFinishingDescription;

		private FinishingSelectionCtrl finishingSelectionCtrl1;
		private Label lblFinishingKindTag;
		private Label lblFinishingKind;
		private Label lblFinishingMehtods;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Guid of the item being edited, stored by SetFinishing. It stays Guid.Empty until then,
		/// and ValidateFinishingName uses it so the item is not reported as a duplicate of itself.
		/// </summary>
		private Guid m_finishingGuid = Guid.Empty;
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new Container();
			tlpButtons = new TableLayoutPanel();
			btnOK = new Button();
			btnCancel = new Button();
			lblCaption = new Label();
			pnlCaption = new Panel();
			txtFinishingName = new TextBox();
			lblFinishingNameTag = new Label();
			lblFinishingSelectionTag = new Label();
			finishingSelectionCtrl1 = new FinishingSelectionCtrl();
			tlpMain = new TableLayoutPanel();
			lblFinishingKind = new Label();
			lblFinishingKindTag = new Label();
			txtFinishingDescription = new TextBox();
			lblFinishingDescriptionTag = new Label();
			finishingMethodsCtrl1 = new FinishingMethodsCtrl();
			lblFinishingMehtods = new Label();
			toolTip1 = new ToolTip(components);
			tlpButtons.SuspendLayout();
			pnlCaption.SuspendLayout();
			tlpMain.SuspendLayout();
			SuspendLayout();
			//
			// tlpButtons
			//
			tlpButtons.AutoSize = true;
			tlpButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tlpButtons.ColumnCount = 2;
			tlpButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tlpButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tlpButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			tlpButtons.Controls.Add(btnOK, 0, 0);
			tlpButtons.Controls.Add(btnCancel, 1, 0);
			tlpButtons.Dock = DockStyle.Right;
			tlpButtons.Location = new Point(427, 479);
			tlpButtons.Name = "tlpButtons";
			tlpButtons.RowCount = 1;
			tlpButtons.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tlpButtons.Size = new Size(186, 33);
			tlpButtons.TabIndex = 12;
			//
			// btnOK
			//
			btnOK.Location = new Point(3, 3);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(87, 27);
			btnOK.TabIndex = 1;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			//
			// btnCancel
			//
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(96, 3);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(87, 27);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			//
			// lblCaption
			//
			lblCaption.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lblCaption.Font = new Font("Arial", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte) (238)));
			lblCaption.Location = new Point(13, 12);
			lblCaption.Name = "lblCaption";
			lblCaption.Size = new Size(1193, 60);
			lblCaption.TabIndex = 0;
			lblCaption.Text = "Edit finishing ";
			lblCaption.TextAlign = ContentAlignment.MiddleLeft;
			//
			// pnlCaption
			//
			pnlCaption.BackColor = Color.White;
			pnlCaption.Controls.Add(lblCaption);
			pnlCaption.Dock = DockStyle.Top;
			pnlCaption.Location = new Point(0, 0);
			pnlCaption.Name = "pnlCaption";
			pnlCaption.Size = new Size(1215, 84);
			pnlCaption.TabIndex = 10;
			pnlCaption.Paint += new PaintEventHandler(pnlCaption_Paint);
			//
			// txtFinishingName
			//
			txtFinishingName.Dock = DockStyle.Fill;
			txtFinishingName.Font = new Font("Arial", 9F);
			txtFinishingName.Location = new Point(3, 30);
			txtFinishingName.Name = "txtFinishingName";
			txtFinishingName.Size = new Size(610, 21);
			txtFinishingName.TabIndex = 8;
			//
			// lblFinishingNameTag
			//
			lblFinishingNameTag.AutoSize = true;
			lblFinishingNameTag.Dock = DockStyle.Fill;
			lblFinishingNameTag.Font = new Font("Arial", 9F);
			lblFinishingNameTag.ImageAlign = ContentAlignment.MiddleLeft;
			lblFinishingNameTag.Location = new Point(3, 3);
			lblFinishingNameTag.Margin = new Padding(3);
			lblFinishingNameTag.Name = "lblFinishingNameTag";
			lblFinishingNameTag.Padding = new Padding(0, 3, 0, 3);
			lblFinishingNameTag.Size = new Size(610, 21);
			lblFinishingNameTag.TabIndex = 7;
			lblFinishingNameTag.Text = "Enter finising name";
			//
			// lblFinishingSelectionTag
			//
			lblFinishingSelectionTag.AutoSize = true;
			lblFinishingSelectionTag.Dock = DockStyle.Fill;
			lblFinishingSelectionTag.Font = new Font("Arial", 9F);
			lblFinishingSelectionTag.ImageAlign = ContentAlignment.MiddleLeft;
			lblFinishingSelectionTag.Location = new Point(3, 165);
			lblFinishingSelectionTag.Margin = new Padding(3);
			lblFinishingSelectionTag.Name = "lblFinishingSelectionTag";
			lblFinishingSelectionTag.Padding = new Padding(0, 3, 0, 3);
			lblFinishingSelectionTag.Size = new Size(610, 21);
			lblFinishingSelectionTag.TabIndex = 6;
			lblFinishingSelectionTag.Text = "Choice selection method";
			//
			// finishingSelectionCtrl1
			//
			finishingSelectionCtrl1.AutoSize = true;
			finishingSelectionCtrl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			finishingSelectionCtrl1.Location = new Point(3, 192);
			finishingSelectionCtrl1.Name = "finishingSelectionCtrl1";
			finishingSelectionCtrl1.Selection = Selection.Single;
			finishingSelectionCtrl1.Size = new Size(344, 53);
			finishingSelectionCtrl1.TabIndex = 7;
			//
			// tlpMain
			//
			tlpMain.AutoSize = true;
			tlpMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tlpMain.ColumnCount = 1;
			tlpMain.ColumnStyles.Add(new ColumnStyle());
			tlpMain.Controls.Add(lblFinishingKind, 0, 5);
			tlpMain.Controls.Add(lblFinishingKindTag, 0, 4);
			tlpMain.Controls.Add(txtFinishingDescription, 0, 3);
			tlpMain.Controls.Add(lblFinishingDescriptionTag, 0, 2);
			tlpMain.Controls.Add(txtFinishingName, 0, 1);
			tlpMain.Controls.Add(lblFinishingNameTag, 0, 0);
			tlpMain.Controls.Add(tlpButtons, 0, 10);
			tlpMain.Controls.Add(finishingSelectionCtrl1, 0, 7);
			tlpMain.Controls.Add(lblFinishingSelectionTag, 0, 6);
			tlpMain.Controls.Add(finishingMethodsCtrl1, 0, 9);
			tlpMain.Controls.Add(lblFinishingMehtods, 0, 8);
			tlpMain.Location = new Point(0, 84);
			tlpMain.Name = "tlpMain";
			tlpMain.RowCount = 11;
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.RowStyles.Add(new RowStyle());
			tlpMain.Size = new Size(616, 515);
			tlpMain.TabIndex = 23;
			//
			// lblFinishingKind
			//
			lblFinishingKind.AutoSize = true;
			lblFinishingKind.Dock = DockStyle.Fill;
			lblFinishingKind.Font = new Font("Arial", 9F);
			lblFinishingKind.ImageAlign = ContentAlignment.MiddleLeft;
			lblFinishingKind.Location = new Point(3, 138);
			lblFinishingKind.Margin = new Padding(3);
			lblFinishingKind.Name = "lblFinishingKind";
			lblFinishingKind.Padding = new Padding(0, 3, 0, 3);
			lblFinishingKind.Size = new Size(610, 21);
			lblFinishingKind.TabIndex = 23;
			lblFinishingKind.Text = "Finishing kind";
			//
			// lblFinishingKindTag
			//
			lblFinishingKindTag.AutoSize = true;
			lblFinishingKindTag.Dock = DockStyle.Fill;
			lblFinishingKindTag.Font = new Font("Arial", 9F);
			lblFinishingKindTag.ImageAlign = ContentAlignment.MiddleLeft;
			lblFinishingKindTag.Location = new Point(3, 111);
			lblFinishingKindTag.Margin = new Padding(3);
			lblFinishingKindTag.Name = "lblFinishingKindTag";
			lblFinishingKindTag.Padding = new Padding(0, 3, 0, 3);
			lblFinishingKindTag.Size = new Size(610, 21);
			lblFinishingKindTag.TabIndex = 13;
			lblFinishingKindTag.Text = "Finishing kind";
			//
			// txtFinishingDescription
			//
			txtFinishingDescription.Dock = DockStyle.Fill;
			txtFinishingDescription.Location = new Point(3, 84);
			txtFinishingDescription.Name = "txtFinishingDescription";
			txtFinishingDescription.Size = new Size(610, 21);
			txtFinishingDescription.TabIndex = 8;
			//
			// lblFinishingDescriptionTag
			//
			lblFinishingDescriptionTag.AutoSize = true;
			lblFinishingDescriptionTag.Dock = DockStyle.Fill;
			lblFinishingDescriptionTag.Font = new Font("Arial", 9F);
			lblFinishingDescriptionTag.ImageAlign = ContentAlignment.MiddleLeft;
			lblFinishingDescriptionTag.Location = new Point(3, 57);
			lblFinishingDescriptionTag.Margin = new Padding(3);
			lblFinishingDescriptionTag.Name = "lblFinishingDescriptionTag";
			lblFinishingDescriptionTag.Padding = new Padding(0, 3, 0, 3);
			lblFinishingDescriptionTag.Size = new Size(610, 21);
			lblFinishingDescriptionTag.TabIndex = 7;
			lblFinishingDescriptionTag.Text = "Enter finising description";
			//
			// finishingMethodsCtrl1
			//
			finishingMethodsCtrl1.AutoSize = true;
			finishingMethodsCtrl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			finishingMethodsCtrl1.Location = new Point(3, 278);
			finishingMethodsCtrl1.Name = "finishingMethodsCtrl1";
			finishingMethodsCtrl1.Size = new Size(610, 195);
			finishingMethodsCtrl1.TabIndex = 17;
			//
			// lblFinishingMehtods
			//
			lblFinishingMehtods.AutoSize = true;
			lblFinishingMehtods.Dock = DockStyle.Fill;
			lblFinishingMehtods.Font = new Font("Arial", 9F);
			lblFinishingMehtods.Location = new Point(3, 251);
			lblFinishingMehtods.Margin = new Padding(3);
			lblFinishingMehtods.Name = "lblFinishingMehtods";
			lblFinishingMehtods.Padding = new Padding(0, 3, 0, 3);
			lblFinishingMehtods.Size = new Size(610, 21);
			lblFinishingMehtods.TabIndex = 24;
			lblFinishingMehtods.Text = "Finishing Mehtods";
			//
			// FinishingEditDlg
			//
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			ClientSize = new Size(1215, 680);
			Controls.Add(tlpMain);
			Controls.Add(pnlCaption);
			Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte) (0)));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FinishingEditDlg";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Edit finishing";
			tlpButtons.ResumeLayout(false);
			pnlCaption.ResumeLayout(false);
			tlpMain.ResumeLayout(false);
			tlpMain.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Fills the controls from the given Finishing. The kind label shows the name of the
		/// matching FinishingFactory item, and the same instance is returned.
		/// </summary>
		public Finishing SetFinishing(Finishing finishing)
		{
			m_finishingGuid = finishing.Guid;

			lblFinishingKind.Text = FinishingFactory.GetItem(finishing).Name;
			txtFinishingName.Text = finishing.Name;
			txtFinishingDescription.Text = finishing.Description;
			finishingSelectionCtrl1.Selection = finishing.Selection;
			finishingMethodsCtrl1.SetFinishingMethods(finishing.Methods);
			return finishing;
		}

		/// <summary>
		/// Stores the trimmed name and description. Methods is cleared first because
		/// GetFinishingMethods adds into the collection it is given, so the result holds only what
		/// the control currently lists.
		/// </summary>
		public Finishing GetFinishing(Finishing finishing)
		{
			finishing.Name = txtFinishingName.Text.Trim();
			finishing.Description = txtFinishingDescription.Text.Trim();
			finishing.Selection = finishingSelectionCtrl1.Selection;
			finishing.Methods.Clear();
			finishingMethodsCtrl1.GetFinishingMethods(finishing.Methods);
			return finishing;
		}
		#endregion

		#region Properties

		List<Finishing> mq;
		/// <summary>
		/// Items checked for duplicate names. When it is null, the duplicate check is skipped and
		/// only empty names are rejected.
		/// </summary>
		public List<Finishing> ExistingItems
		{
			get { return mq; }
			set { mq = value; }
		}
		#endregion

		/// <summary>
		/// Centers the control within its parent's full size using integer division. For example, a
		/// parent 800 wide and a control 616 wide give x = 92. Nothing happens when there is no
		/// parent.
		/// </summary>
		void CenterOnParent(Control conrol)
		{
			// add a delta value if there is a shadow draw to be considered
			// but this forces a recalculation of the form
			if (conrol.Parent != null)
			{
				conrol.Location = new Point((conrol.Parent.Width - conrol.Width) / 2, (conrol.Parent.Height - conrol.Height) / 2);
			}
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			if (sender is Control)
			{
				Control control = sender as Control;

				// Draws a dark line just above a light line at the bottom of the control. With
				// 1-pixel pens and a Bottom of 84, the dark line is at y = 82 and the light line
				// is at y = 83, the last visible row.
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, control.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, control.ClientRectangle.Width, control.ClientRectangle.Bottom - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);

				e.Graphics.DrawLine(SystemPens.ControlLight, 0, control.ClientRectangle.Bottom - SystemPens.ControlLight.Width, control.ClientRectangle.Width, control.ClientRectangle.Bottom - SystemPens.ControlLight.Width);
			}
		}

		private void pnlCaption_Paint(object sender, PaintEventArgs e)
		{
			if (sender is Panel)
			{
				Panel panel = sender as Panel;

				// Does the same as OnPaint but measures from Height. For the 84-pixel caption
				// panel, the lines land at y = 82 and y = 83.
				e.Graphics.DrawLine(SystemPens.ControlDark, 0, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlDark.Width - SystemPens.ControlLight.Width);

				e.Graphics.DrawLine(SystemPens.ControlLight, 0, panel.ClientRectangle.Height - SystemPens.ControlLight.Width, panel.ClientRectangle.Width, panel.ClientRectangle.Height - SystemPens.ControlLight.Width);
			}
		}


		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Setting DialogResult closes the modal form, which runs the validation in OnClosing.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Rejects a name that is empty after trimming. Otherwise it compares the name, ignoring
		/// case and using the invariant culture, with every other existing item and stops at the
		/// first match. For example, "Matt" fails if an item with a different Guid is named "MATT".
		/// </summary>
		private bool ValidateFinishingName(ref string errorMessage)
		{
			bool ret = true;
			string finishingName = txtFinishingName.Text.Trim();
			if (string.IsNullOrEmpty(finishingName))
			{
				errorMessage = ApplicationTexts.Global.Text(61649);
				ret = false;
			}
			else if (ExistingItems != null)
			{
				foreach (Finishing finishing in ExistingItems)
				{
					if (finishing.Guid == m_finishingGuid)
					{
						continue;
					}

					if (string.Compare(finishing.Name, finishingName, true, CultureInfo.InvariantCulture) == 0)
					{
						errorMessage = ApplicationTexts.Global.Text(61650);
						ret = false;
						break;
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Each stage runs only if the previous one passed. First the control's own check runs,
		/// then the methods are collected into a fresh collection. That collection is non-null only
		/// after the first stage passes, which is why the later stages depend on ret.
		/// </summary>
		private bool ValidateFinishingMethods(ref string errorMessage)
		{
			bool ret = true;
			// validate methos don't contains emptiness
			Finishing.MethodCollection finishingMethodCollection = null;

			if (ret)
			{
				if (ret = finishingMethodsCtrl1.ValidateFinishingMethods(ref errorMessage))
				{
					finishingMethodsCtrl1.GetFinishingMethods(finishingMethodCollection = new Finishing.MethodCollection());
				}
			}

			if (ret)
			{
				// An empty method list is rejected.
				if (finishingMethodCollection.Count == 0)
				{
					ret = false;
					errorMessage = ApplicationTexts.Global.Text(61483);
				}
			}

			if (ret)
			{
				// In Single mode exactly one method must be selected. A second selected method
				// fails with text 61484 as soon as it is reached, and no selection at all fails
				// with text 61485.
				if (finishingSelectionCtrl1.Selection == Selection.Single)
				{
					bool selected = false;
					foreach (FinishingMethod finishingMethod in finishingMethodCollection)
					{
						if (finishingMethod.Selected)
						{
							if (!selected)
							{
								selected = true;
							}
							else
							{
								ret = false;
								errorMessage = ApplicationTexts.Global.Text(61484);
								break;
							}
						}
					}
					if (ret)
					{
						if (!selected)
						{
							ret = false;
							errorMessage = ApplicationTexts.Global.Text(61485);
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Validation runs only when the dialog closes with OK. The base handler runs first, so an
		/// existing cancel skips both checks.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (DialogResult == DialogResult.OK)
			{
				string errorMessage = string.Empty;
				if (!e.Cancel)
				{
					if (!ValidateFinishingName(ref errorMessage))
					{
						e.Cancel = true;
					}
				}

				if (!e.Cancel)
				{
					if (!ValidateFinishingMethods(ref errorMessage))
					{
						e.Cancel = true;
					}
				}

				if (e.Cancel)
				{
					// The message box is shown only when a message was set, because the control's
					// own validation may fail without one.
					if (!string.IsNullOrEmpty(errorMessage))
					{
						MessageBox.Show(errorMessage, ApplicationTexts.Global.Text(61486), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

	}
}
