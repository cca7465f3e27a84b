/*
 * Declares an empty form with only a parameterless constructor and no controls.
 */
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.Controls;

namespace UI_Customisation
{
   class PreviewScriptPanelForm : Form
   {

      public PreviewScriptPanelForm()
      {

      }
   }
}
