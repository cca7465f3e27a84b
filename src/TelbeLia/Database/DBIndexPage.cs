/*
 * Binds the index page table to the shared template data access layer. DBTemplateMany fixes the
 * table name, the contact-sheet output type and a template kind, and DBIndexPage passes its read,
 * create and count calls to the base class. The NewItem override supplies IndexPageData objects to
 * the base code.
 */
using System.Collections;

using System.Data.Odbc;

using TelbeLia.Objects;

namespace TelbeLia.Database
{
	#region DBTemplateMany

	public class DBTemplateMany : DBTemplate
	{

		#region constructor

    public DBTemplateMany(OdbcConnection MyConnection, TemplateManyTypes templateType)
      : base(MyConnection) 
    {
      m_tableName  = "Index_Page";
      m_outputType = OutputTypes.ContactSheet;
      // The enum is kept as its integer value in the base field.
      m_templateType = (int)templateType;
    }

		#endregion

	}

	#endregion

	#region DBIndexPage

	public class DBIndexPage : DBTemplateMany
	{

		#region constructor

    public DBIndexPage(OdbcConnection MyConnection)
      : base(MyConnection, TemplateManyTypes.Standard) {}

		#endregion

		#region public methods

    public bool ReadIndexPage(IndexPageData indexPage) 
    {
      return ReadTemplate(indexPage);
    }

    public void ReadIndexPages(ArrayList list) 
    {
      ReadTemplates(list);
    }
 
    public long NewIndexPage(IndexPageData indexPage) 
    {
      return NewTemplate(indexPage);
    }
 
    public int GetIndexPagesCount() 
    {
      return GetCount();
    }

		#endregion

		#region protected methods

    protected override TemplateData NewItem() 
		{
			return new IndexPageData();
		}

		#endregion
	}

	#endregion
}
