/*
 * Runs a dialog for picking a colour from a 15-colour system palette, a user palette, a six-swatch
 * bar, a screen picker, RGB spinners or HSL sliders. Each colour source ends in one of the
 * SelectColor overloads, which store the colour as both HSL and RGB and then write it to every
 * slider, spinner and the preview panel. While that write runs, m_IsUpdating is raised so the
 * controls' change handlers skip values set by code and react only to the user. A blank state
 * shows the "No color selected" label and disables OK until a real colour is chosen. User palettes
 * are loaded from ColorSetFileName and written back on OK when auto-save is on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

namespace TelbeLia.Controls
{
    /// <summary>
    /// Control for selecting a color (RGB)
    /// </summary>
    public partial class ColorSelectionDlg : Form
    {

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="forText"></param>
        public ColorSelectionDlg(bool forText)
        {
            // A true argument skips the dialog text setup and the user palette load in Init; the
            // palette is then loaded by the Load handler unless UserColorSets was assigned first.
            Init(forText);
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ColorSelectionDlg()
        {
            Init(false);
        }

        /// <summary>
        /// Field initializers have already run, so m_SelectedColor and m_SelectedBlankColor hold
        /// their defaults here; the final SelectColor therefore opens the dialog in the blank
        /// state, with OK disabled.
        /// </summary>
        private void Init(bool IsDefiningLanuage)
        {
            InitializeComponent();

            // Must run before any colour is selected, because SelectColor copies slider values
            // into these spinners and the spinner limits must match.
            InitNumericColorSelect();
            InitSystemPanel();
            InitFixedColorPanelBar();
            InitMouseColorPicker();

            // Records positions after InitializeComponent but before UpdateAdvancedMode resizes
            // the form, so the designer layout is what gets stored.
            SaveControlPositions();
            UpdateAdvancedMode();

            if (!IsDefiningLanuage)
            {
                // Any failure while applying localized texts is swallowed, so the dialog still
                // opens with its designer texts.
                try
                {
                    ApplicationTexts.Global.SetDialogTexts(this);
                    FormUtil.RecursiveAdjustLanguageControl(this);
                }
                catch { }

                InitUserColorSet();
            }

            UpdateUIPrivleges();
            SelectColor(m_SelectedColor, m_SelectedBlankColor);

            base.ShowInTaskbar = false;
        }

        private void InitNumericColorSelect()
        {
            // The designer gives the HSL spinners a maximum of 255; this narrows them to the
            // slider ranges (hue 0..360, saturation and lightness 0..100) so OnHSLNumChange can
            // never assign a value the slider would reject.
            m_HueNum.Minimum = m_HueBar.Minimum;
            m_HueNum.Maximum = m_HueBar.Maximum;

            m_SaturationNum.Minimum = m_SaturationBar.Minimum;
            m_SaturationNum.Maximum = m_SaturationBar.Maximum;

            m_LightnessNum.Minimum = m_LightnessBar.Minimum;
            m_LightnessNum.Maximum = m_LightnessBar.Maximum;
        }

        /// <summary>
        /// Called from Init, from the ColorSetFileName and ColorSetName setters and from Load, so
        /// each call replaces m_UserColors with a fresh load from the file.
        /// </summary>
        private void InitUserColorSet()
        {
            ColorSetList.DefaultListSize = 10;
            // A new user palette gets the slot count configured on the user panel, 12 in the
            // designer.
            ColorSet.DefaultListSize = m_UserColorsPanel.DefaultColorSetListSize;

            m_UserColors = ColorSetList.LoadFromFile(m_ColorSetFileName, m_ColorSetName);
            SetUserColorSets(m_UserColors);
        }

        /// <summary>
        /// Save the user color set
        /// </summary>
        public void SaveUserColorSet()
        {
            // Nothing is written when no palette exists or the file name is empty.
            if (m_UserColors == null || m_ColorSetFileName == string.Empty) return;

            m_UserColors.SaveToFile(m_ColorSetFileName, m_ColorSetName);
        }

        private void InitSystemPanel()
        {
            // The count of 15 matches DefaultColorSetListSize on the system panel, giving five
            // rows of three swatches.
            m_SystemColors = new ColorSet(15,
                new Color[]{ Color.FromArgb(0,0,0),
					Color.FromArgb(192,192,192),Color.FromArgb(255,255,255),Color.FromArgb(28,34,154),
					Color.FromArgb(102,13,178),Color.FromArgb(0,142,204),Color.FromArgb(43,132,4),
					Color.FromArgb(78,167,39),Color.FromArgb(197,197,47),Color.FromArgb(209,0,19),
					Color.FromArgb(239,11,49),Color.FromArgb(255,63,101),Color.FromArgb(251,182,20),
					Color.FromArgb(255,219,98),Color.FromArgb(235,249,17)
				}
            );

            m_SystemColorsPanel.SetColorSet(m_SystemColors);
        }

        private void InitFixedColorPanelBar()
        {
            Color[] colors ={ Color.Blue, Color.LightBlue, Color.Red, 
				Color.Yellow, Color.Green, Color.HotPink };

            int barHeight = m_FixedColorsBarPanel.Height;
            // Swatch width is the container width split evenly and truncated: 195 / 6 = 32.5
            // becomes 32, so the six swatches cover 192 pixels and leave 3 pixels empty on the
            // right.
            int barWidth = (int)((float)m_FixedColorsBarPanel.Width /
                (float)colors.Length);

            m_FixedHueBarPanels = new Panel[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                m_FixedHueBarPanels[i] = new Panel();
                m_FixedHueBarPanels[i].BackColor = colors[i];
                // Every swatch shares one click handler, which reads the colour back from the
                // clicked panel's BackColor.
                m_FixedHueBarPanels[i].Click += new EventHandler(OnFixedColorPanelBarClick);
                m_FixedHueBarPanels[i].Size = new Size(barWidth, barHeight);
                m_FixedHueBarPanels[i].Location = new Point(barWidth * i, 0);
                m_FixedColorsBarPanel.Controls.Add(m_FixedHueBarPanels[i]);
            }
        }

        private void InitMouseColorPicker()
        {
            // Started snapshots the current colour, Selecting and Selected preview and apply the
            // colour under the cursor, and Aborted restores the snapshot.
            m_ColorMousePick.StartedColorSelect += new EventHandler(m_ColorMousePick_StartedColorSelect);
            m_ColorMousePick.AbortedColorSelect += new ColorMousePicker.ColorSelectHandler(m_ColorMousePick_AbortedColorSelect);
            m_ColorMousePick.ColorSelected += new ColorMousePicker.ColorSelectHandler(m_ColorMousePick_ColorSelected);
            m_ColorMousePick.ColorSelecting += new ColorMousePicker.ColorSelectHandler(m_ColorMousePick_ColorSelecting);
        }

        void m_ColorMousePick_ColorSelecting(object sender, Color selectedColor)
        {
            SelectColor(selectedColor, false);
        }

        void m_ColorMousePick_ColorSelected(object sender, Color selectedColor)
        {
            SelectColor(selectedColor, false);
        }

        void m_ColorMousePick_AbortedColorSelect(object sender, Color selectedColor)
        {
            // Restores both the colour and the blank flag saved when picking began, so aborting
            // from a blank state becomes blank again.
            SelectColor(m_OriginalSelectedColor, m_OriginalSelectedBlankColor);
        }

        void m_ColorMousePick_StartedColorSelect(object sender, EventArgs e)
        {
            // Reads the preview panel and label rather than m_HSLColor, because those hold exactly
            // what the user last saw.
            m_OriginalSelectedColor = m_ColorPanel.BackColor;
            m_OriginalSelectedBlankColor = m_NoColorNotifyLabel.Visible;
        }

        private void SetUserColorSets(ColorSetList colorSetList)
        {
            m_UserColors = colorSetList;
            // A null list is replaced with an empty one of DefaultColorSetListSize entries, so
            // m_UserColors is never null once this has run.
            if (m_UserColors == null)
                m_UserColors = new ColorSetList(m_UserColorsPanel.DefaultColorSetListSize);

            m_ColorSetCombo.Items.Clear();
            for (int i = 0; i < m_UserColors.Length; i++)
            {
                m_ColorSetCombo.Items.Add(m_UserColors[i].Name);
            }

            // Always starts on the first set; SelectColorSet also syncs the combo box.
            SelectColorSet(0);
        }

        private void SaveControlPositions()
        {
            // Stores only the X coordinate of each top-level control, in Controls order; each call
            // adds to the list without clearing it.
            foreach (Control control in this.Controls)
                m_ControlPositionList.Add(control.Location.X);

            this.m_OriginalPositionSize = this.Size;
        }

        private void UpdateAdvancedMode()
        {
            if (m_ShowEditColor)
            {
                // With the designer layout this is 153 + 268 + 12 = 433, ending at the edit box so
                // the user colours box at X 427 is cut off.
                this.Size = new Size(m_EditColorGBox.Location.X + m_EditColorGBox.Width + m_SystemColorsGBox.Location.X, this.Height);
                m_AdvModeButton.Text = "->";
            }
            else
            {
                // With the designer layout this is 427 + 164 + 12 = 603, wide enough to show the
                // user colours box.
                this.Size = new Size(m_UserColorsGBox.Location.X + m_UserColorsGBox.Width + m_SystemColorsGBox.Location.X, this.Height);
                m_AdvModeButton.Text = "<-";
            }
        }
        #endregion

        #region Input properties
        /// <summary>
        /// Sets the default color
        /// </summary>
        public int SelectedColorSet
        {
            get { return m_SelectedColorSet; }
            // Out-of-range values and -1 are mapped to set 0 by SelectColorSet.
            set { SelectColorSet(value); }
        }

        /// <summary>
        /// The default color
        /// </summary>
        public Color SelectedColor
        {
            get { return m_SelectedColor; }
            // A colour set from outside is always treated as a real colour, so the blank label is
            // hidden and OK is enabled.
            set { SelectColor(value, false); }
        }

        /// <summary>
        /// The filename to save the user color set
        /// </summary>
        public string ColorSetFileName
        {
            get { return m_ColorSetFileName; }
            // Reloads at once, which discards any list given through UserColorSets.
            set { m_ColorSetFileName = value; InitUserColorSet(); }
        }

        /// <summary>
        /// The name of the user color set within the file
        /// </summary>
        public string ColorSetName
        {
            get { return m_ColorSetName; }
            set { m_ColorSetName = value; InitUserColorSet(); }
        }

        /// <summary>
        /// Should color set auto save when clicking on OK button
        /// </summary>
        public bool AutoSaveColorSet
        {
            get { return m_AutoSaveColorSet; }
            set { m_AutoSaveColorSet = value; }
        }

        /// <summary>
        /// The user color set to edit
        /// </summary>
        public ColorSetList UserColorSets
        {
            get { return m_UserColors; }
            // The flag stops the Load handler from overwriting this list with the file contents.
            set { SetUserColorSets(value); m_UserColorsGiven = true; }
        }

        /// <summary>
        /// Should the full control to edit color be displayed
        /// </summary>
        public bool ShowAdvancedMode
        {
            get { return m_ShowEditColor; }
            // The form is resized immediately.
            set { m_ShowEditColor = value; UpdateAdvancedMode(); }
        }
        #endregion

        #region Local variables
        protected Color m_OriginalSelectedColor;
        protected ColorSet m_SystemColors = null;

        private TelbeLia.Utilities.HSL m_HSLColor = new TelbeLia.Utilities.HSL(0,50,50);
        private Color m_RGBColor = Color.Transparent;
        protected bool m_SelectedBlankColor = true;

        protected List<int> m_ControlPositionList = new List<int>();
        protected Size m_OriginalPositionSize = new Size();
        /// <summary>
        /// Raised only for the span of the HSL overload of SelectColor.
        /// </summary>
        protected bool m_IsHSLing = false;
        /// <summary>
        /// True while code writes to the sliders, spinners or combo box; the change handlers return
        /// early while it is set so that code updates do not start another selection.
        /// </summary>
        protected bool m_IsUpdating = false;
        protected Panel[] m_FixedHueBarPanels = null;

        protected int m_SelectedColorSet = 0;
        protected Color m_SelectedColor = ColorSet.DefaultColor;
        protected bool m_OriginalSelectedBlankColor = true;

        /// <summary>
        /// Relative path, so it resolves against the process working directory.
        /// </summary>
        private string m_ColorSetFileName = "RTFColorSets.ini";
        private string m_ColorSetName = "UserDataSet";
        private bool m_AutoSaveColorSet = true;
        protected ColorSetList m_UserColors = null;
        private bool m_UserColorsGiven = false;
        protected bool m_ShowEditColor = false;
        #endregion        
        
        #region Event Handler
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Set before saving so the result is already OK when the form closes.
            DialogResult = DialogResult.OK;
            if (m_AutoSaveColorSet)
                SaveUserColorSet();
            this.Close();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            this.Close();
        }
        
        /// <summary>
        /// The first check ignores the change raised when SelectColorSet writes the combo index
        /// itself, because m_SelectedColorSet already holds that index.
        /// </summary>
        void OnColorSetComboIndexChanged(object sender, EventArgs e)
        {
            if (m_ColorSetCombo.SelectedIndex == m_SelectedColorSet)
                return;

            if (m_ColorSetCombo.SelectedIndex == -1)
                return;

            SelectColorSet(m_ColorSetCombo.SelectedIndex);
        }

        void OnUserPanelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs before the -1 check so Save and Delete are disabled when the selection is
            // cleared.
            UpdateUIPrivleges();

            if (m_UserColorsPanel.SelectedIndex == -1)
                return;

            // Clears the other palette's highlight so only one palette shows a selection at a
            // time.
            m_SystemColorsPanel.UnselectItem();
            SelectColor(
                m_UserColorsPanel[m_UserColorsPanel.SelectedIndex],
                m_UserColorsPanel.IsBlank(m_UserColorsPanel.SelectedIndex));
        }

        void OnSystemPanelSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateUIPrivleges();

            if (m_SystemColorsPanel.SelectedIndex == -1)
                return;

            m_UserColorsPanel.UnselectItem();
            SelectColor(
                m_SystemColorsPanel[m_SystemColorsPanel.SelectedIndex],
                m_SystemColorsPanel.IsBlank(m_SystemColorsPanel.SelectedIndex));
        }

        private void OnSaveButtonClick(object sender, EventArgs e)
        {
            // Blank colours are never stored in a user slot.
            if (m_NoColorNotifyLabel.Visible)
                return;

            m_UserColorsPanel[m_UserColorsPanel.SelectedIndex] = m_ColorPanel.BackColor;
            UpdateUIPrivleges();
        }

        void OnDeleteButtonClick(object sender, EventArgs e)
        {
            m_UserColorsPanel.DeleteItem(m_UserColorsPanel.SelectedIndex);
            UpdateUIPrivleges();
        }

        void OnDuplicateButtonClick(object sender, EventArgs e)
        {
            if (m_NoColorNotifyLabel.Visible)
                return;

            // The colour is captured before the selection moves, because the selection handler can
            // load the target slot's own colour; SelectColor then puts the edited colour back as
            // non-blank so the save check passes.
            Color blank = m_ColorPanel.BackColor;
            m_UserColorsPanel.SelectedIndex =
                m_UserColorsPanel.NextBlankItem(m_UserColorsPanel.SelectedIndex);

            SelectColor(blank, false);
            OnSaveButtonClick(this, new EventArgs());
        }

        /// <summary>
        /// Wired to the label's BackColorChanged; the label fills the preview panel and inherits
        /// its background, so this runs when the preview colour changes and clears the system
        /// selection once the two no longer match.
        /// </summary>
        void OnColorPanelBackGroundChanged(object sender, EventArgs e)
        {
            if (m_SystemColorsPanel.SelectedIndex == -1)
                return;

            if (m_ColorPanel.BackColor !=
                m_SystemColorsPanel[m_SystemColorsPanel.SelectedIndex])
                m_SystemColorsPanel.UnselectItem();
        }

        void OnRGBValueChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;

            // Alpha is always 255 from this overload, e.g. spinners 255, 128, 0 give an opaque
            // orange.
            Color rgb = Color.FromArgb((int)m_RedNum.Value, (int)m_GreenNum.Value, (int)m_BlueNum.Value);
            SelectColor(rgb, false);
        }

        void OnRGBKeyUp(object sender, KeyEventArgs e)
        {
            ((NumericUpDown)sender).Focus();
        }

        private void OnAdvModeButtonClick(object sender, EventArgs e)
        {
            ShowAdvancedMode = !ShowAdvancedMode;
        }

        private void OnColorSelectDlgLoading(object sender, EventArgs e)
        {
            if (!m_UserColorsGiven)
                InitUserColorSet();
        }

        /// <summary>
        /// Runs on both OK and Cancel, and keeps the previous m_SelectedColor when the dialog is
        /// blank.
        /// </summary>
        private void OnColorSelectDlgClosing(object sender, FormClosingEventArgs e)
        {
            if (!m_NoColorNotifyLabel.Visible)
            {
                m_SelectedColor = m_ColorPanel.BackColor;
            }
        }

        private void OnHSLNumChange(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;

            if (sender == m_HueNum)
            {
                // Copies the spinner into its slider and reuses the slider's scroll handler, so
                // both inputs share one conversion path.
                m_HueBar.Value = (int)m_HueNum.Value;
                OnHueBarScroll(m_HueBar, null);
            }
            else if (sender == m_SaturationNum)
            {
                m_SaturationBar.Value = (int)m_SaturationNum.Value;
                OnSaturationBarScroll(m_SaturationBar, null);
            }
            else if (sender == m_LightnessNum)
            {
                m_LightnessBar.Value = (int)m_LightnessNum.Value;
                OnLightnessBarScroll(m_LightnessBar, null);
            }
        }
        #endregion

        #region Update Utilities
        private void OnHueBarScroll(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;

            // Hue is used in slider units, 0..360, while the other two components keep their
            // current values from m_HSLColor.
            double newHue = m_HueBar.Value;
            double light = m_HSLColor.Luminance;
            double sat = m_HSLColor.Saturation;

            SelectColor(newHue, light, sat);
        }

        private void OnSaturationBarScroll(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;

            double hue = m_HSLColor.Hue;
            double light = m_HSLColor.Luminance;
            // Slider units are hundredths: a value of 40 gives 0.4.
            double sat = m_SaturationBar.Value / 100.0;

            SelectColor(hue, light, sat);
        }

        private void OnLightnessBarScroll(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;

            double hue = m_HSLColor.Hue;
            double light = (double)m_LightnessBar.Value / 100.0;
            double sat = m_HSLColor.Saturation;

            SelectColor(hue, light, sat);
        }

        void OnFixedColorPanelBarClick(object sender, EventArgs e)
        {
            m_SystemColorsPanel.UnselectItem();
            SelectColor(((Panel)sender).BackColor, false);
        }

        private void SelectColorSet(int index)
        {
            m_SelectedColorSet = index;
            
            m_IsUpdating = true;
            // Only indexes at or beyond the list length and exactly -1 fall back to set 0.
            if (m_SelectedColorSet >= m_UserColors.Length ||
                m_SelectedColorSet == -1)
            {
                m_SelectedColorSet = 0;
            }

            m_UserColorsPanel.SetColorSet(m_UserColors[m_SelectedColorSet]);
            // m_SelectedColorSet already equals this index, so the combo handler returns without
            // reloading.
            m_ColorSetCombo.SelectedIndex = m_SelectedColorSet;
            m_IsUpdating = false;
        }

        private void SelectColor(double hue, double lightness, double saturation)
        {
            m_IsHSLing = true;
            TelbeLia.Utilities.HSL hsl =new TelbeLia.Utilities.HSL();

            hsl.Luminance = lightness;
            hsl.Saturation = saturation;
            hsl.Hue = hue;

            Color rgb1 = ColorSpaceHelper.HSLtoColor(hsl);
            Color rgb2 = ColorSpaceHelper.HSLtoColor(m_HSLColor);

            SelectColor(hsl, false);
            m_IsHSLing = false;
        }

        private void SetBlankColor(bool isBlank)
        {
            m_NoColorNotifyLabel.Visible = isBlank;
            m_OkButton.Enabled = (!isBlank);
        }

        /// <summary>
        /// The HSL value is kept as given and RGB is derived from it, so repeated slider moves do
        /// not lose hue through RGB round-trips.
        /// </summary>
        private void SelectColor(TelbeLia.Utilities.HSL color, bool isBlank)
        {
            m_HSLColor = color;
            m_RGBColor = ColorSpaceHelper.HSLtoColor(color);

            SetBlankColor(isBlank);
            SelectColor();
        }

        /// <summary>
        /// The RGB value is kept as given and HSL is derived from it, so spinner and palette
        /// colours stay exact.
        /// </summary>
        private void SelectColor(Color color, bool isBlank)
        {
            m_HSLColor = ColorSpaceHelper.RGBtoHSL(color);
            m_RGBColor = color;

            SetBlankColor(isBlank);
            SelectColor();
        }

        private void SelectColor()
        {
            // Guards the ValueChanged handlers of every control written below so they do not start
            // another SelectColor.
            m_IsUpdating = true;
            m_HueBar.Value = (int)m_HSLColor.Hue;
            // The casts truncate: a saturation of 0.29 multiplies to 28.999… and is shown as 28.
            m_SaturationBar.Value = (int)(m_HSLColor.Saturation * 100);
            m_LightnessBar.Value = (int)(m_HSLColor.Luminance * 100);
            Color rgb = m_RGBColor;

            m_HueNum.Value = m_HueBar.Value;
            m_SaturationNum.Value = m_SaturationBar.Value;
            m_LightnessNum.Value = m_LightnessBar.Value;            

            m_RedNum.Value = rgb.R;
            m_GreenNum.Value = rgb.G;
            m_BlueNum.Value = rgb.B;

            // Setting the preview colour also raises the label's BackColorChanged, which may clear
            // the system palette selection.
            m_ColorPanel.BackColor = rgb;
            m_SelectedColor = rgb;

            m_IsUpdating = false;
        }

        private void UpdateUIPrivleges()
        {
            if (m_UserColorsPanel.SelectedIndex == -1)
            {
                m_SaveButton.Enabled = false;
                m_DeleteButton.Enabled = false;
            }
            else
            {
                m_SaveButton.Enabled = true;
                // A selected slot can always be overwritten, but only a non-blank slot can be
                // deleted.
                m_DeleteButton.Enabled = (!m_UserColorsPanel.IsBlank(m_UserColorsPanel.SelectedIndex));
            }
        }

        private void ShowColorEdit(bool state)
        {
            m_SaturationBar.Enabled = state;
            m_LightnessBar.Enabled = state;
        }
        #endregion
    }
}
