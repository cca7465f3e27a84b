/*
 * An empty panel type, hidden from the toolbox, whose design-time behaviour comes from its
 * attached designer class.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace TelbeLia.Controls
{
    [ToolboxItem(false)]
    [Designer(typeof(TelbeLia.Controls.WizardCtrlPanelDesinger))]
    public class WizardCtrlPanel : Panel
    {
        const int WS_EX_NOINHERITLAYOUT = 0x00100000;
        const int WS_EX_LAYOUTRTL = 0x00400000;

        public WizardCtrlPanel()
        {
        }
    }
}
