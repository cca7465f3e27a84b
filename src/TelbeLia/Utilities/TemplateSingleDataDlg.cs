/*
 * Lets the user choose one or more templates of a single TemplateSingleTypes kind from a thumbnail
 * list. The caller sets TemplateType, Data, Exclude, TemplateData, AllowSelectEmptyItem and
 * AllowMutliselect before showing the form, because the Load handler reads them once to fill the
 * list. Candidates come from Data when it is set, otherwise from the template folder for the type.
 * Excluded names are filtered out, the display unit is taken from the database config, and the
 * item matching TemplateData is preselected. On OK or double-click, Data is replaced by the
 * selected templates and TemplateData becomes the first selected one, or null if that is the empty
 * entry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	#region class TemplateSingleDataDlg
	/// <summary>
	/// Summary description for TemplateSingleDataDlg.
	/// </summary>
	public class TemplateSingleDataDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Decides both the template folder that is read and the builder created at Load, so
		/// changing it afterwards has no effect on a form that is already loaded.
		/// </summary>
		private TemplateSingleTypes _template_type = TemplateSingleTypes.Frame;
        /// <summary>
        /// When true, an "empty" entry with no template behind it is placed first in the list, so
        /// the user can pick none.
        /// </summary>
        private bool _allow_select_empty_item = false;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelButton;
        private System.Windows.Forms.Panel panelConrol;
		private System.Windows.Forms.ListView listView;
		public System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemLargeIcon;
        private System.Windows.Forms.MenuItem menuItemDetails;
        private System.Windows.Forms.MenuItem menuItemList;
        private System.Windows.Forms.MenuItem menuItemSmallIcon;

		/// <summary>
		/// Holds TemplateSingleData entries. Any template whose name matches one of them, ignoring
		/// case, is left out of the list.
		/// </summary>
		protected ArrayList _exclude = null;
		/// <summary>
		/// Before Load this is the caller's candidate list (null means read from disk).
		/// BuildListView replaces it with the filtered list, and OK replaces it again with only the
		/// selected templates.
		/// </summary>
		protected ArrayList _data = null;
		/// <summary>
		/// On entry this is the template to preselect. After OK it is the first selected template,
		/// or null when the empty entry was first.
		/// </summary>
		private TemplateSingleData _template_data = null;
		protected TemplateSingleDataListViewBuilder _builder = null;

		/// <summary>
		///		Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public TemplateSingleDataDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// UI Texts
			ApplicationTexts.Global.SetDialogTexts(this);
			ApplicationTexts.Global.SetMenuTexts(contextMenu, "TelbeLiaShared.TemplateSingleDataDlg.contextMenu");
		}

        /// <summary>
        /// Unlike the parameterless constructor, this one skips the calls that apply localized
        /// dialog and menu texts, so the designer's default texts stay in place.
        /// </summary>
        public TemplateSingleDataDlg(bool forTexts)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public TemplateSingleTypes TemplateType
        {
            get
            {
                return _template_type;
            }
            set
            {
                _template_type = value;
            }
        }
        public System.Collections.ArrayList Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}
		/// <summary>
		/// A null exclude list excludes nothing. Names are compared case-insensitively with the
		/// invariant culture, so "Oak" matches "OAK".
		/// </summary>
		private bool IsExclude(string name)
		{
			if (_exclude != null)
			{
				string entry = name;
				foreach (TemplateSingleData tsd in _exclude)
				{
					if (string.Compare(tsd.Name, name, true, System.Globalization.CultureInfo.InvariantCulture) ==0)
						return true;
				}
			}
			return false;

		}

		private ArrayList BuildTemplateSingleDataList()
		{
            return 
                new TemplateSingleDataReader().ReadAllTemplates(
                    TemplateSingleDataImageBuilder.GetFolder(_template_type), 
                    _template_type);
		}
        
		private void BuildListView()
		{
			ArrayList all;

			// Caller-supplied data takes priority, and the template folder is read only when Data
			// is null.
			if (_data == null)
			{
				all = this.BuildTemplateSingleDataList();

				// Add binding frame data
				if (_template_type == TemplateSingleTypes.Frame)
				{
					// For the Frame type, a built-in border frame with a fixed Width of 15 and
					// Height of 10 is added, since it has no folder entry.
					TemplateSingleData frame_data = new TemplateSingleData() ;
					frame_data.Name = FrameData.BORDER_FRAME_NAME;
					frame_data.TemplateType = TemplateSingleTypes.Frame;
					frame_data.Width = 15d;
					frame_data.Height = 10d;
					all.Add(frame_data);
				}
			}
			else
			{
				all = _data;
			}

			// A new list is built here, so the caller's ArrayList is never changed. From this
			// point Data holds only the templates that passed the exclude filter.
			_data = new System.Collections.ArrayList();

			foreach (TemplateSingleData sa in all)
			{
				if (!this.IsExclude(sa.Name))
					_data.Add(sa);
			}

			listView.Items.Clear();

			// When every template was excluded the list stays empty, and the empty entry is not
			// added either.
			if (_data.Count > 0)
			{
				_builder.UpdateCommonData();

				#region Reading common info

				// ThumbnailListViewBuilder.Unit is static and must be set before AddItems. It
				// comes from the stored common config, or defaults to inches when the database
				// cannot be opened.
				DBDatabase database = new DBDatabase();
				if (database.Open())
				{
					CommonConfigData common_info = new CommonConfigData();
					DBCommonConfig config = new DBCommonConfig(database.Handle);
					config.ReadConfig(common_info);
					ThumbnailListViewBuilder.Unit = common_info.Unit ;
					database.Close();
				}
				else
				{
					ThumbnailListViewBuilder.Unit = UnitTypes.Inch;
				}
				#endregion

				_builder.AddItems(_data);

				#region Selection
				if (_template_data != null)
				{
					foreach (ListViewItem li in listView.Items)
					{
						if (li.Tag is TemplateSingleData)
						{
							// The assignment inside the condition sets Selected on every template
							// item to whether its name matches TemplateData, so only matches end
							// up selected and each match is scrolled into view.
							if (li.Selected = string.Compare(((TemplateSingleData)li.Tag).Name, _template_data.Name, true, CultureInfo.InvariantCulture) == 0)
							{
								listView.EnsureVisible(li.Index);
							}
						}
						else
						{
							li.Selected = false;
						}
					}
				}
				#endregion

				// The empty entry is added after the selection pass, so it is never preselected.
				if (_allow_select_empty_item)
					AddEmptyItemToListView();

			}
		}

		/// <summary>
		/// The empty entry appears only if the EMPTY_SAMPLE file exists. Its image is added to both
		/// image lists and the large-list index is used, which matches the small list only while
		/// both lists hold the same number of images. The inserted item has no Tag, so OK treats it
		/// as "no template".
		/// </summary>
		protected void AddEmptyItemToListView()
		{
			int nImageIndex = -1;

			if (File.Exists(IImageBuilder.EMPTY_SAMPLE))
			{
				nImageIndex = listView.LargeImageList.Images.Add(
					IImageBuilder.BuildImage(IImageBuilder.EMPTY_SAMPLE, _builder.ImageBuilder.LargeImageSize), System.Drawing.Color.Transparent);
				listView.SmallImageList.Images.Add(
					IImageBuilder.BuildImage(IImageBuilder.EMPTY_SAMPLE, _builder.ImageBuilder.SmallImageSize), System.Drawing.Color.Transparent);
			}
			if (nImageIndex != -1)
				listView.Items.Insert(0, System.String.Empty, nImageIndex).SubItems.Add(ApplicationTexts.Global.Text(100));
		}


		/// <summary>
		///		Clean up any resources being used.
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
		protected void InitializeComponent()
		{
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelButton = new System.Windows.Forms.Panel();
            this.panelConrol = new System.Windows.Forms.Panel();
            this.listView = new System.Windows.Forms.ListView();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItemLargeIcon = new System.Windows.Forms.MenuItem();
            this.menuItemDetails = new System.Windows.Forms.MenuItem();
            this.menuItemList = new System.Windows.Forms.MenuItem();
            this.menuItemSmallIcon = new System.Windows.Forms.MenuItem();
            this.panelMain.SuspendLayout();
            this.panelButton.SuspendLayout();
            this.panelConrol.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(624, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(544, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelButton);
            this.panelMain.Controls.Add(this.panelConrol);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(712, 510);
            this.panelMain.TabIndex = 75;
            // 
            // panelButton
            // 
            this.panelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelButton.BackColor = System.Drawing.SystemColors.Control;
            this.panelButton.Controls.Add(this.btnCancel);
            this.panelButton.Controls.Add(this.btnOk);
            this.panelButton.Location = new System.Drawing.Point(0, 468);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(712, 42);
            this.panelButton.TabIndex = 1;
            this.panelButton.Paint += new System.Windows.Forms.PaintEventHandler(this.panelButton_Paint);
            // 
            // panelConrol
            // 
            this.panelConrol.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelConrol.Controls.Add(this.listView);
            this.panelConrol.Location = new System.Drawing.Point(0, 0);
            this.panelConrol.Name = "panelConrol";
            this.panelConrol.Size = new System.Drawing.Size(712, 468);
            this.panelConrol.TabIndex = 3;
            // 
            // listView
            // 
            this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView.ContextMenu = this.contextMenu;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(8, 8);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(694, 450);
            this.listView.TabIndex = 74;
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.menuItemLargeIcon,
                                                                                         this.menuItemDetails,
                                                                                         this.menuItemList,
                                                                                         this.menuItemSmallIcon});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuItemLargeIcon
            // 
            this.menuItemLargeIcon.Index = 0;
            this.menuItemLargeIcon.RadioCheck = true;
            this.menuItemLargeIcon.Text = "Thumbnails";
            this.menuItemLargeIcon.Click += new System.EventHandler(this.menuItemLargeIcon_Click);
            // 
            // menuItemDetails
            // 
            this.menuItemDetails.Index = 1;
            this.menuItemDetails.RadioCheck = true;
            this.menuItemDetails.Text = "Details";
            this.menuItemDetails.Click += new System.EventHandler(this.menuItemDetails_Click);
            // 
            // menuItemList
            // 
            this.menuItemList.Index = 2;
            this.menuItemList.RadioCheck = true;
            this.menuItemList.Text = "List";
            this.menuItemList.Visible = false;
            this.menuItemList.Click += new System.EventHandler(this.menuItemList_Click);
            // 
            // menuItemSmallIcon
            // 
            this.menuItemSmallIcon.Index = 3;
            this.menuItemSmallIcon.RadioCheck = true;
            this.menuItemSmallIcon.Text = "Small icon ";
            this.menuItemSmallIcon.Visible = false;
            this.menuItemSmallIcon.Click += new System.EventHandler(this.menuItemSmallIcon_Click);
            // 
            // TemplateSingleDataDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(712, 510);
            this.Controls.Add(this.panelMain);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(720, 544);
            this.Name = "TemplateSingleDataDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.TemplateSingleDataDlg_Load);
            this.panelMain.ResumeLayout(false);
            this.panelButton.ResumeLayout(false);
            this.panelConrol.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Draws a dark line and, one border width below it, a light line across the top of the
		/// button panel, giving an etched separator above the buttons.
		/// </summary>
		private void panelButton_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Color lightColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.SystemColors.Control);
			System.Drawing.Color darkDarkColor = System.Windows.Forms.ControlPaint.DarkDark(System.Drawing.SystemColors.Control);
			int borderWidth = System.Windows.Forms.SystemInformation.BorderSize.Width;

			using (System.Drawing.Pen darkPen = new System.Drawing.Pen(darkDarkColor, borderWidth))
				e.Graphics.DrawLine(darkPen, 0, borderWidth, panelButton.Width, borderWidth);
			using (System.Drawing.Pen lightPen = new System.Drawing.Pen(lightColor, borderWidth))
				e.Graphics.DrawLine(lightPen, 0, 2 * borderWidth, panelButton.Width, 2 * borderWidth);
            
		}

		
		#region Handling event

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			OnOkClick();
		}
		/// <summary>
		/// With nothing selected the dialog stays open. SelectedItems lists items in index order,
		/// so the empty entry at index 0 is first when chosen. It is skipped in Data and makes
		/// TemplateData null.
		/// </summary>
		private void OnOkClick()
		{
			if (listView.SelectedItems.Count > 0)
			{
				_data.Clear();
				foreach (ListViewItem li in listView.SelectedItems)
				{
					if (li.Tag is TemplateSingleData)
						_data.Add((TemplateSingleData)li.Tag);
				}

				if (listView.SelectedItems[0].Tag is TemplateSingleData)
				{
					_template_data = (TemplateSingleData)listView.SelectedItems[0].Tag;
				}
				else
				{
					_template_data = null;
				}
				this.DialogResult = DialogResult.OK;
				Close();
			}
		}
		#endregion

		/// <summary>
		/// The builder must exist and be bound to the list view before BuildListView, which calls
		/// into it.
		/// </summary>
		private void TemplateSingleDataDlg_Load(object sender, System.EventArgs e)
		{
            // Setup icon
            this.Icon = Win32Api.Shell.ShAppIcon;
			_builder = new TemplateSingleDataListViewBuilder(_template_type);
			_builder.ListView = listView;
			BuildListView();
			SetRadioCheck();
		}

		public System.Collections.ArrayList Exclude
		{
			get
			{
				return _exclude;
			}
			set
			{
				_exclude = value;
			}
		}

		/// <summary>
		/// Clears all four check marks and then checks only the one that matches the current view.
		/// </summary>
		private void SetRadioCheck()
		{
			this.menuItemSmallIcon.Checked = this.menuItemList.Checked = this.menuItemLargeIcon.Checked = this.menuItemDetails.Checked = false;
			switch (listView.View)
			{
				case View.Details: menuItemDetails.Checked = true; break;
				case View.LargeIcon: menuItemLargeIcon.Checked = true; break ;
				case View.List: menuItemList.Checked = true; break;
				case View.SmallIcon: menuItemSmallIcon.Checked = true; break;
			}
		}

		private void contextMenu_Popup(object sender, System.EventArgs e)
		{
			SetRadioCheck();
		}

		/// <summary>
		/// Rewrites the text of each template item, because the item builder chooses the label
		/// according to the current view. The untagged empty entry is skipped.
		/// </summary>
		public void RebuildListView(ListView list_view)
		{
			foreach (ListViewItem li in list_view.Items)
			{
				if (li.Tag is TemplateSingleData)
					this._builder.ListViewItemBuilder.BuildListViewItemText(list_view, li.Tag, li);
			}
		}

		#region Handling menu click event
		
		private void menuItemDetails_Click(object sender, System.EventArgs e)
		{
			listView.View = View.Details;
			OnViewChanged();
		}

		private void menuItemLargeIcon_Click(object sender, System.EventArgs e)
		{
			listView.View = View.LargeIcon;
			OnViewChanged();
		}

		private void menuItemList_Click(object sender, System.EventArgs e)
		{
			listView.View = View.List;
			OnViewChanged();
		}

		private void menuItemSmallIcon_Click(object sender, System.EventArgs e)
		{
			listView.View = View.SmallIcon;
			OnViewChanged();
		}
		#endregion

		/// <summary>
		/// Forwards straight to the list view, which the constructor creates, so it can be set
		/// before the form is shown.
		/// </summary>
		public bool AllowMutliselect
		{
			get
			{
				return listView.MultiSelect;
			}
			set
			{
				listView.MultiSelect = value;
			}
		}

        public bool AllowSelectEmptyItem
        {
            get
            {
                return _allow_select_empty_item;
            }
            set
            {
                _allow_select_empty_item = value;
            }
        }

		/// <summary>
		/// Item texts must be rebuilt after every view change, because labels differ between
		/// Details and the icon views.
		/// </summary>
		private void OnViewChanged()
		{
			RebuildListView(listView);
			SetRadioCheck();
		}

		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			OnOkClick();
		}

		public TemplateSingleData TemplateData
		{
			get
			{
				return _template_data;
			}
			set
			{
				_template_data = value;
			}
		}
    }
#endregion
}
