/*
 * Extends the WinForms RichTextBox with a cached copy of the selection's formatting (font flags,
 * size, family, colors, alignment, line spacing, indent, bullets, direction), exposed through EX_
 * properties. Each setter stores the value and then applies it to the selected text, either
 * through RichTextConverter or by sending EM_SETPARAFORMAT with a PARAFORMAT2 whose dwMask names
 * the fields being changed. Every SelectionChanged event is sorted into typing or selection
 * movement; typing first cleans the RTF, then UpdateDataProperties reads the formatting back into
 * the fields and raises EX_PropertiesUpdated. The shared m_IsUpdating flag stops that handler from
 * running while the control changes its own selection or formatting. Mono workarounds for RTF and
 * alignment, keyboard-language switching and clipboard-based insertion sit alongside.
 */
namespace TelbeLia.Controls
{
    using TelbeLia.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    public class RichTextBoxEx : System.Windows.Forms.RichTextBox
    {
        /// <summary>
        /// Size of one indent step. SetIndent multiplies step counts by it and GetIndent divides by
        /// it, so changing it rescales every stored indent.
        /// </summary>
        protected int INDENT_SIZE = 10;
        /// <summary>
        /// Set when a Ctrl key-down passes through PreProcessMessage. Any other key-down or any
        /// key-up clears it, so it only survives until the very next key message.
        /// </summary>
        private bool m_RecievedCtrl = false;
        #region Reole Constants
        /// <summary>
        /// Win32 PARAFORMAT mask bits. A bit in dwMask tells EM_SETPARAFORMAT or EM_GETPARAFORMAT
        /// which PARAFORMAT2 fields to apply or read; fields outside the mask are ignored.
        /// </summary>
        private const UInt32 PFM_STARTINDENT = 0x00000001;
        private const UInt32 PFM_RIGHTINDENT = 0x00000002;
        private const UInt32 PFM_OFFSET = 0x00000004;
        private const UInt32 PFM_ALIGNMENT = 0x00000008;
        private const UInt32 PFM_TABSTOPS = 0x00000010;
        private const UInt32 PFM_NUMBERING = 0x00000020;
        private const UInt32 PFM_OFFSETINDENT = 0x80000000;
        private const UInt32 PFM_SPACEBEFORE = 0x00000040;
        private const UInt32 PFM_SPACEAFTER = 0x00000080;
        private const UInt32 PFM_LINESPACING = 0x00000100;
        private const UInt32 PFM_STYLE = 0x00000400;
        private const UInt32 PFM_BORDER = 0x00000800;/* (*)      */
        private const UInt32 PFM_SHADING = 0x00001000;/* (*)      */
        private const UInt32 PFM_NUMBERINGSTYLE = 0x00002000;/* (*)      */
        private const UInt32 PFM_NUMBERINGTAB = 0x00004000;/* (*)      */
        private const UInt32 PFM_NUMBERINGSTART = 0x00008000;/* (*)      */
        private const UInt32 PFM_RTLPARA = 0x00010000;
        private const UInt32 PFM_KEEP = 0x00020000;/* (*)      */
        private const UInt32 PFM_KEEPNEXT = 0x00040000;/* (*)      */
        private const UInt32 PFM_PAGEBREAKBEFORE = 0x00080000;/* (*)      */
        private const UInt32 PFM_NOLINENUMBER = 0x00100000;/* (*)      */
        private const UInt32 PFM_NOWIDOWCONTROL = 0x00200000;/* (*)      */
        private const UInt32 PFM_DONOTHYPHEN = 0x00400000;/* (*)      */
        private const UInt32 PFM_SIDEBYSIDE = 0x00800000;/* (*)      */
        private const UInt32 PFM_TABLE = 0x40000000;/* (*)      */
        private const UInt32 PFM_TEXTWRAPPINGBREAK = 0x20000000;/* (*)      */
        private const UInt32 PFM_TABLEROWDELIMITER = 0x10000000;/* (*)      */
        private const UInt32 PFM_COLLAPSED = 0x01000000;
        private const UInt32 PFM_OUTLINELEVEL = 0x02000000;/* (*)      */
        private const UInt32 PFM_BOX = 0x04000000;/* (*)      */
        private const UInt32 PFM_RESERVED2 = 0x08000000;/* (*)      */
        #endregion
        #region Native Methods
        protected const int WM_USER = 0x400;
        /// <summary>
        /// Standard rich edit messages for reading and writing the paragraph format of the current
        /// selection.
        /// </summary>
        protected const int EM_GETPARAFORMAT = WM_USER + 61;
        protected const int EM_SETPARAFORMAT = WM_USER + 71;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;


        /// <summary>
        /// lParam is marshalled as a pointer to an in/out PARAFORMAT2, so EM_GETPARAFORMAT fills
        /// the passed object in place. This is why GetCurrentFormat can read the results straight
        /// from its argument.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PARAFORMAT2 lParam);
        #endregion
        /// <summary>
        /// Values are cast straight into PARAFORMAT2.wNumbering, so they must stay equal to the
        /// rich edit numbering codes.
        /// </summary>
        public enum AdvRichTextBulletType
        {
            Normal = 1,
            Number = 2,
            LowerCaseLetter = 3,
            UpperCaseLetter = 4,
            LowerCaseRoman = 5,
            UpperCaseRoman = 6
        }
        /// <summary>
        /// Cast into PARAFORMAT2.wNumberingStyle. The values step in units of 0x100 because that
        /// field takes them as given.
        /// </summary>
        public enum AdvRichTextBulletStyle
        {
            RightParenthesis = 0x0000,
            DoubleParenthesis = 0x0100,
            Period = 0x0200,
            Plain = 0x0300,
            NoNumber = 0x0400
        }
        /// <summary>
        /// Matches Control.Focus, so InvokeFocus can post Focus through BeginInvoke.
        /// </summary>
        protected delegate bool FocusDelegate();

        #region Vars
        protected AdvRichTextBulletType _BulletType = AdvRichTextBulletType.Normal;
        protected AdvRichTextBulletStyle _BulletStyle = AdvRichTextBulletStyle.Plain;
        /// <summary>
        /// Written to wNumberingStart whenever bullets are on. The comment bounds it to 1..0x7FFF,
        /// but the setter does not check it.
        /// </summary>
        protected Int16 _BulletNumberStart = 1; //supported from 1 to 0x7FFF
        
        /// <summary>
        /// Parallel to m_CodePageRefList: the GDI charset at index i belongs with the code page at
        /// the same index. CheckLanguageChange looks a code page up in the other list and reads the
        /// charset here, so both lists must keep the same order and length.
        /// </summary>
        private List<int> m_AnsiRefList = new List<int>(new int[] {
            1, // DEFAULT_CHARSET
            2, // SYMBOL_CHARSET
            255, // OEM_CHARSET
            0, // ANSI_CHARSET
            204, // RUSSIAN_CHARSET
            238, // EASTEUROPE_CHARSET
            161, // GREEK_CHARSET
            162, // TURKISH_CHARSET
            186, // BALTIC_CHARSET
            177, // HEBREW_CHARSET
            178, // ARABIC_CHARSET
            128, // SHIFTJIS_CHARSET
            129, // HANGEUL_CHARSET
            134, // GB2312_CHARSET
            136, // CHINESEBIG5_CHARSET
        });

        /// <summary>
        /// Code pages matching m_AnsiRefList by index. The -1 entries are charsets with no single
        /// code page. IndexOf returns the first match, so a lookup of -1 lands on index 0.
        /// </summary>
        private List<int> m_CodePageRefList = new List<int>(new int[] {
            -1, // DEFAULT_CHARSET
            -1, // SYMBOL_CHARSET
            -1, // OEM_CHARSET
            1252, // ANSI_CHARSET
            1251, // RUSSIAN_CHARSET
            1250, // EASTEUROPE_CHARSET
            1253, // GREEK_CHARSET
            1254, // TURKISH_CHARSET
            1257, // BALTIC_CHARSET
            1255, // HEBREW_CHARSET
            1256, // ARABIC_CHARSET
            932, // SHIFTJIS_CHARSET
            949, // HANGEUL_CHARSET
            936, // GB2312_CHARSET
            950, // CHINESEBIG5_CHARSET
        });
        protected int m_LastSelectionPosition = 0;
        protected int m_LastSelectionLength = 0;
        /// <summary>
        /// Text length seen at the previous SelectionChanged. Comparing the current length with it
        /// tells typing apart from caret movement.
        /// </summary>
        protected int m_LastTextLength = 0;
        protected bool m_CanPaint = true;
        /// <summary>
        /// Re-entrance guard. While true, OnTextSelectionChanged and the EX_SelectionFontSize
        /// setter return at once, so selection changes the control makes itself do not trigger a
        /// refresh.
        /// </summary>
        protected bool m_IsUpdating = false;


        private bool m_BulletEnabled = false;

        private bool m_Italic = false;
        private bool m_Bold = false;
        private bool m_Underline = false;
        private bool m_Strikeout = false;
        private bool m_Shadow = false;

        private FontFamily m_DefaultFontFamily = null;
        private SortedList<string, FontFamily> m_CustomFontFamilyList = new SortedList<string, FontFamily>();


        private float m_SelectionFontSize = 12f;
        private FontFamily m_SelectionFontFamily = null;

        private bool m_AutomaticFont = false;
        private bool m_AutoChangeLanugage = true;

        private HorizontalAlignment m_CurrentAlignment = HorizontalAlignment.Left;
        /// <summary>
        /// -1 means "not read yet"; the EX_SelectionLineSpacing getter then queries the control
        /// once.
        /// </summary>
        private float m_LineSpacing = -1f;
        private RightToLeft m_RigthToLeft = System.Windows.Forms.RightToLeft.No;

        /// <summary>
        /// The original indentation- before adding and subtracting in relation to the selected text
        /// </summary>
        private int m_DefaultIndent = 1;
        private int m_SelectionIndent = 0;

        private Color m_SelectionColor = Color.Black;
        private Color m_SelectionBackColor = Color.White;
        #endregion
        #region Properties

        /// <summary>
        /// The text as RTF; set through SetRtf.
        /// </summary>
        public new string Rtf
        {
            get { return base.Rtf; }
            set { SetRtf(this, value); }
        }

        /// <summary>
        /// Sets a box's RTF. Mono reads the \par that ends the last paragraph as one more, empty, line
        /// (Windows as the end of the text): where it does, the RTF is set again without that \par.
        /// </summary>
        internal static void SetRtf(RichTextBox box, string rtf)
        {
            // The RTF is set once, and the box's re-serialised RTF is compared with the input.
            // Only when the box reports more trailing \par than were given is it set a second
            // time, with the last \par cut out. Input with no trailing \par is never altered.
            box.Rtf = rtf;
            if (rtf != null && ParEnds(rtf) > 0 && ParEnds(box.Rtf) > ParEnds(rtf))
                box.Rtf = rtf.Remove(rtf.LastIndexOf("\\par"), 4);
        }

        // How many \par the RTF ends with.
        internal static int ParEnds(string rtf)
        {
            int count = 0;
            // A closing '}' and whitespace are trimmed once; then each trailing \par and the
            // whitespace before it are peeled off. For example, "{\rtf1 a\par\par\r\n}" counts 2,
            // and "{\rtf1 a}" counts 0.
            for (string s = rtf.TrimEnd(' ', '\r', '\n', '}'); s.EndsWith("\\par"); s = s.Substring(0, s.Length - 4).TrimEnd(' ', '\r', '\n'))
                count++;
            return count;
        }

        /// <summary>
        /// XOR on a Regular (zero) start, with each flag applied at most once, behaves like OR.
        /// Bold plus Italic gives Bold|Italic. The shadow flag is not part of it.
        /// </summary>
        protected FontStyle m_CurrentFontStyle
        {
            get
            {
                FontStyle style = FontStyle.Regular;

                style = m_Bold ? style ^ FontStyle.Bold : style;
                style = m_Italic ? style ^ FontStyle.Italic : style;
                style = m_Strikeout ? style ^ FontStyle.Strikeout : style;
                style = m_Underline ? style ^ FontStyle.Underline : style;

                return style;
            }
        }
        public bool Ex_UseBoolets
        {
            get { return m_BulletEnabled; }
            set
            {
                // Every bullet-related setter stores its field and then re-sends the full
                // numbering format, so type, style and start are always applied together.
                m_BulletEnabled = value;
                UpdateBoolets();
            }
        }
        public AdvRichTextBulletType EX_BulletType
        {
            get { return _BulletType; }
            set
            {
                _BulletType = value;
                UpdateBoolets();
            }
        }
        public AdvRichTextBulletStyle EX_BulletStyle
        {
            get { return _BulletStyle; }
            set
            {
                _BulletStyle = value;
                UpdateBoolets();
            }
        }
        public Int16 EX_BulletNumberStart
        {
            get { return _BulletNumberStart; }
            set
            {
                _BulletNumberStart = value;
                UpdateBoolets();
            }
        }
        public bool EX_SelectionItalic
        {
            get { return m_Italic; }
            set
            {
                m_Italic = value;
                // Applies only the one changed style to the selection. The other cached flags are
                // not re-sent.
                RichTextConverter.ApendStyle(this, FontStyle.Italic, m_Italic);
            }
        }

        public bool EX_SelectionBold
        {
            get { return m_Bold; }
            set
            {
                m_Bold = value;
                RichTextConverter.ApendStyle(this, FontStyle.Bold, m_Bold);
            }
        }

        public bool EX_SelectionUnderline
        {
            get { return m_Underline; }
            set
            {
                m_Underline = value;
                RichTextConverter.ApendStyle(this, FontStyle.Underline, m_Underline);
            }
        }

        public bool EX_SelectionStrikeout
        {
            get { return m_Strikeout; }
            set
            {
                m_Strikeout = value;
                RichTextConverter.ApendStyle(this, FontStyle.Strikeout, m_Strikeout);
            }
        }

        public bool EX_SelectionShadow
        {
            get { return m_Shadow; }
            set
            {
                m_Shadow = value;
                // m_IsUpdating is raised around the call, so selection changes made while applying
                // the shadow do not trigger a refresh.
                m_IsUpdating = true;
                RichTextConverter.AppendShadow(this, m_Shadow);
                m_IsUpdating = false;
            }
        }

        /// <summary>
        /// Gets or sets the default used font family.
        /// </summary>
        /// <value>The default font family.</value>
        public FontFamily DefaultFontFamily
        {
            get { return m_DefaultFontFamily; }
            set
            {
                // Fallback chain used when a custom list exists: take the requested family if
                // listed, else GenericSansSerif, GenericSerif, the system default font, the icon
                // title font, and finally the alphabetically first listed family. With an empty
                // list any value is accepted as is.
                if (value == null) m_DefaultFontFamily = null;
                else if (m_CustomFontFamilyList.Count == 0) m_DefaultFontFamily = value;
                else if (m_CustomFontFamilyList.ContainsKey(value.Name)) m_DefaultFontFamily = value;
                else if (m_CustomFontFamilyList.ContainsKey(FontFamily.GenericSansSerif.Name)) m_DefaultFontFamily = FontFamily.GenericSansSerif;
                else if (m_CustomFontFamilyList.ContainsKey(FontFamily.GenericSerif.Name)) m_DefaultFontFamily = FontFamily.GenericSerif;
                else if (m_CustomFontFamilyList.ContainsKey(SystemFonts.DefaultFont.FontFamily.Name)) m_DefaultFontFamily = SystemFonts.DefaultFont.FontFamily;
                else if (m_CustomFontFamilyList.ContainsKey(SystemFonts.IconTitleFont.FontFamily.Name)) m_DefaultFontFamily = SystemFonts.IconTitleFont.FontFamily;
                else m_DefaultFontFamily = m_CustomFontFamilyList.Values[0];
            }
        }

        public FontFamily[] CustomFontFamilyList
        {
            get
            {
                // Returned in key (name) order, because SortedList keeps its values sorted by key
                // and not by the order they were given.
                List<FontFamily> tmpFontFamilyList = new List<FontFamily>(m_CustomFontFamilyList.Values);
                return tmpFontFamilyList.ToArray();
            }
            set
            {
                // The default is dropped before rebuilding. Duplicate names keep the first family
                // given. A non-empty list then picks its default through the DefaultFontFamily
                // fallback chain, starting from GenericSansSerif.
                m_CustomFontFamilyList.Clear();
                m_DefaultFontFamily = null;
                if (value == null) return;
                for (int i = 0; i < value.Length; i++)
                {
                    if (m_CustomFontFamilyList.ContainsKey(value[i].Name)) continue;
                    m_CustomFontFamilyList.Add(value[i].Name, value[i]);
                }
                if (m_CustomFontFamilyList.Count > 0) DefaultFontFamily = FontFamily.GenericSansSerif;
            }
        }

        private float TrueSelectionFontSize
        {
            get
            {
                float testGetter = this.m_SelectionFontSize;
                // Zero or less, including the -1 used for mixed sizes, passes through unchanged.
                // Positive sizes are floored to a half point: 11.7 becomes 11.5.
                if (testGetter <= 0f) return testGetter;
                else 
                return (float)((int)(testGetter * 2)) / 2;
            }
            set
            {
                    float testSetter = 0;

                if (value > 0)
                    {
                        // Adding 0.25 before flooring to halves rounds to the nearest half point:
                        // 11.7 becomes 11.95, then 23, then 11.5; 11.8 becomes 12.05, then 24,
                        // then 12.
                        value = value + 0.25f;
                        testSetter = (float)((int)(value * 2)) / 2;
                    }
                    else
                    {
                        testSetter = value;
                    }
                    
                    this.m_SelectionFontSize = testSetter;
                    
            }
        }

        public float EX_SelectionFontSize
        {
            get
            {
                return TrueSelectionFontSize;
            }
            set
            {
                // The guard makes a nested set during an update a no-op. The size is rounded,
                // applied to the selection, and then replaced by the first size read back from the
                // text, so the cached value follows what the text really holds.
                if (m_IsUpdating) return;
                m_IsUpdating = true;
                        this.TrueSelectionFontSize = value;

                    RichTextConverter.ApendSize(this, this.TrueSelectionFontSize);
                List<float> SelectionSize = RichTextConverter.GetFontSizes(this);
                DisablePainting();
                if (SelectionSize.Count > 0)
                {                
                    TrueSelectionFontSize = SelectionSize[0];
                }
                m_IsUpdating = false;
            }
        }

        public FontFamily EX_SelectionFontFamily
        {
            get { return m_SelectionFontFamily; }
            set
            {
                m_SelectionFontFamily = value;
                if (!RichTextConverter.AppendFontFamily(this, m_SelectionFontFamily, m_CurrentFontStyle))
                {
                    // Runs when RichTextConverter.AppendFontFamily reports failure. The cached
                    // family has already been changed at that point.
                    System.Windows.Forms.MessageBox.Show(ApplicationTexts.Global.Text(52012));
                }
            }
        }

        public bool EX_AutoFont
        {
            get { return m_AutomaticFont; }
            set
            {
                m_AutomaticFont = value;
                SetAutoFont(m_AutomaticFont);
            }
        }

        public bool EX_AutoChangeLanugage
        {
            get { return m_AutoChangeLanugage; }
            set
            {
                m_AutoChangeLanugage = value;
            }
        }

        /// <summary>
        /// The alignment of the selection's paragraphs. Mono's RichTextBox does not find the start of the paragraph
        /// (NullReferenceException) when the selection starts on a wrapped line of the first paragraph; the selection
        /// is then taken from 0, that paragraph's start, for the call.
        /// </summary>
        public new HorizontalAlignment SelectionAlignment
        {
            // The setter's lambda is an assignment expression, so it also returns a
            // HorizontalAlignment and FromFirstParagraphStart<T> serves both accessors.
            get { return FromFirstParagraphStart(() => base.SelectionAlignment); }
            set { FromFirstParagraphStart(() => base.SelectionAlignment = value); }
        }

        private T FromFirstParagraphStart<T>(Func<T> call)
        {
            int start = SelectionStart, length = SelectionLength, firstParagraphEnd = Text.IndexOf('\n');
            // The call runs directly when the selection starts on the first display line or after
            // the first newline. Only a start on a later wrapped line of the first paragraph, or
            // any line past the first in text without a newline, takes the widening path.
            if (GetLineFromCharIndex(start) == 0 || (firstParagraphEnd >= 0 && start > firstParagraphEnd))
                return call();
            // The selection is widened to start at 0 and end where it ended, the call runs, and
            // the original selection is restored. The previous m_IsUpdating value is saved and
            // then put back, so these temporary selections trigger no refresh and a caller that
            // was already updating stays updating.
            bool oldState = m_IsUpdating;
            m_IsUpdating = true;
            Select(0, start + length);
            T result = call();
            Select(start, length);
            m_IsUpdating = oldState;
            return result;
        }

        public HorizontalAlignment EX_SelectionAlignment
        {
            get { return m_CurrentAlignment; }
            set
            {
                m_CurrentAlignment = value;
                SetAllignment(m_CurrentAlignment);
            }
        }

        public float EX_SelectionLineSpacing
        {
            get
            {
                // Lazy read: the -1 sentinel is replaced on the first get. Later gets return the
                // cache, which UpdateDataProperties refreshes.
                if (m_LineSpacing == -1f) m_LineSpacing = GetLineSpacing();
                return m_LineSpacing;
            }
            set
            {
                // Under auto font, any requested spacing is replaced by single spacing (1).
                if (!m_AutomaticFont) m_LineSpacing = value;
                else m_LineSpacing = 1;
                SetLineSpacing(m_LineSpacing);
            }
        }

        public System.Windows.Forms.RightToLeft EX_RightToLeft
        {
            get { return GetRTL(); }
            set
            {
                m_RigthToLeft = value;
                SetRightToLeft(m_RigthToLeft);
            }
        }

        public int EX_DefaultIndent
        {
            get { return m_DefaultIndent; }
            set { m_DefaultIndent = value; }
        }

        public int EX_SelectionIndent
        {
            get
            {
                return m_SelectionIndent;
            }
            set
            {
                // Negative values, and any value while auto font is on, become 0 steps. The stored
                // step count is then turned into pixels by SetIndent.
                if (value < 0 || m_AutomaticFont) m_SelectionIndent = 0;
                else m_SelectionIndent = value;
                SetIndent(m_SelectionIndent);
            }
        }

        public Color EX_SelectionColor
        {
            get { return m_SelectionColor; }
            set
            {
                // Empty and Transparent are ignored completely, so neither the cache nor the text
                // changes.
                if (value == Color.Empty || value == Color.Transparent) return;
                m_SelectionColor = value;
                SelectionColor = m_SelectionColor;
            }
        }

        public Color EX_SelectionBackColor
        {
            get { return m_SelectionBackColor; }
            set
            {
                m_SelectionBackColor = value;
                RichTextConverter.AppendBackColor(this, m_SelectionBackColor);
            }
        }

        public Size EX_TextAreaPixelSize
        {
            get { return ClientSize; }
        }

        #endregion

        #region Events
        public event EventHandler EX_PropertiesUpdated;
        #endregion

        #region Conversions

        private void UpdateBoolets()
        {
            SetBullet(m_BulletEnabled);
        }

        private void SetBullet(bool TurnOn)
        {
            // The mask also names the numbering tab, but that field is never set here. When
            // bullets are turned off, only wNumbering and dxOffset are set (to 0); style and start
            // are sent with whatever the new PARAFORMAT2 holds.
            PARAFORMAT2 pf2 = new PARAFORMAT2();
            
            //Set Mask to recognize Numbering
            pf2.dwMask = PFM_NUMBERING |
                        PFM_NUMBERINGSTART |
                        PFM_NUMBERINGSTYLE |
                        PFM_NUMBERINGTAB |
                        PFM_OFFSET;
            //Set Bullet / numbering
            if (TurnOn)
            {
                //Turn on Numbering
                pf2.wNumbering = (Int16)_BulletType;
                // The hanging offset follows the base control's BulletIndent at the moment bullets
                // are applied.
                pf2.dxOffset = BulletIndent;
                pf2.wNumberingStyle = (Int16)_BulletStyle;
                pf2.wNumberingStart = _BulletNumberStart;
            }
            else
            {
                //Turn off numbering
                pf2.wNumbering = 0;
                pf2.dxOffset = 0;              			
            }

            //Set our current formatting
            SetCurrentFormat(pf2);
        }

        private void SetLineSpacing(float Spacing)
        {
            PARAFORMAT2 pf2 = new PARAFORMAT2();

            // Rule 5 makes dyLineSpacing count twentieths of a line, so a spacing of 1.5 is sent
            // as 30 and 1 as 20. GetLineSpacing divides by the same 20.
            pf2.bLineSpacingRule = 5;
            pf2.dyLineSpacing = (int)(20.0 * Spacing);
            // Only LineSpacing is specified in the dwMask.
            pf2.dwMask = PFM_LINESPACING;

            SetCurrentFormat(pf2);
        }

        private float GetLineSpacing()
        {
            PARAFORMAT2 pf2 = new PARAFORMAT2();
            pf2.bLineSpacingRule = 5;
            pf2.dwMask = PFM_LINESPACING;

            // returns zero when a new line is pressed
            if (!GetCurrentFormat(ref pf2)) return 1;
            float lineSpacing = (float)pf2.dyLineSpacing / (float)20;
            return lineSpacing;
        }

        private RightToLeft GetRTL()
        {
            // An Inherit answer from the converter is passed straight back without asking the
            // control. Otherwise the paragraph's RTL flag decides, and if that query fails the
            // converter's answer stands.
            RightToLeft rtl = RichTextConverter.GetRTL(this);
            if (rtl == RightToLeft.Inherit) return rtl;

            PARAFORMAT2 pf2 = new PARAFORMAT2();
            pf2.dwMask = PFM_RTLPARA;

            // returns zero when a new line is pressed
            if (!GetCurrentFormat(ref pf2)) return rtl;

            // SetRightToLeft writes 0 or 1 into wReserved under PFM_RTLPARA, and this read tests
            // the same field.
            if (pf2.wReserved == 0) return System.Windows.Forms.RightToLeft.No;
            return System.Windows.Forms.RightToLeft.Yes;
        }
        private void SetAllignment(HorizontalAlignment alignment)
        {
            // Goes through the overridden SelectionAlignment, so the wrapped-first-paragraph
            // workaround applies. The indent is then re-read, because GetIndent measures from the
            // right indent when alignment is Right.
            SelectionAlignment = alignment;
            m_SelectionIndent = GetIndent();
        }

        private bool GetCurrentFormat(ref PARAFORMAT2 result)
        {
            // Returns true only when the message was sent without throwing and the control
            // returned a non-zero value. Exceptions are swallowed and reported as false.
            if (result == null) return false;

            IntPtr newIntPtr = new IntPtr(0);
            try
            {
                // Reading Handle creates the window handle if it does not exist yet. HandleRef
                // keeps this control alive until the native call returns.
                newIntPtr = SendMessage(new HandleRef(this, this.Handle), EM_GETPARAFORMAT, 0, result);
            }
            catch(Exception err)
            {
                string testErr = err.Message;
                return false;
            }

            if (newIntPtr.ToInt32() == 0) return false;
            return true;
        }

        private bool SetCurrentFormat(PARAFORMAT2 newFormat)
        {
            IntPtr newIntPtr = new IntPtr(0);
            try
            {
                // Same result rules as GetCurrentFormat. Only the fields named in newFormat.dwMask
                // are changed, for the paragraphs touched by the current selection.
                newIntPtr = SendMessage(new HandleRef(this, this.Handle), EM_SETPARAFORMAT, 0, newFormat);
            }
            catch (Exception err)
            {
                string testErr = err.Message;
                return false;
            }

            if (newIntPtr.ToInt32() == 0) return false;
            return true;
        }
        private void SetRightToLeft(System.Windows.Forms.RightToLeft textDirection)
        {
            // Inherit cannot be written to a paragraph, so it is ignored and no event is raised.
            if (textDirection == System.Windows.Forms.RightToLeft.Inherit) return;

            m_IsUpdating = true;

            PARAFORMAT2 pf2 = new PARAFORMAT2();
            pf2.dwMask = PFM_RTLPARA;
            if (textDirection == System.Windows.Forms.RightToLeft.No)
                pf2.wReserved = 0x0;
            else
                pf2.wReserved = 0x1;

            SetCurrentFormat(pf2);

            m_IsUpdating = false;
            // Raises EX_PropertiesUpdated directly, because the m_IsUpdating guard stopped the
            // selection handler from doing so.
            UpdateUI();
        }
        public override bool PreProcessMessage(ref Message msg)
        {
            // A small state machine: Ctrl down sets the flag, and an Insert down that arrives
            // right after it has its WParam rewritten to ShiftKey and its LParam to a fixed value.
            // Any other key-down, or any key-up, clears the flag.
            if (msg.Msg == WM_KEYDOWN)
            {
                // 0x11 = ctrl key
                if (msg.WParam.ToInt32() == (int)Keys.ControlKey)
                {
                    m_RecievedCtrl = true;
                }
                else if (msg.WParam.ToInt32() == (int)Keys.Insert)
                {
                    if (m_RecievedCtrl)
                    {
                        msg.LParam = new IntPtr(3538945);
                        msg.WParam = new IntPtr((int)Keys.ShiftKey);
                    }
                    m_RecievedCtrl = false;
                }
                else 
                {
                    m_RecievedCtrl = false;
                }
            }
            else if (msg.Msg == WM_KEYUP)
            {
                m_RecievedCtrl = false;
            }
            // Always returns false, so every message, rewritten or not, goes on to normal
            // processing.
            return false;
        }

        private void SetIndent(int indent)
        {
            // Pixel indent = (steps + default steps) * INDENT_SIZE. With 2 steps and the default
            // of 1, that is 30. The right indent is only raised, never lowered, to at least one
            // default width (10).
            SelectionIndent = (indent * INDENT_SIZE) + (m_DefaultIndent * INDENT_SIZE);
            if (SelectionRightIndent < (m_DefaultIndent * INDENT_SIZE)) SelectionRightIndent = m_DefaultIndent * INDENT_SIZE;
        }

        private int GetIndent()
        {
            int indentSize = 0;
            // Inverse of SetIndent, reading the side the text is aligned to. The pixel value is
            // truncated to whole steps and the default is subtracted: 35 gives 3, then 2. A result
            // below 0 means less than the default indent.
            if (SelectionAlignment == HorizontalAlignment.Right)
                indentSize = (int)(float)((float)SelectionRightIndent / (float)INDENT_SIZE);
            else
                indentSize = (int)(float)((float)SelectionIndent / (float)INDENT_SIZE);
            indentSize -= m_DefaultIndent;
            return indentSize;
        }

        /// <summary>
        /// Sets the automatic font.
        /// </summary>
        /// <param name="state">The automatic font state.</param>
        private void SetAutoFont(bool state)
        {
            if (!state) return;
        }

        /// <summary>
        /// Updates the automatic font.
        /// </summary>
        private void UpdateAutoFont()
        {
            if (!m_AutomaticFont) return;
        }
        #endregion

        public RichTextBoxEx()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DetectUrls = false;
// autoconnectControlEvents
            this.SelectionChanged += new System.EventHandler(OnTextSelectionChanged);
// End autoconnectControlEvents
            ResumeLayout(false);
        }
        #region Events

        private void OnTextSelectionChanged(object sender, EventArgs e)
        {
            // Skipped while the control changes its own selection or format. Otherwise the change
            // is sorted into a case, each of which ends in UpdateDataProperties.
            if (m_IsUpdating) return;
            UpdateAutoFont();
            if (this.SelectionStart == -1)
            {
                OnNoSelection();
                return;
            }

            if (this.TextLength != m_LastTextLength)
            {
                // A length change of more than one character counts as a typed string: going from
                // 10 to 15 gives dif 5. A change of exactly one counts as one key. The new length
                // is recorded so the next event compares against it.
                int dif = this.TextLength - m_LastTextLength;
                if (dif > 1 || dif < -1) OnTypedString();
                else OnTypedKey();
                m_LastTextLength = this.TextLength;
                return;
            }

            // With the text length unchanged, the caret or selection has moved. Only a move of the
            // bare caret runs the keyboard-language check.
            if (this.SelectionLength > 0) OnSelectedString();
            else
            OnSelectedKey();
        }

        private void OnNoSelection()
        {
        }

        private void OnTypedKey()
        {
            // Both typing paths clean the RTF before reading the formatting back, so the cached
            // fields describe the text after cleaning.
            CleanUnsupportedRTF();
            UpdateDataProperties();
        }
        private void OnTypedString()
        {
            CleanUnsupportedRTF();
            UpdateDataProperties();
        }

        private void OnSelectedKey()
        {
            CheckLanguageChange();
            UpdateDataProperties();
        }

        /// <summary>
        /// Checks the language change.
        /// </summary>
        private void CheckLanguageChange()
        {
            // Runs only with the feature on, no selection, some text, and a single selection font,
            // whose GDI charset is the target.
            if (!m_AutoChangeLanugage) return;
            if (this.SelectedText != string.Empty) return;
            if (this.TextLength == 0) return;

            if (SelectionFont == null) return;
            int charSetSelected = SelectionFont.GdiCharSet;

            // Get all installed keyboards
            InputLanguageCollection coll = InputLanguage.InstalledInputLanguages;
            InputLanguage destLan = null;
            for (int i = 0; i < coll.Count; ++i)
            {
                 InputLanguage curLan = coll[i];
                // -2 marks a keyboard whose culture gives no code page; such keyboards are
                // skipped.
                int ansiCode = -2;
                if (curLan.Culture != null)
                    if (curLan.Culture.TextInfo != null)
                        ansiCode = curLan.Culture.TextInfo.ANSICodePage;

                if (ansiCode == -2) continue;

                // The code page is mapped to a charset through the parallel lists. For example,
                // 1251 sits at index 4, so the charset is 204. Code pages not listed fall back to
                // the default font's charset.
                int index = m_CodePageRefList.IndexOf(ansiCode);
                int lanCharset = SystemFonts.DefaultFont.GdiCharSet; 
                if (index != -1)
                {
                    lanCharset = m_AnsiRefList[index];
                }
               
                if (lanCharset == charSetSelected)
                    {
                        // Among keyboards with a matching charset, the first found wins, unless a
                        // later one has the current layout name. The active layout is therefore
                        // kept when it already fits.
                        if (destLan == null)
                        {
                            destLan = curLan;
                        }
                        else
                        {
                            if (curLan.LayoutName == InputLanguage.CurrentInputLanguage.LayoutName)
                                destLan = curLan;
                        }
                    }

            }
            // The input language is switched only when a match exists and differs from the current
            // one.
            if (destLan != null)
                if (destLan != InputLanguage.CurrentInputLanguage)
                    InputLanguage.CurrentInputLanguage = destLan;
        }

        private void OnSelectedString()
        {
            UpdateDataProperties();
        }
        #endregion

        #region Fixing
        /// <summary>
        /// Cleans unsupported RTF.
        /// </summary>
        private void CleanUnsupportedRTF() 
        {
            // The previous guard value is saved and restored rather than simply cleared, so
            // callers already inside an update stay guarded. The indent fix receives the default
            // indent in pixels.
            bool oldState = m_IsUpdating;
            m_IsUpdating = true;
            RichTextConverter.ClearUnsuportedRTF(this,m_CustomFontFamilyList, m_DefaultFontFamily);            
            RichTextConverter.FixRTFIndent(this, m_DefaultIndent * INDENT_SIZE);
            m_IsUpdating = oldState;
        }

        /// <summary>
        /// Fixes the selection logistics.
        /// </summary>
        private void FixSelectionLogistics()
        {            
            // Caret at the end of non-empty text: a copy of the box is made (BackupRtf), and its
            // last character is selected there so the real selection is not moved. Its colors and
            // font are applied to the caret so new typing continues the last block's look.
            if ((this.SelectionStart == this.TextLength) & (this.SelectionLength == 0) & (this.TextLength > 0))
            {
                RichTextConverter temp = RichTextConverter.BackupRtf(this);
                temp.SelectedTextBox.SelectionStart = this.SelectionStart - 1;
                temp.SelectedTextBox.SelectionLength = 1;                
                m_SelectionBackColor = temp.SelectedTextBox.SelectionBackColor;
                m_SelectionColor = temp.SelectedTextBox.SelectionColor;
                // Set the same as the last block
                SelectionBackColor = m_SelectionBackColor;
                SelectionColor = m_SelectionColor;
                if (temp.SelectedTextBox.SelectionFont != null) SelectionFont = temp.SelectedTextBox.SelectionFont;
                temp.CleanRtf();
            }
            else if (this.TextLength == 0)
            {
                // For an empty box, the cached family, size and style flags are used to build a
                // font and apply it, with the cached colors, to everything and to the control's
                // Font. This runs only when a family is cached and the size is above 8.
                if ((m_SelectionFontFamily != null) & (m_SelectionFontSize > 8f))
                {
                    FontStyle fs = FontStyle.Regular;
                    if (m_Bold) fs = EnumEx.Add<FontStyle>(fs, FontStyle.Bold);
                    if (m_Italic) fs = fs = EnumEx.Add<FontStyle>(fs, FontStyle.Italic);
                    if (m_Underline) fs = EnumEx.Add<FontStyle>(fs, FontStyle.Underline);
                    if (m_Strikeout) fs = EnumEx.Add<FontStyle>(fs, FontStyle.Strikeout);
                    FontEx newFont = FontEx.CreateFont(m_SelectionFontFamily, m_SelectionFontSize, fs);
                    if (newFont != null)
                    {
                         this.SelectAll();
                        SelectionFont = newFont.Font;
                        this.Font = newFont.Font;
                        SelectionColor = m_SelectionColor;
                        SelectionBackColor = m_SelectionBackColor;
                    }
                }
            }

        }
        #endregion
        /// <summary>
        /// Updates the data properties and fires the UpdatePropertyState event.
        /// </summary>
        private void UpdateDataProperties()
        {
            // Runs on every non-guarded selection change and refreshes every cached field from the
            // current selection before notifying listeners.
            FixSelectionLogistics();

            List<FontFamily> fontFamilies = RichTextConverter.GetFontFamilies(this);
            List<float> fontSizes = RichTextConverter.GetFontSizes(this);
            FontStyle styles = RichTextConverter.GetSelectionFontStyle(this);
            m_Shadow = RichTextConverter.GetSelectionShadow(this);

            // Mixed families leave the family as null. With exactly one family whose name differs
            // from SelectionFont, a font is rebuilt, but only if the size is also uniform.
            if (fontFamilies.Count != 1)
            {
                m_SelectionFontFamily = null;
            }
            else
            {
                 m_SelectionFontFamily = fontFamilies[0];
                if (SelectionFont != null)
                    if (SelectionFont.FontFamily.Name != m_SelectionFontFamily.Name)
                        if (fontSizes.Count == 1)
                        {
                            FontEx newFont = FontEx.CreateFont(m_SelectionFontFamily, fontSizes[0], styles);
                            if (newFont != null) SelectionFont = newFont.Font;
                        }
            }

            // -1 marks mixed sizes, and the TrueSelectionFontSize accessors pass it through
            // unchanged.
            if (fontSizes.Count != 1)
                TrueSelectionFontSize = -1;
            else
                TrueSelectionFontSize = fontSizes[0];

            m_LineSpacing = GetLineSpacing();
            m_CurrentAlignment = SelectionAlignment;

            // With empty text the style flags are left alone, so values toggled before typing
            // survive for FixSelectionLogistics to apply.
            if (this.TextLength != 0)
            {
                m_Bold = EnumEx.IsInside(styles, FontStyle.Bold);
                m_Italic = EnumEx.IsInside(styles, FontStyle.Italic);
                m_Underline = EnumEx.IsInside(styles, FontStyle.Underline);
                m_Strikeout = EnumEx.IsInside(styles, FontStyle.Strikeout);
            }

            m_SelectionBackColor = SelectionBackColor;
            m_SelectionColor = SelectionColor;
            m_RigthToLeft = RightToLeft;
            m_SelectionIndent = GetIndent();
            // A paragraph indented less than the default is raised to the default (0 steps) while
            // guarded, so the correction does not start another refresh.
            if (m_SelectionIndent < 0)
            {
                m_IsUpdating = true;
                SetIndent(0);
                m_SelectionIndent = 0;
                m_IsUpdating = false;
            }
            UpdateUI();
            GC.Collect();
        }
        private void UpdateUI()
        {
            // Raised with empty arguments, and only when a handler is attached.
            if (EX_PropertiesUpdated != null) EX_PropertiesUpdated(this, new EventArgs());
        }

        #region Ex Commands
        internal string GetTextConvertString()
        {
            return string.Empty;

        }


        /// <summary>
        /// Inserts text at the given position.
        /// </summary>
        /// <param name="Text">The text.</param>
        /// <param name="Position">The position.</param>
        /// <param name="Font">The font.</param>
        public void EX_InsertText(string Text, int Position, Font Font)
        {
            int OldStart = this.SelectionStart;
            int OldLength = this.SelectionLength;
            Font oldFont = SelectionFont;
            int OldTextLength = this.TextLength;

            // The clipboard's contents are copied, then replaced by the plain text so Paste
            // inserts it at Position. They are put back at the end, so the user's clipboard
            // survives the call unless a format could not be read.
            object ClipBoardData = CopyDataObject(System.Windows.Forms.Clipboard.GetDataObject());
            System.Windows.Forms.Clipboard.Clear();
            System.Windows.Forms.Clipboard.SetData(DataFormats.Text, Text);

            this.SelectionStart = Position;
            this.SelectionLength = 0;
            this.Paste();
            if (Font != null)
            {
                this.SelectionStart = Position;
                // The inserted range is measured as the growth in text length. With 20 characters
                // and "abc" inserted at 5, the length becomes 23, so characters 5 to 7 receive the
                // font.
                this.SelectionLength = this.TextLength - OldTextLength;
                this.SelectionFont = Font;
            }
            // The caller's selection and its font are restored afterwards, so the insert does not
            // move the caret.
            this.SelectionStart = OldStart;
            this.SelectionLength = OldLength;
            this.SelectionFont = oldFont;

            System.Windows.Forms.Clipboard.Clear();
            if (ClipBoardData != null)
                System.Windows.Forms.Clipboard.SetDataObject(ClipBoardData);

        }

        public void EX_InsertText(string Text, int Position)
        {
            // A null SelectionFont means the selection mixes fonts; the control's own Font is used
            // then.
            if (SelectionFont == null)
                EX_InsertText(Text, Position, this.Font);
            else
                EX_InsertText(Text, Position, SelectionFont);
        }
        #endregion

        private static DataObject CopyDataObject(IDataObject source)
        {
            // Each format is copied without auto-conversion. A format that throws on read is
            // skipped, and the rest are still copied. A null source yields null, which tells
            // EX_InsertText there is nothing to restore.
            if (source == null) return null;
            DataObject copy = new DataObject();
            foreach (string format in source.GetFormats(false))
            {
                try
                {
                    object data = source.GetData(format, false);
                    if (data != null) copy.SetData(format, false, data);
                }
                catch (Exception)
                {
                }
            }
            return copy;
        }

        #region Simple Methods
        public void EnablePainting()
        {
            m_CanPaint = true;
        }
        public void DisablePainting()
        {
            m_CanPaint = false;
        }

        /// <summary>
        /// The parent is focused first, then Focus is posted through BeginInvoke so it runs after
        /// the current message finishes. Failures in either step are swallowed, including
        /// BeginInvoke throwing when no handle exists.
        /// </summary>
        public void InvokeFocus()
        {
            if (this.Parent != null)
            {
                try
                {
                    this.Parent.Focus();
                }
                catch (System.Exception err)
                {
                    string testErr = err.Message;
                }
            }

            try
            {
                this.BeginInvoke(new FocusDelegate(this.Focus));
            }
            catch (System.Exception err)
            {
                string testErr = err.Message;
            }
        }
        #endregion
    }
}
