/*
 * Holds the name of one finishing method; Copy takes another instance's name and IsEqual compares
 * names with case-sensitive string equality.
 */
using System.Windows.Forms;

namespace TelbeLia.Objects
{
	/// <summary>
	/// Summary description for AlbumFinishingData.
	/// </summary>
	public class AlbumFinishingData
	{
		#region Members ( C )
		protected string m_name = "";
		#endregion

		#region Getters-Setters ( C ) 
		public string Name { get { return m_name; } set { m_name = value; } }
		#endregion

		#region Construction ( C )
		public AlbumFinishingData() {}

		/// <summary>
		/// Goes through Copy, so the new instance starts with data's name rather than the empty
		/// default.
		/// </summary>
		public AlbumFinishingData( AlbumFinishingData finishingData)
		{
			Copy(finishingData);
		}
		#endregion
  
		#region Copy ( C ) 
		public void Copy( AlbumFinishingData data )
		{
			m_name = data.m_name;
		}
		#endregion

		#region IsEqual ( C )
		public bool IsEqual( AlbumFinishingData data )
		{
			if( m_name != data.m_name  )
				return false;

			return true;
		}
		#endregion

	}
}
