/*
 * Sets up a two-column list view, thumbnail then effect name, and keeps the name column filling
 * the width the thumbnail column leaves. BuildColumns replaces any existing columns, gives the
 * thumbnail column its default width and sizes the name column once. It then hooks the Layout
 * event so the sizing runs again on every relayout, and installs the sorter in ascending order.
 */
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
	public class EffectSampleColumnBuilder : IColumnBuilder
	{
		public static string columnFileNameText = ApplicationTexts.Global.Text(TelbeLiaTextId.EffectName);

		#region ColumnBuilder Members

		public static int IndexOfEffectSampleThumbnailColumn
		{
			get
			{
				return 0;
			}
		}

		public static int IndexOfEffectNameColumn
		{
			get
			{
				return 1;
			}
		}

		public static int ColoumnCount
		{
			get
			{
				return 2;
			}
		}

        protected const int def_column_width = 80;

        public void BuildColumns(ListView list_view)
        {
            list_view.Columns.Clear();

            for (int i = 0; i < EffectSampleColumnBuilder.ColoumnCount; ++i)
                list_view.Columns.Add(new ColumnHeader());
			list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Text = ApplicationTexts.Global.Text(TelbeLiaTextId.Sample);
			list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectNameColumn].Text = EffectSampleColumnBuilder.columnFileNameText;

            list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Width = def_column_width;

			CalculateLayout(list_view);

			list_view.Layout -= new LayoutEventHandler(list_view_Layout);
			list_view.Layout += new LayoutEventHandler(list_view_Layout);

			list_view.ListViewItemSorter = new EffectSampleListViewSorter();
			list_view.Sorting = SortOrder.Ascending;
        }

		#region Layout Calculation

		private void CalculateLayout(ListView list_view)
		{
            // Skips the sizing while fewer than two columns exist, so the column indexes below
            // stay valid.
            if (list_view.Columns.Count >= EffectSampleColumnBuilder.ColoumnCount)
			{
                // A thumbnail column as wide as the view would leave the name column zero or
                // negative, so it falls back to the default width first.
                if (list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Width >= list_view.DisplayRectangle.Width)
                    list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Width = def_column_width;
                // Example: a 300-pixel display rectangle with an 80-pixel thumbnail column gives
                // the name column 220 pixels.
                list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectNameColumn].Width = list_view.DisplayRectangle.Width - list_view.Columns[EffectSampleColumnBuilder.IndexOfEffectSampleThumbnailColumn].Width;
			}
		}

		private void list_view_Layout(object sender, LayoutEventArgs e)
		{
			if(sender is ListView)
				CalculateLayout((ListView)sender);
		}

		#endregion

		#endregion
	}
}
