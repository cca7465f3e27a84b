/*
 * Fills a ListView item's text from a TemplateSingleData object. It writes the name, width and
 * height sub-items at the indices defined by TemplateSingleDataColumnBuilder, and sets the item's
 * own text. A sub-item is written only if the item already has that many sub-items, so an item
 * with fewer shows partial data.
 */
using TelbeLia.Objects;
using System.Windows.Forms;

namespace TelbeLia.Utilities
{
    /// <summary>
    /// class to build listview items
    /// </summary>
    public class TemplateSingleDataListViewItemBuilder : IListViewItemBuilder
    { 
        public string GetTemplateSingleDataDataLongName(TemplateSingleData data)
        {
            // Produces Name ([WxH]), where W and H are the Cm2String texts of the width and
            // height.
            return string.Format("{0} ([{1}x{2}])", data.Name, ListViewBuilder.Cm2String(data.Width), ListViewBuilder.Cm2String(data.Height));
        }

        public override ListViewItem BuildListViewItemText(ListView list_view, object obj, ListViewItem item)
        {
            // Any other object type returns the item unchanged.
            if (obj is TemplateSingleData)
            {
                TemplateSingleData data = (TemplateSingleData)obj;

                if (item.SubItems.Count > TemplateSingleDataColumnBuilder.IndexOfColumnName)
                    item.SubItems[TemplateSingleDataColumnBuilder.IndexOfColumnName].Text = data.Name;
                if (item.SubItems.Count > TemplateSingleDataColumnBuilder.IndexOfColumnWidth)
                    item.SubItems[TemplateSingleDataColumnBuilder.IndexOfColumnWidth].Text = ListViewBuilder.Cm2String(data.Width);
                if (item.SubItems.Count > TemplateSingleDataColumnBuilder.IndexOfColumnHeight)
                    item.SubItems[TemplateSingleDataColumnBuilder.IndexOfColumnHeight].Text = ListViewBuilder.Cm2String(data.Height);

                // if view is detail view, don't use "item.Text" but first sub item
                // else use "item.Text"
                item.Text = (list_view.View == View.Details) ? string.Empty : GetTemplateSingleDataDataLongName(data);
            }

            return item;
        }

    }
}
