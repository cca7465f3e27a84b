/*
 * Builds a four-column details layout on a ListView: thumbnail, name, width and height. Each
 * header gets a localized text and the same fixed width. A sorter orders the rows ascending by the
 * text of their name sub-item. The index properties chain from thumbnail at 0, so they give 0, 1,
 * 2 and 3. TemplateSingleDataListViewItemBuilder writes its sub-items at these same indices, and
 * the sorter reads the name index, so reordering the chain moves both the written data and the
 * sort key.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Objects;
using System.Windows.Forms;
using System.Collections;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// class to build listview columns
    /// </summary>
    public class TemplateSingleDataColumnBuilder : IColumnBuilder
    {
        /// <summary>
        /// Compares rows only by their name sub-item, using string.CompareTo, which follows the
        /// current culture rather than ordinal order.
        /// </summary>
        protected class ListViewItemSorter : IComparer
        {
            // refer all to the name column

            private string GetComparableString(object x)
            {
                // Non-ListViewItem objects and items with too few sub-items compare as an empty
                // string, so they sort before every non-empty name.
                string anyString = string.Empty;

                if (x is ListViewItem)
                {
                    ListViewItem item = (ListViewItem)x;
                    if (item.SubItems.Count > TemplateSingleDataColumnBuilder.IndexOfColumnName)
                        anyString = item.SubItems[TemplateSingleDataColumnBuilder.IndexOfColumnName].Text;
                }
                return anyString;
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                // The ListView calls this whenever it sorts, because BuildColumns installs this
                // sorter and sets Sorting to Ascending.
                return GetComparableString(x).CompareTo(GetComparableString(y));
            }
            #endregion
        }

        #region constants
        /// <summary>
        /// Applied unchanged to all four columns in BuildColumns.
        /// </summary>
        protected const int def_column_width = 80;
        #endregion

        #region properties

        public static string ColumnThumbnailText
        {
            get { return ApplicationTexts.Global.Text(5008); }
        }
        public static string ColumnNameText
        {
            get { return ApplicationTexts.Global.Text(5009); }
        }
        public static string ColumnWidth
        {
            get { return ApplicationTexts.Global.Text(5010); }
        }
        public static string ColumnHeightText
        {
            get { return ApplicationTexts.Global.Text(5011); }
        }
        /// <summary>
        /// gets the columnIndex of column Thumbnail
        /// </summary>
        public static int IndexOfColumnThumbnail
        {
            get { return 0; }
        }
        /// <summary>
        /// gets the columnIndex of column Name
        /// </summary>
        public static int IndexOfColumnName
        {
            // Each index is the previous one plus 1, so thumbnail 0 gives name 1, width 2 and
            // height 3.
            get { return IndexOfColumnThumbnail + 1; }
        }
        /// <summary>
        /// gets the columnIndex of column Width
        /// </summary>
        public static int IndexOfColumnWidth
        {
            get { return IndexOfColumnName + 1; }
        }
        /// <summary>
        /// gets the columnIndex of column Height
        /// </summary>
        public static int IndexOfColumnHeight
        {
            get { return IndexOfColumnWidth + 1; }
        }
        /// <summary>
        /// Must stay equal to the number of index properties. BuildColumns adds exactly this many
        /// headers and then indexes up to IndexOfColumnHeight, so a smaller count makes those
        /// lookups throw.
        /// </summary>
        public static int ColumnCount
        {
            get { return 4; }
        }
        #endregion

        #region IColumnBuilder Members
        public void BuildColumns(ListView list_view)
        {
            // Clearing first lets BuildColumns be called again without appending a second set of
            // headers.
            list_view.Columns.Clear();
            // add column
            for (int index = 0; index < ColumnCount; index++)
                list_view.Columns.Add(new ColumnHeader());

            // initialize column header
            list_view.Columns[IndexOfColumnThumbnail].Text = ColumnThumbnailText;
            list_view.Columns[IndexOfColumnName].Text = ColumnNameText;
            list_view.Columns[IndexOfColumnWidth].Text = ColumnWidth;
            list_view.Columns[IndexOfColumnHeight].Text = ColumnHeightText;

            ColumnHeader columnHeader;

            // adjust column width
            columnHeader = list_view.Columns[IndexOfColumnThumbnail];
            columnHeader.Width = def_column_width;
            columnHeader = list_view.Columns[IndexOfColumnName];
            columnHeader.Width = def_column_width;
            columnHeader = list_view.Columns[IndexOfColumnWidth];
            columnHeader.Width = def_column_width;
            columnHeader = list_view.Columns[IndexOfColumnHeight];
            columnHeader.Width = def_column_width;

            // Define ListViewItemSorter to sort subitems NOT items or something else
            list_view.ListViewItemSorter = (IComparer)new ListViewItemSorter();
            // Define SortOrder.Ascending to sort subitems NOT items or something else
            list_view.Sorting = SortOrder.Ascending;
        }
        #endregion
    }
}
