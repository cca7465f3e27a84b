using System;
using System.Drawing;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// One item of a class composite: a picture area with a text area below it.
	/// All items of a composite share one size, kept in the static members, in inches (Real)
	/// and in pixels of the editor's preview; an item's height is the picture height plus
	/// the text offset plus the text area height.
	/// </summary>
	public class CompositeInstance : TmplFileElement
	{
		public static int PictureWidth = 0;
		public static int PictureHeight = 0;
		public static int TextYOffset = 0;
		public static int TextAreaHeight = 0;

		public static double PictureWidthReal = 0;
		public static double PictureHeightReal = 0;
		public static double TextYOffsetReal = 0;
		public static double TextAreaHeightReal = 0;

		protected int m_index = 0;

        public CompositeInstance()
            : base() {
            this.Type = ElTypes.CompositeItem;
        }

		/// <summary>
		/// The item's number among the composite items of the page, from 1.
		/// </summary>
		public int Index
		{
			get { return m_index; }
			set { m_index = value; }
		}

		/// <summary>
		/// The text shown in the picture area of the item: its number.
		/// </summary>
		public string GetImageAreaText()
		{
			return m_index.ToString();
		}

		/// <summary>
		/// The picture area of an item occupying rect: the item less the text offset and the
		/// text area at its bottom.
		/// </summary>
		public static RectangleF GetCompositeItemImageRealArea(RectangleF rect)
		{
			float height = rect.Height - (float)(TextAreaHeightReal + TextYOffsetReal);
			return new RectangleF(rect.Left, rect.Top, rect.Width, Math.Max(height, 0));
		}

        public override void Copy(TmplFileElement el) {
            base.Copy(el);
            if (el is CompositeInstance)
                m_index = ((CompositeInstance)el).m_index;
        }

        public override TmplFileElement Clone() {
            CompositeInstance el = new CompositeInstance();
            el.Copy(this);
            return el;
        }
	}
}
