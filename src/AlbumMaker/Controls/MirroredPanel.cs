/*
 * Gives a Panel the same right-to-left mirroring at handle creation as the mirrored list view,
 * under the same global-texts condition. InheritAll uses reflection to set RightToLeft to Inherit
 * on each child control that exposes a property with that name, so children follow the panel's
 * direction.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Reflection;

namespace AlbumMaker.Controls
 {
  public class MirroredPanel: Panel
   {

    #region Creators

    public MirroredPanel()
     {
      InitializeComponent();
     }

    protected override CreateParams CreateParams
     {

      get
       {
        CreateParams cp = base.CreateParams;

        if (!this.DesignMode && TelbeLia.Utilities.ApplicationTexts.Global != null)
         {
          if (TelbeLia.Utilities.ApplicationTexts.Global.RightToLeft)
           {
            cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
            this.RightToLeft = RightToLeft.Yes;
           }
         }

        return cp;
       }

     }

    const int WS_EX_LAYOUTRTL = 0x400000;
    const int WS_EX_NOINHERITLAYOUT = 0x100000;

    public void InheritAll()
     {
      PropertyInfo p = null;
      for (int i = 0; i < Controls.Count; i++)
       {
        try
         {
          // The property is looked up on each child's runtime type, so any control type that has a
          // RightToLeft property is handled, not only Control subclasses.
          if ((p=Controls[i].GetType().GetProperty("RightToLeft")) != null)
           {
            p.GetSetMethod().Invoke(Controls[i], new object[] { RightToLeft.Inherit });
           }
         }
        catch (Exception ex)
         {
          // The failure is only written to debug output and the loop moves on to the next child.
          Debug.WriteLine(ex.Message);
         }
       }
     }

    protected override void Dispose(bool disposing)
     {
      if (disposing)
       {
       }

      base.Dispose(disposing);
     }

    private void InitializeComponent()
     {
     }
    #endregion
   }
 }
