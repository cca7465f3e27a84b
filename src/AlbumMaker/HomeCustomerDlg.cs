/*
 * A modal dialog that gathers a customer's name, contact and address details through the embedded
 * homeCustomerEditCtrl. Nearly every public property passes straight through to that control, so
 * callers set values before showing the dialog and read them back afterwards. The constructor
 * builds the controls first. InitializeDialog then applies configured colors, header, logo and
 * footer images, right-to-left mirroring and localized captions. Closing with OK is refused until
 * the edit control validates, and the two bitmaps the form composes itself are released in
 * Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace AlbumMaker
{
	public class HomeCustomerDlg : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Top panel image rescaled to pboxTop's client size; created and owned by this form,
		/// reused as the backdrop for the logo, and disposed in Dispose.
		/// </summary>
		private Bitmap topPanelBitmap;
		/// <summary>
		/// Composed logo image (header backdrop plus centered logo); owned by this form and
		/// disposed in Dispose.
		/// </summary>
		private Bitmap logoPanelBitmap;
		public System.Windows.Forms.PictureBox pboxTop;
		public System.Windows.Forms.PictureBox pboxBottom;
		public System.Windows.Forms.PictureBox pboxLogo;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnCancel;
		public HomeCustomerEditCtrl homeCustomerEditCtrl;

		/// <summary>
		/// Color.Empty from GetElementColor means the key has no value, so the designer color is
		/// kept in that case.
		/// </summary>
		protected void CustomizationMainArea()
		{
			Color color;

			// Set the background color for the main page area
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor(@"Wizards.MainArea.MainAreaBackColor")) != Color.Empty)
			{
				BackColor = color;
			}

			// Set the text color for the main page area
			if ((color = AlbumMakerRuntimeEnvironment.GetElementColor(@"Wizards.MainArea.MainAreaTextColor")) != Color.Empty)
			{
				this.ForeColor = color;
			}
		}
		/// <summary>
		/// Pass-through to the edit control, which holds the value; the designer sets each Valid
		/// flag to true.
		/// </summary>
		public bool ValidState
		{
			get { return homeCustomerEditCtrl.ValidState; }
			set { homeCustomerEditCtrl.ValidState = value; }
		}
		public bool ValidCountry
		{
			get{ return homeCustomerEditCtrl.ValidCountry; }
			set { homeCustomerEditCtrl.ValidCountry = value; }
		}
		public bool ValidZip
		{
			get { return homeCustomerEditCtrl.ValidZip; }
			set { homeCustomerEditCtrl.ValidZip = value; }
		}
		public bool ValidPhone2
		{
			get { return homeCustomerEditCtrl.ValidPhone2; }
			set { homeCustomerEditCtrl.ValidPhone2 = value; }
		}
		public bool ValidEmail
		{
			get { return homeCustomerEditCtrl.ValidEmail; }
			set { homeCustomerEditCtrl.ValidEmail = value; }
		}
		public bool AllowBirthDate
		{
			get { return homeCustomerEditCtrl.AllowBirthDate;}
			set { homeCustomerEditCtrl.AllowBirthDate = value;}
		}
		private void InitializeDialog()
		{
			Color color;
			Image image = null;
			
			// Customize main page layout
			CustomizationMainArea();
			
			// Set top image and store it for later use (used for setting header icon)
			Bitmap tempTopImage = null;
			// The assignment inside the condition makes the box visible only when an image is
			// configured; with no image the box stays hidden and no bitmap is created.
			if((pboxTop.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage(@"Wizards.HeaderFooter.TopPanel")) != null)) == true)
			{
				if(this.RightToLeft == RightToLeft.Yes)
				{
					// Mirrors the box horizontally: Left = parent width - old Right. With the
					// client width 493 and the box spanning 0..980, Left becomes -487, which puts
					// its right edge at 493.
					pboxTop.Left = pboxTop.Parent.ClientRectangle.Width - pboxTop.Right;
				}
				// Resize image properly
				tempTopImage = new Bitmap(pboxTop.ClientRectangle.Width, pboxTop.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(tempTopImage);
				g.DrawImage(image, new Rectangle(0, 0, tempTopImage.Width, tempTopImage.Height), 
					new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
				g.Dispose();
				pboxTop.Image = tempTopImage;
				topPanelBitmap = tempTopImage;
			}

			if ((pboxLogo.Visible = ((image = AlbumMakerRuntimeEnvironment.GetElementImage(@"Wizards.HeaderFooter.LogoPanel")) != null)) == true)
			{
				Bitmap tempHeaderImage = new Bitmap(pboxLogo.ClientRectangle.Width, pboxLogo.ClientRectangle.Height);
				Graphics g = Graphics.FromImage(tempHeaderImage);
				
				// Get the icon on the right
				if(tempTopImage != null)
				{
					g.DrawImage(tempTopImage, new Rectangle(0, 0, tempHeaderImage.Width, tempHeaderImage.Height), 
									new Rectangle(pboxLogo.Bounds.X, pboxLogo.Bounds.Y, tempHeaderImage.Width, tempHeaderImage.Height), GraphicsUnit.Pixel);
				}
				// Draw logo
				g.DrawImage(image, new Rectangle (Math.Max(0, (tempHeaderImage.Width - image.Width) / 2), Math.Max(0, (tempHeaderImage.Height - image.Height) / 2), Math.Min(tempHeaderImage.Width, image.Width), Math.Min(tempHeaderImage.Height, image.Height)),
					new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
				g.Dispose();
				
				pboxLogo.Image = tempHeaderImage;
				logoPanelBitmap = tempHeaderImage;
				
				// Mirroring happens after drawing, so the source rectangle above used the
				// unmirrored position; with x = 8, width 234 and parent width 493 the new x is
				// 251.
				if(this.RightToLeft == RightToLeft.Yes)
				{
					pboxLogo.Location = new Point(pboxLogo.Parent.ClientRectangle.Width - pboxLogo.Width - pboxLogo.Location.X, pboxLogo.Location.Y);
				}
			}

			// The bottom image is assigned as returned, with no copy, and scaled by StretchImage;
			// it is not kept in a field, so Dispose here does not release it.
			if ((pboxBottom.Visible = ((pboxBottom.Image = AlbumMakerRuntimeEnvironment.GetElementImage(@"Wizards.HeaderFooter.BottomPanel")) != null)) == true)
			{
				if(this.RightToLeft == RightToLeft.Yes)
				{
					pboxBottom.Left = pboxBottom.Parent.ClientRectangle.Width - pboxBottom.Right;
				}
			}

			// change the dialog's layout directions to RTL if required
			if( (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft) != false)
			{
				for(int i=0; i < this.Controls.Count; i++)
					this.Controls[i].RightToLeft = RightToLeft.Yes;
			}

			
			// update texts when running (not in the designer)
			if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
			{
				Text 		 = TelbeLia.Utilities.ApplicationTexts.Global.Text(63113);
				btnOK.Text	 = TelbeLia.Utilities.ApplicationTexts.Global.Text(63056);
				btnCancel.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63057);
			}
		}
		/// <summary>
		/// InitializeComponent must run first because InitializeDialog reads control sizes, bounds
		/// and Parent.
		/// </summary>
		public HomeCustomerDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeDialog();
		}

		/// <summary>
		/// Win32 class style for a drop shadow, and extended styles for mirrored layout that child
		/// windows do not inherit.
		/// </summary>
		private const int CS_DROPSHADOW = 0x00020000;
		private const int WS_EX_LAYOUTRTL = 0x00400000;
        	private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
		/// <summary>
		/// Read when the window handle is created. Outside the designer it adds the shadow. When
		/// the global texts say right-to-left, it also mirrors the window and sets RightToLeft, and
		/// it skips that step if ApplicationTexts.Global is null.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get 
			{
				CreateParams cp = base.CreateParams;
				if(!DesignMode)
				{
					cp.ClassStyle |= CS_DROPSHADOW;
					if(ApplicationTexts.Global != null)
					{
						if(ApplicationTexts.Global.RightToLeft == true)
						{
							cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
							RightToLeft = RightToLeft.Yes;
						}//if(ApplicationTexts.Global.RightToLeft == true)
					}//if(ApplicationTexts.Global != null)
				}//if(!DesignMode)
				return cp;
			}//get
		}//protected override CreateParams CreateParams

		/// <summary>
		/// Each owned bitmap is detached from its picture box before it is disposed, so the box
		/// never keeps a reference to a disposed image.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (topPanelBitmap != null)
				{
					if (pboxTop.Image == topPanelBitmap)
						pboxTop.Image = null;
					topPanelBitmap.Dispose();
					topPanelBitmap = null;
				}
				if (logoPanelBitmap != null)
				{
					if (pboxLogo.Image == logoPanelBitmap)
						pboxLogo.Image = null;
					logoPanelBitmap.Dispose();
					logoPanelBitmap = null;
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Only an OK result is validated; any other result closes without checking the data.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			if(DialogResult == DialogResult.OK)
			{
				// If validation fails, the close is cancelled and the dialog stays open with the
				// entered data.
				e.Cancel = !IsCustomerDataValid();
			}
		}
		/// <summary>
		/// Returns whatever the edit control's ValidateControl reports.
		/// </summary>
		public bool IsCustomerDataValid()
		{
			return homeCustomerEditCtrl.ValidateControl();
		}
		/// <summary>
		/// The DateTime constructor throws ArgumentOutOfRangeException for an impossible date, for
		/// example day 30 in February, so out-of-range values never reach BirthDate.
		/// </summary>
		public void SetBirthDate(int year, int month, int day)
		{
			BirthDate = new System.DateTime(year, month, day);
		}
		
		/// <summary>
		/// Layout sets the client size to 493x449, while pboxTop and pboxBottom are 980 wide, so
		/// their images extend past the right edge; the RTL code in InitializeDialog mirrors them
		/// from these positions.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.pboxLogo = new System.Windows.Forms.PictureBox();
			this.pboxBottom = new System.Windows.Forms.PictureBox();
			this.pboxTop = new System.Windows.Forms.PictureBox();
			this.homeCustomerEditCtrl = new AlbumMaker.HomeCustomerEditCtrl();
			((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxTop)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(416, 408);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 28;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(336, 408);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 27;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// pboxLogo
			// 
			this.pboxLogo.BackColor = System.Drawing.Color.White;
			this.pboxLogo.Location = new System.Drawing.Point(8, 8);
			this.pboxLogo.Name = "pboxLogo";
			this.pboxLogo.Size = new System.Drawing.Size(234, 55);
			this.pboxLogo.TabIndex = 10;
			this.pboxLogo.TabStop = false;
			// 
			// pboxBottom
			// 
			this.pboxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pboxBottom.Location = new System.Drawing.Point(0, 434);
			this.pboxBottom.Name = "pboxBottom";
			this.pboxBottom.Size = new System.Drawing.Size(980, 17);
			this.pboxBottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pboxBottom.TabIndex = 9;
			this.pboxBottom.TabStop = false;
			// 
			// pboxTop
			// 
			this.pboxTop.Location = new System.Drawing.Point(0, 0);
			this.pboxTop.Name = "pboxTop";
			this.pboxTop.Size = new System.Drawing.Size(980, 71);
			this.pboxTop.TabIndex = 8;
			this.pboxTop.TabStop = false;
			// 
			// homeCustomerEditCtrl
			// 
			this.homeCustomerEditCtrl.AllowBirthDate = true;
			this.homeCustomerEditCtrl.BirthDate = new System.DateTime(2012, 10, 30, 13, 6, 24, 573);
			this.homeCustomerEditCtrl.City = "";
			this.homeCustomerEditCtrl.Countries = null;
			this.homeCustomerEditCtrl.CountreisStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.homeCustomerEditCtrl.Country = "";
			this.homeCustomerEditCtrl.Email = "";
			this.homeCustomerEditCtrl.FirstName = "";
			this.homeCustomerEditCtrl.LastName = "";
			this.homeCustomerEditCtrl.Location = new System.Drawing.Point(8, 80);
			this.homeCustomerEditCtrl.MiddleName = "";
			this.homeCustomerEditCtrl.Name = "homeCustomerEditCtrl";
			this.homeCustomerEditCtrl.Neighborhood = "";
			this.homeCustomerEditCtrl.Phone1 = "";
			this.homeCustomerEditCtrl.Phone2 = "";
			this.homeCustomerEditCtrl.Size = new System.Drawing.Size(480, 312);
			this.homeCustomerEditCtrl.State = "";
			this.homeCustomerEditCtrl.Street = "";
			this.homeCustomerEditCtrl.TabIndex = 29;
			this.homeCustomerEditCtrl.Title = "";
			this.homeCustomerEditCtrl.Titles = null;
			this.homeCustomerEditCtrl.ValidCountry = true;
			this.homeCustomerEditCtrl.ValidEmail = true;
			this.homeCustomerEditCtrl.ValidPhone2 = true;
			this.homeCustomerEditCtrl.ValidState = true;
			this.homeCustomerEditCtrl.ValidZip = true;
			this.homeCustomerEditCtrl.Zip = "";
			// 
			// HomeCustomerDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(493, 449);
			this.Controls.Add(this.homeCustomerEditCtrl);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pboxLogo);
			this.Controls.Add(this.pboxBottom);
			this.Controls.Add(this.pboxTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HomeCustomerDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Album Maker";
			((System.ComponentModel.ISupportInitialize)(this.pboxLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pboxTop)).EndInit();
			this.ResumeLayout(false);

		}
		/// <summary>
		/// The designer leaves Titles and Countries null; both are passed to the edit control
		/// unchanged.
		/// </summary>
		public string[] Titles
		{
			get{ return homeCustomerEditCtrl.Titles; }
			set{ homeCustomerEditCtrl.Titles = value; }
		}
		public ComboBoxStyle CountreisStyle
		{
			get {return homeCustomerEditCtrl.CountreisStyle;}
			set{ homeCustomerEditCtrl.CountreisStyle = value; }
		}
		public string[] Countries
		{
			get {return homeCustomerEditCtrl.Countries;}
			set {homeCustomerEditCtrl.Countries = value;}
		}
		public string Title
		{
			get {return homeCustomerEditCtrl.Title;}
			set {homeCustomerEditCtrl.Title = (value);}
		}
		public string FirstName 
		{
			get{return homeCustomerEditCtrl.FirstName;}
			set {homeCustomerEditCtrl.FirstName = (value);}
		}
		public string MiddleName 
		{
			get{return homeCustomerEditCtrl.MiddleName;}
			set {homeCustomerEditCtrl.MiddleName = (value);}
		}
		public string LastName 
		{
			get {return homeCustomerEditCtrl.LastName;}
			set {homeCustomerEditCtrl.LastName = (value);}
		}
		/// <summary>
		/// SetBirthDate writes through this property.
		/// </summary>
		public DateTime BirthDate 
		{
			get {return homeCustomerEditCtrl.BirthDate;}
			set {homeCustomerEditCtrl.BirthDate = value ;}
		}
		public string Phone1 
		{
			get {return homeCustomerEditCtrl.Phone1;}
			set {homeCustomerEditCtrl.Phone1 = (value);}
		}
		public string Phone2 
		{
			get {return homeCustomerEditCtrl.Phone2;}
			set {homeCustomerEditCtrl.Phone2 = (value);}
		}
		public string Email 
		{
			get {return homeCustomerEditCtrl.Email;}
			set {homeCustomerEditCtrl.Email = (value);}
		}
		public string Street
		{
			get {return homeCustomerEditCtrl.Street;}
			set {homeCustomerEditCtrl.Street = (value);}
		}
		public string City
		{
			get {return homeCustomerEditCtrl.City;}
			set {homeCustomerEditCtrl.City = (value);}
		}
		public string Neighborhood
		{
			get {return homeCustomerEditCtrl.Neighborhood;}
			set {homeCustomerEditCtrl.Neighborhood = (value);}
		}
		public string Zip
		{
			get {return homeCustomerEditCtrl.Zip;}
			set {homeCustomerEditCtrl.Zip =value;}
		}
		public string State
		{
			get {return homeCustomerEditCtrl.State;}
			set {homeCustomerEditCtrl.State = (value);}
		}
		public string Country
		{	
			get{return homeCustomerEditCtrl.Country;}
			set {homeCustomerEditCtrl.Country = (value);}
		}

		/// <summary>
		/// Each Label property forwards to the edit control property of the same name, without
		/// checks or conversion.
		/// </summary>
		public string LabelCountry
		{
			get{return homeCustomerEditCtrl.LabelCountry;}
			set{homeCustomerEditCtrl.LabelCountry = value;}
		}
		public string LabelState
		{
			get{return homeCustomerEditCtrl.LabelState;}
			set{homeCustomerEditCtrl.LabelState = value;}
		}
		public string LabelZipCode
		{
			get{return homeCustomerEditCtrl.LabelZipCode;}
			set{homeCustomerEditCtrl.LabelZipCode = value;}
		}
		public string LabelNeighborhood
		{
			get{return homeCustomerEditCtrl.LabelNeighborhood;}
			set{homeCustomerEditCtrl.LabelNeighborhood = value;}
		}
		public string LabelCity
		{
			get{return homeCustomerEditCtrl.LabelCity;}
			set{homeCustomerEditCtrl.LabelCity = value;}
		}
		public string LabelStreet
		{
			get{return homeCustomerEditCtrl.LabelStreet;}
			set{homeCustomerEditCtrl.LabelStreet = value;}
		}
		public string LabelEmail
		{
			get{return homeCustomerEditCtrl.LabelEmail;}
			set{homeCustomerEditCtrl.LabelEmail = value;}
		}
		public string LabelPhone1
		{
			get{return homeCustomerEditCtrl.LabelPhone1;}
			set{homeCustomerEditCtrl.LabelPhone1 = value;}
		}
		public string LabelPhone2
		{
			get{return homeCustomerEditCtrl.LabelPhone2;}
			set{homeCustomerEditCtrl.LabelPhone2 = value;}
		}
		public string LabelFirstName
		{
			get{return homeCustomerEditCtrl.LabelFirstName;}
			set{homeCustomerEditCtrl.LabelFirstName = value;}
		}
		public string LabelMidleName
		{
			get{return homeCustomerEditCtrl.LabelMidleName;}
			set{homeCustomerEditCtrl.LabelMidleName = value;}
		}
		public string LabelLastName
		{
			get{return homeCustomerEditCtrl.LabelLastName;}
			set{homeCustomerEditCtrl.LabelLastName = value;}
		}

		
	}//public class HomeCustomerDlg : System.Windows.Forms.Form
}
