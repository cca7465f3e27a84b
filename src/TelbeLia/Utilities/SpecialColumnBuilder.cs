/*
 * Sets up a seven-column ListView. BuildColumns clears any existing columns, adds seven blank
 * headers, and then gives each one its caption and width through the fixed index properties. It
 * then installs SpecialListViewBuilder.Comparer as the item sorter in ascending order, lets the
 * user reorder columns, and hooks a click handler that sorts the list again. Six of the captions
 * are read from the application text table into static fields when the class is first used, so
 * BuildColumns shows whatever those fields hold at the time it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static AlbumMaker.LocalCommonData;

namespace TelbeLia.Utilities
{
    public class SpecialColumnBuilder : IColumnBuilder
    {
        #region Constants
        /// <summary>
        /// Width in pixels for the first five columns; the width and height columns get 60 instead.
        /// </summary>
        protected const int def_column_width = 80;
        
        #endregion Constants

        #region Columns Indexes
        
        /// <summary>
        /// Each index must be distinct and below ColoumnCount, because BuildColumns addresses the
        /// headers it created by these values and an index out of range would throw.
        /// </summary>
        public static int IndexOfViewColumn
        { get { return 0; } }
        
        public static int IndexOfMarketSegmentColumn
        { get { return 1; } }

        public static int IndexOfSubSegmentColumn
        { get { return 2; } }
        
        public static int IndexOfTypeColumn
        { get { return 3; } }
        
        public static int IndexOfNameColumn
        { get { return 4; } }
        
        public static int IndexOfWidthColumn
        { get { return 5; } }
        
        public static int IndexOfHeightColumn
        { get { return 6; } }
        #endregion Columns Indexes

        /// <summary>
        /// Number of headers BuildColumns creates.
        /// </summary>
        public static int ColoumnCount { get { return 7; } }

        #region IColumnBuilder Members
        /// <summary>
        /// These captions are looked up once, at type initialization, and are public and writable,
        /// so a caller can replace them before BuildColumns runs; the view column's caption is
        /// instead looked up on every build.
        /// </summary>
        public static string columnMarketSegmentText = ApplicationTexts.Global.Text(4525);
        public static string columnTypeText = ApplicationTexts.Global.Text(4526);
        public static string columnSubSegmentText = ApplicationTexts.Global.Text(4527);
        public static string columnNameText = ApplicationTexts.Global.Text(4528);
        public static string columnWidthText = ApplicationTexts.Global.Text(4519);
        public static string columnHeightText = ApplicationTexts.Global.Text(4530);
        
        public void BuildColumns(ListView list_view)
        {
            // Clearing first lets the same list be rebuilt without piling up duplicate headers.
            list_view.Columns.Clear();

            // The headers are created blank so that the assignments below can reach them by index.
            for (Int32 index = 0; index < ColoumnCount; index++)
                list_view.Columns.Add(new ColumnHeader());

            list_view.Columns[IndexOfViewColumn].Text = ApplicationTexts.Global.Text(4500);
            list_view.Columns[IndexOfMarketSegmentColumn].Text = columnMarketSegmentText;
            list_view.Columns[IndexOfSubSegmentColumn].Text = columnSubSegmentText;
            list_view.Columns[IndexOfTypeColumn].Text = columnTypeText;
            list_view.Columns[IndexOfNameColumn].Text = columnNameText;
            list_view.Columns[IndexOfWidthColumn].Text = columnWidthText;
            list_view.Columns[IndexOfHeightColumn].Text = columnHeightText;

            list_view.Columns[IndexOfViewColumn].Width =
            list_view.Columns[IndexOfMarketSegmentColumn].Width =
            list_view.Columns[IndexOfSubSegmentColumn].Width =
            list_view.Columns[IndexOfTypeColumn].Width =list_view.Columns[IndexOfNameColumn].Width = def_column_width;

            list_view.Columns[IndexOfWidthColumn].Width =
            list_view.Columns[IndexOfHeightColumn].Width = 60;
            
            // The ascending order setting makes the ListView sort its items with this comparer.
            list_view.ListViewItemSorter = new SpecialListViewBuilder.Comparer();
            list_view.Sorting = System.Windows.Forms.SortOrder.Ascending;
            list_view.AllowColumnReorder = true;

            list_view.ColumnClick += new ColumnClickEventHandler(list_view_ColumnClick);
        }

        #endregion

        /// <summary>
        /// The clicked column index is not passed on, so the resulting order comes entirely from
        /// the installed comparer; the type test skips any sender that is not a ListView.
        /// </summary>
        void list_view_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (sender is ListView)
            {
                ((ListView)sender).Sort();
            }
        }
    }
}
