/*
 * Runs a modal, five-step dialog that collects a finishing's name, description, kind, selection
 * mode and methods, then builds a Finishing from them. The constructor registers the step panels
 * in m_wizard in display order, each with an optional validator. It then sizes pnlWizard to the
 * largest panel, stacks all panels in that area and shows step 0. m_wizardStep records the visible
 * step: Next runs that step's validator before moving on, Prev moves back without checks, and Next
 * on the last step ends the dialog with DialogResult.OK. GetFinishing then creates the object
 * through the factory item picked by the kind radio buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;

using TelbeLia.Utilities;

namespace TelbeLia.FinishingLogics
{
	public class FinishingWizard: Form
	{
		#region Wizard steps, validation
		//-------------------------------------------------------------------------
		//
		public class WizardTab
		{
			//---------------------------------------------------------------------
			//
			private Panel								m_panelTab = null;
			/// <summary>
			/// The panel shown for this step. SetWizard toggles its Visible flag, and the
			/// constructor resizes it to fill pnlWizard's client area.
			/// </summary>
			public Panel								Tab
			{
				get
				{
					return this.m_panelTab;
				}
				set
				{
					this.m_panelTab = value;
				}
			}

			//---------------------------------------------------------------------
			//
			private ValidateContent						m_validateContent = null;
			/// <summary>
			/// Optional check for this step. When it is null, CanGoToNext lets the step pass
			/// unconditionally.
			/// </summary>
			public ValidateContent						Validate
			{
				get
				{
					return this.m_validateContent;
				}
				set
				{
					this.m_validateContent = value;
				}
			}

			//---------------------------------------------------------------------
			//
			public WizardTab()
				: base()
			{
			}
			//---------------------------------------------------------------------
			//
			public WizardTab(Panel tab, ValidateContent validator)
				: base()
			{
				this.Tab = tab;
				this.Validate = validator;
			}
		}

		//---------------------------------------------------------------------
		//
		private List<WizardTab>						m_wizard = new List<WizardTab>();
		/// <summary>
		/// Index into m_wizard of the visible step. It is -1 until the constructor sets it to 0,
		/// and the Prev and Next handlers keep it within 0..Count-1.
		/// </summary>
		private int									m_wizardStep = -1;
		//
		//-------------------------------------------------------------------------
		//
		public delegate bool ValidateContent(Panel panel, ref string errorMessage);
		//
		//-------------------------------------------------------------------------
		//
		private FinishingFactoryItem				m_factoryItem = null;

		//---------------------------------------------------------------------
		//
		List<Finishing> pi;
		//
		//---------------------------------------------------------------------
		//
		public List<Finishing> ExistingItems
		{
			// ValidateFinishingName compares the typed name against the names in this list. When
			// the list is null, the duplicate check is skipped.
			get
			{
				return this.pi;
			}
			set
			{
				this.pi = value;
			}
		}

		//---------------------------------------------------------------------
		//
		public Finishing GetFinishing()
		{
			// Builds a new Finishing on every call from the current control values. It returns
			// null when no factory item has been chosen.
			return CreateFinishing();
		}

		//---------------------------------------------------------------------
		//
		private Finishing CreateFinishing()
		{
			Finishing finishing = null;
			if (this.m_factoryItem != null)
			{
				// The factory item picked on the kind step decides which concrete Finishing is
				// created; the text fields are trimmed before they are copied in.
				finishing = this.m_factoryItem.CreateFinishing();
				finishing.Name = this.txtFinishingName.Text.Trim();
				finishing.Description = this.txtFinishingDescription.Text.Trim();
				finishing.Selection = this.finishingSelectionCtrl1.Selection;

				// Clearing first ensures the result holds exactly the methods from the methods
				// control, not those plus anything already present in the new instance.
				finishing.Methods.Clear();
				this.finishingMethodsCtrl1.GetFinishingMethods(finishing.Methods);
			}
			return finishing;
		}
		//---------------------------------------------------------------------
		//
		private void CenterOnParent(Control conrol)
		{
			// Integer centering, applied only to controls that have a parent. For example, a
			// parent 400 wide and a control 363 wide gives x = 18.
			if (conrol.Parent != null)
			{
				conrol.Location = new Point(
						(conrol.Parent.Width - conrol.Width) / 2 
						, (conrol.Parent.Height - conrol.Height) / 2);
			}
		}

		//---------------------------------------------------------------------
		//
		private bool ValidateFinishingName(Panel tab, ref string errorMessage)
		{
			// Shows its own message boxes and leaves errorMessage untouched, so CanGoToNext shows
			// nothing further. Input of only spaces trims to empty and is rejected. Duplicates are
			// matched case-insensitively with the invariant culture, so "Gloss" collides with an
			// existing "GLOSS"; existing names are not trimmed.
			bool valid = true;

			string newName = this.txtFinishingName.Text.Trim();
			if (string.IsNullOrEmpty(newName))
			{
				MessageBox.Show(ApplicationTexts.Global.Text(61499), ApplicationTexts.Global.Text(61500), MessageBoxButtons.OK, MessageBoxIcon.Error);
				valid = false;
			}
			else
			{
				if (this.ExistingItems != null)
				{
					foreach (Finishing item in this.ExistingItems)
					{
						if (string.Compare(item.Name, newName, true, CultureInfo.InvariantCulture) == 0)
						{
							MessageBox.Show(ApplicationTexts.Global.Text(61501), ApplicationTexts.Global.Text(61502), MessageBoxButtons.OK, MessageBoxIcon.Error);
							valid = false;
							break;
						}
					}
				}
			}

			return valid;
		}
		//---------------------------------------------------------------------
		//
		private bool ValidateFinishingMethods(Panel tab, ref string errorMessage)
		{
			// Runs three checks in order, each only if the previous passed: the methods control's
			// own validation, a non-empty method list, and, for Selection.Single, exactly one
			// selected method. methods is assigned only when the first check passes, and the later
			// guards on valid keep it from being read while null.
			bool valid = true;
			Finishing.MethodCollection methods = null;
			
			if (valid)
			{
				valid = this.finishingMethodsCtrl1.ValidateFinishingMethods(ref errorMessage);
				if (valid)
				{
					this.finishingMethodsCtrl1.GetFinishingMethods(methods = new Finishing.MethodCollection());
				}
			}
			if (valid)
			{
				if (methods.Count == 0)
				{
					valid = false;
					errorMessage = ApplicationTexts.Global.Text(61503);
				}
			}
			if (valid)
			{
				if (this.finishingSelectionCtrl1.Selection == Selection.Single)
				{
					bool selected = false;
					// For example, in Single mode a second selected method fails with text 61504,
					// and a list with no selected method fails afterwards with text 61505.
					foreach (FinishingMethod method in methods)
					{
						if (method.Selected)
						{
							if (!selected)
							{
								selected = true;
							}
							else
							{
								valid = false;
								errorMessage = ApplicationTexts.Global.Text(61504);
								break;
							}
						}
					}

					if (valid)
					{
						if (!selected)
						{
							valid = false;
							errorMessage = ApplicationTexts.Global.Text(61505);
						}
					}
				}
			}
			return valid;
		}

		//---------------------------------------------------------------------
		//
		protected override CreateParams CreateParams
		{
			get
			{
				// These named Win32 window-style flags add a drop shadow and, when the global
				// texts are right-to-left, a mirrored layout that child windows do not inherit.
				// None of this is applied in the designer.
				const int CS_DROPSHADOW = 0x20000;
				const int WS_EX_LAYOUTRTL = 0x400000;
				const int WS_EX_NOINHERITLAYOUT = 0x100000; 

				CreateParams parms = base.CreateParams;
				if (!this.DesignMode)
				{
					parms.ClassStyle |= CS_DROPSHADOW;

					if (ApplicationTexts.Global != null)
					{
						if (ApplicationTexts.Global.RightToLeft)
						{
							parms.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
							this.RightToLeft = RightToLeft.Yes;
						}
					}
				}
				return parms;
			}
		}

		//---------------------------------------------------------------------
		//
		private void BuildFinishingFactoryCtrls(TableLayoutPanel tableLayoutPanel, ToolTip toolTip)
		{
			// Rebuilds the kind table with one auto-sized row per factory item. Each radio button
			// carries its item in Tag and its description as a tooltip. Checking a button stores
			// that item in m_factoryItem, which CreateFinishing later uses.
			tableLayoutPanel.SuspendLayout();
			tableLayoutPanel.Controls.Clear();

			tableLayoutPanel.AutoSize = true;
			tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanel.ColumnStyles.Clear();
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel.RowStyles.Clear();

			int row = tableLayoutPanel.RowCount;
			RadioButton lastBtn = null;
			foreach (FinishingFactoryItem factoryItem in FinishingFactory.Items)
			{
				RadioButton btn = new RadioButton();
				lastBtn = btn;
				btn.Text = factoryItem.Name;
				toolTip.SetToolTip(btn, factoryItem.Description);
				btn.Tag = factoryItem;
				btn.CheckedChanged += delegate(object sender, EventArgs e)
				{
					if (sender is RadioButton)
					{
						RadioButton rb = (sender as RadioButton);
						if (rb.Checked)
						{
							if (rb.Tag != null)
							{
								if (rb.Tag is FinishingFactoryItem)
								{
									// Keep in the wizard declared varible
									this.m_factoryItem = rb.Tag as FinishingFactoryItem;
								}
							}
						}
					}
				};
				btn.AutoSize = true;
				btn.AutoCheck = true;
				tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				tableLayoutPanel.Controls.Add(btn, 0, row++);
			}
			// Checking the last button raises CheckedChanged, so m_factoryItem is already set even
			// if the user never touches the kind step.
			lastBtn.Checked = true;

			tableLayoutPanel.ResumeLayout(true);
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tlpButtons;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.Label lblCaption;
		protected System.Windows.Forms.Panel pnlCaption;
		private System.Windows.Forms.Button btnPrev;
		private System.Windows.Forms.Label lblFinishingName;
		private System.Windows.Forms.TextBox txtFinishingName;
		private System.Windows.Forms.Label lblFinishingKind;
		private System.Windows.Forms.Label lblSelection;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TableLayoutPanel tlpMain;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label lblMethods;
		private System.Windows.Forms.Panel pnlWizard;
		private FinishingMethodsCtrl finishingMethodsCtrl1;
		private TableLayoutPanel tlpFinishingName;
		private TableLayoutPanel tlpFinishingApplying;
		private TableLayoutPanel tlpFinishingKind;
		private TableLayoutPanel tlpFinishingSelection;
		private TableLayoutPanel tlpFinishingMethods;
		private System.Windows.Forms.ToolTip toolTip1;
		private TableLayoutPanel tlpFinishingDescription;
		private Label lblFinishingDescription;
		private TextBox txtFinishingDescription;
		private Panel panel2;
		private FinishingSelectionCtrl finishingSelectionCtrl1;

		public FinishingWizard()
		{
			InitializeComponent();

			// All runtime text, step building and sizing is skipped in the designer; only the
			// right-to-left call at the end still runs there.
			if (!this.DesignMode)
			{
				this.lblCaption.Text = ApplicationTexts.Global.Text(61506);
				this.Text = ApplicationTexts.Global.Text(61507);
				this.lblFinishingName.Text = ApplicationTexts.Global.Text(61508);
				this.lblFinishingDescription.Text = ApplicationTexts.Global.Text(61509);
				this.lblSelection.Text = ApplicationTexts.Global.Text(61510);
				this.lblFinishingKind.Text = ApplicationTexts.Global.Text(61511);
				this.lblMethods.Text = ApplicationTexts.Global.Text(61512);
				this.btnPrev.Text = ApplicationTexts.Global.Text(61513);
				this.btnNext.Text = ApplicationTexts.Global.Text(61514);

				this.SuspendLayout();

				// The kind buttons are added before the panels are measured, so panel3's auto-size
				// includes them.
				BuildFinishingFactoryCtrls(this.tlpFinishingKind, this.toolTip1);

				// Build wizard sequence
				this.m_wizard.Add(new WizardTab(this.panel1, new ValidateContent(this.ValidateFinishingName)));
				// List order is the step order. Only the name step and the methods step have
				// validators; the other three always pass.
				this.m_wizard.Add(new WizardTab(this.panel2, null));
				this.m_wizard.Add(new WizardTab(this.panel3, null));
				this.m_wizard.Add(new WizardTab(this.panel4, null));
				this.m_wizard.Add(new WizardTab(this.panel5, new ValidateContent(this.ValidateFinishingMethods)));

				// Find the biggest available control
				int maxWidth = int.MinValue;
				// Each panel is auto-sized to its content and the largest width and height are
				// kept. For example, panels measuring 387x67 and 640x248 make pnlWizard 640 plus
				// horizontal padding wide and 248 plus vertical padding high.
				int maxHeight = int.MinValue;
				for (int i = 0; i < this.m_wizard.Count; i++)
				{
					this.m_wizard[i].Tab.AutoSize = true;
					maxWidth = Math.Max(maxWidth, this.m_wizard[i].Tab.Width);
					maxHeight = Math.Max(maxHeight, this.m_wizard[i].Tab.Height);
				}
				// Resize the wizard control
				this.pnlWizard.Size = new System.Drawing.Size(
					maxWidth + this.pnlWizard.Padding.Left + this.pnlWizard.Padding.Right,
					maxHeight + this.pnlWizard.Padding.Top + this.pnlWizard.Padding.Bottom);
				// Each panel is then fixed to the full client area at the same location, so they
				// overlap and visibility alone decides which one shows. Each also gets the bottom
				// separator painter.
				for (int i = 0; i < this.m_wizard.Count; i++)
				{
					this.m_wizard[i].Tab.AutoSize = false;
					this.m_wizard[i].Tab.Location = this.pnlWizard.ClientRectangle.Location;
					this.m_wizard[i].Tab.Size = this.pnlWizard.ClientRectangle.Size;
					this.m_wizard[i].Tab.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
				}

                // Center content methods on specific panel
                CenterOnParent(this.tlpFinishingName);
                // Centering has to follow the resize above, because CenterOnParent works from the
                // parent panel's final size.
                CenterOnParent(this.tlpFinishingDescription);
                CenterOnParent(this.tlpFinishingSelection);
                CenterOnParent(this.tlpFinishingApplying);
                CenterOnParent(this.tlpFinishingMethods);

                // Go to first wizard step
                this.SetWizard(this.m_wizardStep = 0);

                // The form then grows or shrinks to fit the resized wizard area and the button
                // row.
                this.AutoSize = true;
                this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                this.FormBorderStyle = FormBorderStyle.FixedDialog;

                this.ResumeLayout(true);
			}
            //---
            VersionManagementBaseDlg.SetRightToLeft(this);
        }
		private void tlpWizard_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint(sender, e);
		}
		/// <summary>
		/// Draws an etched line along the bottom edge: a dark line above a light one, offset by the
		/// pen widths. With 1-pixel pens and a client Bottom of 453, the dark line falls at y=451
		/// and the light line at y=452, inside the exclusive bottom edge.
		/// </summary>
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (sender is Control)
			{
				Control ctrl = sender as Control;
				e.Graphics.DrawLine(
					System.Drawing.SystemPens.ControlDark,
					0, ctrl.ClientRectangle.Bottom - System.Drawing.SystemPens.ControlDark.Width - System.Drawing.SystemPens.ControlLight.Width,
					ctrl.ClientRectangle.Width, ctrl.ClientRectangle.Bottom - System.Drawing.SystemPens.ControlDark.Width - System.Drawing.SystemPens.ControlLight.Width);
				e.Graphics.DrawLine(
					System.Drawing.SystemPens.ControlLight,
					0, ctrl.ClientRectangle.Bottom - System.Drawing.SystemPens.ControlLight.Width,
					ctrl.ClientRectangle.Width, ctrl.ClientRectangle.Bottom - System.Drawing.SystemPens.ControlLight.Width);
			}
		}

		/// <summary>
		/// Runs the step's validator, if any, and shows its message under caption text 61515. It
		/// stays silent when the validator reported no text.
		/// </summary>
		private bool CanGoToNext(int step)
		{
			bool valid = true;
			if (this.m_wizard[step].Validate != null)
			{
				string msg = string.Empty;
				valid = this.m_wizard[step].Validate(this.m_wizard[step].Tab, ref msg);
				if (!valid)
				{
					if (!string.IsNullOrEmpty(msg))
					{
						MessageBox.Show(msg, ApplicationTexts.Global.Text(61515), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Shows only the given step, disables Prev on step 0, and shows text 61516 on Next for the
		/// last step (61514 otherwise). Layout is suspended so the panels swap visibility in a
		/// single pass.
		/// </summary>
		private void SetWizard(int step)
		{
			this.SuspendLayout();

			for (int i = 0; i < this.m_wizard.Count; i++)
			{
				this.m_wizard[i].Tab.Visible = (i == step);
			}
			this.btnPrev.Enabled = step > 0;
			if (step == this.m_wizard.Count - 1)
			{
				this.btnNext.Text = ApplicationTexts.Global.Text(61516);
			}
			else
			{
				this.btnNext.Text = ApplicationTexts.Global.Text(61514);
			}

			this.ResumeLayout(true);
		}

		/// <summary>
		/// Same etched line as OnPaint, but measured from Height. Since a client rectangle starts
		/// at 0, Height equals Bottom here.
		/// </summary>
		private void pnlCaption_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (sender is Panel)
			{
				Panel pnl = sender as Panel;
				e.Graphics.DrawLine(
					System.Drawing.SystemPens.ControlDark,
					0, pnl.ClientRectangle.Height - System.Drawing.SystemPens.ControlDark.Width - System.Drawing.SystemPens.ControlLight.Width,
					pnl.ClientRectangle.Width, pnl.ClientRectangle.Height - System.Drawing.SystemPens.ControlDark.Width - System.Drawing.SystemPens.ControlLight.Width);
				e.Graphics.DrawLine(
					System.Drawing.SystemPens.ControlLight,
					0, pnl.ClientRectangle.Height - System.Drawing.SystemPens.ControlLight.Width,
					pnl.ClientRectangle.Width, pnl.ClientRectangle.Height - System.Drawing.SystemPens.ControlLight.Width);
			}
		}

		private void btnPrev_Click(object sender, System.EventArgs e)
		{
			// On step 0 the click does nothing. Going back never runs a validator, so data already
			// entered on later steps stays in its controls.
			if (this.m_wizardStep > 0)
			{
				this.SetWizard(--this.m_wizardStep);
			}
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Moving forward requires the current step to validate. On the last step a successful
			// validation sets DialogResult.OK instead, which closes a modal form.
			if (this.m_wizardStep < this.m_wizard.Count - 1)
			{
				if (CanGoToNext(this.m_wizardStep))
				{
					this.SetWizard(++this.m_wizardStep);
				}
			}
			else if (this.m_wizardStep == this.m_wizard.Count - 1)
			{
				if (CanGoToNext(this.m_wizardStep))
				{
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The designer also assigns DialogResult.Cancel to this button, so the form closes the
			// same way without this handler.
			this.DialogResult = DialogResult.Cancel;
		}

		private void pnlWizard_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			OnPaint(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			// components holds the tooltip created with this container; disposing it releases the
			// tooltip along with the form.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.lblCaption = new System.Windows.Forms.Label();
            this.pnlCaption = new System.Windows.Forms.Panel();
            this.txtFinishingName = new System.Windows.Forms.TextBox();
            this.lblFinishingName = new System.Windows.Forms.Label();
            this.lblFinishingKind = new System.Windows.Forms.Label();
            this.lblSelection = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlpFinishingName = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tlpFinishingApplying = new System.Windows.Forms.TableLayoutPanel();
            this.tlpFinishingKind = new System.Windows.Forms.TableLayoutPanel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tlpFinishingSelection = new System.Windows.Forms.TableLayoutPanel();
            this.finishingSelectionCtrl1 = new TelbeLia.FinishingLogics.FinishingSelectionCtrl();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.pnlWizard = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tlpFinishingDescription = new System.Windows.Forms.TableLayoutPanel();
            this.lblFinishingDescription = new System.Windows.Forms.Label();
            this.txtFinishingDescription = new System.Windows.Forms.TextBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.tlpFinishingMethods = new System.Windows.Forms.TableLayoutPanel();
            this.lblMethods = new System.Windows.Forms.Label();
            this.finishingMethodsCtrl1 = new TelbeLia.FinishingLogics.FinishingMethodsCtrl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tlpButtons.SuspendLayout();
            this.pnlCaption.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tlpFinishingName.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tlpFinishingApplying.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tlpFinishingSelection.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.pnlWizard.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tlpFinishingDescription.SuspendLayout();
            this.panel5.SuspendLayout();
            this.tlpFinishingMethods.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpButtons
            // 
            this.tlpButtons.AutoSize = true;
            this.tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpButtons.ColumnCount = 3;
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpButtons.Controls.Add(this.btnCancel, 2, 0);
            this.tlpButtons.Controls.Add(this.btnNext, 1, 0);
            this.tlpButtons.Controls.Add(this.btnPrev, 0, 0);
            this.tlpButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.tlpButtons.Location = new System.Drawing.Point(465, 462);
            this.tlpButtons.Name = "tlpButtons";
            this.tlpButtons.RowCount = 1;
            this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpButtons.Size = new System.Drawing.Size(279, 33);
            this.tlpButtons.TabIndex = 12;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(189, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 27);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(96, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(87, 27);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(3, 3);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(87, 27);
            this.btnPrev.TabIndex = 13;
            this.btnPrev.Text = "< Prev";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCaption.Location = new System.Drawing.Point(13, 12);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(792, 60);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "Add finishing ";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCaption
            // 
            this.pnlCaption.BackColor = System.Drawing.Color.White;
            this.pnlCaption.Controls.Add(this.lblCaption);
            this.pnlCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCaption.Location = new System.Drawing.Point(0, 0);
            this.pnlCaption.Name = "pnlCaption";
            this.pnlCaption.Size = new System.Drawing.Size(814, 84);
            this.pnlCaption.TabIndex = 10;
            this.pnlCaption.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlCaption_Paint);
            // 
            // txtFinishingName
            // 
            this.txtFinishingName.Location = new System.Drawing.Point(3, 28);
            this.txtFinishingName.Name = "txtFinishingName";
            this.txtFinishingName.Size = new System.Drawing.Size(357, 21);
            this.txtFinishingName.TabIndex = 8;
            // 
            // lblFinishingName
            // 
            this.lblFinishingName.AutoSize = true;
            this.lblFinishingName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFinishingName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFinishingName.Location = new System.Drawing.Point(3, 3);
            this.lblFinishingName.Margin = new System.Windows.Forms.Padding(3);
            this.lblFinishingName.Name = "lblFinishingName";
            this.lblFinishingName.Size = new System.Drawing.Size(156, 19);
            this.lblFinishingName.TabIndex = 7;
            this.lblFinishingName.Text = "Enter finising name";
            // 
            // lblFinishingKind
            // 
            this.lblFinishingKind.AutoSize = true;
            this.lblFinishingKind.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblFinishingKind.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFinishingKind.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFinishingKind.Location = new System.Drawing.Point(3, 3);
            this.lblFinishingKind.Margin = new System.Windows.Forms.Padding(3);
            this.lblFinishingKind.Name = "lblFinishingKind";
            this.lblFinishingKind.Size = new System.Drawing.Size(170, 19);
            this.lblFinishingKind.TabIndex = 6;
            this.lblFinishingKind.Text = "Choice finishing kind";
            // 
            // lblSelection
            // 
            this.lblSelection.AutoSize = true;
            this.lblSelection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelection.Location = new System.Drawing.Point(3, 3);
            this.lblSelection.Margin = new System.Windows.Forms.Padding(3);
            this.lblSelection.Name = "lblSelection";
            this.lblSelection.Size = new System.Drawing.Size(198, 19);
            this.lblSelection.TabIndex = 6;
            this.lblSelection.Text = "Choice selection method";
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.tlpFinishingName);
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(387, 67);
            this.panel1.TabIndex = 18;
            // 
            // tlpFinishingName
            // 
            this.tlpFinishingName.AutoSize = true;
            this.tlpFinishingName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingName.ColumnCount = 1;
            this.tlpFinishingName.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingName.Controls.Add(this.lblFinishingName, 0, 0);
            this.tlpFinishingName.Controls.Add(this.txtFinishingName, 0, 1);
            this.tlpFinishingName.Location = new System.Drawing.Point(0, 0);
            this.tlpFinishingName.Name = "tlpFinishingName";
            this.tlpFinishingName.RowCount = 2;
            this.tlpFinishingName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingName.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingName.Size = new System.Drawing.Size(363, 52);
            this.tlpFinishingName.TabIndex = 9;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this.tlpFinishingApplying);
            this.panel3.Location = new System.Drawing.Point(576, 144);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(224, 56);
            this.panel3.TabIndex = 19;
            // 
            // tlpFinishingApplying
            // 
            this.tlpFinishingApplying.AutoSize = true;
            this.tlpFinishingApplying.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingApplying.ColumnCount = 1;
            this.tlpFinishingApplying.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingApplying.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpFinishingApplying.Controls.Add(this.lblFinishingKind, 0, 0);
            this.tlpFinishingApplying.Controls.Add(this.tlpFinishingKind, 0, 1);
            this.tlpFinishingApplying.Location = new System.Drawing.Point(0, 0);
            this.tlpFinishingApplying.Name = "tlpFinishingApplying";
            this.tlpFinishingApplying.RowCount = 2;
            this.tlpFinishingApplying.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingApplying.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingApplying.Size = new System.Drawing.Size(176, 50);
            this.tlpFinishingApplying.TabIndex = 22;
            // 
            // tlpFinishingKind
            // 
            this.tlpFinishingKind.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingKind.ColumnCount = 1;
            this.tlpFinishingKind.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingKind.Location = new System.Drawing.Point(3, 28);
            this.tlpFinishingKind.Name = "tlpFinishingKind";
            this.tlpFinishingKind.RowCount = 1;
            this.tlpFinishingKind.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingKind.Size = new System.Drawing.Size(117, 19);
            this.tlpFinishingKind.TabIndex = 13;
            // 
            // panel4
            // 
            this.panel4.AutoSize = true;
            this.panel4.Controls.Add(this.tlpFinishingSelection);
            this.panel4.Location = new System.Drawing.Point(8, 80);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(353, 87);
            this.panel4.TabIndex = 20;
            // 
            // tlpFinishingSelection
            // 
            this.tlpFinishingSelection.AutoSize = true;
            this.tlpFinishingSelection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingSelection.ColumnCount = 1;
            this.tlpFinishingSelection.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingSelection.Controls.Add(this.lblSelection, 0, 0);
            this.tlpFinishingSelection.Controls.Add(this.finishingSelectionCtrl1, 0, 1);
            this.tlpFinishingSelection.Location = new System.Drawing.Point(0, 0);
            this.tlpFinishingSelection.Name = "tlpFinishingSelection";
            this.tlpFinishingSelection.RowCount = 2;
            this.tlpFinishingSelection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingSelection.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingSelection.Size = new System.Drawing.Size(350, 84);
            this.tlpFinishingSelection.TabIndex = 22;
            // 
            // finishingSelectionCtrl1
            // 
            this.finishingSelectionCtrl1.AutoSize = true;
            this.finishingSelectionCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.finishingSelectionCtrl1.Location = new System.Drawing.Point(3, 28);
            this.finishingSelectionCtrl1.Name = "finishingSelectionCtrl1";
            this.finishingSelectionCtrl1.Selection = TelbeLia.FinishingLogics.Selection.Single;
            this.finishingSelectionCtrl1.Size = new System.Drawing.Size(344, 53);
            this.finishingSelectionCtrl1.TabIndex = 7;
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSize = true;
            this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.Controls.Add(this.pnlWizard, 0, 0);
            this.tlpMain.Controls.Add(this.tlpButtons, 0, 1);
            this.tlpMain.Location = new System.Drawing.Point(0, 84);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 2;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.Size = new System.Drawing.Size(747, 498);
            this.tlpMain.TabIndex = 23;
            // 
            // pnlWizard
            // 
            this.pnlWizard.Controls.Add(this.panel2);
            this.pnlWizard.Controls.Add(this.panel5);
            this.pnlWizard.Controls.Add(this.panel4);
            this.pnlWizard.Controls.Add(this.panel3);
            this.pnlWizard.Controls.Add(this.panel1);
            this.pnlWizard.Location = new System.Drawing.Point(3, 3);
            this.pnlWizard.Name = "pnlWizard";
            this.pnlWizard.Size = new System.Drawing.Size(741, 453);
            this.pnlWizard.TabIndex = 24;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tlpFinishingDescription);
            this.panel2.Location = new System.Drawing.Point(400, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 100);
            this.panel2.TabIndex = 23;
            // 
            // tlpFinishingDescription
            // 
            this.tlpFinishingDescription.AutoSize = true;
            this.tlpFinishingDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingDescription.ColumnCount = 1;
            this.tlpFinishingDescription.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingDescription.Controls.Add(this.lblFinishingDescription, 0, 0);
            this.tlpFinishingDescription.Controls.Add(this.txtFinishingDescription, 0, 1);
            this.tlpFinishingDescription.Location = new System.Drawing.Point(0, 0);
            this.tlpFinishingDescription.Name = "tlpFinishingDescription";
            this.tlpFinishingDescription.RowCount = 2;
            this.tlpFinishingDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingDescription.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingDescription.Size = new System.Drawing.Size(363, 52);
            this.tlpFinishingDescription.TabIndex = 22;
            // 
            // lblFinishingDescription
            // 
            this.lblFinishingDescription.AutoSize = true;
            this.lblFinishingDescription.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFinishingDescription.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFinishingDescription.Location = new System.Drawing.Point(3, 3);
            this.lblFinishingDescription.Margin = new System.Windows.Forms.Padding(3);
            this.lblFinishingDescription.Name = "lblFinishingDescription";
            this.lblFinishingDescription.Size = new System.Drawing.Size(200, 19);
            this.lblFinishingDescription.TabIndex = 7;
            this.lblFinishingDescription.Text = "Enter finising description";
            // 
            // txtFinishingDescription
            // 
            this.txtFinishingDescription.Location = new System.Drawing.Point(3, 28);
            this.txtFinishingDescription.Name = "txtFinishingDescription";
            this.txtFinishingDescription.Size = new System.Drawing.Size(357, 21);
            this.txtFinishingDescription.TabIndex = 8;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.tlpFinishingMethods);
            this.panel5.Location = new System.Drawing.Point(8, 192);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(640, 248);
            this.panel5.TabIndex = 21;
            // 
            // tlpFinishingMethods
            // 
            this.tlpFinishingMethods.AutoSize = true;
            this.tlpFinishingMethods.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpFinishingMethods.ColumnCount = 1;
            this.tlpFinishingMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpFinishingMethods.Controls.Add(this.lblMethods, 0, 0);
            this.tlpFinishingMethods.Controls.Add(this.finishingMethodsCtrl1, 0, 1);
            this.tlpFinishingMethods.Location = new System.Drawing.Point(0, 0);
            this.tlpFinishingMethods.Name = "tlpFinishingMethods";
            this.tlpFinishingMethods.RowCount = 2;
            this.tlpFinishingMethods.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingMethods.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpFinishingMethods.Size = new System.Drawing.Size(616, 226);
            this.tlpFinishingMethods.TabIndex = 22;
            // 
            // lblMethods
            // 
            this.lblMethods.AutoSize = true;
            this.lblMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMethods.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMethods.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMethods.Location = new System.Drawing.Point(3, 3);
            this.lblMethods.Margin = new System.Windows.Forms.Padding(3);
            this.lblMethods.Name = "lblMethods";
            this.lblMethods.Size = new System.Drawing.Size(610, 19);
            this.lblMethods.TabIndex = 16;
            this.lblMethods.Text = "Methods";
            // 
            // finishingMethodsCtrl1
            // 
            this.finishingMethodsCtrl1.AutoSize = true;
            this.finishingMethodsCtrl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.finishingMethodsCtrl1.Location = new System.Drawing.Point(3, 28);
            this.finishingMethodsCtrl1.Name = "finishingMethodsCtrl1";
            this.finishingMethodsCtrl1.Size = new System.Drawing.Size(610, 195);
            this.finishingMethodsCtrl1.TabIndex = 17;
            // 
            // FinishingWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(814, 680);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.pnlCaption);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinishingWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add finishing";
            this.tlpButtons.ResumeLayout(false);
            this.pnlCaption.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tlpFinishingName.ResumeLayout(false);
            this.tlpFinishingName.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tlpFinishingApplying.ResumeLayout(false);
            this.tlpFinishingApplying.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.tlpFinishingSelection.ResumeLayout(false);
            this.tlpFinishingSelection.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.pnlWizard.ResumeLayout(false);
            this.pnlWizard.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tlpFinishingDescription.ResumeLayout(false);
            this.tlpFinishingDescription.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.tlpFinishingMethods.ResumeLayout(false);
            this.tlpFinishingMethods.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
