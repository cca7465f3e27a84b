/*
 * Describes one preview picture: the kind of entity it shows, the entity's name, and the picture's
 * file name and full path. Copy takes all four fields and IsEqual compares three of them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TelbeLia.Objects
{
	/// <summary>
	/// Summary description for PreviewPictureData.
	/// </summary>
	public class PreviewPictureData
	{
		#region Members ( C )
		/// <summary>
		/// Numbering starts at 1, so 0, the enum type's default, names no kind; the field below
		/// starts at Album instead.
		/// </summary>
		public enum PreviewPictureType { Album = 1, Material = 2, Texture = 3, Color = 4 }

		protected PreviewPictureType m_type = PreviewPictureType.Album;
		protected string m_entityName = "";
		protected string m_pictureFileName = "";
		protected string m_pictureFullPath = "";
		#endregion

		#region Getters-Setters ( C ) 
		public PreviewPictureType Type { get { return m_type; } set { m_type = value; } }
		public string EntityName { get { return m_entityName; } set { m_entityName = value; } }
		public string PictureFullPath { get { return m_pictureFullPath; } set { m_pictureFullPath = value; } }
		public string PictureFileName { get { return m_pictureFileName; } set { m_pictureFileName = value; } }
		#endregion

		#region Construction ( C )
		public PreviewPictureData() {}

		public PreviewPictureData( PreviewPictureData data )
		{
			Copy(data);
		}

		#endregion
  
		#region Copy ( C ) 
		public void Copy( PreviewPictureData data )
		{
			m_type = data.m_type;
			m_entityName = data.m_entityName;
			m_pictureFileName = data.m_pictureFileName;		
			m_pictureFullPath = data.m_pictureFullPath;
		}
		#endregion

		#region IsEqual ( C )
		public bool IsEqual( PreviewPictureData data )
		{
			// PictureFullPath takes no part in the comparison, so two pictures that differ only in
			// full path count as equal.
			if( m_type != data.m_type || m_entityName != data.m_entityName  || 
				m_pictureFileName != data.m_pictureFileName )
				return false;

			return true;
		}
		#endregion
	}
}
