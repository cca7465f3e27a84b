/*
 * Declares an empty form with no controls or behaviour of its own.
 */
using System.Windows.Forms;

namespace UI_Customisation
{
    class FontPanelForm : Form
    {
        public FontPanelForm()
        {
        }
    }
}
