/*
 * Defines small shared enums for alignment, yes-or-no prompts that can apply to all remaining
 * items, left or right direction, and multi-part background layout.
 */
using System.Windows.Forms;
using System.Net.Sockets;

namespace TelbeLia.Utilities
{
	public enum Allignment
	{
		Horizontal,
		Vertical,
		Single
	}

	public enum AskResult
	{
		Yes,
		YesForAll,
		No,
		NoForAll
	}

    public enum Direction
    {
        Left,
        Right
    };

    /// <summary>
    /// Values 0 to 3 run from a single whole background to the layout with the most sections.
    /// </summary>
    public enum MultiPratBgLayout
    {
        Whole = 0,
        FoldingCoverFolding = 1,
        CoverSpineCover = 2,
        FoldingCoverSpineCoverFolding = 3
    }
}
