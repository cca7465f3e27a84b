/*
 * An owner-drawn list of thumbnails with a label under each: the album page strip, the picture
 * strip, the toolbox lists and the picture selection lists. The visible area is a grid of Cols by
 * Rows cells. With a single row and several columns the list runs sideways and scrolls
 * horizontally; otherwise it fills row after row and scrolls vertically. RightToLeft lays the
 * cells out from the right. The scroll bar's room is always kept, so the cell size depends only
 * on the control's size.
 *
 * An item shows either an image it was given or the picture file at its path; thumbnails are made
 * when an item is first drawn and made again after Init or a change of cell size. Items can be
 * marked as used (a picture placed in the album), which draws a tick in the thumbnail's corner.
 *
 * A click selects the item under the pointer (Ctrl adds or removes it, Shift selects the range
 * from the last clicked item, the right button keeps a selection that holds the item) and raises
 * SelChanged when the selection changed; GoFirst, GoLast, GoUp and GoDown select one item and raise
 * it too. Selecting from code (SetImageSelected, SelectAll) raises nothing. SelectedItems holds
 * the selected indexes in ascending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class TelbeLiaListView : Control
    {
        #region Item
        private class ListItem
        {
            public string Path = string.Empty;
            public string Label = string.Empty;
            public Image Source = null;
            public Bitmap Thumbnail = null;
            public bool Used = false;
            public bool Selected = false;

            public void DropThumbnail()
            {
                if (Thumbnail != null)
                {
                    Thumbnail.Dispose();
                    Thumbnail = null;
                }
            }
        }
        #endregion

        #region Fields
        private const int CELL_MARGIN = 3;
        private const int FALLBACK_THUMBNAIL_SIZE = 96;

        private List<ListItem> m_items = new List<ListItem>();
        private ArrayList m_selectedItems = new ArrayList();
        private int m_anchorIndex = -1;
        private int m_firstLine = 0;
        private int m_rows = 1;
        private int m_cols = 1;
        private int m_ySpace = 10;
        private ScrollBar m_scrollBar = null;
        private MouseEventArgs m_handledMouseDown = null;

        private Color m_frameColor = Color.Empty;
        private Color m_selBgColor = Color.Empty;
        private Color m_textColor = Color.Empty;
        private Color m_selectedTextColor = Color.Empty;
        private Color m_selColor = Color.Empty;
        #endregion

        #region Events
        /// <summary>
        /// Raised when the user changes the selection (a click or a Go... call).
        /// </summary>
        public event SelChangedEventHandler SelChanged;
        #endregion

        #region Constructors
        public TelbeLiaListView()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
            UpdateScrollBar();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Frame around thumbnails that are not selected.
        /// </summary>
        public Color FrameColor
        {
            get { return m_frameColor; }
            set { m_frameColor = value; Invalidate(); }
        }

        /// <summary>
        /// Background of selected cells.
        /// </summary>
        public Color SelBgColor
        {
            set { m_selBgColor = value; Invalidate(); }
            get { return m_selBgColor; }
        }

        public Color TextColor
        {
            set { m_textColor = value; Invalidate(); }
            get { return m_textColor; }
        }

        public Color SelectedTextColor
        {
            set { m_selectedTextColor = value; Invalidate(); }
            get { return m_selectedTextColor; }
        }

        /// <summary>
        /// Frame around selected cells.
        /// </summary>
        public Color SelColor
        {
            set { m_selColor = value; Invalidate(); }
            get { return m_selColor; }
        }

        /// <summary>
        /// Rows of cells in view; takes effect with Init.
        /// </summary>
        public int Rows
        {
            set { m_rows = Math.Max(1, value); }
            get { return m_rows; }
        }

        /// <summary>
        /// Columns of cells in view; takes effect with Init.
        /// </summary>
        public int Cols
        {
            set { m_cols = Math.Max(1, value); }
            get { return m_cols; }
        }

        /// <summary>
        /// Number of items.
        /// </summary>
        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// Number of pictures in the list, one per item.
        /// </summary>
        public int ImageCount
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// Vertical room in a cell around the thumbnail: half above it, half between it and its
        /// label.
        /// </summary>
        public int YSpace
        {
            set { m_ySpace = Math.Max(0, value); Invalidate(); }
            get { return m_ySpace; }
        }

        /// <summary>
        /// The selected indexes (ints) in ascending order. The list is kept up to date, not copied.
        /// </summary>
        public ArrayList SelectedItems
        {
            get { return m_selectedItems; }
        }
        #endregion

        #region Items
        /// <summary>
        /// Lays the list out again for the current Rows and Cols. Items stay; thumbnails are made
        /// again at the new cell size.
        /// </summary>
        public void Init()
        {
            foreach (ListItem item in m_items)
                item.DropThumbnail();
            UpdateScrollBar();
            Invalidate();
        }

        public void Clear()
        {
            foreach (ListItem item in m_items)
                item.DropThumbnail();
            m_items.Clear();
            m_selectedItems.Clear();
            m_anchorIndex = -1;
            m_firstLine = 0;
            UpdateScrollBar();
            Invalidate();
        }

        /// <summary>
        /// Appends the picture file at path.
        /// </summary>
        public void AddImage(string path, string label)
        {
            InsertItem(m_items.Count, path, null, label);
        }

        /// <summary>
        /// Appends an image; the list shows it but does not own it.
        /// </summary>
        public void AddImage(Image image, string label)
        {
            InsertItem(m_items.Count, null, image, label);
        }

        public void InsertImage(int index, Image image, string label)
        {
            InsertItem(index, null, image, label);
        }

        /// <summary>
        /// Inserts the picture file at path before index (at the end when index is Count). With
        /// refresh the list is repainted at once.
        /// </summary>
        public void InsertImage(int index, string path, string label, bool refresh)
        {
            InsertItem(index, path, null, label);
            if (refresh)
                Refresh();
        }

        private void InsertItem(int index, string path, Image image, string label)
        {
            ListItem item = new ListItem();
            item.Path = path ?? string.Empty;
            item.Source = image;
            item.Label = label ?? string.Empty;

            index = Math.Max(0, Math.Min(m_items.Count, index));
            m_items.Insert(index, item);
            if (m_anchorIndex >= index)
                m_anchorIndex++;
            OnItemsChanged();
        }

        public void RemoveImage(int index)
        {
            if (!IsValidIndex(index))
                return;

            m_items[index].DropThumbnail();
            m_items.RemoveAt(index);
            if (m_anchorIndex == index)
                m_anchorIndex = -1;
            else if (m_anchorIndex > index)
                m_anchorIndex--;
            OnItemsChanged();
        }

        /// <summary>
        /// Shows image for the item from now on.
        /// </summary>
        public void ReloadImage(int index, Image image)
        {
            if (!IsValidIndex(index))
                return;
            m_items[index].Source = image;
            m_items[index].DropThumbnail();
            Invalidate();
        }

        /// <summary>
        /// Reads the item's picture file again.
        /// </summary>
        public void ReloadImage(int index)
        {
            if (!IsValidIndex(index))
                return;
            m_items[index].DropThumbnail();
            Invalidate();
        }

        /// <summary>
        /// The item's picture as the list shows it; null when it has none.
        /// </summary>
        public Image GetImage(int index)
        {
            if (!IsValidIndex(index))
                return null;
            Rectangle area = GetImageArea(GetCellSize());
            Size size = (area.Width > 0 && area.Height > 0) ? area.Size : new Size(FALLBACK_THUMBNAIL_SIZE, FALLBACK_THUMBNAIL_SIZE);
            return GetThumbnail(m_items[index], size);
        }

        /// <summary>
        /// The item's picture file; empty for an item made from an image.
        /// </summary>
        public string GetImagePath(int index)
        {
            return IsValidIndex(index) ? m_items[index].Path : string.Empty;
        }

        public string GetLabelAt(int index)
        {
            return IsValidIndex(index) ? m_items[index].Label : string.Empty;
        }

        public void SetLabelAt(int index, string label)
        {
            if (!IsValidIndex(index))
                return;
            m_items[index].Label = label ?? string.Empty;
            Invalidate();
        }

        public void SetUsed(int index, bool used)
        {
            if (!IsValidIndex(index))
                return;
            m_items[index].Used = used;
            Invalidate();
        }

        public bool GetUsedAt(int index)
        {
            return IsValidIndex(index) && m_items[index].Used;
        }

        private bool IsValidIndex(int index)
        {
            return index >= 0 && index < m_items.Count;
        }

        private void OnItemsChanged()
        {
            UpdateSelectedItems();
            UpdateScrollBar();
            Invalidate();
        }
        #endregion

        #region Selection
        /// <summary>
        /// The first selected index, -1 when nothing is selected.
        /// </summary>
        public int GetSelectedItemIndex()
        {
            return (m_selectedItems.Count > 0) ? (int)m_selectedItems[0] : -1;
        }

        public void SetImageSelected(int index, bool selected)
        {
            SetImageSelected(index, selected, false);
        }

        /// <summary>
        /// Selects or unselects one item, leaving the others as they are. With refresh the list is
        /// repainted at once.
        /// </summary>
        public void SetImageSelected(int index, bool selected, bool refresh)
        {
            if (!IsValidIndex(index))
                return;

            m_items[index].Selected = selected;
            if (selected)
                m_anchorIndex = index;
            UpdateSelectedItems();
            if (refresh)
                Refresh();
            else
                Invalidate();
        }

        public void SelectAll(bool select)
        {
            foreach (ListItem item in m_items)
                item.Selected = select;
            UpdateSelectedItems();
            Invalidate();
        }

        public void GoFirst()
        {
            GoTo(0);
        }

        public void GoLast()
        {
            GoTo(m_items.Count - 1);
        }

        /// <summary>
        /// Selects the item before the selected one.
        /// </summary>
        public void GoUp()
        {
            int current = GetSelectedItemIndex();
            GoTo(current < 0 ? 0 : current - 1);
        }

        /// <summary>
        /// Selects the item after the selected one.
        /// </summary>
        public void GoDown()
        {
            int current = GetSelectedItemIndex();
            GoTo(current < 0 ? 0 : current + 1);
        }

        /// <summary>
        /// Makes index the only selected item, scrolls to it and raises SelChanged. Nothing
        /// happens when index is outside the list or already the only selected item.
        /// </summary>
        private void GoTo(int index)
        {
            if (!IsValidIndex(index))
                return;
            if (m_selectedItems.Count == 1 && (int)m_selectedItems[0] == index)
                return;

            SelectOnly(index);
            m_anchorIndex = index;
            ScrollItemToView(index);
            OnSelChanged(index);
        }

        private void SelectOnly(int index)
        {
            for (int i = 0; i < m_items.Count; i++)
                m_items[i].Selected = (i == index);
            UpdateSelectedItems();
            Invalidate();
        }

        private void UpdateSelectedItems()
        {
            m_selectedItems.Clear();
            for (int i = 0; i < m_items.Count; i++)
                if (m_items[i].Selected)
                    m_selectedItems.Add(i);
        }

        private void OnSelChanged(int index)
        {
            if (SelChanged != null)
                SelChanged(this, new SelChangedEventArgs(index, IsValidIndex(index) && m_items[index].Selected));
        }

        /// <summary>
        /// Handles a click on the list: the control calls it for its own MouseDown, and a form
        /// that handles MouseDown first may call it too; each click is handled once.
        /// </summary>
        public void TelbeLiaListView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e == null || object.ReferenceEquals(e, m_handledMouseDown))
                return;
            m_handledMouseDown = e;

            int index = GetItemAt(e.Location);
            if (index < 0)
                return;

            string before = SelectionKey();
            if (e.Button == MouseButtons.Left)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    m_items[index].Selected = !m_items[index].Selected;
                    m_anchorIndex = index;
                    UpdateSelectedItems();
                }
                else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift && IsValidIndex(m_anchorIndex))
                {
                    int from = Math.Min(m_anchorIndex, index);
                    int to = Math.Max(m_anchorIndex, index);
                    for (int i = 0; i < m_items.Count; i++)
                        m_items[i].Selected = (i >= from && i <= to);
                    UpdateSelectedItems();
                }
                else
                {
                    SelectOnly(index);
                    m_anchorIndex = index;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (!m_items[index].Selected)
                {
                    SelectOnly(index);
                    m_anchorIndex = index;
                }
            }
            else
            {
                return;
            }

            Invalidate();
            if (SelectionKey() != before)
                OnSelChanged(index);
        }

        private string SelectionKey()
        {
            return string.Join(",", Array.ConvertAll(m_selectedItems.ToArray(), o => o.ToString()));
        }
        #endregion

        #region Layout
        private bool IsHorizontal
        {
            get { return m_rows == 1 && m_cols > 1; }
        }

        /// <summary>
        /// The client area without the scroll bar.
        /// </summary>
        private Rectangle ContentRect
        {
            get
            {
                Rectangle rect = this.ClientRectangle;
                if (IsHorizontal)
                {
                    rect.Height -= SystemInformation.HorizontalScrollBarHeight;
                }
                else
                {
                    rect.Width -= SystemInformation.VerticalScrollBarWidth;
                    if (this.RightToLeft == RightToLeft.Yes)
                        rect.X += SystemInformation.VerticalScrollBarWidth;
                }
                rect.Width = Math.Max(0, rect.Width);
                rect.Height = Math.Max(0, rect.Height);
                return rect;
            }
        }

        private Size GetCellSize()
        {
            Rectangle content = ContentRect;
            return new Size(Math.Max(1, content.Width / m_cols), Math.Max(1, content.Height / m_rows));
        }

        /// <summary>
        /// Items per line: a column of the sideways list, a row otherwise.
        /// </summary>
        private int ItemsPerLine
        {
            get { return IsHorizontal ? m_rows : m_cols; }
        }

        private int VisibleLines
        {
            get { return IsHorizontal ? m_cols : m_rows; }
        }

        private int TotalLines
        {
            get { return (m_items.Count + ItemsPerLine - 1) / ItemsPerLine; }
        }

        /// <summary>
        /// Where an item's cell is in client coordinates; it may lie outside the visible area.
        /// </summary>
        public Rectangle GetItemRect(int index)
        {
            if (index < 0)
                return Rectangle.Empty;

            Rectangle content = ContentRect;
            Size cell = GetCellSize();
            int line = index / ItemsPerLine - m_firstLine;
            int pos = index % ItemsPerLine;
            int col = IsHorizontal ? line : pos;
            int row = IsHorizontal ? pos : line;

            int x = (this.RightToLeft == RightToLeft.Yes)
                ? content.Right - (col + 1) * cell.Width
                : content.X + col * cell.Width;
            return new Rectangle(x, content.Y + row * cell.Height, cell.Width, cell.Height);
        }

        /// <summary>
        /// The index of the visible item at point (client coordinates), -1 when there is none.
        /// </summary>
        public int GetItemAt(Point point)
        {
            Rectangle content = ContentRect;
            if (!content.Contains(point))
                return -1;

            int first = m_firstLine * ItemsPerLine;
            int last = Math.Min(m_items.Count, first + VisibleLines * ItemsPerLine);
            for (int i = first; i < last; i++)
                if (GetItemRect(i).Contains(point))
                    return i;
            return -1;
        }

        /// <summary>
        /// Scrolls as little as needed for the item to be in view.
        /// </summary>
        public void ScrollItemToView(int index)
        {
            if (!IsValidIndex(index))
                return;

            int line = index / ItemsPerLine;
            if (line < m_firstLine)
                SetFirstLine(line);
            else if (line >= m_firstLine + VisibleLines)
                SetFirstLine(line - VisibleLines + 1);
        }

        private void SetFirstLine(int line)
        {
            int max = Math.Max(0, TotalLines - VisibleLines);
            line = Math.Max(0, Math.Min(max, line));
            if (line != m_firstLine)
            {
                m_firstLine = line;
                Invalidate();
            }
            if (m_scrollBar != null && m_scrollBar.Value != m_firstLine)
                m_scrollBar.Value = Math.Min(m_firstLine, m_scrollBar.Maximum);
        }

        private Rectangle GetImageArea(Size cell)
        {
            int textHeight = this.Font.Height;
            return new Rectangle(CELL_MARGIN, m_ySpace / 2,
                cell.Width - 2 * CELL_MARGIN, cell.Height - m_ySpace - textHeight);
        }

        private void UpdateScrollBar()
        {
            bool horizontal = IsHorizontal;
            if (m_scrollBar == null || (m_scrollBar is HScrollBar) != horizontal)
            {
                if (m_scrollBar != null)
                {
                    m_scrollBar.Scroll -= new ScrollEventHandler(OnScrollBarScroll);
                    this.Controls.Remove(m_scrollBar);
                    m_scrollBar.Dispose();
                }
                m_scrollBar = horizontal ? (ScrollBar)new HScrollBar() : new VScrollBar();
                m_scrollBar.Scroll += new ScrollEventHandler(OnScrollBarScroll);
                this.Controls.Add(m_scrollBar);
            }

            if (horizontal)
                m_scrollBar.Dock = DockStyle.Bottom;
            else
                m_scrollBar.Dock = (this.RightToLeft == RightToLeft.Yes) ? DockStyle.Left : DockStyle.Right;

            int visible = VisibleLines;
            int total = TotalLines;
            m_scrollBar.Minimum = 0;
            m_scrollBar.LargeChange = visible;
            m_scrollBar.SmallChange = 1;
            m_scrollBar.Maximum = Math.Max(0, total - 1);
            m_scrollBar.Enabled = total > visible;
            SetFirstLine(m_firstLine);
        }

        private void OnScrollBarScroll(object sender, ScrollEventArgs e)
        {
            SetFirstLine(e.NewValue);
        }
        #endregion

        #region Thumbnails
        private Bitmap GetThumbnail(ListItem item, Size size)
        {
            if (item.Thumbnail != null && item.Thumbnail.Width <= size.Width && item.Thumbnail.Height <= size.Height &&
                (item.Thumbnail.Width == size.Width || item.Thumbnail.Height == size.Height))
                return item.Thumbnail;

            item.DropThumbnail();
            if (size.Width <= 0 || size.Height <= 0)
                return null;

            try
            {
                if (item.Source != null)
                {
                    item.Thumbnail = ScaleToFit(item.Source, size);
                }
                else if (!string.IsNullOrEmpty(item.Path) && File.Exists(item.Path))
                {
                    // Read through a stream, so the file is not kept locked.
                    using (FileStream stream = new FileStream(item.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (Image image = Image.FromStream(stream))
                    {
                        item.Thumbnail = ScaleToFit(image, size);
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable picture (or an image disposed by its owner) shows an empty frame.
                item.Thumbnail = null;
            }
            return item.Thumbnail;
        }

        private static Bitmap ScaleToFit(Image image, Size size)
        {
            double scale = Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
            int width = Math.Max(1, (int)(image.Width * scale));
            int height = Math.Max(1, (int)(image.Height * scale));

            Bitmap thumbnail = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    // Tiling the edge pixels keeps the border from fading into transparency.
                    attributes.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(image, new Rectangle(0, 0, width, height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }
            }
            return thumbnail;
        }
        #endregion

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            Size cell = GetCellSize();
            Rectangle imageArea = GetImageArea(cell);
            Rectangle content = ContentRect;

            Color frameColor = m_frameColor.IsEmpty ? SystemColors.ControlDark : m_frameColor;
            Color selBgColor = m_selBgColor.IsEmpty ? SystemColors.Highlight : m_selBgColor;
            Color selColor = m_selColor.IsEmpty ? SystemColors.HotTrack : m_selColor;
            Color textColor = m_textColor.IsEmpty ? this.ForeColor : m_textColor;
            Color selectedTextColor = m_selectedTextColor.IsEmpty ? SystemColors.HighlightText : m_selectedTextColor;

            TextFormatFlags textFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.Top |
                TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (this.RightToLeft == RightToLeft.Yes)
                textFlags |= TextFormatFlags.RightToLeft;

            g.SetClip(content);
            int first = m_firstLine * ItemsPerLine;
            int last = Math.Min(m_items.Count, first + VisibleLines * ItemsPerLine);
            for (int i = first; i < last; i++)
            {
                Rectangle rect = GetItemRect(i);
                if (!rect.IntersectsWith(e.ClipRectangle))
                    continue;

                ListItem item = m_items[i];
                if (item.Selected)
                {
                    using (SolidBrush brush = new SolidBrush(selBgColor))
                        g.FillRectangle(brush, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
                    using (Pen pen = new Pen(selColor, 2))
                        g.DrawRectangle(pen, rect.X + 1, rect.Y + 1, rect.Width - 3, rect.Height - 3);
                }

                Rectangle area = new Rectangle(rect.X + imageArea.X, rect.Y + imageArea.Y, imageArea.Width, imageArea.Height);
                Bitmap thumbnail = (area.Width > 0 && area.Height > 0) ? GetThumbnail(item, area.Size) : null;
                Rectangle picture = area;
                if (thumbnail != null)
                {
                    picture = new Rectangle(area.X + (area.Width - thumbnail.Width) / 2,
                        area.Y + (area.Height - thumbnail.Height) / 2, thumbnail.Width, thumbnail.Height);
                    g.DrawImage(thumbnail, picture);
                }
                if (picture.Width > 0 && picture.Height > 0)
                {
                    using (Pen pen = new Pen(frameColor))
                        g.DrawRectangle(pen, picture.X - 1, picture.Y - 1, picture.Width + 1, picture.Height + 1);
                }

                if (item.Used && picture.Width > 0 && picture.Height > 0)
                    DrawUsedMark(g, picture);

                Rectangle labelRect = new Rectangle(rect.X + CELL_MARGIN, area.Bottom + m_ySpace / 2,
                    rect.Width - 2 * CELL_MARGIN, this.Font.Height);
                TextRenderer.DrawText(g, item.Label, this.Font, labelRect,
                    item.Selected ? selectedTextColor : textColor, textFlags);
            }
            g.ResetClip();
        }

        /// <summary>
        /// A tick on a green disc in the picture's top corner.
        /// </summary>
        private void DrawUsedMark(Graphics g, Rectangle picture)
        {
            int size = Math.Max(8, Math.Min(16, Math.Min(picture.Width, picture.Height) / 4));
            int x = (this.RightToLeft == RightToLeft.Yes) ? picture.X + 2 : picture.Right - size - 2;
            Rectangle disc = new Rectangle(x, picture.Y + 2, size, size);

            SmoothingMode smoothing = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(220, 40, 160, 40)))
                g.FillEllipse(brush, disc);
            using (Pen pen = new Pen(Color.White, Math.Max(1.5f, size / 7f)))
            {
                g.DrawLines(pen, new PointF[] {
                    new PointF(disc.X + size * 0.25f, disc.Y + size * 0.52f),
                    new PointF(disc.X + size * 0.43f, disc.Y + size * 0.70f),
                    new PointF(disc.X + size * 0.75f, disc.Y + size * 0.32f) });
            }
            g.SmoothingMode = smoothing;
        }
        #endregion

        #region Overrides
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.CanFocus)
                this.Focus();
            // The selection is updated before the MouseDown handlers run, so they see the item
            // clicked as selected.
            TelbeLiaListView_MouseDown(this, e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            SetFirstLine(m_firstLine - Math.Sign(e.Delta));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_scrollBar != null)
                UpdateScrollBar();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            UpdateScrollBar();
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (ListItem item in m_items)
                    item.DropThumbnail();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
