/*
 * Specializes the single-template table handler for composites, using the Composite template type
 * and supplying CompositeData objects from NewItem.
 */
using System.Data.Odbc;
using TelbeLia.Database;

namespace TelbeLia.Database
{
    public class DBComposite : DBTemplateSingle
    {
        public DBComposite(OdbcConnection MyConnection) : base(MyConnection, TelbeLia.Objects.TemplateSingleTypes.Composite)
        {
        }

        protected override TelbeLia.Objects.TemplateData NewItem()
        {
            return new TelbeLia.Objects.CompositeData();
        }
    }
}
