/*
 * Data objects for files and the image corrections attached to them. FileCorrection pairs a
 * FileCorrectTypes value with a text parameter and a lab-user flag. Its static helpers convert
 * between type names and enum values and split an action string "Name param" at its first space.
 * FileCorrectionList is an ArrayList with a typed Add and indexer; FileData carries an id, name,
 * folder, comment and a list of corrections, and JobFileData adds a copy count.
 */
using System;
using System.Collections;

namespace TelbeLia.Objects
{
	public class FileCorrection
	{
		/// <summary>
		/// These texts are the exact names TypeStrToInt accepts and TypeIntToStr returns; changing
		/// one changes which stored strings are recognised.
		/// </summary>
		public const string CURVE_STR = "Curve";
		public const string BWCURVES_STR = "BWCurves";
		public const string HSL_STR = "HSL";
		public const string UNSHARP_STR = "Unsharp";
		public const string REPLACECOLOR_STR = "ReplaceColor";
		public const string PRESET_STR = @"Preset";
		public const string COLORBALANCE_STR = "ColorBalance";
		public const string TRIM_STR = "Trim";
		public const string MANUAL_CROP_STR = "ManualCrop";
		public const string FLIP_STR = "Flip";
		public const string ROTATE_STR = "Rotate";
		public const string AUTOCONTRAST_STR = @"AutoContrast";
		public const string AUTOLEVELS_STR = "AutoLevels";
		public const string AUTOTRIM_STR = "AutoTrim";
		public const string FRAME_STR = @"Frame";
		public const string NO_FRAME_STR = "NoFrame";
		public const string P_AUTOTRIM_STR = "PersonalAutoTrim";
		public const string LEVELS_STR = "Levels";
		public const string GREEN_SCREEN_STR = "GreenScreen";

		protected FileCorrectTypes m_type;
		protected string m_param;
		protected bool m_labUser;

		public FileCorrection( )
		{
			m_type = FileCorrectTypes.EMPTY;
			m_param = "";
			m_labUser = false;
		}

		/// <summary>
		/// Copies all three fields; a null argument throws NullReferenceException.
		/// </summary>
		public FileCorrection( FileCorrection correct )
		{
			m_type = correct.m_type;
			m_param = correct.m_param;
			m_labUser = correct.m_labUser;
		}

		public FileCorrectTypes Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public string Param
		{
			get
			{
				return m_param;
			}
			set
			{
				m_param = value;
			}
		}

		public bool LabUser
		{
			get
			{
				return m_labUser;
			}
			set
			{
				m_labUser = value;
			}
		}

		/// <summary>
		/// Exact, case-sensitive match; anything else, including null, gives EMPTY, so "curve"
		/// gives EMPTY while "Curve" gives CURVE_ID.
		/// </summary>
		public static FileCorrectTypes TypeStrToInt( string type )
		{
			if ( type == CURVE_STR )
				return FileCorrectTypes.CURVE_ID;
			else if ( type == BWCURVES_STR )
				return FileCorrectTypes.BWCURVES_ID;
			else if ( type == HSL_STR )
				return FileCorrectTypes.HSL_ID;
			else if ( type == UNSHARP_STR )
				return FileCorrectTypes.UNSHARP_ID;
			else if( type == REPLACECOLOR_STR )
				return FileCorrectTypes.REPLACECOLOR_ID;
			else if( type == PRESET_STR )
				return FileCorrectTypes.PRESET_ID;
			else if( type == COLORBALANCE_STR )
				return FileCorrectTypes.COLORBALANCE_ID;
			else if( type == TRIM_STR )
				return FileCorrectTypes.TRIM_ID;
			else if( type == MANUAL_CROP_STR )
				return FileCorrectTypes.MANUAL_CROP_ID;
			else if( type == FLIP_STR )
				return FileCorrectTypes.FLIP_ID;
			else if( type == ROTATE_STR )
				return FileCorrectTypes.ROTATE_ID;
			else if( type == AUTOCONTRAST_STR )
				return FileCorrectTypes.AUTOCONTRAST_ID;
			else if( type == AUTOLEVELS_STR )
				return FileCorrectTypes.AUTOLEVELS_ID;
			else if( type == AUTOTRIM_STR )
				return FileCorrectTypes.AUTOTRIM_ID;
			else if( type == FRAME_STR )
				return FileCorrectTypes.FRAME_ID;
			else if( type == NO_FRAME_STR )
				return FileCorrectTypes.NO_FRAME_ID;
			else if( type == P_AUTOTRIM_STR )
				return FileCorrectTypes.P_AUTOTRIM_ID;
			else if( type == LEVELS_STR )
				return FileCorrectTypes.LEVELS_ID;
			else if( type == GREEN_SCREEN_STR )
				return FileCorrectTypes.GREEN_SCREEN_ID;
			else
				return FileCorrectTypes.EMPTY;
		}

		/// <summary>
		/// The reverse of TypeStrToInt; EMPTY or any unlisted value gives "". For each listed name
		/// s, TypeIntToStr(TypeStrToInt(s)) returns s.
		/// </summary>
		public static string TypeIntToStr( FileCorrectTypes type )
		{
			if( type == FileCorrectTypes.CURVE_ID )
				return CURVE_STR;
			else if( type == FileCorrectTypes.BWCURVES_ID )
				return BWCURVES_STR;
			else if( type == FileCorrectTypes.HSL_ID )
				return HSL_STR;
			else if( type == FileCorrectTypes.UNSHARP_ID )
				return UNSHARP_STR;
			else if( type == FileCorrectTypes.REPLACECOLOR_ID )
				return REPLACECOLOR_STR;
			else if( type == FileCorrectTypes.PRESET_ID )
				return PRESET_STR;
			else if( type == FileCorrectTypes.COLORBALANCE_ID )
				return COLORBALANCE_STR;
			else if( type == FileCorrectTypes.TRIM_ID )
				return TRIM_STR;
			else if( type == FileCorrectTypes.MANUAL_CROP_ID )
				return MANUAL_CROP_STR;
			else if( type == FileCorrectTypes.BWCURVES_ID )
				return BWCURVES_STR;
			else if( type == FileCorrectTypes.FLIP_ID )
				return FLIP_STR;
			else if( type == FileCorrectTypes.ROTATE_ID )
				return ROTATE_STR;
			else if( type == FileCorrectTypes.AUTOCONTRAST_ID )
				return AUTOCONTRAST_STR;
			else if( type == FileCorrectTypes.AUTOLEVELS_ID )
				return AUTOLEVELS_STR;
			else if( type == FileCorrectTypes.AUTOTRIM_ID )
				return AUTOTRIM_STR;
			else if( type == FileCorrectTypes.FRAME_ID )
				return FRAME_STR;
			else if( type == FileCorrectTypes.NO_FRAME_ID )
				return NO_FRAME_STR;
			else if( type == FileCorrectTypes.P_AUTOTRIM_ID )
				return P_AUTOTRIM_STR;
			else if( type == FileCorrectTypes.LEVELS_ID )
				return LEVELS_STR;
			else if( type == FileCorrectTypes.GREEN_SCREEN_ID )
				return GREEN_SCREEN_STR;
			else
				return "";
		}

		/// <summary>
		/// Returns the trimmed text after the first space, e.g. "Trim  10 20 " gives "10 20". A
		/// string with no space gives "", and a null action throws.
		/// </summary>
		public static string ParamFromAction( string action )
		{
			int index = action.IndexOf( " " );
			if( index == -1 )
				return "";

			string param = action.Substring( index+1, action.Length-index-1 );
			param = param.Trim();
			return param;
		}

		/// <summary>
		/// Reads the text before the first space, so a bare name with no space gives EMPTY: "Flip"
		/// gives EMPTY, while "Flip 1" gives FLIP_ID.
		/// </summary>
		public static FileCorrectTypes TypeFromAction( string action )
		{
			int index = action.IndexOf( " " );
			if( index == -1 )
				return FileCorrectTypes.EMPTY;

			return TypeStrToInt( action.Substring( 0, index ) );
		}
	}

	/// <summary>
	/// The typed Add is an overload and the indexer hides the base one, so an item added through an
	/// ArrayList reference can be any object, and the typed indexer then throws
	/// InvalidCastException on it.
	/// </summary>
	public class FileCorrectionList : System.Collections.ArrayList
	{
		public FileCorrectionList( )
		{
		}

		public int Add( FileCorrection file )
		{
			return base.Add( file );
		}

		public new FileCorrection this[int index]
		{
			get
			{
				return (FileCorrection)base[index];
			}
			set
			{
				base[index] = value;
			}
		}
	}

	/// <summary>
	/// String fields start empty rather than null and the id starts at 0.
	/// </summary>
	public class FileData
	{
		protected long m_id;
		protected string m_name;
		protected string m_folder;
		/// <summary>
		/// Created with the object and exposed through a get-only property; callers change this
		/// list in place. It is a plain ArrayList, not a FileCorrectionList.
		/// </summary>
		protected System.Collections.ArrayList m_corrections = new System.Collections.ArrayList( );
		protected string m_comment;
		protected bool m_commentApproved;

		public FileData( )
		{
			m_id = 0;
			m_name = "";
			m_folder = "";
			m_comment = "";
			m_commentApproved = false;
		}

		public long ID
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public string Folder
		{
			get
			{
				return m_folder;
			}
			set
			{
				m_folder = value;
			}
		}

		public bool CommentApproved
		{
			get
			{
				return m_commentApproved;
			}
			set
			{
				m_commentApproved = value;
			}
		}

		public string Comment
		{
			get
			{
				return m_comment;
			}
			set
			{
				m_comment = value;
			}
		}

		public ArrayList Corrections
		{
			get
			{
				return m_corrections;
			}
		}
	}

	public class JobFileData : FileData
	{
		/// <summary>
		/// Starts at 0; no range is enforced here.
		/// </summary>
		protected int m_copies;

		public JobFileData( )
		{
			m_copies = 0;
		}

		public int Copies
		{
			get
			{
				return m_copies;
			}
			set
			{
				m_copies = value;
			}
		}
	}
}
