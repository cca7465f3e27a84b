/*
 * Reads and writes print-page templates as line-based "KEY = value" text, and keeps a handle to
 * the same page loaded through ObdeVan.XCode. ReadTemplate loads the page handle, collects the
 * file's non-blank lines and lets a subclass read the header through ReadTemplateData. It then
 * walks the remaining lines: BuildElement turns each element tag line into a typed element, and
 * ReadElement fills it from the following keys. Writing runs the reverse path through
 * WriteElement, and the static helpers convert fonts, colors, booleans and template types to and
 * from strings. Whether Elements and WritePage use the text data or the page handle depends on
 * OsUtils.IsWin.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using CrossPlatform;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace TelbeLia.Files
{
	/// <summary>
	/// Summary description for TemplateFile.
	/// </summary>
	public class TemplateFile
	{
		public const double MAX_TEMPLATE_CM_SIDE = 300.0;
		protected const string AUTO_TRIM = "AUTO_TRIM";	//keep_ratio/fill_all, //no need to const
		/// <summary>
		/// Format of every written key line. ParseLine trims both sides of the first '=', so
		/// "PIC_LEFT=1" reads the same as "PIC_LEFT = 1".
		/// </summary>
		protected const string FORMAT  = "{0} = {1}";
		protected const string DOUBLE_FORMAT = "0.00";
		protected const string _PACKAGE = "Package";
		protected const string _SPECIAL = "Special";
		protected const string _FRAME = "Frame";
		protected const string _COMPOSITE = "Composite";
		protected const string SIZE_X = "SIZE_X";		//width & hight in CM
		protected const string SIZE_Y = "SIZE_Y";		//width & hight in CM
		protected const string TRANSPARENT_COLOR = "TRANSPARENT_COLOR";
		protected const string BG_TYPE = "BG_TYPE";
		protected const string EDIT_TYPE = "EDIT_TYPE";
		protected const string PAPER_COLOR = "PAPER_COLOR";
		protected const string PAPER_BG_FILE = "PAPER_BG_FILE";
		protected const string PAPER_BG_FRAME = "PAPER_BG_FRAME";
		protected const string PAPER_BG_MASK = "PAPER_BG_MASK";
		protected const string PAPER_BG_SAMPLE = "PAPER_BG_SAMPLE";
		protected const string PAPER_BG_FRAME_TO_IMAGE = "PAPER_BG_FRAME_TO_IMAGE";
		protected const string PAPER_BG_IMAGE_TO_FRAME = "PAPER_BG_IMAGE_TO_FRAME";
		protected const string PAPER_BG_SUPPORT_EDITOR = "PAPER_BG_SUPPORT_EDITOR";
		protected const string PAPER_BG_WARN_FOR_PRINT = "PAPER_BG_WARN_FOR_PRINT";
		protected const string PAPER_BG_OPACITY = "PAPER_BG_OPACITY";
		protected const string PAPER_BG_BACK_COLOR = "PAPER_BG_BACK_COLOR";
		protected const string PAPER_BG_TRIM_TYPE = "PAPER_BG_TRIM_TYPE";
		protected const string PAPER_BG_EFFECT = "PAPER_BG_EFFECT";

		//element type
		protected const string EL_TAG_NONE = "NONE";
		/// <summary>
		/// Element tags start each element section, written as "TAG = n" with a 1-based n.
		/// GetElementTypeFromTag matches them case-insensitively. A line tagged NONE maps to
		/// ElTypes.None, so reading treats it as an ordinary key line, not as the start of an
		/// element.
		/// </summary>
		protected const string EL_TAG_PIC = "PICTURE";
		protected const string EL_TAG_TXT = "TEXT";
		protected const string EL_TAG_BMP = "BG";
		protected const string EL_TAG_TEMPLATE = "TEMPLATE";
		protected const string EL_TAG_BLOCK = "BLOCK";
		protected const string EL_TAG_ENLARGE = "ENLARGE";
		protected const string EL_TAG_GRID = "GRID";
		protected const string EL_TAG_STAMP = "STAMP";
		protected const string EL_TAG_COMPOSITE = "COMPOSITE_ITEM";
		protected const string EL_TAG_RTFITEM = "RTF_ITEM";

		//element type
		protected const string PIC_LEFT = "PIC_LEFT";
		/// <summary>
		/// Geometry and common keys that WriteElement writes for every element type and ReadElement
		/// accepts for any type before trying the type-specific keys.
		/// </summary>
		protected const string PIC_TOP = "PIC_TOP";
		protected const string PIC_WIDTH = "PIC_WIDTH";
		protected const string PIC_HEIGHT = "PIC_HEIGHT";
		protected const string PIC_ROTATE = "PIC_ROTATE";
		protected const string PIC_BG_COLOR = "PIC_BG_COLOR";
		protected const string PIC_ORDER = "PIC_ORDER";
		protected const string PIC_OPACITY = "PIC_OPACITY";
		protected const string PIC_MASK_FILE = "PIC_MASK_FILE";
		protected const string PIC_EDIT_TYPE = "PIC_EDIT_TYPE";
		protected const string PIC_TRIM = "PIC_TRIM";
		protected const string PIC_EFFECT = "PIC_EFFECT";

		//picture element
		protected const string PIC_ACTION = "PIC_ACTION";
		/// <summary>
		/// Picture-only keys. The frame keys that get written depend on whether the frame is the
		/// border frame or another frame.
		/// </summary>
		protected const string PIC_FILE_NAME = "PIC_FILE_NAME";
		protected const string PIC_FRAME_NAME = "PIC_FRAME_NAME";
		protected const string PIC_FRAME_BORDER = "PIC_FRAME_BORDER";
		protected const string PIC_FRAME_BORDER_COLOR = "PIC_FRAME_BORDER_COLOR";
		protected const string PIC_FRAME_TRANSPARENT_COLOR = "PIC_FRAME_TRANSPARENT_COLOR";
		protected const string PIC_FRAME_METHOD = "PIC_FRAME_METHOD";
		protected const string PIC_FRAME_BORDER_AUTO_TRIM = "PIC_FRAME_BORDER_AUTO_TRIM";
		protected const string PIC_WARN_FOR_PRINT = "PIC_WARN_FOR_PRINT";

		//template element
		protected const string AUTO_X = "AUTO_X";		//keep the image center the templae center
		protected const string AUTO_Y = "AUTO_Y";		//accept every image, but keep ratio
		protected const string AUTO_W = "AUTO_W";		//some images may be cut in one direction
		protected const string AUTO_H = "AUTO_H";		//deafault template ratio is as the background ratio
		protected const string TEXT_VALUE = "TEXT_VALUE";
		protected const string TEXT_FONT = "TEXT_FONT";
		protected const string TEXT_FORE_COLOR = "TEXT_FORE_COLOR";
		protected const string TEXT_BACK_COLOR = "TEXT_BACK_COLOR";
		protected const string TEXT_BARCODE = "TEXT_BARCODE";
		protected const string TEXT_AUTO_FONT_SIZE = "TEXT_AUTO_FONT_SIZE";
		protected const string TEXT_MULTILINE = "TEXT_MULTILINE";
		protected const string TEXT_CUT_TO_FIT = "TEXT_CUT_TO_FIT";
		protected const string TEXT_ALIGN = "TEXT_ALIGN";
		protected const string TEXT_ORIENTATION = "TEXT_ORIENTATION";
		protected const string TEXT_BARCODE_TYPE = "TEXT_BARCODE_TYPE";
		protected const string TEXT_BARCODE_ORIENTATION = "TEXT_BARCODE_ORIENTATION";
		protected const string TEXT_BARCODE_DRAW_BORDER = "TEXT_BARCODE_DRAW_BORDER";
		protected const string TEXT_BARCODE_AUTO_WIDTH = "TEXT_BARCODE_AUTO_WIDTH";
		protected const string TEXT_BARCODE_AUTO_WIDTH_ZOOM = "TEXT_BARCODE_AUTO_WIDTH_ZOOM";
		protected const string TEXT_SHADOW = "TEXT_SHADOW";
		protected const string TEXT_SHADOW_COLOR = "TEXT_SHADOW_COLOR";
		protected const string TEXT_SHADOW_OFFSET_X = "TEXT_SHADOW_OFFSET_X";
		protected const string TEXT_SHADOW_OFFSET_Y = "TEXT_SHADOW_OFFSET_Y";
		protected const string TEXT_IS_FOLD_TEXT_ELEMENT = "TEXT_IS_FOLD_TEXT_ELEMENT";
		protected const string TEXT_SIMPLE = "TEXT_SIMPLE";
		protected const string TEXT_RIGHT_TO_LEFT = "TEXT_RIGHT_TO_LEFT";

		//bg element
		protected const string BG_PATH = "BG_PATH";
		/// <summary>
		/// Background and stamp element keys. BG_PATH holds only a file name, which
		/// BuildBmpElementImage resolves against the template folder.
		/// </summary>
		protected const string BG_TRANSPARENT = "BG_TRANSPARENT";
		protected const string BG_TRANSPARENT_COLOR = "BG_TRANSPARENT_COLOR";

		//template element
		protected const string TEMPLATE_NAME = "TEMPLATE_NAME";
		protected const string TEMPLATE_TYPE = "TEMPLATE_TYPE";
		protected const string TEMPLATE_ORIENTATION = "TEMPLATE_ORIENTATION";

		//composite
		protected const string COPMOSITE_PERSON_TYPE = "COPMOSITE_PERSON_TYPE";
		protected const string COPMOSITE_FIRST_NAME = "COPMOSITE_FIRST_NAME";
		protected const string COPMOSITE_LAST_NAME = "COPMOSITE_LAST_NAME ";
		protected const string COPMOSITE_IMAGE_FILE_PATH = "COPMOSITE_IMAGE_FILE_PATH";

		//if RTF element, read additional
		protected const string RTF_BEGIN = "RTF_BEGIN";
		/// <summary>
		/// Exact lines, compared case-sensitively and without trimming, that enclose the raw RTF
		/// text of an RTF item.
		/// </summary>
		protected const string RTF_END = "RTF_END";

		/// <summary>
		/// Keys of one item in a multiple-background layout, written by
		/// WriteElement(MultipleBgItem) and read back in the same order by
		/// ReadElement(MultipleBgItem).
		/// </summary>
		protected const string BG_MULTIPLE_LAYOUT_TYPE = "BG_MULTIPLE_LAYOUT_TYPE";
		protected const string BG_MULTIPLE_LAYOUT_ITEM_RELATIVE_WIDTH = "BG_MULTIPLE_LAYOUT_ITEM_RELATIVE_WIDTH";
		protected const string BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR = "BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR";

		#region members
		/// <summary>
		/// Set by WritePage when writing throws, and by ReadElement when a single key fails to
		/// convert; it is not cleared on success.
		/// </summary>
		protected string m_lastError;
		protected string m_segment;
		protected string m_subSegment;
		protected double m_sizeX; //width & hight in CM
		protected double m_sizeY; //width & hight in CM
		protected AutoTrimTypes m_autoTrim;
		/// <summary>
		/// Filled by ReadTemplate. On the OsUtils.IsWin branch it is exactly what Elements returns.
		/// </summary>
		protected ArrayList m_elements; // ArrayList of TmplFileElement
		protected Color m_transparentColor;
		#endregion

		#region globals
		//XCode - for MBridge usage
		private IntPtr m_gl_pageMem = IntPtr.Zero;
		/// <summary>
		/// Path of the page last read or written. Copy uses it to load its own page handle.
		/// m_gl_pageMem is the handle owned by this instance; it is released by ReadPage, ClosePage
		/// or Clean.
		/// </summary>
		private string m_gl_pagePath = string.Empty;

		protected bool m_gl_hasChanged = false; //if the object was changed (written) after the last time read
		#endregion

		#region constructor and operations
		public TemplateFile()
		{
		}

		/// <summary>
		/// Copies header values and deep-copies the background through BgFileElement.Copy. The
		/// element list and the change flag are not copied.
		/// </summary>
		public void Copy(TemplateFile file)
		{
			m_lastError = file.m_lastError;
			m_segment = file.m_segment;
			m_subSegment = file.m_subSegment;
			m_sizeX = file.m_sizeX;
			m_sizeY = file.m_sizeY;
			m_transparentColor = file.m_transparentColor;
			m_editType = file.m_editType;
			m_autoTrim = file.m_autoTrim;
			m_bg = new BgFileElement();
			m_bg.Copy(file.BgElement);


			//create new instance for the internal var from the page's file (its content as last read or written), let the user to call 'WritePage'
			m_gl_pageMem = file.m_gl_pageMem == IntPtr.Zero ? IntPtr.Zero : ObdeVan.XCode.LoadPage(file.m_gl_pagePath);
			m_gl_pagePath = file.m_gl_pagePath;
			return;
		}

		//XCode
		public IntPtr GL_PageMem
		{
			get {return m_gl_pageMem;}
		}
		public string GL_PagePath
		{
			get {return m_gl_pagePath;}
		}
		public bool GL_HasChanged
		{
			get { return m_gl_hasChanged; }
			set { m_gl_hasChanged = value; }
		}

		/// <summary>
		/// Releases any handle it already owns before loading, so an instance never holds two. If
		/// the load fails, the instance is left with no handle and an empty path, and false is
		/// returned.
		/// </summary>
		public bool ReadPage( string pagePath )
		{
			if( m_gl_pageMem != IntPtr.Zero )
			{
				ObdeVan.XCode.ClosePage(m_gl_pageMem);
				m_gl_pageMem = IntPtr.Zero;
				m_gl_pagePath = string.Empty;
			}
			
			IntPtr pageMem;
			pageMem = ObdeVan.XCode.LoadPage( pagePath );
			if( pageMem == IntPtr.Zero )
				return false;

			m_gl_pagePath = pagePath;
			m_gl_pageMem = pageMem;
			return true;
		}

		/// <summary>
		/// Saves the template to pagePath. On the OsUtils.IsWin branch it writes text through
		/// SaveTemplate(TextWriter); otherwise it saves the held handle through ObdeVan.XCode.
		/// </summary>
		public bool WritePage( string pagePath )
		{
			// On the Windows branch the page library keeps no page: the page is its .pck text.
			if( OsUtils.IsWin )
			{
				StreamWriter writer = null;
				try
				{
					// Clears attributes such as read-only so the overwrite below does not throw.
					if( File.Exists( pagePath ) ) File.SetAttributes( pagePath, FileAttributes.Normal );
					// Writes UTF-16 with a byte order mark. ReadTemplateImage uses a StreamReader
					// that detects the mark, so it reads this encoding back correctly.
					writer = new StreamWriter( pagePath, false, System.Text.Encoding.Unicode );
					// The base SaveTemplate(TextWriter) returns false, so this branch only
					// succeeds when a subclass overrides it. The finally block closes the file
					// even on this early return.
					if( !SaveTemplate( writer ) ) return false;
				}
				catch( Exception e ) { m_lastError = e.Message; return false; }
				finally { if( writer != null ) writer.Close(); }
				// The path is recorded only after a successful write, so a failed write keeps the
				// earlier path.
				m_gl_pagePath = pagePath;
				return true;
			}
			// Outside the IsWin branch there is nothing to save unless ReadPage (or Copy) has
			// loaded a handle first.
			if( m_gl_pageMem == IntPtr.Zero )
			{
				Tracer.SetErrorLog( "WritePage: Cannot write page for '" + pagePath + "'" +
					"since MPGL Ptr is empty", 0 );
				return false;
			}

			//save in mbridge file to
			if( !ObdeVan.XCode.SavePage( m_gl_pageMem, pagePath ) )
				return false;

			// As in the text branch, the stored path follows the last successful save.
			m_gl_pagePath = pagePath;
			return true;
		}

		/// <summary>
		/// Returns true only if a handle was open and has now been closed. The stored path is kept,
		/// so a later Copy can still reload from it.
		/// </summary>
		public bool ClosePage()
		{
			if( m_gl_pageMem != IntPtr.Zero )
			{
				ObdeVan.XCode.ClosePage(m_gl_pageMem);
				m_gl_pageMem = IntPtr.Zero;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Outside the IsWin branch each read builds a new list from the page handle. Changing the
		/// returned elements therefore does not change the page, and two reads give different
		/// instances. The setter only replaces m_elements.
		/// </summary>
		public ArrayList Elements 
		{
			get 
			{
				// On the Windows branch the elements are the ones read from the .pck text.
				if( OsUtils.IsWin )
					return m_elements;
				// With no page loaded, the result is an empty list rather than null.
				ArrayList arr = new ArrayList();
				if( m_gl_pageMem == IntPtr.Zero )
					return arr;

				int numOfElements = ObdeVan.XCode.GetNumOfElements(m_gl_pageMem);
				if( numOfElements < 1 ) //only XCode Element (empty template has 1 element, removed just for safety)
					return arr;

				for( int i = 0; i < numOfElements; i++ )
				{
					// Index i runs over the handle's elements in their stored order.
					ObdeVan.XCode.XCodeElementInfo info = ObdeVan.XCode.GetElementInfo( m_gl_pageMem, i );
					if( info != null )
					{
						TmplFileElement element = new TmplFileElement( info );
						arr.Add( element );
					}
					else
					{
						// A null entry keeps list positions matching the page's element indices
						// when an element's info cannot be read.
						arr.Add( null );
					}
				}
				return arr;
			}
			set { m_elements = value;}
		}

		/// <summary>
		/// Starts as an empty background element, so BgElement is non-null until a caller sets it.
		/// </summary>
		protected BgFileElement m_bg = new BgFileElement();

		public BgFileElement BgElement 
		{
			get {return m_bg;}
			set {m_bg = value;}
		}
		public string LastError { get {return m_lastError;} set {m_lastError = value;}}
		public string Segment { get {return m_segment;}	set {m_segment = value;}}
		public string SubSegment { get {return m_subSegment;}	set {m_subSegment = value;}}

		public double SizeX { get {return m_sizeX;} set {m_sizeX = value;}}	//width & hight in CM
		public double SizeY { get {return m_sizeY;} set {m_sizeY = value;}}	//width & hight in CM
		public Color TransparentColor { get {return m_transparentColor;} set {m_transparentColor = value;} }

		/// <summary>
		/// New templates default to being editable.
		/// </summary>
		protected EditTypes m_editType = EditTypes.Write;
		public EditTypes EditType { get {return m_editType;} set {m_editType = value;}}	//edit type (write, read only, fixed...)
		public TelbeLia.Objects.AutoTrimTypes AutoTrim { 
			get {return m_autoTrim;} 
			set {m_autoTrim = value;}
		}	//keep_ratio/fill_all
		#endregion

		#region utility functions
		/// <summary>
		/// Parses a font string made of comma-separated fields: family, size in points, style bits,
		/// and an optional charset.
		/// </summary>
		public static Font GetFontFromStr( string font )
		{
			return GetFontFromStr( font, "," );
		}
		/// <summary>
		/// Example: "Arial,12,3,0" gives Arial at 12 pt, Bold and Italic (3 = 1|2), charset 0. With
		/// fewer than three fields, the indexing below throws.
		/// </summary>
		public static Font GetFontFromStr( string font, string sepStr )
		{
			Font retVal;

			char[] seperator = sepStr.ToCharArray();
			string[] params_arr = font.Split( seperator );

			// Used only when there is no fourth field. GetFontStr always writes all four fields,
			// so its output keeps its charset.
			byte charset = 177;
			if( params_arr.Length == 4 )
				charset = System.Convert.ToByte( params_arr[3] );

			// Style bit 1 is Bold, 2 is Italic and 4 is Underline. Other bits are ignored, so
			// Strikeout cannot be stored.
			int FontStyleInt = System.Convert.ToInt32( params_arr[2] );

			FontStyle fontStyle = FontStyle.Regular;
			if((FontStyleInt & 1) > 0)
				fontStyle |= FontStyle.Bold;
			if((FontStyleInt & 2) > 0)
				fontStyle |= FontStyle.Italic;
			if((FontStyleInt & 4) > 0)
				fontStyle |= FontStyle.Underline;

			retVal = new Font( params_arr[0],
				(float) CultureSupport.ToDouble( params_arr[1]),
				fontStyle,
				GraphicsUnit.Point,
				charset,
				false );

			return retVal;
		}
		public static string GetFontStr( Font font )
		{
			return GetFontStr( font, "," );
		}
		/// <summary>
		/// Reverse of GetFontFromStr. Example: 10 pt Underline Verdana with GdiCharSet 1 gives
		/// "Verdana,&lt;size&gt;,4,1", where the size is formatted by CultureSupport.FromDouble.
		/// </summary>
		public static string GetFontStr( Font font, string sepStr )
		{
			string retVal;
			int fontStyle = 0;
			if( font.Bold )
				fontStyle |= 1;
			if( font.Italic )
				fontStyle |= 2;
			if( font.Underline )
				fontStyle |= 4;

			retVal  = font.FontFamily.Name + sepStr + CultureSupport.FromDouble( font.SizeInPoints ) + sepStr + fontStyle + sepStr + font.GdiCharSet;
			return retVal;
		}

		/// <summary>
		/// Empty and Transparent are both written as the marker "-1, -1, -1", which GetColorFromStr
		/// turns back into Color.Empty. Transparent therefore reads back as Empty.
		/// </summary>
		public static string GetColorStr( Color color )
		{
			if( color == Color.Empty || color == Color.Transparent )
				return "-1, -1, -1";
			else
				return GetColorStr( color, "," );
		}
		/// <summary>
		/// Only R, G and B are written. Alpha is dropped, so red is "255,0,0" for any alpha.
		/// </summary>
		public static string GetColorStr( Color color, string sepStr )
		{
			string retVal = color.R + sepStr + color.G + sepStr + color.B;
			return retVal;
		}

		public static Color GetColorFromStr( string color )
		{
			return GetColorFromStr( color, "," );
		}
		/// <summary>
		/// Parses "r,g,b". Convert.ToInt32 accepts the spaces in "-1, -1, -1". Fewer than three
		/// fields, or non-numbers, throw.
		/// </summary>
		public static Color GetColorFromStr( string color, string sepStr )
		{
			Color retVal;
			char[] seperator = sepStr.ToCharArray();
			string[] params_arr = color.Split( seperator );

			int r, g, b;
			r = System.Convert.ToInt32( params_arr[0] );
			g = System.Convert.ToInt32( params_arr[1] );
			b = System.Convert.ToInt32( params_arr[2] );
			// All three must be -1 to mean "no color"; a partial -1 reaches FromArgb and throws.
			if( r == -1 && g == -1 && b == -1 )
				return Color.Empty;

			// The alpha is always 255 because the three-argument FromArgb is used.
			retVal = Color.FromArgb( r, g, b );
			return retVal;
		}
		#endregion

		#region overrides

		protected static bool ThumbnailCallback()
		{
			return false;
		}

		/// <summary>
		/// Loads the file as lines and drops whitespace-only lines. On any read error it prints the
		/// message and returns an empty collection, which ReadTemplate treats as a failed read.
		/// </summary>
		public System.Collections.Specialized.StringCollection ReadTemplateImage( string templateName )
		{
			System.Collections.Specialized.StringCollection template_image = 
				new StringCollection();
			
			
			try
			{
				// The reader detects a byte order mark, so the Unicode text written by WritePage
				// reads back correctly. It is not closed if ReadLine throws.
				StreamReader r = new StreamReader( templateName );
				string line = string.Empty;
				while( ( line = r.ReadLine()) != null )
				{
					if( line.Trim() != string.Empty )
					{ // empty line
						template_image.Add( line );
					}
				}
				r.Close();
			}
			catch( Exception exception )
			{
				Console.WriteLine( exception.Message );
				template_image.Clear();
			}
			return template_image;
		}

		/// <summary>
		/// Releases the page handle if one is held. Unlike ClosePage, it reports nothing and can be
		/// extended by subclasses.
		/// </summary>
		public virtual void Clean()
		{
			//clear up
			if( m_gl_pageMem != IntPtr.Zero )
			{
				ObdeVan.XCode.ClosePage(m_gl_pageMem);
				m_gl_pageMem = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Base version does nothing and reports success. Subclasses that write a file override it.
		/// </summary>
		public virtual bool SaveTemplate( string templateName, string clipartFolder )
		{
			return true;
		}

		/// <summary>
		/// Base version fails, which makes WritePage on the IsWin branch return false unless
		/// overridden.
		/// </summary>
		protected virtual bool SaveTemplate( TextWriter writer )
		{
			return false;
		}

		protected virtual int ReadTemplateData(System.Collections.Specialized.StringCollection template_image)
		{
			return 0;
		}

		/// <summary>
		/// variation of ParseLine
		/// </summary>
		/// postion is incremented so that it advances athen end of the element.
		/// <param name="postion"></param>
		/// <param name="template_image"></param>
		/// <returns></returns>
		private TmplFileElement BuildElement( System.Collections.Specialized.StringCollection template_image,
			ref int postion)
		{
			// Only a tag line containing '=' creates an element here, and only an element tag
			// creates one. In that case postion moves past the tag line. Otherwise null is
			// returned and postion stays on that line for the caller to skip.
			TmplFileElement retVal = null;
			try
			{
				//pass empty lines if any...
				while( template_image[postion].Trim() == string.Empty )
					if( ++postion < template_image.Count )
						break;

				if( postion < template_image.Count )
				{
					string param_name = string.Empty; 
					string param_value = string.Empty; 
					if( ParseLine( template_image[postion], 
						ref param_name, ref param_value ) )
					{
						// CreateElement receives the type parsed from the key part. A non-element
						// key such as PIC_LEFT gives ElTypes.None.
						if( ( retVal = TmplFileElement.CreateElement( 
							GetElementTypeFromTag( param_name ) ) ) != null )
							postion++; //advance to next line		
					}
				}

				return retVal;
			}
			catch( Exception exception)
			{
				// On any exception, the whole line list is logged, each line tab-indented,
				// together with the position, and null is returned instead of rethrowing.
				string template_str = "NULL";
				if( template_image != null )
				{
					template_str = string.Empty;
					for( int i = 0; i < template_image.Count; i++ )
					{
						template_str += "\t" + template_image[i];
						template_str += "\n";
					}
				}
				string error;
				error = "TmplFileElement.BuildElement(" + template_str + ", "
					+ postion.ToString() + "): "
					+ exception.ToString();

				LogWriter.WriteLog( "Error", error, 1 );
				return null;
			}
		}

		/// <summary>
		/// Needs ReadPage to succeed first, so a file the page library cannot load is rejected even
		/// before its text is read. Elements are appended to m_elements and are not cleared first.
		/// </summary>
		public virtual bool ReadTemplate( string templateName )
		{
			if( !ReadPage(templateName) )
				return false;

			System.Collections.Specialized.StringCollection template_image = 
				ReadTemplateImage( templateName );

			if( template_image.Count == 0 )
				return false;

			// Subclasses consume the header here and return where the first element tag is
			// expected.
			int i = ReadTemplateData( template_image );
			TmplFileElement element = null;
			// Each pass either reads a whole element, leaving i on the next tag line, or advances
			// i by one. This guarantees the loop ends.
			while( i < template_image.Count )
			{
				try
				{
					if( ( element = BuildElement( template_image, ref i ) ) != null )
					{
						// ReadElement stops at the next element tag line without consuming it, so
						// the next pass starts exactly on that tag.
						ReadElement( element, template_image, ref i );
						m_elements.Add( element );
					}
					else
					{
						++i;	
					}
				}
				catch( Exception )
				{
					// An element that throws while being read is dropped, and reading resumes from
					// the following line.
					++i;
				}			
			}

			return true;
		}

		/// <summary>
		/// Booleans are stored as "1" or "0".
		/// </summary>
		protected static string Bool2Str( bool val )
		{
			return val ? "1" : "0";
		}
		/// <summary>
		/// Only the exact string "1" is true; "true", " 1" or an empty value are false.
		/// </summary>
		protected static bool Str2Bool( string val )
		{
			return string.Compare( val, "1" ) == 0;
		}

		/// <summary>
		/// An unlisted enum value gives an empty string, which Str2TemplateType reads back as
		/// Package.
		/// </summary>
		protected static string TemplateType2Str( TemplateSingleTypes type )
		{
			string val = string.Empty;
			switch( type )
			{				
				case TemplateSingleTypes.Frame:
					val = _FRAME;
					break;
				case TemplateSingleTypes.Package:
					val = _PACKAGE;
					break;				
				case TemplateSingleTypes.Special:
					val = _SPECIAL;
					break;				
				case TemplateSingleTypes.Composite:
					val = _COMPOSITE;
					break;				
			}
			return val;
		}
		/// <summary>
		/// Case-insensitive. Any unknown or empty text falls back to Package.
		/// </summary>
		protected static TemplateSingleTypes Str2TemplateType( string str )
		{
			TemplateSingleTypes type = TemplateSingleTypes.Package;
			if( string.Compare( str, _FRAME, true ) == 0 )
				type = TemplateSingleTypes.Frame;
			else if( string.Compare( str, _PACKAGE, true ) == 0 )
				type = TemplateSingleTypes.Package;
			else if( string.Compare( str, _SPECIAL, true ) == 0 )
				type = TemplateSingleTypes.Special;
			else if( string.Compare( str, _COMPOSITE, true ) == 0 )
				type = TemplateSingleTypes.Composite;
			return type;
		}

		/// <summary>
		/// Reverse of GetElementTypeFromTag. Any other type is written as NONE.
		/// </summary>
		protected static string GetElementTypeTag( TmplFileElement.ElTypes type )
		{
			string tag = string.Empty;
			switch( type )
			{
				case TmplFileElement.ElTypes.Pic : tag = EL_TAG_PIC; break;
				case TmplFileElement.ElTypes.Txt : tag = EL_TAG_TXT; break;
				case TmplFileElement.ElTypes.Bmp : tag = EL_TAG_BMP; break;
				case TmplFileElement.ElTypes.Template : tag = EL_TAG_TEMPLATE; break;
				case TmplFileElement.ElTypes.Block : tag = EL_TAG_BLOCK; break;
				case TmplFileElement.ElTypes.Enlarge : tag = EL_TAG_ENLARGE; break;
				case TmplFileElement.ElTypes.Grid : tag = EL_TAG_GRID; break;
				case TmplFileElement.ElTypes.Stamp : tag = EL_TAG_STAMP; break;
				case TmplFileElement.ElTypes.CompositeItem : tag = EL_TAG_COMPOSITE; break;
				case TmplFileElement.ElTypes.RTFItem : tag = EL_TAG_RTFITEM; break;
				default : tag = EL_TAG_NONE; break;
			}
			return tag;
		}
		/// <summary>
		/// Example: "TEXT = 2" gives "TEXT", and "TEXT" gives "TEXT" unchanged because it has no
		/// '='.
		/// </summary>
		protected static string GetTag( string tag )
		{
			//if new style (Tag = "NAME"), return NAME
			//if old style (NAME), return NAME
			string param_name = string.Empty;
			string param_value = string.Empty;
			return ParseLine( tag, ref param_name, ref param_value ) ? param_name : tag;
		}

		/// <summary>
		/// Takes either a whole line or a bare tag. ReadElement passes whole lines, so "PIC_LEFT =
		/// 1" gives None while "PICTURE = 3" gives Pic.
		/// </summary>
		protected static TmplFileElement.ElTypes GetElementTypeFromTag( string tag )
		{
			TmplFileElement.ElTypes type = TmplFileElement.ElTypes.None;
			
			//support new style
			tag = GetTag( tag );

			if( string.Compare( tag, EL_TAG_PIC, true ) == 0 )
				type = TmplFileElement.ElTypes.Pic;
			else if( string.Compare( tag, EL_TAG_TXT, true ) == 0 )
				type = TmplFileElement.ElTypes.Txt;
			else if( string.Compare( tag, EL_TAG_BMP, true ) == 0 )
				type = TmplFileElement.ElTypes.Bmp;
			else if( string.Compare( tag, EL_TAG_TEMPLATE, true ) == 0 )
				type = TmplFileElement.ElTypes.Template;
			else if( string.Compare( tag, EL_TAG_BLOCK, true ) == 0 )
				type = TmplFileElement.ElTypes.Block;
			else if( string.Compare( tag, EL_TAG_ENLARGE, true ) == 0 )
				type = TmplFileElement.ElTypes.Enlarge;
			else if( string.Compare( tag, EL_TAG_GRID, true ) == 0 )
				type = TmplFileElement.ElTypes.Grid;
			else if( string.Compare( tag, EL_TAG_STAMP, true ) == 0 )
				type = TmplFileElement.ElTypes.Stamp;
			else if( string.Compare( tag, EL_TAG_COMPOSITE, true ) == 0 )
				type = TmplFileElement.ElTypes.CompositeItem;
			else if( string.Compare( tag, EL_TAG_RTFITEM, true ) == 0 )
				type = TmplFileElement.ElTypes.RTFItem;
			else 
				type = TmplFileElement.ElTypes.None;

			return type;
		}

		/// <summary>
		/// Writes the section header, for example "PICTURE = 1" for index 0; the number is 1-based.
		/// </summary>
		protected static void WriteElementTag( TmplFileElement element, int index, TextWriter writer )
		{
			writer.WriteLine( string.Format( FORMAT, GetElementTypeTag( element.Type ), 
				index + 1 ) );
		}

		/// <summary>
		/// Writes an element body without its tag. First come the common keys that ReadElement
		/// accepts for any type, then the keys for the element's type.
		/// </summary>
		protected static void WriteElement( TmplFileElement element, TextWriter writer )
		{
			writer.WriteLine( string.Format( FORMAT, PIC_LEFT, CultureSupport.FromDouble( element.LeftReal ) ) );
			writer.WriteLine( string.Format( FORMAT, PIC_TOP, CultureSupport.FromDouble( element.TopReal ) ) );
			writer.WriteLine( string.Format( FORMAT, PIC_WIDTH, CultureSupport.FromDouble( element.WidthReal ) ) );
			writer.WriteLine( string.Format( FORMAT, PIC_HEIGHT, CultureSupport.FromDouble( element.HeightReal ) ) );
			writer.WriteLine( string.Format( FORMAT, PIC_ROTATE, element.Rotate ) );
			writer.WriteLine( string.Format( FORMAT, PIC_EFFECT, element.Effect ) );
			writer.WriteLine( string.Format( FORMAT, PIC_ORDER, element.Order ) );
			// Only the mask's file name is written, so a mask path is not kept.
			writer.WriteLine( string.Format( FORMAT, PIC_MASK_FILE, Path.GetFileName( element.Mask ) ) );
			writer.WriteLine( string.Format( FORMAT, PIC_OPACITY, element.Opacity ) );
			writer.WriteLine( string.Format( FORMAT, PIC_EDIT_TYPE, (int)element.EditType) );		

			// Block, Enlarge, Grid and CompositeItem have no keys of their own, so only their
			// common keys are written.
			switch( element.Type )
			{
				case TmplFileElement.ElTypes.Pic :
				{
					PicInstance pic_element = (PicInstance) element; 
					for( int i = 0; i < pic_element.Actions.Count; i++ )
						writer.WriteLine( string.Format( FORMAT, PIC_ACTION, pic_element.Actions[i] ) );

					writer.WriteLine( string.Format( FORMAT, PIC_FILE_NAME, pic_element.FileName ) );
					writer.WriteLine( string.Format( FORMAT, PIC_FRAME_NAME, pic_element.FrameName ) );

					writer.WriteLine( string.Format( FORMAT, PIC_WARN_FOR_PRINT, 
						(int)pic_element.WarnForPrint ) );

					// An empty frame name means no frame. Then only PIC_TRIM is written; otherwise
					// the frame keys are written instead.
					if( pic_element.FrameName != string.Empty )
					{
						// The border frame is recognised by name, ignoring case. It stores a
						// border width, color and auto-trim; any other frame stores a transparent
						// color and a method.
						if( string.Compare( pic_element.FrameName, FrameData.BORDER_FRAME_NAME, true ) == 0 )
						{
							writer.WriteLine( string.Format( FORMAT, PIC_FRAME_BORDER, CultureSupport.FromDouble( pic_element.FrameBorder ) ) );
							writer.WriteLine( string.Format( FORMAT, PIC_FRAME_BORDER_COLOR, GetColorStr( pic_element.FrameBorderColor ) ) );
							writer.WriteLine( string.Format( FORMAT, PIC_FRAME_BORDER_AUTO_TRIM, 
								(int) pic_element.FrameBorderAutoTrim ) );
						}
						else
						{
							writer.WriteLine( string.Format( FORMAT, PIC_FRAME_TRANSPARENT_COLOR, GetColorStr( pic_element.TransparentColor ) ) );
							writer.WriteLine( string.Format( FORMAT, PIC_FRAME_METHOD,  (int) pic_element.FrameMethod ) );
						}
					}
					else
					{
						writer.WriteLine( string.Format( FORMAT, PIC_TRIM, (int) pic_element.Trim ) );
					}
					writer.WriteLine( string.Format( FORMAT, PIC_BG_COLOR, GetColorStr( pic_element.BackColor ) ) );
					break;
				}
				case TmplFileElement.ElTypes.Txt :
				{
					TxtInstance txt_element = (TxtInstance) element; 
	

					writer.WriteLine( string.Format( FORMAT, TEXT_VALUE, txt_element.Text ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_RIGHT_TO_LEFT, Bool2Str( txt_element.RightToLeft ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_FONT, GetFontStr( txt_element.Font ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_FORE_COLOR, GetColorStr( txt_element.ForeColor ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_BACK_COLOR, GetColorStr( txt_element.BackColor ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_AUTO_FONT_SIZE, Bool2Str( txt_element.AutoFontSize ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_BARCODE, Bool2Str( txt_element.Barcode ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_MULTILINE, Bool2Str( txt_element.MultiLine ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_CUT_TO_FIT, Bool2Str( txt_element.CutToFit ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_ALIGN, (int)txt_element.Alignment ) );
					
					writer.WriteLine( string.Format( FORMAT, TEXT_BARCODE_TYPE, txt_element.BarcodeType ) );
					
					writer.WriteLine( string.Format( FORMAT, TEXT_BARCODE_DRAW_BORDER, Bool2Str( txt_element.DrawBarcodeBorder ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_BARCODE_AUTO_WIDTH, Bool2Str( txt_element.BarcodeAutoWidth ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_BARCODE_AUTO_WIDTH_ZOOM, CultureSupport.FromDouble( txt_element.BarcodeAutoWidthZoom ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_SHADOW, Bool2Str( txt_element.Shadow ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_SHADOW_COLOR, GetColorStr( txt_element.ShadowColor ) ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_SHADOW_OFFSET_X, txt_element.ShadowOffsetX ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_SHADOW_OFFSET_Y, txt_element.ShadowOffsetY ) );
					// Only written when true. ReadElement leaves the flag unchanged when the key
					// is absent.
					if (txt_element.IsFoldTextElement)
					{
						writer.WriteLine(string.Format(FORMAT, TEXT_IS_FOLD_TEXT_ELEMENT, Bool2Str(txt_element.IsFoldTextElement)));
					}
					break;
				}
				// Backgrounds and stamps share BmpInstance and the same keys. BG_PATH keeps only
				// the file name, matching how BuildBmpElementImage resolves it.
				case TmplFileElement.ElTypes.Bmp :
				case TmplFileElement.ElTypes.Stamp :
				{
					BmpInstance bmp_element = (BmpInstance) element; 
					for( int i = 0; i < bmp_element.Actions.Count; i++ )
						writer.WriteLine( string.Format( FORMAT, PIC_ACTION, bmp_element.Actions[i] ) );

					writer.WriteLine( string.Format( FORMAT, BG_PATH, Path.GetFileName( bmp_element.Path ) ) );
					writer.WriteLine( string.Format( FORMAT, BG_TRANSPARENT, Bool2Str( bmp_element.Transparent ) ) );
					writer.WriteLine( string.Format( FORMAT, BG_TRANSPARENT_COLOR, GetColorStr( bmp_element.TransparentColor ) ) );

					writer.WriteLine( string.Format( FORMAT, PIC_BG_COLOR, GetColorStr( bmp_element.BackColor ) ) );
					writer.WriteLine( string.Format( FORMAT, PIC_TRIM, (int) bmp_element.Trim ) );
					break;
				}
				case TmplFileElement.ElTypes.Template :
				{
					TemplateInstance template_element = (TemplateInstance) element; 
					writer.WriteLine( string.Format( FORMAT, TEMPLATE_NAME, template_element.Name ) );
					writer.WriteLine( string.Format( FORMAT, TEMPLATE_TYPE, 
						TemplateType2Str( template_element.TemplateType ) ) );
					break;
				}
				case TmplFileElement.ElTypes.Block :
				{
					break;
				}
				case TmplFileElement.ElTypes.Enlarge :
				{
					break;
				}
				case TmplFileElement.ElTypes.Grid :
				{
					break;
				}
				case TmplFileElement.ElTypes.CompositeItem :
				{
					break;
				}
				case TmplFileElement.ElTypes.RTFItem :
				{
					//for backwards compatibility
					writer.WriteLine( string.Format( FORMAT, TEXT_AUTO_FONT_SIZE, Bool2Str( ((RTFTextInstance) element).AutoFont ) ) );
					// The alignment is stored as 1 for centered and 0 otherwise, which the RTF
					// branch of ReadElement reads back as TextAlignCenter.
					writer.WriteLine( string.Format( FORMAT, TEXT_ALIGN,
						((RTFTextInstance) element).TextAlignCenter ? 1 : 0 ) );
					writer.WriteLine( string.Format( FORMAT, TEXT_IS_FOLD_TEXT_ELEMENT, 
						Bool2Str( ((RTFTextInstance) element).IsFoldTextElement ) ) );

					writer.WriteLine( string.Format( FORMAT, TEXT_SIMPLE, 
						((RTFTextInstance) element).SimpleText ) );
	
					// The RTF text goes between marker lines. The extra WriteLine makes sure
					// RTF_END starts on its own line even when the text does not end with a
					// newline.
					writer.WriteLine( RTF_BEGIN  );
					writer.Write( ((RTFTextInstance) element).Text );
					writer.WriteLine();
					writer.WriteLine( RTF_END  );
					break;
				}
			}//switch
		}

		/// <summary>
		/// A complete section is the tag line, the body, and a blank separator line. The separator
		/// is dropped again on read by ReadTemplateImage.
		/// </summary>
		protected static void WriteElement( TmplFileElement element, int index, TextWriter writer )
		{
			WriteElementTag( element, index, writer );
			WriteElement( element, writer );
			writer.WriteLine( string.Empty );
		}

		/// <summary>
		/// Writes the relative width with four decimals, then the back color, then an optional
		/// nested element framed as "TAG = BEGIN" and "TAG = END".
		/// </summary>
		protected static void WriteElement( BgFileElement.MultipleBgItem element, TextWriter writer )
		{
			writer.WriteLine( string.Format( FORMAT, BG_MULTIPLE_LAYOUT_ITEM_RELATIVE_WIDTH, 
				CultureSupport.FromDouble( element.RelativeWidth, 4))  );			
			writer.WriteLine( string.Format( FORMAT, BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR, 
				GetColorStr( element.BackColor )  ) );

			//ReadTemplate::ReadMultipleBgItem ignores the unkown keys + sub string (like BMP_ ,decode it manually
			if( element.Template != null )
			{
				// The BEGIN line is also a valid tag line, so BuildElement can read it as the
				// start of the nested element.
				writer.WriteLine( string.Format( FORMAT, GetElementTypeTag( element.Template.Type ), "BEGIN" ) ); 
				WriteElement( element.Template, writer );
				writer.WriteLine( string.Format( FORMAT, GetElementTypeTag( element.Template.Type ), "END" ) ); 
			}			
		}


		/// <summary>
		/// Reads the three parts in the order they are written. Each step only happens if the key
		/// before it matched, and postion advances past every line consumed.
		/// </summary>
		protected BgFileElement.MultipleBgItem  ReadElement(BgFileElement.MultipleBgItem element, 
			StringCollection template_image, ref int postion)
		{
			string param_name  = string.Empty; 
			string param_value = string.Empty; 
			if( ParseLine( template_image[postion], 
				ref param_name, ref param_value ) )
			{
				if( string.Compare( BG_MULTIPLE_LAYOUT_ITEM_RELATIVE_WIDTH, param_name,true,
					System.Globalization.CultureInfo.InvariantCulture) == 0 )
				{
					element.RelativeWidth = CultureSupport.ToDouble( param_value );		
					postion++;
					if( ParseLine( template_image[postion], 
						ref param_name, ref param_value ) )
					{
						if( string.Compare( BG_MULTIPLE_LAYOUT_ITEM_BACK_COLOR, param_name,
							true, System.Globalization.CultureInfo.InvariantCulture) == 0 )
						{
							element.BackColor = GetColorFromStr( param_value );
							postion++;
							// On the "TAG = BEGIN" line, BuildElement creates the nested element
							// and steps past it. ReadElement then stops at "TAG = END", because
							// GetTag also turns that line into an element tag.
							if( ( element.Template = BuildElement( template_image, 
								ref postion ) ) != null )
							{
								ReadElement( element.Template, template_image, ref postion );
								// Steps over the "TAG = END" line.
								postion++;
							}											
						}
					}
				}									
			}
			return element;
		}

		//returns if the line has legal format
		protected static bool ParseLine( string line, 
			ref string param_name, ref string param_value )
		{
			// Returns false for null, blank, or lines without '='. In those cases the ref outputs
			// are left untouched.
			bool retVal = false;
			if( ( retVal = ( line != null ) ) )
			{
				if( retVal = (line.Trim() != string.Empty) )
				{
					// Splits on the first '=' only, so "TEXT_VALUE = a=b" gives the name
					// TEXT_VALUE and the value "a=b".
					string[] params_arr = line.Split( new char[] {'=' }, 2 );
					if( ( retVal = ( params_arr.GetLength(0) >= 2 ) ) )
					{
						param_name  = params_arr[0].Trim();
						param_value = params_arr[1].Trim();
					}//if(with '=')
				}//if(not empty line)
			}//if( Not null )
			return retVal;
		}

		/// <summary>
		/// Consumes lines until the end of the list or the next element tag, and leaves postion on
		/// that tag. Between RTF_BEGIN and RTF_END, lines are appended to the RTF text instead of
		/// parsed as keys.
		/// </summary>
		protected TmplFileElement ReadElement(TmplFileElement element, StringCollection template_image,
			ref int postion)
		{
			string param_name  = string.Empty; 
			string param_value = string.Empty; 
			bool readRtf = false;

			while( postion < template_image.Count &&
				GetElementTypeFromTag( template_image[postion] ) == TmplFileElement.ElTypes.None )
			{
				// Every RTF line is appended with Environment.NewLine, so line breaks are
				// normalised to the platform's form.
				if( readRtf )
				{
					if( (readRtf = ( string.Compare( template_image[postion], 
						RTF_END ) != 0  )) )
					{
						((RTFTextInstance)element).Text += template_image[postion] + Environment.NewLine;
					}
				}
				else
				{
					if( !(readRtf = ( string.Compare( template_image[postion], 
						RTF_BEGIN ) == 0 )) )
					{
						// Resetting first means a line without '=' leaves an empty name, which
						// matches no key and is skipped.
						param_name = string.Empty;
						param_value = string.Empty;
						ParseLine( template_image[postion], 
							ref param_name, ref param_value );

						try
						{
							// Common keys are checked first and apply to every type. PIC_EDIT_TYPE
							// is the one key matched case-sensitively.
							if( string.Compare( param_name, PIC_LEFT, true ) == 0 )
								element.LeftReal = CultureSupport.ToDouble( param_value );
							else if( string.Compare( param_name, PIC_TOP, true ) == 0 )
								element.TopReal = CultureSupport.ToDouble( param_value );
							else if( string.Compare( param_name, PIC_WIDTH, true ) == 0 )
								element.WidthReal = CultureSupport.ToDouble( param_value );
							else if( string.Compare( param_name, PIC_HEIGHT, true ) == 0 )
								element.HeightReal = CultureSupport.ToDouble( param_value );
							else if( string.Compare( param_name, PIC_ROTATE, true ) == 0 )
								element.Rotate = System.Convert.ToInt32( param_value );
							else if( string.Compare( param_name, PIC_EFFECT, true ) == 0 )
								element.Effect = param_value;
							else if( string.Compare( param_name, PIC_ORDER, true ) == 0 )
								element.Order = System.Convert.ToInt32( param_value );
							else if( string.Compare( param_name, PIC_MASK_FILE, true ) == 0 )
								element.Mask = param_value;
							else if( string.Compare( param_name, PIC_TRIM, true ) == 0 )
								element.Trim = (AutoTrimTypes) System.Convert.ToInt32( param_value );
							else if( string.Compare( param_name, PIC_OPACITY, true ) == 0 )
								element.Opacity = System.Convert.ToInt32( param_value );
							else if( string.Compare( param_name, PIC_EDIT_TYPE, false ) == 0 )
								element.EditType = (EditTypes) System.Convert.ToInt16( param_value );
							else
							{
								// Keys not shared by all types are matched against the element's
								// own type. Unknown keys are ignored.
								switch( element.Type )
								{
									case TmplFileElement.ElTypes.Pic :
									{				
										//is it import to use case sensitive?
										PicInstance pic_element = (PicInstance) element; 
										if( string.Compare( param_name, PIC_ACTION, true ) == 0 )
											pic_element.Actions.Add( param_value );
										else if( string.Compare( param_name, PIC_FILE_NAME, true ) == 0 )
											pic_element.FileName = param_value;
										else if( string.Compare( param_name, PIC_FRAME_NAME, true ) == 0 )
											pic_element.FrameName = param_value;					
										else if( string.Compare( param_name, PIC_FRAME_BORDER, true ) == 0 )
											pic_element.FrameBorder = CultureSupport.ToDouble( param_value );
										else if( string.Compare( param_name, PIC_FRAME_BORDER_COLOR, true ) == 0 )
											pic_element.FrameBorderColor = GetColorFromStr( param_value );
										else if( string.Compare( param_name, PIC_FRAME_BORDER_AUTO_TRIM, true ) == 0 )
											pic_element.FrameBorderAutoTrim = 
												(AutoTrimTypes) System.Convert.ToInt32( param_value );
										else if( string.Compare( param_name, PIC_FRAME_TRANSPARENT_COLOR, true ) == 0 )
											pic_element.TransparentColor = GetColorFromStr( param_value);
										else if( string.Compare( param_name, PIC_FRAME_METHOD, true ) == 0 )
											pic_element.FrameMethod = (FrameMethod) System.Convert.ToInt32( param_value );
										else if( string.Compare( param_name, PIC_BG_COLOR, true ) == 0 )
											pic_element.BackColor = GetColorFromStr( param_value);
										break;
									}
									case TmplFileElement.ElTypes.Txt :
									{
										TxtInstance txt_element = (TxtInstance) element; 
						
										if( string.Compare( param_name, TEXT_VALUE, true ) == 0 )
											txt_element.Text = param_value;
										else if( string.Compare( param_name, TEXT_RIGHT_TO_LEFT, true ) == 0 )
											txt_element.RightToLeft = Str2Bool(param_value);
										else if( string.Compare( param_name, TEXT_FONT, true ) == 0 )
											txt_element.Font = GetFontFromStr( param_value );
										else if( string.Compare( param_name, TEXT_FORE_COLOR, true ) == 0 )
											txt_element.ForeColor = GetColorFromStr( param_value );
										else if( string.Compare( param_name, TEXT_BACK_COLOR, true ) == 0 )
											txt_element.BackColor = GetColorFromStr( param_value );
										else if( string.Compare( param_name, TEXT_AUTO_FONT_SIZE, true ) == 0 )
											txt_element.AutoFontSize = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_BARCODE, true ) == 0 )
											txt_element.Barcode = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_MULTILINE, true ) == 0 )
											txt_element.MultiLine = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_CUT_TO_FIT, true ) == 0 )
											txt_element.CutToFit = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_ALIGN, true ) == 0 )
											txt_element.Alignment = (TextAlignTypes) System.Convert.ToInt32( param_value );
										else if( string.Compare( param_name, TEXT_ORIENTATION, true ) == 0 )
										{
											//all here is strange
											//instead of read(write) 'rotate'. (the behaviour in Enterprise),
											//Create a TemplateOrientation function, and under WriteTemplate, check 
											//if ((c.TextOrient - 90)%180 == 0)
											//c.rotate = c.textwidth;
											//c.textwidth = c.textheight;
											//c.textheight = c.rotate

											switch( (TextOrientTypes) System.Convert.ToInt32( param_value )) 
											{
												// The older orientation value becomes a rotation in
												// degrees: Normal 0, TopDown 90, BackToFront 180,
												// DownTop 270. Other values leave Rotate unchanged.
												case TextOrientTypes.Normal : 
													txt_element.Rotate = 0; //ORIENT_NONE
													break;
												case TextOrientTypes.TopDown : //rotated 90
													txt_element.Rotate = 90; //ORIENT_HORIZONTAL
													break;
												case TextOrientTypes.BackToFront : //rotated 180
													txt_element.Rotate = 180; //ORIENT_VERTICAL
													break;
												case TextOrientTypes.DownTop : //rotated 270
													txt_element.Rotate = 270; //ORIENT_HORIZONTAL_REVERSED
													break;
											}
										}
										else if( string.Compare( param_name, TEXT_BARCODE_TYPE, true ) == 0 )
											txt_element.BarcodeType = param_value;
										//new implementation writes TEXT_BARCODE_ORIENTATION as 0,90,180,270 (rotation not_bool)
										else if( string.Compare( param_name, TEXT_BARCODE_ORIENTATION, true ) == 0 )
										{
											//and is supported for this writing...
											if( txt_element.Barcode )
											{
												// Only applied when Barcode is already true, so
												// TEXT_BARCODE must appear before this key in the
												// element.
												txt_element.Rotate = System.Convert.ToInt32( param_value );
												//added support for barcodes in minitemplates with different
												//main template orientation.
												if( txt_element.Rotate == 90 || txt_element.Rotate == 270 )
												{
													// For 90 and 270, width and height are swapped while
													// the center stays fixed. Example: width 4, height
													// 2, left 10, top 5 become width 2, height 4, left
													// 11, top 4; the center stays at (12, 6).
													double tmp = txt_element.HeightReal;
													txt_element.HeightReal = txt_element.WidthReal;
													txt_element.WidthReal = tmp;
													txt_element.LeftReal -= (txt_element.WidthReal - txt_element.HeightReal)/2.0;
													txt_element.TopReal -= (txt_element.HeightReal - txt_element.WidthReal)/2.0;
												}
											}
										}
										else
											if( string.Compare( param_name, TEXT_BARCODE_DRAW_BORDER, true ) == 0 )
											txt_element.DrawBarcodeBorder = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_BARCODE_AUTO_WIDTH, true ) == 0 )
											txt_element.BarcodeAutoWidth = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_BARCODE_AUTO_WIDTH_ZOOM, true ) == 0 )
											txt_element.BarcodeAutoWidthZoom = CultureSupport.ToDouble( param_value );
										else if( string.Compare( param_name, TEXT_SHADOW, true ) == 0 )
											txt_element.Shadow = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_SHADOW_COLOR, true ) == 0 )
											txt_element.ShadowColor = GetColorFromStr( param_value );
										else if( string.Compare( param_name, TEXT_SHADOW_OFFSET_X, true ) == 0 )
											txt_element.ShadowOffsetX = System.Convert.ToInt32( param_value );
										else if( string.Compare( param_name, TEXT_SHADOW_OFFSET_Y, true ) == 0 )
											txt_element.ShadowOffsetY = System.Convert.ToInt32( param_value );
										else if (string.Compare(param_name, TEXT_IS_FOLD_TEXT_ELEMENT, true) == 0)
										{
											txt_element.IsFoldTextElement = Str2Bool(param_value);
										}
				
										break;

									}
									case TmplFileElement.ElTypes.Bmp :
									case TmplFileElement.ElTypes.Stamp :
									{
										BmpInstance bmp_element = (BmpInstance) element; 
						
										// BG_PATH is stored as written, usually a bare file name
										// that is resolved later against the template folder.
										if( string.Compare( param_name, BG_PATH, true ) == 0 )
											bmp_element.Path = param_value;
										else if( string.Compare( param_name, BG_TRANSPARENT, true ) == 0 )
											bmp_element.Transparent = Str2Bool( param_value );
										else if( string.Compare( param_name, BG_TRANSPARENT_COLOR, true ) == 0 )
											bmp_element.TransparentColor = GetColorFromStr( param_value );
										else if( string.Compare( param_name, PIC_BG_COLOR, true ) == 0 )
											bmp_element.BackColor = GetColorFromStr( param_value);
										else if( string.Compare( param_name, PIC_ACTION, true ) == 0 )
											bmp_element.Actions.Add( param_value );

										break;
									}
									case TmplFileElement.ElTypes.Template :
									{
										TemplateInstance template_element = (TemplateInstance) element; 
						
										// TEMPLATE_ORIENTATION is taken directly as a rotation in
										// degrees.
										if( string.Compare( param_name, TEMPLATE_NAME, true ) == 0 )
											template_element.Name = param_value;
										else if( string.Compare( param_name, TEMPLATE_TYPE, true ) == 0 )
											template_element.TemplateType = Str2TemplateType( param_value );

										//new implementation stores this as an integer rotation, and not orientation
										//goes to rotate
										else if( string.Compare( param_name, TEMPLATE_ORIENTATION, true ) == 0 )
											template_element.Rotate = System.Convert.ToInt32( param_value );
										break;
									}
									case TmplFileElement.ElTypes.Block :
									{
										break;
									}
									case TmplFileElement.ElTypes.Enlarge :
									{
										break;
									}
									case TmplFileElement.ElTypes.Grid :
									{
										break;
									}
									case TmplFileElement.ElTypes.CompositeItem :
									{
										break;
									}
									case TmplFileElement.ElTypes.RTFItem :
									{
										// TEXT_SIMPLE is written for RTF items but is not read
										// back here.
										if( string.Compare( param_name, TEXT_AUTO_FONT_SIZE, true ) == 0 )
											((RTFTextInstance)element).AutoFont = Str2Bool( param_value );
										else if( string.Compare( param_name, TEXT_ALIGN, true ) == 0 )
											((RTFTextInstance)element).TextAlignCenter  =
												System.Convert.ToInt32( param_value ) == 1;
										else if( string.Compare( param_name, TEXT_IS_FOLD_TEXT_ELEMENT, true ) == 0 )
											((RTFTextInstance)element).IsFoldTextElement = Str2Bool( param_value );

										break;
									}
								}//switch
							}//else
						}
						catch( Exception exception)
						{
							// A bad value only skips this key. Reading continues with the next
							// line, and the message stays in LastError.
							m_lastError = exception.Message;
						}
					}//if no rtf begin
				}//if not readrtf
				// Runs for every line, including RTF markers and text, so the loop always moves
				// forward.
				postion++;
			}//while
			return element;
		}

		/// <summary>
		/// Checks that the element orders form exactly 0..n-1. If they do, it returns false and
		/// changes nothing. Otherwise it renumbers: read-only elements get the highest orders and
		/// editable elements the lowest, then it returns true.
		/// </summary>
		private bool ElementOrderBugFixed()
		{
			// If n orders cover all n slots, none can repeat, so this check also rules out
			// duplicates.
			bool ordersComplete = true;
			for( int order = 0; order < Elements.Count; order++ )
			{
				bool found = false;
				for( int j = 0; j < Elements.Count; j++ )
				{
					TmplFileElement element = (TmplFileElement) Elements[j];
					if( element.Order == order )
					{
						found = true;
						break;
					}
				}
				if( !found )
				{
					ordersComplete = false;
					break;
				}
			}

			if( ordersComplete )
				return false;

			// Read-only elements take orders from n-1 downward, in list order. Example: three
			// elements with orders 0, 0, 2 lack 1; with edit types Write, ReadOnly, Write, the
			// result is 0, 2, 1.
			int nextOrder = Elements.Count - 1;
			for( int i = 0; i < Elements.Count; i++ )
			{
				TmplFileElement element = (TmplFileElement) Elements[i];
				if( element.EditType == EditTypes.ReadOnly )
				{
					element.Order = nextOrder;
					nextOrder--;
				}
			}

			// Editable elements take orders from 0 upward, filling the slots below the read-only
			// ones.
			nextOrder = 0;
			for( int i = 0; i < Elements.Count; i++ )
			{
				TmplFileElement element = (TmplFileElement) Elements[i];
				if( element.EditType != EditTypes.ReadOnly )
				{
					element.Order = nextOrder;
					nextOrder++;
				}
			}
			return true;
		}
		#endregion

		/// <summary>
		/// Loads a background or stamp image only for a relative path that exists in the template
		/// folder. A rooted path, or a missing file, leaves Image unchanged.
		/// </summary>
		protected static void BuildBmpElementImage( BmpInstance element, string template_dir )
		{
			if( !Path.IsPathRooted( element.Path ) )
			{
				string path = Path.Combine( template_dir, element.Path );
				if( File.Exists( path ) )
				{
					// The bytes are read fully first, so the file itself is not kept open while
					// the image is in use.
					MemoryStream bmp_stream = new MemoryStream( File.ReadAllBytes( path ) );
					element.Image = Image.FromStream( bmp_stream );
					// Turns every pixel of TransparentColor into a transparent pixel.
					if( element.Transparent )
						((Bitmap)element.Image).MakeTransparent( element.TransparentColor );
				}
			}
		}

		/// <summary>
		/// Only Picture and Frame backgrounds have an image file. Either file name is reduced to
		/// its name and looked up in the template folder.
		/// </summary>
		protected static void BuildBgElementImage( BgFileElement element, string template_dir )
		{
			if( element.Type == BgFileElement.BgType.Picture ||
				element.Type == BgFileElement.BgType.Frame )
			{
				string path = Path.GetFileName( ( ( element.Type == BgFileElement.BgType.Picture ) ? 
					element.BgPicture : element.FrameFilename ) );
				path = Path.Combine( template_dir, path );

				if( File.Exists( path ) )
				{
					element.Image = BuildBgElementImage( path );
				}
			}
		}
		/// <summary>
		/// Returns null for a missing file or an image that fails to load, instead of throwing.
		/// </summary>
		public static Image BuildBgElementImage( string image_path )
		{
			Image img = null;
			try
			{
				if( File.Exists( image_path ) )
				{
					MemoryStream bkg_stream = new MemoryStream( File.ReadAllBytes( image_path ) );
					// Loading from a memory copy means the file on disk is not kept open. True
					// asks the library to apply the image's embedded color management.
					img = Image.FromStream( bkg_stream, true );
				}
			}
			catch
			{
				img = null;
			}

			return img;
		}
	}
}
