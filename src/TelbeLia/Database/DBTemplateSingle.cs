using System.Data.Odbc;
using System.Windows.Forms;
using TelbeLia.Objects;

namespace TelbeLia.Database
{
	/// <summary>
	/// This class contains the methods that deal with the
	/// Database
	/// frames
	/// composite
	/// package
	/// special photo
	/// </summary>
	public class DBTemplateSingle : DBTemplate
	{
		/// <summary>
		/// This construtor initializes private members of the class
		/// </summary>
		/// <param name="MyConnection">ODBC connection to be used by the class object</param>
		/// <param name="templateType">The template single type</param>
		public DBTemplateSingle(OdbcConnection MyConnection, TemplateSingleTypes templateType) : base(MyConnection)
		{
			this.m_tableName="special_photo";
			this.m_templateType=(int)templateType;

			//Init Outputtype for the current table
			if (m_templateType == 1)
			{
				m_outputType = OutputTypes.Package;
			}
			else if (m_templateType == 2)
			{
				m_outputType = OutputTypes.Special;
			}
			else
			{
				m_outputType = OutputTypes.Pictures;
			}
		}

		/// <summary>
		/// Returns an instance of the <code>TemplateData</code> table
		/// </summary>
		/// <returns>An instance of the <code>TemplateSingleData</code> object</returns>
		protected override TemplateData NewItem()
		{
			return new TemplateSingleData();
		}

		/// <summary>
		/// This method reads total number of the frames in the frames table
		/// </summary>
		/// <returns>Returns the total number of the frames</returns>
		public int GetFramesCount()
		{
			return GetCount();
		}
		
		/// <summary>
		/// This method reads total number of the special photos in the photo table
		/// </summary>
		/// <returns>Returns the total number of the special photos</returns>
		public int GetSpecialPhotosCount()
		{
			return GetCount();
		}

		/// <summary>
		/// This method reads total number of the templates in the package_template table
		/// </summary>
		/// <returns>Returns the total number of the templates</returns>
		public int GetPackagesCount()
		{
			return GetCount();
		}

		/// <summary>
		/// This method reads total number of the templates in the composite_template table
		/// </summary>
		/// <returns>Returns the total number of the templates</returns>
		public int GetCompositeCount()
		{
			return GetCount();
		}
	}
}
