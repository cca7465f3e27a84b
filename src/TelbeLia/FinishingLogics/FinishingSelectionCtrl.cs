using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelbeLia.FinishingLogics
{
	/// <summary>
	/// Chooses how the methods of a finishing are picked at order time: one of them (Single) or
	/// any of them (Multiple). Used by the finishing wizard and the finishing edit dialog.
	/// </summary>
	public class FinishingSelectionCtrl : UserControl
	{
		private RadioButton rbSingle;
		private RadioButton rbMultiple;
		private System.ComponentModel.IContainer components = null;

		public FinishingSelectionCtrl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The checked selection mode.
		/// </summary>
		public Selection Selection
		{
			get { return rbMultiple.Checked ? Selection.Multiple : Selection.Single; }
			set
			{
				rbSingle.Checked = (value == Selection.Single);
				rbMultiple.Checked = (value == Selection.Multiple);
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.rbSingle = new System.Windows.Forms.RadioButton();
			this.rbMultiple = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			//
			// rbSingle
			//
			this.rbSingle.AutoSize = true;
			this.rbSingle.Checked = true;
			this.rbSingle.Location = new System.Drawing.Point(3, 3);
			this.rbSingle.Name = "rbSingle";
			this.rbSingle.TabIndex = 0;
			this.rbSingle.TabStop = true;
			this.rbSingle.Text = "Single choice: one method of the finishing";
			this.rbSingle.UseVisualStyleBackColor = true;
			//
			// rbMultiple
			//
			this.rbMultiple.AutoSize = true;
			this.rbMultiple.Location = new System.Drawing.Point(3, 28);
			this.rbMultiple.Name = "rbMultiple";
			this.rbMultiple.TabIndex = 1;
			this.rbMultiple.Text = "Multiple choice: any methods of the finishing";
			this.rbMultiple.UseVisualStyleBackColor = true;
			//
			// FinishingSelectionCtrl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rbSingle);
			this.Controls.Add(this.rbMultiple);
			this.Name = "FinishingSelectionCtrl";
			this.Size = new System.Drawing.Size(344, 53);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
