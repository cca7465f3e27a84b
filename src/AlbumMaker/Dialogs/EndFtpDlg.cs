/*
 * Shows the payment web page for the current album order in an embedded browser, and the user
 * closes it with Continue when done. The constructors apply the localized dialog texts and, in
 * right-to-left mode, set RightToLeft on every control except the browser, while CreateParams
 * mirrors the native window itself. OnLoad sizes the form to a maximized window, then navigates
 * only when the common data, its local config and a non-empty pay URL all exist and the internet
 * check succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlbumMaker.Dialogs
{
	public class EndFtpDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Extended style that mirrors the window layout right-to-left; it is paired with the next
		/// flag so that child windows do not inherit the mirroring.
		/// </summary>
		private const int WS_EX_LAYOUTRTL = 0x400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x100000;
		private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Button okBtn;
		private System.Windows.Forms.Label caption2Ctl;
		/// <summary>
		/// OnLoad reads this, so it must be set before the dialog is shown; the parameterless
		/// constructors leave it null and no page is loaded.
		/// </summary>
		public AlbumMaker.Utils.CommonData m_commonData = null;
		private System.Windows.Forms.WebBrowser webBrowser;
		private System.ComponentModel.Container components = null;

		public EndFtpDlg(Utils.CommonData commonData)
		{
			InitializeComponent();
			TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
			for (var i=0; i<this.Controls.Count; i++)
			{
				var c = this.Controls[i];
				// The browser is skipped so the hosted web page keeps its own text direction.
				if(c is WebBrowser) continue;
				if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
			   		c.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}		
			m_commonData = commonData;
		}
		public EndFtpDlg()
		{
			InitializeComponent();
			TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(this);
			for (var i=0; i<this.Controls.Count; i++)
			{
				var c = this.Controls[i];
				if(c is WebBrowser) continue;
				if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
			   		c.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			}		
		}
		/// <summary>
		/// Skips both the localized texts and the right-to-left pass; the parameter is never read.
		/// </summary>
		public EndFtpDlg(bool texts)
		{
			InitializeComponent();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// The property is read when the handle is created, so the flags reach the native
				// window; the checks keep the designer and a missing global texts object on the
				// normal left-to-right path.
				if(!DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
					if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
					{
						cp.ExStyle |= (WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT);
						this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
			this.caption2Ctl = new System.Windows.Forms.Label();
			this.webBrowser = new System.Windows.Forms.WebBrowser();
			this.SuspendLayout();
			// 
			// cancelBtn
			// 
			this.cancelBtn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelBtn.Location = new System.Drawing.Point(1023, 688);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(88, 23);
			this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "Cancel";
			this.cancelBtn.Visible = false;
            this.cancelBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.okBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okBtn.Location = new System.Drawing.Point(1001, 676);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(88, 23);
            this.okBtn.TabIndex = 5;
            this.okBtn.Text = "Continue";
            this.okBtn.Click += new System.EventHandler(this.payed_Click);
			// 
			// caption2Ctl
			// 
			this.caption2Ctl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.caption2Ctl.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.caption2Ctl.Location = new System.Drawing.Point(12, 649);
			this.caption2Ctl.Name = "caption2Ctl";
			this.caption2Ctl.Size = new System.Drawing.Size(1077, 24);
			this.caption2Ctl.TabIndex = 4;
			this.caption2Ctl.Text = "When you are done, click on the 'Continue' button";
			this.caption2Ctl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// webBrowser
			// 
			this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
			 | System.Windows.Forms.AnchorStyles.Right)));
			this.webBrowser.Location = new System.Drawing.Point(-2, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.Size = new System.Drawing.Size(1100, 645);
			this.webBrowser.TabIndex = 7;
			// 
			// EndFtpDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1101, 709);
			this.Controls.Add(this.webBrowser);
			this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
			this.Controls.Add(this.caption2Ctl);
			this.Name = "EndFtpDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Payment";
			this.ResumeLayout(false);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			// The size is set before base.OnLoad so that Load handlers see the final size.
			Size = SystemInformation.PrimaryMonitorMaximizedWindowSize;
			base.OnLoad(e);
			if(m_commonData != null)
				if(m_commonData.LocalConfig != null)
					if(!string.IsNullOrEmpty(m_commonData.LocalConfig.FtpPayUrl))
						if(Utils.GeneralUtils.TryToConnectToInternet())
						    try
						    {
						        // FtpPayUrl is a composite format pattern. For example, a pattern
						        // ending in "?order={0}" with order number 1234 ends in
						        // "?order=1234". A bad pattern or URI throws, is caught below, and
						        // leaves the browser blank.
						        webBrowser.Navigate(new Uri(string.Format(m_commonData.LocalConfig.FtpPayUrl, m_commonData.AlbumOrderData.OrderData.Number)));
						    }
						    catch(Exception ex)
						    {
						        System.Diagnostics.Debug.Write(ex.Message);
						    }
		}
		private void payed_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes a modal form, and ShowDialog returns this value.
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
		
		private void closeBtn_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}
   	}
}
