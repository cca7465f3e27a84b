/*
 * Configures a thumbnail list view for one template type. The factory overrides choose the column
 * and item builders by that type: Special templates use SpecialColumnBuilder and
 * SpecialListViewItemBuilder, and every other type uses the TemplateSingleData builders. All types
 * share the same image builder. UpdateCommonData and Filter only act when the item builder held in
 * _listViewItem_builder is a SpecialListViewItemBuilder.
 */
using System;
using System.Windows.Forms;
using TelbeLia.Database;
using TelbeLia.Objects;


namespace TelbeLia.Utilities
{
    /// <summary>
    /// class to build template listviews
    /// </summary>
    public class TemplateSingleDataListViewBuilder : ThumbnailListViewBuilder
    {
        #region variables 
        /// <summary>
        /// Set only by the constructor. It decides what CreateColumnBuilder and
        /// CreateListViewItemBuilder return.
        /// </summary>
        private TemplateSingleTypes _type;
        #endregion

        #region properties
        public TemplateSingleTypes Type
        {
            get { return _type; }
        }
        #endregion

        #region constructor
        public TemplateSingleDataListViewBuilder(TemplateSingleTypes type): base()
        {
            _type = type;
        }
        #endregion

        #region new methods
        /// <summary>
        /// rereads the special photo types and sub segments, without own connection
        /// </summary>
        public bool UpdateCommonData()
        {
            // Returns true in every case, including non-Special types where nothing is reread.
            if (TemplateSingleTypes.Special == _type)
            {
                if (_listViewItem_builder is SpecialListViewItemBuilder)
                {
                    ((SpecialListViewItemBuilder)_listViewItem_builder).ReadSpecialPhotoTypes();
                    ((SpecialListViewItemBuilder)_listViewItem_builder).ReadSubSegments();
                }
            }

            return true;
        }

        protected override IColumnBuilder CreateColumnBuilder()
        {
            if (_type == TemplateSingleTypes.Special)
                return new SpecialColumnBuilder();
            else
                return new TemplateSingleDataColumnBuilder();
        }
        protected override IImageBuilder CreateImageBuilde()
        {
            return new TemplateSingleDataImageBuilder();
        }
        protected override IListViewItemBuilder CreateListViewItemBuilder()
        {
            if (_type == TemplateSingleTypes.Special)
                return new SpecialListViewItemBuilder();
            else
                return new TemplateSingleDataListViewItemBuilder();
        }


        /// <summary>
        /// For non-Special item builders, the getter returns null and the setter discards the
        /// value.
        /// </summary>
        public ISpecialPhotoDataFilter Filter
        {
            get
            {
                if (_listViewItem_builder is SpecialListViewItemBuilder)
                    return ((SpecialListViewItemBuilder)_listViewItem_builder).Filter;
                else
                    return null;
            }
            set
            {
                if (_listViewItem_builder is SpecialListViewItemBuilder)
                    ((SpecialListViewItemBuilder)_listViewItem_builder).Filter = value;
            }
        }
        #endregion
    }
}
