/*
 * Holds the hot folder settings and reads and writes them as a flat text file of "NAME = value"
 * lines in UTF-16 (Encoding.Unicode). Fields start with defaults that stay when a key is missing.
 * ReadLocalConfig overwrites only the keys it finds, while WriteLocalConfig writes every key, so
 * reading a file this class wrote sets every field. Flags are stored as "1" or "0", and the check
 * interval is stored in seconds but held in milliseconds. Errors are shown in a message box,
 * written to debug output and reported as false.
 */
using System;
using System.Diagnostics ;
using System.IO;
using System.Windows.Forms;
using TelbeLia.Utilities ;
using CrossPlatform;

namespace TelbeLia.Files
{
	public class HotFolderLocalConfigFile
	{
		protected string m_fileName = "";
		
		protected string m_hotFolderPath = "";
		protected string m_ordersBaseFolder = "";
		/// <summary>
		/// Milliseconds; the default 180000 is 180 seconds, and the file holds seconds.
		/// </summary>
		protected int    m_checkTimer = 180000;
		protected bool   m_runOrderIfNoColorCorrect = true;
		protected bool   m_runOrderIfAutoColorCorrect = true;
		protected bool   m_runOrderIfProColorCorrect = false;
		protected bool   m_runOrderIfNotPayed = false;
		protected bool   m_albumOrders      = true;
		/// <summary>
		/// Stored in the file as is, with no unit conversion.
		/// </summary>
		protected int    m_thumbSize        = 800;
        protected bool   m_deleteZipAfterLoad   = false;
        /// <summary>
        /// Empty by default, which is also what the file holds when no folder is set.
        /// </summary>
        protected string m_moveZipToFolder      = "";
        protected string m_moveBadZipToFolder   = "";
		protected bool   m_ftpPay = false;
		protected string m_ftpPayDir = "";
		protected string m_ftpPayResultDir = "";

		public HotFolderLocalConfigFile( string fileName )
		{
			m_fileName = fileName;
		}

		public string HotFolderPath
		{
			get
			{
				return m_hotFolderPath;
			}
			set
			{
				m_hotFolderPath = value;
			}
		}

		public string OrdersBaseFolder
		{
			get
			{
				return m_ordersBaseFolder;
			}
			set
			{
				m_ordersBaseFolder = value;
			}
		}

		public int CheckTimer
		{
			get
			{
				return m_checkTimer;
			}
			set
			{
				m_checkTimer = value;
			}
		}

		public int ThumbSize
		{
			get
			{
				return m_thumbSize;
			}
			set
			{
				m_thumbSize = value;
			}
		}

		public bool RunOrderIfNoColorCorrect
		{
			get
			{
				return m_runOrderIfNoColorCorrect;
			}
			set
			{
				m_runOrderIfNoColorCorrect = value;
			}
		}

		public bool RunOrderIfAutoColorCorrect
		{
			get
			{
				return m_runOrderIfAutoColorCorrect;
			}
			set
			{
				m_runOrderIfAutoColorCorrect = value;
			}
		}

		public bool RunOrderIfProColorCorrect
		{
			get
			{
				return m_runOrderIfProColorCorrect;
			}
			set
			{
				m_runOrderIfProColorCorrect = value;
			}
		}

		public bool RunOrderIfNotPayed
		{
			get
			{
				return m_runOrderIfNotPayed;
			}
			set
			{
				m_runOrderIfNotPayed = value;
			}
		}

		public bool AlbumOrders
		{
			get
			{
				return m_albumOrders;
			}
			set
			{
				m_albumOrders = value;
			}
		}

		public bool FtpPay
		{
			get
			{
				return m_ftpPay;
			}
			set
			{
				m_ftpPay = value;
			}
		}

		public string FtpPayDir
		{
			get
			{
				return m_ftpPayDir;
			}
			set
			{
				m_ftpPayDir = value;
			}
		}

		public string FtpPayResultDir
		{
			get
			{
				return m_ftpPayResultDir;
			}
			set
			{
				m_ftpPayResultDir = value;
			}
		}

		public bool DeleteZipAfterLoad
		{
			get
			{
				return m_deleteZipAfterLoad;
			}
			set
			{
				m_deleteZipAfterLoad = value;
			}
		}

		public string MoveZipToFolder
		{
			get
			{
				return m_moveZipToFolder;
			}
			set
			{
				m_moveZipToFolder = value;
			}
		}

		public string MoveBadZipToFolder
		{
			get
			{
				return m_moveBadZipToFolder;
			}
			set
			{
				m_moveBadZipToFolder = value;
			}

        }

		/// <summary>
		/// Returns true after the whole file is read. Lines are handled in order, so a key given
		/// twice keeps its last value.
		/// </summary>
		public bool ReadLocalConfig()
		{
            try
            {
                // The file must be UTF-16; a missing file throws here and ends in the catch below.
                using( StreamReader sr = new StreamReader(m_fileName, System.Text.Encoding.Unicode) )
                {
				string line;
				while( ( line = sr.ReadLine( ) ) != null )
				{
					// Blank lines and lines without '=' are skipped, so stray text does not stop
					// the read.
					if( line == "")
						continue;

					// The split is at the first '=', so a value may contain '=', e.g.
					// "MOVE_ZIP_TO_FOLDER = a=b" gives the value "a=b".
					int sepPos = line.IndexOf( "=" );
					if( sepPos == -1 )
						continue;
					string name = line.Substring( 0, sepPos );
					string val = line.Substring( sepPos+1, line.Length-sepPos-1 );
					val = val.Trim( );
					name = name.Trim( );

					// Names match case-sensitively (ignoreCase false), and unknown names are
					// ignored. Only the exact value "1" sets a flag, so "true" clears it. A
					// non-numeric CHECK_EACH_X_SEC or THUMB_SIZE makes Convert.ToInt32 throw,
					// which ends the read with false and leaves the fields set by earlier lines
					// changed.
					if( string.Compare( "HOT_FOLDER", name, false ) == 0 )
						m_hotFolderPath = val;
					else if( string.Compare( "ORDERS_BASE_FOLDER", name, false ) == 0 )
						m_ordersBaseFolder = val;
					else if( string.Compare( "CHECK_EACH_X_SEC", name, false ) == 0 )
						m_checkTimer = Convert.ToInt32( val )*1000;
					else if( string.Compare( "THUMB_SIZE", name, false ) == 0 )
						m_thumbSize = Convert.ToInt32( val );
					else if( string.Compare( "RUN_IF_NO_COLOR_CORRECT", name, false ) == 0 )
						m_runOrderIfNoColorCorrect = val == "1" ? true : false;
					else if( string.Compare( "RUN_IF_AUTO_COLOR_CORRECT", name, false ) == 0 )
						m_runOrderIfAutoColorCorrect = val == "1" ? true : false;
					else if( string.Compare( "RUN_IF_PRO_COLOR_CORRECT", name, false ) == 0 )
						m_runOrderIfProColorCorrect = val == "1" ? true : false;
					else if( string.Compare( "RUN_IF_NOT_PAYED", name, false ) == 0 )
						m_runOrderIfNotPayed = val == "1" ? true : false;
					else if( string.Compare( "ALBUM_ORDERS", name, false ) == 0 )
						m_albumOrders = (val == "1" ? true : false);
					else if( string.Compare( "FTP_PAY", name, false ) == 0 )
						m_ftpPay = (val == "1" ? true : false);
					else if( string.Compare( "FTP_PAY_DIR", name, false ) == 0 )
						m_ftpPayDir = val;
					else if( string.Compare( "FTP_PAY_RESULT_DIR", name, false ) == 0 )
						m_ftpPayResultDir = val;
					else if( string.Compare( "DELETE_ZIP_AFTER_LOAD", name, false ) == 0 )
						m_deleteZipAfterLoad = (val == "1" ? true : false);
					else if( string.Compare( "MOVE_ZIP_TO_FOLDER", name, false ) == 0 )
						m_moveZipToFolder = val;
					else if( string.Compare( "MOVE_BAD_ZIP_TO_FOLDER", name, false ) == 0 )
						m_moveBadZipToFolder = val;
				}
				sr.Close( );
                }
			}
			catch( Exception e1 )
			{
				// Any open, read or number error lands here. Fields already parsed keep their new
				// values.
				MessageBox.Show( e1.Message, ApplicationTexts.Global.Text( 2 ) );
				Debug.WriteLine( e1.Message );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Replaces the whole file (append is false) in UTF-16 and writes every key in a fixed
		/// order.
		/// </summary>
		public bool WriteLocalConfig()
		{
			try
			{
				StreamWriter sw = new StreamWriter( m_fileName, false, System.Text.Encoding.Unicode );
				sw.WriteLine( string.Format( "{0} = {1}", "HOT_FOLDER"       , m_hotFolderPath         ) );
				sw.WriteLine( string.Format( "{0} = {1}", "ORDERS_BASE_FOLDER"       , m_ordersBaseFolder         ) );
				// Integer division to seconds, e.g. 90500 ms is written as 90, so the milliseconds
				// part is lost.
				sw.WriteLine( string.Format( "{0} = {1}", "CHECK_EACH_X_SEC" , m_checkTimer/1000       ) );
				sw.WriteLine( string.Format( "{0} = {1}", "RUN_IF_NO_COLOR_CORRECT", m_runOrderIfNoColorCorrect ? "1" : "0"  ) );
				sw.WriteLine( string.Format( "{0} = {1}", "RUN_IF_AUTO_COLOR_CORRECT", m_runOrderIfAutoColorCorrect ? "1" : "0"  ) );
				sw.WriteLine( string.Format( "{0} = {1}", "RUN_IF_PRO_COLOR_CORRECT", m_runOrderIfProColorCorrect ? "1" : "0"  ) );
				sw.WriteLine( string.Format( "{0} = {1}", "RUN_IF_NOT_PAYED"       , m_runOrderIfNotPayed ? "1" : "0" ) );
				sw.WriteLine( string.Format( "{0} = {1}", "THUMB_SIZE"      , m_thumbSize        ) );
				sw.WriteLine( string.Format( "{0} = {1}", "ALBUM_ORDERS"      , m_albumOrders ? "1" : "0"        ) );
				sw.WriteLine( string.Format( "{0} = {1}", "FTP_PAY"      , m_ftpPay ? "1" : "0"        ) );
				sw.WriteLine( string.Format( "{0} = {1}", "FTP_PAY_DIR"      , m_ftpPayDir ) );
				sw.WriteLine( string.Format( "{0} = {1}", "FTP_PAY_RESULT_DIR"      , m_ftpPayResultDir ) );
				sw.WriteLine( string.Format( "{0} = {1}", "DELETE_ZIP_AFTER_LOAD"      , m_deleteZipAfterLoad ? "1" : "0") );
				sw.WriteLine( string.Format( "{0} = {1}", "MOVE_ZIP_TO_FOLDER"      , m_moveZipToFolder) );
				sw.WriteLine( string.Format( "{0} = {1}", "MOVE_BAD_ZIP_TO_FOLDER"      , m_moveBadZipToFolder) );
				sw.Close( );
			}
			catch( Exception e1 )
			{
				// Same error handling as ReadLocalConfig; a false result may leave a partly
				// written file.
				MessageBox.Show( e1.Message, ApplicationTexts.Global.Text( 2 ) );
				Debug.WriteLine( e1.Message );
				return false;
			}

			return true;
		}

	}
}
