/*
 * Mirrors a ListView's layout for right-to-left languages and lines up its columns. When the
 * handle is created outside design mode, and the global application texts are set and report
 * right-to-left, the window is created with mirrored-layout extended styles and RightToLeft is set
 * to Yes. InheritAll then aligns every column header to match that direction and resizes the last
 * column so the column widths add up to the control width.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;

namespace AlbumMaker.Controls
  {
  public class MirroredListView:ListView
    {
    private System.ComponentModel.Container components = null;

    #region Class Creators

    public MirroredListView()
      {
      InitializeComponent();
      }

    protected override CreateParams CreateParams
      {
      get
        {
        CreateParams cp = base.CreateParams;

        // A null Global, or design mode, leaves the default left-to-right creation styles.
        if(!this.DesignMode && TelbeLia.Utilities.ApplicationTexts.Global!=null)
          {
          if(TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
            { 
            // WS_EX_NOINHERITLAYOUT keeps child windows from taking on the mirrored layout.
            cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
            this.RightToLeft=RightToLeft.Yes;
            }
          }

        return cp;
        }
      }

    #endregion

    const int WS_EX_LAYOUTRTL       = 0x400000;
    const int WS_EX_NOINHERITLAYOUT = 0x100000;

    #region Public functions

    public void InheritAll()
      {
      //
      // Fix column alignment and stretch the last column to the control width
      //
      int n = 0;
      for(int i=0; i<Columns.Count; i++)
        {
        ColumnHeader col = Columns[i];
        col.TextAlign = this.RightToLeft==RightToLeft.Yes ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        n+=col.Width;
        }
      if(Columns.Count>0)
        {
        ColumnHeader col = Columns[Columns.Count-1];
        // Example: columns of 100 and 150 in a 400-wide control give n = 250, so the last column
        // grows by 150 to 300; if the columns are wider than the control, the difference is
        // negative and the last column shrinks.
        col.Width += this.Width-n;
        }
      }

    #endregion
    #region Dispose

    protected override void Dispose(bool disposing)
      {
      if(disposing)
        {
        if(components != null)
          {
          components.Dispose();
          }
        }

      base.Dispose(disposing);
      }

    #endregion
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      }
    #endregion

    protected override void OnPaint(PaintEventArgs pe)
      {
      base.OnPaint (pe);
      }

    }
    
  }
