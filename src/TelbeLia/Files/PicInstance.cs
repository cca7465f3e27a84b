/*
 * Models a picture element on top of the shared element fields. It holds a source file name, a
 * frame name, and border width, color and trim settings that count when that name is the border
 * frame. It also holds a frame method, a transparent color, a print-warning setting and an ordered
 * action list. Copy goes through the public setters after the base copy, so the FrameBorderColor
 * rule is applied again on every copy. CompareTo chains onto the base comparison and then checks
 * frame settings according to which frame is named.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// Summary description for PicInstance.
	/// </summary>
	public class PicInstance : TmplFileElement
	{
		/// <summary>
		/// Format used by GetDescription; two decimals, so 12.5 prints as "12.50".
		/// </summary>
		protected string m_doubleFormat = "0.00";
		protected string m_fileName = string.Empty;
		protected string m_frameName = string.Empty;
		protected double m_frameBorder = 0;
		protected Color m_frameBorderColor = Color.White;
		protected StringCollection m_actions = new StringCollection();
		protected Color m_transparentColor = Color.Empty;
		protected FrameMethod m_frameMethod = FrameMethod.Default;
		protected AutoTrimTypes m_frameBorderAutoTrim = AutoTrimTypes.Cut;

        protected PrintWarningTypes m_warnForPrint = PrintWarningTypes.None;


        #region "public properties"

        public PrintWarningTypes WarnForPrint
        {
            get { return this.m_warnForPrint; }
            set
            {
                this.m_warnForPrint = value;
            }
        }


        #region old code
        public string FileName {
            get { return this.m_fileName; }
            set {
                this.m_fileName = value;
            }
        }

        public string FrameName {
            get { return this.m_frameName; }
            set {
                this.m_frameName = value;
            }
        }

        public double FrameBorder{
            get {return this.m_frameBorder;}
            set{
                this.m_frameBorder = value;
            }
        }
        public Color FrameBorderColor{
            get {return this.m_frameBorderColor;}
            set{
                // Color.Empty and Color.Transparent are both stored as Color.Empty, so later
                // comparisons see one "no border color" value. Color equality also checks whether
                // a color is a named one, so an ARGB value built from numbers that equals
                // Transparent's is kept as given.
                if (value != Color.Empty && value != Color.Transparent)
                    this.m_frameBorderColor = value;
                else
                    this.m_frameBorderColor = Color.Empty;
            }
        }

        /// <summary>
        /// Only a getter, so callers add or remove actions on this collection directly.
        /// </summary>
        public StringCollection Actions{
            get{return this.m_actions;}
        }

        public Color TransparentColor{
            get{return this.m_transparentColor;}
            set{
                this.m_transparentColor = value;
            }
        }

        public FrameMethod FrameMethod {
            get { return this.m_frameMethod; }
            set { m_frameMethod = value; }
        }

        public AutoTrimTypes FrameBorderAutoTrim {
            get { return this.m_frameBorderAutoTrim; }
            set {
                this.m_frameBorderAutoTrim = value;
            }
        }

        #endregion
        #endregion

        public PicInstance():base(){
            this.Type = ElTypes.Pic;
            this.m_backColor = Color.Empty;
        }

        /// <summary>
        /// Height comes first: height 10 and width 15.5 give "10.00x15.50". ToString uses the
        /// current culture, so the decimal mark may be a comma.
        /// </summary>
        public override string GetDescription() {
            string str = "";
            str += this.HeightReal.ToString(m_doubleFormat);
            str += "x" + this.WidthReal.ToString(m_doubleFormat);
            return str;
        }

        /// <summary>
        /// Uses the property setters, so FrameBorderColor's normalizing runs again; a source that
        /// is not a PicInstance changes only the shared fields.
        /// </summary>
        public override void Copy(TmplFileElement el) {
            base.Copy(el);
            if (el is PicInstance) {
                PicInstance pic = (PicInstance)el;
                this.FileName = pic.FileName;
                this.FrameName = pic.FrameName;
                this.FrameBorder = pic.FrameBorder;
                this.FrameBorderColor = pic.FrameBorderColor;
                this.FrameBorderAutoTrim = pic.FrameBorderAutoTrim;
                this.FrameMethod = pic.FrameMethod;
                this.TransparentColor = pic.TransparentColor;
                this.BackColor = pic.BackColor;
                this.Trim = pic.Trim;
                this.WarnForPrint = pic.WarnForPrint;

                // Clear, then copy through an array, so this element ends with its own collection
                // holding exactly the source's actions.
                this.Actions.Clear();
                if (pic.Actions.Count > 0) {
                    string[] actions = new string[pic.Actions.Count];
                    pic.Actions.CopyTo(actions, 0);
                    this.Actions.AddRange(actions);
                }
            }
        }

        public override TmplFileElement Clone() {
            PicInstance el = new PicInstance();
            el.Copy(this);
            return el;
        }


        /// <summary>
        /// Returns true for the same instance. Otherwise it requires the base checks and a
        /// PicInstance, then compares effect, whole file name and frame name ignoring case, and
        /// stops at the first mismatch. WarnForPrint takes no part.
        /// </summary>
        public override bool CompareTo(object obj) {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false) {

                ret = base.CompareTo(obj);
                if (ret) {
                    ret = (obj is PicInstance);
                    if (ret) {
                        PicInstance that = (PicInstance)obj;
                        ret = string.Compare(this.m_effect, that.m_effect, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                        if (ret) ret = string.Compare(this.m_fileName, that.m_fileName, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                            if (ret) ret = string.Compare(this.m_frameName, that.m_frameName, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                            if (ret) {
                                // Frame details count only when a frame name is set. The border
                                // frame compares width within 0.001 (2.0005 and 2.0 match), border
                                // color and trim mode; any other frame compares frame method and
                                // transparent color.
                                if (m_frameName != string.Empty) {
                                    if (string.Compare(this.m_frameName, FrameData.BORDER_FRAME_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                                        ret = (Math.Abs(this.m_frameBorder - that.m_frameBorder) <= 0.001) &&
                                            (TmplFileElement.IsSameColor(this.m_frameBorderColor, that.m_frameBorderColor)) &&
                                            (this.m_frameBorderAutoTrim == that.m_frameBorderAutoTrim);
                                    }
                                    else {
                                        ret = (this.m_frameMethod == that.m_frameMethod) &&
                                             (TmplFileElement.IsSameColor(this.m_transparentColor, that.m_transparentColor));
                                    }
                                }

                                if (ret) {
                                    // The transparent color is checked here for every picture,
                                    // framed or not.
                                    ret = TmplFileElement.IsSameColor(this.m_transparentColor, that.m_transparentColor);
                                    if (ret) {
                                        // The base comparison already made opacities equal, so at
                                        // 100 on this side back colors are skipped for both.
                                        ret = (this.m_opacity == 100) || TmplFileElement.IsSameColor(this.m_backColor, that.m_backColor);
                                        if (ret) {
                                            ret = (this.m_actions.Count == that.m_actions.Count);
                                            if (ret) {
                                                // Actions must match in the same order, ignoring
                                                // case.
                                                for (int i = 0; i < this.m_actions.Count; i++) {
                                                    ret = string.Compare(this.m_actions[i], that.m_actions[i], true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                                                    if (!ret)
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            return ret;
        }
	}
}
