/*
 * Specialises ThumbnailListViewBuilder for index pages: its factory overrides return the
 * index-page column, item and image builders. Setting IndexPageFolder also writes the folder to
 * IndexPageFolder on the item and image builder types, which are reached through the type names
 * and so shared by all their instances.
 */
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    public class IndexPageListViewBuilder : ThumbnailListViewBuilder
    {
        public string  IndexPageFolder
        {
            get
            {
                return _index_page_folder;
            }
            set
            {
                // The chained assignment runs right to left: the field first, then the image
                // builder, then the item builder, all set to the same value.
                IndexPageListViewItemBuilder.IndexPageFolder = IndexPageImageBuilder.IndexPageFolder = _index_page_folder = value;
            }
        }

        public string _index_page_folder = string.Empty;

        protected override IColumnBuilder CreateColumnBuilder()
        {
            return new IndexPageColumnBuilder();
        }

        protected override IListViewItemBuilder CreateListViewItemBuilder()
        {
            return new IndexPageListViewItemBuilder();
        }

        protected override IImageBuilder CreateImageBuilde()
        {
            return new IndexPageImageBuilder();
        }
    }
}
