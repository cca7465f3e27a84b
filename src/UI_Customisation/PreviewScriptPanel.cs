/*
 * Edits a preview-script element through a working copy: the constructor clones the element into
 * the unsaved copy, UpdateUI pushes that copy's values into the controls, and every control change
 * handler calls UpdateElement, which reads all controls back into the copy and marks the panel
 * unsaved. While UpdateUI runs, m_UIUpdating makes UpdateElement return at once, so the handlers
 * fired by programmatic value changes write nothing back. Background and platform each have a type
 * combo box that swaps an image group box for a color group box placed in the same bounds. Copy
 * and Paste exchange values through a static copy field on ConfigPanel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using Microsoft.Win32;
using TelbeLia.Controls;

namespace UI_Customisation
{
    /// <summary>
    /// This is the UI configuration panel for PreviewScript element
    /// </summary>
    internal partial class PreviewScriptPanel : ConfigPanel
    {
        #region Variables
        /// <summary>
        /// Raised by UpdateUI for the whole of its control writes; while true, UpdateElement does
        /// nothing, so a half-updated set of controls is never written into the element.
        /// </summary>
        bool m_UIUpdating = false;
        /// <summary>
        /// Enum values in Enum.GetValues order; both combo boxes hold the same items in the same
        /// order, so a SelectedIndex is used directly as an index into this list, and IndexOf maps
        /// a type back to an index.
        /// </summary>
        List<CustomUIElementPreviewScript.PreviewElementType> m_TypeList = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// InitializeComponent gives the album size spinners 25..5000, and InitializePanels then
        /// lowers their maximum to DefaultPanelSize.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_AlbumSizeWValue;
        private System.Windows.Forms.NumericUpDown m_AlbumSizeHValue;
        private System.Windows.Forms.NumericUpDown m_PlatformSizeHValue;
        private System.Windows.Forms.NumericUpDown m_PlatformSizeWValue;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Designer range 1..5000 is replaced by 0..100 in InitializePanels, since these values are
        /// percentages of the panel.
        /// </summary>
        private System.Windows.Forms.NumericUpDown m_AlbumLocationYValue;
        private System.Windows.Forms.NumericUpDown m_AlbumLocationXValue;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox m_SciptNameValue;
        private System.Windows.Forms.Label m_NotifyLabel;
        private System.Windows.Forms.GroupBox m_BackgroundImgGBox;
        /// <summary>
        /// Both image panels have BackgroundImageChanged wired to OnBackgroundImageChanged;
        /// UpdateElement reads their SelectedImage.
        /// </summary>
        private TelbeLia.Controls.ImageSelectPanel m_BackgroundPanel;
        private System.Windows.Forms.GroupBox m_PlatformImgGBox;
        private TelbeLia.Controls.ImageSelectPanel m_PlatformPanel;
        private System.Windows.Forms.GroupBox m_BackgroundColorGBox;
        /// <summary>
        /// Used as a color swatch: its BackColor is the stored color, and a click on it (or on the
        /// platform swatch) goes to m_ColorPanel_Click.
        /// </summary>
        private System.Windows.Forms.PictureBox m_BackgroundColorPanel;
        private System.Windows.Forms.GroupBox m_PlatformColorGBox;
        private System.Windows.Forms.PictureBox m_PlatformColorPanel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox m_PlatformType;
        private System.Windows.Forms.ComboBox m_BackgroundType;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox m_EnabledChk;
        private System.Windows.Forms.Panel m_SettingsPanel;
        private System.Windows.Forms.Panel m_PlatformTypePanel;
        private System.Windows.Forms.Panel m_BackgroundTypePanel;
        #endregion
        #region ConfigPanel methods overriding
        /// <summary>
        /// Get the default panel size
        /// </summary>
        private Size DefaultPanelSize
        {
            get
            {
                return CustomUIElementPreviewScript.DefaultPanelSize;
            }
        }

        /// <summary>
        /// Typed view of the base m_Element; the cast throws InvalidCastException if the base field
        /// holds a different CustomUIElement subtype.
        /// </summary>
        private CustomUIElementPreviewScript Element
        {
            get
            {
                if (m_Element == null) return null;
                return (CustomUIElementPreviewScript)m_Element;
            }
            set
            {
                m_Element = value;
            }
        }

        /// <summary>
        /// Typed view of the working copy that the controls edit; the same null check and cast
        /// apply.
        /// </summary>
        private CustomUIElementPreviewScript UnsavedElement
        {
            get
            {
                if (m_UnsavedElement == null) return null;
                return (CustomUIElementPreviewScript)m_UnsavedElement;
            }
            set
            {
                m_UnsavedElement = value;
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Constructs instance with the input preview script element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="rootData"></param>
        internal PreviewScriptPanel(CustomUIElement element, CustomUIElementsData rootData)
        {
            // initialize the UI controls first
            InitializeComponent();

            // The element must be stored before the Clone below, which would throw
            // NullReferenceException on a null element.
            m_Element = element;
            m_RootData = rootData;

            // Controls edit only this clone; m_Element keeps the loaded values.
            m_UnsavedElement = m_Element.Clone();
            // Must run before LoadElement, since UpdateUI needs m_TypeList and the combo box items
            // that InitializePanels creates.
            InitializePanels();

            // add translation functionality
            SetApplicationsTexts();
            // With "WRITETEXTS" as the first command-line argument, construction stops here,
            // skipping element loading and paste setup.
            string[] cmdLineArgs = Environment.GetCommandLineArgs();
            if (cmdLineArgs.Length > 1 && cmdLineArgs[1] == "WRITETEXTS")
                return;

            // load the elenment
            LoadElement();
            // Loading changes nothing the user did, because UpdateUI suppresses UpdateElement; the
            // first real edit clears this flag again.
            m_HaveSaved = true;

            // Enable/Disable paste menu
            SetPasteOption();
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Update the image control, title string
        /// </summary>
        private void InitializePanels()
        {
            // Builds the list that fixes the combo box index mapping.
            m_TypeList = new List<CustomUIElementPreviewScript.PreviewElementType>((CustomUIElementPreviewScript.PreviewElementType[])Enum.GetValues(typeof(CustomUIElementPreviewScript.PreviewElementType)));

            // Initialize the image panel
            ConfigureImagePanel(m_BackgroundPanel, UnsavedElement, null);
            this.ConfigureImagePanel(this.m_BackgroundPanel);

            //do the same for the platform image panel
            ConfigureImagePanel(m_PlatformPanel, UnsavedElement, null);
            ConfigureImagePanel(this.m_PlatformPanel);

            //update the size text with default sizes of album and platform
            m_NotifyLabel.Text += DefaultPanelSize.Width.ToString() + "x" + DefaultPanelSize.Height.ToString();

            // Initialize the specific behavioral / visual attributes of the
            // panel
            //

            m_BackgroundColorGBox.Visible = false;
            // The color group boxes start hidden and take the exact bounds of the image group
            // boxes, so the type selection swaps one for the other in the same place.
            m_BackgroundColorGBox.Bounds = m_BackgroundImgGBox.Bounds;
            m_PlatformColorGBox.Visible = false;
            m_PlatformColorGBox.Bounds = m_PlatformImgGBox.Bounds;

            // Album location is a percentage: 0..100.
            m_AlbumLocationXValue.Maximum = 100;
            m_AlbumLocationXValue.Minimum = 0;
            m_AlbumLocationYValue.Maximum = 100;
            m_AlbumLocationYValue.Minimum = 0;

            // Album sizes are limited to the default panel size with a minimum of 25, while
            // platform sizes below may go down to 0.
            m_AlbumSizeWValue.Maximum = CustomUIElementPreviewScript.DefaultPanelSize.Width;
            m_AlbumSizeWValue.Minimum = 25;
            m_AlbumSizeHValue.Maximum = CustomUIElementPreviewScript.DefaultPanelSize.Height;
            m_AlbumSizeHValue.Minimum = 25;
            m_PlatformSizeWValue.Maximum = CustomUIElementPreviewScript.DefaultPanelSize.Width;
            m_PlatformSizeWValue.Minimum = 0;
            m_PlatformSizeHValue.Maximum = CustomUIElementPreviewScript.DefaultPanelSize.Height;
            m_PlatformSizeHValue.Minimum = 0;

            // Adding to both combo boxes in list order keeps SelectedIndex equal to the m_TypeList
            // index.
            for (int i = 0; i < m_TypeList.Count; i++)
            {
                m_BackgroundType.Items.Add(m_TypeList[i]);
                m_PlatformType.Items.Add(m_TypeList[i]);
            }
        }

        /// <summary>
        /// Copies values from panel to data copy object
        /// </summary>
        protected override void Copy()
        {
            // Nothing is copied when there is no working copy.
            if (m_UnsavedElement == null) return;   //no valid space to reference to copy the values

            // A clone is stored in the static field, so the stored copy is a separate object from
            // this panel's working copy.
            ConfigPanel.m_PreviewScriptCopy = (CustomUIElementPreviewScript)m_UnsavedElement.Clone();    //copy the unsaved values
        }

        /// <summary>
        /// Copies values from data copy object to panel
        /// </summary>
        protected override void Paste()
        {
            // Pasting needs both a stored copy and a loaded element.
            if (ConfigPanel.m_PreviewScriptCopy == null || m_Element == null) return;   //no valid copy object to paste, nothing to be pasted

            // Copy the values of saved & unsaved for the locked attribute members
            CustomUIElementPreviewScript newElement = (CustomUIElementPreviewScript)m_Element.Clone();
            // The pasted values replace m_Element, not the working copy; CopyBaseValuesTo then
            // restores the previous element's base values onto it before base.Paste runs.
            m_Element = ConfigPanel.m_PreviewScriptCopy.Clone();    //pasting begins
            newElement.CopyBaseValuesTo(m_Element);
            base.Paste();
        }
        /// <summary>
        /// Loads the UI with data items from the Element
        /// </summary>
        protected override void LoadElement()
        {
            // load the base class members
            base.LoadElement();
            // Runs after the base class has loaded its members.
            UpdateUI();
        }

        /// <summary>
        /// Updates the Element with values set in the UI
        /// </summary>
        private void UpdateElement()
        {
            // Returns during UpdateUI so programmatic control changes are not written back.
            if (m_UIUpdating == true)
                return;

            // Every control is read, not only the one that changed, so each handler call writes
            // the complete state; decimal values are cast to int.
            UnsavedElement.BackgroundElement.ElementSize = new Size((int)m_AlbumSizeWValue.Value, (int)m_AlbumSizeHValue.Value);
            UnsavedElement.BackgroundElement.BackgroundColor = m_BackgroundColorPanel.BackColor;

            UnsavedElement.BackgroundElement.BackgroundImage = m_BackgroundPanel.SelectedImage;
            // Index -1 means nothing is selected, and the stored type is left unchanged.
            if (m_BackgroundType.SelectedIndex != -1)
                UnsavedElement.BackgroundElement.BackgroundType = m_TypeList[m_BackgroundType.SelectedIndex];

            UnsavedElement.PlatformElement.ElementSize = new Size((int)m_PlatformSizeWValue.Value, (int)m_PlatformSizeHValue.Value);
            UnsavedElement.PlatformElement.BackgroundColor = m_PlatformColorPanel.BackColor;

            UnsavedElement.PlatformElement.BackgroundImage = m_PlatformPanel.SelectedImage;
            if (m_PlatformType.SelectedIndex != -1)
                UnsavedElement.PlatformElement.BackgroundType = m_TypeList[m_PlatformType.SelectedIndex];

            // Stores the X and Y percentages (0..100) as a Point.
            UnsavedElement.AlbumLocationRatio = new Point((int)m_AlbumLocationXValue.Value, (int)m_AlbumLocationYValue.Value);
            UnsavedElement.ScriptName = m_SciptNameValue.Text;

            UnsavedElement.Enabled = m_EnabledChk.Checked;

            // Any edit marks the panel as having unsaved changes.
            m_HaveSaved = false;
        }

        /// <summary>
        /// Updates the UI from the values of the member variable
        /// </summary>
        private void UpdateUI()
        {
            m_UIUpdating = true;

            // Display the values in the UI
            //
            m_AlbumSizeWValue.Value = (int)CalcUtil.ValidateValue(UnsavedElement.BackgroundElement.ElementSize.Width, CustomUIElementPreviewScript.DefaultPanelSize.Width);
            m_AlbumSizeHValue.Value = (int)CalcUtil.ValidateValue(UnsavedElement.BackgroundElement.ElementSize.Height, CustomUIElementPreviewScript.DefaultPanelSize.Height);

            m_PlatformSizeWValue.Value = (int)CalcUtil.ValidateValue(UnsavedElement.PlatformElement.ElementSize.Width, CustomUIElementPreviewScript.DefaultPanelSize.Width);
            m_PlatformSizeHValue.Value = (int)CalcUtil.ValidateValue(UnsavedElement.PlatformElement.ElementSize.Height, CustomUIElementPreviewScript.DefaultPanelSize.Height);

            m_AlbumLocationXValue.Value = (decimal)CalcUtil.ValidateValue(UnsavedElement.AlbumLocationRatio.X);
            m_AlbumLocationYValue.Value = (decimal)CalcUtil.ValidateValue(UnsavedElement.AlbumLocationRatio.Y);

            m_SciptNameValue.Text = UnsavedElement.ScriptName;

            m_EnabledChk.Checked = UnsavedElement.Enabled;

            m_BackgroundPanel.Image = UnsavedElement.BackgroundElement.BackgroundImage;
            m_PlatformPanel.Image = UnsavedElement.PlatformElement.BackgroundImage;

            m_BackgroundColorPanel.BackColor = UnsavedElement.BackgroundElement.BackgroundColor;
            m_PlatformColorPanel.BackColor = UnsavedElement.PlatformElement.BackgroundColor;

            // IndexOf gives -1 for a type not in the list, which clears the selection; a changed
            // index fires SelectedIndexChanged, whose group box toggling still runs while
            // m_UIUpdating is set.
            m_BackgroundType.SelectedIndex = m_TypeList.IndexOf(UnsavedElement.BackgroundElement.BackgroundType);
            m_PlatformType.SelectedIndex = m_TypeList.IndexOf(UnsavedElement.PlatformElement.BackgroundType);

            // From here on, control changes write back to the element again.
            m_UIUpdating = false;
        }
        #region UIMessageHandlers
        /// <summary>
        /// Each value handler funnels into UpdateElement, which rewrites every field.
        /// </summary>
        private void m_SciptNameValue_TextChanged(object sender, EventArgs e)
        { UpdateElement(); }
        private void m_AlbumSizeWValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        private void m_AlbumSizeHValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        private void m_PlatformSizeWValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        private void m_PlatformSizeHValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        private void m_AlbumLocationXValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        private void m_AlbumLocationYValue_ValueChanged(object sender, EventArgs e)
        { UpdateElement(); }

        /// <summary>
        /// Only the Color type shows the color group box; any other type, or no selection (-1),
        /// shows the image group box.
        /// </summary>
        private void m_BackgroundType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Check is the index is same as that of color type
            if (m_BackgroundType.SelectedIndex == m_TypeList.IndexOf(CustomUIElementPreviewScript.PreviewElementType.Color))
            {
                m_BackgroundImgGBox.Visible = false;
                m_BackgroundColorGBox.Visible = true;
            }
            else
            {
                m_BackgroundImgGBox.Visible = true;
                m_BackgroundColorGBox.Visible = false;
            }

            UpdateElement();
        }

        /// <summary>
        /// Same swap as for the background, applied to the platform group boxes.
        /// </summary>
        private void m_PlatformType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Check is the index is same as that of color type
            if (m_PlatformType.SelectedIndex == m_TypeList.IndexOf(CustomUIElementPreviewScript.PreviewElementType.Color))
            {
                m_PlatformImgGBox.Visible = false;
                m_PlatformColorGBox.Visible = true;
            }
            else
            {
                m_PlatformImgGBox.Visible = true;
                m_PlatformColorGBox.Visible = false;
            }

            UpdateElement();
        }

        private void m_ColorPanel_Click(object sender, EventArgs e)
        {
            // Both swatches share this handler, so the clicked control is taken from sender.
            if (sender == null) return; //invalid sender

            Control ctrl = (Control)sender;
            ColorSelectionDlg dlg = new ColorSelectionDlg();
            dlg.SelectedColor = ctrl.BackColor;
            // On Cancel the swatch color and the element stay unchanged; the dialog is disposed
            // after either result.
            DialogResult res = dlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                // The new color goes into the swatch's BackColor, which is where UpdateElement
                // reads it.
                ctrl.BackColor = dlg.SelectedColor;
                UpdateElement();    // Update the element with the new color
            }
            dlg.Dispose();
        }

        private void m_EnabledChk_CheckedChanged(object sender, EventArgs e)
        {
            // Checked shows black text and unchecked shows dark red, matching the designer's
            // initial dark red.
            if (m_EnabledChk.Checked == true)
            {
                m_EnabledChk.ForeColor = Color.Black;
            }
            else
            {
                m_EnabledChk.ForeColor = Color.DarkRed;
            }

            UpdateElement();
        }
        #endregion UIMessageHandlers
        /// <summary>
        /// Shared by the background and platform image panels; UpdateElement reads both panels'
        /// SelectedImage.
        /// </summary>
        private void OnBackgroundImageChanged(object sender, EventArgs e)
        {
            // Call the update element method that would take care of this
            UpdateElement();
        }
        #endregion Private methods
    }
}
