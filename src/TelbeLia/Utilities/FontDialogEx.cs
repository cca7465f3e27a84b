/*
 * Implements a font picker form whose font, style and size lists, paired text boxes, effect check
 * boxes and script combo box all edit a single FontEx held in m_Font. The caller can set Font and
 * a family list before showing it. On Load the lists are filled, the current font is split into
 * the m_Current* fields, and the font name search is re-run so the list selection follows. Each
 * user edit updates one m_Current* field and calls UpdateFontData, which rebuilds m_Font and
 * refreshes every view. m_IsUpdating stops those programmatic refreshes from re-entering the event
 * handlers.
 */
#region IgnoredClassReferences

#endregion

#region References

#region Standard

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#endregion

#endregion

#region Namespace

namespace TelbeLia.Utilities
{
    /// <summary>
    ///     The FontDialogEx control displays the font dialog with extended font selection.
    /// </summary>
    public class FontDialogEx : Form
    {
        #region Form Objects

        private Button m_OkButton;
        private Button m_CancelButton;
        private Label m_SizeLabel;
        private Label m_StyleLabel;
        private Label m_FontLabel;
        private TextBox m_FontBox;
        private TextBox m_StyleBox;
        private TextBox m_SizeBox;
        private ListView m_FontList;
        private ColumnHeader FontName;
        private GroupBox m_EffectsGBox;
        private GroupBox m_SampleGBox;
        private Label m_SampleText;
        private Label m_ScriptLabel;
        private ComboBox m_ScriptCBox;
        private Panel m_SamplePanel;
        private CheckBox m_UnderlineCheck;
        private CheckBox m_StrikeoutCheck;
        private ListView m_StyleList;
        private ColumnHeader StyleNames;
        private ListView m_SizeList;
        private ColumnHeader columnHeader1;
        private ImageList m_FontImageList;

        #region Disposal

        /// <summary>
        ///     Dispose of the application resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the image list created with it in InitializeComponent,
            // so disposing it releases that list too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        ///     Creates and lays out the dialog controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontDialogEx));
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_SizeLabel = new System.Windows.Forms.Label();
            this.m_StyleLabel = new System.Windows.Forms.Label();
            this.m_FontLabel = new System.Windows.Forms.Label();
            this.m_FontBox = new System.Windows.Forms.TextBox();
            this.m_StyleBox = new System.Windows.Forms.TextBox();
            this.m_SizeBox = new System.Windows.Forms.TextBox();
            this.m_FontList = new System.Windows.Forms.ListView();
            this.FontName = new System.Windows.Forms.ColumnHeader();
            this.m_FontImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_EffectsGBox = new System.Windows.Forms.GroupBox();
            this.m_UnderlineCheck = new System.Windows.Forms.CheckBox();
            this.m_StrikeoutCheck = new System.Windows.Forms.CheckBox();
            this.m_SampleGBox = new System.Windows.Forms.GroupBox();
            this.m_SamplePanel = new System.Windows.Forms.Panel();
            this.m_SampleText = new System.Windows.Forms.Label();
            this.m_ScriptLabel = new System.Windows.Forms.Label();
            this.m_ScriptCBox = new System.Windows.Forms.ComboBox();
            this.m_StyleList = new System.Windows.Forms.ListView();
            this.StyleNames = new System.Windows.Forms.ColumnHeader();
            this.m_SizeList = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_EffectsGBox.SuspendLayout();
            this.m_SampleGBox.SuspendLayout();
            this.m_SamplePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OkButton
            // 
            this.m_OkButton.Location = new System.Drawing.Point(360, 30);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new System.Drawing.Size(66, 21);
            this.m_OkButton.TabIndex = 0;
            this.m_OkButton.Text = "OK";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(360, 57);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(66, 21);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_SizeLabel
            // 
            this.m_SizeLabel.Location = new System.Drawing.Point(277, 13);
            this.m_SizeLabel.Name = "m_SizeLabel";
            this.m_SizeLabel.Size = new System.Drawing.Size(56, 12);
            this.m_SizeLabel.TabIndex = 2;
            this.m_SizeLabel.Text = "Size:";
            // 
            // m_StyleLabel
            // 
            this.m_StyleLabel.Location = new System.Drawing.Point(161, 13);
            this.m_StyleLabel.Name = "m_StyleLabel";
            this.m_StyleLabel.Size = new System.Drawing.Size(114, 12);
            this.m_StyleLabel.TabIndex = 3;
            this.m_StyleLabel.Text = "Style:";
            // 
            // m_FontLabel
            // 
            this.m_FontLabel.Location = new System.Drawing.Point(9, 13);
            this.m_FontLabel.Name = "m_FontLabel";
            this.m_FontLabel.Size = new System.Drawing.Size(149, 12);
            this.m_FontLabel.TabIndex = 4;
            this.m_FontLabel.Text = "Font:";
            // 
            // m_FontBox
            // 
            this.m_FontBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_FontBox.Location = new System.Drawing.Point(12, 30);
            this.m_FontBox.Name = "m_FontBox";
            this.m_FontBox.Size = new System.Drawing.Size(146, 20);
            this.m_FontBox.TabIndex = 5;
            this.m_FontBox.TextChanged += new System.EventHandler(this.OnFontBox_TextChanged);
            // 
            // m_StyleBox
            // 
            this.m_StyleBox.AutoCompleteCustomSource.AddRange(new string[] {
            "ABBBA",
            "BABBA",
            "BABBU"});
            this.m_StyleBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_StyleBox.Location = new System.Drawing.Point(164, 30);
            this.m_StyleBox.Name = "m_StyleBox";
            this.m_StyleBox.Size = new System.Drawing.Size(111, 20);
            this.m_StyleBox.TabIndex = 6;
            this.m_StyleBox.TextChanged += new System.EventHandler(this.OnStyleBox_TextChanged);
            // 
            // m_SizeBox
            // 
            this.m_SizeBox.Location = new System.Drawing.Point(280, 30);
            this.m_SizeBox.Name = "m_SizeBox";
            this.m_SizeBox.Size = new System.Drawing.Size(62, 20);
            this.m_SizeBox.TabIndex = 7;
            this.m_SizeBox.TextChanged += new System.EventHandler(this.OnSizeBox_TextChanged);
            // 
            // m_FontList
            // 
            this.m_FontList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_FontList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FontName});
            this.m_FontList.FullRowSelect = true;
            this.m_FontList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_FontList.HideSelection = false;
            this.m_FontList.Location = new System.Drawing.Point(12, 56);
            this.m_FontList.MultiSelect = false;
            this.m_FontList.Name = "m_FontList";
            this.m_FontList.Size = new System.Drawing.Size(146, 116);
            this.m_FontList.SmallImageList = this.m_FontImageList;
            this.m_FontList.TabIndex = 8;
            this.m_FontList.UseCompatibleStateImageBehavior = false;
            this.m_FontList.View = System.Windows.Forms.View.Details;
            this.m_FontList.SelectedIndexChanged += new System.EventHandler(this.OnFontList_SelectedIndexChanged);
            // 
            // FontName
            // 
            this.FontName.Width = 100;
            // 
            // m_FontImageList
            // 
            this.m_FontImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_FontImageList.ImageStream")));
            this.m_FontImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_FontImageList.Images.SetKeyName(0, "NonTrueFont.png");
            this.m_FontImageList.Images.SetKeyName(1, "TrueFont.png");
            // 
            // m_EffectsGBox
            // 
            this.m_EffectsGBox.Controls.Add(this.m_UnderlineCheck);
            this.m_EffectsGBox.Controls.Add(this.m_StrikeoutCheck);
            this.m_EffectsGBox.Location = new System.Drawing.Point(12, 178);
            this.m_EffectsGBox.Name = "m_EffectsGBox";
            this.m_EffectsGBox.Size = new System.Drawing.Size(147, 103);
            this.m_EffectsGBox.TabIndex = 11;
            this.m_EffectsGBox.TabStop = false;
            this.m_EffectsGBox.Text = "Effects";
            // 
            // m_UnderlineCheck
            // 
            this.m_UnderlineCheck.AutoSize = true;
            this.m_UnderlineCheck.Location = new System.Drawing.Point(10, 43);
            this.m_UnderlineCheck.Name = "m_UnderlineCheck";
            this.m_UnderlineCheck.Size = new System.Drawing.Size(71, 17);
            this.m_UnderlineCheck.TabIndex = 1;
            this.m_UnderlineCheck.Text = "Underline";
            this.m_UnderlineCheck.UseVisualStyleBackColor = true;
            this.m_UnderlineCheck.CheckedChanged += new System.EventHandler(this.OnEffectCheckChanged);
            // 
            // m_StrikeoutCheck
            // 
            this.m_StrikeoutCheck.AutoSize = true;
            this.m_StrikeoutCheck.Location = new System.Drawing.Point(10, 20);
            this.m_StrikeoutCheck.Name = "m_StrikeoutCheck";
            this.m_StrikeoutCheck.Size = new System.Drawing.Size(68, 17);
            this.m_StrikeoutCheck.TabIndex = 0;
            this.m_StrikeoutCheck.Text = "Strikeout";
            this.m_StrikeoutCheck.UseVisualStyleBackColor = true;
            this.m_StrikeoutCheck.CheckedChanged += new System.EventHandler(this.OnEffectCheckChanged);
            // 
            // m_SampleGBox
            // 
            this.m_SampleGBox.Controls.Add(this.m_SamplePanel);
            this.m_SampleGBox.Location = new System.Drawing.Point(165, 178);
            this.m_SampleGBox.Name = "m_SampleGBox";
            this.m_SampleGBox.Size = new System.Drawing.Size(177, 64);
            this.m_SampleGBox.TabIndex = 12;
            this.m_SampleGBox.TabStop = false;
            this.m_SampleGBox.Text = "Sample";
            // 
            // m_SamplePanel
            // 
            this.m_SamplePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_SamplePanel.Controls.Add(this.m_SampleText);
            this.m_SamplePanel.Location = new System.Drawing.Point(6, 19);
            this.m_SamplePanel.Name = "m_SamplePanel";
            this.m_SamplePanel.Size = new System.Drawing.Size(162, 36);
            this.m_SamplePanel.TabIndex = 0;
            // 
            // m_SampleText
            // 
            this.m_SampleText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SampleText.Location = new System.Drawing.Point(0, 0);
            this.m_SampleText.Name = "m_SampleText";
            this.m_SampleText.Size = new System.Drawing.Size(158, 32);
            this.m_SampleText.TabIndex = 0;
            this.m_SampleText.Text = "AaBbXyZz";
            this.m_SampleText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_ScriptLabel
            // 
            this.m_ScriptLabel.AutoSize = true;
            this.m_ScriptLabel.Location = new System.Drawing.Point(165, 245);
            this.m_ScriptLabel.Name = "m_ScriptLabel";
            this.m_ScriptLabel.Size = new System.Drawing.Size(37, 13);
            this.m_ScriptLabel.TabIndex = 13;
            this.m_ScriptLabel.Text = "Script:";
            // 
            // m_ScriptCBox
            // 
            this.m_ScriptCBox.FormattingEnabled = true;
            this.m_ScriptCBox.Location = new System.Drawing.Point(164, 261);
            this.m_ScriptCBox.Name = "m_ScriptCBox";
            this.m_ScriptCBox.Size = new System.Drawing.Size(121, 21);
            this.m_ScriptCBox.TabIndex = 14;
            this.m_ScriptCBox.SelectedIndexChanged += new System.EventHandler(this.OnScriptCBox_SelectedIndexChanged);
            // 
            // m_StyleList
            // 
            this.m_StyleList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_StyleList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.StyleNames});
            this.m_StyleList.FullRowSelect = true;
            this.m_StyleList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_StyleList.HideSelection = false;
            this.m_StyleList.Location = new System.Drawing.Point(164, 56);
            this.m_StyleList.MultiSelect = false;
            this.m_StyleList.Name = "m_StyleList";
            this.m_StyleList.Size = new System.Drawing.Size(111, 116);
            this.m_StyleList.TabIndex = 9;
            this.m_StyleList.UseCompatibleStateImageBehavior = false;
            this.m_StyleList.View = System.Windows.Forms.View.Details;
            this.m_StyleList.SelectedIndexChanged += new System.EventHandler(this.OnStyleList_SelectedIndexChanged);
            // 
            // m_SizeList
            // 
            this.m_SizeList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_SizeList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_SizeList.FullRowSelect = true;
            this.m_SizeList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_SizeList.HideSelection = false;
            this.m_SizeList.Location = new System.Drawing.Point(280, 56);
            this.m_SizeList.MultiSelect = false;
            this.m_SizeList.Name = "m_SizeList";
            this.m_SizeList.Size = new System.Drawing.Size(62, 116);
            this.m_SizeList.TabIndex = 15;
            this.m_SizeList.UseCompatibleStateImageBehavior = false;
            this.m_SizeList.View = System.Windows.Forms.View.Details;
            this.m_SizeList.SelectedIndexChanged += new System.EventHandler(this.OnSizeList_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 20;
            // 
            // FontDialogEx
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(438, 319);
            this.Controls.Add(this.m_SizeList);
            this.Controls.Add(this.m_ScriptCBox);
            this.Controls.Add(this.m_ScriptLabel);
            this.Controls.Add(this.m_SampleGBox);
            this.Controls.Add(this.m_EffectsGBox);
            this.Controls.Add(this.m_StyleList);
            this.Controls.Add(this.m_FontList);
            this.Controls.Add(this.m_SizeBox);
            this.Controls.Add(this.m_StyleBox);
            this.Controls.Add(this.m_FontBox);
            this.Controls.Add(this.m_FontLabel);
            this.Controls.Add(this.m_StyleLabel);
            this.Controls.Add(this.m_SizeLabel);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FontDialogEx";
            this.ShowInTaskbar = false;
            this.Text = "Font";
            this.Load += new System.EventHandler(this.OnFontDialogExLoad); 
            this.m_EffectsGBox.ResumeLayout(false);
            this.m_EffectsGBox.PerformLayout();
            this.m_SampleGBox.ResumeLayout(false);
            this.m_SamplePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region designer vars -- DO NOT USE

        /// <summary>
        /// Container passed to the ImageList constructor so the list is disposed along with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Filled in SetupFontStyles; the style list shown to the user is built from
        /// m_Font.AvailableStyles instead.
        /// </summary>
        private List<System.Drawing.FontStyle> m_FontStyles = new List<System.Drawing.FontStyle>();
        private List<string> m_FontStylesNames = new List<string>();
        /// <summary>
        /// Cached copy of the styles the style list currently shows, in list order; UpdateStyleView
        /// compares against it to decide whether to rebuild the list.
        /// </summary>
        private FontStyle[] m_CurrentFontStyles = new FontStyle[0];
        private float m_CurrentFontSize = 12f;
        private string m_CurrentFontFamily = string.Empty;
        private FontStyle m_CurrentFontEffects = FontStyle.Regular;
        private FontStyle m_CurrentFontStyle = FontStyle.Regular;
        /// <summary>
        /// Starts at SYMBOL_CHARSET, so the script handler changes the sample text only when a
        /// different char set is picked.
        /// </summary>
        private FontSpec.FontCharSet m_CurrentScript = FontSpec.FontCharSet.SYMBOL_CHARSET;
        /// <summary>
        /// Re-entry guard set while code changes controls, so their TextChanged, CheckedChanged and
        /// SelectedIndexChanged handlers return instead of rebuilding the font again.
        /// </summary>
        private bool m_IsUpdating = false;

        #endregion

        #region Defaults

        /// <summary>
        /// List of commonly used font size names.
        /// </summary>
        private List<string> m_FontSizeNames
        {
            get
            {
                // A new list is built on every read, so callers can change the result without
                // affecting later reads.
                return new List<string>(new string[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
            }
        }

        /// <summary>
        /// Defaults to every family installed on the system until a caller assigns FontFamilyList
        /// or one of the name-list properties.
        /// </summary>
        private List<FontFamily> m_FontFamilyList = new List<FontFamily>(FontFamily.Families);

        #endregion

        #region Properties

        public FontFamily[] FontFamilyList
        {
            set
            {
                // A null assignment becomes an empty list rather than an exception.
                if (value == null) value = new FontFamily[0];
                m_FontFamilyList = new List<FontFamily>(value);
                // Rebuilds the font list and autocomplete names at once, so assigning before or
                // after Load both take effect.
                SetupFontNames();
            }
            get
            {
                return m_FontFamilyList.ToArray();
            }
        }

        public string[] FontFamilyNameList
        {
            set
            {
                if (value == null) value = new string[0];
                List<FontFamily> l = new List<FontFamily>();
                foreach (string s in value)
                {
                    FontFamily f = null;
                    // Names the FontFamily constructor rejects leave f null and are dropped, so
                    // the resulting list can be shorter than the input.
                    try { f = new FontFamily(s); } catch (Exception ex) { string msg = ex.Message; }
                    if (f != null) l.Add(f);
                }
                FontFamilyList = l.ToArray();
            }
            get
            {
                if (FontFamilyList == null) return new string[0];
                List<string> l = new List<string>();
                foreach (FontFamily f in m_FontFamilyList)
                    l.Add(f.Name);
                return l.ToArray();
            }
        }

        public ArrayList FontFamilyNameArrList
        {
            set
            {
                if (value == null) value = new ArrayList();
                string[] s = null;
                // ToArray with a type throws if any element is not a string; the catch then casts
                // element by element and keeps only those that cast, e.g. {"Arial", 5, "Tahoma"}
                // yields {"Arial", "Tahoma"}.
                try { s = (string[])value.ToArray(typeof(string)); }
                catch
                {
                    List<string> l = new List<string>();
                    for (int i = 0; i < value.Count; i++)
                    {
                        try { string s1 = (string)value[i]; l.Add(s1); }
                        catch { }
                    }
                    s = l.ToArray();
                }
                FontFamilyNameList = s;
            }
            get
            {
                string[] s = FontFamilyNameList;
                ArrayList l = new ArrayList(s);
                return l;
            }
        }

        private float m_MaxFontSize = 2000f;
        public float MaxFontSize
        {
            set
            {
                m_MaxFontSize = value;
            }
            get
            {
                return m_MaxFontSize;
            }
        }

        /// <summary>
        /// Starts as a copy of the system default font, so a dialog shown without setting Font
        /// still has a selection.
        /// </summary>
        private FontEx m_Font = FontEx.CreateFont(SystemFonts.DefaultFont);
        public System.Drawing.Font Font
        {
            set
            {
                // The setter copies family, size and style into a new FontEx, so later edits in
                // the dialog never touch the caller's Font object.
                if (value == null) m_Font = null;
                else m_Font = FontEx.CreateFont(value.FontFamily, value.Size, value.Style);
            }
            get
            {
                if (m_Font == null) return null;
                return m_Font.Font;
            }
        }

        /// <summary>
        /// The FontEx rebuilt by UpdateFontData from the user's choices, including underline and
        /// strikeout effects; read it after the dialog closes.
        /// </summary>
        public FontEx ExtendedFont
        {
            get
            {
                return m_Font;
            }
        }

        public bool ShowUnderline
        {
            set
            {
                m_UnderlineCheck.Visible = value;
            }
            get
            {
                return m_UnderlineCheck.Visible;
            }
        }

        public bool ShowStrikeout
        {
            set
            {
                m_StrikeoutCheck.Visible = value;
            }
            get
            {
                return m_StrikeoutCheck.Visible;
            }
        }

        public bool ShowEffects
        {
            set
            {
                m_EffectsGBox.Visible = value;
            }
            get
            {
                return m_EffectsGBox.Visible;
            }
        }

        #endregion

        #region Setup

        /// <summary>
        /// The FontDialogEx control displays the font dialog with extended font selection.
        /// </summary>
        public FontDialogEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The FontDialogEx control displays the font dialog with extended font selection.
        /// </summary>
        /// <param name="textsOnly"></param>
        public FontDialogEx(bool textsOnly)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Setup the font name list.
        /// </summary>
        private void SetupFontNames()
        {
            // Sizes the single column relative to the list width so names fill the row in the
            // header-less details view.
            m_FontList.Columns[0].Width = m_FontList.Width - 21;

            // The designer already assigns an image list, so this branch runs only if
            // SmallImageList was cleared; each image that fails to load from file is replaced by a
            // blank 14x14 bitmap so the image indexes stay in place.
            if (m_FontList.SmallImageList == null)
            {
                string[] images = new string[] { "NonTrueFont.png", "TrueFont.png" };
                ImageList list = new ImageList();
                list.ImageSize = new Size(14, 14);
                foreach (string s in images)
                {
                    Image img = null;
                    try
                    {
                        img = new Bitmap(s);
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                        img = new Bitmap(list.ImageSize.Width, list.ImageSize.Height);
                    }
                    // Keys drop the ".png" suffix, e.g. "TrueFont.png" is stored as "TrueFont".
                    list.Images.Add(s.Replace(".png", string.Empty), img);
                }
                m_FontList.SmallImageList = list;
            }

            m_FontBox.AutoCompleteCustomSource.Clear();
            m_FontList.Items.Clear();
            for (int i = 0; i < m_FontFamilyList.Count; i++)
            {
                string name = m_FontFamilyList[i].Name;
                // Image index is 1 when FontEx.IsFamilyOpenType returns false for the family and 0
                // when it returns true.
                int idx = Convert.ToInt32(!FontEx.IsFamilyOpenType(m_FontFamilyList[i]));
                // The autocomplete source and the list are filled in the same order, so an index
                // found in one addresses the same family in the other, which OnFontBox_TextChanged
                // relies on.
                m_FontBox.AutoCompleteCustomSource.Add(name);
                m_FontList.Items.Add(name, idx);
            }
        }
        /// <summary>
        /// Create the collection of font stiles.
        /// </summary>
        private void SetupFontStyles()
        {
            m_FontStyles.Clear();
            m_FontStylesNames.Clear();
            // Only clears the style list; its items are filled later by UpdateStyleView from the
            // selected font's available styles.
            m_StyleList.Items.Clear();
            m_StyleList.Columns[0].Width = m_StyleList.Width - 5;

            m_FontStyles.AddRange(new FontStyle[] { FontStyle.Regular, FontStyle.Bold, FontStyle.Italic, FontStyle.Bold | FontStyle.Italic });
            m_FontStylesNames.AddRange(new string[] { "Regular", "Bold", "Italic", "BoldItalic" });
        }

        /// <summary>
        /// Build the font size menu.
        /// </summary>
        private void SetupFontSizes()
        {
            m_SizeList.Columns[0].Width = m_SizeList.Width - 21;
            m_SizeList.Items.Clear();
            foreach (string size in m_FontSizeNames)
            {
                m_SizeList.Items.Add(size);
            }
        }
        #endregion

        #region UI Updates
        /// <summary>
        /// Update the font selection UI.
        /// </summary>
        private void UpdateFontUI()
        {
            // Order matters partly: the size and effect views read m_Font.Font, and every setter
            // here fires control events that the caller must suppress with m_IsUpdating.
            UpdateScriptView();
            UpdateSampleView();
            UpdateStyleView();
            UpdateSizeView();
            UpdateEffectView();
        }
        /// <summary>
        /// Update the selected font data.
        /// </summary>
        private void UpdateFontData()
        {
            // Prevents recursion when the UI refresh below changes text boxes, list selections or
            // check boxes that call back into this method.
            if (m_IsUpdating) return;
            m_IsUpdating = true;

            FontFamily ff = null;
            // An unknown family name leaves ff null, and that null is passed on to
            // FontEx.CreateFont as is.
            try { ff = new FontFamily(m_CurrentFontFamily); }
            catch (Exception ex) { string msg = ex.Message; ff = null; }
            FontStyle forig = m_CurrentFontStyle;
            FontStyle fEffOrig = m_CurrentFontEffects;
            FontEx fOriginal = FontEx.CreateFont(ff, m_CurrentFontSize, m_CurrentFontStyle, m_CurrentFontEffects);
            m_Font = fOriginal;

            UpdateFontUI();
            m_IsUpdating = false;
        }

        private void UpdateStyleView()
        {
            if (m_Font == null) return;
            FontStyle[] styles = m_Font.AvailableStyles;
            bool changed = false;
            // The flag ends up true only when the new styles equal the cached ones element by
            // element; any length or element difference leaves it false.
            if (styles.Length == m_CurrentFontStyles.Length)
            {
                changed = true;
                for (int i = 0; i < styles.Length; i++)
                {
                    if (styles[i] != m_CurrentFontStyles[i]) changed = false;
                }
            }

            // The list is rebuilt when the styles differ or when its item count no longer matches
            // the cache, e.g. after SetupFontStyles cleared it.
            if ((!changed) || (m_CurrentFontStyles.Length != m_StyleList.Items.Count))
            {
                m_CurrentFontStyles = m_Font.AvailableStyles;
                m_StyleList.Items.Clear();
                m_StyleBox.AutoCompleteCustomSource.Clear();
                foreach (FontStyle fs in m_CurrentFontStyles)
                {
                    string s = FontEx.GetStyleName(fs);
                    m_StyleList.Items.Add(s);
                    m_StyleBox.AutoCompleteCustomSource.Add(s);
                }
            }

            List<FontStyle> l = new List<FontStyle>(m_CurrentFontStyles);
            int idx = l.IndexOf(m_CurrentFontStyle);
            // When the chosen style is not offered by the new family, falls back to the font's own
            // style, then to the first available one; e.g. BoldItalic on a family offering only
            // Regular and Bold selects whatever m_Font.Font.Style is, or index 0.
            if (idx == -1)
            {
                if (m_Font != null) idx = l.IndexOf(m_Font.Font.Style);
                if (idx == -1) idx = 0;
                m_CurrentFontStyle = m_CurrentFontStyles[idx];
            }
            // Selecting fires OnStyleList_SelectedIndexChanged, which returns early because
            // m_IsUpdating is set by the caller.
            m_StyleList.Items[idx].Selected = true;
            m_StyleBox.Text = FontEx.GetStyleName(m_CurrentFontStyle);
        }

        private void UpdateScriptView()
        {
            if (m_Font == null)
            {
                m_ScriptCBox.Enabled = false;
                return;
            }

            m_ScriptCBox.Enabled = true;
            // Remembers the previously shown script name so the same script stays selected when
            // the new font still offers it; otherwise the first script is chosen.
            string sold = m_ScriptCBox.Text;
            m_ScriptCBox.Items.Clear();
            for (int i = 0; i < m_Font.ScriptNames.Length; i++)
            {
                m_ScriptCBox.Items.Add(m_Font.ScriptNames[i]);
            }

            int idx = m_ScriptCBox.Items.IndexOf(sold);
            if (idx == -1)
            {
                m_ScriptCBox.SelectedIndex = 0;
            }
            else
            {
                m_ScriptCBox.SelectedIndex = idx;
            }
        }


        private void UpdateSampleView()
        {
            if (m_Font == null) return;
            // Only the font changes here; the sample's text is set by the script handler.
            m_SampleText.Font = m_Font.Font;

        }

        private void UpdateSizeView()
        {
            if (m_Font == null) return;

            string s = m_Font.Font.Size.ToString();
            // Writing the box fires OnSizeBox_TextChanged, which returns at once while
            // m_IsUpdating is set.
            m_SizeBox.Text = s;
            if (s.IndexOf(".0") != -1 || s.IndexOf(",0") != -1)
                s = s.Split(new char[] { ',', '.' })[0];//strip unnecessary cahracters

            m_SizeList.SelectedItems.Clear();

            //find nearest larger value in the list of common font sizes
            //if that fails, just show the size as a number in the textbox

            int idx = -1;
            int listSize = int.MaxValue;
            // The size is truncated to an int, e.g. 10.5 becomes 10 and matches the "10" entry.
            int browsSize = (int)m_Font.Font.Size;
            // Walks the list until it reaches the first entry not smaller than the size; e.g. 13
            // passes 8 through 12 and stops at "14". Past the end listSize stays int.MaxValue,
            // which both ends the loop and skips selection, so a size of 100 selects nothing.
            do
            {
                listSize = int.MaxValue;
                idx++;
                if (idx < m_SizeList.Items.Count)
                    CrossPlatform.OsUtils.TryParse(m_SizeList.Items[idx].Text, out listSize);
            } while (browsSize > listSize);
            if (listSize != int.MaxValue)
                m_SizeList.Items[idx].Selected = true;

        }

        private void UpdateEffectView()
        {
            if (m_Font == null) return;
            m_StrikeoutCheck.Checked = m_Font.Font.Strikeout;
            m_UnderlineCheck.Checked = m_Font.Font.Underline;
        }
        #endregion

        #region Form events
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK; the cancel path closes
            // without setting it.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            Close();
        }
        
        private void OnSizeBox_TextChanged(object sender, EventArgs e)
        {
            //this method is called when a new font size is typed in manually (not selected from the list)
            if (m_IsUpdating) return;
            // Empty text and text ending in a decimal separator are ignored, so "10." is not
            // parsed until the user types the next digit.
            if (m_SizeBox.Text == string.Empty) return;
            if (m_SizeBox.Text[m_SizeBox.Text.Length - 1] == '.') return;//loosing contact earlier due to typing floats
            if (m_SizeBox.Text[m_SizeBox.Text.Length - 1] == ',') return;
            float f = 12f;
            if (m_Font != null) f = m_Font.Font.Size;
            if (!CrossPlatform.OsUtils.TryParse(m_SizeBox.Text, out f))
            {
                MessageBox.Show("Please enter a number");//user entered a text instead of a number into the size box
                m_SizeBox.SelectAll();
                m_SizeBox.Focus();
            }
            else if (f > m_MaxFontSize)
            {
                f = m_MaxFontSize;
                MessageBox.Show("The maximum font size is " + m_MaxFontSize.ToString());
                // Writing the clamped value re-enters this handler, and that second pass applies
                // it; e.g. with a maximum of 2000, typing 2500 shows the message and the size
                // becomes 2000.
                m_SizeBox.Text = f.ToString();
            }
            else
            {
                m_CurrentFontSize = f;
                UpdateFontData();
            }
        }

        private void OnStyleBox_TextChanged(object sender, EventArgs e)
        {
            //search for a style name as user types it in the style box
            if (m_IsUpdating) return;
            // Exact match against the style names added by UpdateStyleView, which share their
            // order with the style list and with m_Font.AvailableStyles.
            int idx = m_StyleBox.AutoCompleteCustomSource.IndexOf(m_StyleBox.Text);

            if (idx != -1)
            {
                if (m_StyleList.SelectedItems.Count != 0)
                {
                    if (m_StyleList.SelectedItems[0].Index == idx) //already selected
                    {
                        return;
                    }
                }
                // The guard keeps OnStyleList_SelectedIndexChanged from handling the programmatic
                // selection; it is cleared before UpdateFontData so that call is not skipped.
                m_IsUpdating = true;
                m_StyleList.Items[idx].Selected = true;
                m_CurrentFontStyle = m_Font.AvailableStyles[idx];
                m_IsUpdating = false;
                if (!m_IsUpdating) UpdateFontData();
            }
        }

        private void OnFontBox_TextChanged(object sender, EventArgs e)
        {
            //search for a font name inside the list as user types it in the font name box
            if (m_IsUpdating) return;
            if (m_FontBox.Text.Length == 0) return;
            // An exact name match selects that family; otherwise the list only scrolls to the
            // first name starting with the typed text, without changing the font.
            int idx = m_FontBox.AutoCompleteCustomSource.IndexOf(m_FontBox.Text);
            if (idx != -1)
            {
                bool cont = false;
                if (m_FontList.SelectedItems.Count != 0)
                {
                    if (m_FontList.SelectedItems[0].Index == idx) //already selected
                    {
                        // Re-applies the family when the item is already selected but
                        // m_CurrentFontFamily differs, e.g. on the second assignment in
                        // OnFontDialogExLoad.
                        if (m_CurrentFontFamily != m_FontList.SelectedItems[0].Text)
                        {
                            m_CurrentFontFamily = m_FontList.SelectedItems[0].Text;
                            UpdateFontData();
                        }
                        cont = true;
                    }
                }
                if (!cont)
                {
                    // Selecting fires OnFontList_SelectedIndexChanged, which writes the same name
                    // back into this box.
                    m_FontList.Items[idx].Selected = true;
                    m_CurrentFontFamily = m_FontList.Items[idx].Text;
                    UpdateFontData();
                }
            }
            else
            {
                for (int i = 0; i < m_FontList.Items.Count; i++)
                {
                    if (m_FontList.Items[i].Text.IndexOf(m_FontBox.Text) == 0)
                    {
                        m_FontList.Items[i].EnsureVisible();
                        break;
                    }
                }

            }
        }

        private void OnEffectCheckChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            FontStyle fs = FontStyle.Underline;
            FontStyle fs2 = FontStyle.Strikeout;

            // Both check boxes are read each time, so the effects value is rebuilt from scratch,
            // e.g. only strikeout checked gives Strikeout.
            fs = m_UnderlineCheck.Checked ? fs : FontStyle.Regular;
            fs2 = m_StrikeoutCheck.Checked ? fs2 : FontStyle.Regular;

            m_CurrentFontEffects = fs | fs2;
            UpdateFontData();
        }

        private void OnScriptCBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //select a script
            int idx = m_ScriptCBox.SelectedIndex;
            if (idx == -1) return;
            if (m_Font == null) return;

            // CharSetList and ScriptStrings are indexed in parallel with ScriptNames, from which
            // UpdateScriptView filled the combo box.
            FontSpec.FontCharSet scr = m_Font.CharSetList[idx];

            if (m_CurrentScript == scr) return;

            m_CurrentScript = scr;
            string script = m_Font.ScriptStrings[idx];
            // Picking a script changes only the sample text; the font and m_Font stay as they are.
            m_SampleText.Text = script;
        }

        private void OnFontDialogExLoad(object sender, EventArgs e)
        {
            // The lists must be filled first, because the font name search below looks the family
            // up in them.
            this.SetupFontNames();
            this.SetupFontStyles();
            this.SetupFontSizes();

            if (m_Font != null)
            {
                m_IsUpdating = true;
                m_CurrentFontSize = m_Font.Font.Size;
                // Only bold and italic carry over into the style; underline and strikeout go into
                // the effects field.
                m_CurrentFontStyle = m_Font.Font.Bold ? FontStyle.Bold : FontStyle.Regular;
                m_CurrentFontStyle = m_Font.Font.Italic ? m_CurrentFontStyle | FontStyle.Italic : m_CurrentFontStyle;
                m_CurrentFontEffects = m_Font.Font.Strikeout ? FontStyle.Strikeout : FontStyle.Regular;
                m_CurrentFontEffects = m_Font.Font.Underline ? m_CurrentFontEffects | FontStyle.Underline : m_CurrentFontEffects;
                m_CurrentFontFamily = m_Font.Font.FontFamily.Name;
                m_FontBox.Text = m_Font.Font.FontFamily.Name;
                // Runs with m_IsUpdating set, so the controls it fills do not call back into
                // UpdateFontData.
                UpdateFontUI();
                m_IsUpdating = false;
                //re-trigger the font name search so the list selection follows the current font
                string fontName = m_FontBox.Text;
                // Assigning a different value and then the name fires TextChanged again now that
                // the guard is clear; the second assignment finds the exact match, selects the
                // list item and calls UpdateFontData.
                m_FontBox.Text = fontName + "XXX";
                m_FontBox.Text = fontName;
            }
        }

        private void OnFontList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_FontList.SelectedItems.Count == 0) return;
            // The family is applied through the font box's TextChanged handler rather than here.
            m_FontBox.Text = m_FontList.SelectedItems[0].Text;
        }

        private void OnStyleList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            int i = -1;
            // An empty selection, which can occur between deselecting one item and selecting
            // another, is ignored.
            if(m_StyleList.SelectedItems.Count == 0)
            {}
            else{
                i = m_StyleList.SelectedItems[0].Index;
                if (i < 0 || i >= m_CurrentFontStyles.Length) return;
                if (m_CurrentFontStyle == m_CurrentFontStyles[i]) return;
                m_CurrentFontStyle = m_CurrentFontStyles[i];
                m_StyleBox.Text = m_StyleList.SelectedItems[0].Text;
                UpdateFontData();
            }
        }

        private void OnSizeList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_IsUpdating) return;
            if (m_SizeList.SelectedItems.Count == 0) return;
            // The size box's TextChanged handler parses, clamps and applies the size, so list
            // picks and typed sizes go through the same path.
            m_SizeBox.Text = m_SizeList.SelectedItems[0].Text;
        }
        #endregion
    } ///end class
}
#endregion
