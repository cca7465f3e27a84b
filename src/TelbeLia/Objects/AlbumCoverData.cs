/*
 * Holds four strings describing a cover choice: material, texture, color and a picture file name.
 * Copy takes over another instance's values and IsEqual compares them.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TelbeLia.Objects
{
	/// <summary>
	/// Summary description for AlbumCoverData.
	/// </summary>
	public class AlbumCoverData
	{
		#region Members ( C )
		protected string m_material = "";
		protected string m_texture = "";
		protected string m_color= "";
		protected string m_pictureFileName = "";
		#endregion

		#region Getters-Setters ( C ) 
		public string Material { get { return m_material; } set { m_material = value; } }
		public string Texture { get { return m_texture; } set { m_texture = value; } }
		public string Color { get { return m_color; } set { m_color = value; } }
		public string PictureFileName { get { return m_pictureFileName; } set { m_pictureFileName = value; } }
		#endregion

		#region Construction ( C )
		public AlbumCoverData() {}

		public AlbumCoverData( AlbumCoverData coverData)
		{
			Copy(coverData);
		}
		#endregion
  
		#region Copy ( C ) 
		/// <summary>
		/// Assigns each of the four strings from data; strings are immutable, so later changes to
		/// either object's strings do not reach the other.
		/// </summary>
		public void Copy( AlbumCoverData data )
		{
			m_material = data.m_material;
			m_color= data.m_color;
			m_texture = data.m_texture;
			m_pictureFileName = data.m_pictureFileName;   
		}
		#endregion

		#region IsEqual ( C )
		public bool IsEqual( AlbumCoverData data )
		{
			// Uses string !=, an ordinal, case-sensitive value comparison, so "Red" and "red"
			// count as different colors and IsEqual returns false.
			if( m_material != data.m_material || m_color != data.m_color || 
				m_texture != data.m_texture || m_pictureFileName != data.m_pictureFileName )
				return false;

			return true;
		}
		#endregion

	}
}
