/*
 * Shows Finishing objects as rows of a WinForms ListView and edits, adds and reorders those rows.
 * Each row has the finishing's name as its text, its kind and description as subitems, and the
 * Finishing object itself in its Tag; GetFinishing and GetFinishings read them back from that Tag.
 * InitializeFinishingListView sets up the matching three columns and should run before rows are
 * added. InitializeListViewToolTip links one owner-drawn ToolTip to each list through the list's
 * Tag. After that, a hover sets the tooltip text, Popup sizes the tooltip, and Draw paints it in a
 * larger bold font.
 */
namespace TelbeLia.FinishingLogics
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Linq;
    using TelbeLia.Objects;
    using TelbeLia.Utilities;
    using System.Drawing;

    public class FinishingUtility
    {
        /// <summary>
        /// Padding in pixels on each side of the tooltip text. Popup adds twice this value to the
        /// measured size and Draw takes it back off, so text measured at 100x40 gives a 104x44
        /// tooltip with the text drawn 2 pixels in from each edge.
        /// </summary>
        static int THICKNESS = 2;

        public static string GetFinishingDetalis(Finishing finishing)
        {
            return finishing.Description;
        }

        /// <summary>
        /// Builds one text with a line each for the name, the kind and, when present, the
        /// description, then a fixed caption, then every method name on its own line. All methods
        /// are listed, not only the selected ones.
        /// </summary>
        public static string GetFinishingToolTipText(Finishing finishing)
        {
            string toolTipText = string.Empty;
            toolTipText += finishing.Name + Environment.NewLine;
            toolTipText += FinishingFactory.GetItem(finishing).Name + Environment.NewLine;
            if (!string.IsNullOrEmpty(finishing.Description))
            {
                toolTipText += finishing.Description + Environment.NewLine;
            }
            toolTipText += ApplicationTexts.Global.Text(61532);
            foreach (FinishingMethod m in finishing.Methods)
            {
                toolTipText += Environment.NewLine + m.Name;
            }
            return toolTipText;
        }

        /// <summary>
        /// Subitems are cleared before the row is filled so that refreshing an existing row, as
        /// SelectedItemEdit does, does not pile up extra columns. A null item is returned unchanged
        /// and nothing is set.
        /// </summary>
        public static ListViewItem SetListViewItem(ListViewItem listViewItem, Finishing finishing)
        {
            if (listViewItem != null)
            {
                listViewItem.SubItems.Clear();
                listViewItem.Text = finishing.Name;
                listViewItem.SubItems.Add(FinishingFactory.GetItem(finishing).Name);
                listViewItem.SubItems.Add(GetFinishingDetalis(finishing));
                listViewItem.ToolTipText = GetFinishingToolTipText(finishing);
                listViewItem.Tag = finishing;
            }
            return listViewItem;
        }

        /// <summary>
        /// Returns null when the item is null or its Tag does not hold a Finishing.
        /// </summary>
        public static Finishing GetFinishing(ListViewItem item)
        {
            Finishing finishing = null;
            if (item != null)
            {
                if (item.Tag != null)
                {
                    if (item.Tag is Finishing)
                    {
                        finishing = item.Tag as Finishing;
                    }
                }
            }
            return finishing;
        }

        public static ListViewItem CreateListViewItem(Finishing finishing)
        {
            return SetListViewItem(new ListViewItem(), finishing);
        }

        public static ListViewItem AddFinishing(ListView listView, Finishing finishing)
        {
            return listView.Items.Add(CreateListViewItem(finishing));
        }

        /// <summary>
        /// Appends to the given list without clearing it and returns that same list. Rows whose Tag
        /// is not a Finishing are skipped, and nothing happens when either argument is null.
        /// </summary>
        public static List<Finishing> GetFinishings(ListView listView, List<Finishing> finishings)
        {
            if (finishings != null)
            {
                if (listView != null)
                {
                    Finishing finishing = null;
                    foreach (ListViewItem item in listView.Items)
                    {
                        finishing = null;
                        if ((finishing = GetFinishing(item)) != null)
                        {
                            finishings.Add(finishing);
                        }
                    }
                }
            }
            return finishings;
        }

        /// <summary>
        /// Appends one row per finishing after any rows already there and returns the input list.
        /// </summary>
        public static List<Finishing> SetFinishings(ListView listView, List<Finishing> finishings)
        {
            if (finishings != null)
            {
                if (listView != null)
                {
                    foreach (Finishing finishing in finishings)
                    {
                        listView.Items.Add(CreateListViewItem(finishing));
                    }
                }
            }
            return finishings;
        }

        /// <summary>
        /// The dialog receives the other finishings through ExistingItems. Its changes are written
        /// back into the same Finishing object only when it closes with OK, so the caller's
        /// reference sees the edit. The result is true only for OK.
        /// </summary>
        public static bool EditFinishing(Finishing finishing, List<Finishing> finishings)
        {
            bool result = true;
            FinishingEditDlg dlg = new FinishingEditDlg();
            dlg.ExistingItems = finishings;
            dlg.SetFinishing(finishing);
            if (result = (dlg.ShowDialog() == DialogResult.OK))
            {
                dlg.GetFinishing(finishing);
            }
            dlg.Dispose();
            return result;
        }

        /// <summary>
        /// Works only with exactly one selected row. The row is refreshed from its Finishing only
        /// after an edit confirmed with OK.
        /// </summary>
        public static bool SelectedItemEdit(ListView listView, List<Finishing> existingFinishings)
        {
            bool result = false;
            if (listView.SelectedItems.Count == 1)
            {
                ListViewItem item = listView.SelectedItems[0];
                if (item.Tag != null)
                {
                    if (item.Tag is Finishing)
                    {
                        Finishing finishing = item.Tag as Finishing;
                        if (EditFinishing(finishing, existingFinishings))
                        {
                            result = true;
                            // Wrapping the refresh in BeginUpdate and EndUpdate lets the list
                            // redraw once instead of once per subitem.
                            listView.BeginUpdate();
                                SetListViewItem(item, finishing);
                            listView.EndUpdate();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Offers only those existing finishings that no row in the list already holds, as judged
        /// by List.Contains, and adds the ones chosen in the dialog as new rows. An information box
        /// is shown when the list is null or empty, and a different one when every finishing is
        /// already in use. It returns true only when the dialog closes with OK.
        /// </summary>
        public static bool AddExistingFinishings(ListView listView, List<Finishing> existingFinishings)
        {
            bool result = false;
            if ((existingFinishings != null) ? (existingFinishings.Count > 0) : false)
            {
                List<Finishing> usedFinishings = new List<Finishing>();
                GetFinishings(listView, usedFinishings);
                List<Finishing> selectFinishings = existingFinishings
                    .Where(finishing => !usedFinishings.Contains(finishing))
                    .ToList<Finishing>();
                if (selectFinishings.Count > 0)
                {
                    SelectFinishingDlg dlg = new SelectFinishingDlg();
                    dlg.Finishings = selectFinishings;
                    if (result = (dlg.ShowDialog() == DialogResult.OK))
                    {
                        SetFinishings(listView, dlg.SelectedFinishings);
                    }
                    dlg.Dispose();
                }
                else
                {
                    MessageBox.Show(
                        ApplicationTexts.Global.Text(61533) + Environment.NewLine + //Predefined finishing methods space are completely used!
                        ApplicationTexts.Global.Text(61534) //It's not valid to use a predefined finishing more than once at the same album order.
                        , ApplicationTexts.Global.Text(61535) //Information
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Information
                    );
                }
            }
            else
            {
                MessageBox.Show(
                    ApplicationTexts.Global.Text(61536) + Environment.NewLine + //There are no any predefined finishing methods!
                    ApplicationTexts.Global.Text(61537) //Before to use predefined finishing methods, define any on the predefined finishing methods configuration section of the printing laboratory window.
                    , ApplicationTexts.Global.Text(61538) //No predefined finishing methods
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Information
                );
            }

            return result;
        }

        /// <summary>
        /// True only for a single selected row that is not already first when moving up, or last
        /// when moving down.
        /// </summary>
        public static bool SelectedItemCanMove(ListView listView, bool moveUp)
        {
            bool result = false;
            if (listView.SelectedItems.Count == 1)
            {
                ListViewItem item = listView.SelectedItems[0];
                if (item.Index != ((moveUp) ? 0 : listView.Items.Count - 1))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the row and inserts it one place up or down. For a row at index 3, moving up
        /// inserts it at 2 and the former row 2 moves to 3. Moving down inserts it at 4, after the
        /// row that moved up into 3 when it was removed. Selected is set again so the moved row
        /// stays selected and a further move acts on it.
        /// </summary>
        public static bool SelectedItemMove(ListView listView, bool moveUp)
        {
            bool result = false;
            if (result = SelectedItemCanMove(listView, moveUp))
            {
                if (result = (listView.SelectedItems.Count == 1))
                {
                    ListViewItem item = listView.SelectedItems[0];
                    int neighbour = item.Index;
                    if (neighbour != ((moveUp) ? 0 : listView.Items.Count - 1))
                    {
                        listView.BeginUpdate();
                        listView.Items.Remove(item);
                        neighbour += (moveUp) ? -1 : +1;
                        listView.Items.Insert(neighbour, item);
                        item.Selected = true;
                        listView.EndUpdate();
                        item.EnsureVisible();
                    }
                }
            }
            return result;
        }

        public static bool SelectedItemMoveUp(ListView listView)
        {
            return SelectedItemMove(listView, true);
        }

        public static bool SelectedItemMoveDown(ListView listView)
        {
            return SelectedItemMove(listView, false);
        }

        /// <summary>
        /// Clear removes all rows and columns first, so the three columns built here match the
        /// name, kind and description that SetListViewItem writes. HideSelection is false so the
        /// selected row stays marked when the list loses focus.
        /// </summary>
        public static void InitializeFinishingListView(ListView listView)
        {
            listView.Clear();
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.HideSelection = false;
            listView.HeaderStyle = ColumnHeaderStyle.Clickable;
            listView.Columns.Add(ApplicationTexts.Global.Text(61539)); //Name
            listView.Columns.Add(ApplicationTexts.Global.Text(61540)); //Kind
            listView.Columns.Add(ApplicationTexts.Global.Text(61541)); //Description
        }

        /// <summary>
        /// Paints only for the row under the mouse that has tooltip text. Right-to-left lists get
        /// right-aligned text. The text rectangle is inset by THICKNESS so it fits the size that
        /// OnToolTip_Popup measured.
        /// </summary>
        static void OnToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            {
                ListViewItem item = GetListViewItem(e.AssociatedControl);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.ToolTipText))
                    {
                        e.DrawBackground();
                        using (Font font = CreateToolTipFont(item.Font))
                        {
                            TextFormatFlags textFormatFlags =
                                TextFormatFlags.NoFullWidthCharacterBreak | TextFormatFlags.VerticalCenter;
                            if (item.ListView.RightToLeft == RightToLeft.Yes)
                            {
                                textFormatFlags |= TextFormatFlags.Right |
                                    TextFormatFlags.RightToLeft;
                            }
                            else
                            {
                                textFormatFlags |= TextFormatFlags.Left;
                            }
                            Rectangle bounds = new Rectangle(
                                e.Bounds.X + THICKNESS,
                                e.Bounds.Y + THICKNESS,
                                e.Bounds.Width - 2 * THICKNESS,
                                e.Bounds.Height - 2 * THICKNESS);
                            TextRenderer.DrawText(e.Graphics, item.ToolTipText,
                                font, bounds, SystemColors.ControlText,
                                textFormatFlags);
                        }
                        e.DrawBorder();
                    }
                }
            }
        }

        /// <summary>
        /// Hit-tests the current mouse position in the list's client coordinates. The row bounds
        /// are shrunk by one pixel on each side, so a pointer on the very edge of a row counts as
        /// no row. It returns null when the control is not a ListView.
        /// </summary>
        private static ListViewItem GetListViewItem(Control control)
        {
            ListViewItem item = null;
            if (control is ListView)
            {
                ListView listView = control as ListView;
                Point point = listView.PointToClient(Control.MousePosition);
                ListViewItem hotItem = listView.GetItemAt(point.X, point.Y);
                if (hotItem != null)
                {
                    Rectangle bounds = hotItem.Bounds;
                    bounds.Inflate(-1, -1);
                    if (bounds.Contains(point))
                    {
                        item = hotItem;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Uses the row font's family at 2 points larger and in bold. Both Popup and Draw build it
        /// the same way so the measured size matches what is painted, and each caller disposes its
        /// copy.
        /// </summary>
        private static Font CreateToolTipFont(Font pattern)
        {
            return new Font(pattern.Name, pattern.SizeInPoints + 2, FontStyle.Bold);
        }

        /// <summary>
        /// Cancels the popup unless the mouse is over a row with tooltip text. Otherwise it sizes
        /// the tooltip to the measured text plus twice THICKNESS in each direction.
        /// </summary>
        static void OnToolTip_Popup(object sender, PopupEventArgs e)
        {
            bool cancel = true;
            if (sender is ToolTip)
            {
                ToolTip toolTip = sender as ToolTip;
                ListViewItem item = GetListViewItem(e.AssociatedControl);
                if (item != null)
                {
                    if (!string.IsNullOrEmpty(item.ToolTipText))
                    {
                        cancel = false;
                        using (Font font = CreateToolTipFont(item.Font))
                        {
                            Size size = TextRenderer.MeasureText(item.ToolTipText, font);
                            e.ToolTipSize = new Size(
                                size.Width + 2 * THICKNESS,
                                size.Height + 2 * THICKNESS
                                );
                        }
                    }
                }
            }
            e.Cancel = cancel;
        }

        /// <summary>
        /// The list has one ToolTip, held in its Tag by InitializeListViewToolTip. Each hover
        /// clears it and sets the hovered row's text for the whole list, so the list's Tag must
        /// hold nothing else.
        /// </summary>
        static void listView_ItemMouseHover(object sender, ListViewItemMouseHoverEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Item.ToolTipText))
            {
                if (e.Item.ListView.Tag != null)
                {
                    if (e.Item.ListView.Tag is ToolTip)
                    {
                        ToolTip toolTip = e.Item.ListView.Tag as ToolTip;
                        toolTip.RemoveAll();
                        toolTip.SetToolTip(e.Item.ListView, e.Item.ToolTipText);
                    }
                }
            }
        }

        static void toolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            OnToolTip_Draw(sender, e);
        }

        static void toolTip_Popup(object sender, PopupEventArgs e)
        {
            OnToolTip_Popup(sender, e);
        }

        /// <summary>
        /// Switches the tooltip to owner draw so the Popup and Draw handlers control its size and
        /// look. Each list's Tag is overwritten with the tooltip, which listView_ItemMouseHover
        /// reads back.
        /// </summary>
        public static void InitializeListViewToolTip(ToolTip toolTip, params ListView[] listViews)
        {
            toolTip.OwnerDraw = true;
            toolTip.Popup += new PopupEventHandler(toolTip_Popup);
            toolTip.Draw += new DrawToolTipEventHandler(toolTip_Draw);
            for (int n = 0; n < listViews.Length; n++)
            {
                ListView listView = listViews[n];
                listView.Tag = toolTip;
                listView.ItemMouseHover += new ListViewItemMouseHoverEventHandler(listView_ItemMouseHover);
            }
        }
    }
}
