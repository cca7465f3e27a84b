/*
 * The rich edit control's paragraph format block, as EM_GETPARAFORMAT and EM_SETPARAFORMAT pass it:
 * RichTextBoxEx reads and sets numbering, line spacing and reading direction of the selected
 * paragraphs through it. cbSize is filled in by the constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace TelbeLia.Controls
{
    [StructLayout(LayoutKind.Sequential)]
    public class PARAFORMAT2
    {
        public int cbSize;
        public UInt32 dwMask;
        public Int16 wNumbering;
        public Int16 wReserved;
        public int dxStartIndent;
        public int dxRightIndent;
        public int dxOffset;
        public Int16 wAlignment;
        public Int16 cTabCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] rgxTabs = new int[32];
        public int dySpaceBefore;
        public int dySpaceAfter;
        public int dyLineSpacing;
        public Int16 sStyle;
        public byte bLineSpacingRule;
        public byte bOutlineLevel;
        public Int16 wShadingWeight;
        public Int16 wShadingStyle;
        public Int16 wNumberingStart;
        public Int16 wNumberingStyle;
        public Int16 wNumberingTab;
        public Int16 wBorderSpace;
        public Int16 wBorderWidth;
        public Int16 wBorders;

        public PARAFORMAT2()
        {
            cbSize = Marshal.SizeOf(typeof(PARAFORMAT2));
        }
    }
}
