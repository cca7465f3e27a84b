/*
 * A modal dialog that asks which part of a multiple background to set: the left page, the right
 * page, or the whole double page. The constructor applies localized texts and optional
 * right-to-left mirroring. It disables the choices whose target template is a picture that is
 * read-only or fixed-size. Each choice button records its selection in fields exposed as read-only
 * properties, sets DialogResult to OK, and closes the dialog.
 */
using System;
using TelbeLia.Files;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class SelectMultipleBgItemDlg : System.Windows.Forms.Form
	{
		#region Private Variables
		/// <summary>
		/// Until a button is clicked, these report Center with every side flag false.
		/// </summary>
		private BgFileElement.MultipleBgItemType m_multipleBgItemType = BgFileElement.MultipleBgItemType.Center;
		private bool m_wholePage = false;
		private bool m_leftSide = false;
		private bool m_rightSide = false;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Only a background of type Multiple has its buttons restricted. Any other type leaves all
		/// three enabled.
		/// </summary>
		public SelectMultipleBgItemDlg(BgFileElement bgFileElement)
			:base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ApplicationTexts.Global.SetDialogTexts(this);
			// set right to left if necessary
			if(ApplicationTexts.Global.RightToLeft)
			{
				// make all controls right to left
				for(int i=0; i<this.Controls.Count; i++)
				{
					Control control = this.Controls[i];
					control.RightToLeft = RightToLeft.Yes;
				}
				// swap two buttons left and right
				int pos = button1.Left;
				// Swaps the left and right page buttons so they match the mirrored reading order.
				button1.Left = button2.Left;
				button2.Left = pos;
			}
			// enable disable the items
			if(bgFileElement.Type == BgFileElement.BgType.Multiple)
			{
				// With a centre layout, a locked centre picture disables both single-page buttons
				// and leaves only the double-page choice.
				if( bgFileElement.Layout == BgFileElement.MultipleBgLayout.Center )
				{
					// the left page disabled
					if( bgFileElement.Center.Template != null && 
						bgFileElement.Center.Template is TelbeLia.Files.PicInstance )
					{
						if( bgFileElement.Center.Template.EditType == TelbeLia.Files.EditTypes.ReadOnly || 
							bgFileElement.Center.Template.EditType == TelbeLia.Files.EditTypes.FixedSize )
						{
							button1.Enabled = button2.Enabled = false;
						}
					}
				}
				else if( bgFileElement.Layout == BgFileElement.MultipleBgLayout.LeftRight )
				{
					// A locked left picture rules out both the left page and the double page.
					if( bgFileElement.Left.Template != null && 
						bgFileElement.Left.Template is TelbeLia.Files.PicInstance )
					{
						if( bgFileElement.Left.Template.EditType == TelbeLia.Files.EditTypes.ReadOnly || 
							bgFileElement.Left.Template.EditType == TelbeLia.Files.EditTypes.FixedSize )
						{
							button1.Enabled = button3.Enabled = false;
						}
					}
					// A locked right picture rules out both the right page and the double page.
					// With both sides locked, every choice is disabled.
					if( bgFileElement.Right.Template != null && 
						bgFileElement.Right.Template is TelbeLia.Files.PicInstance )
					{
						if( bgFileElement.Right.Template.EditType == TelbeLia.Files.EditTypes.ReadOnly || 
							bgFileElement.Right.Template.EditType == TelbeLia.Files.EditTypes.FixedSize )
						{
							button2.Enabled = button3.Enabled = false;
						}
					}
				}
				else	// should never come here
				{
					button1.Enabled = button2.Enabled = button3.Enabled = false;
				}
			}	// end of if set is multiple
		}

		/// <summary>
		/// For the design
		/// </summary>
		/// <param name="forTexts"></param>
		public SelectMultipleBgItemDlg(bool forTexts)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Overriden Properties and Methods

		/// <summary>
		/// Mirrors the window layout for right-to-left texts without passing that mirroring on to
		/// child windows. The check is skipped in the designer and when no global texts are loaded.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				if(!DesignMode && ApplicationTexts.Global != null)
				{
					if(ApplicationTexts.Global.RightToLeft)
						cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
				}
				return cp;
			}
		}
		#endregion

		#region Public Properties
		public BgFileElement.MultipleBgItemType ItemType
		{
			get
			{
				return m_multipleBgItemType;
			}
		}

		public bool WholePageBackground
		{
			get 
			{
				return m_wholePage;
			}
		}

		public bool LeftSideBackground
		{
			get
			{
				return m_leftSide;
			}
		}

		public bool RightSideBackground
		{
			get
			{
				return m_rightSide;
			}
		}
		#endregion

		#region event handlers

		/// <summary>
		/// Each choice sets exactly one side flag together with the matching item type.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			m_multipleBgItemType = BgFileElement.MultipleBgItemType.Left;
			m_leftSide = true;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			m_multipleBgItemType = BgFileElement.MultipleBgItemType.Right;
			m_rightSide = true;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The double page maps to the Center item type and is told apart by WholePageBackground.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			m_wholePage = true;
			m_multipleBgItemType = BgFileElement.MultipleBgItemType.Center;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}


		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(214, 174);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(208, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Visible = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(10, 72);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(157, 34);
			this.button1.TabIndex = 6;
			this.button1.Text = "Left page";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(173, 72);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(157, 34);
			this.button2.TabIndex = 7;
			this.button2.Text = "Right page";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(10, 32);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(320, 34);
			this.button3.TabIndex = 8;
			this.button3.Text = "Double page";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(11, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(320, 15);
			this.label1.TabIndex = 9;
			this.label1.Text = "Set background for:";
			// 
			// SelectMultipleBgItemDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(340, 115);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectMultipleBgItemDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Set background";
			this.ResumeLayout(false);

		}
		#endregion

		#region Win32 constants
		private const int WS_EX_LAYOUTRTL = 0x400000; //Right to left layout
		private const int WS_EX_NOINHERITLAYOUT = 0x100000; //Doesn't pass Parent's RTL to child.
		#endregion
	}
}
