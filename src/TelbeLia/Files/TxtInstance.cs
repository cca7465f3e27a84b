/*
 * Describes a text element that is either plain text (font, colors, alignment, wrapping, shadow,
 * direction) or a barcode of a chosen type, on top of the shared element fields. The constructor
 * sets the defaults, and Copy duplicates every setting from another TxtInstance with its own Font
 * copy. CompareTo checks only the settings that apply to the chosen mode: barcode options when
 * Barcode is on, text layout and shadow options otherwise. GetDescription returns the text itself.
 */
using System;
using System.Drawing;
using TelbeLia.Utilities;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
    /// <summary>
    /// Summary description for TxtInstance.
    /// </summary>
    public class TxtInstance : TmplFileElement
    {

        protected string m_text;
        /// <summary>
        /// Null until assigned; Copy and CompareTo both handle a null font.
        /// </summary>
        protected Font m_font;
        protected Color m_foreColor;
        /// <summary>
        /// Chooses which group of settings CompareTo examines.
        /// </summary>
        protected bool m_barcode;
        protected bool m_autoFontSize;
        protected bool m_multiLine;
        protected bool m_cutToFit;
        protected TextAlignTypes m_alignment;
        protected string m_barCodeType;
        protected bool m_barCodeDrawBorder;
        protected bool m_barCodeAutoWidth;
        /// <summary>
        /// Compared only when barcode auto width is on; starts at 1.
        /// </summary>
        protected double m_barCodeWidthZoom;
        protected bool m_shadow;
        protected Color m_shadowColor;
        protected int m_shadowOffsetX;
        protected int m_shadowOffsetY;
        protected bool m_rightToLeft;


        public string Text
        {
            get { return this.m_text; }
            set
            {
                this.m_text = value;
            }
        }
        public Font Font
        {
            get { return this.m_font; }
            set
            {
                this.m_font = value;
            }
        }

        /// <summary>
        /// Hides the inherited Effect for code holding a TxtInstance reference: it always reads as
        /// empty and ignores writes. The base comparison still reads the inherited effect field
        /// directly.
        /// </summary>
        public string Effect {
            get { return string.Empty; }
            set {}
        }

        /// <summary>
        /// Copied by Copy but not part of CompareTo.
        /// </summary>
        protected bool m_isFoldTextElement = false;
        public bool IsFoldTextElement
        {
            get { return this.m_isFoldTextElement; }
            set
            {
                this.m_isFoldTextElement = value;
            }
        }

        public bool AutoFontSize
        {
            get { return this.m_autoFontSize; }
            set { this.m_autoFontSize = value; }
        }


        public Color ForeColor
        {
            get { return this.m_foreColor; }
            set
            {
                this.m_foreColor = value;
            }
        }

        public bool Barcode {
            get { return this.m_barcode; }
            set {
                this.m_barcode = value;
            }
        }

        public bool MultiLine {
            get { return this.m_multiLine; }
            set {
                this.m_multiLine = value;
            }
        }

        public TextAlignTypes Alignment {
            get { return this.m_alignment; }
            set {
                this.m_alignment = value;
            }
        }

        public bool CutToFit {
            get { return this.m_cutToFit; }
            set { this.m_cutToFit = value; }
        }

        public string BarcodeType {
            get { return this.m_barCodeType; }
            set {
                this.m_barCodeType = value;
            }
        }

        public bool DrawBarcodeBorder {
            get { return this.m_barCodeDrawBorder; }
            set {
                this.m_barCodeDrawBorder = value;
            }
        }

        public bool BarcodeAutoWidth {
            get { return this.m_barCodeAutoWidth; }
            set {
                this.m_barCodeAutoWidth = value;
            }
        }

        public double BarcodeAutoWidthZoom {
            get { return this.m_barCodeWidthZoom; }
            set {
                this.m_barCodeWidthZoom = value;
            }
        }

        public bool Shadow {
            get { return this.m_shadow; }
            set {
                this.m_shadow = value;
            }
        }

        public Color ShadowColor {
            get { return this.m_shadowColor; }
            set {
                this.m_shadowColor = value;
            }
        }

        public int ShadowOffsetX {
            get { return this.m_shadowOffsetX; }
            set {
                this.m_shadowOffsetX = value;
            }
        }

        public int ShadowOffsetY {
            get { return this.m_shadowOffsetY; }
            set {
                this.m_shadowOffsetY = value;
            }
        }

        public bool RightToLeft {
            get { return this.m_rightToLeft; }
            set {
                this.m_rightToLeft = value;
            }
        }


        /// <summary>
        /// Public field that starts as Rectangle.Empty; it is neither copied nor compared.
        /// </summary>
        public System.Drawing.Rectangle drawArea = Rectangle.Empty;

        /// <summary>
        /// Calls the base constructor implicitly, then sets the defaults. These are black text,
        /// centered, multi-line and no barcode, with barcode type Barcode.BAR128, border on, auto
        /// width on and zoom 1. A gray shadow offset by 10 and 10 is set up but stays off, and
        /// RightToLeft and IsFoldTextElement start false.
        /// </summary>
        public TxtInstance() {
            this.Type = ElTypes.Txt;
            this.m_text = "";
            this.m_font = null;
            this.m_foreColor = Color.Black;
            this.m_backColor = Color.Empty;
            this.m_autoFontSize = false;
            this.m_barcode = false;
            this.m_multiLine = true;
            this.m_cutToFit = false;
            this.m_alignment = TextAlignTypes.Center;

            this.m_barCodeType = TelbeLia.Utilities.Barcode.BAR128;
            this.m_barCodeDrawBorder = true;
            this.m_barCodeAutoWidth = true;
            this.m_barCodeWidthZoom = 1;
            this.m_shadow = false;
            this.m_shadowColor = Color.Gray;
            this.m_shadowOffsetX = 10;
            this.m_shadowOffsetY = 10;
        }

        public override string GetDescription() {
            return this.m_text;
        }


        /// <summary>
        /// From a source that is not a TxtInstance, only the shared fields are copied.
        /// </summary>
        public override void Copy(TmplFileElement el) {
            base.Copy(el);
            if (el is TxtInstance) {
                TxtInstance txt = (TxtInstance)el;
                this.m_text = txt.m_text;
                // Cloning gives the copy its own Font, so disposing one element's font leaves the
                // other's usable; a null font stays null.
                this.m_font = txt.m_font == null ? null : (Font)txt.m_font.Clone();
                this.m_foreColor = txt.m_foreColor;
                this.m_backColor = txt.m_backColor;
                this.m_barcode = txt.m_barcode;
                this.m_autoFontSize = txt.m_autoFontSize;
                this.m_multiLine = txt.m_multiLine;
                this.m_cutToFit = txt.m_cutToFit;
                this.m_alignment = txt.m_alignment;

                this.m_barCodeType = txt.m_barCodeType;
                this.m_barCodeDrawBorder = txt.m_barCodeDrawBorder;
                this.m_barCodeAutoWidth = txt.m_barCodeAutoWidth;
                this.m_barCodeWidthZoom = txt.m_barCodeWidthZoom;
                this.m_shadow = txt.m_shadow;
                this.m_shadowColor = txt.m_shadowColor;
                this.m_shadowOffsetX = txt.m_shadowOffsetX;
                this.m_shadowOffsetY = txt.m_shadowOffsetY;
                this.m_rightToLeft = txt.m_rightToLeft;
                this.IsFoldTextElement = txt.IsFoldTextElement;
            }
        }

        public override TmplFileElement Clone() {
            TxtInstance el = new TxtInstance();
            el.Copy(this);
            return el;
        }

        /// <summary>
        /// Returns true for the same instance. Otherwise it needs the base checks and a
        /// TxtInstance, then equal text, font, fore and back colors and barcode flag, stopping at
        /// the first mismatch.
        /// </summary>
        public override bool CompareTo(object obj) {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false) {

                ret = base.CompareTo(obj);
                if (ret) {
                    ret = (obj is TxtInstance);
                    if (ret) {
                        TxtInstance that = (TxtInstance)obj;
                        // Case-sensitive and culture-aware, unlike the case-insensitive name
                        // checks elsewhere.
                        ret = string.Compare(this.m_text, that.m_text) == 0;
                        if (ret)
                            ret = object.Equals(this.m_font, that.m_font);
                        if (ret)
                            ret = TmplFileElement.IsSameColor(this.m_foreColor, that.m_foreColor);
                        if (ret)
                            ret = TmplFileElement.IsSameColor(this.m_backColor, that.m_backColor);
                        if (ret)
                            ret = (this.m_barcode == that.m_barcode);
                        if (ret) {
                            // Barcode mode ignores every text layout and shadow setting, so two
                            // barcodes that differ only in alignment or shadow still match.
                            if (this.m_barcode) {
                                // Barcode type strings are compared with ==, which is ordinal and
                                // case-sensitive.
                                ret = (this.m_barCodeType == that.m_barCodeType);
                                if (ret)
                                    ret = (this.m_barCodeDrawBorder == that.m_barCodeDrawBorder);
                                if (ret)
                                    ret = (this.m_barCodeAutoWidth == that.m_barCodeAutoWidth);
                                // Zoom counts only with auto width on, and it must be exactly
                                // equal: 1.0 and 1.0000001 differ.
                                if (ret && this.m_barCodeAutoWidth)
                                    ret = (this.m_barCodeWidthZoom == that.m_barCodeWidthZoom);
                            }
                            else {
                                // Text mode checks the layout flags, the shadow flag and the
                                // direction; IsFoldTextElement takes no part.
                                ret = (this.m_autoFontSize == that.m_autoFontSize);
                                if (ret)
                                    ret = (this.m_multiLine == that.m_multiLine);
                                if (ret)
                                    ret = (this.m_cutToFit == that.m_cutToFit);
                                if (ret)
                                    ret = (this.m_alignment == that.m_alignment);
                                if (ret)
                                    ret = (this.m_shadow == that.m_shadow);
                                if (ret)
                                    ret = (this.m_rightToLeft == that.m_rightToLeft);
                                // Shadow color and offsets matter only when shadows are on; the
                                // color is compared with Color's == rather than IsSameColor.
                                if (ret && this.m_shadow) {
                                    ret = (this.m_shadowColor == that.m_shadowColor);
                                    if (ret)
                                        ret = (this.m_shadowOffsetX == that.m_shadowOffsetX);
                                    if (ret)
                                        ret = (this.m_shadowOffsetY == that.m_shadowOffsetY);
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Delegates to the inherited hash, so none of the text fields affect it.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

    }
}
