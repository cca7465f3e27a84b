/*
 * Check list of the album types (products) a coupon or a shipment applies to, used by the coupon
 * and shipment editors and wizards. The list is drawn by Utilities.BuildAlbumTypesView; Products
 * are the product keys (Utilities.GetProcuctKey) of the checked album types. Products may be set
 * before AlbumTypes: they are checked once the list is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
  public class AlbumTypesCtrl : UserControl
  {
    private ListView lvAlbumTypes = null;
    private List<AlbumTypeTagData> m_albumTypes = null;
    private List<string> m_products = new List<string>();

    public AlbumTypesCtrl()
    {
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.lvAlbumTypes = CreateListView();
      this.Controls.Add(this.lvAlbumTypes);
      this.Name = "AlbumTypesCtrl";
      this.Size = new Size(418, 168);
      this.ResumeLayout(false);
    }

    private ListView CreateListView()
    {
      ListView listView = new ListView();
      listView.Location = new Point(0, 0);
      listView.Size = new Size(418, 168);
      listView.Name = "lvAlbumTypes";
      listView.HideSelection = false;
      listView.View = View.Details;
      listView.CheckBoxes = true;
      listView.FullRowSelect = true;
      listView.TabIndex = 0;
      return listView;
    }

    /// <summary>
    /// The album types to list; setting them rebuilds the list and checks the Products.
    /// </summary>
    public List<AlbumTypeTagData> AlbumTypes
    {
      get { return m_albumTypes; }
      set
      {
        m_albumTypes = value;
        if (m_albumTypes != null)
        {
          // BuildAlbumTypesView adds columns and handlers: give it a fresh list view each time
          ListView listView = CreateListView();
          listView.Size = lvAlbumTypes.Size;
          listView.RightToLeft = this.RightToLeft;
          this.SuspendLayout();
          this.Controls.Remove(lvAlbumTypes);
          lvAlbumTypes.Dispose();
          this.Controls.Add(lvAlbumTypes = listView);
          Utilities.BuildAlbumTypesView(lvAlbumTypes, m_albumTypes);
          Utilities.SetSelectedKeys(lvAlbumTypes, m_products);
          this.ResumeLayout(true);
        }
      }
    }

    /// <summary>
    /// Product keys of the checked album types.
    /// </summary>
    public List<string> Products
    {
      get
      {
        if (m_albumTypes != null)
        {
          return Utilities.GetSelectedKeys(lvAlbumTypes, new List<string>());
        }
        return new List<string>(m_products);
      }
      set
      {
        m_products = (value != null) ? new List<string>(value) : new List<string>();
        if (m_albumTypes != null)
        {
          Utilities.SetSelectedKeys(lvAlbumTypes, m_products);
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (!this.AutoSize && lvAlbumTypes != null)
      {
        lvAlbumTypes.Size = this.ClientSize;
      }
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);
      lvAlbumTypes.RightToLeft = this.RightToLeft;
    }
  }
}
