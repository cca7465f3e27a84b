/*
 * A bitmap element tagged as Stamp that starts with transparency switched on. It inherits all
 * bitmap copying and comparison, and its Clone keeps the StampInstance class.
 */
using System;
using TelbeLia.Utilities;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// Summary description for StampInstance.
	/// </summary>
	public class StampInstance : BmpInstance
	{
        public StampInstance()
            : base()
        {
            this.Type = ElTypes.Stamp;
            this.m_transparent = true;
        }

        public override TmplFileElement Clone()
        {
            StampInstance el = new StampInstance();
            el.Copy(this);
            return el;
        }
	}
}
