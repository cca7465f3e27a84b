/*
 * Holds a rich text element: formatted text, a plain-text form, three layout flags, a
 * print-warning setting and a preview bitmap. Copy takes all of these from another RTFTextInstance
 * after the shared fields. CompareTo adds one combined check of the flags and text on top of the
 * base comparison.
 */
using System;
using System.Drawing;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Files
{
    /// <summary>
    /// Summary description for RTFTextInstance.
    /// </summary>
    public class RTFTextInstance:TmplFileElement
    {
        protected string m_text = string.Empty;
        protected string m_simpleText = "";

        protected bool m_isFoldTextElement = false;
        protected bool m_autoFont = false;
        protected bool m_textAlignCenter = false;

        protected PrintWarningTypes m_warnForPrint = PrintWarningTypes.None;

        public string Text {
            get { return this.m_text; }
            set {
                this.m_text = value;
            }
        }

        /// <summary>
        /// Stored and copied next to Text; nothing in this class derives one from the other.
        /// </summary>
        public string SimpleText {
            get { return this.m_simpleText; }
            set { this.m_simpleText = value; }
        }

        public bool AutoFont {
            get { return this.m_autoFont; }
            set {
                this.m_autoFont = value;
            }
        }

        public bool IsFoldTextElement {
            get { return this.m_isFoldTextElement; }
            set {
                this.m_isFoldTextElement = value;
            }
        }

        public bool TextAlignCenter {
            get { return this.m_textAlignCenter; }
            set {
                this.m_textAlignCenter = value;
            }
        }

        public System.Drawing.Bitmap PreviweBitmap = null;

        /// <summary>
        /// Calls the parameterless base constructor implicitly, then tags the element as RTFItem.
        /// </summary>
        public RTFTextInstance()
        {
            this.Type = ElTypes.RTFItem;
            this.m_text = string.Empty;

            this.m_autoFont = false;
            this.m_isFoldTextElement = false;
            this.m_textAlignCenter = false;
            this.PreviweBitmap = null;
        }

        public PrintWarningTypes WarnForPrint
        {
            get { return this.m_warnForPrint; }
            set
            {
                this.m_warnForPrint = value;
            }
        }

        public override void Copy(TmplFileElement el)
        {
            base.Copy(el);
            if (el is RTFTextInstance)
            {
                RTFTextInstance txt = (RTFTextInstance)el;
                this.m_text = txt.m_text;
                this.m_autoFont = txt.m_autoFont;
                this.m_isFoldTextElement = txt.m_isFoldTextElement;
                this.m_textAlignCenter = txt.m_textAlignCenter;
                this.m_simpleText = txt.m_simpleText;
                this.m_warnForPrint = txt.m_warnForPrint;
                // Only the reference is copied, so both elements then point at the same Bitmap,
                // unlike BmpInstance.Copy, which clones its image.
                this.PreviweBitmap = txt.PreviweBitmap;
            }
        }
        public override TmplFileElement Clone()
        {
            RTFTextInstance el = new RTFTextInstance();
            el.Copy(this);
            return el;
        }
        /// <summary>
        /// Returns true for the same instance. Otherwise the base checks, the RTFTextInstance type,
        /// all three flags and Text must agree. SimpleText, WarnForPrint and the preview bitmap are
        /// not compared.
        /// </summary>
        public override bool CompareTo(object obj)
        {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false)
            {
                ret = base.CompareTo(obj);
                if (ret)
                {
                    ret = (obj is RTFTextInstance);
                    if (ret)
                    {
                        RTFTextInstance that = (RTFTextInstance)obj;
                        // Text uses string.Compare without options, which is case-sensitive and
                        // culture-aware, unlike the case-insensitive name checks in the other
                        // elements.
                        if (this.m_autoFont != that.m_autoFont ||
                            this.m_isFoldTextElement != that.m_isFoldTextElement ||
                            this.m_textAlignCenter != that.m_textAlignCenter ||
                            string.Compare(this.m_text, that.m_text)!= 0)
                        {
                            ret = false;
                        }
                    }
                }
            }
            return ret;
        }
    }
}
