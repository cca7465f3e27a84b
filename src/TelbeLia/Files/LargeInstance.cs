using System;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// The enlarge element of a template: the area a picture of the page is enlarged into.
	/// </summary>
	public class LargeInstance : TmplFileElement
	{
        public LargeInstance()
            : base() {
            this.Type = ElTypes.Enlarge;
        }

        public override TmplFileElement Clone() {
            LargeInstance el = new LargeInstance();
            el.Copy(this);
            return el;
        }
	}
}
