/*
 * Edits one colour element. m_Element is the live element, m_UnsavedElement is a clone that takes
 * the edits, and a clickable PictureBox shows the colour as its background. Clicking the swatch
 * opens a colour dialog seeded with the shown colour. On OK, the clone, the swatch and the saved
 * flag are updated and the info box is refreshed. Copy and Paste move colour settings between
 * elements through m_ColorCopy, with Paste keeping the target's base values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Controls;
using TelbeLia.Utilities;

namespace UI_Customisation
{
    internal partial class ColorPanel : ConfigPanel
    {
        #region Properties
        /// <summary>
        /// Null when no element is set; otherwise a cast that throws InvalidCastException for an
        /// element that is not a CustomUIElementColor.
        /// </summary>
        private CustomUIElementColor Element
        {
            get
            {
                if(m_Element == null)
                    return null;

                return (CustomUIElementColor)m_Element;
            }
            set
            {
                m_Element = value;
            }
        }

        private CustomUIElementColor UnsavedElement
        {
            get
            {
                if(m_UnsavedElement == null)
                    return null;

                return (CustomUIElementColor)m_UnsavedElement;
            }
            set
            {
                m_UnsavedElement = value;
            }
        }
        #endregion

        internal ColorPanel(CustomUIElement element, CustomUIElementsData rootData)
        {
            InitializeComponent();
            m_HoldsColorInfo = true;
            m_Element = element;
            m_RootData = rootData;
            // The clone is taken before LoadElement so that edits never touch the live element
            // directly.
            m_UnsavedElement = m_Element.Clone();

            // Setup all UI assets
            SetApplicationsTexts();

            // Fill out data
            LoadElement();

            // Setup all UI assets
            SetPasteOption();
        }

        #region copy, paste
        protected override void Copy()
        {
            if(m_UnsavedElement == null)
                return;

            // Clones the unsaved element, so later edits here do not change the stored copy.
            m_ColorCopy = (CustomUIElementColor)m_UnsavedElement.Clone();
        }

        /// <summary>
        /// The target is cloned before m_Element is replaced, so its base values survive and are
        /// copied back onto the pasted clone. Only then does base.Paste load the result.
        /// </summary>
        protected override void Paste()
        {
            // check whether we can copy
            if(m_ColorCopy == null || m_Element == null)
                return;

            // do not copy color ID
            CustomUIElementColor pastedColorCopy = (CustomUIElementColor)m_Element.Clone();

            // paste color
            m_Element = m_ColorCopy.Clone();

            // restore color ID
            pastedColorCopy.CopyBaseValuesTo(m_Element);

            // load settings onto UI
            base.Paste();


        }
        #endregion

        #region Open, Save, Cancel

        /// <summary>
        /// The swatch colour is read from Element, the live element, after the base class has
        /// prepared its data.
        /// </summary>
        protected override void LoadElement()
        {
            // prepare genreal data
            base.LoadElement();
            
            // load settings onto UI
            m_ColorPanel.BackColor = Element.Color;
        }
        #endregion

        #region Events
        private void m_ColorPanel_Click(object sender, EventArgs e)
        {
            ColorSelectionDlg clrDlg = new ColorSelectionDlg();
               
            // The dialog opens on the colour currently shown, not on a default.
            clrDlg.SelectedColor = m_ColorPanel.BackColor;
            
            DialogResult rst = clrDlg.ShowDialog();
              
            // Any result other than OK leaves the element, swatch and flags unchanged.
            if(rst == DialogResult.OK)
            {
                UnsavedElement.Color = clrDlg.SelectedColor;

                m_ColorPanel.BackColor = clrDlg.SelectedColor;
                // Marks that there is now a change that has not been saved.
                m_HaveSaved = false;
                UpdateInfoBox();
            }
            clrDlg.Dispose();
        }
        #endregion
    }
}
