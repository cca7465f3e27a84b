/*
 * Defines the names, codes, interop structs and property flags used to describe a barcode, and
 * converts between a symbology's display name and its ENUMBARSYMBOL code. Str2Code and Code2Str
 * are the two directions of that mapping, and both read the shared static name fields. Each has
 * its own fallback when nothing matches: Str2Code gives BAREAN128 and Code2Str gives "Code 128".
 * An unknown name such as "Code39" (no space) therefore becomes BAREAN128, which Code2Str turns
 * into "EAN128" rather than the original text.
 */
using System;
using System.Runtime.InteropServices;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Barcode symbology names, types and barcode handle functions.
	/// </summary>
	public class Barcode
	{				
		/************* BAR CODE TYPE NAMES ***********************/		
		public static string	BAR11				= "Code 11";
		/// <summary>
		/// Every display name is a public, writable static field. Str2Code compares against the
		/// current values and Code2Str returns them, so changing one at runtime changes both
		/// directions of the mapping.
		/// </summary>
		public static string	CODABAR			= "Codabar";
		public static string	BARMSI				= "MSI or Presley";
		public static string	BAR39				= "Code 39";
		public static string	EXTBAR39			= "Extended code 39";
		public static string	BAR93				= "Code 93";
		public static string	BAR128				= "Code 128";
		public static string	BAREAN128			= "EAN128";
		public static string	BARUPCA			= "UPCA";
		public static string	BARUPCE			= "UPCE";
		public static string	BAREAN13			= "EAN13";
		public static string	BAREAN8			= "EAN8";
		public static string	BARJAN13			= "JAN13";
		public static string	BARJAN8			= "JAN8";
		public static string	BARHIBCLIC39		= "HIBC (with code 39)";
		public static string	BARHIBCLIC128		= "HIBC (with code 128)";
		public static string	BARHIBCEAN128		= "HIBC (with EAN 128)";
		public static string	BARHIBCIN25			= "HIBC (with interleaved 2 of 5)";
		public static string	BAR25				= "Interleaved 2 of 5";
		public static string	BARPOSTNET			= "Postnet";
		
		/// <summary>
		/// The values run without gaps from 0 to 0x13 (19), one for each of the twenty names above
		/// and in the same order. Code2Str depends on this one-to-one pairing, so a new symbology
		/// needs a name field, an enum value and a branch in both converters.
		/// </summary>
		public enum ENUMBARSYMBOL
		{
			BAR11 = 0,
			CODABAR = 1,
			BARMSI = 2,
			BAR39 = 3,
			EXTBAR39 = 4,
			BAR93 = 5,
			BAR128 = 6,
			BAREAN128 = 7,
			BARUPCA = 8,
			BARUPCE = 9,
			BAREAN13 = 0xA,
			BAREAN8 = 0xB,
			BARJAN13 = 0xC,
			BARJAN8 = 0xD,
			BARHIBCLIC39 = 0xE,
			BARHIBCLIC128 = 0xF,
			BARHIBCEAN128 = 0x10,
			BARHIBCIN25 = 0x11,
			BAR25 = 0x12,
			BARPOSTNET = 0x13
		}

		/// <summary>
		/// Each value equals its rotation in degrees, so casting to int gives the angle directly,
		/// for example DEGREE270 gives 270.
		/// </summary>
		public enum ENUMBARORIENTATION
		{
			DEGREE0 = 0,
			DEGREE90 = 90,
			DEGREE180 = 180,
			DEGREE270 = 270
		}

		public enum ENUMBARBORDERSTYLE
		{
			NOBORDER = 0,
			SBROKENLINES = 1,
			DBROKENLINES = 2,
			SSOLIDLINES = 3,
			DSOLIDLINES = 4
		}
		
		public enum ENUMBARCOMALIGNSTYLE
		{
			ALIGNCENTER = 0,
			ALIGNLEFT = 1,
			ALIGNRIGHT = 2
		}
		
		public enum ENUM128STARTTYPE
		{
			CODE128STARTA = 0,
			CODE128STARTB = 1,
			CODE128STARTC = 2,
			CODE128AUTOSELECT = 3
		}

		/// <summary>
		/// Sequential layout keeps the fields in declaration order, so the marshalled image is two
		/// consecutive 32-bit ints. Reordering the fields swaps cx and cy on the native side.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SIZE
		{
			public int cx;
			public int cy;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;
		}

		/// <summary>
		/// Wraps one 64-bit integer, so it marshals as an 8-byte value inside TEXTFONTDESC.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct CY
		{
			public long	int64;
		}

		/// <summary>
		/// Declaration order and field types fix the marshalled layout, so adding, removing or
		/// reordering fields shifts every later offset. LPStr strings marshal as pointers to ANSI,
		/// null-terminated copies. By default, bool fields in a marshalled struct take four bytes
		/// each. The three font descriptors are raw IntPtr values: the marshaller neither allocates
		/// nor frees the memory they point to.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BARCODEINFO
		{
			public ENUMBARSYMBOL		iSymbol;
			public float				fRatio;
			[MarshalAs(UnmanagedType.LPStr)]	
			public string 			szMessage;
			public Int16				shMessageLen;
			[MarshalAs(UnmanagedType.LPStr)]	
			public string 			szTopComment;
			[MarshalAs(UnmanagedType.LPStr)]	
			public string 			szBottomComment;
			[MarshalAs(UnmanagedType.LPStr)]	
			public string				szSupplement;
			public Int16				shNarrowWidth;
			public Int16				shHeight;
			public Int16				shQuietZone;
			public ENUMBARORIENTATION	iOrient;
			public ENUMBARBORDERSTYLE	iBorderStyle;
			public ENUMBARCOMALIGNSTYLE	iCommentAlignStyle;
			public bool					bTransparent;
			public bool					bHRDisplay;
			public bool					bBearerMode;
			public bool					bCheckDigit;
			public uint					clrBackground;
			public uint					clrBar;
			public IntPtr				pTopFontDesc;
			public IntPtr				pBottomFontDesc;
			public IntPtr				pMessageFontDesc;
			public ENUM128STARTTYPE		i128StartType;
		};


		/// <summary>
		/// Follows the same layout rules as BARCODEINFO. szFaceName is an ANSI string pointer, and
		/// each of the three bool flags marshals as a four-byte value.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct TEXTFONTDESC
		{
			[MarshalAs(UnmanagedType.LPStr)]	
			public string szFaceName;
			public CY cySize;
			public Int16 shWeight;
			public Int16 shCharSet;
			public bool bItalic;
			public bool bUnderLine;
			public bool bStrikeThrough;
		};

		/// <summary>
		/// Each PROP value is a bit mask meant to be combined with bitwise OR, for example
		/// PROPMESSAGE | PROPHEIGHT = 0x0101. PROPALL sets all 32 bits. These are writable static
		/// fields rather than constants.
		/// </summary>
		public static uint		PROPMESSAGE		= 0x0001;
		public static uint		PROPTOPCOMMENT		= 0x0002;
		public static uint		PROPORIENTATION		= 0x0004;
		public static uint		PROPCHECKDIGIT		= 0x0008;
		public static uint		PROPBORDER			= 0x0010;
		public static uint		PROPBOTTOMCOMMENT	= 0x0020;
		public static uint		PROPSYMBOLOGY		= 0x0040;
		public static uint		PROPSUPPLEMENT		= 0x0080;
		public static uint		PROPHEIGHT			= 0x0100;
		public static uint		PROPRATIO			= 0x0200;
		public static uint		PROPQUIETZONE		= 0x0400;
		public static uint		PROPHRDISPLAY		= 0x1000;
		public static uint		PROPTRANSPARENCY	= 0x2000;
		public static uint		PROPALIGNSTYLE		= 0x4000;
		public static uint		PROPNARROWWIDTH	= 0x8000;
		public static uint		PROPBEARERMODE		= 0x00010000;
		public static uint		PROP128STARTTYPE	= 0x00020000;
		public static uint		PROPTOPFONT		= 0x01000000;
		public static uint		PROPBOTTOMFONT		= 0x02000000;
		public static uint		PROPMESSAGEFONT	= 0x04000000;
		public static uint		PROPBACKCOLOR		= 0x08000000;
		public static uint		PROPBARCOLOR		= 0x10000000;
		public static uint		PROPALL			= 0xffffffff;
		
		public static IntPtr CreateBarCode(IntPtr pBarCodeInfo)
		{
			return IntPtr.Zero;
		}

		public static IntPtr CreateBarCode(ref BARCODEINFO BarCodeInfo)
		{
			return IntPtr.Zero;
		}

		public static IntPtr GetBarCodeMetaHandle(IntPtr barHandle, IntPtr psizeBoundary)
		{
			return IntPtr.Zero;
		}

		public static bool RenderBarCode(IntPtr barHandle, IntPtr hDC, IntPtr pTopLeft)
		{
			return false;
		}
		
		public static bool GetBarCodeInfo(IntPtr barHandle, long dwFlag, IntPtr pBarCodeInfo)
		{
			return false;
		}

		public static bool GetBarCodeInfo(IntPtr barHandle, long dwFlag, out BARCODEINFO BarCodeInfo)
		{
			// C# requires an out parameter to be assigned before the method returns, so a default
			// struct is handed back, with numeric fields at zero, strings null and pointers
			// IntPtr.Zero.
			BarCodeInfo = new BARCODEINFO();
			return false;
		}

		public static bool SetBarCodeInfo(IntPtr barHandle, long dwFlag, IntPtr pBarCodeInfo)
		{
			return false;
		}

		public static bool SetBarCodeInfo(IntPtr barHandle, long dwFlag, ref BARCODEINFO BarCodeInfo)
		{
			return false;
		}

		public static bool GetBarCodeSize(IntPtr barHandle, IntPtr pSize)
		{
			return false;
		}

		public static void DeleteBarCodeHandle(IntPtr barHandle)
		{
		}

		public static void DeleteBarCodeMemory(IntPtr pMemory)
		{
		}

		public static bool CopyBarCodeToClipboard(IntPtr barHandle)
		{
			
			return false;
		}

		public static bool SaveBarCodeAsMetafile(IntPtr barHandle, string szFileName)
		{
			return false;
		}

		public static void GetCheckDigits(IntPtr barHandle, string szDigits)
		{
		}

		public static bool IsMessageValid(IntPtr barHandle)
		{
			
			return false;
		}

		public static ENUMBARSYMBOL Str2Code(string code)
		{
			// This default is returned when no name matches. That includes a null input, because
			// String.Compare ranks null below any string instead of throwing.
			ENUMBARSYMBOL symbol = ENUMBARSYMBOL.BAREAN128;
					
			// The comparison ignores case under the current culture, so "code 39" and "CODE 39"
			// both give BAR39. The chain stops at the first match.
			if (String.Compare(code, BAR11, true)==0) symbol = ENUMBARSYMBOL.BAR11;
			else if (String.Compare(code, CODABAR, true)==0) symbol = ENUMBARSYMBOL.CODABAR;
			else if (String.Compare(code, BARMSI, true)==0) symbol = ENUMBARSYMBOL.BARMSI;
			else if (String.Compare(code, BAR39, true)==0) symbol = ENUMBARSYMBOL.BAR39;
			else if (String.Compare(code, EXTBAR39, true)==0) symbol = ENUMBARSYMBOL.EXTBAR39;
			else if (String.Compare(code, BAR93, true)==0) symbol = ENUMBARSYMBOL.BAR93;
			else if (String.Compare(code, BAR128, true)==0) symbol = ENUMBARSYMBOL.BAR128;
			else if (String.Compare(code, BAREAN128, true)==0) symbol = ENUMBARSYMBOL.BAREAN128;
			else if (String.Compare(code, BARUPCA, true)==0) symbol = ENUMBARSYMBOL.BARUPCA;
			else if (String.Compare(code, BARUPCE, true)==0) symbol = ENUMBARSYMBOL.BARUPCE;
			else if (String.Compare(code, BAREAN13, true)==0) symbol = ENUMBARSYMBOL.BAREAN13;
			else if (String.Compare(code, BAREAN8, true)==0) symbol = ENUMBARSYMBOL.BAREAN8;
			else if (String.Compare(code, BARJAN13, true)==0) symbol = ENUMBARSYMBOL.BARJAN13;
			else if (String.Compare(code, BARJAN8, true)==0) symbol = ENUMBARSYMBOL.BARJAN8;
			else if (String.Compare(code, BARHIBCLIC39, true)==0) symbol = ENUMBARSYMBOL.BARHIBCLIC39;
			else if (String.Compare(code, BARHIBCLIC128, true)==0) symbol = ENUMBARSYMBOL.BARHIBCLIC128;
			else if (String.Compare(code, BARHIBCEAN128, true)==0) symbol = ENUMBARSYMBOL.BARHIBCEAN128;
			else if (String.Compare(code, BARHIBCIN25, true)==0) symbol = ENUMBARSYMBOL.BARHIBCIN25;
			else if (String.Compare(code, BAR25, true)==0) symbol = ENUMBARSYMBOL.BAR25;
			else if (String.Compare(code, BARPOSTNET, true)==0) symbol = ENUMBARSYMBOL.BARPOSTNET;
			
			return symbol;
			
		}

		public static string Code2Str(ENUMBARSYMBOL code)
		{
			// This fallback applies only to a value outside the named members, for example
			// (ENUMBARSYMBOL)20 gives "Code 128". It differs from Str2Code's EAN128 default, so
			// the two methods do not fall back to the same symbology.
			string symstr = BAR128;

			switch(code)
			{
				case ENUMBARSYMBOL.BAR11:		symstr = BAR11; break;
				case ENUMBARSYMBOL.CODABAR:	symstr = CODABAR; break;
				case ENUMBARSYMBOL.BARMSI:	symstr = BARMSI; break;
				case ENUMBARSYMBOL.BAR39:		symstr = BAR39; break;
				case ENUMBARSYMBOL.EXTBAR39:	symstr = EXTBAR39; break;
				case ENUMBARSYMBOL.BAR93	:	symstr = BAR93; break;
				case ENUMBARSYMBOL.BAR128	:	symstr = BAR128; break;
				case ENUMBARSYMBOL.BAREAN128	:symstr = BAREAN128; break;
				case ENUMBARSYMBOL.BARUPCA	:	symstr = BARUPCA; break;
				case ENUMBARSYMBOL.BARUPCE	:	symstr = BARUPCE; break;
				case ENUMBARSYMBOL.BAREAN13	:	symstr = BAREAN13; break;
				case ENUMBARSYMBOL.BAREAN8	:	symstr = BAREAN8; break;
				case ENUMBARSYMBOL.BARJAN13	:	symstr = BARJAN13; break;
				case ENUMBARSYMBOL.BARJAN8	:	symstr = BARJAN8; break;
				case ENUMBARSYMBOL.BARHIBCLIC39	:symstr = BARHIBCLIC39; break;
				case ENUMBARSYMBOL.BARHIBCLIC128:	symstr = BARHIBCLIC128; break;
				case ENUMBARSYMBOL.BARHIBCEAN128:	symstr = BARHIBCEAN128; break;
				case ENUMBARSYMBOL.BARHIBCIN25	:	symstr = BARHIBCIN25; break;
				case ENUMBARSYMBOL.BAR25	:		symstr = BAR25; break;
				case ENUMBARSYMBOL.BARPOSTNET	:	symstr = BARPOSTNET; break;
			}
			
			return symstr;
		}

	}
}
