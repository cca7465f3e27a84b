/*
 * Edits one picture element of the interface. The live element stays in m_Element, while edits go
 * to a clone in m_UnsavedElement. The embedded ImageSelectPanel shows the picture and lets the
 * user pick a new one. When a selection is reported, OnImagePanelImageSelect writes the panel's
 * full-size bitmap into the unsaved clone. Copy keeps a clone of the unsaved element in
 * m_PictureCopy. Paste replaces the live element with a clone of that copy while carrying over the
 * old element's base values, then lets the base class reload the UI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;
using TelbeLia.Controls;

namespace UI_Customisation
{
	internal partial class PicturePanel : ConfigPanel
	{
        #region Properties
        /// <summary>
        /// Returns null when no element is set; otherwise it casts, which throws
        /// InvalidCastException if the stored element is not a CustomUIElementPicture.
        /// </summary>
        private CustomUIElementPicture Element
        {
            get
            {
                if(m_Element == null)
                    return null;

                return (CustomUIElementPicture)m_Element;
            }
            set
            {
                m_Element = value;
            }
        }

        private CustomUIElementPicture UnsavedElement
        {
            get
            {
                if(m_UnsavedElement == null)
                    return null;

                return (CustomUIElementPicture)m_UnsavedElement;
            }
            set
            {
                m_UnsavedElement = value;
            }
        }
        #endregion

        /// <summary>
        /// Only builds the controls and sets none of the element fields that the properties and
        /// overrides read, so those would see null.
        /// </summary>
        protected PicturePanel() // do not use !
        {
            InitializeComponent();
        }

        internal PicturePanel(CustomUIElement element, CustomUIElementsData rootData)
        {
            InitializeComponent();
            m_HoldsImageInfo = true;
            m_Element = element;
            m_RootData = rootData;
            // The clone must exist before LoadElement and ConfigureImagePanel run, because both
            // read UnsavedElement; edits then touch only the clone.
            m_UnsavedElement = m_Element.Clone();

            // Setup all UI assets
            SetPasteOption();
            SetApplicationsTexts();

            // Fill out data
            LoadElement();

            // Setup image panel
            ConfigureImagePanel(m_PictureBox, UnsavedElement, m_PictureGroupBox);

            UpdateImageIntegrity();
        }

        protected override void OnImagePanelImageSelect(object sender, EventArgs e)
        {
            base.OnImagePanelImageSelect(sender, e);

            // Other image panels are ignored. SelectedImage is the original bitmap, not the scaled
            // copy the control displays.
            if(sender == m_PictureBox)
                UnsavedElement.Picture = m_PictureBox.SelectedImage;
        }

        #region copy, paste
        protected override void Copy()
        {
            if(m_UnsavedElement == null)
                return;

            // Cloning means later edits in this panel do not alter what will be pasted.
            m_PictureCopy = (CustomUIElementPicture)m_UnsavedElement.Clone();
        }

        /// <summary>
        /// The old element is cloned before m_Element is overwritten; otherwise its base values
        /// would be gone when CopyBaseValuesTo writes them back. base.Paste runs last so it sees
        /// the finished element.
        /// </summary>
        protected override void Paste()
        {
            // check whether we can copy
            if(m_PictureCopy == null || m_Element == null)
                return;

            // do not copy color ID
            CustomUIElementPicture pastedColorCopy = (CustomUIElementPicture)m_Element.Clone();

            // paste picture
            m_Element = m_PictureCopy.Clone();

            // restore color ID
            pastedColorCopy.CopyBaseValuesTo(m_Element);
            

            // load settings onto UI
            base.Paste();
        }
        #endregion


        #region Open, Save, Cancel

        /// <summary>
        /// The picture comes from the unsaved clone. Assigning the panel's Image also sets its
        /// SelectedImage and builds the scaled display copy.
        /// </summary>
        protected override void LoadElement()
        {
            // prepare genreal data
            base.LoadElement();
            
            // load settings onto UI
            m_PictureBox.Image = UnsavedElement.Picture;
        }
        #endregion

        #region Events
        private void m_ClearBtn_Click(object sender, EventArgs e)
        {
            // Nothing changes unless the user answers Yes.
            if(CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51122),
                                ApplicationTexts.Global.Text(51002),
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            
            // Null clears the panel's displayed image, its background and its SelectedImage in one
            // step.
            m_PictureBox.Image = null;
        }
        #endregion
    }
}
