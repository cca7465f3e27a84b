/*
 * Describes a bitmap element on top of the shared element fields: an image file path, a loaded
 * Image, an optional transparent color and an ordered list of action strings. Clone creates a new
 * instance and fills it through Copy. Copy first lets the base take the shared geometry, then
 * duplicates the bitmap fields so the copy owns its own image and action list. CompareTo builds on
 * the base comparison and stops at the first bitmap setting that differs.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using TelbeLia.Utilities;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
    /// <summary>
    /// Summary description for BmpInstance.
    /// </summary>
    public class BmpInstance : TmplFileElement
    {
        #region "Variables"

        protected string m_path = string.Empty;
        protected Image m_image = null;

        protected bool m_transparent = false;
        protected Color m_transparentColor = Color.White;

        /// <summary>
        /// Exposed only through a getter, so callers change its contents in place; CompareTo checks
        /// the entries in order.
        /// </summary>
        protected StringCollection m_actions = new StringCollection();

        public enum SizeTypes
        {
            Free,
            StretchW,
            StretchH,
            StretchBoth
        }

        #endregion


        #region "public properties"

        public StringCollection Actions {
            get { return this.m_actions; }
        }

        public bool Transparent {
            get { return this.m_transparent; }
            set {
                this.m_transparent = value;
            }
        }

        public Color TransparentColor {
            get { return this.m_transparentColor; }
            set {
                this.m_transparentColor = value;
            }
        }

        public string Path {
            get { return this.m_path; }
            set {
                this.m_path = value;
            }
        }

        public Image Image {
            get { return this.m_image; }
            set {
                this.m_image = value;
            }
        }

        #endregion
        #region "constructor"

        public BmpInstance()
            : base() {
            this.Type = ElTypes.Bmp;
            this.m_backColor = Color.Empty;
        }

        #endregion
        /// <summary>
        /// Returns only the file-name part of the path, e.g. "art/frames/gold.png" gives
        /// "gold.png"; an empty path gives an empty string.
        /// </summary>
        public override string GetDescription() {
            return System.IO.Path.GetFileName(this.m_path);
        }

        /// <summary>
        /// When the source is not a BmpInstance, only the shared fields are taken and this element
        /// keeps its own bitmap settings.
        /// </summary>
        public override void Copy(TmplFileElement el) {
            base.Copy(el);
            if (el is BmpInstance) {
                BmpInstance bmp = (BmpInstance)el;
                this.m_path = bmp.m_path;
                this.m_transparent = bmp.m_transparent;
                this.m_transparentColor = bmp.m_transparentColor;
                // The image is cloned, so disposing or editing one element's bitmap leaves the
                // other's untouched.
                this.m_image = bmp.m_image == null?null:(Image)bmp.m_image.Clone();
                this.m_backColor = bmp.m_backColor;
                // Clearing first means existing actions are replaced, not appended to; copying
                // through an array leaves the two elements with separate collections.
                this.Actions.Clear();
                if (bmp.Actions.Count > 0) {
                    string[] actions = new string[bmp.Actions.Count];
                    bmp.Actions.CopyTo(actions, 0);
                    this.Actions.AddRange(actions);
                }
            }
        }

        public override TmplFileElement Clone() {
            BmpInstance el = new BmpInstance();
            el.Copy(this);
            return el;
        }


        /// <summary>
        /// Returns true for the same instance. Otherwise it needs the base checks to pass and obj
        /// to be a BmpInstance, then compares bitmap settings until one differs; the loaded Image
        /// itself takes no part.
        /// </summary>
        public override bool CompareTo(object obj) {
            // same object
            bool ret = object.Equals(obj, this);
            if (ret == false) {
                ret = base.CompareTo(obj);
                if (ret) {
                    ret = (obj is BmpInstance);
                    if (ret) {
                        BmpInstance that = (BmpInstance)obj;
                        // Only file names count, ignoring case: "a/Logo.PNG" and "b/logo.png"
                        // match.
                        ret = string.Compare(System.IO.Path.GetFileName(this.m_path), System.IO.Path.GetFileName(that.m_path), true, System.Globalization.CultureInfo.InvariantCulture) == 0;
                        // The base check already required equal opacities, so when this side is at
                        // 100 both are, and back colors are skipped.
                        if (ret) ret = (this.m_opacity == 100) || TmplFileElement.IsSameColor(this.m_backColor, that.m_backColor);
                        if (ret) ret = (this.m_transparent == that.m_transparent);
                        if (ret) {
                            // Transparent colors matter only when transparency is on, which the
                            // previous step made equal for both sides.
                            ret = this.m_transparent?TmplFileElement.IsSameColor(this.m_transparentColor, that.m_transparentColor):true;
                            if (ret) {
                                ret = (this.m_actions.Count == that.m_actions.Count);
                                if (ret) {
                                    // Actions must match position by position, ignoring case:
                                    // ["Zoom","Move"] equals ["zoom","MOVE"] but not
                                    // ["Move","Zoom"].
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
            return ret;
        }
    }
}
