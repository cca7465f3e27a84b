/*
 * Shows the .jpg samples found in the configured effect folder in a list view, sorted by full
 * path, and keeps that list current. The constructor stores the shared data, sets the translated
 * captions and calls Initialize. Initialize reads the folder, sorts the files and hands them to an
 * EffectSampleListVeiwBuilder, which creates the items. Add, from the button or the context menu,
 * runs an external program from the startup folder; when that program reports success, RefreshView
 * appends only the files not yet listed. The View submenu switches the list view mode and keeps
 * exactly one radio check in step with it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using AlbumMaker.Utils;
using TelbeLia.Database;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
	public class EffectsDlg : System.Windows.Forms.Form
    {
        //---------------------------------------------------------------------
        #region UI Components
        // UI Components
        //
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem menuItemAdd;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemView;
        private System.Windows.Forms.MenuItem menuItemLargeIcon;
        private System.Windows.Forms.MenuItem menuItemDetails;
        private System.Windows.Forms.MenuItem menuItemList;
        private System.Windows.Forms.MenuItem menuItemSmallIcon;
        private System.Windows.Forms.ListView listView;
        #endregion
        //---------------------------------------------------------------------
        #region counstractors
        // counstractors
        //
        public EffectsDlg( CommonData commonData )
        {
            InitializeComponent();
            // Must be assigned before Initialize, which reads the effect folder through it.
            m_commonData = commonData;
            // set header
            this.Text = Global.Text( 4947 );
            
            btnClose.Text = Global.Text( 11 ); 
			// The button and the context-menu item share one caption.
			menuItemAdd.Text = btnAdd.Text = Global.Text( 4601 ); // Add New
			menuItemView.Text = Global.Text( 4624 ); // View
            menuItemLargeIcon.Text = Global.Text( 4625 ); // Thumbnails
            menuItemDetails.Text = Global.Text( 4626 ); // Details
            menuItemList.Text = Global.Text( 4627 ); // List
            menuItemSmallIcon.Text = Global.Text( 4628 ); // Small Icon



			Initialize();
		}
        #endregion 
        //---------------------------------------------------------------------
        #region _effect_samples list

        #region sortener
        private class FileFullNameSorter : IComparer
        {
            /// <summary>
            /// Orders file system entries by full path, ignoring case under the invariant culture,
            /// e.g. c:\fx\a.jpg sorts before C:\FX\B.jpg. Any other pair of objects, or a failure,
            /// counts as equal. Sort and BinarySearch must both use this comparer, or the search in
            /// RefreshView will miss matches.
            /// </summary>
            public int Compare(object x, object y)
            {
                int rc = 0;
                try
                {
                    if (x is FileSystemInfo && y is FileSystemInfo)
                    {
                        FileSystemInfo fs_x = x as FileSystemInfo;
                        FileSystemInfo fs_y = y as FileSystemInfo;
                        rc = string.Compare(fs_x.FullName, fs_y.FullName, true, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    rc = 0;
                }
                return rc;
            }
        }
        #endregion 
        EffectSampleListVeiwBuilder _builder;
        /// <summary>
        /// Holds the FileInfo objects currently shown. After RefreshView appends files it is no
        /// longer sorted, which nothing relies on, because searches run on the fresh list.
        /// </summary>
        ArrayList _effect_samples;


        FileFullNameSorter _comparer = new FileFullNameSorter();
        #endregion
        //---------------------------------------------------------------------
        #region CreateEffectSamplesList
        // CreateEffectSamplesList
       protected CommonData m_commonData = null;
        
        protected ArrayList CreateEffectSamplesList()
		{
			ArrayList _list = new ArrayList();
            // A missing folder, or an error while listing it, gives an empty list, and errors go
            // only to the debug output. Only the top level of the folder is read.
            if (Directory.Exists(m_commonData.ConfigData.EffectFolder))
			{
				try
				{
					_list.AddRange(new DirectoryInfo(m_commonData.ConfigData.EffectFolder).GetFiles("*.jpg"));
				}
				catch(Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.Message);
				}
			}
			
			return _list;
		}
        #endregion
        //---------------------------------------------------------------------
        #region ReadFrames
        private void ReadFrames(ArrayList frames)
        {
            try
            {
                DBFrame dbFrames = new DBFrame(m_commonData.DataBase.Handle);
                dbFrames.ReadFrames(frames);
            }
            catch ( Exception e )
            {
                Utils.GeneralUtils.OnException( e );
            }
        }
        
        #endregion
        //---------------------------------------------------------------------
        #region  Initialize

		public void Initialize()
		{
			// Clear drops columns as well as items, so the new builder starts from an empty view
			// and a repeated call reloads everything.
			listView.Clear();

			_effect_samples = CreateEffectSamplesList();

			
			// sort the collection by the fullname of the frames
			_effect_samples.Sort(_comparer);


			// fill in the listview
			_builder = new EffectSampleListVeiwBuilder();
			_builder.ListView = listView;
			_builder.AddItems(_effect_samples);
			SetRadioCheck();
        }

        #region SetRadioCheck
        private void SetRadioCheck()
        {
            // All four checks are cleared first, so at most one stays checked; a view mode the
            // switch does not name leaves none checked.
            this.menuItemDetails.Checked = this.menuItemLargeIcon.Checked = this.menuItemList.Checked = this.menuItemSmallIcon.Checked = false;
            switch (listView.View)
            {
                case View.Details:
                    this.menuItemDetails.Checked = true;
                    break;
                case View.LargeIcon:
                    this.menuItemLargeIcon.Checked = true;
                    break;
                case View.List:
                    this.menuItemList.Checked = true;
                    break;
                case View.SmallIcon:
                    this.menuItemSmallIcon.Checked = true;
                    break;
            }
        }

        #endregion


        #endregion
       
        #region RefreshView 
        
        //--------------------------------------------------------------------
		public void RefreshView()
		{
			// retreive a new list of all frames
			ArrayList newlist = CreateEffectSamplesList();
			// sort the collection by the fullname of the frames
			newlist.Sort(_comparer);
			// Example: a.jpg and b.jpg are shown and the folder now holds a, b and c. The search
			// removes a, then b, from the sorted new list, leaving only c to append. Removals keep
			// newlist sorted, as BinarySearch needs. Files deleted from the folder stay in the
			// view.
			int inx = -1;
			// remove all elements that already exist in the current list
			foreach (FileInfo sample in _effect_samples)
			{
				if( ( inx = newlist.BinarySearch( sample, _comparer ) ) >= 0 )
					newlist.RemoveAt( inx );
			}
			
			// if there are any new elements, add them to the list
			if (newlist.Count > 0)
			{
				_effect_samples.AddRange(newlist);
				_builder.AddItems(newlist);
			}
		}
        #endregion


		#region event handling " View"

		//--------------------------------------------------------------------
		private void menuItemLargeIcon_Click(object sender, System.EventArgs e)
		{
			listView.View = View.LargeIcon;
			OnListViewViewChanged();
		}

		//--------------------------------------------------------------------
		private void menuItemDetails_Click(object sender, System.EventArgs e)
		{
			listView.View = View.Details;
			OnListViewViewChanged();
		}

		//--------------------------------------------------------------------
		private void menuItemList_Click(object sender, System.EventArgs e)
		{
			// The List and Small icon entries are set hidden in InitializeComponent, so the menu
			// as built does not reach these two handlers.
			listView.View = View.List;
			OnListViewViewChanged();
		}

		//--------------------------------------------------------------------
		private void menuItemSmallIcon_Click(object sender, System.EventArgs e)
		{
			listView.View = View.SmallIcon;
			OnListViewViewChanged();
		}

		//--------------------------------------------------------------------
		protected void OnListViewViewChanged()
		{
			// Item text depends on the view mode, so the builder rewrites it after each switch.
			_builder.RefreshListViewItemsText();
			SetRadioCheck();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemAdd = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemLargeIcon = new System.Windows.Forms.MenuItem();
			this.menuItemDetails = new System.Windows.Forms.MenuItem();
			this.menuItemList = new System.Windows.Forms.MenuItem();
			this.menuItemSmallIcon = new System.Windows.Forms.MenuItem();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemAdd,
																						this.menuItem2,
																						this.menuItemView});
			// 
			// menuItemAdd
			// 
			this.menuItemAdd.Index = 0;
			this.menuItemAdd.Text = "Add...";
			this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// menuItemView
			// 
			this.menuItemView.Index = 2;
			this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemLargeIcon,
																						 this.menuItemDetails,
																						 this.menuItemList,
																						 this.menuItemSmallIcon});
			this.menuItemView.Text = "View";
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
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
			this.btnAdd.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.btnAdd.ForeColor = System.Drawing.Color.Black;
			this.btnAdd.Location = new System.Drawing.Point(522, 432);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(80, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add";
			this.btnAdd.UseVisualStyleBackColor = false;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.SystemColors.Control;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.btnClose.ForeColor = System.Drawing.Color.Black;
			this.btnClose.Location = new System.Drawing.Point(609, 432);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = false;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// listView
			// 
			this.listView.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listView.ContextMenu = this.contextMenu;
			this.listView.FullRowSelect = true;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(0, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(696, 425);
			this.listView.TabIndex = 4;
			this.listView.UseCompatibleStateImageBehavior = false;
			// 
			// EffectsDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(696, 462);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.listView);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(67)), ((System.Byte)(67)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EffectsDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Effects";
			this.ResumeLayout(false);

		}
		#endregion
        //---------------------------------------------------------------------
        #region Add effect

        /// <summary>
        /// Handling " Add" button action
        /// </summary>
        private void OnAdd()
        {
            // The program is taken from the application's startup folder and started with no
            // arguments. The view is refreshed only when Start returns true.
            ExtenalComponentUtility ecu = new ExtenalComponentUtility(Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, @"MPR500 Pro.exe"));
            if (ecu.Start(string.Empty))
            {
                RefreshView();
            }
        }
        #endregion
        //---------------------------------------------------------------------
        #region Event handlerd

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            OnAdd();
        }

        private void menuItemAdd_Click(object sender, System.EventArgs e)
        {
            OnAdd();
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // The button's own Cancel DialogResult is applied before this Click handler runs, so
            // the caller sees OK. Setting DialogResult also closes the modal form.
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
