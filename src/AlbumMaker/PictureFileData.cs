namespace AlbumMaker
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Threading;
    using System.Runtime.InteropServices;
	using System.Globalization;
	using System.Collections.Generic;
	using AlbumMaker.Utils;

	/// <summary>
	/// Summary description for PictureFileData.
	/// </summary>
	public class PictureFileData
	{
		[DllImport("VCMPhotoLib.dll", CharSet=CharSet.Unicode)]
        static extern bool VCMPhoto_GetImageFileDimensions( string imagePath, ref int byteDepth, ref int w, ref int h );
        
		[DllImport("VCMPhotoLib.dll", CharSet=CharSet.Unicode)]
        static extern int VCMPhoto_GetImageFileType( string imagePath );
        
		[DllImport("VCMPhotoLib.dll", CharSet=CharSet.Unicode)]
        static extern bool VCMPhoto_ValidateFileName( string fileName );

		#region [....] private fields 

		private static string[] m_pictureFileExtentions = new string[]{".bmp", ".jpg", ".jpeg", ".tif", ".tiff"};
		private static CaseInsensitiveComparer m_caseInsensitiveComparer = new CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture);
		
		private static long MB = 1048576;
		private static long MAX_BYTE_NUMBER = 30*MB;

		private static string m_incorrectFileThumbnail = "incorrectFormatFile.jpg";
		private static string m_incorrectNameThumbnail = "incorrectName.jpg";
		private static string m_hugeFileThumbnail = "hugeFile.jpg";
		private static string m_macFileThumbnail = "macintoshFile.jpg";

		private static string m_resourcesFolder = string.Empty;
		private static bool m_firstTime = true;
		#endregion [....] private fields

		#region [....] public fields 
		/// <summary>
		/// Previous image full file name.
		/// </summary>
		protected string m_path = string.Empty;
		/// <summary>
		/// Current image file name.
		/// </summary>
		protected string m_adjustedFileName = string.Empty;
		/// <summary>
		/// Is image located in shared folder or not.
		/// </summary>
		protected bool m_isSharedFile = false;

		/// <summary>
		/// Picture server id.
		/// </summary>
		protected string m_id = string.Empty;
		/// <summary>
		/// Specifies picture label. For proper xml-Serialization should be public
		/// </summary>
		protected string m_label = string.Empty;
		/// <summary>
		/// Picture Uri on server.
		/// </summary>
		protected string m_imageUri = string.Empty;
		/// <summary>
		/// Picture thumanail Uri on server.
		/// </summary>
		protected string m_thumbnailUri = string.Empty;

		protected int m_imageWidth = 0;

		protected int m_imageHeight = 0;
		#endregion [....] public fields

		#region [....]  public methods 
		public PictureFileData()
		{
			m_path = string.Empty;
			m_adjustedFileName = string.Empty;
			m_isSharedFile = false;
			// Server-side stuff	
			m_id = string.Empty;
			m_label = string.Empty;
			m_imageUri = string.Empty;
			m_thumbnailUri = string.Empty;
			m_imageWidth = 0;
			m_imageHeight = 0;
		}
		#endregion [....] public methods 

		#region [....]  public properties 
		public static string ResourcesFolder
		{
			get { return PictureFileData.m_resourcesFolder; }
			set { PictureFileData.m_resourcesFolder = value; }
		}
		/// <summary>
		/// Previous image full file name.
		/// </summary>
		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}

		/// <summary>
		/// Current image file name.
		/// </summary>
		public string AdjustedFileName
		{
			get { return m_adjustedFileName; }
			set { m_adjustedFileName = value; }
		}

		/// <summary>
		/// Is image located in shared folder or not.
		/// </summary>
		public bool IsSharedFile
		{
			get { return m_isSharedFile; }
			set { m_isSharedFile = value; }
		}
		public static string IncorrectFileThumbnail
		{
			get { return System.IO.Path.Combine(PictureFileData.m_resourcesFolder, PictureFileData.m_incorrectFileThumbnail); }
		}
		public static string IncorrectNameThumbnail
		{
			get { return System.IO.Path.Combine(PictureFileData.m_resourcesFolder, PictureFileData.m_incorrectNameThumbnail); }
		}
		public static string HugeFileThumbnail
		{
			get { return System.IO.Path.Combine(PictureFileData.m_resourcesFolder, PictureFileData.m_hugeFileThumbnail); }
		}
		public static string MacFileThumbnail
		{
			get { return System.IO.Path.Combine(PictureFileData.m_resourcesFolder, PictureFileData.m_macFileThumbnail); }
		}
		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization
		/// </summary>
		public string ImageUri 
		{
			get { return m_imageUri; }
			set { m_imageUri = value; }
		}

		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization    
		/// </summary>
		public string ThumbnailUri 
		{
			get { return m_thumbnailUri; }
			set { m_thumbnailUri = value; }
		}
        
		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization
		/// </summary>
		public int ImageHeight 
		{
			get { return m_imageHeight; }
			set { m_imageHeight = value; }
		}

		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization
		/// </summary>
		public int ImageWidth 
		{
			get { return m_imageWidth; }
			set { m_imageWidth = value; }
		}

		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization
		/// </summary>
		public string Id 
		{
			get { return m_id;  }
			set { m_id = value; }
		}

		/// <summary>
		/// We need this property for server-side identification of the picture
		/// Should be public for xml-serialization
		/// </summary>
		public string Label 
		{
			get { return m_label;  }
			set { m_label = value; }
		}
		#endregion [....] public properties 

		#region [....]  public static methods
		public static bool CheckPictureFileExtention(string path)
		{
			if (m_firstTime)
			{
				m_firstTime = false;
				
				// Sort array of the picture file extention for binary search
				Array.Sort(m_pictureFileExtentions, 0, m_pictureFileExtentions.Length, m_caseInsensitiveComparer);
			}

			bool result = false;

			if (result = !string.IsNullOrEmpty(path))
			{
				string extention = string.Empty;
				
				if (result = !string.IsNullOrEmpty(extention = System.IO.Path.GetExtension(path)) )
				{
					result = (Array.BinarySearch(m_pictureFileExtentions, extention, m_caseInsensitiveComparer) >= 0);
				}
			}

			return result;
		}
		private static bool IsMacFile(string path)
		{
			return System.IO.Path.GetFileName(path)[0] == '.';
		}

		private static bool IsHugeFile(string path)
		{
			System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
			
			return fileInfo.Length > PictureFileData.MAX_BYTE_NUMBER;
		}

		enum MT_FileTypes : int
		{
			/*< Unknown file type. */
			MT_FileType_None=0,
			/*< Microsoft windows bitmap. */
			MT_FileType_Bmp=1,
			/*< JPEG image. */
			MT_FileType_Jpg=3,
			/*< PNG image. */
			MT_FileType_Png=4,
			/*< TIFF image. */
			MT_FileType_Tif=6
		}

		public enum PictureFileState : int
		{
			None,
			ValidFile,
			HugeFile,
			MacFile,
			IncorrectFile,
			IncorrectName
		}
        
		private static bool IsIncorrectFile(string path)
		{
			int format = PictureFileData.VCMPhoto_GetImageFileType(path);
			
			return format != (int) PictureFileData.MT_FileTypes.MT_FileType_Jpg;
		}
        private static  bool IsIncorrectFileName(string path)
		{
			bool result = true;

			for (int i= 0; i < 5; ++i)
			{
				try
				{
					result = !PictureFileData.VCMPhoto_ValidateFileName(path);
				}
				catch(Exception exc)
				{
					string msg = exc.Message;
					Thread.Sleep(50);
					continue;
				}

				break;
			}
				
			return result;
		}
		public static PictureFileData.PictureFileState CheckPictureFileState(string path)
		{
			PictureFileData.PictureFileState result = PictureFileData.PictureFileState.None;
			
			try
			{
				if(!string.IsNullOrEmpty(path))
				{
					if (System.IO.File.Exists(path))
					{
						if (IsMacFile(path))
							result = PictureFileState.MacFile;
						else 
						if (IsIncorrectFileName(path))
							result = PictureFileState.IncorrectName;
						else 
						if (IsHugeFile(path)) 
							result = PictureFileState.HugeFile;
						else 
							result = PictureFileState.ValidFile;
					}
				}
			}
			catch(Exception exc)
			{
				GeneralUtils.OnException(exc);
				result = PictureFileState.None;
			}
			
			return result;
		}
		public static string ReplaseNonPrintableAndInvalindCharacters(string fileName)
		{
			
			string resultString = string.Empty;


			for (int i = 0; i < fileName.Length; i++)
			{
				resultString += IsValidChar(fileName[i]) ? fileName[i] : DEFAULT_CHAR;
			}

			return resultString;

		}

		static char DEFAULT_CHAR = '_';
		protected static List<char> m_invaldiFileNameChars = new List<char>(System.IO.Path.GetInvalidFileNameChars());
		private static bool IsValidChar(char ch) 
		{

			if (m_invaldiFileNameChars.Contains(ch))
				return false;
			if (Char.IsLetterOrDigit(ch))
				return true;
			if (Char.IsWhiteSpace(ch))
				return true;
			if (Char.IsSymbol(ch))
				return  (ch != '=');
			return (Char.IsPunctuation(ch));
		}

		static int FILE_NAME_WITHOUT_EXTENSION_MAX_LENGTH = 50;
		public static string FitFileName(string fileName)
		{
			if(System.IO.Path.GetFileNameWithoutExtension(fileName).Length > FILE_NAME_WITHOUT_EXTENSION_MAX_LENGTH)
				return fileName.Substring(0, FILE_NAME_WITHOUT_EXTENSION_MAX_LENGTH)  + System.IO.Path.GetExtension(fileName);
			else
				return fileName;
		}
		public static string MakeUniqueName(string fileName, string[] existingNames)
		{
			string uniqueName = fileName;

			if(null != existingNames)
			{
				string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);
				string extension = System.IO.Path.GetExtension(fileName);

				Array.Sort(existingNames, m_caseInsensitiveComparer);
				
				int postfix = 1;
				
				while(Array.BinarySearch(existingNames, uniqueName, m_caseInsensitiveComparer) >= 0)
					uniqueName = string.Format("{0} ({1}){2}", fileNameWithoutExtension, postfix++, extension);
			}

			return uniqueName;
		}
		
		public static string AdjustPictureFileName(string path, string[] existingNames)
		{
			return MakeUniqueName(ReplaseNonPrintableAndInvalindCharacters(System.IO.Path.GetFileName(System.IO.Path.ChangeExtension(path, ".jpg")).Trim()), existingNames);
		}

		#endregion [....]  public static methods

	}
}
