
/*
 * Extends the list view builder so that setting a folder swaps in an index-page image builder that
 * reads from it.
 */
using TelbeLia.Objects;

namespace TelbeLia.Utilities {
    public class IndexPageListViewBuilder : ListViewBuilder {
        private string _index_pages_folder = string.Empty;

        public IndexPageListViewBuilder() {
        }

        public string IndexPageFolder {
            get {
                return _index_pages_folder;
            }
            set {
                _index_pages_folder = value;
                // Every assignment replaces any earlier image builder, even when the folder is
                // unchanged.
                _image_builder = new IndexPageImageBuilder();
                _image_builder.ImageFolder = _index_pages_folder;
            }
        }
    }
}
