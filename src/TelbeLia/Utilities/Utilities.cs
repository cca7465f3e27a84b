/*
 * AlbumTypeTagData ties one album type and its template set to a sample-image path, a lazily built
 * thumbnail and the ListView row that shows it. Utilities.CollectAlbumTypes builds these objects
 * from an album folder. BuildAlbumTypesView then fills a checkbox ListView with them and wires
 * sorting on column clicks and owner-drawn tooltips. The tooltips show the thumbnail, or the row's
 * tooltip text when no thumbnail exists. The selection helpers read and set the checked rows
 * through product keys, which are trimmed, lower-cased album type names. The view code relies on
 * BuildAlbumTypesView having stored its ToolTip in ListView.Tag and each AlbumTypeTagData in its
 * row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TelbeLia.Files;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Carries one album type through the view: each list row's Tag points here, and ListViewItem
	/// points back to the row.
	/// </summary>
	public class AlbumTypeTagData
	{
		#region properties
		public string Key
		{
			get
			{
				return m_procuctKey;
			}
			set
			{
				m_procuctKey = value;
			}
		}
		public TemplateFileAlbumType TemplateFileAlbumType
		{
			get
			{
				return m_albumType;
			}
			set
			{
				m_albumType = value;
			}
		}
		public FileTemplateSet FileTemplateSet
		{
			get
			{
				return m_templateSet;
			}
			set
			{
				m_templateSet = value;
			}
		}
		public string SampleImagePath
		{
			get
			{
				return m_sampleImagePath;
			}
			set
			{
				m_sampleImagePath = value;
			}
		}
		/// <summary>
		/// The thumbnail is cached only once it is non-null, so a missing or unreadable image file
		/// is tried again on every read.
		/// </summary>
		public Image SampleImage
		{
			get
			{
				if (m_thumbnail == null)
				{
					m_thumbnail = CreateThumbnail(SampleImagePath);
				}
				return m_thumbnail;
			}
		}
		public ListViewItem ListViewItem
		{
			get
			{
				return m_listViewItem;
			}
			set
			{
				m_listViewItem = value;
			}
		}
		public object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}
		#endregion

		#region thumbnail
		/// <summary>
		/// Bounding box for thumbnails: the longer side of the result becomes 160 pixels.
		/// </summary>
		private static Size THUMBNAIL_SIZE = new Size(160, 160);
		private Image m_thumbnail = null;
		/// <summary>
		/// First assumes full width and derives the height from the aspect ratio; if that is too
		/// tall, it fixes the height instead. For 320x240 the ratio is 1.333, and 160/1.333+0.5
		/// gives 120, which fits, so the result is 160x120. For 240x320 the first height is 213,
		/// which is too tall, so the height becomes 160 and the width 160*0.75+0.5 gives 120.
		/// </summary>
		private static Bitmap CreateThumbnailImage(Bitmap bitmap, Size size)
		{
			//ASPECT RATIO = IMAGE WIDTH / IMAGE HEIGHT
			int newWidth = 0; int newHeight = 0;
			float ratio = (float)bitmap.Width / (float)bitmap.Height;
			int width = (int)((newWidth = size.Width) / ratio + 0.5f);
			newHeight = width;
			if (width > size.Height)
			{
				newWidth = Math.Min((int)((newHeight = size.Height) * ratio + 0.5f),
					size.Width);
			}
			Bitmap result = new Bitmap(newWidth, newHeight,
				System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			using (System.Drawing.Graphics g =
				System.Drawing.Graphics.FromImage(result))
			{
				// The 24bpp format has no alpha, so transparent source areas come out white.
				g.Clear(Color.White);
				g.DrawImage(bitmap, 0, 0, result.Width, result.Height);
			}
			return result;
		}
		/// <summary>
		/// The source bitmap and file are closed once the thumbnail copy exists, leaving the file
		/// unlocked. A stream that decodes to a non-Bitmap image gives null here, and the exception
		/// that follows is caught in CreateThumbnail.
		/// </summary>
		private static Bitmap CreateThumbnailImage(string fileName, Size size)
		{
			Bitmap result = null;
			using (FileStream stream = new FileStream(fileName
				, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (Bitmap bitmap =
					Image.FromStream(stream) as Bitmap)
				{
					result = CreateThumbnailImage(bitmap, size);
				}
			}
			return result;
		}
		/// <summary>
		/// An empty path, a missing file or any exception while loading all yield null.
		/// </summary>
		private Image CreateThumbnail(string imagePath)
		{
			Image result = null;
			try
			{
				if (!String.IsNullOrEmpty(imagePath))
				{
					if (System.IO.File.Exists(imagePath))
					{
						result = CreateThumbnailImage(imagePath,
							THUMBNAIL_SIZE);
					}
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
		#endregion

		#region fields
		private string m_procuctKey;
		private TemplateFileAlbumType m_albumType;
		private FileTemplateSet m_templateSet;
		private string m_sampleImagePath;
		private ListViewItem m_listViewItem;
		private object m_tag;
		#endregion
	}

	public class Utilities
	{
		#region album type collection
		public delegate string GetSampleImagePath(TemplateFileAlbumType albumType);
		/// <summary>
		/// Scans each immediate subfolder of albumFolder and keeps only those whose album data and
		/// named template set both read successfully; other folders are skipped silently. The
		/// callback supplies each sample-image path; thumbnails load later, on demand.
		/// </summary>
		public static List<AlbumTypeTagData> CollectAlbumTypes(
			string albumFolder, string templateSetFolder
			, GetSampleImagePath getSampleImagePath)
		{
			List<AlbumTypeTagData> result = new List<AlbumTypeTagData>();
			string[] dirs = Directory.GetDirectories(albumFolder);
			for (int i = 0; i < dirs.Length; i++)
			{
				// The album type is given the parent path of the subfolder and then reads the
				// subfolder by its name alone.
				TemplateFileAlbumType albumType = new TemplateFileAlbumType(
					Path.GetDirectoryName(dirs[i]));
				if (albumType.ReadPhysicalAlbum(Path.GetFileName(dirs[i])))
				{
					FileTemplateSet templateSet = new FileTemplateSet();
					if (templateSet.ReadTemplateSet(templateSetFolder,
						albumType.AlbumTypeData.TemplateSetName))
					{
						AlbumTypeTagData albumTypeTagData = new AlbumTypeTagData();
						albumTypeTagData.Key = GetProcuctKey(albumType);
						albumTypeTagData.TemplateFileAlbumType = albumType;
						albumTypeTagData.FileTemplateSet = templateSet;
						albumTypeTagData.SampleImagePath = getSampleImagePath(albumType);
						result.Add(albumTypeTagData);
					}
				}
			}
			return result;
		}
		#endregion

		#region album types view
		public static void BuildAlbumTypesView(ListView listView, List<AlbumTypeTagData> albumTypes)
		{
			listView.Items.Clear();
			listView.Groups.Clear();
			
			listView.View = View.Details;
			listView.CheckBoxes = true;
			listView.FullRowSelect = true;

			ToolTip toolTipAlbumTypes = new ToolTip();
			toolTipAlbumTypes.OwnerDraw = true;
			toolTipAlbumTypes.Popup +=
				new PopupEventHandler(toolTipAlbumTypes_Popup);
			toolTipAlbumTypes.Draw +=
				new DrawToolTipEventHandler(toolTipAlbumTypes_Draw);
			// OnListView_ItemMouseHover finds the ToolTip through ListView.Tag, so the Tag of this
			// list must stay free for it.
			listView.Tag = toolTipAlbumTypes;
			listView.ItemMouseHover +=
				new ListViewItemMouseHoverEventHandler(listViewAlbumTypes_ItemMouseHover);

			listView.HeaderStyle = ColumnHeaderStyle.Clickable;
			listView.Columns.Add(ApplicationTexts.Global.Text(61241));
			listView.Columns.Add(ApplicationTexts.Global.Text(61242));
			listView.Columns.Add(ApplicationTexts.Global.Text(61243));
			listView.Columns.Add(ApplicationTexts.Global.Text(61244));
			// A new sorter starts on column 0, ascending. Rows added below are placed in that
			// order as they are inserted.
			listView.ListViewItemSorter = new ListViewItemSimpleSorter();
			listView.ColumnClick +=
				new ColumnClickEventHandler(listViewAlbumTypes_ColumnClick);

			// All three draw handlers set DrawDefault, so the system still paints everything;
			// DrawItem only recolors checked rows.
			listView.OwnerDraw = true;
			listView.DrawItem +=
				new DrawListViewItemEventHandler(listViewAlbumTypes_DrawItem);
			listView.DrawColumnHeader +=
				new DrawListViewColumnHeaderEventHandler(
				listViewAlbumTypes_DrawColumnHeader);
			listView.DrawSubItem +=
				new DrawListViewSubItemEventHandler(listViewAlbumTypes_DrawSubItem);

			foreach (AlbumTypeTagData albumType in albumTypes)
			{
				ListViewItem item = new ListViewItem();
				item.Text = albumType.TemplateFileAlbumType.AlbumTypeData.Name;
				string albumProduct = AlbumProductNameConvertor.ToString(
					albumType.TemplateFileAlbumType.AlbumTypeData.AlbumProductType);
				item.SubItems.Add(albumProduct);
				// SinglePage gets one text, and every other binding method gets the other.
				string albumBinding = string.Empty;
				if (albumType.TemplateFileAlbumType.AlbumTypeData.BindingMethod ==
					Objects.BindingMethodTypes.SinglePage)
					albumBinding = ApplicationTexts.Global.Text(462);
				else
					albumBinding = ApplicationTexts.Global.Text(461);
				item.SubItems.Add(albumBinding);
				// Only CRLF pairs are flattened to spaces, keeping the details cell on one line.
				string albumDescription =
					albumType.TemplateFileAlbumType.AlbumTypeData.Description
					.Replace("\r\n", " ");
				item.SubItems.Add(albumDescription);

				// This three-line text is what the owner-drawn tooltip shows when the album type
				// has no thumbnail.
				item.ToolTipText = albumType.TemplateFileAlbumType.AlbumTypeData.Name + "\r\n" +
					albumProduct + "\r\n" + albumBinding;
				item.Tag = albumType;
				albumType.ListViewItem = item;

				listView.Items.Add(item);
			}

			// Empty lists size the columns to their headers so the headers stay readable.
			ColumnHeaderAutoResizeStyle columnWidthStyle =
				listView.Items.Count > 0
				? ColumnHeaderAutoResizeStyle.ColumnContent
				: ColumnHeaderAutoResizeStyle.HeaderSize;
			foreach (ColumnHeader columnHeader in listView.Columns)
			{
				columnHeader.AutoResize(columnWidthStyle);
			}
		}
		#endregion

		#region selected items
		/// <summary>
		/// Appends the Tag of each checked row to the caller's list and returns that same list.
		/// Nothing is removed or de-duplicated, and unchecked rows or rows with foreign tags are
		/// skipped.
		/// </summary>
		public static List<AlbumTypeTagData> GetSelectedAlbumTypes(ListView listView
			, List<AlbumTypeTagData> albumTypes)
		{
			foreach (ListViewItem item in listView.Items)
			{
				if (item.Checked)
				{
					if (item.Tag != null)
					{
						if (item.Tag is AlbumTypeTagData)
						{
							albumTypes.Add(item.Tag as AlbumTypeTagData);
						}
					}
				}
			}
			return albumTypes;
		}
		public static List<string> GetSelectedKeys(ListView listView
			, List<string> keys)
		{
			foreach (ListViewItem item in listView.Items)
			{
				if (item.Checked)
				{
					if (item.Tag != null)
					{
						if (item.Tag is AlbumTypeTagData)
						{
							keys.Add((item.Tag as AlbumTypeTagData).Key);
						}
					}
				}
			}
			return keys;
		}
		/// <summary>
		/// Checks exactly the rows whose key is in keys and unchecks the rest; the list is returned
		/// unchanged. Keys match case-sensitively, so they should come from GetProcuctKey.
		/// </summary>
		public static List<string> SetSelectedKeys(ListView listView
			, List<string> keys)
		{
			foreach (ListViewItem item in listView.Items)
			{
				if (item.Tag != null)
				{
					if (item.Tag is AlbumTypeTagData)
					{
						item.Checked
							= keys.Contains((item.Tag as AlbumTypeTagData).Key);
					}
				}
			}
			return keys;
		}
		#endregion

		#region tool tip album types
		private static int THICKNESS = 2;
		/// <summary>
		/// Two points larger than the row font, bold and italic; callers dispose the result.
		/// </summary>
		private static Font CreateToolTipFont(Font pattern)
		{
			return new Font(pattern.Name, (pattern.SizeInPoints + 2.0f),
				FontStyle.Bold | FontStyle.Italic);
		}
		/// <summary>
		/// Uses the current mouse position rather than event data. The row bounds are shrunk by 1
		/// pixel on each side, so a pointer on the row's edge gives null.
		/// </summary>
		private static AlbumTypeTagData GetItemTagData(Control control)
		{
			AlbumTypeTagData result = null;
			if (control is ListView)
			{
				ListView listView = control as ListView;
				Point point = listView.PointToClient(Control.MousePosition);
				ListViewItem item = listView.GetItemAt(point.X, point.Y);
				if (item != null)
				{
					Rectangle rectangle = item.Bounds;
					rectangle.Inflate(-1, -1);
					if (rectangle.Contains(point))
					{
						if (item.Tag is AlbumTypeTagData)
						{
							result = item.Tag as AlbumTypeTagData;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Mirrors the branches of OnToolTipAlbumTypes_Popup, which sized the tooltip to match.
		/// </summary>
		private static void OnToolTipAlbumTypes_Draw(object sender,
			DrawToolTipEventArgs e)
		{
			if (sender is ToolTip)
			{
				ToolTip toolTip = sender as ToolTip;
				AlbumTypeTagData tagData = GetItemTagData(e.AssociatedControl);
				if (tagData != null)
				{
					// The first access here may load the thumbnail from disk.
					if (tagData.SampleImage != null)
					{
						e.Graphics.DrawImage(tagData.SampleImage, new Point(0, 0));
						// The rectangle is offset by half the pen width, so the whole border
						// stroke falls inside the image.
						e.Graphics.DrawRectangle(
							SystemPens.Highlight,
							SystemPens.Highlight.Width / 2.0f,
							SystemPens.Highlight.Width / 2.0f,
							tagData.SampleImage.Width - SystemPens.Highlight.Width,
							tagData.SampleImage.Height - SystemPens.Highlight.Width);
					}
					else
					{
						if (!String.IsNullOrEmpty(tagData.ListViewItem.ToolTipText))
						{
							e.DrawBackground();
							using (Font font = CreateToolTipFont(tagData.ListViewItem.Font))
							{
								TextFormatFlags flags =
									TextFormatFlags.NoFullWidthCharacterBreak |
									TextFormatFlags.VerticalCenter;
								// Insets the text by THICKNESS on every side, matching the padding
								// added in Popup.
								Rectangle rectangle = new Rectangle(e.Bounds.X + THICKNESS,
									e.Bounds.Y + THICKNESS, e.Bounds.Width - 2 * THICKNESS,
									e.Bounds.Height - 2 * THICKNESS);
								TextRenderer.DrawText(e.Graphics,
									tagData.ListViewItem.ToolTipText,
									font, rectangle, SystemColors.ControlText, flags);
							}

							e.DrawBorder();
						}
					}
				}
			}
		}
		/// <summary>
		/// The tooltip is cancelled unless a row with a thumbnail or tooltip text is under the
		/// pointer. For text that measures 120x45, the size becomes 124x49.
		/// </summary>
		private static void OnToolTipAlbumTypes_Popup(object sender,
			PopupEventArgs e)
		{
			bool cancel = true;
			if (sender is ToolTip)
			{
				ToolTip toolTip = sender as ToolTip;
				AlbumTypeTagData tagData = GetItemTagData(e.AssociatedControl);
				if (tagData != null)
				{
					if (tagData.SampleImage != null)
					{
						cancel = false;
						e.ToolTipSize = tagData.SampleImage.Size;
					}
					else
					{
						if (!String.IsNullOrEmpty(tagData.ListViewItem.ToolTipText))
						{
							cancel = false;
							using (Font font = CreateToolTipFont(tagData.ListViewItem.Font))
							{
								Size size = TextRenderer
									.MeasureText(tagData.ListViewItem.ToolTipText, font);
								e.ToolTipSize = new Size(size.Width + 2 * THICKNESS,
									size.Height + 2 * THICKNESS);
							}
						}
					}
				}
			}
			e.Cancel = cancel;
		}
		/// <summary>
		/// Re-registers the list with the row's text so a tooltip is triggered. What is actually
		/// shown comes from the owner-drawn Popup and Draw handlers, not from this text.
		/// </summary>
		private static void OnListView_ItemMouseHover(ListViewItemMouseHoverEventArgs e)
		{
			if (e.Item.ListView.Tag != null)
			{
				if (e.Item.ListView.Tag is ToolTip)
				{
					if (e.Item.Tag != null)
					{
						if (e.Item.Tag is AlbumTypeTagData)
						{
							ToolTip toolTip = e.Item.ListView.Tag as ToolTip;
							toolTip.RemoveAll();
							toolTip.SetToolTip(e.Item.ListView, e.Item.Text);
						}
					}
				}
			}
		}
		private static void toolTipAlbumTypes_Popup(object sender, PopupEventArgs e)
		{
			OnToolTipAlbumTypes_Popup(sender, e);
		}
		private static void toolTipAlbumTypes_Draw(object sender, DrawToolTipEventArgs e)
		{
			OnToolTipAlbumTypes_Draw(sender, e);
		}
		#endregion

		#region sorting
		/// <summary>
		/// Clicking the sorted column flips the direction, while a new column keeps the current
		/// direction. From column 0 ascending, clicking column 2 sorts column 2 ascending, and
		/// clicking it again sorts it descending. Sort() is needed because changing the sorter's
		/// properties does not reorder the rows.
		/// </summary>
		private static void OnListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (sender is ListView)
			{
				ListView listView = sender as ListView;
				if (listView.ListViewItemSorter != null)
				{
					if (listView.ListViewItemSorter is ListViewItemSimpleSorter)
					{
						ListViewItemSimpleSorter sorter =
							listView.ListViewItemSorter as ListViewItemSimpleSorter;
						if (sorter.SubItemIndex == e.Column)
						{
							if (sorter.Sorting == SortOrder.Ascending)
							{
								sorter.Sorting = SortOrder.Descending;
							}
							else
							{
								sorter.Sorting = SortOrder.Ascending;
							}
						}
						else
						{
							sorter.SubItemIndex = e.Column;
						}
						listView.Sort();
					}
				}
			}
		}
		#endregion

		#region attachments
		/// <summary>
		/// Sets ForeColor on the item itself on each draw: Highlight while checked, the list's
		/// color otherwise.
		/// </summary>
		internal static void listViewAlbumTypes_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			if (sender is ListView)
			{
				ListView listView = sender as ListView;
				ListViewItem item = e.Item;
				if (item.Checked)
					item.ForeColor = SystemColors.Highlight;
				else
					item.ForeColor = listView.ForeColor;
			}
			e.DrawDefault = true;
		}
		private static void listViewAlbumTypes_ColumnClick(object sender,
			ColumnClickEventArgs e)
		{
			OnListView_ColumnClick(sender, e);
		}
		private static void listViewAlbumTypes_DrawColumnHeader(object sender,
			DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}
		private static void listViewAlbumTypes_DrawSubItem(object sender,
			DrawListViewSubItemEventArgs e)
		{
			e.DrawDefault = true;
		}
		private static void listViewAlbumTypes_ItemMouseHover(object sender,
			ListViewItemMouseHoverEventArgs e)
		{
			OnListView_ItemMouseHover(e);
		}
		#endregion

		#region keys
		/// <summary>
		/// Trims and lower-cases with the current culture, so "  Photo Book " becomes "photo book".
		/// </summary>
		public static string GetProcuctKey(string procuctName)
		{
			return procuctName.Trim().ToLower();
		}
		public static string GetProcuctKey(TelbeLia.Objects.AlbumTypeData albumTypeData)
		{
			return GetProcuctKey(albumTypeData.Name.Trim());
		}
		public static string GetProcuctKey(TemplateFileAlbumType templateFileAlbumType)
		{
			return GetProcuctKey(templateFileAlbumType.AlbumTypeData);
		}
		#endregion

		#region has items
		/// <summary>
		/// An exact, case-sensitive list lookup; callers should pass keys already normalized by
		/// GetProcuctKey.
		/// </summary>
		public static bool Contains(List<string> item, string items)
		{
			return item.Contains(items);
		}
		public static bool HasCode(List<string> codes, string code)
		{
			return Contains(codes, code);
		}
		public static bool HasProcuctKey(List<string> productKeys, string key)
		{
			return Contains(productKeys, key);
		}
		#endregion
	}
}
