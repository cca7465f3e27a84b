/*
 * Design-time support for a WizardCtrlPanel: the page is a container the designer may drop
 * controls on, and it cannot be moved or sized by hand, since its WizardCtrl lays it out.
 */
using System.Windows.Forms.Design;

namespace TelbeLia.Controls
{
    internal class WizardCtrlPanelDesinger : ParentControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return (SelectionRules.Visible | SelectionRules.Locked);
            }
        }
    }
}
