/*
 * A dialog that lists effect sample images found in a folder and lets the user pick one. The
 * caller sets EffectsFolder, and optionally Effect to preselect an entry, before showing it. After
 * OK, the caller reads Effect or Sample. On load, the list is filled through the sample list
 * builder, the preset effect is selected, and every selection change rewrites Effect.
 */
namespace TelbeLia.Utilities
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Globalization;

	/// <summary>
	/// Summary description for SelectEffectDlg.
	/// </summary>
	public class SelectEffectDlg : System.Windows.Forms.Form
	{
		#region "Private fields"
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelButtom;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Panel panelCntl;
		private System.Windows.Forms.MenuItem mnuItmLargeIcon;
		private System.Windows.Forms.MenuItem mnuItmDetails;
		private System.Windows.Forms.MenuItem mnuItmList;
		private System.Windows.Forms.MenuItem mnuItmSmallIcon;
		private System.Windows.Forms.ContextMenu contMnuView;
		private System.Windows.Forms.ListView ltvEffects;

		private EffectSampleListVeiwBuilder _viewBuilder = new EffectSampleListVeiwBuilder();
		private string _effect = string.Empty;
		private string _effectsFolder = string.Empty;

		#endregion "Private fields"

		#region "Public properties"

		public string Effect
		{
			get { return _effect; }
			set { _effect = value; }
		}

		public string EffectsFolder
		{
			get { return _effectsFolder; }
			set { _effectsFolder = value; }
		}
		/// <summary>
		/// Returns the folder path combined with the effect name plus ".jpg", for example Sepia
		/// gives "Sepia.jpg" inside the folder. It returns an empty string when the folder is
		/// missing, the effect is empty or that file does not exist.
		/// </summary>
		public string Sample
		{
			get
			{
				string sample = string.Empty;
				
				if (Directory.Exists(_effectsFolder))
				{
					if (_effect != string.Empty)
					{
						sample = System.IO.Path.Combine(_effectsFolder, _effect + ".jpg");
						if (!File.Exists(sample))
							sample = string.Empty;
					}
				}

				return sample;
			}
		}

		#endregion "Public properties"

		#region "(Internal) Windows Form Designer"
		
		private System.ComponentModel.Container components = null;

		public SelectEffectDlg()
		{
			InitializeComponent();
		}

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

		private void InitializeComponent()
		{
			this.panelMain = new System.Windows.Forms.Panel();
			this.panelButtom = new System.Windows.Forms.Panel();
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.panelCntl = new System.Windows.Forms.Panel();
			this.ltvEffects = new System.Windows.Forms.ListView();
			this.contMnuView = new System.Windows.Forms.ContextMenu();
			this.mnuItmLargeIcon = new System.Windows.Forms.MenuItem();
			this.mnuItmDetails = new System.Windows.Forms.MenuItem();
			this.mnuItmList = new System.Windows.Forms.MenuItem();
			this.mnuItmSmallIcon = new System.Windows.Forms.MenuItem();
			this.panelMain.SuspendLayout();
			this.panelButtom.SuspendLayout();
			this.panelCntl.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelMain.Controls.Add(this.panelButtom);
			this.panelMain.Controls.Add(this.panelCntl);
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(496, 537);
			this.panelMain.TabIndex = 4;
			// 
			// panelButtom
			// 
			this.panelButtom.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelButtom.Controls.Add(this.OKBtn);
			this.panelButtom.Controls.Add(this.CancelBtn);
			this.panelButtom.Location = new System.Drawing.Point(0, 494);
			this.panelButtom.Name = "panelButtom";
			this.panelButtom.Size = new System.Drawing.Size(494, 42);
			this.panelButtom.TabIndex = 1;
			this.panelButtom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButtom_Paint);
			// 
			// OKBtn
			// 
			this.OKBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.OKBtn.Location = new System.Drawing.Point(328, 10);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.TabIndex = 0;
			this.OKBtn.Text = "OK";
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(408, 10);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.TabIndex = 0;
			this.CancelBtn.Text = "Cancel";
			// 
			// panelCntl
			// 
			this.panelCntl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelCntl.Controls.Add(this.ltvEffects);
			this.panelCntl.Location = new System.Drawing.Point(0, 0);
			this.panelCntl.Name = "panelCntl";
			this.panelCntl.Size = new System.Drawing.Size(494, 494);
			this.panelCntl.TabIndex = 0;
			// 
			// ltvEffects
			// 
			this.ltvEffects.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.ltvEffects.ContextMenu = this.contMnuView;
			this.ltvEffects.FullRowSelect = true;
			this.ltvEffects.Location = new System.Drawing.Point(8, 8);
			this.ltvEffects.MultiSelect = false;
			this.ltvEffects.Name = "ltvEffects";
			this.ltvEffects.Size = new System.Drawing.Size(478, 478);
			this.ltvEffects.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.ltvEffects.TabIndex = 0;
			this.ltvEffects.DoubleClick += new System.EventHandler(this.ltvEffects_DoubleClick);
			this.ltvEffects.SelectedIndexChanged += new System.EventHandler(this.ltvEffects_SelectedIndexChanged);
			// 
			// contMnuView
			// 
			this.contMnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuItmLargeIcon,
				this.mnuItmDetails,
				this.mnuItmList,
				this.mnuItmSmallIcon});
			// 
			// mnuItmLargeIcon
			// 
			this.mnuItmLargeIcon.Index = 0;
			this.mnuItmLargeIcon.Text = "";
			this.mnuItmLargeIcon.Click += new System.EventHandler(this.mnuItmLargeIcon_Click);
			// 
			// mnuItmDetails
			// 
			this.mnuItmDetails.Index = 1;
			this.mnuItmDetails.Text = "";
			this.mnuItmDetails.Click += new System.EventHandler(this.mnuItmDetails_Click);
			// 
			// mnuItmList
			// 
			this.mnuItmList.Index = 2;
			this.mnuItmList.Text = "";
			this.mnuItmList.Click += new System.EventHandler(this.mnuItmList_Click);
			// 
			// mnuItmSmallIcon
			// 
			this.mnuItmSmallIcon.Index = 3;
			this.mnuItmSmallIcon.Text = "";
			this.mnuItmSmallIcon.Click += new System.EventHandler(this.mnuItmSmallIcon_Click);
			// 
			// SelectEffectDlg
			// 
			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(494, 535);
			this.Controls.Add(this.panelMain);
			this.Name = "SelectEffectDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select effect";
			this.panelMain.ResumeLayout(false);
			this.panelButtom.ResumeLayout(false);
			this.panelCntl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion "(Internal) Windows Form Designer"

		#region "Event Handlers"

		#region "Bottom Panel paint"
		/// <summary>
		/// Draws a dark line at one border width and a light line at two border widths across the
		/// top of the button panel, giving an etched separator above the buttons.
		/// </summary>
		private void panelButtom_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Color lightColor = ControlPaint.Light(SystemColors.Control);
			Color darkColor = ControlPaint.DarkDark(SystemColors.Control);
			
			int borderWidth = SystemInformation.BorderSize.Width;
			using (Pen darkPen = new Pen(darkColor, borderWidth))
				e.Graphics.DrawLine(darkPen, 0, borderWidth, panelButtom.Width, borderWidth);
			using (Pen lightPen = new Pen(lightColor, borderWidth))
				e.Graphics.DrawLine(lightPen, 0, 2*borderWidth, panelButtom.Width, 2*borderWidth);
		}
		#endregion "Bottom Panel paint"

		#region "Forms default handlers"
		/// <summary>
		/// Does nothing when the folder does not exist. The builder is given the list view before
		/// items are added, because it fills that view.
		/// </summary>
		private void BuildEffectsListView()
		{
			if (Directory.Exists(_effectsFolder))
			{
				_viewBuilder.ListView = ltvEffects;
				_viewBuilder.AddItems(EffectSampleListVeiwBuilder.CreateEffectSamplesList(_effectsFolder));
				
				if (_effect != string.Empty)
				{
					bool found = false;
					
					foreach (ListViewItem item in ltvEffects.Items)
					{
						// The match ignores case under the invariant culture. Because found holds
						// the last comparison, it is true after the loop only when the break was
						// taken.
						if (found = (string.Compare(EffectSampleListVeiwBuilder.ExtractEffectName(item), _effect, true, CultureInfo.InvariantCulture) == 0))
						{
							ltvEffects.Items[item.Index].Selected = true;
							ltvEffects.EnsureVisible(item.Index);
							break;
						}
					}
					
					if (!found)
						MessageBox.Show(ApplicationTexts.Global.Text(8032), _effect, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}


		/// <summary>
		/// Texts are localized first. The list is then built before SetView so that the refresh of
		/// item texts covers the loaded items. base.OnLoad runs last, so Load subscribers see a
		/// populated list.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Load texts in presentation
			mnuItmLargeIcon.Text = ApplicationTexts.Global.Text(4625);
			mnuItmDetails.Text = ApplicationTexts.Global.Text(4626);
			mnuItmList.Text = ApplicationTexts.Global.Text(4627);
			mnuItmSmallIcon.Text = ApplicationTexts.Global.Text(4628);
			OKBtn.Text = ApplicationTexts.Global.Text(8);
			CancelBtn.Text = ApplicationTexts.Global.Text(5);
			
			BuildEffectsListView();
			SetView(ltvEffects.View);
			base.OnLoad (e);
		}
		#endregion "Forms default handlers"

		#region "Control specific handlers"
		private void ltvEffects_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ltvEffects.SelectedItems.Count > 0)
			{
				// MultiSelect is off, so the first selected item is the only one. An empty
				// selection clears _effect, which also makes Sample empty.
				_effect = EffectSampleListVeiwBuilder.ExtractEffectName(ltvEffects.SelectedItems[0]);
			}
			else
			{
				_effect = string.Empty;
			}
		}

		#region "Handlers for popup menu"
		private void SetView(System.Windows.Forms.View view)
		{
			// The view is assigned, then the assigned value is switched on so that exactly one
			// menu item is checked; the builder then refreshes item texts to suit the new view.
			switch(ltvEffects.View = view)
			{
				case View.Details:
					mnuItmDetails.Checked = true;
					mnuItmLargeIcon.Checked = mnuItmList.Checked = mnuItmSmallIcon.Checked = false;
					break;
				case View.LargeIcon:
					mnuItmLargeIcon.Checked = true;
					mnuItmDetails.Checked = mnuItmList.Checked = mnuItmSmallIcon.Checked = false;
					break;
				case View.List:
					mnuItmList.Checked = true;
					mnuItmDetails.Checked = mnuItmLargeIcon.Checked = mnuItmSmallIcon.Checked = false;
					break;
				case View.SmallIcon:
					mnuItmSmallIcon.Checked = true;
					mnuItmDetails.Checked = mnuItmLargeIcon.Checked = mnuItmList.Checked = false;
					break;
			}
			_viewBuilder.RefreshListViewItemsText();
		}

		private void mnuItmSmallIcon_Click(object sender, System.EventArgs e)
		{
			SetView(View.SmallIcon);
		}

		private void mnuItmLargeIcon_Click(object sender, System.EventArgs e)
		{
			SetView(View.LargeIcon);
		}

		private void mnuItmDetails_Click(object sender, System.EventArgs e)
		{
			SetView(View.Details);
		}

		private void mnuItmList_Click(object sender, System.EventArgs e)
		{
			SetView(View.List);
		}
		#endregion "Handlers for popup menu"

		private void OnOK()
		{
			// Closing with OK requires exactly one selected item; otherwise the click, the Enter
			// key through AcceptButton, or a double-click leaves the dialog open.
			if (ltvEffects.SelectedItems.Count == 1)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void OKBtn_Click(object sender, System.EventArgs e)
		{
			OnOK();
		}

		private void ltvEffects_DoubleClick(object sender, System.EventArgs e)
		{
			OnOK();
		}
		#endregion "Control specific handlers"

		#endregion "Event Handlers"
	}
}
