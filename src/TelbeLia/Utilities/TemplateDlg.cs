/*
 * Shows a modal picker of template thumbnails and hands the choice back through the public id and
 * template fields. The list constructor stores the templates and folders. On Load the type combo
 * is filled, but only in special mode, and ShowThumbs then builds a "none" entry at index 0
 * followed by one entry per template, which the base class draws as thumbnails. Because of that
 * leading entry, list item i stands for template i-1, and both the preselection and
 * GetSelectedFrame rely on this. In special mode, picking a type rebuilds m_templates from the
 * full list and redraws.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CrossPlatform;
using TelbeLia.Objects;
using TelbeLia.Database;

namespace TelbeLia.Utilities {
	public class TemplateDlg : ThumbnailsDlg {
		// Public members. This is where we return the chosen template data if chosen.
		public long			m_templateId = 0;
		/// <summary>
		/// Null when the "none" entry is chosen; m_templateId can be set before showing the dialog
		/// so that the matching template is preselected.
		/// </summary>
		public TemplateData m_template;
		
		// This is the source location for templates that we get from the main provdier.
		protected ArrayList	m_templates = null;
		/// <summary>
		/// When true, m_originalTemplates keeps the full list while m_templates holds the currently
		/// filtered view.
		/// </summary>
		protected bool m_special;
		protected string	m_baseFolder = "";
		protected string	m_resFolder = "";
		/// <summary>
		/// In special mode this must be set through SetSpecialTypes before the dialog loads,
		/// because InitTypeCtl iterates it.
		/// </summary>
		protected NameIDList m_specialTypes = null;
		protected ArrayList	m_originalTemplates = null;

		// UI controls.
		private System.Windows.Forms.ListView templatesCtl;
		private System.Windows.Forms.Button OKBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.ImageList templatesImageList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox templateTypeCtl;
		private System.ComponentModel.IContainer components;

		// Constructors.
		public TemplateDlg() {}

		/// <summary>
		/// Builds the controls and appends a blank image, white with a black outline, sized to the
		/// image list; it stores no templates or folders.
		/// </summary>
		public TemplateDlg( bool forTexts ) {
			InitializeComponent();

			Bitmap bmp = new Bitmap( templatesImageList.ImageSize.Width, templatesImageList.ImageSize.Height );
			using ( Graphics graphics = Graphics.FromImage( bmp ) )
			using ( Pen pen = new Pen( Brushes.Black, 1.0f ) ) {
				graphics.FillRectangle( Brushes.White, 0, 0, bmp.Width, bmp.Height );
				graphics.DrawRectangle( pen, 0, 0, bmp.Width, bmp.Height );
			}
			templatesImageList.Images.Add( bmp );
		}

		public TemplateDlg( ArrayList templates, string baseFolder, string resFolder, bool special ) {
			InitializeComponent();
			
			ApplicationTexts.Global.SetDialogTexts( this );		// Set all static texts in this form only (sub-controls as well).

			m_templates = templates;
			m_baseFolder = baseFolder;
			m_resFolder = resFolder;
			m_special = special;
			// Only special mode keeps the unfiltered list, which the type filter rebuilds from on
			// each change.
			if ( m_special ) m_originalTemplates = m_templates;
		}

		// Assets.
		public void SetSpecialTypes( NameIDList specialTypes ) {
			this.m_specialTypes = specialTypes;
		}

		// Cleanup.
		protected override void Dispose( bool disposing ) {
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// UI support.
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TemplateDlg));

			this.templatesCtl = new System.Windows.Forms.ListView();
			this.templatesImageList = new System.Windows.Forms.ImageList(this.components);
			this.OKBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.templateTypeCtl = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();

			this.templatesCtl.BackColor = System.Drawing.SystemColors.ControlLight;
			this.templatesCtl.HideSelection = false;
			this.templatesCtl.LargeImageList = this.templatesImageList;
			this.templatesCtl.Location = new System.Drawing.Point(8, 8);
			this.templatesCtl.MultiSelect = false;
			this.templatesCtl.Name = "templatesCtl";
			this.templatesCtl.Size = new System.Drawing.Size(472, 288);
			this.templatesCtl.TabIndex = 0;
			this.templatesCtl.DoubleClick += new System.EventHandler(this.templatesCtl_DoubleClick);

			this.templatesImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.templatesImageList.ImageSize = new System.Drawing.Size(180, 180);
			this.templatesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("templatesImageList.ImageStream")));
			this.templatesImageList.TransparentColor = System.Drawing.Color.Transparent;

			this.OKBtn.Location = new System.Drawing.Point(488, 8);
			this.OKBtn.Name = "OKBtn";
			this.OKBtn.Size = new System.Drawing.Size(64, 32);
			this.OKBtn.TabIndex = 1;
			this.OKBtn.Text = "OK";
			this.OKBtn.Click += new System.EventHandler(this.OKBtn_Click);

			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(488, 48);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(64, 32);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";

			this.label1.Location = new System.Drawing.Point(8, 304);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Type:";

			this.templateTypeCtl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.templateTypeCtl.Location = new System.Drawing.Point(64, 304);
			this.templateTypeCtl.Name = "templateTypeCtl";
			this.templateTypeCtl.Size = new System.Drawing.Size(144, 21);
			this.templateTypeCtl.TabIndex = 4;
			this.templateTypeCtl.SelectedIndexChanged += new System.EventHandler(this.templateTypeCtl_SelectedIndexChanged);

			this.AcceptButton = this.OKBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(560, 328);
			this.Controls.Add(this.templateTypeCtl);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.templatesCtl);
			this.Controls.Add(this.OKBtn);
			this.Controls.Add(this.CancelBtn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TemplateDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Templates";
			this.Load += new System.EventHandler(this.TemplateDlg_Load);
			this.ResumeLayout(false);

		}

		protected void TemplateDlg_Load( object sender, System.EventArgs e ) {
			InitTypeCtl();
			ShowThumbs( templatesCtl, templatesImageList );
		}

		protected void ShowThumbs( ListView templatesCtl, ImageList templatesImageList ) {
			// Only the list items are cleared; images from earlier calls remain in the image list,
			// and new thumbnails are appended after them.
			templatesCtl.Items.Clear();

			// Collects names and files to get thumbnails from.
			ArrayList names = new ArrayList();
			ArrayList fileNames = new ArrayList();
			// Entry 0 is always the "none" choice, shown with the empty sample file from the
			// resource folder.
			names.Add( ApplicationTexts.Global.Text(100) );		// None.
			fileNames.Add( m_resFolder + OsUtils.DirSepStr + TemplateData.EMPTY_SAMPLE_FILE_NAME );
			for ( int i = 0; i < m_templates.Count; i++ ) {
				TemplateData template = (TemplateData)m_templates[i];

				names.Add( template.Name );
				// Each template's sample is looked up at baseFolder/<template
				// name>/SampleImage.jpg.
				fileNames.Add( m_baseFolder + OsUtils.DirSepStr + template.Name + OsUtils.DirSepStr + "SampleImage.jpg" );
			}

			ShowThumnails( names, fileNames, templatesCtl, templatesImageList, ApplicationTexts.Global.Text(5022) );

			// Preselect current template, if any.
			for ( int i = 0; i < m_templates.Count; i++ ) {
				TemplateData template = (TemplateData)m_templates[i];
				if ( m_templateId == template.ID ) {
					templatesCtl.Items[i+1].Selected = true;
					templatesCtl.Items[i+1].EnsureVisible();
					break;
				}
			}
		}

		protected void OKBtn_Click( object sender, System.EventArgs e ) {
			// With nothing selected a message is shown and the dialog stays open.
			if ( !GetSelectedFrame( templatesCtl ) )	return;
			DialogResult = DialogResult.OK;
		}

		protected bool GetSelectedFrame( ListView templatesCtl ) {
			if ( templatesCtl.SelectedIndices.Count == 0 ) {
				MessageBox.Show( ApplicationTexts.Global.Text(5023)
					, ApplicationTexts.Global.Text(2) );
				return false;
			} else {
				int i = templatesCtl.SelectedIndices[0];
				// Index 0 is "none", giving id 0 and a null template; otherwise index 3 gives
				// m_templates[2] from the current, possibly filtered, list.
				if ( i == 0 ) {
					m_templateId = 0;
					m_template = null;
				} else {
					m_template = (TemplateData)m_templates[i-1];
					m_templateId = m_template.ID;
				}
			   return true;
			}
		}

		protected void templatesCtl_DoubleClick(object sender, System.EventArgs e) {
			// Double-click reuses the OK logic, so DialogResult is set only when something is
			// selected.
			OKBtn_Click( null, null );
		}

		protected void InitTypeCtl() {
			// Outside special mode the combo stays disabled and empty.
			templateTypeCtl.Enabled = m_special;
			if ( !templateTypeCtl.Enabled )		return;

			// Index 0 is the all-types entry; later entries carry the ids of m_specialTypes in the
			// same order.
			this.templateTypeCtl.Items.Add( ApplicationTexts.Global.Text(102) );
			for ( int i = 0; i < m_specialTypes.Count; i++ ) {
				this.templateTypeCtl.Items.Add( new NameIDData(	m_specialTypes.ID(i), m_specialTypes.Name(i) ) );
			}
			templateTypeCtl.SelectedIndex = 0;
		}

		protected void templateTypeCtl_SelectedIndexChanged(object sender, System.EventArgs e) {
			int index = templateTypeCtl.SelectedIndex;
			// An index of -1 or 0 restores the full list.
			if ( index == -1 || index == 0 )
				m_templates = m_originalTemplates;
			else {
				NameIDData typeData = (NameIDData)templateTypeCtl.Items[index];
				m_templates = new ArrayList();
				for ( int i = 0; i < m_originalTemplates.Count; i++ ) {
					// In special mode every template must be a SpecialPhotoData; it is kept when
					// its SpecialType equals the chosen entry's id.
					SpecialPhotoData frame = (SpecialPhotoData)m_originalTemplates[i];
					if ( frame.SpecialType == typeData.m_id )
						m_templates.Add( frame );
				}
			}

			ShowThumbs( templatesCtl, templatesImageList );
		}
	}
}
