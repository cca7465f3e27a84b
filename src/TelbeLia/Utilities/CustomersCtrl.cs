/*
 * Hosts a customer list in a Windows Forms user control. On load it reads customers, contact
 * groups and the AlbumMaker and OrderMaker permit lists through a DBContact provider, then builds
 * ListView columns and one item per customer. New, edit, delete and permit-toggle actions come
 * from the buttons, the context menu or a double-click. Each writes to the database first and then
 * patches the in-memory ArrayLists and the affected ListView items. Permit columns and buttons
 * appear only when the HaspUtil checks in OnLoad enable that module, and each module caps how many
 * customers may hold its permit. Connection must be set before the control loads.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace TelbeLia.Utilities
{
  public class CustomersCtrl : System.Windows.Forms.UserControl
  {
		/// <summary>
		/// Module switches. OnLoad resets both to false and sets them again from HaspUtil; columns,
		/// permit cells, the customer dialog and AddCustomer/UpdateCustomer all consult them.
		/// </summary>
		protected   bool    _allowAlbumMakerCntl        = true;
		protected   bool    _allowOrderMakerCntl        = true;
		/// <summary>
		/// Maximum number of customers that may hold each permit, filled by OnLoad. A new grant is
		/// allowed only while the holder count plus one stays within it, so a limit of 0 blocks
		/// every grant.
		/// </summary>
		protected   int     _albumMakerCustomersCount   = 0;
		protected   int     _orderMakerCustomersCount   = 0;
		/// <summary>
		/// _customers holds CustomerData sorted by ID after ReadDataBase. The two permit lists hold
		/// customer IDs, and membership in them is what the permit columns show.
		/// </summary>
		protected   ArrayList			_customers              = null;
		protected   ArrayList			_albumMakerCustomers    = null;
		protected   ArrayList			_orderMakerCustomers    = null;
    /// <summary>
    /// Group ID/name pairs used to turn a customer's GroupId into the text of the group column;
    /// re-read after each customer dialog.
    /// </summary>
    protected   TelbeLia.Database.NameIDList    _groups                 = new TelbeLia.Database.NameIDList();

		/// <summary>
		/// Headers are kept as fields so BuildListViewColumns can re-add them and UpdateGroups can
		/// find the group column by its Index.
		/// </summary>
		protected   ColumnHeader _clmnID            = new ColumnHeader();
		protected   ColumnHeader _clmnCompanyName   = new ColumnHeader();
		protected   ColumnHeader _clmnContactPerson = new ColumnHeader();
		protected   ColumnHeader _clmnContact       = new ColumnHeader();
    protected   ColumnHeader _clmnGroup         = new ColumnHeader();
		protected   ColumnHeader _clmnAlbumMaker    = new ColumnHeader();
		protected   ColumnHeader _clmnOrderMaker    = new ColumnHeader();

    protected ListView  listView1;
		protected Button btnNew;
		protected Button btnEdit;
		protected Button btnDelete;
    /// <summary>
    /// Created in ReadDataBase from the connection handle; the add, update, delete and toggle paths
    /// all dereference it, so none of them may run before ReadDataBase.
    /// </summary>
    protected TelbeLia.Database.DBContact m_provider	 = null;
    protected TelbeLia.Database.DBDatabase m_connection = null;

		private System.ComponentModel.IContainer components;
    protected ContextMenu contextMenuCutomer;
    protected MenuItem menuItemNewCustomer;
    protected MenuItem menuItemEditCustomer;
    protected MenuItem menuItemDeleteCustomer;
    protected ImageList imageList;
    protected Button btnOrderMaker;
    protected Button btnAlbumMaker;
    protected Button btnGroups;

    /// <summary>
    /// Orders _customers by ID for both Sort and BinarySearch, so both use the same key.
    /// </summary>
    protected ComparerByID _comparer = new ComparerByID();

    /// <summary>
    /// Must be assigned before the control loads, since OnLoad calls ReadDataBase, which reads its
    /// Handle.
    /// </summary>
    public TelbeLia.Database.DBDatabase Connection 
    {
      get { return m_connection; }
      set { m_connection = value;}
    }

    /// <summary>
    /// Saves the customer and, only if the provider accepts it, appends it to _customers and grants
    /// each requested permit whose module is enabled. No limit is checked here; OnNewCustomer
    /// passes flags already cut against it. The customer is returned either way, so callers test
    /// _customers.Contains to learn whether the save succeeded.
    /// </summary>
    public TelbeLia.Objects.CustomerData AddCustomer(TelbeLia.Objects.CustomerData customer, bool isAlbumMakerCusomer, bool isOrderMakerCustomer)
    {
      // Save customer to DB
      if(m_provider.NewCustomer(customer))
			{
        // add Customer to Collection
        _customers.Add(customer);
        // check flag IsAlbumMaker
        if(_allowAlbumMakerCntl)
        {
					if(isAlbumMakerCusomer)
					{
						m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.AlbumMaker, true);
						// customer is AlbumMaker customer add to list
						_albumMakerCustomers.Add(customer.ID);
          }
        }
        // check flag IsOrderMaker
        if(_allowOrderMakerCntl)
        {
					if(isOrderMakerCustomer)
					{
						m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.OrderMaker, true);
						// customer is OrderMaker customer add to list
						_orderMakerCustomers.Add(customer.ID);
					}
        }
			}
      return customer;
		}
		
    /// <summary>
    /// Saves the customer, then syncs each enabled permit only when the requested state differs
    /// from current list membership. A grant needs room under the limit: limit 5 with 4 holders
    /// gives 5 &gt;= 5 and passes, while with 5 holders 5 &gt;= 6 fails, so a warning is shown and
    /// the permit stays off. A revoke is always written. Nothing changes if the provider rejects
    /// the update.
    /// </summary>
    public void UpdateCustomer(TelbeLia.Objects.CustomerData customer, bool isAlbumMakerCusomer, bool isOrderMakerCustomer)
		{
      // Save customer to DB
      if(m_provider.UpdateCustomer(customer))
			{
        // Update Collections
				if(_allowAlbumMakerCntl)
        {
          // Check AlbumMake permit
					if(_albumMakerCustomers.Contains(customer.ID) != isAlbumMakerCusomer)
          {
            if(isAlbumMakerCusomer)
            {
              if(_albumMakerCustomersCount >= _albumMakerCustomers.Count + 1)
              {
                // Change permit
                m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.AlbumMaker, isAlbumMakerCusomer);
                // customer is AlbumMaker customer add to list
                _albumMakerCustomers.Add(customer.ID);
              }
              else
              {
                MessageBox.Show(ApplicationTexts.Global.Text(5024), ApplicationTexts.Global.Text(5143), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              }
            }
            else
            {
              // Change permit
              m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.AlbumMaker, isAlbumMakerCusomer);
              // customer is not AlbumMaker customer remove from list
              _albumMakerCustomers.Remove(customer.ID);
            }
          }
        }
        if(_allowOrderMakerCntl)
        {
          // Check OrderMaker permit
					if(_orderMakerCustomers.Contains(customer.ID) != isOrderMakerCustomer)
          {
            if(isOrderMakerCustomer)
            {
              if(_orderMakerCustomersCount >= _orderMakerCustomers.Count + 1)
              {
                // Change permit
                m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.OrderMaker, isOrderMakerCustomer);
                // customer is OrderMaker customer add to list
                _orderMakerCustomers.Add(customer.ID);
              }
              else
              {
                MessageBox.Show(ApplicationTexts.Global.Text(5024), ApplicationTexts.Global.Text(5142), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
              }
            }
            else
            {
              // Change permit
              m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.OrderMaker, isOrderMakerCustomer);
              // customer is not OrderMaker customer remove from list
              _orderMakerCustomers.Remove(customer.ID);
            }
          }
        }
      }
		}

    /// <summary>
    /// Returns false with nothing changed when the customer is linked to an order. Otherwise it
    /// removes the DB record, clears any permit in both the list and the DB, and drops the object
    /// from _customers; the caller removes the ListView item.
    /// </summary>
    public bool DeleteCustomer(TelbeLia.Objects.CustomerData customer)
		{
      bool result;
			
      // Check if customer linked to pending orders
      if(result = !m_provider.LinkedToOrder(customer.ID))
      {
        // Remove customer from DB
        m_provider.RemoveCustomer(customer.ID);
        // Update Collections
        if(_albumMakerCustomers.Contains(customer.ID))
        {
          _albumMakerCustomers.Remove(customer.ID);
          // Save permit to DB
          m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.AlbumMaker, false);
        }
        if(_orderMakerCustomers.Contains(customer.ID))
        {
          _orderMakerCustomers.Remove(customer.ID);
          // Save permit to DB
          m_provider.UpdateContactPermit(customer.ID, TelbeLia.Objects.CustomerPermitType.OrderMaker, false);
        }
        _customers.Remove(customer);
      }
			return result;
		}

    /// <summary>
    /// Binary search by ID, where ComparerByID lets a bare long key be matched against CustomerData
    /// elements; the result is correct only while _customers keeps the ID order set by
    /// ReadDataBase.
    /// </summary>
    private TelbeLia.Objects.CustomerData GetCusromer(long ID)
    {
      // Look for customer
      int index = _customers.BinarySearch(ID, _comparer);
      // if not found returns negative number
      return (index < 0) ? null : ((TelbeLia.Objects.CustomerData)_customers[index]);
    }

    /// <summary>
    /// Builds the provider from Connection and replaces all cached data: customers (sorted by ID so
    /// binary search works), groups, and the IDs holding each permit. New lists are created rather
    /// than the old ones cleared.
    /// </summary>
    public void ReadDataBase()
		{
      // Create Database object
      m_provider = new TelbeLia.Database.DBContact(m_connection.Handle);

      // Read Customer Datbase
      _customers = new ArrayList();
      _albumMakerCustomers = new ArrayList();
      _orderMakerCustomers = new ArrayList();
			
      m_provider.ReadCustomers(_customers);
      _customers.Sort(_comparer);

      _groups.Clear();
      m_provider.ReadContactGroups(_groups);

      // Read permited customers
      m_provider.ReadPermittedContacts(_albumMakerCustomers, Objects.CustomerPermitType.AlbumMaker);
      m_provider.ReadPermittedContacts(_orderMakerCustomers, Objects.CustomerPermitType.OrderMaker);
			
		}
		
		/// <summary>
		/// Labels and adds the columns in the fixed order ID, group, company, contact person,
		/// contact, then AlbumMaker and OrderMaker when enabled. BulidListViewItem must add
		/// subitems in this same order. OnLoad calls this after it sets the module flags, because
		/// the column set depends on them.
		/// </summary>
		public void BuildListViewColumns(System.Windows.Forms.ListView listView)
		{
			// Setup columns
			_clmnID.Text = ApplicationTexts.Global.Text(4506);
      _clmnCompanyName.Text   = ApplicationTexts.Global.Text(4507);
	    _clmnContactPerson.Text = ApplicationTexts.Global.Text(4508);
      _clmnContact.Text		    = ApplicationTexts.Global.Text(4509);
      _clmnGroup.Text         = ApplicationTexts.Global.Text(4555);
      _clmnAlbumMaker.Text    = ApplicationTexts.Global.Text(5143);
      _clmnOrderMaker.Text    = ApplicationTexts.Global.Text(5142);

			listView.Columns.Clear();
			listView.Items.Clear();
			listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { _clmnID, _clmnGroup, _clmnCompanyName, _clmnContactPerson, _clmnContact});
			
      if(_allowAlbumMakerCntl) // AlbumMaker Module
			  listView.Columns.Add(_clmnAlbumMaker);
			if(_allowOrderMakerCntl) // OrderMaker Module
			  listView.Columns.Add(_clmnOrderMaker);
			
			// The sorter and the ColumnClick handler are installed only once. A later rebuild just
			// resets sorting to the first column ascending, so the handler is never attached
			// twice.
			if(listView1.ListViewItemSorter == null)
		  {
			  ListViewItemSorter sorter = new ListViewItemSorter();
			  listView1.Sorting = SortOrder.Ascending;
			  listView1.ListViewItemSorter = sorter;
			  listView1.ColumnClick += new ColumnClickEventHandler(listView1_ColumnClick);
      }
      else
      {
        ((ListViewItemSorter)listView1.ListViewItemSorter).SubItemIndex = 0;
        ((ListViewItemSorter)listView1.ListViewItemSorter).Ascending = true;
      }
			
			// parameters
			listView.FullRowSelect        = true;
			listView.View                 = View.Details;
			// Splits the width evenly and leaves room for a vertical scrollbar: 594 wide, a 17
			// scrollbar and 7 columns give 577 / 7 = 82 each.
			int width = (int)(listView.DisplayRectangle.Width - SystemInformation.VerticalScrollBarWidth)/listView.Columns.Count;
				
			foreach (ColumnHeader columnHeader in listView.Columns)
			{
				columnHeader.Width = width;
			}
		}

    /// <summary>
    /// Joins first, middle and last names with single spaces. The loop collapses the double space
    /// left by an empty middle name, so "A" + " " + "" + " " + "C" becomes "A C". A lone leading or
    /// trailing space from an empty first or last name is not trimmed.
    /// </summary>
    public string MakeCustomerName(TelbeLia.Objects.CustomerData customer)
    {
      string custName = string.Empty;

      custName = customer.FirstName + " " + customer.MiddleName + " " + customer.LastName;
      for(;custName.IndexOf("  ") != -1; custName = custName.Replace("  ", " "));

      return custName;
    }

    /// <summary>
    /// Appends a localized label and value for each non-empty phone, cellular and fax field, each
    /// piece starting with a space, then trims. With only a phone set, the result is "label:
    /// number" with no leading space.
    /// </summary>
    public string MakeCustomerContact(TelbeLia.Objects.CustomerData customer)
    {
      string custContact = string.Empty;

      if(customer.Phone != string.Empty)
        custContact += string.Format(" {0}: ", ApplicationTexts.Global.Text(382)) /*Phone*/ + customer.Phone;
      if(customer.Cellular != string.Empty)
        custContact += string.Format(" {0}: ", ApplicationTexts.Global.Text(383)) /*Cell*/ + customer.Cellular;
      if(customer.Fax != string.Empty)
        custContact += string.Format(" {0}: ", ApplicationTexts.Global.Text(384))/*Fax*/ + customer.Fax;

      return custContact.Trim();
    }

    /// <summary>
    /// Refills an existing item in place, so edits and toggles keep its position and selection.
    /// Text is the customer number, subitems follow the column order from BuildListViewColumns, and
    /// each permit cell shows one of two localized texts depending on list membership. The customer
    /// goes into Tag, which every action handler reads back.
    /// </summary>
    public ListViewItem BulidListViewItem(ListViewItem item, TelbeLia.Objects.CustomerData customer)
    {
      // Clear subitems
      item.SubItems.Clear();
      // Add contact data to subitem
      item.Tag = customer;
      item.Text = customer.Number;
      item.SubItems.AddRange(new string[] {GetGroupName(customer.GroupId), customer.Company, MakeCustomerName(customer), MakeCustomerContact(customer)});
      // Add Customer Contact Permits (if necessary)
			if(_allowAlbumMakerCntl)
				item.SubItems.Add(_albumMakerCustomers.Contains(customer.ID) ? ApplicationTexts.Global.Text(70) : ApplicationTexts.Global.Text(71));
			if(_allowOrderMakerCntl)
				item.SubItems.Add(_orderMakerCustomers.Contains(customer.ID) ? ApplicationTexts.Global.Text(70) : ApplicationTexts.Global.Text(71));
      // return ListViewItem
      return item;
    }

    public ListViewItem BulidListViewItem(TelbeLia.Objects.CustomerData customer)
		{
      return BulidListViewItem(new ListViewItem(), customer);
		}

		/// <summary>
		/// Clears the list and adds one freshly built item per cached customer, taken in the ID
		/// order of _customers.
		/// </summary>
		public void BuildListViewItems(System.Windows.Forms.ListView listView)
		{
			listView.Items.Clear();
			for(int i = 0; i < _customers.Count; i++)
				listView.Items.Add(BulidListViewItem((TelbeLia.Objects.CustomerData)_customers[i]));
		}


    #region Data update methods

		/// <summary>
		/// Maps both a boxed long and a CustomerData to an ID, so Sort and BinarySearch can compare
		/// list elements against a bare ID key. Any other object counts as -1.
		/// </summary>
		protected class ComparerByID: IComparer
		{
			protected long Convert(object obj)
			{
				// First Check general types
				if(obj is System.Int64)
					return (long)obj;
                // Then Check TelbeLia.Objects.CustomerData
				if(obj is TelbeLia.Objects.CustomerData)
					return (obj as TelbeLia.Objects.CustomerData).ID;

          return -1L;
			}
			
      public int Compare(Object x, Object y)
			{
		    // Convert parameters
		    long lx = Convert(x);
		    long ly = Convert(y);
          return lx.CompareTo(ly);
			}
		}

    #endregion

    public CustomersCtrl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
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

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    protected void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TelbeLia.Utilities.CustomersCtrl));
      this.btnGroups = new System.Windows.Forms.Button();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.btnAlbumMaker = new System.Windows.Forms.Button();
      this.btnOrderMaker = new System.Windows.Forms.Button();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnEdit = new System.Windows.Forms.Button();
      this.btnNew = new System.Windows.Forms.Button();
      this.listView1 = new System.Windows.Forms.ListView();
      this.contextMenuCutomer = new System.Windows.Forms.ContextMenu();
      this.menuItemNewCustomer = new System.Windows.Forms.MenuItem();
      this.menuItemEditCustomer = new System.Windows.Forms.MenuItem();
      this.menuItemDeleteCustomer = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // btnGroups
      // 
      this.btnGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnGroups.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnGroups.ImageIndex = 7;
      this.btnGroups.ImageList = this.imageList;
      this.btnGroups.Location = new System.Drawing.Point(600, 90);
      this.btnGroups.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
      this.btnGroups.Name = "btnGroups";
      this.btnGroups.Size = new System.Drawing.Size(106, 23);
      this.btnGroups.TabIndex = 6;
      this.btnGroups.Text = "Groups...";
      this.btnGroups.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnGroups.Click += new System.EventHandler(this.btnGroups_Click);
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "");
      this.imageList.Images.SetKeyName(1, "");
      this.imageList.Images.SetKeyName(2, "");
      this.imageList.Images.SetKeyName(3, "");
      this.imageList.Images.SetKeyName(4, "");
      this.imageList.Images.SetKeyName(5, "");
      this.imageList.Images.SetKeyName(6, "");
      this.imageList.Images.SetKeyName(7, "");
      // 
      // btnAlbumMaker
      // 
      this.btnAlbumMaker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnAlbumMaker.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnAlbumMaker.ImageIndex = 3;
      this.btnAlbumMaker.ImageList = this.imageList;
      this.btnAlbumMaker.Location = new System.Drawing.Point(600, 122);
      this.btnAlbumMaker.Name = "btnAlbumMaker";
      this.btnAlbumMaker.Size = new System.Drawing.Size(106, 23);
      this.btnAlbumMaker.TabIndex = 3;
      this.btnAlbumMaker.Text = "AlbumMaker";
      this.btnAlbumMaker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnAlbumMaker.Click += new System.EventHandler(this.btnAlbumMaker_Click);
      // 
      // btnOrderMaker
      // 
      this.btnOrderMaker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOrderMaker.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnOrderMaker.ImageIndex = 5;
      this.btnOrderMaker.ImageList = this.imageList;
      this.btnOrderMaker.Location = new System.Drawing.Point(600, 151);
      this.btnOrderMaker.Name = "btnOrderMaker";
      this.btnOrderMaker.Size = new System.Drawing.Size(106, 23);
      this.btnOrderMaker.TabIndex = 4;
      this.btnOrderMaker.Text = "OrderMaker";
      this.btnOrderMaker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnOrderMaker.Click += new System.EventHandler(this.btnOrderMaker_Click);
      // 
      // btnDelete
      // 
      this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnDelete.ImageIndex = 2;
      this.btnDelete.ImageList = this.imageList;
      this.btnDelete.Location = new System.Drawing.Point(600, 58);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(106, 23);
      this.btnDelete.TabIndex = 2;
      this.btnDelete.Text = "Delete..";
      this.btnDelete.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnEdit
      // 
      this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnEdit.ImageIndex = 1;
      this.btnEdit.ImageList = this.imageList;
      this.btnEdit.Location = new System.Drawing.Point(600, 29);
      this.btnEdit.Name = "btnEdit";
      this.btnEdit.Size = new System.Drawing.Size(106, 23);
      this.btnEdit.TabIndex = 1;
      this.btnEdit.Text = "Edit...";
      this.btnEdit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
      // 
      // btnNew
      // 
      this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnNew.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btnNew.ImageIndex = 0;
      this.btnNew.ImageList = this.imageList;
      this.btnNew.Location = new System.Drawing.Point(600, 0);
      this.btnNew.Name = "btnNew";
      this.btnNew.Size = new System.Drawing.Size(106, 23);
      this.btnNew.TabIndex = 0;
      this.btnNew.Text = "New...";
      this.btnNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
      // 
      // listView1
      // 
      this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listView1.BackgroundImageTiled = true;
      this.listView1.ContextMenu = this.contextMenuCutomer;
      this.listView1.FullRowSelect = true;
      this.listView1.HideSelection = false;
      this.listView1.Location = new System.Drawing.Point(0, 0);
      this.listView1.Name = "listView1";
      this.listView1.Size = new System.Drawing.Size(594, 360);
      this.listView1.TabIndex = 0;
      this.listView1.UseCompatibleStateImageBehavior = false;
      this.listView1.View = System.Windows.Forms.View.Details;
      this.listView1.Layout += new System.Windows.Forms.LayoutEventHandler(this.listView_Layout);
      this.listView1.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
      // 
      // contextMenuCutomer
      // 
      this.contextMenuCutomer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemNewCustomer,
            this.menuItemEditCustomer,
            this.menuItemDeleteCustomer});
      this.contextMenuCutomer.Popup += new System.EventHandler(this.contextMenuCutomer_Popup);
      // 
      // menuItemNewCustomer
      // 
      this.menuItemNewCustomer.Index = 0;
      this.menuItemNewCustomer.Text = "New...";
      this.menuItemNewCustomer.Click += new System.EventHandler(this.menuItemNewCustomer_Click);
      // 
      // menuItemEditCustomer
      // 
      this.menuItemEditCustomer.Index = 1;
      this.menuItemEditCustomer.Text = "Edit...";
      this.menuItemEditCustomer.Click += new System.EventHandler(this.menuItemEditCustomer_Click);
      // 
      // menuItemDeleteCustomer
      // 
      this.menuItemDeleteCustomer.Index = 2;
      this.menuItemDeleteCustomer.Text = "Delete..";
      this.menuItemDeleteCustomer.Click += new System.EventHandler(this.menuItemDeleteCustomer_Click);
      // 
      // CustomersCtrl
      // 
      this.Controls.Add(this.btnOrderMaker);
      this.Controls.Add(this.listView1);
      this.Controls.Add(this.btnAlbumMaker);
      this.Controls.Add(this.btnNew);
      this.Controls.Add(this.btnGroups);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnEdit);
      this.Name = "CustomersCtrl";
      this.Size = new System.Drawing.Size(706, 360);
      this.ResumeLayout(false);

    }
    #endregion

    #region New Customer
    /// <summary>
    /// Pre-numbers a blank customer, shows the dialog with the module switches, and on OK re-reads
    /// groups before saving. Only if AddCustomer actually stored the customer is an item added,
    /// selected alone and scrolled into view.
    /// </summary>
    protected void OnNewCustomer()
    {
			TelbeLia.Objects.CustomerData customer = new TelbeLia.Objects.CustomerData();

      // Generate cust number
      customer.Number = m_provider.GetNextCustomerNumber();

      CustomerControl custCntl = new CustomerControl();
			custCntl.AllowAlbumMakerCntl = _allowAlbumMakerCntl;
			custCntl.AllowOrderMakerCntl = _allowOrderMakerCntl;
      custCntl.Customer = customer;
  
       
      if(custCntl.ShowDialog() == DialogResult.OK)
      {
        // Update customer groups
        _groups.Clear();
        m_provider.ReadContactGroups(_groups);

        // Update ListView groups column
        UpdateGroups();

        // Requested permits are dropped without a message when the limit is full, using the same
        // count + 1 test as UpdateCustomer. With limit 3 and 3 holders, 3 >= 4 is false, so the
        // customer is saved without the permit.
        bool isAlbumMakerCust = (custCntl.IsAlbumMakerCustomer) ? (_albumMakerCustomersCount >= _albumMakerCustomers.Count + 1) : false;
        bool isOrderMakerCust = (custCntl.IsOrderMakerCustomer) ? (_orderMakerCustomersCount >= _orderMakerCustomers.Count + 1) : false;

        AddCustomer(customer, isAlbumMakerCust, isOrderMakerCust);
        if(_customers.Contains(customer))
        {
          ListViewItem newItem = listView1.Items.Add(BulidListViewItem(customer));
          listView1.SelectedItems.Clear();
          newItem.Selected = true;
          listView1.EnsureVisible(newItem.Index);
        }
			}
		}

    protected void menuItemNewCustomer_Click(object sender, System.EventArgs e)
    {
      OnNewCustomer();
    }

    protected void btnNew_Click(object sender, System.EventArgs e)
    {
      OnNewCustomer();
    }
		#endregion

		#region Edit Customer
    /// <summary>
    /// Edits exactly one selected customer; zero or several selections get a warning. The dialog
    /// receives the item's own CustomerData object, which UpdateCustomer then saves before the item
    /// is rebuilt. The item is reselected and scrolled to even after a cancel.
    /// </summary>
    protected void OnEditCustomer()
    {
			if(listView1.SelectedItems.Count == 0)
			{
        MessageBox.Show(ApplicationTexts.Global.Text(4026), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else if(listView1.SelectedItems.Count > 1)
			{
        MessageBox.Show(ApplicationTexts.Global.Text(4028), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				ListViewItem item = listView1.SelectedItems[0];
				
        TelbeLia.Objects.CustomerData customer = (TelbeLia.Objects.CustomerData)item.Tag;
				CustomerControl custCntl = new CustomerControl();
        custCntl.Mode = CustomerControl.ControlMode.Edit;
        custCntl.Customer = customer;
				// The assignment inside the condition copies each module switch to the dialog and,
				// only when that switch is on, preloads the current permit state from list
				// membership.
				if(custCntl.AllowAlbumMakerCntl = _allowAlbumMakerCntl)
					custCntl.IsAlbumMakerCustomer = _albumMakerCustomers.Contains(customer.ID);
        if(custCntl.AllowOrderMakerCntl = _allowOrderMakerCntl)
					custCntl.IsOrderMakerCustomer = _orderMakerCustomers.Contains(customer.ID);

				if(custCntl.ShowDialog() == DialogResult.OK)
				{
          // Update customer groups
          _groups.Clear();
          m_provider.ReadContactGroups(_groups);

          // Update ListView groups column
          UpdateGroups();

          // Save customer data to DB and update collections
          UpdateCustomer(customer, custCntl.IsAlbumMakerCustomer, custCntl.IsOrderMakerCustomer);
          // Build item
          BulidListViewItem(item, customer);
				}
				item.Selected = true;
				listView1.EnsureVisible(item.Index);
			}
		}

    protected void menuItemEditCustomer_Click(object sender, System.EventArgs e)
    {
      OnEditCustomer();
    }

    protected void btnEdit_Click(object sender, System.EventArgs e)
    {
      OnEditCustomer();
    }
		#endregion

		#region Delete Customer
    /// <summary>
    /// Asks once for all selected items, then deletes each one. Items linked to an order stay, and
    /// each produces its own error naming the customer ID.
    /// </summary>
    protected void OnDeleteCustomer()
    {
      if(listView1.SelectedItems.Count == 0)
      {
        MessageBox.Show(ApplicationTexts.Global.Text(4026), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else
      {
        if(MessageBox.Show(ApplicationTexts.Global.Text(4030), ApplicationTexts.Global.Text(9), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          string msg;
          foreach(ListViewItem item in listView1.SelectedItems)
          {
            if(DeleteCustomer((TelbeLia.Objects.CustomerData)item.Tag))
            {
              listView1.Items.Remove(item);
            }
            else
            {
              msg = string.Format(ApplicationTexts.Global.Text(4031), ((TelbeLia.Objects.CustomerData)item.Tag).ID.ToString());
              MessageBox.Show(msg, ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
          }
        }
      }
		}

    protected void menuItemDeleteCustomer_Click(object sender, System.EventArgs e)
    {
      OnDeleteCustomer();
    }

    protected void btnDelete_Click(object sender, System.EventArgs e)
    {
      OnDeleteCustomer();
    }
		#endregion

    /// <summary>
    /// Edit needs exactly one selected item, while delete accepts one or more; with none, both are
    /// disabled. New stays enabled.
    /// </summary>
    protected void contextMenuCutomer_Popup(object sender, System.EventArgs e)
    {
      switch(listView1.SelectedItems.Count)
      {
        case 0:
          menuItemEditCustomer.Enabled = false;
          menuItemDeleteCustomer.Enabled = false;
          break;
        case 1:
          menuItemEditCustomer.Enabled = true;
          menuItemDeleteCustomer.Enabled = true;
          break;
        default:
          menuItemEditCustomer.Enabled = false;
          menuItemDeleteCustomer.Enabled = true;
          break;
      }
    }

    /// <summary>
    /// On a right-button release, opens the context menu at the click point, relative to this
    /// control.
    /// </summary>
    protected void listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      if(e.Button == MouseButtons.Right)
      {
        contextMenuCutomer.Show(this, new Point(e.X, e.Y));
      }
    }

    protected void listView_DoubleClick(object sender, System.EventArgs e)
    {
      OnEditCustomer();
    }

    /// <summary>
    /// Re-splits column widths evenly whenever the list lays out. Unlike BuildListViewColumns it
    /// uses the full display width with no scrollbar allowance, and it does nothing before columns
    /// exist, which avoids dividing by zero.
    /// </summary>
    protected void listView_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
    {
      if(listView1.Columns.Count > 0)
      {
        int width = (int)(listView1.DisplayRectangle.Width)/listView1.Columns.Count;
        foreach (ColumnHeader columnHeader in listView1.Columns)
        {
          columnHeader.Width = width;
        }
      }
    }

    /// <summary>
    /// Compares two items by the text of one subitem, ignoring case with invariant culture, and
    /// negates the result for descending order. Index 0 is the item text itself, the customer
    /// number.
    /// </summary>
    private class ListViewItemSorter : IComparer
    {
      private bool       m_ascending = true;
      private int        m_subItemIndex = 0;
      public bool Ascending
      {
        get { return m_ascending; }
        set { m_ascending = value; }
      }

      public int SubItemIndex
      {
        get { return m_subItemIndex; }
        set { m_subItemIndex = value; }
      }
			
      public int Compare(object x, object y)
      {
				int result = 0;
				if((m_subItemIndex >= 0) && (m_subItemIndex <= ((ListViewItem)x).SubItems.Count) && (m_subItemIndex <= ((ListViewItem)y).SubItems.Count))
				{
        	result = String.Compare(((ListViewItem)x).SubItems[m_subItemIndex].Text, ((ListViewItem)y).SubItems[m_subItemIndex].Text, true, System.Globalization.CultureInfo.InvariantCulture);
				}
				return (m_ascending) ? result : -result;
			}
			
    }

    /// <summary>
    /// Localizes button and menu texts and loads the data. It then sets the module switches before
    /// any columns or items are built, because both depend on them.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if(!DesignMode)
      {
        // Load Application Texts
        btnDelete.Text = menuItemDeleteCustomer.Text = ApplicationTexts.Global.Text(4602);
        btnNew.Text = menuItemNewCustomer.Text = ApplicationTexts.Global.Text(4603);
        btnEdit.Text = menuItemEditCustomer.Text = ApplicationTexts.Global.Text(4605);
				btnAlbumMaker.Text = ApplicationTexts.Global.Text(5141);
				btnOrderMaker.Text = ApplicationTexts.Global.Text(5140);

        btnGroups.Text = ApplicationTexts.Global.Text(4555);
        
        // Read database
        ReadDataBase();

        // Both switches start off. They are turned on only if HaspUtil finds an ID and its options
        // read succeeds; after that, each module check sets its own switch and fills its customer
        // limit through ref.
        this._allowAlbumMakerCntl = this._allowOrderMakerCntl = false;
        int seed = 0;
        if(HaspUtil.Hasp.GetHaspId(ref seed))
        { 
          HaspUtil.Hasp hasp = new HaspUtil.Hasp();

          hasp.Initialize();
          string options = string.Empty;
          if(this._allowAlbumMakerCntl = this._allowOrderMakerCntl = hasp.ReadOptions(ref options))
          { 

						_allowAlbumMakerCntl = HaspUtil.Hasp.HasAlbumMakerModule(options, ref _albumMakerCustomersCount);
						_allowOrderMakerCntl = HaspUtil.Hasp.HasOrderMakerModule(options, ref _orderMakerCustomersCount);
            // Without an OrderMaker option, a Full program version still enables OrderMaker with
            // the default customer limit from HaspUtil.Hasp.OrderMakerDefCustomers.
            if(!_allowOrderMakerCntl)
            {
              if(_allowOrderMakerCntl = (hasp.ReadVersion() == HaspUtil.ProgramVersion.Full))
                _orderMakerCustomersCount = HaspUtil.Hasp.OrderMakerDefCustomers;
            }
          }
        }
        if(!_allowOrderMakerCntl && !_allowAlbumMakerCntl)
        {
          btnAlbumMaker.Visible = btnOrderMaker.Visible = false;
        }
        else
        {
          // When only OrderMaker is on, its button takes the AlbumMaker button's place, so no gap
          // is left.
          if(!_allowAlbumMakerCntl)
          {
            btnAlbumMaker.Visible = false;
            btnOrderMaker.Location = btnAlbumMaker.Location;
          }
          if(!_allowOrderMakerCntl)
          {
            btnOrderMaker.Visible = false;
          }
        }

        // Setup ListView
        BuildListViewColumns(listView1);
        // Build items
        this.BuildListViewItems(listView1);
      
      }
    }

    /// <summary>
    /// Checks the whole selection before any change, so a toggle applies to all selected items or
    /// to none. Holders get revoked and others granted, so the resulting count is current + granted
    /// - revoked. With limit 3, 3 holders, and one holder plus one non-holder selected, 3 + 1 - 1 =
    /// 3, which fits.
    /// </summary>
    protected bool AllowToggleCustomerContactPermit(TelbeLia.Objects.CustomerPermitType permitType)
    {
      ArrayList permittedContacts = (permitType == Objects.CustomerPermitType.AlbumMaker) ? _albumMakerCustomers : _orderMakerCustomers;
      int permittedContactsCount  = (permitType == Objects.CustomerPermitType.AlbumMaker) ? _albumMakerCustomersCount : _orderMakerCustomersCount;
			int	numberChanged = 0;
			int	customersRemoved = 0;
      foreach(ListViewItem item in listView1.SelectedItems)
      { 
        if(permittedContacts.Contains(((Objects.CustomerData)item.Tag).ID))
					customersRemoved++;
        else
					numberChanged++;
      }
      return (permittedContactsCount >= permittedContacts.Count + numberChanged - customersRemoved);
    }

    /// <summary>
    /// Flips one customer's membership in the chosen permit list and writes the new state, which is
    /// the opposite of whether it was removed. It returns the same customer so the call can feed
    /// BulidListViewItem directly.
    /// </summary>
    protected TelbeLia.Objects.CustomerData ToggleCustomerContactPermit(TelbeLia.Objects.CustomerData customer, TelbeLia.Objects.CustomerPermitType permitType)
    {
      ArrayList permittedContacts = (permitType == Objects.CustomerPermitType.AlbumMaker) ? _albumMakerCustomers : _orderMakerCustomers;
      // Toggle permit
			bool	removed = false;
      if(removed = permittedContacts.Contains(customer.ID))
        permittedContacts.Remove(customer.ID);
      else
        permittedContacts.Add(customer.ID);
      // Save permit to DB
      m_provider.UpdateContactPermit(customer.ID, permitType, !removed);
      // Return customer
      return customer;
    }

    /// <summary>
    /// Requires a selection, then toggles every selected customer when the limit allows it;
    /// otherwise it shows the limit warning and changes nothing.
    /// </summary>
    protected void OnToggleCustomerContactPermit(TelbeLia.Objects.CustomerPermitType permitType)
    {
			if(listView1.SelectedItems.Count == 0)
			{
        MessageBox.Show(ApplicationTexts.Global.Text(4026), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
        if(AllowToggleCustomerContactPermit(permitType))
        {
          foreach(ListViewItem item in listView1.SelectedItems)
            BulidListViewItem(item, ToggleCustomerContactPermit((TelbeLia.Objects.CustomerData)item.Tag, permitType));    
        }
        else
        {
          MessageBox.Show(ApplicationTexts.Global.Text(5024), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
      }
    }

    protected void btnAlbumMaker_Click(object sender, System.EventArgs e)
    {
      OnToggleCustomerContactPermit(Objects.CustomerPermitType.AlbumMaker);
    }

    protected void btnOrderMaker_Click(object sender, System.EventArgs e)
    {
      OnToggleCustomerContactPermit(Objects.CustomerPermitType.OrderMaker);
    }

    /// <summary>
    /// Linear scan of _groups for the ID; no match or an empty name falls back to a localized
    /// default text.
    /// </summary>
    private string GetGroupName(long groupId)
    {
      string groupName = string.Empty;
      if(_groups != null)
      {
        for(int i = 0; i < _groups.Count; i++) 
        {
          if(_groups.ID(i) == groupId)
          {
            groupName = _groups.Name(i);
            break;
          }
        }
      }
      return string.IsNullOrEmpty(groupName) ? ApplicationTexts.Global.Text(103) : groupName;
    }

    /// <summary>
    /// After _groups changes, rewrites only the group cell of each item, located by the group
    /// header's Index.
    /// </summary>
    private void UpdateGroups()
    {
      TelbeLia.Objects.CustomerData tempCustomer;
      foreach(ListViewItem item in listView1.Items)
      {
        if(item.Tag is TelbeLia.Objects.CustomerData)
        {
          tempCustomer = (TelbeLia.Objects.CustomerData)item.Tag;
          item.SubItems[_clmnGroup.Index].Text = GetGroupName(tempCustomer.GroupId);
        }
      }
    }

    /// <summary>
    /// Opens the group editor on the same connection. When it reports changes, its group list
    /// replaces _groups and the group cells are refreshed.
    /// </summary>
    protected void OnGroups()
    {
      CustomersGroupUtility groupUtility = new CustomersGroupUtility(m_connection);

      if(groupUtility.EditCustomersGroup())
      {
        _groups = groupUtility.Groups;
        // Update ListView groups column
        UpdateGroups();
      }
    }

    protected void btnGroups_Click(object sender, System.EventArgs e)
    {
      OnGroups();
    }

    /// <summary>
    /// Clicking the active column flips the direction, while clicking another column switches to it
    /// and keeps the current direction. Any exception during sorting is shown in a message box with
    /// its message, source and stack trace instead of propagating.
    /// </summary>
    private void listView1_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
    {
      try
      {
        if((listView1.ListViewItemSorter != null) && (listView1.ListViewItemSorter is ListViewItemSorter))
        {
          if(((ListViewItemSorter)listView1.ListViewItemSorter).SubItemIndex == e.Column)
          {
            ((ListViewItemSorter)listView1.ListViewItemSorter).Ascending =
              !((ListViewItemSorter)listView1.ListViewItemSorter).Ascending;
          }
          else
          {
            ((ListViewItemSorter)listView1.ListViewItemSorter).SubItemIndex = e.Column;
          }
          listView1.Sort();
        }
      }
      catch(Exception ex)
      {
        MessageBox.Show("Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n" + ex.StackTrace,"Exception", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
      }
    }

  }
}
