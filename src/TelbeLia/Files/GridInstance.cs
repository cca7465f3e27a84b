/*
 * Grid element with no extra state. The constructor tags the shared base element info as Grid, and
 * Clone builds a fresh GridInstance before copying the shared fields into it.
 */
using System;
using System.Xml.Serialization;

using System.Drawing.Imaging;

using TelbeLia.Utilities;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// Summary description for GridInstance.
	/// </summary>
	public class GridInstance : TmplFileElement
    {
        public GridInstance()
            : base() {
            this.Type = ElTypes.Grid;
        }

        public override TmplFileElement Clone()
        {
            GridInstance el = new GridInstance();
            el.Copy(this);
            return el;
        }
	}
}
