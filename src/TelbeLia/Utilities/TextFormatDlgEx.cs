/*
 * Provides a modal rich-text formatting dialog built around a RichTextBoxEx. Toolbar buttons,
 * combo boxes and drop-down menus write font, size, style, color, alignment, spacing, direction,
 * list and indent settings into the box's EX_ properties, and the box's EX_PropertiesUpdated event
 * drives the Update* methods that read those values back into the controls. While that read-back
 * runs, m_IsUpdatingGUI is set so handlers fired by programmatic control changes do not write
 * values back into the box. Callers get an instance through CreateDialog (optionally one shared
 * instance), fill it with SetText or the RTF properties, call ShowDialog and read the result back.
 * Static members hold the font family list, an optional custom font filter read from a text file,
 * and the installed input languages, and every instance shares them. A dynamic-text menu inserts
 * bracketed tokens such as [%order], and an optional Preview handler lets callers render the text
 * while the dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.IO;

using CrossPlatform;
using TelbeLia.Database;
using TelbeLia.Controls;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// Form subclass whose Dispose override leaves the current shared instance intact, so
    /// CreateDialog can hand out the same window again.
    /// </summary>
    public class TextFormatDlgEx : Form
    {
        /// <summary>
        /// Shared instance that CreateDialog returns while UseSingletonEditing is true; it is
        /// created on first use and replaced when found disposed.
        /// </summary>
        private static TextFormatDlgEx m_TextFormatDlgExSingleton = null;
        private static bool m_UseSingletonEditing = false;

        /// <summary>
        /// Delegates to the rich text box's own conversion; the dialog adds nothing to the result.
        /// </summary>
        public string GetTextConvertString()
        {
            return m_RichTextBox.GetTextConvertString();
        }

        public static bool UseSingletonEditing // Use single instance for text editing (default is false)
        {
            get { return TextFormatDlgEx.m_UseSingletonEditing; }
            set { TextFormatDlgEx.m_UseSingletonEditing = value; }
        }

        /// <summary>
        /// With singleton editing off, every call builds a fresh dialog through the private
        /// constructor. With it on, the one shared instance is created on first use or rebuilt if
        /// disposed, then reset: text emptied, undo history cleared, DialogResult back to Cancel
        /// and the window restored to normal size, so a caller never sees the previous session's
        /// content or result.
        /// </summary>
        public static TextFormatDlgEx CreateDialog()
        {
            if (!m_UseSingletonEditing)
                return new TextFormatDlgEx();

            if (m_TextFormatDlgExSingleton == null)
            {
                m_TextFormatDlgExSingleton = new TextFormatDlgEx();
            }

            if (m_TextFormatDlgExSingleton.IsDisposed)
                m_TextFormatDlgExSingleton = new TextFormatDlgEx();

            m_TextFormatDlgExSingleton.TextBlock = string.Empty;
            m_TextFormatDlgExSingleton.m_RichTextBox.ClearUndo(); // the text before is gone: Mono's undo of its edits ends in a NullReferenceException
            m_TextFormatDlgExSingleton.DialogResult = DialogResult.Cancel;
            m_TextFormatDlgExSingleton.WindowState = FormWindowState.Normal;

            return m_TextFormatDlgExSingleton;
        }

        /// <summary>
        /// Private, so outside code gets this fully set up variant only through CreateDialog;
        /// Init(false) runs localisation and all control setup.
        /// </summary>
        private TextFormatDlgEx()
        {
            Init(false);
        }

        /// <summary>
        /// Passes true to Init, which stops right after the layout and the dynamic-text menu
        /// wiring: no localised texts, no font, size, language or spacing lists, and no
        /// subscription to the box's change events.
        /// </summary>
        public TextFormatDlgEx(bool fortext)
        {
            Init(true);
        }

        /// <summary>
        /// Hides Form.ShowDialog and uses the Owner property; a dialog without an owner is shown
        /// unowned.
        /// </summary>
        public DialogResult ShowDialog()
        {
            return ShowDialog(this.Owner);
        }

        /// <summary>
        /// Any exception thrown while the dialog is open is reported in an error message box
        /// instead of propagating, and the caller then receives Cancel. A null owner falls through
        /// to the parameterless base overload.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = DialogResult.Cancel;
            try
            {
                if (owner == null)
                    result = base.ShowDialog();
                else
                    result = base.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Message:\n" + ex.Message + "\n\nSource:\n" + ex.Source + "\n\nStackTrace:\n"
                    + ex.StackTrace, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error
                    , MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }

            return result;
        }

        #region Constructor

        /// <summary>
        /// Order matters here. The controls must exist before any setup, and SetupDynText hooks
        /// every leaf of the dynamic-text menu. The indent images are saved before
        /// UpdateDirectonalButtons can swap them. SetupLanguage must fill the language menu and
        /// current index before UpdateLanguageButtons reads them. The box's events are subscribed
        /// last, so property changes made during setup reach no handler.
        /// </summary>
        public void Init(bool IsDefiningLanuage)
        {
            this.InitializeComponent();
            this.SetupDynText();

            if (IsDefiningLanuage)  // Informs that we do not define texts in TextFormatDlgEx
                return;

            // Any failure while applying the localised dialog and menu texts is swallowed, which
            // leaves the layout's default texts in place.
            try
            {
                string ExtendedControlName = this.GetType().Name;
                ApplicationTexts.Global.SetDialogTexts(this);
                ApplicationTexts.Global.SetMenuTexts(this.dynTextCtxMenu, ExtendedControlName + ".dynTextCtxMenu");
            }
            catch
            {
            }

            // Texts are looked up by numeric id; the context menu items and every toolbar tooltip
            // are replaced only when a global text table exists.
            if (ApplicationTexts.Global != null)
            {
                this.m_CutItem.Text = ApplicationTexts.Global.Text(52020);
                this.m_CopyItem.Text = ApplicationTexts.Global.Text(52021);
                this.m_PasteItem.Text = ApplicationTexts.Global.Text(52022);

                this.m_TextFontBox.ToolTipText = ApplicationTexts.Global.Text(52025);
                this.m_TextFontSizeBox.ToolTipText = ApplicationTexts.Global.Text(52026);
                this.m_BoldButton.ToolTipText = ApplicationTexts.Global.Text(52027);
                this.m_ShadowButton.ToolTipText = ApplicationTexts.Global.Text(52045);
                this.m_ItalicButton.ToolTipText = ApplicationTexts.Global.Text(52028);
                this.m_UnderlineButton.ToolTipText = ApplicationTexts.Global.Text(52029);
                this.m_LeftButton.ToolTipText = ApplicationTexts.Global.Text(52030);
                this.m_CenterButton.ToolTipText = ApplicationTexts.Global.Text(52032);
                this.m_RightButton.ToolTipText = ApplicationTexts.Global.Text(52033);
                this.m_SpacingBox.ToolTipText = ApplicationTexts.Global.Text(52034);
                this.m_LeftToRightButton.ToolTipText = ApplicationTexts.Global.Text(52035);
                this.m_RightToLeftButton.ToolTipText = ApplicationTexts.Global.Text(52036);
                this.m_Numbering.ToolTipText = ApplicationTexts.Global.Text(52037);
                this.m_Bullets.ToolTipText = ApplicationTexts.Global.Text(52038);
                this.m_IndentRight.ToolTipText = ApplicationTexts.Global.Text(52039);
                this.m_IndentLeft.ToolTipText = ApplicationTexts.Global.Text(52040);
                this.m_TextForeColorSelectButton.ToolTipText = ApplicationTexts.Global.Text(52041);
                this.m_TextColorSelectButton.ToolTipText = ApplicationTexts.Global.Text(52042);
                this.m_AutoFontButton.ToolTipText = ApplicationTexts.Global.Text(52043);
                this.m_DynamicTextButton.ToolTipText = ApplicationTexts.Global.Text(52044);
            }

            // The layout's images are captured once here; UpdateDirectonalButtons later swaps them
            // between the two indent buttons depending on text direction.
            this.m_IncreaseIndendImg = this.m_IndentRight.Image;
            this.m_DecreaseIndendImg = this.m_IndentLeft.Image;

            this.SetupFontFamilyes();
            this.SetupFontSize();
            this.SetupLanguage();
            this.SetupSpacing();

            this.ShowInTaskbar = false;

            this.m_RichTextBox.EX_PropertiesUpdated += new EventHandler(this.OnTextPropertiesChanged);
            this.m_RichTextBox.TextChanged += new EventHandler(this.m_RichTextBox_TextChanged);

            this.UpdateLanguageButtons();
        }

        /// <summary>
        /// Loads plain text and applies one font, text color, optional back color and alignment to
        /// all of it. A null font keeps the current font, and Color.Empty as back color keeps the
        /// current background. The undo loop reverts each setup step, which also reverts the text
        /// itself, so the captured RTF is written back afterwards. Ends with the caret at 0 and
        /// nothing selected.
        /// </summary>
        public void SetText(string text, Font font, Color textColor, Color textBackColor, HorizontalAlignment textAlignment)
        {
            this.m_RichTextBox.Text = text;
            this.m_RichTextBox.SelectAll();

            if (font != null)
            {
                this.m_RichTextBox.Font = font;
                this.m_RichTextBox.SelectionFont = font;
            }

            this.m_RichTextBox.SelectAll();
            this.m_RichTextBox.SelectionAlignment = textAlignment;
            this.m_RichTextBox.EX_SelectionColor = textColor;
            if (textBackColor != Color.Empty)
                this.m_RichTextBox.EX_SelectionBackColor = textBackColor;

            string temp = this.m_RichTextBox.Rtf;

            while (this.m_RichTextBox.CanUndo)
                this.m_RichTextBox.Undo();

            this.m_RichTextBox.Rtf = temp;
            this.m_RichTextBox.Select(0, 0);
        }

        /// <summary>
        /// Same as the five-argument overload with left alignment.
        /// </summary>
        public void SetText(string text, Font font, Color textColor, Color textBackColor)
        {
            this.SetText(text, font, textColor, textBackColor, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Subscribers are stored in fn. On load the Preview button is shown only when at least one
        /// handler is attached, and clicking it raises fn with this dialog as sender.
        /// </summary>
        public event EventHandler Preview
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add { this.fn += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove { this.fn -= value; }
        }

        /// <summary>
        /// Exposes the dynamic-text context menu; Init passes it to SetMenuTexts under the class
        /// name plus ".dynTextCtxMenu".
        /// </summary>
        public ContextMenu dynTextCtxMenu { get { return m_DynTextCtxMenu; } }

        /// <summary>
        /// Fills three parallel lists in the same order: FONT_FAMILY_LIST, the hidden m_TextFontBox
        /// items and the m_FontNameList rows, so one index names a family in all three. Each row
        /// shows the family name in the default UI font and a sample string drawn in that family. A
        /// scratch ListView in SmallIcon view measures every item to size the columns, the list
        /// width and the row height. When the custom filter is non-empty, only its families are
        /// listed.
        /// </summary>
        private void SetupFontFamilyes()
        {
            // FONT_FAMILY_LIST is static, so this assignment replaces the list for every instance.
            FONT_FAMILY_LIST = new List<FontFamily>(FontFamily.Families);

            if (UseCustomFontFamilyList)
            {
                // SetupCustomFonts reads the filter file only until m_WasCustomFileOpened is set;
                // setting CustomFontsIniFile clears that flag again.
                SetupCustomFonts();
                if (CustomFontFamilyList != null)
                    if (CustomFontFamilyList.Length != 0)
                        FONT_FAMILY_LIST = m_CustomFontFamilyList;
            }

            if (FONT_FAMILY_LIST == null)
                return;

            // Stays 0 when no family name contains "Times New", so the first listed family becomes
            // the default selection.
            int typeTimesIndex = 0;
            int[] maxFontHorizontalSizesInFontNameListView = new int[2]; // 2 columns

            int[] maxFontHeightsInFontNameListView = new int[2];

            ListView listView = new ListView();
            listView.View = View.SmallIcon;

            for (int i = 0; i < FONT_FAMILY_LIST.Count; i++)
            {
                // A case-sensitive substring test; when several names match, the last one wins.
                if (FONT_FAMILY_LIST[i].Name.IndexOf("Times New") != -1)
                    typeTimesIndex = i;

                // When a family cannot be created at 12 points, the sample falls back to the
                // system default family while the row keeps the original family name.
                FontEx FontToRead = FontEx.CreateFont(FONT_FAMILY_LIST[i], 12, FontStyle.Regular);
                if (FontToRead == null)
                    FontToRead = FontEx.CreateFont(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Regular);

                // This item ("m_TextFontBox") will be hidden soon, but it is used later to get information from its items, so we should add it.
                this.m_TextFontBox.Items.Add(FONT_FAMILY_LIST[i].Name);

                string FontName = FONT_FAMILY_LIST[i].Name;
                // Sample text used when the font offers no script strings; otherwise its first
                // script string is shown.
                string FontScript = "AaBbYyZz";
                if (FontToRead.ScriptStrings.Length > 0)
                    FontScript = FontToRead.ScriptStrings[0];

                ListViewItem[] lviArr = 
                {
                    new ListViewItem(), 
                    new ListViewItem()
                };
                lviArr[0].UseItemStyleForSubItems = false;
                lviArr[0].Text = FontName;
                lviArr[0].Font = SystemFonts.DefaultFont;
                lviArr[1].Text = FontScript;
                lviArr[1].Font = FontToRead.Font;
                // Items go into the scratch list only so their Bounds can be read; both are taken
                // out again before the name item moves to m_FontNameList.
                listView.Items.AddRange(lviArr);

                // Get bounds:
                for (int j = 0; j < 2; j++)
                {
                    if (lviArr[j].Font.Height > maxFontHeightsInFontNameListView[j])
                        maxFontHeightsInFontNameListView[j] = lviArr[j].Font.Height;

                    if (lviArr[j].Bounds.Width > maxFontHorizontalSizesInFontNameListView[j])
                        maxFontHorizontalSizesInFontNameListView[j] = lviArr[j].Bounds.Width;
                }

                // An item cannot sit in two lists, hence both removals. The sample's text becomes
                // the second subitem of the name item, and UseItemStyleForSubItems = false lets
                // that subitem keep the sample font.
                lviArr[0].Remove();	// Remove lvi, add lviFontScript into its SubItems:
                lviArr[1].Remove();
                this.m_FontNameList.Items.Add(lviArr[0]);
                lviArr[0].SubItems.Add(lviArr[1].Text);
                lviArr[0].SubItems[1].Font = FontToRead.Font;
            }
            listView.Dispose();

            // Resize the font preview ListView and the ColumnHeaders:
            this.m_FontNameList.Width = maxFontHorizontalSizesInFontNameListView[0] + maxFontHorizontalSizesInFontNameListView[1] + 50;
            // Width example: a 120-pixel name column and a 90-pixel sample column give a list 120
            // + 90 + 50 = 260 wide. No images are added; the 1-pixel-wide ImageSize only sets the
            // row height in Details view.
            this.m_FontNameList.SmallImageList = new ImageList();

            int imageHeight = maxFontHeightsInFontNameListView[1];
            // Row height is the tallest sample font, capped at a fifth of the list height. A
            // 210-pixel list caps rows at 42 pixels, so a 60-pixel display font still gets a
            // 42-pixel row.
            int imagePercentToListViewHeight = m_FontNameList.Height / 5;	// Maximum image height
            if (imageHeight > imagePercentToListViewHeight)
                imageHeight = imagePercentToListViewHeight;
            this.m_FontNameList.SmallImageList.ImageSize = new Size(1, imageHeight);
            this.m_FontNameList.View = View.Details;
            // Each column is 13 pixels wider than its widest measured item.
            this.m_FontNamesCollumn.Width = maxFontHorizontalSizesInFontNameListView[0] + 13;
            this.m_FontScriptsCollumn.Width = maxFontHorizontalSizesInFontNameListView[1] + 13;
            // The list stays hidden until OnDropDown shows it in place of the combo's own
            // drop-down.
            this.m_FontNameList.Visible = false;

            // Select Times New Roman:
            this.m_RichTextBox.EX_SelectionFontFamily = FONT_FAMILY_LIST[typeTimesIndex];

            this.m_FontNameList.KeyPress += new KeyPressEventHandler(this.m_FontNameList_KeyPress);
            this.m_FontNameList.LostFocus += new EventHandler(this.m_FontNameList_LostFocus);
            this.m_FontNameList.ItemActivate += new EventHandler(this.m_FontNameList_ItemActivate);
        }

        /// <summary>
        /// Selecting "12" (index 4 of FONT_SIZES_STR) raises SelectedIndexChanged. That runs
        /// SetFontSize, which applies 12 points to the box's selection, since m_IsUpdatingGUI is
        /// still false here.
        /// </summary>
        private void SetupFontSize()
        {
            this.m_TextFontSizeBox.Items.AddRange(FONT_SIZES_STR.ToArray());
            this.m_TextFontSizeBox.SelectedIndex = FONT_SIZES_STR.IndexOf("12");
        }

        /// <summary>
        /// Builds one checkable menu entry per installed input language, in the same order as
        /// m_InstalledLangCollection, so m_CurrentLanguageIndex addresses both.
        /// </summary>
        private void SetupLanguage()
        {
            this.m_LanguageBox.DropDown.Items.Clear();
            ToolStripMenuItem tmi;
            foreach (InputLanguage il in m_InstalledLangCollection)
            {
                tmi = new ToolStripMenuItem(il.Culture.EnglishName, null, this.OnLangItemClick);
                tmi.CheckOnClick = true;
                tmi.CheckState = CheckState.Unchecked;
                tmi.CheckStateChanged += new EventHandler(this.OnLanguageTabCheckStateChanged);
                this.m_LanguageBox.DropDown.Items.Add(tmi);
            }

            this.m_CurrentLanguageIndex = m_InstalledLangCollection.IndexOf(InputLanguage.CurrentInputLanguage);
            // Clears the resource image; the split button shows only its text, the language code
            // set by UpdateLanguageButtons.
            this.m_LanguageBox.Image = null;
        }

        /// <summary>
        /// Adds one checkable entry per LINE_SPACING_STR value in list order; UpdateSpacingButtons
        /// relies on that order when it checks an entry by index.
        /// </summary>
        private void SetupSpacing()
        {
            ToolStripMenuItem tmi;
            foreach (string LineSpacing in LINE_SPACING_STR)
            {
                tmi = new ToolStripMenuItem(LineSpacing, null, this.OnSpacingSelected);
                tmi.CheckOnClick = true;
                tmi.CheckState = CheckState.Unchecked;
                tmi.CheckStateChanged += new EventHandler(this.OnSpacingTabCheckStateChanged);
                this.m_SpacingBox.DropDown.Items.Add(tmi);
            }
        }

        /// <summary>
        /// Every second-level item of the dynamic-text menu inserts its own text through
        /// AddDynText. Top-level items only open submenus, and the Segment entry, which has no
        /// subitems, keeps the handler wired in InitializeComponent.
        /// </summary>
        private void SetupDynText()
        {
            foreach (MenuItem miTool in m_DynTextCtxMenu.MenuItems)
            {
                foreach (MenuItem mi in miTool.MenuItems)
                {
                    mi.Click += new EventHandler(this.AddDynText_Click);
                }
            }
        }

        #endregion

        #region Update GUI (buttons etc)

        /// <summary>
        /// Mirrors the selection's font family in the combo. A null family, or one for which
        /// IndexOf finds no equal element in FONT_FAMILY_LIST, clears the combo to -1.
        /// </summary>
        private void UpdateFontType()
        {
            if (this.m_RichTextBox.EX_SelectionFontFamily != null)
            {
                int index = FONT_FAMILY_LIST.IndexOf(this.m_RichTextBox.EX_SelectionFontFamily);
                if (index != -1)
                {
                    this.m_TextFontBox.SelectedIndex = index;
                    return;
                }
            }
            this.m_TextFontBox.SelectedIndex = -1;
        }

        private void UpdateStyleButtons()
        {
            this.m_BoldButton.Checked = this.m_RichTextBox.EX_SelectionBold;
            this.m_ItalicButton.Checked = this.m_RichTextBox.EX_SelectionItalic;
            this.m_UnderlineButton.Checked = this.m_RichTextBox.EX_SelectionUnderline;
            this.m_ShadowButton.Checked = this.m_RichTextBox.EX_SelectionShadow;
        }

        /// <summary>
        /// A reported size of -1 blanks the combo. Any other value is shown through float.ToString
        /// in the current culture, so 10.5 appears as "10,5" under a comma-decimal culture and need
        /// not match a list entry.
        /// </summary>
        private void UpdateFontSize()
        {
            float size = this.m_RichTextBox.EX_SelectionFontSize;
            if (size == -1)
            {
                this.m_TextFontSizeBox.Text = string.Empty;
                this.m_TextFontSizeBox.SelectedIndex = -1;
            }
            else
            {
                string tmpFontSize = size.ToString();
                this.m_TextFontSizeBox.Text = tmpFontSize;
            }
        }

        /// <summary>
        /// Unchecks every entry, then checks the one whose parsed value exactly equals the
        /// selection's line spacing; a spacing of 3 matches nothing and leaves all unchecked. Runs
        /// with m_IsUpdatingGUI set, so the resulting CheckStateChanged calls return early instead
        /// of re-applying spacing.
        /// </summary>
        private void UpdateSpacingButtons()
        {
            float line_spacing = this.m_RichTextBox.EX_SelectionLineSpacing;

            foreach (ToolStripMenuItem tmi in this.m_SpacingBox.DropDown.Items)
                tmi.Checked = false;

            int zi = 0; bool isFound = false;
            while (!isFound & zi < LINE_SPACING_STR.Count)
            {
                if (Single.Parse(LINE_SPACING_STR[zi]) == line_spacing)
                    isFound = true;
                else
                    zi++;
            }
            if (isFound)
                ((ToolStripMenuItem)this.m_SpacingBox.DropDown.Items[zi]).Checked = true;
        }

        /// <summary>
        /// Shows the upper-case two-letter ISO code (EN for English) with the English language name
        /// as tooltip, and checks the matching menu entry; OnLanguageTabCheckStateChanged then
        /// unchecks the others. The bounds check covers a menu with fewer entries than installed
        /// languages, as in a dialog built with Init(true).
        /// </summary>
        private void UpdateLanguageButtons()
        {
            InputLanguage il = m_InstalledLangCollection[m_CurrentLanguageIndex];
            this.m_LanguageBox.Text = il.Culture.TwoLetterISOLanguageName.ToUpper();
            this.m_LanguageBox.ToolTipText = il.Culture.EnglishName;

            if (this.m_CurrentLanguageIndex < this.m_LanguageBox.DropDown.Items.Count)
                ((ToolStripMenuItem)this.m_LanguageBox.DropDown.Items[m_CurrentLanguageIndex]).Checked = true;
        }

        /// <summary>
        /// Exactly one alignment button ends up checked when the selection reports Left, Center or
        /// Right; any other value leaves all three unchecked.
        /// </summary>
        private void UpdateAllignmentButtons()
        {
            m_LeftButton.Checked = false;
            m_RightButton.Checked = false;
            m_CenterButton.Checked = false;

            if (m_RichTextBox.EX_SelectionAlignment == HorizontalAlignment.Left)
                m_LeftButton.Checked = true;
            else if (m_RichTextBox.EX_SelectionAlignment == HorizontalAlignment.Center)
                m_CenterButton.Checked = true;
            else if (m_RichTextBox.EX_SelectionAlignment == HorizontalAlignment.Right)
                m_RightButton.Checked = true;
        }

        /// <summary>
        /// Checks the button for the current direction and swaps the indent images. Right-to-left
        /// puts the decrease image on m_IndentLeft and the increase image on m_IndentRight; any
        /// other value restores the layout's original arrangement. Inherit, or anything besides Yes
        /// and No, checks neither direction button.
        /// </summary>
        private void UpdateDirectonalButtons()
        {
            RightToLeft rightToLeft = this.m_RichTextBox.EX_RightToLeft;
            if (rightToLeft == RightToLeft.Yes)
            {
                this.m_RightToLeftButton.Checked = true;
                this.m_LeftToRightButton.Checked = false;
                this.m_IndentLeft.Image = this.m_DecreaseIndendImg;
                this.m_IndentRight.Image = this.m_IncreaseIndendImg;
            }
            else if (rightToLeft == RightToLeft.No)
            {
                this.m_RightToLeftButton.Checked = false;
                this.m_LeftToRightButton.Checked = true;
                this.m_IndentRight.Image = this.m_DecreaseIndendImg;
                this.m_IndentLeft.Image = this.m_IncreaseIndendImg;
            }
            else
            {
                this.m_RightToLeftButton.Checked = false;
                this.m_LeftToRightButton.Checked = false;
                this.m_IndentRight.Image = this.m_DecreaseIndendImg;
                this.m_IndentLeft.Image = this.m_IncreaseIndendImg;
            }
        }

        private void UpdateAutoFontSize()
        {
            this.m_AutoFontButton.Checked = AutoFontSize;
        }

        /// <summary>
        /// The button names are crossed: m_TextColorSelectButton shows the text color and
        /// m_TextForeColorSelectButton shows the highlight (back) color, matching the handlers that
        /// set each of them.
        /// </summary>
        private void UpdateColorItems()
        {
            this.m_TextColorSelectButton.BackColor = this.m_RichTextBox.EX_SelectionColor;
            this.m_TextForeColorSelectButton.BackColor = this.m_RichTextBox.EX_SelectionBackColor;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Raised by the box's EX_PropertiesUpdated and by OnTextSelectionChanged. The flag keeps
        /// OnFontTypeChanged, SetFontSize and OnSpacingTabCheckStateChanged from reacting to these
        /// control changes and pushing the same values back into the box.
        /// </summary>
        private void OnTextPropertiesChanged(object sender, EventArgs e)
        {
            this.m_IsUpdatingGUI = true;

            this.UpdateAllignmentButtons();
            this.UpdateSpacingButtons();
            this.UpdateFontSize();
            this.UpdateFontType();
            this.UpdateStyleButtons();
            this.UpdateDirectonalButtons();
            this.UpdateColorItems();

            this.m_IsUpdatingGUI = false;
        }

        /// <summary>
        /// Refreshes only the direction buttons and indent images on each text change; the other
        /// controls follow EX_PropertiesUpdated.
        /// </summary>
        private void m_RichTextBox_TextChanged(object sender, EventArgs e)
        {
            this.UpdateDirectonalButtons();
        }

        /// <summary>
        /// Gives the language menu radio-button behaviour: checking one entry unchecks all others,
        /// while an entry becoming unchecked changes nothing.
        /// </summary>
        private void OnLanguageTabCheckStateChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem tmi = (ToolStripMenuItem)sender;
            if (tmi.Checked)
            {
                foreach (ToolStripMenuItem tmi2 in this.m_LanguageBox.DropDown.Items)
                {
                    if (tmi != tmi2)
                        tmi2.Checked = false;
                }
            }
        }

        /// <summary>
        /// Same radio behaviour for line spacing, plus it applies the checked entry's value.
        /// Single.Parse uses the current culture, the same one LINE_SPACING_STR formats with, so
        /// "1.5" or "1,5" both round-trip. Ignored while the toolbar is being refreshed.
        /// </summary>
        private void OnSpacingTabCheckStateChanged(object sender, EventArgs e)
        {
            if (this.m_IsUpdatingGUI)
                return;

            ToolStripMenuItem tmi = (ToolStripMenuItem)sender;
            if (tmi.Checked)
            {
                foreach (ToolStripMenuItem tmi2 in this.m_SpacingBox.DropDown.Items)
                {
                    if (tmi != tmi2)
                        tmi2.Checked = false;
                }
                this.m_RichTextBox.EX_SelectionLineSpacing = Single.Parse(tmi.Text);
            }
        }

		/// <summary>
		/// Switches the system input language to the clicked entry, then calls the base
		/// Form.OnInputLanguageChanged. That raises the form's InputLanguageChanged event and so
		/// reaches the handler that refreshes the language button.
		/// </summary>
		private void OnLangItemClick(object sender, EventArgs e)
		{
			int item_index = this.m_LanguageBox.DropDown.Items.IndexOf((ToolStripItem) sender);

			if (item_index == -1)
				return;

			this.m_CurrentLanguageIndex = item_index;
			InputLanguage.CurrentInputLanguage = m_InstalledLangCollection[this.m_CurrentLanguageIndex];

			OnInputLanguageChanged(new InputLanguageChangedEventArgs(InputLanguage.CurrentInputLanguage, (byte)0));
		}

		/// <summary>
		/// CheckOnClick toggles the entry before Click arrives, so clicking the already checked
		/// spacing would uncheck it. Forcing Checked back to true keeps one entry selected and,
		/// through CheckStateChanged, applies its value again.
		/// </summary>
		private void OnSpacingSelected(object sender, EventArgs e)
		{
			int index = this.m_SpacingBox.DropDown.Items.IndexOf((ToolStripItem) sender);
			if (index == -1)
				return;

			if (index < this.m_SpacingBox.DropDown.Items.Count)
				((ToolStripMenuItem) this.m_SpacingBox.DropDown.Items[index]).Checked = true;
		}

        private void OnFontSizeChanged(object sender, EventArgs e)
        {
            this.SetFontSize();
        }

        /// <summary>
        /// Shared by the size combo's SelectedIndexChanged, its Validating event and its Enter key.
        /// Typing "14" parses to 14 and applies it to the selection; the combo is then rewritten
        /// with the size the box reports, and focus returns to the text. The flag stops that
        /// rewrite from re-entering. Text such as "abc" restores the current size and shows a
        /// localised message; empty text applies nothing.
        /// </summary>
        private void SetFontSize()
        {
            if (m_IsUpdatingGUI)
                return;

            if (this.m_TextFontSizeBox.Text == string.Empty)
                return;

            // Only a placeholder; as an out argument, TryParse assigns it in both outcomes.
            float fsize_result = 12;

            if (OsUtils.TryParse(this.m_TextFontSizeBox.Text, out fsize_result))
            {
                m_IsUpdatingGUI = true;
                this.m_RichTextBox.EX_SelectionFontSize = fsize_result;
                this.m_TextFontSizeBox.Text = this.m_RichTextBox.EX_SelectionFontSize.ToString();
                this.m_RichTextBox.Focus();
                m_IsUpdatingGUI = false;
            }
            else
            {
                // RE-Restore the Font Size:
                this.m_TextFontSizeBox.Text = this.m_RichTextBox.EX_SelectionFontSize.ToString();

                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(52011), ApplicationTexts.Global.Text(52010));
            }
        }

        /// <summary>
        /// Applies the chosen family once the combo's drop-down has closed; while it is still
        /// dropped down, OnFontTypeChanged would return anyway.
        /// </summary>
        private void OnFontDropDownChanged(object sender, EventArgs e)
        {
            if (this.m_TextFontBox.DroppedDown)
                return;

            this.OnFontTypeChanged(this.m_TextFontBox, new EventArgs());
        }

        /// <summary>
        /// Defaults to the working directory at construction; the code here only stores and returns
        /// it.
        /// </summary>
        protected string m_FontsIniPathName = OsUtils.CurrentDirectory;

        public string FontsIniPathName
        {
            get { return m_FontsIniPathName; }
            set { m_FontsIniPathName = value; }
        }


        public int DefaultIndend
        {
            get { return m_RichTextBox.EX_DefaultIndent; }
            set { m_RichTextBox.EX_DefaultIndent = value; }
        }

        /// <summary>
        /// A null font is ignored, so the box always keeps a font.
        /// </summary>
        public Font DefaultFont
        {
            get { return m_RichTextBox.Font; }
            set { if (value != null) m_RichTextBox.Font = value; }
        }
        public Color DefaultTextColor
        {
            get { return m_RichTextBox.EX_SelectionColor; }
            set { m_RichTextBox.EX_SelectionColor = value; }
        }
        public Color DefaultBackColor
        {
            get { return m_RichTextBox.EX_SelectionBackColor; }
            set { m_RichTextBox.EX_SelectionBackColor = value; }
        }
        public HorizontalAlignment DefaultTextAlign
        {
            get { return m_RichTextBox.EX_SelectionAlignment; }
            set { m_RichTextBox.EX_SelectionAlignment = value; }
        }


        /// <summary>
        /// Raw RTF of the whole box, without the paragraph spacing adjustment that RTFTextBlock_CPP
        /// applies.
        /// </summary>
        public string RTFTextBlock
        {
            get { return m_RichTextBox.Rtf; }
            set { m_RichTextBox.Rtf = value; }
        }

        /// <summary>
        /// Paragraph mark followed by a line break, as this control writes it; PAR_INDEX and
        /// RTFTextBlock_CPP search for this exact six-character sequence.
        /// </summary>
        string STR_PAR = "\\par\r\n";
        /// <summary>
        /// Characters that, directly after a paragraph mark, suppress the inserted space:
        /// backslash, closing brace and opening brace.
        /// </summary>
        string STR_SPECIAL_PAR_CHAR = "\\}{";

        /// <summary>
        /// Collects the start of every STR_PAR occurrence by searching backwards from the end, so
        /// the indices come out in descending order. LastIndexOf only accepts a match that fits at
        /// or before the start position, so a match found at pi is not found again and the loop
        /// moves strictly backwards until -1. RTF of one character or less yields an empty array.
        /// </summary>
        private int[] PAR_INDEX
        {
            get
            {
                string rtf_temp = m_RichTextBox.Rtf;
                List<int> result = new List<int>();

                int pi = rtf_temp.Length - 1;
                if (pi <= 0)
                    return new int[0];

                do
                {
                    pi = rtf_temp.LastIndexOf(STR_PAR, pi);
                    if (pi != -1)
                        result.Add(pi);
                }
                while (pi != -1);

                return result.ToArray();
            }
        }

        /// <summary>
        /// The getter inserts one space after each paragraph mark whose next character is not \, {
        /// or }. Working from the last mark to the first keeps the earlier indices valid while the
        /// string grows. For example, "a\par\r\nb\par\r\n}" becomes "a\par\r\n b\par\r\n}", and a
        /// mark at the very end gets nothing. The setter removes one space after each mark before
        /// loading, so assigning the getter's output reproduces the box's RTF.
        /// </summary>
        public string RTFTextBlock_CPP
        {
            get
            {
                string temp = m_RichTextBox.Rtf;
                int[] parIndices = PAR_INDEX;

                for (int i = 0; i < parIndices.Length; i++)
                {
                    // Position right after the mark: a mark starting at 100 gives 106.
                    int ti = parIndices[i] + STR_PAR.Length;
                    if (ti < temp.Length)
                    {
                        char c = temp[ti];
                        if (STR_SPECIAL_PAR_CHAR.IndexOf(c) == -1)
                        {
                            temp = temp.Insert(ti, " ");
                        }
                    }
                }

                return temp;
            }
            set
            {
                string temp = value;

                temp = temp.Replace(STR_PAR + " ", STR_PAR);
                IntPtr handle = m_RichTextBox.Handle; // the control first: Mono drops the formatting of RTF set while the box has none (the shared dialog once closed)
                m_RichTextBox.Rtf = temp;
            }
        }


        /// <summary>
        /// Plain text of the box; assigning replaces the whole content.
        /// </summary>
        public string TextBlock
        {
            get { return m_RichTextBox.Text; }
            set { m_RichTextBox.Text = value; }
        }

        /// <summary>
        /// True once the Preview button has raised fn since the dialog last loaded;
        /// OnTextFormatDlgLoad resets it.
        /// </summary>
        public bool WasPreviewShown
        {
            get { return this.m_PreviewWasPressed; }
        }
       
        public bool AutoFontSize // Use it to enable the 'automatic text size' feature
        {
            get { return m_RichTextBox.EX_AutoFont; }
            // Also syncs the toolbar toggle, so a value set in code is reflected on the button.
            set
            {
                m_RichTextBox.EX_AutoFont = value;
                this.UpdateAutoFontSize();
            }
        }

        public float DefaultLineSpacing
        {
            get { return m_RichTextBox.EX_SelectionLineSpacing; }
            set { m_RichTextBox.EX_SelectionLineSpacing = value; }
        }
        #endregion

        #region Visible buttons

        #region Utilities

        public TelbeLia.Database.DBDatabase Database { get { return m_database; } set { m_database = value; } }
        protected TelbeLia.Database.DBDatabase m_database = null;
        public string SegmentName { get { return m_SegmentName; } set { m_SegmentName = value; } }
        protected string m_SegmentName = string.Empty;

        /// <summary>
        /// These two flags and the segment name are passed to SegmentDynTextDlg when the Segment
        /// entry is used.
        /// </summary>
        public bool AllowClassContent { get { return m_AllowClassContent; } set { m_AllowClassContent = value; } }
        private bool m_AllowClassContent = false;
        public bool AllowPersonContent { get { return m_AllowPersonContent; } set { m_AllowPersonContent = value; } }
        private bool m_AllowPersonContent = false;

        #endregion

        #region Pre-Operator

        /// <summary>
        /// Static filter shared by every instance. When empty, SetupFontFamilyes lists every
        /// installed family.
        /// </summary>
        private static List<FontFamily> m_CustomFontFamilyList = new List<FontFamily>();

        public bool UseCustomFontFamilyList
        {
            get { return m_UseCustomFontFamilyList; }
            set { m_UseCustomFontFamilyList = value; }
        }
        /// <summary>
        /// On by default, so a new dialog consults the filter file unless this is turned off first.
        /// </summary>
        private bool m_UseCustomFontFamilyList = true;

        public bool IsAlbumEnvOnly
        {
            get { return m_IsAlbumEnvOnly; }
            set { m_IsAlbumEnvOnly = value; }
        }
        private bool m_IsAlbumEnvOnly = false;

        /// <summary>
        /// Setting a name clears m_WasCustomFileOpened, so the next dialog that uses the filter
        /// re-reads it through SetupCustomFonts.
        /// </summary>
        public static string CustomFontsIniFile
        {
            get { return m_CustomFontsIniFile; }
            set
            {
                m_CustomFontsIniFile = value;
                m_WasCustomFileOpened = false;
            }
        }

        /// <summary>
        /// The getter returns a copy; the setter replaces the list and treats null as empty, which
        /// turns filtering off.
        /// </summary>
        public static FontFamily[] CustomFontFamilyList
        {
            get { return m_CustomFontFamilyList.ToArray(); }
            set
            {
                if (value == null)
                    value = new FontFamily[0];

                m_CustomFontFamilyList = new List<FontFamily>(value);
            }
        }

        /// <summary>
        /// The getter returns family names in list order. The setter keeps only names that match an
        /// installed family exactly (see GetFontFamilies); null, or only unknown names, produces an
        /// empty filter.
        /// </summary>
        public static string[] CustomFontFamilyNameList
        {
            get
            {
                if (CustomFontFamilyList == null)
                    return new string[0];

                List<string> strList = new List<string>();

                foreach (FontFamily ff in m_CustomFontFamilyList)
                    strList.Add(ff.Name);

                return strList.ToArray();
            }
            set
            {
                if (value == null)
                    value = new string[0];

                List<FontFamily> ffList = GetFontFamilies(value);
                if (ffList != null)
                    CustomFontFamilyList = ffList.ToArray();
            }
        }

        /// <summary>
        /// ArrayList view of CustomFontFamilyNameList. If any element is not a string, the bulk
        /// ToArray cast throws, and the fallback copies elements one by one, skipping those whose
        /// cast fails. Example: {"Arial", 5, null} keeps "Arial" and null; null then matches no
        /// installed family and GetFontFamilies drops it.
        /// </summary>
        public static ArrayList CustomFontFamilyNameArrList
        {
            get
            {
                string[] arr = CustomFontFamilyNameList;
                ArrayList arrList = new ArrayList(arr);
                return arrList;
            }
            set
            {
                if (value == null)
                    value = new ArrayList();

                string[] arr = null;
                try
                {
                    arr = (string[]) value.ToArray(typeof(string));
                }
                catch
                {
                    List<string> strList = new List<string>();
                    for (int i = 0; i < value.Count; i++)
                    {
                        try
                        {
                            string str = (string)value[i];
                            strList.Add(str);
                        }
                        catch
                        {
                        }
                    }
                    arr = strList.ToArray();
                }

                CustomFontFamilyNameList = arr;
            }
        }

        /// <summary>
        /// Set by SetFontFilterFile whether or not reading succeeds, so a missing or empty file is
        /// not read again by every new dialog.
        /// </summary>
        private static bool m_WasCustomFileOpened = false;
        private static string m_CustomFontsIniFile = "Fonts.ini";

        /// <summary>
        /// Reads one family name per line and drops names that are not installed. The filter is
        /// replaced only when at least one name remains; otherwise the previous filter stays and
        /// the method returns false. An empty file name, a read error (its exception is discarded)
        /// or an empty file also return false. A relative name such as the default "Fonts.ini"
        /// resolves against the process working directory.
        /// </summary>
        public static bool SetFontFilterFile(string FileName)
        {
            m_WasCustomFileOpened = true;
            m_CustomFontsIniFile = FileName;

            if (FileName == string.Empty)
                return false; // No custom lists...

            string[] lines = null;
            try
            {
                lines = File.ReadAllLines(FileName);
            }
            catch (Exception ex)
            {
                string ErrorMessage = ex.Message;
                return false;
            }

            if (lines == null)
                return false;

            if (lines.Length == 0)
                return false;

            List<FontFamily> ffList = GetFontFamilies(lines);
            if (ffList != null)
                if (ffList.Count != 0)
                {
                    m_CustomFontFamilyList = ffList;
                    return true;
                }
            return false; // No custom lists.
        }
        
        /// <summary>
        /// Returns, in input order, a FontFamily for each name that exactly and case-sensitively
        /// equals an installed family name. Duplicates are kept, while unknown names and
        /// constructor failures are skipped. An empty input gives an empty list, never null.
        /// </summary>
        public static List<FontFamily> GetFontFamilies(string[] FontFamilyNameList)
        {
            List<FontFamily> ffList = new List<FontFamily>();

            List<string> existingFontFamiliesNames = new List<string>();
            FontFamily[] fontFamilyArr = FontFamily.Families;
            for (int i = 0; i < fontFamilyArr.Length; i++) // List of existing fonts:
                existingFontFamiliesNames.Add(fontFamilyArr[i].Name);
            
            // Select the font and apply changes
            foreach (string FontFamilyName in FontFamilyNameList)
            {
                FontFamily FontFamilyToGet = null;
                try
                {
                    if (existingFontFamiliesNames.IndexOf(FontFamilyName) != -1)
                        FontFamilyToGet = new FontFamily(FontFamilyName);
                }
                catch (Exception ex)
                {
                    string ErrorMessage = ex.Message;
                }
                if (FontFamilyToGet != null)
                    ffList.Add(FontFamilyToGet);
            }

            return ffList;
        }

        private void SetupCustomFonts()
        {
            if (m_WasCustomFileOpened)
                return;
            else
                SetFontFilterFile(m_CustomFontsIniFile);
        }

        #endregion

        #region Colors

        /// <summary>
        /// Hides Form.BackColor so the button panel follows the form color.
        /// </summary>
        public Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                this.m_ButtonPanel.BackColor = value;
            }
        }

        /// <summary>
        /// Both tool strips share one color; the getter reads the main strip's.
        /// </summary>
        public Color ToolStripColor
        {
            get { return this.m_MainToolStrip.BackColor; }
            set
            {
                this.m_MainToolStrip.BackColor = value;
                this.m_UtilToolStrip.BackColor = value;
            }
        }

        #endregion

        #region Shortcuts

        public bool ShowDynamicText
        {
            get { return this.m_DynamicTextButton.Visible; }
            set { this.m_DynamicTextButton.Visible = value; }
        }

        public bool ShowAutoFontButton
        {
            get { return this.m_AutoFontButton.Visible; }
            set { this.m_AutoFontButton.Visible = value; }
        }

        public bool ShowSegmentDynamicText
        {
            get { return segmentDynTextMnu.Visible; }
            set { segmentDynTextMnu.Visible = value; }
        }
        #endregion

        #endregion

        #region Specific content

        public Size TextAreaPixelSize
        {
            get { return this.m_RichTextBox.EX_TextAreaPixelSize; }
        }

        public Size EditAreaScreenSize
        {
            get { return this.m_RichTextBox.ClientRectangle.Size; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Prepares each showing. It hides the Segment entry when there is no database, filters the
        /// dynamic-text menu, places the caret and sets the text direction. It also shows Preview
        /// only when a handler is attached, resets the preview flag, syncs the language button and
        /// copies the custom font filter into the box.
        /// </summary>
        private void OnTextFormatDlgLoad(object sender, EventArgs e)
        {
            if (m_database == null)
                this.ShowSegmentDynamicText = false;

            if (this.m_IsAlbumEnvOnly)
            {
                if (m_DynTextCtxMenu != null)
                {
                    // In album mode only top-level entries 0 and 4 stay visible (Order and Dates
                    // by layout order), and inside entry 0 only subitem 0, Order number. Entry 4
                    // has no subitem list here, so its subitems keep their current visibility.
                    List<int> AlbumEnvCategories = new List<int>(new int[] { 0, 4 });
                    List<int[]> AlbumEnvSubCategoires = new List<int[]>();
                    AlbumEnvSubCategoires.Add(new int[] { 0 });

                    for (int ni = 0; ni < m_DynTextCtxMenu.MenuItems.Count; ni++)
                    {
                        if (AlbumEnvCategories.IndexOf(ni) == -1)
                        {
                            m_DynTextCtxMenu.MenuItems[ni].Visible = false;
                        }
                        else
                        {
                            if (ni < AlbumEnvSubCategoires.Count)
                                if (AlbumEnvSubCategoires[ni] != null)
                                    if (AlbumEnvSubCategoires[ni].Length > 0)
                                    {
                                        List<int> AlbumEnvSubCategoires_values = new List<int>(AlbumEnvSubCategoires[ni]);
                                        MenuItem miPar = m_DynTextCtxMenu.MenuItems[ni];
                                        for (int si = 0; si < miPar.MenuItems.Count; si++)
                                        {
                                            if (AlbumEnvSubCategoires_values.IndexOf(si) == -1)
                                                miPar.MenuItems[si].Visible = false;
                                        }
                                    }
                        }
                    }
                }
            }
            else
            {
                // Outside album mode every entry and subitem is made visible, so a reused dialog
                // first loaded in album mode shows the full menu again.
                if (m_DynTextCtxMenu != null)
                {
                    for (int i = 0; i < m_DynTextCtxMenu.MenuItems.Count; i++)
                    {
                        m_DynTextCtxMenu.MenuItems[i].Visible = true;
                        for (int j = 0; j < m_DynTextCtxMenu.MenuItems[i].MenuItems.Count; j++)
                            m_DynTextCtxMenu.MenuItems[i].MenuItems[j].Visible = true;
                    }
                }
            }

            if (m_RichTextBox.TextLength > 0) // Default text size + selected text...
            {
                // Text equal to text-table entry 963 is selected whole, so typing replaces it; any
                // other text puts the caret at the end.
                if (m_RichTextBox.Text == ApplicationTexts.Global.Text(963))
                {
                    m_RichTextBox.SelectionStart = 0;
                    m_RichTextBox.SelectionLength = m_RichTextBox.Text.Length;
                }
                else
                    m_RichTextBox.SelectionStart = m_RichTextBox.TextLength;
            }
            else
            {
                // These lines create an RTF with a default, EMPTY string and default font size.
                m_RichTextBox.Text = " ";
                m_RichTextBox.SelectionStart = 1;
                m_RichTextBox.Text = string.Empty;
                // For empty text, direction and alignment follow the application text table:
                // right-to-left with right alignment, otherwise left-to-right with left alignment.
                if (ApplicationTexts.Global != null)
                {
                    if (ApplicationTexts.Global.RightToLeft)
                    {
                        m_RichTextBox.EX_RightToLeft = RightToLeft.Yes;
                        m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        m_RichTextBox.EX_RightToLeft = RightToLeft.No;
                        m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Left;
                    }
                }
            }

            // Check culture's RightToLeft:
            try
            {
                // An empty box is then switched to right-to-left when the current input language's
                // culture writes right to left, overriding the text-table choice; any exception
                // from that lookup is discarded.
                if (m_RichTextBox.TextLength == 0)
                    if (InputLanguage.CurrentInputLanguage != null)
                        if (InputLanguage.CurrentInputLanguage.Culture != null)
                            if (InputLanguage.CurrentInputLanguage.Culture.TextInfo != null)
                                if (InputLanguage.CurrentInputLanguage.Culture.TextInfo.IsRightToLeft)
                                    m_RichTextBox.EX_RightToLeft = RightToLeft.Yes;
            }
            catch (Exception ex)
            {
                string str = ex.Message;
            }

            if (this.fn == null)
                m_PreviewButton.Visible = false;
            else
                m_PreviewButton.Visible = true;

            this.m_PreviewWasPressed = false;

            // Raising the language change through the base method sets the language button to the
            // input language active when the dialog opens.
            InputLanguage il = InputLanguage.CurrentInputLanguage;
            if (il != null)
            {
                InputLanguageChangedEventArgs ea = new InputLanguageChangedEventArgs(il, (byte)0);
                OnInputLanguageChanged(ea);
            }

            // The filter is copied into the box only when it differs element by element, so an
            // unchanged list is not reassigned on every load.
            if (!SameFontFamilies(m_RichTextBox.CustomFontFamilyList, CustomFontFamilyList))
            {
                m_RichTextBox.CustomFontFamilyList = CustomFontFamilyList;
            }
        }

        /// <summary>
        /// Order-sensitive comparison: the same families in a different order count as different.
        /// </summary>
        private static bool SameFontFamilies(FontFamily[] a, FontFamily[] b)
        {
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (!object.Equals(a[i], b[i]))
                    return false;
            return true;
        }

        private void m_TextFontSizeBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SetFontSize();
        }

        private void m_TextFontSizeBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) // Enter.
            {
                this.SetFontSize();
            }
        }

        private void OnAutoFontButtonClick(object sender, EventArgs e)
        {
            this.AutoFontSize = !this.AutoFontSize;
        }

        private void ShowTextMenu() // Output the text menu just like in Office
        {
            this.m_TextRightClickMenu.Show(new Point(MousePosition.X, MousePosition.Y));
        }

        /// <summary>
        /// Cut and Copy need a non-empty selection; Paste is enabled only when the clipboard holds
        /// data the box can paste as plain text.
        /// </summary>
        private void m_TextRightClickMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool isIsSelection = m_RichTextBox.SelectionLength > 0;
            this.m_CutItem.Enabled = isIsSelection;
            this.m_CopyItem.Enabled = isIsSelection;
            this.m_PasteItem.Enabled = this.m_RichTextBox.CanPaste(DataFormats.GetFormat(DataFormats.Text));
        }

        private void m_CutItem_Click(object sender, EventArgs e)
        {
            this.m_RichTextBox.Cut();
        }

        private void m_CopyItem_Click(object sender, EventArgs e)
        {
            this.m_RichTextBox.Copy();
        }

        private void m_PasteItem_Click(object sender, EventArgs e)
        {
            this.m_RichTextBox.Paste();
        }

        private void m_AdvancedOptionsButton_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region Dynamic text

        /// <summary>
        /// Opens the dynamic-text menu at the button's left edge, just below its bottom.
        /// </summary>
        private void m_DynamicTextButton_Click(object sender, EventArgs e)
        {
            Point m_DynamicTextMenuPosition = new Point(this.m_DynamicTextButton.Bounds.Left, this.m_DynamicTextButton.Bounds.Top + this.m_DynamicTextButton.Bounds.Height);
            m_DynTextCtxMenu.Show(this, m_DynamicTextMenuPosition);
        }

        private void AddDynText_Click(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            AddDynText(mi.Text);
        }

        /// <summary>
        /// Opens SegmentDynTextDlg for the current database and segment name. Cancel inserts
        /// nothing, and any other result inserts its m_dynText through AddDynText. Does nothing
        /// without a database.
        /// </summary>
        private void segmentDynTextMnu_Click(object sender, EventArgs e)
        {
            if (m_database != null)
            {
                SegmentDynTextDlg sdtDlg = new SegmentDynTextDlg(m_database, m_SegmentName, this.m_AllowClassContent, m_AllowPersonContent);
                sdtDlg.Icon = this.Icon;
                if (sdtDlg.ShowDialog() == DialogResult.Cancel)
                    return;

                String text = sdtDlg.m_dynText;

                AddDynText(text);
            }
        }

        /// <summary>
        /// Turns a menu text into a bracketed token and inserts it at the caret, replacing any
        /// selection. The token is the text between the last "(" and the last ")", so "Order number
        /// (%order)" becomes "[%order]"; text without both brackets is wrapped whole. The caret
        /// then moves past the token: inserted at 5, the 8-character "[%order]" leaves the caret at
        /// 13.
        /// </summary>
        private void AddDynText(String text)
        {
            int bracketStart = text.LastIndexOf("(");
            int bracketEnd = text.LastIndexOf(")");

            if (bracketStart > -1 && bracketEnd > -1)
                text = text.Substring(bracketStart + 1, bracketEnd - bracketStart - 1);

            String insText = "[" + text + "]";

            int oldStart = m_RichTextBox.SelectionStart;

            m_tempTextBox.SelectAll();
            m_tempTextBox.SelectedText = insText;

            m_RichTextBox.SelectedText = insText;
            m_RichTextBox.SelectionStart = oldStart;
            m_RichTextBox.SelectionLength = insText.Length;

            // When the selected token's RTF carries rtlch, the span from the last "[" to the last
            // "]" is replaced by the plain token and every rtlch becomes ltrch before the RTF is
            // written back.
            if (m_RichTextBox.SelectedRtf.IndexOf("rtlch") != -1)	// Did rtlch creep in?
            {
                string sRtf = m_RichTextBox.SelectedRtf;
                int x = sRtf.LastIndexOf("[");
                int y = sRtf.LastIndexOf("]");

                if (x > 0 && y > 0 && y > x)
                {
                    sRtf = sRtf.Remove(x, y - x + 1);
                    sRtf = sRtf.Insert(x, insText);
                    sRtf = sRtf.Replace("rtlch", "ltrch");
                    m_RichTextBox.SelectedRtf = sRtf;
                }
            }

            this.m_RichTextBox.Focus();
            m_RichTextBox.SelectionStart = oldStart + insText.Length;
            m_RichTextBox.SelectionLength = 0;
        }

        #endregion

        #region Methods and Attributes

        #region Font Settings

        /// <summary>
        /// Replaces the combo's own drop-down with m_FontNameList: the native list is closed and
        /// shrunk to 1x1, and the font preview list is toggled instead. On opening, it selects and
        /// scrolls to the current family, whose combo index is also its row index.
        /// </summary>
        private void OnDropDown(object sender, EventArgs e)
        {
            this.m_TextFontBox.DroppedDown = false;
            this.m_TextFontBox.DropDownHeight = 1;
            this.m_TextFontBox.DropDownWidth = 1;

            if (this.m_FontNameList.Visible)
            {
                this.m_FontNameList.Visible = false;
                this.m_RichTextBox.Focus();
                this.m_TextFontBox.DroppedDown = false;
            }
            else
            {
                if (this.m_TextFontBox.SelectedIndex != -1)
                {
                    this.m_FontNameList.Items[this.m_TextFontBox.SelectedIndex].Selected = true;
                    this.m_FontNameList.Items[this.m_TextFontBox.SelectedIndex].EnsureVisible();
                }

                this.m_FontNameList.Visible = true;
                this.m_FontNameList.BringToFront();
                this.m_FontNameList.Focus();
            }
        }

        /// <summary>
        /// Hides the preview list when focus goes anywhere but the combo; when focus moves to the
        /// combo, OnDropDown toggles the list itself.
        /// </summary>
        private void m_FontNameList_LostFocus(object sender, EventArgs e)
        {
            if (!this.m_TextFontBox.Focused)
                this.m_FontNameList.Visible = false;
        }

        /// <summary>
        /// The list is hidden before SelectedIndex changes because OnFontTypeChanged ignores
        /// changes while the list is visible; the row index equals the FONT_FAMILY_LIST index.
        /// </summary>
        private void m_FontNameList_ItemActivate(object sender, EventArgs e)
        {
            if (this.m_FontNameList.SelectedItems.Count == 0)
                return;

            this.m_FontNameList.Visible = false;
            this.m_TextFontBox.SelectedIndex = this.m_FontNameList.SelectedItems[0].Index;
            this.m_RichTextBox.Focus();
        }

        /// <summary>
        /// Esc only moves focus to the text, which hides the list through LostFocus; Enter applies
        /// the selected row the same way a click does.
        /// </summary>
        private void m_FontNameList_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)27)	// Esc
                this.m_RichTextBox.Focus();
            else if (e.KeyChar == '\r')	// Enter
            {
                if (this.m_FontNameList.SelectedItems.Count > 0)
                {
                    this.m_FontNameList.Visible = false;
                    this.m_TextFontBox.SelectedIndex = this.m_FontNameList.SelectedItems[0].Index;
                }
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Height is the box bottom minus the utility strip height minus 15: a box bottom of 246
        /// with a 25-pixel strip gives 206.
        /// </summary>
        private void OnFormSizeChanged(object sender, EventArgs e)
        {
            this.m_FontNameList.Height = this.m_RichTextBox.Bottom - this.m_UtilToolStrip.Height - 15;
        }

        /// <summary>
        /// The current singleton skips all disposal, including its components and the hidden text
        /// box, so CreateDialog can show it again. Other instances also dispose m_tempTextBox,
        /// which is not added to the form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this == m_TextFormatDlgExSingleton)
                return;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                m_tempTextBox.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the combo's family to the selection. It returns early during a toolbar refresh,
        /// while the preview list or drop-down is open, or when nothing is selected. Families are
        /// compared by name, so choosing the one already in use changes nothing; focus returns to
        /// the text either way.
        /// </summary>
        private void OnFontTypeChanged(object sender, EventArgs e)
        {
            if (m_IsUpdatingGUI)
                return;

            if (this.m_FontNameList.Visible)
                return;

            if (this.m_TextFontBox.DroppedDown)
                return;

            if (this.m_TextFontBox.SelectedIndex == -1)
                return;

            bool do_change = true;

            if (m_RichTextBox.EX_SelectionFontFamily != null)	// to secure
                if (m_RichTextBox.EX_SelectionFontFamily.Name == FONT_FAMILY_LIST[this.m_TextFontBox.SelectedIndex].Name)
                    do_change = false;

            if (do_change)
                m_RichTextBox.EX_SelectionFontFamily = FONT_FAMILY_LIST[this.m_TextFontBox.SelectedIndex];

            m_RichTextBox.InvokeFocus();
        }

        /// <summary>
        /// CheckOnClick has already toggled the button by the time Click fires, so its new Checked
        /// state is the value to apply; the same holds for the italic, underline and shadow
        /// handlers.
        /// </summary>
        private void OnBoldClick(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionBold = this.m_BoldButton.Checked;
        }

        private void OnUnderlineClick(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionUnderline = this.m_UnderlineButton.Checked;
        }

        private void m_ItalicButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionItalic = m_ItalicButton.Checked;
        }

        private void m_ShadowButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionShadow = m_ShadowButton.Checked;
        }
        #endregion

        #region Text Selection and Color Selection and Alignment

        /// <summary>
        /// Refreshes the toolbar only when the caret sits at the end of non-empty text. With 10
        /// characters, SelectionStart 10 triggers it, while 0 or 5 does not.
        /// </summary>
        private void OnTextSelectionChanged(object sender, EventArgs e)
        {
            if (m_RichTextBox.SelectionStart > 0 && m_RichTextBox.SelectionStart == m_RichTextBox.TextLength)
            {
                this.OnTextPropertiesChanged(null, null); // Update high-level GUI elements, bottom GUI elements.
            }
        }

        /// <summary>
        /// Opens the color picker at the mouse, preset to the current text color; any result but OK
        /// leaves the color unchanged. A picked value of (121,122,123) is replaced by (121,122,124)
        /// before it is applied.
        /// </summary>
        private void OnTextColorButtonClick(object sender, EventArgs e)
        {
            TelbeLia.Controls.ColorPickerMenu clrMenu = new TelbeLia.Controls.ColorPickerMenu(MousePosition.X, MousePosition.Y);

            clrMenu.SelectedColor = m_RichTextBox.EX_SelectionColor;
            clrMenu.BackColor = Color.White;
            clrMenu.ColorSelectDialogBackColor = Color.FromArgb(219, 219, 255);

            DialogResult result = clrMenu.ShowDialog();

            if (result != DialogResult.OK)
                return;

            if (clrMenu.SelectedColor == Color.FromArgb(121, 122, 123))
                clrMenu.SelectedColor = Color.FromArgb(121, 122, 124);

            m_RichTextBox.EX_SelectionColor = clrMenu.SelectedColor;

            this.UpdateColorItems();
        }

        /// <summary>
        /// Same flow for the highlight color, with true passed as the picker's third constructor
        /// argument and its dialog tinted with the form's BackColor.
        /// </summary>
        private void OnTextForeColorSelectButtonClick(object sender, EventArgs e)
        {
            TelbeLia.Controls.ColorPickerMenu clrMenu = new TelbeLia.Controls.ColorPickerMenu(MousePosition.X, MousePosition.Y, true);

            clrMenu.SelectedColor = m_RichTextBox.EX_SelectionBackColor;
            clrMenu.BackColor = Color.White;
            clrMenu.ColorSelectDialogBackColor = BackColor;

            DialogResult result = clrMenu.ShowDialog();

            if (result != DialogResult.OK)
                return;

            if (clrMenu.SelectedColor == Color.FromArgb(121, 122, 123))
                clrMenu.SelectedColor = Color.FromArgb(121, 122, 124);

            m_RichTextBox.EX_SelectionBackColor = clrMenu.SelectedColor;

            this.UpdateColorItems();
        }

        /// <summary>
        /// Alignment buttons do not check themselves on click; their checked state is recomputed
        /// from the box after each change.
        /// </summary>
        private void m_LeftButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Left;
            this.UpdateAllignmentButtons();
        }

        private void m_CenterButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Center;
            this.UpdateAllignmentButtons();
        }

        private void m_RightButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Right;
            this.UpdateAllignmentButtons();
        }

        #endregion

        #region Language Settings

        /// <summary>
        /// Handles the form's InputLanguageChanged event, which the system raises and which the
        /// base calls in OnLangItemClick and the Load handler also raise. Looks the language up in
        /// the installed collection and refreshes the language button.
        /// </summary>
        private void OnInputLanguageChanged(object sender, InputLanguageChangedEventArgs e)
        {
            if (e == null)
                return;

            if (e.InputLanguage == null)
                return;

            int index = m_InstalledLangCollection.IndexOf(e.InputLanguage);
            this.m_CurrentLanguageIndex = index;
            this.UpdateLanguageButtons();
        }

        #endregion

        #region Directional Settings

        /// <summary>
        /// Focus goes to the text before the direction is set on it.
        /// </summary>
        private void m_LeftToRightButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.Focus();
            this.m_RichTextBox.EX_RightToLeft = RightToLeft.No;
        }

        private void m_RightToLeftButton_Click(object sender, EventArgs e)
        {
            m_RichTextBox.Focus();
            this.m_RichTextBox.EX_RightToLeft = RightToLeft.Yes;
        }

        /// <summary>
        /// Wired to m_IndentRight (Decrease Indend) and lowers the selection indent by one step;
        /// m_IndentRigth_Click below is wired to m_IndentLeft and raises it.
        /// </summary>
        private void mIndentRight_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionIndent -= 1;
        }

        private void m_IndentRigth_Click(object sender, EventArgs e)
        {
            m_RichTextBox.EX_SelectionIndent += 1;
        }

        #endregion

        #region Text Spacing Settings

        /// <summary>
        /// Rebuilt on every access. Values are formatted in the current culture, so 1.5 reads "1.5"
        /// or "1,5", and the spacing handlers parse them back with that same culture.
        /// </summary>
        protected static List<string> LINE_SPACING_STR
        {
            get
            {
                double[] spacings = new double[] { 1, 1.5, 2, 2.5 };
                List<string> result = new List<string>();
                foreach (double spacing in spacings)
                    result.Add(((float)spacing).ToString());
                return result;
            }
        }

        #endregion

        #region List Settings

        /// <summary>
        /// previousValue is true when the list type was not Normal. In that case the handler
        /// switches to plain bullets and turns the list on; if bullets were already in use, it
        /// toggles the list on or off.
        /// </summary>
        private void m_Bullets_Click(object sender, EventArgs e)
        {
            bool previousValue = !(m_RichTextBox.EX_BulletType == RichTextBoxEx.AdvRichTextBulletType.Normal);
            this.m_RichTextBox.EX_BulletStyle = RichTextBoxEx.AdvRichTextBulletStyle.Plain;
            this.m_RichTextBox.EX_BulletType = RichTextBoxEx.AdvRichTextBulletType.Normal;
            if (previousValue)
                this.m_RichTextBox.Ex_UseBoolets = true;
            else
                this.m_RichTextBox.Ex_UseBoolets = !this.m_RichTextBox.Ex_UseBoolets;
        }

        /// <summary>
        /// Same logic for numbering, with a right-parenthesis style and numbers restarting at 1.
        /// </summary>
        private void m_Numbering_Click(object sender, EventArgs e)
        {
            bool previousValue = !(m_RichTextBox.EX_BulletType == RichTextBoxEx.AdvRichTextBulletType.Number);
            this.m_RichTextBox.EX_BulletStyle = RichTextBoxEx.AdvRichTextBulletStyle.RightParenthesis;
            this.m_RichTextBox.EX_BulletType = RichTextBoxEx.AdvRichTextBulletType.Number;
            this.m_RichTextBox.EX_BulletNumberStart = 1;
            if (previousValue)
                this.m_RichTextBox.Ex_UseBoolets = true;
            else
                this.m_RichTextBox.Ex_UseBoolets = !this.m_RichTextBox.Ex_UseBoolets;
        }

        #endregion

        #region Menus / Buttons

        /// <summary>
        /// Only the right mouse button opens the cut/copy/paste menu.
        /// </summary>
        private void m_RichTextBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            ShowTextMenu();
        }

        private void m_PreviewButton_Click(object sender, EventArgs e)
        {
            if (this.fn != null)
            {
                m_PreviewWasPressed = true;
                fn(this, new EventArgs());
            }
        }

        /// <summary>
        /// OK and Cancel set DialogResult before closing, so ShowDialog returns the matching value.
        /// </summary>
        private void m_OkButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #endregion

        #region Member variables

        /// <summary>
        /// Preview subscribers, added and removed through the Preview event accessors.
        /// </summary>
        private EventHandler fn;

        /// <summary>
        /// Set while OnTextPropertiesChanged or SetFontSize change controls, so handlers do not
        /// push the same values back into the box.
        /// </summary>
        private bool m_IsUpdatingGUI = false;

        /// <summary>
        /// Index shared by m_InstalledLangCollection and the language menu items, which
        /// SetupLanguage builds in the same order.
        /// </summary>
        private int m_CurrentLanguageIndex = 0;

        /// <summary>
        /// Captured once for the type and shared by every instance.
        /// </summary>
        protected static System.Windows.Forms.InputLanguageCollection m_InstalledLangCollection = System.Windows.Forms.InputLanguage.InstalledInputLanguages;

        protected static FontFamily DEFAULT_FONT_FAMILY = new FontFamily("Times New Roman");
        protected static float DEFAULT_FONT_SIZE = 12;

        /// <summary>
        /// Fourteen sizes; "12" sits at index 4, which SetupFontSize selects.
        /// </summary>
        protected static List<string> FONT_SIZES_STR = new List<string>(new string[] 
		{ "8", "9", "10", "11", "12", "14", "16", 
		  "18", "20", "22", "24", "26", "28", "36" });

        /// <summary>
        /// Static; each SetupFontFamilyes call replaces it, so all instances index the list built
        /// by the most recently set up dialog.
        /// </summary>
        protected static List<FontFamily> FONT_FAMILY_LIST = new List<FontFamily>(FontFamily.Families);

        private Image m_IncreaseIndendImg = null;
        private Image m_DecreaseIndendImg = null;

        private bool m_PreviewWasPressed = false;

        /// <summary>
        /// Hidden helper text box that AddDynText writes each inserted token into; Dispose releases
        /// it explicitly.
        /// </summary>
        private RichTextBox m_tempTextBox = new RichTextBox();

        private System.ComponentModel.IContainer components = null;

        private ToolStrip m_MainToolStrip;
        private ToolStripComboBox m_TextFontBox;
        private ToolStripComboBox m_TextFontSizeBox;
        private ToolStripSplitButton m_LanguageBox;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton m_BoldButton;
        private ToolStripButton m_ItalicButton;
        private ToolStripButton m_UnderlineButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton m_LeftButton;
        private ToolStripButton m_CenterButton;
        private ToolStripButton m_RightButton;
        private ToolStrip m_UtilToolStrip;
        private ToolStripDropDownButton m_SpacingBox;
        private ToolStripButton m_LeftToRightButton;
        private ToolStripButton m_RightToLeftButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton m_Numbering;
        private ToolStripButton m_Bullets;
        private ToolStripButton m_IndentRight;
        private ToolStripButton m_IndentLeft;
        private ToolStripSeparator toolStripSeparator4;
        private TelbeLia.Controls.RichTextBoxEx m_RichTextBox;
        private ToolStripButton m_TextForeColorSelectButton;
        private ToolStripButton m_TextColorSelectButton;
        private Panel m_ButtonPanel;
        private Button m_CancelButton;
        private Button m_OkButton;
        private Button m_PreviewButton;
        private ContextMenuStrip m_TextRightClickMenu;
        private ToolStripMenuItem m_CutItem;
        private ToolStripMenuItem m_CopyItem;
        private ToolStripMenuItem m_PasteItem;
        private ToolStripButton m_DynamicTextButton;
        /// <summary>
        /// The public field and the dynTextCtxMenu property expose the same menu.
        /// </summary>
        public ContextMenu m_DynTextCtxMenu;
        private MenuItem orderNumberMenuItem;
        private MenuItem menuItem7;
        private MenuItem menuItem9;
        private MenuItem menuItem8;
        private MenuItem menuItem11;
        private MenuItem menuItem12;
        private MenuItem menuItem13;
        private MenuItem menuItem14;
        private MenuItem menuItem15;
        private MenuItem menuItem16;
        private MenuItem menuItem17;
        private MenuItem imagesDynTextMnu;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        private MenuItem menuItem10;
        private MenuItem menuItem18;
        private MenuItem menuItem19;
        private MenuItem menuItem20;
        private MenuItem menuItem21;
        private MenuItem otherDynTextMnu;
        private MenuItem menuItem1;
        private MenuItem segmentDynTextMnu;
        private ToolStripButton m_AutoFontButton;
        private ListView m_FontNameList;
        private ColumnHeader m_FontNamesCollumn;
        private ColumnHeader m_FontScriptsCollumn;
        private ToolStripButton m_ShadowButton;
        #endregion

        #region Dispose and Init

        /// <summary>
        /// Builds the layout: the two tool strips, the text box, the OK/Cancel/Preview panel, the
        /// cut/copy/paste menu, the hidden font preview list and the dynamic-text menu, and wires
        /// most control events to the handlers above. Each leaf text in the dynamic-text menu
        /// carries its token in parentheses, which AddDynText extracts. The font preview list is
        /// added to Controls first, which places it above the other controls when shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextFormatDlgEx));
            this.m_MainToolStrip = new ToolStrip();
            this.m_TextFontBox = new ToolStripComboBox();
            this.m_TextFontSizeBox = new ToolStripComboBox();
            this.m_LanguageBox = new ToolStripSplitButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.m_BoldButton = new ToolStripButton();
            this.m_ItalicButton = new ToolStripButton();
            this.m_UnderlineButton = new ToolStripButton();
            this.m_ShadowButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.m_LeftButton = new ToolStripButton();
            this.m_CenterButton = new ToolStripButton();
            this.m_RightButton = new ToolStripButton();
            this.m_UtilToolStrip = new ToolStrip();
            this.m_SpacingBox = new ToolStripDropDownButton();
            this.m_LeftToRightButton = new ToolStripButton();
            this.m_RightToLeftButton = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.m_Numbering = new ToolStripButton();
            this.m_Bullets = new ToolStripButton();
            this.m_IndentRight = new ToolStripButton();
            this.m_IndentLeft = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.m_TextForeColorSelectButton = new ToolStripButton();
            this.m_TextColorSelectButton = new ToolStripButton();
            this.m_AutoFontButton = new ToolStripButton();
            this.m_DynamicTextButton = new ToolStripButton();
            this.m_ButtonPanel = new Panel();
            this.m_CancelButton = new Button();
            this.m_OkButton = new Button();
            this.m_PreviewButton = new Button();
            this.m_TextRightClickMenu = new ContextMenuStrip(this.components);
            this.m_CutItem = new ToolStripMenuItem();
            this.m_CopyItem = new ToolStripMenuItem();
            this.m_PasteItem = new ToolStripMenuItem();
            this.m_DynTextCtxMenu = new ContextMenu();
            this.orderNumberMenuItem = new MenuItem();
            this.menuItem7 = new MenuItem();
            this.menuItem9 = new MenuItem();
            this.menuItem8 = new MenuItem();
            this.menuItem11 = new MenuItem();
            this.menuItem12 = new MenuItem();
            this.menuItem13 = new MenuItem();
            this.menuItem14 = new MenuItem();
            this.menuItem15 = new MenuItem();
            this.menuItem16 = new MenuItem();
            this.menuItem17 = new MenuItem();
            this.imagesDynTextMnu = new MenuItem();
            this.menuItem3 = new MenuItem();
            this.menuItem4 = new MenuItem();
            this.menuItem5 = new MenuItem();
            this.menuItem6 = new MenuItem();
            this.menuItem10 = new MenuItem();
            this.menuItem18 = new MenuItem();
            this.menuItem19 = new MenuItem();
            this.menuItem20 = new MenuItem();
            this.menuItem21 = new MenuItem();
            this.otherDynTextMnu = new MenuItem();
            this.menuItem1 = new MenuItem();
            this.segmentDynTextMnu = new MenuItem();
            this.m_FontNameList = new ListView();
            this.m_FontNamesCollumn = new ColumnHeader();
            this.m_FontScriptsCollumn = new ColumnHeader();
            this.m_RichTextBox = new TelbeLia.Controls.RichTextBoxEx();
            this.m_MainToolStrip.SuspendLayout();
            this.m_UtilToolStrip.SuspendLayout();
            this.m_ButtonPanel.SuspendLayout();
            this.m_TextRightClickMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MainToolStrip
            // 
            this.m_MainToolStrip.BackColor = SystemColors.Control;
            this.m_MainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_MainToolStrip.Items.AddRange(new ToolStripItem[] {
                this.m_TextFontBox,
                this.m_TextFontSizeBox,
                this.m_LanguageBox,
                this.toolStripSeparator1,
                this.m_BoldButton,
                this.m_ItalicButton,
                this.m_UnderlineButton,
                this.m_ShadowButton,
                this.toolStripSeparator2,
                this.m_LeftButton,
                this.m_CenterButton,
                this.m_RightButton});
            this.m_MainToolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.m_MainToolStrip.Location = new Point(0, 0);
            this.m_MainToolStrip.Name = "m_MainToolStrip";
            this.m_MainToolStrip.RenderMode = ToolStripRenderMode.System;
            this.m_MainToolStrip.Size = new Size(482, 23);
            this.m_MainToolStrip.TabIndex = 0;
            this.m_MainToolStrip.Text = "Standard Features";
            // 
            // m_TextFontBox
            // 
            this.m_TextFontBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_TextFontBox.DropDownWidth = 300;
            this.m_TextFontBox.Name = "m_TextFontBox";
            this.m_TextFontBox.Size = new Size(130, 21);
            this.m_TextFontBox.ToolTipText = "Font";
            this.m_TextFontBox.SelectedIndexChanged += new EventHandler(this.OnFontTypeChanged);
            this.m_TextFontBox.DropDown += new EventHandler(this.OnDropDown);
            this.m_TextFontBox.DropDownClosed += new EventHandler(this.OnFontDropDownChanged);
            // 
            // m_TextFontSizeBox
            // 
            this.m_TextFontSizeBox.AutoSize = false;
            this.m_TextFontSizeBox.Name = "m_TextFontSizeBox";
            this.m_TextFontSizeBox.Size = new Size(60, 21);
            this.m_TextFontSizeBox.ToolTipText = "Font size";
            this.m_TextFontSizeBox.SelectedIndexChanged += new EventHandler(this.OnFontSizeChanged);
            this.m_TextFontSizeBox.KeyUp += new KeyEventHandler(this.m_TextFontSizeBox_KeyUp);
            this.m_TextFontSizeBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_TextFontSizeBox_Validating);
            // 
            // m_LanguageBox
            // 
            this.m_LanguageBox.BackColor = SystemColors.GradientActiveCaption;
            this.m_LanguageBox.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.m_LanguageBox.Image = (Image)resources.GetObject("m_LanguageBox.Image");
            this.m_LanguageBox.ImageTransparentColor = Color.Magenta;
            this.m_LanguageBox.Name = "m_LanguageBox";
            this.m_LanguageBox.Size = new Size(16, 4);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 23);
            // 
            // m_BoldButton
            // 
            this.m_BoldButton.CheckOnClick = true;
            this.m_BoldButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_BoldButton.Image = (Image)resources.GetObject("m_BoldButton.Image");
            this.m_BoldButton.ImageTransparentColor = Color.Magenta;
            this.m_BoldButton.Name = "m_BoldButton";
            this.m_BoldButton.Size = new Size(23, 20);
            this.m_BoldButton.ToolTipText = "Bold";
            this.m_BoldButton.Click += new EventHandler(this.OnBoldClick);
            // 
            // m_ItalicButton
            // 
            this.m_ItalicButton.CheckOnClick = true;
            this.m_ItalicButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_ItalicButton.Image = (Image)resources.GetObject("m_ItalicButton.Image");
            this.m_ItalicButton.ImageTransparentColor = Color.Magenta;
            this.m_ItalicButton.Name = "m_ItalicButton";
            this.m_ItalicButton.Size = new Size(23, 20);
            this.m_ItalicButton.ToolTipText = "Italic";
            this.m_ItalicButton.Click += new EventHandler(this.m_ItalicButton_Click);
            // 
            // m_UnderlineButton
            // 
            this.m_UnderlineButton.CheckOnClick = true;
            this.m_UnderlineButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_UnderlineButton.Image = (Image)resources.GetObject("m_UnderlineButton.Image");
            this.m_UnderlineButton.ImageTransparentColor = Color.Magenta;
            this.m_UnderlineButton.Name = "m_UnderlineButton";
            this.m_UnderlineButton.Size = new Size(23, 20);
            this.m_UnderlineButton.ToolTipText = "Underline";
            this.m_UnderlineButton.Click += new EventHandler(this.OnUnderlineClick);
            // 
            // m_ShadowButton
            // 
            this.m_ShadowButton.CheckOnClick = true;
            this.m_ShadowButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_ShadowButton.Image = (Image)resources.GetObject("m_ShadowButton.Image");
            this.m_ShadowButton.ImageTransparentColor = Color.Magenta;
            this.m_ShadowButton.Name = "m_ShadowButton";
            this.m_ShadowButton.Size = new Size(23, 20);
            this.m_ShadowButton.Text = "Shadow";
            this.m_ShadowButton.Click += new EventHandler(this.m_ShadowButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 23);
            // 
            // m_LeftButton
            // 
            this.m_LeftButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_LeftButton.Image = (Image)resources.GetObject("m_LeftButton.Image");
            this.m_LeftButton.ImageTransparentColor = Color.Magenta;
            this.m_LeftButton.Name = "m_LeftButton";
            this.m_LeftButton.Size = new Size(23, 20);
            this.m_LeftButton.ToolTipText = "Left";
            this.m_LeftButton.Click += new EventHandler(this.m_LeftButton_Click);
            // 
            // m_CenterButton
            // 
            this.m_CenterButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_CenterButton.Image = (Image)resources.GetObject("m_CenterButton.Image");
            this.m_CenterButton.ImageTransparentColor = Color.Magenta;
            this.m_CenterButton.Name = "m_CenterButton";
            this.m_CenterButton.Size = new Size(23, 20);
            this.m_CenterButton.ToolTipText = "Center";
            this.m_CenterButton.Click += new EventHandler(this.m_CenterButton_Click);
            // 
            // m_RightButton
            // 
            this.m_RightButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_RightButton.Image = (Image)resources.GetObject("m_RightButton.Image");
            this.m_RightButton.ImageTransparentColor = Color.Magenta;
            this.m_RightButton.Name = "m_RightButton";
            this.m_RightButton.Size = new Size(23, 20);
            this.m_RightButton.ToolTipText = "Right";
            this.m_RightButton.Click += new EventHandler(this.m_RightButton_Click);
            // 
            // m_UtilToolStrip
            // 
            this.m_UtilToolStrip.BackColor = SystemColors.Control;
            this.m_UtilToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_UtilToolStrip.Items.AddRange(new ToolStripItem[] {
                this.m_SpacingBox,
                this.m_LeftToRightButton,
                this.m_RightToLeftButton,
                this.toolStripSeparator3,
                this.m_Numbering,
                this.m_Bullets,
                this.m_IndentRight,
                this.m_IndentLeft,
                this.toolStripSeparator4,
                this.m_TextForeColorSelectButton,
                this.m_TextColorSelectButton,
                this.m_AutoFontButton,
                this.m_DynamicTextButton});
            this.m_UtilToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_UtilToolStrip.Location = new Point(0, 23);
            this.m_UtilToolStrip.Name = "m_UtilToolStrip";
            this.m_UtilToolStrip.RenderMode = ToolStripRenderMode.System;
            this.m_UtilToolStrip.Size = new Size(482, 25);
            this.m_UtilToolStrip.TabIndex = 2;
            this.m_UtilToolStrip.Text = "Formating Features";
            // 
            // m_SpacingBox
            // 
            this.m_SpacingBox.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_SpacingBox.Image = (Image)resources.GetObject("m_SpacingBox.Image");
            this.m_SpacingBox.ImageTransparentColor = Color.Magenta;
            this.m_SpacingBox.Name = "m_SpacingBox";
            this.m_SpacingBox.Size = new Size(29, 22);
            this.m_SpacingBox.ToolTipText = "Line Spacing";
            // 
            // m_LeftToRightButton
            // 
            this.m_LeftToRightButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_LeftToRightButton.Image = (Image)resources.GetObject("m_LeftToRightButton.Image");
            this.m_LeftToRightButton.ImageTransparentColor = Color.Magenta;
            this.m_LeftToRightButton.Name = "m_LeftToRightButton";
            this.m_LeftToRightButton.Size = new Size(23, 22);
            this.m_LeftToRightButton.ToolTipText = "Left To Right";
            this.m_LeftToRightButton.Click += new EventHandler(this.m_LeftToRightButton_Click);
            // 
            // m_RightToLeftButton
            // 
            this.m_RightToLeftButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_RightToLeftButton.Image = (Image)resources.GetObject("m_RightToLeftButton.Image");
            this.m_RightToLeftButton.ImageTransparentColor = Color.Magenta;
            this.m_RightToLeftButton.Name = "m_RightToLeftButton";
            this.m_RightToLeftButton.Size = new Size(23, 22);
            this.m_RightToLeftButton.ToolTipText = "Right To Left";
            this.m_RightToLeftButton.Click += new EventHandler(this.m_RightToLeftButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 25);
            // 
            // m_Numbering
            // 
            this.m_Numbering.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_Numbering.Image = (Image)resources.GetObject("m_Numbering.Image");
            this.m_Numbering.ImageTransparentColor = Color.Magenta;
            this.m_Numbering.Name = "m_Numbering";
            this.m_Numbering.Size = new Size(23, 22);
            this.m_Numbering.ToolTipText = "Numbering";
            this.m_Numbering.Click += new EventHandler(this.m_Numbering_Click);
            // 
            // m_Bullets
            // 
            this.m_Bullets.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_Bullets.Image = (Image)resources.GetObject("m_Bullets.Image");
            this.m_Bullets.ImageTransparentColor = Color.Magenta;
            this.m_Bullets.Name = "m_Bullets";
            this.m_Bullets.Size = new Size(23, 22);
            this.m_Bullets.ToolTipText = "Bullets";
            this.m_Bullets.Click += new EventHandler(this.m_Bullets_Click);
            // 
            // m_IndentRight
            // 
            this.m_IndentRight.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_IndentRight.Image = (Image)resources.GetObject("m_IndentRight.Image");
            this.m_IndentRight.ImageTransparentColor = Color.Magenta;
            this.m_IndentRight.Name = "m_IndentRight";
            this.m_IndentRight.Size = new Size(23, 22);
            this.m_IndentRight.Text = "Decrease Indend";
            this.m_IndentRight.ToolTipText = "Decrease Indend";
            this.m_IndentRight.Click += new EventHandler(this.mIndentRight_Click);
            // 
            // m_IndentLeft
            // 
            this.m_IndentLeft.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_IndentLeft.Image = (Image)resources.GetObject("m_IndentLeft.Image");
            this.m_IndentLeft.ImageTransparentColor = Color.Magenta;
            this.m_IndentLeft.Name = "m_IndentLeft";
            this.m_IndentLeft.Size = new Size(23, 22);
            this.m_IndentLeft.Text = "Increase Indend";
            this.m_IndentLeft.ToolTipText = "Increase Indend";
            this.m_IndentLeft.Click += new EventHandler(this.m_IndentRigth_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 25);
            // 
            // m_TextForeColorSelectButton
            // 
            this.m_TextForeColorSelectButton.BackColor = SystemColors.ButtonHighlight;
            this.m_TextForeColorSelectButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_TextForeColorSelectButton.Image = (Image)resources.GetObject("m_TextForeColorSelectButton.Image");
            this.m_TextForeColorSelectButton.ImageScaling = ToolStripItemImageScaling.None;
            this.m_TextForeColorSelectButton.ImageTransparentColor = Color.Magenta;
            this.m_TextForeColorSelectButton.Name = "m_TextForeColorSelectButton";
            this.m_TextForeColorSelectButton.Size = new Size(23, 22);
            this.m_TextForeColorSelectButton.Text = "Highlighting";
            this.m_TextForeColorSelectButton.ToolTipText = "Highlighting";
            this.m_TextForeColorSelectButton.Click += new EventHandler(this.OnTextForeColorSelectButtonClick);
            // 
            // m_TextColorSelectButton
            // 
            this.m_TextColorSelectButton.BackColor = SystemColors.ControlText;
            this.m_TextColorSelectButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_TextColorSelectButton.Image = (Image)resources.GetObject("m_TextColorSelectButton.Image");
            this.m_TextColorSelectButton.ImageScaling = ToolStripItemImageScaling.None;
            this.m_TextColorSelectButton.ImageTransparentColor = Color.Magenta;
            this.m_TextColorSelectButton.Name = "m_TextColorSelectButton";
            this.m_TextColorSelectButton.Size = new Size(23, 22);
            this.m_TextColorSelectButton.Text = "Font Color";
            this.m_TextColorSelectButton.ToolTipText = "Font Color";
            this.m_TextColorSelectButton.Click += new EventHandler(this.OnTextColorButtonClick);
            // 
            // m_AutoFontButton
            // 
            this.m_AutoFontButton.CheckOnClick = true;
            this.m_AutoFontButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_AutoFontButton.Image = (Image)resources.GetObject("m_AutoFontButton.Image");
            this.m_AutoFontButton.ImageTransparentColor = Color.Magenta;
            this.m_AutoFontButton.Name = "m_AutoFontButton";
            this.m_AutoFontButton.Size = new Size(23, 22);
            this.m_AutoFontButton.Text = "A";
            this.m_AutoFontButton.ToolTipText = "Automatic Size";
            this.m_AutoFontButton.Click += new EventHandler(this.OnAutoFontButtonClick);
            // 
            // m_DynamicTextButton
            // 
            this.m_DynamicTextButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_DynamicTextButton.Image = (Image)resources.GetObject("m_DynamicTextButton.Image");
            this.m_DynamicTextButton.ImageTransparentColor = Color.Magenta;
            this.m_DynamicTextButton.Name = "m_DynamicTextButton";
            this.m_DynamicTextButton.Size = new Size(23, 22);
            this.m_DynamicTextButton.ToolTipText = "Dynamic Text";
            this.m_DynamicTextButton.Click += new EventHandler(this.m_DynamicTextButton_Click);
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_ButtonPanel.BackColor = SystemColors.Control;
            this.m_ButtonPanel.BorderStyle = BorderStyle.Fixed3D;
            this.m_ButtonPanel.Controls.Add(this.m_CancelButton);
            this.m_ButtonPanel.Controls.Add(this.m_OkButton);
            this.m_ButtonPanel.Controls.Add(this.m_PreviewButton);
            this.m_ButtonPanel.Location = new Point(2, 248);
            this.m_ButtonPanel.MinimumSize = new Size(4, 37);
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            this.m_ButtonPanel.RightToLeft = RightToLeft.Yes;
            this.m_ButtonPanel.Size = new Size(477, 38);
            this.m_ButtonPanel.TabIndex = 4;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_CancelButton.Location = new Point(380, 5);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new Size(89, 25);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new EventHandler(this.m_CancelButton_Click);
            // 
            // m_OkButton
            // 
            this.m_OkButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_OkButton.Location = new Point(284, 5);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new Size(89, 25);
            this.m_OkButton.TabIndex = 1;
            this.m_OkButton.Text = "OK";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new EventHandler(this.m_OkButton_Click);
            // 
            // m_PreviewButton
            // 
            this.m_PreviewButton.Location = new Point(4, 5);
            this.m_PreviewButton.Name = "m_PreviewButton";
            this.m_PreviewButton.Size = new Size(136, 25);
            this.m_PreviewButton.TabIndex = 0;
            this.m_PreviewButton.Text = "Preview";
            this.m_PreviewButton.UseVisualStyleBackColor = true;
            this.m_PreviewButton.Click += new EventHandler(this.m_PreviewButton_Click);
            // 
            // m_TextRightClickMenu
            // 
            this.m_TextRightClickMenu.Items.AddRange(new ToolStripItem[] {
                this.m_CutItem,
                this.m_CopyItem,
                this.m_PasteItem});
            this.m_TextRightClickMenu.Name = "contextMenuStrip1";
            this.m_TextRightClickMenu.Size = new Size(102, 70);
            this.m_TextRightClickMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_TextRightClickMenu_Opening);
            // 
            // m_CutItem
            // 
            this.m_CutItem.ImageAlign = ContentAlignment.MiddleLeft;
            this.m_CutItem.Name = "m_CutItem";
            this.m_CutItem.Size = new Size(101, 22);
            this.m_CutItem.Text = "Cut";
            this.m_CutItem.Click += new EventHandler(this.m_CutItem_Click);
            // 
            // m_CopyItem
            // 
            this.m_CopyItem.Name = "m_CopyItem";
            this.m_CopyItem.Size = new Size(101, 22);
            this.m_CopyItem.Text = "Copy";
            this.m_CopyItem.Click += new EventHandler(this.m_CopyItem_Click);
            // 
            // m_PasteItem
            // 
            this.m_PasteItem.Name = "m_PasteItem";
            this.m_PasteItem.Size = new Size(101, 22);
            this.m_PasteItem.Text = "Paste";
            this.m_PasteItem.Click += new EventHandler(this.m_PasteItem_Click);
            // 
            // m_DynTextCtxMenu
            // 
            this.m_DynTextCtxMenu.MenuItems.AddRange(new MenuItem[] {
                this.orderNumberMenuItem,
                this.menuItem11,
                this.menuItem15,
                this.imagesDynTextMnu,
                this.menuItem10,
                this.otherDynTextMnu,
                this.segmentDynTextMnu});
            // 
            // orderNumberMenuItem
            // 
            this.orderNumberMenuItem.Index = 0;
            this.orderNumberMenuItem.MenuItems.AddRange(new MenuItem[] {
                this.menuItem7,
                this.menuItem9,
                this.menuItem8});
            this.orderNumberMenuItem.Text = "Order";
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 0;
            this.menuItem7.Text = "Order number (%order)";
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "Job number (%job)";
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.Text = "Comment (%comment)";
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 1;
            this.menuItem11.MenuItems.AddRange(new MenuItem[] {
                this.menuItem12,
                this.menuItem13,
                this.menuItem14});
            this.menuItem11.Text = "Photographer";
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 0;
            this.menuItem12.Text = "Name (%phr_name)";
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 1;
            this.menuItem13.Text = "Email (%phr_email)";
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 2;
            this.menuItem14.Text = "Phone (%phr_phone)";
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 2;
            this.menuItem15.MenuItems.AddRange(new MenuItem[] {
                this.menuItem16,
                this.menuItem17});
            this.menuItem15.Text = "Photolab";
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 0;
            this.menuItem16.Text = "Name (%lab_name)";
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "Email (%lab_email)";
            // 
            // imagesDynTextMnu
            // 
            this.imagesDynTextMnu.Index = 3;
            this.imagesDynTextMnu.MenuItems.AddRange(new MenuItem[] {
                this.menuItem3,
                this.menuItem4,
                this.menuItem5,
                this.menuItem6});
            this.imagesDynTextMnu.Text = "Image";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "Comment (%img_comment)";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "Exposure date (%exdate)";
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "Original short filename (%sorig_filename)";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "Original filename (%orig_filename)";
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.MenuItems.AddRange(new MenuItem[] {
                this.menuItem18,
                this.menuItem19,
                this.menuItem20,
                this.menuItem21});
            this.menuItem10.Text = "Dates";
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 0;
            this.menuItem18.Text = "d-m-y (%d-m-y)";
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 1;
            this.menuItem19.Text = "m-d-y (%m-d-y)";
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 2;
            this.menuItem20.Text = "d/m/y (%d/m/y)";
            // 
            // menuItem21
            // 
            this.menuItem21.Index = 3;
            this.menuItem21.Text = "m/d/y (%m/d/y)";
            // 
            // otherDynTextMnu
            // 
            this.otherDynTextMnu.Index = 5;
            this.otherDynTextMnu.MenuItems.AddRange(new MenuItem[] {
                this.menuItem1});
            this.otherDynTextMnu.Text = "Other";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Counter (%counter)";
            // 
            // segmentDynTextMnu
            // 
            this.segmentDynTextMnu.Index = 6;
            this.segmentDynTextMnu.Text = "Segment...";
            this.segmentDynTextMnu.Click += new EventHandler(this.segmentDynTextMnu_Click);
            // 
            // m_FontNameList
            // 
            this.m_FontNameList.Activation = ItemActivation.OneClick;
            this.m_FontNameList.Columns.AddRange(new ColumnHeader[] {
                this.m_FontNamesCollumn,
                this.m_FontScriptsCollumn});
            this.m_FontNameList.FullRowSelect = true;
            this.m_FontNameList.HeaderStyle = ColumnHeaderStyle.None;
            this.m_FontNameList.HoverSelection = true;
            this.m_FontNameList.Location = new Point(0, 19);
            this.m_FontNameList.MultiSelect = false;
            this.m_FontNameList.Name = "m_FontNameList";
            this.m_FontNameList.Size = new Size(188, 210);
            this.m_FontNameList.TabIndex = 5;
            this.m_FontNameList.UseCompatibleStateImageBehavior = false;
            this.m_FontNameList.View = View.SmallIcon;
            // 
            // m_FontNamesCollumn
            // 
            this.m_FontNamesCollumn.Text = "Font Name";
            // 
            // m_FontScriptsCollumn
            // 
            this.m_FontScriptsCollumn.Text = "Font Script";
            // 
            // m_RichTextBox
            // 
            this.m_RichTextBox.AcceptsTab = true;
            this.m_RichTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_RichTextBox.CustomFontFamilyList = new FontFamily[0];
            this.m_RichTextBox.DefaultFontFamily = null;
            this.m_RichTextBox.DetectUrls = false;
            this.m_RichTextBox.EX_AutoChangeLanugage = true;
            this.m_RichTextBox.EX_AutoFont = false;
            this.m_RichTextBox.EX_BulletNumberStart = 1;
            this.m_RichTextBox.EX_BulletStyle = TelbeLia.Controls.RichTextBoxEx.AdvRichTextBulletStyle.Plain;
            this.m_RichTextBox.EX_BulletType = TelbeLia.Controls.RichTextBoxEx.AdvRichTextBulletType.Normal;
            this.m_RichTextBox.EX_DefaultIndent = 1;
            this.m_RichTextBox.EX_RightToLeft = RightToLeft.Inherit;
            this.m_RichTextBox.EX_SelectionAlignment = HorizontalAlignment.Left;
            this.m_RichTextBox.EX_SelectionBackColor = Color.White;
            this.m_RichTextBox.EX_SelectionBold = false;
            this.m_RichTextBox.EX_SelectionColor = Color.Black;
            this.m_RichTextBox.EX_SelectionFontSize = 10F;
            this.m_RichTextBox.EX_SelectionIndent = 1;
            this.m_RichTextBox.EX_SelectionItalic = false;
            this.m_RichTextBox.EX_SelectionLineSpacing = 0F;
            this.m_RichTextBox.EX_SelectionShadow = false;
            this.m_RichTextBox.EX_SelectionStrikeout = false;
            this.m_RichTextBox.EX_SelectionUnderline = false;
            this.m_RichTextBox.Ex_UseBoolets = false;
            this.m_RichTextBox.Font = new Font("Microsoft Sans Serif", 10F);
            this.m_RichTextBox.HideSelection = false;
            this.m_RichTextBox.Location = new Point(0, 54);
            this.m_RichTextBox.Name = "m_RichTextBox";
            this.m_RichTextBox.Size = new Size(482, 192);
            this.m_RichTextBox.TabIndex = 3;
            this.m_RichTextBox.Text = "Text Editor";
            this.m_RichTextBox.MouseUp += new MouseEventHandler(this.m_RichTextBox_MouseUp);
            this.m_RichTextBox.SelectionChanged += new EventHandler(this.OnTextSelectionChanged);
            // 
            // TextFormatDlgEx
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(482, 290);
            this.Controls.Add(this.m_FontNameList);
            this.Controls.Add(this.m_ButtonPanel);
            this.Controls.Add(this.m_RichTextBox);
            this.Controls.Add(this.m_UtilToolStrip);
            this.Controls.Add(this.m_MainToolStrip);
            this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            this.MinimumSize = new Size(400, 150);
            this.Name = "TextFormatDlgEx";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Formatting";
            this.Load += new EventHandler(this.OnTextFormatDlgLoad);
            this.InputLanguageChanged += new InputLanguageChangedEventHandler(this.OnInputLanguageChanged);
            this.Resize += new EventHandler(this.OnFormSizeChanged);
            this.m_MainToolStrip.ResumeLayout(false);
            this.m_MainToolStrip.PerformLayout();
            this.m_UtilToolStrip.ResumeLayout(false);
            this.m_UtilToolStrip.PerformLayout();
            this.m_ButtonPanel.ResumeLayout(false);
            this.m_TextRightClickMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
