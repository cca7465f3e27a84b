/*
 * Shows a modal one-line text prompt whose caption, label and starting answer come from the
 * constructor; button texts and right-to-left layout follow ApplicationTexts.Global when it is
 * set. OK closes only for a non-empty trimmed answer or when empty answers are allowed, otherwise
 * it shows the error text and stays open; Cancel or Esc always closes. Callers read Answer after
 * ShowDialog returns.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace TelbeLia.Utilities
{
  public class InputStringDlg : System.Windows.Forms.Form
  {
    public Button okBtn;
    public Button cancelBtn;
    public Label labelCtl;
    public TextBox textCtl;
    
    public string Answer
    {
      get
      {
        return textCtl.Text;
      }
      set
      {
        textCtl.Text = value;
      }
    }

		/// <summary>
		/// When false, OK refuses an answer that is empty after trimming.
		/// </summary>
		protected bool m_allowEmpty=true;
		protected string m_errorText="";

    private System.ComponentModel.Container components = null;

    public InputStringDlg(string caption, string label, string answer, bool allowEmpty, string errorText)
    {
      InitializeComponent();
      Text = caption;
      labelCtl.Text = label;
      textCtl.Text = answer;
			m_allowEmpty = allowEmpty;
			m_errorText = errorText;
      if(ApplicationTexts.Global!=null)
      {
        okBtn.Text = ApplicationTexts.Global.Text(8);
        cancelBtn.Text = ApplicationTexts.Global.Text(5);
        if(ApplicationTexts.Global.RightToLeft)
        {
          labelCtl.RightToLeft = RightToLeft.Yes;
          textCtl.RightToLeft = RightToLeft.Yes;
        }
      }

    }

    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams cp = base.CreateParams;
        if(ApplicationTexts.Global!=null)
        {
          if(ApplicationTexts.Global.RightToLeft)
          {
            // Applied only outside the designer and only for right-to-left texts.
            if (!this.DesignMode)
              cp.ExStyle |= (0x400000 | 0x100000);
          }
        }
        return cp;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.okBtn = new System.Windows.Forms.Button();
      this.cancelBtn = new System.Windows.Forms.Button();
      this.labelCtl = new System.Windows.Forms.Label();
      this.textCtl = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // okBtn
      // 
      this.okBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.okBtn.Location = new System.Drawing.Point(123, 72);
      this.okBtn.Name = "okBtn";
      this.okBtn.Size = new System.Drawing.Size(75, 23);
      this.okBtn.TabIndex = 1;
      this.okBtn.Text = "OK";
      this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
      // 
      // cancelBtn
      // 
      this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelBtn.Location = new System.Drawing.Point(203, 72);
      this.cancelBtn.Name = "cancelBtn";
      this.cancelBtn.Size = new System.Drawing.Size(75, 23);
      this.cancelBtn.TabIndex = 2;
      this.cancelBtn.Text = "Cancel";
      // 
      // labelCtl
      // 
      this.labelCtl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelCtl.Location = new System.Drawing.Point(8, 8);
      this.labelCtl.Name = "labelCtl";
      this.labelCtl.Size = new System.Drawing.Size(384, 16);
      this.labelCtl.TabIndex = 2;
      this.labelCtl.Text = "label1";
      // 
      // textCtl
      // 
      this.textCtl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textCtl.Location = new System.Drawing.Point(8, 32);
      this.textCtl.Name = "textCtl";
      this.textCtl.Size = new System.Drawing.Size(384, 20);
      this.textCtl.TabIndex = 0;
      // 
      // InputStringDlg
      // 
      this.AcceptButton = this.okBtn;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.cancelBtn;
      this.ClientSize = new System.Drawing.Size(400, 106);
      this.ControlBox = false;
      this.Controls.Add(this.textCtl);
      this.Controls.Add(this.labelCtl);
      this.Controls.Add(this.cancelBtn);
      this.Controls.Add(this.okBtn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "InputStringDlg";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "InputStringDlg";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private void okBtn_Click(object sender, System.EventArgs e)
    {
			// The assignment trims the box in place before the test, so Answer returns the trimmed
			// text: "  ab " becomes "ab", while "   " becomes empty and is refused when
			// m_allowEmpty is false.
			if(!String.IsNullOrEmpty(textCtl.Text=textCtl.Text.Trim()) || m_allowEmpty)
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(m_errorText,ApplicationTexts.Global!=null ? ApplicationTexts.Global.Text(2) : Text); 
			}
    }
  }
}
