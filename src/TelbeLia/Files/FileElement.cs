/*
 * FileElement keeps the display settings an element shares: opacity held within 0–100, a back
 * colour, an effect name and a trim mode, plus a colour test that ignores alpha. BgFileElement
 * adds a background of one of four kinds: a solid colour, a picture, a frame with mask and sample
 * file names and two offsets, or a layout of up to five MultipleBgItem panels. GetBgItems stamps
 * each panel with its slot type and returns the panels the layout uses. CompareTo uses that array
 * to compare multiple-panel backgrounds slot by slot. Copy copies field by field and deep-copies
 * the panels, cloning their templates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using TelbeLia.Objects;

namespace TelbeLia.Files
{	
	public class FileElement
	{
        /// <summary>
        /// Percent value that the Opacity setter keeps within 0..100; the picture comparison treats
        /// 100 as the case where the back colour does not matter.
        /// </summary>
        protected int m_opacity = 100;
        protected Color m_backColor = Color.White;
        protected string m_effect = string.Empty;
        protected AutoTrimTypes m_trim = AutoTrimTypes.Default;
		
        public FileElement()
		{
            
		}


        
        /// <summary>
        /// The setter clamps instead of rejecting: -5 is stored as 0 and 150 as 100.
        /// </summary>
        public int Opacity
        {
            set
            {
                if (value < 0) m_opacity = 0;
                else if (value > 100) m_opacity = 100;
                else m_opacity = value;
            }
            get
            {
                return m_opacity;
            }
        }
        
        public Color BackColor
        {
            set
            {
                m_backColor = value;
            }
            get
            {
                return m_backColor;
            }
        }

        public AutoTrimTypes Trim
        {
            set
            {
                m_trim = value;

            }
            get
            {
                return m_trim;
            }
        }
		
		public string Effect
		{
			set
			{
				m_effect = value;
			}
			get
			{
				return m_effect;
			}
		}

        /// <summary>
        /// Color.Equals also compares known-colour and name state, so Color.White and
        /// Color.FromArgb(255, 255, 255) are not Equals. The fallback compares only R, G and B, so
        /// those two count as the same. A colour that differs only in alpha also counts as the
        /// same.
        /// </summary>
        public static bool IsSameColor(Color _color, Color that)
        {
            bool ret = false;

            if ((ret = _color.Equals(that)) == false)
                ret = (_color.R == that.R && _color.G == that.G && _color.B == that.B);

            return ret;
        }

	}


	/// <summary>
	/// The constructor below changes the default trim from the base class default to Stretch.
	/// </summary>
	public class BgFileElement : FileElement
	{
        protected BgType m_type = BgType.Color;
		protected Color m_bgColor = Color.White;
        protected string m_bgPicture = string.Empty;
        protected Image m_image = null;

        protected string m_frameFilename = string.Empty;
        protected string m_maskFilename = string.Empty;
        protected string m_sampleFilename = string.Empty;
        protected long m_frameToImage = 0;
        protected long m_imageToFrame = 0;
        /// <summary>
        /// When false, the Frame comparison also requires the mask file names to match.
        /// </summary>
        protected bool m_supportEditor = true;
        /// <summary>
        /// Left at its default value 0, which is Center (and None), so an unset layout yields just
        /// the center panel.
        /// </summary>
        private MultipleBgLayout m_layout;

        /// <summary>
        /// All five panels are created up front, so Copy can call Copy on each without null checks.
        /// ItemType is not set here; the accessors below and GetBgItems stamp it.
        /// </summary>
        private MultipleBgItem m_leftLeft = new MultipleBgItem();
        private MultipleBgItem m_left = new MultipleBgItem();
        private MultipleBgItem m_center = new MultipleBgItem();
        private MultipleBgItem m_right = new MultipleBgItem();
        private MultipleBgItem m_rightRight = new MultipleBgItem();

        public MultipleBgLayout Layout { get { return m_layout; } set { m_layout = value; } }
        /// <summary>
        /// Each getter writes the slot's type before returning the panel. A panel read through
        /// these accessors therefore reports its slot, even after Copy brought over the source
        /// panel's type.
        /// </summary>
        public MultipleBgItem LeftLeft { get { if (m_leftLeft != null) m_leftLeft.ItemType = MultipleBgItemType.LeftLeft;  return m_leftLeft; } }
        public MultipleBgItem Left { get { if (m_left != null) m_left.ItemType = MultipleBgItemType.Left; return m_left; } }
        public MultipleBgItem Center { get { if (m_center != null) m_center.ItemType = MultipleBgItemType.Center; return m_center; } }
        public MultipleBgItem Right { get { if (m_right != null) m_right.ItemType = MultipleBgItemType.Right; return m_right; } }
        public MultipleBgItem RightRight { get { if (m_rightRight != null) m_rightRight.ItemType = MultipleBgItemType.RightRight; return m_rightRight; } }


        /// <summary>
        /// All five panels are stamped first, including ones the layout does not use. The returned
        /// array holds the live panel objects in left-to-right order: Center gives 1, LeftRight
        /// gives 2, LeftCenterRight gives 3 and LeftLeftCenterRightRight gives 5.
        /// </summary>
        public MultipleBgItem[] GetBgItems()
        {
            MultipleBgItem[] ret = null;
            if (m_leftLeft != null) m_leftLeft.ItemType = MultipleBgItemType.LeftLeft;
            if (m_left != null) m_left.ItemType = MultipleBgItemType.Left;
            if (m_center != null) m_center.ItemType = MultipleBgItemType.Center;
            if (m_right != null) m_right.ItemType = MultipleBgItemType.Right;
            if (m_rightRight != null) m_rightRight.ItemType = MultipleBgItemType.RightRight;
            // Any background kind other than Multiple yields null.
            if (Type == BgType.Multiple)
            {
                if (Layout == MultipleBgLayout.Center)
                {
                    ret = new MultipleBgItem[1];
                    ret[0] = m_center;
                }
                else if (Layout == MultipleBgLayout.LeftRight)
                {
                    ret = new MultipleBgItem[2];
                    ret[0] = m_left;
                    ret[1] = m_right;
                }
                else if (Layout == MultipleBgLayout.LeftCenterRight)
                {
                    ret = new MultipleBgItem[3];
                    ret[0] = m_left;
                    ret[1] = m_center;
                    ret[2] = m_right;
                }
                else if (Layout == MultipleBgLayout.LeftLeftCenterRightRight)
                {
                    ret = new MultipleBgItem[5];
                    ret[0] = m_leftLeft;
                    ret[1] = m_left;
                    ret[2] = m_center;
                    ret[3] = m_right;
                    ret[4] = m_rightRight;
                }
                else
                {
                    ret = null;
                }
            }
            else
            {
                ret = null;
            }

            return ret;
        }

        protected PrintWarningTypes m_warnForPrint = PrintWarningTypes.None;

        /// <summary>
        /// Scalars are assigned and the panels deep-copied. m_image and the Items list keep this
        /// instance's own values.
        /// </summary>
        public void Copy(BgFileElement el)
        {
            m_type = el.m_type;
            m_bgColor = el.m_bgColor;
            m_bgPicture = el.m_bgPicture;
            m_frameFilename = el.m_frameFilename;
            m_maskFilename = el.m_maskFilename;
            m_sampleFilename = el.m_sampleFilename;
            m_frameToImage = el.m_frameToImage;
            m_imageToFrame = el.m_imageToFrame;
            m_supportEditor = el.m_supportEditor;
            m_warnForPrint = el.m_warnForPrint;

            m_opacity = el.m_opacity;
            m_backColor = el.m_backColor;
            m_effect = el.m_effect;
            m_trim = el.m_trim;

            m_layout = el.m_layout;
            // Panel Copy clones the source template, so the two elements do not share template
            // objects.
            m_leftLeft.Copy( el.m_leftLeft);
            m_left.Copy(el.m_left);
            m_center.Copy(el.m_center);
            m_right.Copy(el.m_right);
            m_rightRight.Copy(el.m_rightRight);
        }

        List<MultipleBgItem> m_items = new List<MultipleBgItem>();

        public List<MultipleBgItem> Items
        {
            get { return m_items; }
        }

        public enum BgType { Color, Picture, Frame, Multiple };

        public enum MultipleBgItemType { LeftLeft, Left, Center, Right, RightRight }

        /// <summary>
        /// None is declared equal to Center, so the two cannot be told apart, in a comparison or
        /// anywhere else.
        /// </summary>
        public enum MultipleBgLayout { Center, LeftRight, LeftCenterRight, LeftLeftCenterRightRight, None = Center }


        /// <summary>
        /// One panel of a multiple background: a back colour, a template, a relative width and the
        /// slot it occupies.
        /// </summary>
        public class MultipleBgItem
        {
            private Color m_backColor;
            private TmplFileElement m_template;
            private double m_relativeWidth;
            private MultipleBgItemType m_itemType;
            public MultipleBgItem()
            {
                m_backColor = Color.White;
                // A new panel always starts with a PicInstance template, not null.
                m_template = new PicInstance();
            }         
            public Color BackColor
            {
                get { return m_backColor; }
                set
                {
                    // Color.Empty and Color.Transparent are ignored and the previous colour stays.
                    // For example, assigning Transparent to a new panel leaves it White. Copy
                    // writes the field directly and skips this filter.
                    if (value != Color.Empty && value != Color.Transparent)
                    {
                        m_backColor = value;
                    }
                }
            }
            public TmplFileElement Template { get { return m_template; } set { m_template = value; } }
            public double RelativeWidth { get { return m_relativeWidth; } set { m_relativeWidth = value; } }
            public MultipleBgItemType ItemType { get { return m_itemType; } set { m_itemType = value; } }
            public void Copy(MultipleBgItem multipleBgItem)
            {
                m_relativeWidth = multipleBgItem.m_relativeWidth;
                m_backColor = multipleBgItem.m_backColor;
                m_itemType = multipleBgItem.ItemType;
                // Cloning keeps edits to one panel's template from showing in the other; a null
                // template stays null.
                m_template = multipleBgItem.m_template == null ? null : multipleBgItem.m_template.Clone();
            }

            /// <summary>
            /// Checks run in this order: colour by RGB, relative width within 0.001, slot type,
            /// then template. For example, widths 0.5 and 0.5009 match but 0.5 and 0.502 do not. A
            /// non-panel argument gives false.
            /// </summary>
            public bool CompareTo(object obj)
            {
                bool ret = false;

                if ((ret = obj is MultipleBgItem) == true)
                {
                    MultipleBgItem that = (MultipleBgItem)obj;
                    if ((ret = BgFileElement.IsSameColor(m_backColor, that.m_backColor)) == true)
                    {
                        if ((ret = (Math.Abs(m_relativeWidth - that.m_relativeWidth) <= 0.001)) == true)
                        {
                            if ((ret = m_itemType == that.m_itemType) == true)
                            {
                                // Two null templates match, one null template does not, and two
                                // non-null templates use the template's own CompareTo.
                                ret = (m_template == null && that.m_template == null);
                                if (!ret)
                                {
                                    ret = (m_template != null && that.m_template != null) ? m_template.CompareTo(that.m_template) : false;
                                }
                            }
                        }
                    }
                }
                return ret;
            }
        }

		public BgFileElement() : base()
		{
            m_trim = AutoTrimTypes.Stretch;

        }
        
        public PrintWarningTypes WarnForPrint
        {
            set
            {
                m_warnForPrint = value;
            }
            get
            {
                return m_warnForPrint;
            }
        }

        public Color BgColor
        {
            set
            {
                m_bgColor = value;
            }
            get
            {
                return m_bgColor;
            }
        }
        
        public string BgPicture
        {
            set
            {
                m_bgPicture = value;
            }
            get
            {
                return m_bgPicture;
            }
        }

        public BgType Type
        {
            set
            {
                m_type = value;
            }
            get
            {
                return m_type;
            }
        }
        
        public Image Image
        {
            set
            {
                m_image = value;
            }
            get
            {
                return m_image;
            }
        }
        
        public string FrameFilename
        {
            set
            {
                m_frameFilename = value;
            }
            get
            {
                return m_frameFilename;
            }
        }
        public string MaskFilename
        {
            set
            {
                m_maskFilename = value;
            }
            get
            {
                return m_maskFilename;
            }
        }

        public string SampleFilename
        {
            set
            {
                m_sampleFilename = value;
            }
            get
            {
                return m_sampleFilename;
            }
        }

        public long FrameToImage
        {
            set
            {
                m_frameToImage = value;
            }
            get
            {
                return m_frameToImage;
            }
        }

        public long ImageToFrame
        {
            set
            {
                m_imageToFrame = value;
            }
            get
            {
                return m_imageToFrame;
            }
        }

        public bool SupportEditor
        {
            set
            {
                m_supportEditor = value;
            }
            get
            {
                return m_supportEditor;
            }
        }


        /// <summary>
        /// Equals is the inherited reference check, so the same instance is equal at once and null
        /// gives false. Otherwise the types must match, and only the fields of that kind are
        /// compared.
        /// </summary>
        public bool CompareTo(object obj)
        {
            bool ret = false;

            if ((ret = this.Equals(obj)) == false)
            {      
                if (obj is BgFileElement)
                {
                    BgFileElement that = (BgFileElement)obj;
                    if ((ret = (m_type == that.m_type)) == true)
                    {
                        switch (m_type)
                        {
                            case BgType.Color:
                                // A colour background compares only the background colour, by RGB.
                                ret = IsSameColor(m_bgColor ,that.m_bgColor);
                                break;
                            case BgType.Picture:
                                // Effect and picture names are compared case-insensitively with
                                // the invariant culture, and the opacities must be equal. The back
                                // colour counts only below full opacity: at 100/100, red and blue
                                // back colours still match, but at 50/50 they must share RGB.
                                if ((ret = (string.Compare(m_effect, that.m_effect, true, CultureInfo.InvariantCulture) == 0)) == true)
                                    if ((ret = (string.Compare(m_bgPicture, that.m_bgPicture, true, CultureInfo.InvariantCulture) == 0)) == true)
                                        if ((ret = (m_opacity == that.m_opacity)) == true)
                                            ret = (m_opacity == 100 || IsSameColor(m_backColor, that.m_backColor));
                                break;
                            case BgType.Frame:
                                // The frame name is case-insensitive, and SupportEditor must
                                // match. The mask name is compared only when the editor is not
                                // supported, and both offsets must then be equal.
                                if ((ret = (string.Compare(m_frameFilename, that.m_frameFilename, true, CultureInfo.InvariantCulture) == 0)) == true)
                                {
                                    if ((ret = (m_supportEditor == that.m_supportEditor)) == true)
                                    {
                                        if (!m_supportEditor) ret = (string.Compare(m_maskFilename, that.m_maskFilename, true, CultureInfo.InvariantCulture) == 0);
                                    }
                                }
                                if (ret)
                                {
                                    ret = (m_frameToImage == that.m_frameToImage && m_imageToFrame == that.m_imageToFrame);
                                }
                                break;
                            case BgType.Multiple:
                                if ((ret = (m_layout == that.m_layout)) == true)
                                {
                                    // The layouts are already equal at this point. These calls
                                    // also re-stamp ItemType on both sides, so the slot check in
                                    // the panel comparison sees matching slot types.
                                    MultipleBgItem[] bgItems = GetBgItems();
                                    MultipleBgItem[] thatBgItems = that.GetBgItems();
                                    if ((ret = (bgItems.Length == thatBgItems.Length)) == true)
                                    {
                                        for (int i = 0; i < bgItems.Length; i++)
                                        {
                                            // Stops at the first mismatching slot with ret false.
                                            if ((ret = (bgItems[i].CompareTo(thatBgItems[i]))) == false) break;
                                        }
                                    }
                                }

                                break;
                        }
                    }
                }
			}
            return ret;
        }
	}
}
