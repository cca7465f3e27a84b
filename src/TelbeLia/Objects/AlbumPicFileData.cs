/*
 * Describes one album picture file kept in a low-resolution folder and an optional high-resolution
 * folder, or, when PhotoShareData is set, an image from the PhotoShareSDK service. Whether
 * PhotoShareData is null drives most properties. Shared files take their size and id from it.
 * Local files read their pixel size once from disk in CalculateSize and cache it, and Portrait
 * runs that calculation on every access.
 */
using System;
using System.Collections;
using System.IO;
using PhotoShareSDK;
using TelbeLia.Utilities.JavaScript;

namespace TelbeLia.Objects
{
	public class AlbumPicFileData : FileData
	{
        public string HighResFileLocation
        {
            // When m_highResFolder is empty, Path.Combine returns just the name.
            get { return System.IO.Path.Combine(m_highResFolder, m_name); }
        }
        public string LowResFileLocation
        {
            get { return System.IO.Path.Combine(m_folder, m_name); }
        }
		protected string m_orderNumber = string.Empty;
		protected ArrayList m_used = new ArrayList();
		protected int m_realWidth = 0;
		protected int m_realHeight = 0;
		protected string m_highResFolder = ""; //originalKeepFolder
		protected bool m_portrait = false;
		protected bool m_sizeCalculated = false;
		protected int m_maxSize = 0;
		protected int m_rotate = 0;

		private PhotoShare_Image_V2 m_PhotoShareData = null;

		public AlbumPicFileData(string name, string folder, string highRes)
		{
			m_name = name;
			m_folder = folder;
			m_highResFolder = highRes;
		}
		public bool IsInUse // check whether the picture file is in print group or not
		{
			get
			{
                // Asks a static configuration object by file name alone, so files with the same
                // name in different folders get the same answer.
                return ObdeVan.ObdeVan.Config.ImageInUseCtrl.IsImageInUse(m_name);
			}
		}
		public ArrayList Used // number of usages
		{
			get { return m_used; }
			set { m_used = value; }
		}
		public int MaxSize
		{
			get { return m_maxSize; }
			set { m_maxSize = value; }
		}
		public bool Portrait
		{
			get
			{
				CalculatePortrait();
				return m_portrait;
			}
		}
		/// <summary>
		/// For local files these stay 0 until CalculateSize succeeds or CopySize runs.
		/// </summary>
		public int RealWidth { get { return IsSharedFile ? PhotoShareData.ImageWidth : m_realWidth; } }
		public int RealHeight {get { return IsSharedFile ? PhotoShareData.ImageHeight : m_realHeight; }}
		
		public bool IsSharedFile { get { return (m_PhotoShareData != null); } }

		public string SharedFileId { get { return (IsSharedFile ? m_PhotoShareData.Id : string.Empty); } }
		public string ImageUri { get { return (IsSharedFile ? m_PhotoShareData.ImageUri : string.Empty); } }

		/// <summary>
		/// Unlike RealWidth and RealHeight, these give 0 for local files.
		/// </summary>
		public int ImageHeight { get { return (IsSharedFile ? m_PhotoShareData.ImageHeight : 0); } }
		public int ImageWidth { get { return (IsSharedFile ? m_PhotoShareData.ImageWidth : 0); } }

		/// <summary>
		/// Gets the rotation of the file,
		/// according transformations have been made.
		/// </summary>
		public int Rotate
		{
			get { return m_rotate; }
		}

		/// <summary>
		/// Takes the specified text and troncates
		/// a starting and terminating occurrence of the
		/// " character, if the text starts and ends with it.
		/// </summary>
		private static string UnquoteSpaces(string text)
		{
			// For example, "a b" with surrounding quotes becomes a b; text without both quotes is
			// returned unchanged.
			return text.StartsWith("\"") && text.EndsWith("\"") ?
				text.Substring(1, text.Length - 2) :
				text;
		}

		public string FileSharingToString()
		{
			// Serialises the shared image's WebData to JSON; local files give an empty string.
			if (m_PhotoShareData != null)
				return JavaScriptUtility.ConvertToJSON(m_PhotoShareData.WebData);
			else
				return string.Empty;
		}
  
		public int Rotate90(int addRotate)
		{
			return 0;
		}
        // whether the width of the non-rotate picture is larger than height
		public bool CalculatePortrait()
		{
			// m_portrait is assigned by CalculateSize only on the shared-file branch (width less
			// than height); CopySize is the only other place that sets it.
			return CalculateSize();
		}
        // read picture's width and height info from the picture file
		public bool CalculateSize()
		{
            // Shared files are recomputed on every call. Local files are read from disk until one
            // read succeeds, after which m_sizeCalculated skips the work.
            if (IsSharedFile)
            {
                m_portrait = (ImageWidth < ImageHeight);
                m_sizeCalculated = true;
            }
            else if (!m_sizeCalculated)
			{
				// Uses the high-resolution copy when its folder is set, otherwise the
				// low-resolution one. A missing file leaves m_sizeCalculated false, so a later
				// call tries again.
				string originalFileName = Path.Combine(string.IsNullOrEmpty(m_highResFolder) ? m_folder : m_highResFolder, m_name);
				if (File.Exists(originalFileName))
				{
					int originalW = 3;
					m_sizeCalculated = TelbeLia.Utilities.ImageManipulation.GetImageFileDimensions(originalFileName, ref originalW, ref m_realWidth, ref m_realHeight);
				}
			}
				

			return m_sizeCalculated;
		}
		public void CopySize(AlbumPicFileData file)
		{
			// Copies the cached size and orientation from another instance and marks this one
			// calculated, so CalculateSize will not read the disk for a local file.
			m_realWidth = file.m_realWidth;
			m_realHeight = file.m_realHeight;
			m_portrait = file.m_portrait;
			m_sizeCalculated = true;
		}

		public PhotoShare_Image_V2 PhotoShareData
		{
			get { return m_PhotoShareData; }
			set { m_PhotoShareData = value; }
		}
	}
}
