/*
 * Base class for every element placed on a template. It keeps each element's position and size
 * twice, as doubles and as integers, along with order, rotation, edit and auto-placement settings,
 * and stores the element type on an XCodeElementInfo object. Subclasses follow one pattern: their
 * constructors set Type after this constructor has created the base element info, and Copy calls
 * base.Copy before taking its own fields. Clone makes a new instance of the subclass and fills it
 * by Copy, and CompareTo runs the base check first. CreateElement maps an ElTypes value to the
 * matching subclass.
 */
using System;
using System.Xml.Serialization;
using TelbeLia.Objects;
using static ObdeVan.XCode;

namespace TelbeLia.Files
{
    public class TmplFileElement : FileElement
    {
        /// <summary>
        /// Lists every element kind. CreateElement builds a subclass for most of them and returns
        /// null for None, HtmlItem and BarcodeItem.
        /// </summary>
        public enum ElTypes
        {
            None,
            Pic,
            Txt,
            Bmp,
            Template,
            Block,
            Enlarge,
            Grid,
            Stamp,
            CompositeItem,
            RTFItem,
            HtmlItem,
            BarcodeItem
        }


        /// <summary>
        /// Double-valued geometry, taken from the base element info; it is the only geometry
        /// CompareTo looks at.
        /// </summary>
        protected long m_number = 0;
        protected double m_widthReal;
        protected double m_heightReal;
        protected double m_topReal;
        protected double m_leftReal;
        // the element's place on the screen, in pixels; starts at the page's own values
        protected int m_width;
        protected int m_height;
        protected int m_top;
        protected int m_left;
        protected int m_rotate = 0;
        protected LocationTypes m_autoX;
        protected LocationTypes m_autoY;
        protected ImageSizeTypes m_autoW;
        protected ImageSizeTypes m_autoH;

        protected EditTypes m_editType = EditTypes.Write;
        protected string m_mask = string.Empty;
        /// <summary>
        /// Starts at -1, the same value Init sets.
        /// </summary>
        protected int m_order = -1;
        protected bool m_selected = false;

        /// <summary>
        /// Holds the element type that the Type property reads and writes, so replacing this object
        /// changes what Type reports.
        /// </summary>
        protected XCodeElementInfo m_baseElement = new XCodeElementInfo();


        public XCodeElementInfo BaseElement
        {
            get { return m_baseElement; }
        }

        #region Constructor

        public TmplFileElement() {
            Init(new XCodeElementInfo());
        }

        public TmplFileElement(XCodeElementInfo baseElement) {
            Init(baseElement);
        }

        /// <summary>
        /// A null argument is replaced by a fresh XCodeElementInfo. The integer fields take the
        /// truncated doubles, e.g. PosX 12.7 gives Left 12 and LeftReal 12.7. Rotation, selection
        /// and the Auto settings keep their field defaults.
        /// </summary>
        private void Init(XCodeElementInfo baseElement) 
        {
            if (baseElement == null)
                baseElement = new XCodeElementInfo();
            m_baseElement = baseElement;

            this.m_topReal = m_baseElement.PosY;
            this.m_leftReal = m_baseElement.PosX;
            this.m_widthReal = m_baseElement.Width;
            this.m_heightReal = m_baseElement.Height;
            this.m_top = (int)m_baseElement.PosY;
            this.m_left = (int)m_baseElement.PosX;
            this.m_width = (int)m_baseElement.Width;
            this.m_height = (int)m_baseElement.Height;

            this.m_editType = EditTypes.Write;
            this.m_mask = string.Empty;
            this.m_number = 0;
            this.m_order = -1;
        }
        #endregion

        #region "public functions"

        /// <summary>
        /// Replaces this element's base element info with a clone of the source's, so Type is then
        /// read from that clone, not from what this object's constructor set. Double geometry is
        /// assigned to the fields directly and the rest through setters. Selected is not copied.
        /// </summary>
        public virtual void Copy(TmplFileElement el) {
            m_baseElement = (XCodeElementInfo)el.BaseElement.Clone();

            // basic info
            this.Number = el.Number;
            m_widthReal = el.WidthReal;
            m_heightReal = el.HeightReal;
            this.Width = el.Width;
            this.Height = el.Height;
            m_leftReal = el.LeftReal;
            m_topReal = el.TopReal;
            this.Left = el.Left;
            this.Top = el.Top;
            this.Mask = el.Mask;
            this.Opacity = el.Opacity;
            this.Rotate = el.Rotate;
            this.Effect = el.Effect;
            this.Order = el.Order;
            this.EditType = el.EditType;
            this.AutoX = el.AutoX;
            this.AutoY = el.AutoY;
            this.AutoW = el.AutoW;
            this.AutoH = el.AutoH;
        }

        /// <summary>
        /// Builds a plain TmplFileElement; subclasses override this so the copy keeps their own
        /// class and fields.
        /// </summary>
        public virtual TmplFileElement Clone() {
            TmplFileElement el = new TmplFileElement(new XCodeElementInfo());
            el.Copy(this);
            return el;
        }

        #endregion

        #region "public properties"

        public string Mask {
            get { return this.m_mask; }
            set {
                this.m_mask = value;
            }
        }

        public long Number {
            get { return this.m_number; }
            set {
                this.m_number = value;
            }
        }

        public int Width {
            get { return this.m_width; }
            set { this.m_width = value; }
        }

        public int Height {
            get { return this.m_height; }
            set { this.m_height = value; }
        }

        public int Top {
            get { return this.m_top; }
            set { this.m_top = value; }
        }

        public int Left {
            get { return this.m_left; }
            set { this.m_left = value; }
        }

        public double WidthReal {
            get { return this.m_widthReal; }
            set { this.m_widthReal = value; }
        }

        public double HeightReal {
            get { return this.m_heightReal; }
            set { this.m_heightReal = value; }
        }

        public double TopReal {
            get { return this.m_topReal; }
            set { this.m_topReal = value; }
        }

        public double LeftReal {
            get { return this.m_leftReal; }
            set { this.m_leftReal = value; }
        }

        public bool Selected {
            get { return this.m_selected; }
            set { this.m_selected = value; }
        }

        public LocationTypes AutoX {
            get { return m_autoX; }
            set { m_autoX = value; }
        }

        public LocationTypes AutoY {
            get { return m_autoY; }
            set { m_autoY = value; }
        }

        public ImageSizeTypes AutoW {
            get { return m_autoW; }
            set { m_autoW = value; }
        }

        public ImageSizeTypes AutoH {
            get { return m_autoH; }
            set { m_autoH = value; }
        }

        /// <summary>
        /// Kept on m_baseElement rather than in a field of this class.
        /// </summary>
        public ElTypes Type {
            get { return this.m_baseElement.ElementType; }
            set { this.m_baseElement.ElementType = value; }
        }

        public EditTypes EditType {
            get { return this.m_editType; }
            set {
                this.m_editType = value;
            }
        }

        public int Rotate {
            get { return this.m_rotate; }
            set {
                // The C# remainder keeps the sign: 370 becomes 10, 720 becomes 0, -30 stays -30
                // and -400 becomes -40.
                this.m_rotate = value % 360;
            }
        }

        public int Order {
            get { return this.m_order; }
            set {
                this.m_order = value;
            }
        }

        /// <summary>
        /// Only four types have a short name, and Bmp maps to "Bg"; every other type gives an empty
        /// string.
        /// </summary>
        public string TypeStr {
            get
            {
                if (this.Type == ElTypes.Pic)
                    return "Pic";
                else if (this.Type == ElTypes.Txt)
                    return "Txt";
                else if (this.Type == ElTypes.Bmp)
                    return "Bg";
                else if (this.Type == ElTypes.Template)
                    return "Template";
                else
                    return "";
            }
        }


        /// <summary>
        /// Subclasses return display text; the base returns an empty string.
        /// </summary>
        public virtual string GetDescription() {
            return "";
        }


        /// <summary>
        /// Returns true at once when object.Equals matches; a null obj or one that is not a
        /// TmplFileElement gives false. Otherwise it needs equal Type, order, rotation, opacity,
        /// edit type, mask file name and effect, then real geometry within 0.001. The pixel fields,
        /// Number, Selected and the Auto settings take no part.
        /// </summary>
        public virtual bool CompareTo(object obj) {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false) {
                if (obj is TmplFileElement) {
                    TmplFileElement that = (TmplFileElement)obj;
                    ret = (this.Type == that.Type);
                    if (ret) {
                        // Mask is compared by file name only, ignoring case: "masks/Heart.png"
                        // equals "other/heart.PNG".
                        ret = (this.m_order == that.m_order) &&
                              (this.m_rotate == that.m_rotate) &&
                              (this.m_opacity == that.m_opacity) &&
                              (this.m_editType == that.m_editType) &&
                              (string.Compare(System.IO.Path.GetFileName(m_mask), System.IO.Path.GetFileName(that.m_mask), true, System.Globalization.CultureInfo.InvariantCulture) == 0) &&
                              (string.Compare(this.m_effect, that.m_effect, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
                        if (ret) {
                            // Each value has a tolerance of 0.001: widths 10.0004 and 10.0 match,
                            // while 10.002 and 10.0 do not.
                            ret = (Math.Abs(this.m_widthReal - that.m_widthReal) <= 0.001) &&
                                  (Math.Abs(this.m_heightReal - that.m_heightReal) <= 0.001) &&
                                  (Math.Abs(this.m_topReal - that.m_topReal) <= 0.001) &&
                                  (Math.Abs(this.m_leftReal - that.m_leftReal) <= 0.001);
                        }
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// Returns a new element of the subclass for el_type with its default settings. None,
        /// HtmlItem and BarcodeItem fall to the default branch and give null, so callers must check
        /// the result.
        /// </summary>
        public static TmplFileElement CreateElement(ElTypes el_type) {
            TmplFileElement el = null;
            switch (el_type) {
                case ElTypes.Pic:
                    el = new PicInstance();
                    break;
                case ElTypes.Txt:
                    el = new TxtInstance();
                    break;
                case ElTypes.Bmp:
                    el = new BmpInstance();
                    break;
                case ElTypes.Template:
                    el = new TemplateInstance();
                    break;
                case ElTypes.Block:
                    el = new BlockInstance();
                    break;
                case ElTypes.Enlarge:
                    el = new LargeInstance();
                    break;
                case ElTypes.Grid:
                    el = new GridInstance();
                    break;
                case ElTypes.Stamp:
                    el = new StampInstance();
                    break;
                case ElTypes.CompositeItem:
                    el = new CompositeInstance();
                    break;
                case ElTypes.RTFItem:
                    el = new RTFTextInstance();
                    break;
                default:
                    el = null;
                    break;
            }
            return el;
        }


        #endregion
    }
}
