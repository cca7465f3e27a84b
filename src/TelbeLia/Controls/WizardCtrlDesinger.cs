/*
 * Derives a Windows Forms designer from ParentControlDesigner. Its own members add no behavior:
 * Initialize and the two previous/next handlers have empty bodies, and Verbs returns null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelbeLia.Controls
{
    internal class WizardCtrlDesinger : ParentControlDesigner
    {
        public void Initialize(IComponent component)
        {
        }
        private void OnPrevPanel(object sender, EventArgs e)
        {
        }

        private void OnNextPanel(object sender, EventArgs e)
        {
        }
        public DesignerVerbCollection Verbs
        {
            get
            {
                return null;
            }
        }
    }
}
