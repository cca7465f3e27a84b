/*
 * Finds album types on disk, lists them in a checkable, sortable WinForms ListView, and converts
 * between checked rows and product keys, which are trimmed, lower-cased album names.
 * BuildAlbumTypesView links each row and its AlbumTypeTagData both ways and stores an owner-drawn
 * ToolTip in the ListView's Tag. On hover the tooltip is re-armed, Popup sizes it and Draw paints
 * either the sample image or the row's tooltip text; both find the row under the mouse through
 * GetItemTagData. Static handlers are removed before being added, so rebuilding the same ListView
 * leaves one subscription each.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Files;
using TelbeLia.Utilities;

namespace TelbeLia.OrderingAddedFeatures
{
	public class Utilities
	{
		/// <summary>
		/// The caller supplies this to map each album type to the path stored as its
		/// SampleImagePath.
		/// </summary>
		public delegate string GetSampleImagePath(TemplateFileAlbumType albumType);
		/// <summary>
		/// Each immediate subfolder of albumFolder is one album type. It is kept only if both the
		/// album and its named template set under templateSetFolder read successfully; others are
		/// skipped without error. The result order follows Directory.GetDirectories.
		/// </summary>
		public static List<AlbumTypeTagData> CollectAlbumTypes(string albumFolder, string templateSetFolder, GetSampleImagePath getSampleImagePath)
		{
			List<AlbumTypeTagData> albumTypes = new List<AlbumTypeTagData>();

			string[] albumTypeFolders = System.IO.Directory.GetDirectories(albumFolder);
			for (int i = 0; i < albumTypeFolders.Length; i++)
			{
				// GetDirectoryName of the subfolder is its parent folder and GetFileName is the
				// subfolder's own name, so the reader receives the folder and the album name
				// separately.
				TemplateFileAlbumType templateFileAlbumType = new TemplateFileAlbumType(System.IO.Path.GetDirectoryName(albumTypeFolders[i]));
				if (templateFileAlbumType.ReadPhysicalAlbum(System.IO.Path.GetFileName(albumTypeFolders[i])))
				{
					FileTemplateSet fileTemplateSet = new FileTemplateSet();
					if (fileTemplateSet.ReadTemplateSet(templateSetFolder, templateFileAlbumType.AlbumTypeData.TemplateSetName))
					{
						AlbumTypeTagData albumType = new AlbumTypeTagData();
						albumType.Key = GetProcuctKey(templateFileAlbumType);
						albumType.TemplateFileAlbumType = templateFileAlbumType;
						albumType.FileTemplateSet = fileTemplateSet;
						albumType.SampleImagePath = getSampleImagePath(templateFileAlbumType);
						albumTypes.Add(albumType);
					}
				}
			}

			return albumTypes;
		}
		/// <summary>
		/// Padding in pixels on each side of tooltip text. Popup adds it when sizing and Draw
		/// subtracts it when placing text, so both use the same value.
		/// </summary>
		static int THICKNESS = 2;
		/// <summary>
		/// Rebuilds the view from nothing, so it can be called again on the same ListView. The
		/// columns are name, product type, binding view text and description.
		/// </summary>
		public static void BuildAlbumTypesView(System.Windows.Forms.ListView listView, List<AlbumTypeTagData> albumTypes)
		{
			listView.Items.Clear();
			listView.Groups.Clear();
			listView.Columns.Clear();

			listView.View = System.Windows.Forms.View.Details;
			listView.CheckBoxes = true;
			listView.FullRowSelect = true;

			// The previous build's tooltip lives in Tag and is disposed before a new one replaces
			// it.
			if (listView.Tag is System.Windows.Forms.ToolTip)
				(listView.Tag as System.Windows.Forms.ToolTip).Dispose();
			System.Windows.Forms.ToolTip toolTipAlbumTypes = new System.Windows.Forms.ToolTip();
			toolTipAlbumTypes.OwnerDraw = true;
			toolTipAlbumTypes.Popup += new System.Windows.Forms.PopupEventHandler(toolTipAlbumTypes_Popup);
			toolTipAlbumTypes.Draw += new System.Windows.Forms.DrawToolTipEventHandler(toolTipAlbumTypes_Draw);
			listView.Tag = toolTipAlbumTypes;
			// Removing first keeps exactly one subscription when the view is built again;
			// delegates to the same static method compare equal.
			listView.ItemMouseHover -= new System.Windows.Forms.ListViewItemMouseHoverEventHandler(listViewAlbumTypes_ItemMouseHover);
			listView.ItemMouseHover += new System.Windows.Forms.ListViewItemMouseHoverEventHandler(listViewAlbumTypes_ItemMouseHover);

			listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			listView.Columns.Add(TelbeLia.Utilities.ApplicationTexts.Global.Text(61241));
			listView.Columns.Add(TelbeLia.Utilities.ApplicationTexts.Global.Text(61242));
			listView.Columns.Add(TelbeLia.Utilities.ApplicationTexts.Global.Text(61243));
			listView.Columns.Add(TelbeLia.Utilities.ApplicationTexts.Global.Text(61244));

			listView.ListViewItemSorter = new ListViewItemSimpleSorter();
			listView.ColumnClick -= new System.Windows.Forms.ColumnClickEventHandler(listViewAlbumTypes_ColumnClick);
			listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(listViewAlbumTypes_ColumnClick);
			// With OwnerDraw on, DrawItem recolors checked rows and hands drawing back to the
			// system, and headers are drawn by default as well.
			listView.OwnerDraw = true;
			listView.DrawItem -= new System.Windows.Forms.DrawListViewItemEventHandler(listViewAlbumTypes_DrawItem);
			listView.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(listViewAlbumTypes_DrawItem);
			listView.DrawColumnHeader -= new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(listViewAlbumTypes_DrawColumnHeader);
			listView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(listViewAlbumTypes_DrawColumnHeader);

			foreach (AlbumTypeTagData albumType in albumTypes)
			{
				System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem();
				listViewItem.Text = albumType.TemplateFileAlbumType.AlbumTypeData.Name;
				string productType = TelbeLia.Utilities.AlbumProductNameConvertor.ToString(albumType.TemplateFileAlbumType.AlbumTypeData.AlbumProductType);
				listViewItem.SubItems.Add(productType);
				string viewTypeString = string.Empty;
				if (albumType.TemplateFileAlbumType.AlbumTypeData.BindingMethod == Objects.BindingMethodTypes.SinglePage)
					viewTypeString = TelbeLia.Utilities.ApplicationTexts.Global.Text(462);
				else
					viewTypeString = TelbeLia.Utilities.ApplicationTexts.Global.Text(461);
				listViewItem.SubItems.Add(viewTypeString);
				// Line breaks are flattened so the description fits on one row.
				string description = albumType.TemplateFileAlbumType.AlbumTypeData.Description.Replace("\r\n", " ");
				listViewItem.SubItems.Add(description);
				// Three-line text the tooltip shows when the album type has no sample image.
				listViewItem.ToolTipText = albumType.TemplateFileAlbumType.AlbumTypeData.Name + "\r\n" + productType + "\r\n" + viewTypeString;
				// Two-way link: the tooltip handlers reach the AlbumTypeTagData from the row, then
				// use its ListViewItem for text and font.
				listViewItem.Tag = albumType;
				albumType.ListViewItem = listViewItem;
				listView.Items.Add(listViewItem);
			}

			// Sizing to content on an empty list would shrink columns to nothing, so header size
			// is used in that case.
			System.Windows.Forms.ColumnHeaderAutoResizeStyle autoResizeStyle = (listView.Items.Count > 0) ?
				System.Windows.Forms.ColumnHeaderAutoResizeStyle.ColumnContent :
				System.Windows.Forms.ColumnHeaderAutoResizeStyle.HeaderSize;
			foreach (System.Windows.Forms.ColumnHeader column in listView.Columns)
			{
				column.AutoResize(autoResizeStyle);
			}
		}

		/// <summary>
		/// Appends to the caller's list and returns it without clearing it first, so calling twice
		/// adds the same album types twice.
		/// </summary>
		public static List<AlbumTypeTagData> GetSelectedAlbumTypes(System.Windows.Forms.ListView listView, List<AlbumTypeTagData> albumTypes)
		{
			foreach (System.Windows.Forms.ListViewItem listViewItem in listView.Items)
			{
				if (listViewItem.Checked)
				{
					if (listViewItem.Tag != null)
					{
						if (listViewItem.Tag is AlbumTypeTagData)
						{
							albumTypes.Add(listViewItem.Tag as AlbumTypeTagData);
						}
					}
				}
			}
			return albumTypes;
		}

		/// <summary>
		/// Follows the same pattern as GetSelectedAlbumTypes, collecting each checked row's key.
		/// </summary>
		public static List<string> GetSelectedKeys(System.Windows.Forms.ListView listView, List<string> keys)
		{
			foreach (System.Windows.Forms.ListViewItem listViewItem in listView.Items)
			{
				if (listViewItem.Checked)
				{
					if (listViewItem.Tag != null)
					{
						if (listViewItem.Tag is AlbumTypeTagData)
						{
							keys.Add((listViewItem.Tag as AlbumTypeTagData).Key);
						}
					}
				}
			}
			return keys;
		}

		/// <summary>
		/// Checks rows whose key is in keys and unchecks all others. Matching is exact, so keys
		/// must already be in GetProcuctKey form. Returns keys unchanged.
		/// </summary>
		public static List<string> SetSelectedKeys(System.Windows.Forms.ListView listView, List<string> keys)
		{
			foreach (System.Windows.Forms.ListViewItem listViewItem in listView.Items)
			{
				if (listViewItem.Tag != null)
				{
					if (listViewItem.Tag is AlbumTypeTagData)
					{
						listViewItem.Checked = keys.Contains((listViewItem.Tag as AlbumTypeTagData).Key);
					}
				}
			}
			return keys;
		}

		/// <summary>
		/// The new font is two points larger than the row font and bold italic; the caller owns and
		/// disposes it.
		/// </summary>
		private static System.Drawing.Font CreateToolTipFont(System.Drawing.Font pattern)
		{
			return new System.Drawing.Font(pattern.Name, pattern.SizeInPoints + 2, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
		}

		/// <summary>
		/// Locates the row from the current mouse position, since tooltip events do not name an
		/// item. The row bounds are shrunk by one pixel on each side so the edge does not count.
		/// Null means there is no ListView, no row, or a row without AlbumTypeTagData.
		/// </summary>
		private static AlbumTypeTagData GetItemTagData(System.Windows.Forms.Control control)
		{
			AlbumTypeTagData albumTypeTagData = null;

			if (control is System.Windows.Forms.ListView)
			{
				System.Windows.Forms.ListView listViewAlbumTypes = control as System.Windows.Forms.ListView;

				System.Drawing.Point point = listViewAlbumTypes.PointToClient(System.Windows.Forms.Control.MousePosition);
				System.Windows.Forms.ListViewItem listViewItem = listViewAlbumTypes.GetItemAt(point.X, point.Y);
				if (listViewItem != null)
				{
					System.Drawing.Rectangle rectangle = listViewItem.Bounds;
					rectangle.Inflate(-1, -1);
					if (rectangle.Contains(point))
					{
						if (listViewItem.Tag is AlbumTypeTagData)
						{
							albumTypeTagData = listViewItem.Tag as AlbumTypeTagData;
						}
					}
				}
			}

			return albumTypeTagData;
		}

		private static void OnToolTipAlbumTypes_Draw(object sender, System.Windows.Forms.DrawToolTipEventArgs e)
		{
			if (sender is System.Windows.Forms.ToolTip)
			{
				System.Windows.Forms.ToolTip toolTip = sender as System.Windows.Forms.ToolTip;
				AlbumTypeTagData albumTypeTagData = GetItemTagData(e.AssociatedControl);
				if (albumTypeTagData != null)
				{
					if (albumTypeTagData.SampleImage != null)
					{
						// Draws the image at the tooltip's origin, then a Highlight outline inset
						// by half the pen width so the whole stroke stays inside the image.
						e.Graphics.DrawImage(albumTypeTagData.SampleImage, new System.Drawing.Point(0, 0));
						e.Graphics.DrawRectangle(
							System.Drawing.SystemPens.Highlight,
							System.Drawing.SystemPens.Highlight.Width / 2,
							System.Drawing.SystemPens.Highlight.Width / 2,
							albumTypeTagData.SampleImage.Width - System.Drawing.SystemPens.Highlight.Width,
							albumTypeTagData.SampleImage.Height - System.Drawing.SystemPens.Highlight.Width);
					}
					else
					{
						if (!string.IsNullOrEmpty(albumTypeTagData.ListViewItem.ToolTipText))
						{
							// Text is drawn inside the tooltip bounds shrunk by THICKNESS on each
							// side, matching the padding Popup added.
							e.DrawBackground();
							using (System.Drawing.Font fontToolTip = CreateToolTipFont(albumTypeTagData.ListViewItem.Font))
							{
								System.Windows.Forms.TextFormatFlags flags = System.Windows.Forms.TextFormatFlags.NoFullWidthCharacterBreak | System.Windows.Forms.TextFormatFlags.VerticalCenter;
								System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(e.Bounds.X + THICKNESS,
																			e.Bounds.Y + THICKNESS,
																			e.Bounds.Width - 2 * THICKNESS,
																			e.Bounds.Height - 2 * THICKNESS);

								System.Windows.Forms.TextRenderer.DrawText(e.Graphics, albumTypeTagData.ListViewItem.ToolTipText,
									fontToolTip, bounds, System.Drawing.SystemColors.ControlText, flags);
							}

							e.DrawBorder();
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts cancelled, so no tooltip appears unless the row has a sample image or tooltip
		/// text. The image is checked first, as in Draw, so both take the same branch. Example:
		/// text measuring 100 by 20 gives a 104 by 24 tooltip.
		/// </summary>
		private static void OnToolTipAlbumTypes_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
		{
			bool cancel = true;

			if (sender is System.Windows.Forms.ToolTip)
			{
				System.Windows.Forms.ToolTip toolTip = sender as System.Windows.Forms.ToolTip;
				AlbumTypeTagData albumTypeTagData = GetItemTagData(e.AssociatedControl);
				if (albumTypeTagData != null)
				{
					if (albumTypeTagData.SampleImage != null)
					{
						cancel = false;
						e.ToolTipSize = albumTypeTagData.SampleImage.Size;
					}
					else
					{
						if (!string.IsNullOrEmpty(albumTypeTagData.ListViewItem.ToolTipText))
						{
							cancel = false;
							using (System.Drawing.Font fontToolTip = CreateToolTipFont(albumTypeTagData.ListViewItem.Font))
							{
								System.Drawing.Size bounds = System.Windows.Forms.TextRenderer.MeasureText(albumTypeTagData.ListViewItem.ToolTipText, fontToolTip);
								e.ToolTipSize = new System.Drawing.Size(bounds.Width + 2 * THICKNESS, bounds.Height + 2 * THICKNESS);
							}
						}
					}
				}
			}

			e.Cancel = cancel;
		}

		/// <summary>
		/// Re-arms the shared tooltip on the ListView itself with the item's name. That caption is
		/// not what gets painted, because Draw shows the image or ToolTipText.
		/// </summary>
		private static void OnListView_ItemMouseHover(System.Windows.Forms.ListViewItemMouseHoverEventArgs e)
		{
			if (e.Item.ListView.Tag != null)
			{
				if (e.Item.ListView.Tag is System.Windows.Forms.ToolTip)
				{
					if (e.Item.Tag != null)
					{
						if (e.Item.Tag is AlbumTypeTagData)
						{
							System.Windows.Forms.ToolTip toolTip = e.Item.ListView.Tag as System.Windows.Forms.ToolTip;
							toolTip.RemoveAll();
							toolTip.SetToolTip(e.Item.ListView, e.Item.Text);
						}
					}
				}
			}
		}

		private static void toolTipAlbumTypes_Popup(object sender, System.Windows.Forms.PopupEventArgs e)
		{
			OnToolTipAlbumTypes_Popup(sender, e);
		}

		private static void toolTipAlbumTypes_Draw(object sender, System.Windows.Forms.DrawToolTipEventArgs e)
		{
			OnToolTipAlbumTypes_Draw(sender, e);
		}

		/// <summary>
		/// Clicking the current sort column turns Ascending into Descending and any other order
		/// into Ascending. Clicking another column switches to it and keeps the current direction,
		/// then the list is re-sorted.
		/// </summary>
		private static void OnListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (sender is System.Windows.Forms.ListView)
			{
				System.Windows.Forms.ListView listView = sender as System.Windows.Forms.ListView;
				if (listView.ListViewItemSorter != null)
				{
					if (listView.ListViewItemSorter is ListViewItemSimpleSorter)
					{
						ListViewItemSimpleSorter sorter = listView.ListViewItemSorter as ListViewItemSimpleSorter;
						if (sorter.SubItemIndex == e.Column)
						{
							if (sorter.Sorting == System.Windows.Forms.SortOrder.Ascending)
							{
								sorter.Sorting = System.Windows.Forms.SortOrder.Descending;
							}
							else
							{
								sorter.Sorting = System.Windows.Forms.SortOrder.Ascending;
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

		/// <summary>
		/// Checked rows get the Highlight color and others the ListView's own color, then the
		/// system draws the row.
		/// </summary>
		internal static void listViewAlbumTypes_DrawItem(object sender, System.Windows.Forms.DrawListViewItemEventArgs e)
		{
			if (sender is System.Windows.Forms.ListView)
			{
				System.Windows.Forms.ListView listView = sender as System.Windows.Forms.ListView;
				System.Windows.Forms.ListViewItem item = e.Item;
				if (item.Checked)
					item.ForeColor = System.Drawing.SystemColors.Highlight;
				else
					item.ForeColor = listView.ForeColor;
			}
			e.DrawDefault = true;
		}

		private static void listViewAlbumTypes_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			OnListView_ColumnClick(sender, e);
		}

		private static void listViewAlbumTypes_DrawColumnHeader(object sender, System.Windows.Forms.DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}

		private static void listViewAlbumTypes_ItemMouseHover(object sender, System.Windows.Forms.ListViewItemMouseHoverEventArgs e)
		{
			OnListView_ItemMouseHover(e);
		}

		/// <summary>
		/// Keys are trimmed and lower-cased with the current culture, so " Photo Book " becomes
		/// "photo book". The overloads below reduce an album type to its name first.
		/// </summary>
		public static string GetProcuctKey(string procuctName)
		{
			return procuctName.Trim().ToLower();
		}

		public static string GetProcuctKey(Objects.AlbumTypeData albumTypeData)
		{
			return GetProcuctKey(albumTypeData.Name.Trim());
		}

		public static string GetProcuctKey(TemplateFileAlbumType templateFileAlbumType)
		{
			return GetProcuctKey(templateFileAlbumType.AlbumTypeData);
		}

		/// <summary>
		/// Exact, case-sensitive ordinal match through List.Contains; HasCode and HasProcuctKey
		/// both go through it.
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
	}
}
