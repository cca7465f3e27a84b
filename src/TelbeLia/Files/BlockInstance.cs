/*
 * Marks an element as a Block and adds no state of its own. Clone creates a new BlockInstance and
 * fills it through the inherited Copy.
 */
using System;
using TelbeLia.Objects;


namespace TelbeLia.Files
{
	/// <summary>
	/// Summary description for BlockInstance.
	/// </summary>
	public class BlockInstance:TmplFileElement
	{
        public BlockInstance()
            : base() {
            this.Type = BlockInstanceType();
        }

        private static ElTypes BlockInstanceType() {
            return ElTypes.Block;
        }

        public override TmplFileElement Clone() {
            BlockInstance el = new BlockInstance();
            el.Copy(this);
            return el;
        }
	}
}
