/*
 * Specializes the single-template table handler for packages. The constructor fixes the template
 * type to Package, NewItem supplies PackageData objects, and the public methods forward unchanged
 * to the base template read, insert and update methods.
 */
using System.Data.Odbc;
using TelbeLia.Database;

namespace TelbeLia.Database
{
    public class DBPackage : DBTemplateSingle
    {
        public DBPackage(OdbcConnection MyConnection) : base(MyConnection, TelbeLia.Objects.TemplateSingleTypes.Package)
        {
        }

        public bool ReadPackage(TelbeLia.Objects.PackageData package)
        {
            return ReadTemplate(package);
        }

        public void ReadPackages(System.Collections.ArrayList list)
        {
            ReadTemplates(list);
        }

        /// <summary>
        /// Forwards both side lengths and the range, with a fixed 0 as the final ReadTemplates
        /// argument; results go into the caller's list.
        /// </summary>
        public void ReadPackages(double side1, double side2, double range, System.Collections.ArrayList list)
        {
            ReadTemplates(side1, side2, range, list, 0);
        }

        public long NewPackage(TelbeLia.Objects.PackageData package)
        {
            return NewTemplate(package);
        }

        public bool UpdatePackage(TelbeLia.Objects.PackageData package)
        {
            return UpdateTemplate(package);
        }

        protected override TelbeLia.Objects.TemplateData NewItem()
        {
            return new TelbeLia.Objects.PackageData();
        }
    }
}
