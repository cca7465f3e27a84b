/*
 * Fills a WinForms ListView with items made by pluggable builders. When an image builder is given,
 * each item shows a gray placeholder until its thumbnail is ready. BuildView reserves image slots
 * starting at the current image count and queues each thumbnail on the thread pool.
 * ThumbnailBuilder makes the images off the UI thread and hands them back through BeginInvoke, so
 * AddImages runs on the control's thread. BuildItem does the same for one item but builds the
 * thumbnail on the calling thread.
 */
using System;
using System.Drawing;
using System.Data.SqlClient;
using System.Collections;
using System.Windows.Forms;
using System.Threading;

using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for ListViewBuilder.
	/// </summary>
	public class ListViewBuilder
	{
		protected class ThumbnailBuilder
		{
			private delegate void AddImageDelegate(int imageIndex, Image largeImage, Image smallImage);

			private ListView _listView = null;
			private IImageBuilder _imageBuiler = null;

			public ThumbnailBuilder(ListView listView, IImageBuilder imageBuilder)
			{
				_listView = listView;
				_imageBuiler = imageBuilder;
			}

			/// <summary>
			/// Pads each image list with gray squares until imageIndex exists, then replaces that
			/// slot, so a thumbnail arriving before its placeholder still lands at the right index.
			/// The control is repainted only when an item using that index has an icon corner
			/// inside the display rectangle.
			/// </summary>
			private void AddImages(int imageIndex, Image largeImage, Image smallImage)
			{

				if ((_imageBuiler != null) && (_listView != null))
				{
					try
					{
						Monitor.Enter(_listView);

						if ((largeImage != null) && (_listView.LargeImageList != null))
						{
							while (_listView.LargeImageList.Images.Count <= imageIndex)
								_listView.LargeImageList.Images.Add(_imageBuiler.LargeGraySquareImage);
							_listView.LargeImageList.Images[imageIndex] = largeImage;
						}
						
						if ((smallImage != null) && (_listView.SmallImageList != null))
						{
							while (_listView.SmallImageList.Images.Count <= imageIndex)
								_listView.SmallImageList.Images.Add(_imageBuiler.SmallGraySquareImage);
							_listView.SmallImageList.Images[imageIndex] = smallImage;
						}

						foreach (ListViewItem item in _listView.Items)
						{
							if (item.ImageIndex == imageIndex)
							{
								Rectangle rect = item.GetBounds(ItemBoundsPortion.Icon);
								if (_listView.DisplayRectangle.Contains(rect.Left, rect.Top) ||
									_listView.DisplayRectangle.Contains(rect.Left, rect.Bottom) ||
									_listView.DisplayRectangle.Contains(rect.Right, rect.Top) ||
									_listView.DisplayRectangle.Contains(rect.Right, rect.Bottom))
								{
									_listView.Invalidate();
								}
							}
						}
					}
					catch (Exception exc)
					{
						MessageBox.Show(exc.ToString());
					}
					finally
					{
						Monitor.Exit(_listView);
					}
				}
			}

			/// <summary>
			/// The state must be an object array holding the item and its image index, as
			/// AsincAddThumbnail packs it; anything else is ignored.
			/// </summary>
			private void ThumbnailBuildRoutine(Object stateInfo)
			{
				// Get values from the AsyncState.
				if (stateInfo is Object[])
				{
					Object[] data = (Object[])stateInfo;
					AddThumbnail(data[0], (int)data[1]);
				}
			}

			public void AddThumbnail(object obj, int imageIndex)
			{
				try
				{
					Image largeImage = null;
					Image smallImage = null;
					_imageBuiler.BuildImages(obj, out largeImage, out smallImage);

					if ((largeImage != null) || (smallImage != null))

					{
						// From the thread pool the update is queued to the UI thread without
						// waiting; on the UI thread it runs at once.
						if (_listView.InvokeRequired)
						{
							_listView.BeginInvoke(new AddImageDelegate(AddImages), new object[]{imageIndex, largeImage, smallImage});
						}
						else
						{
							AddImages(imageIndex, largeImage, smallImage);
						}
					}

				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.ToString());
				}
			}
			
			public void AsincAddThumbnail(object obj, int imageIndex)
			{
				ThreadPool.QueueUserWorkItem(
					new WaitCallback(ThumbnailBuildRoutine), 
					new object[]{obj, imageIndex});
			}
		}

		public static TelbeLia.Objects.UnitTypes Unit = UnitTypes.Inch;

		/// <summary>
		/// Rounds to two decimals after any inch conversion; with Unit other than Inch, 3.14159
		/// becomes "3.14", using the current culture's decimal separator.
		/// </summary>
		public static string Cm2String(double d)
		{
			if (Unit == UnitTypes.Inch)
				d = MeasureUnit.CmToInch(d);

			return string.Format("{0}", Math.Round(d, 2));
		}

		#region Public
		public static ListViewItem AddListViewItem(ListView ListView, object obj, 
			IListViewItemBuilder itemBuilder)
		{
			ListViewItem item = null;
			if (obj != null)
			{
				if ((item = itemBuilder.BuildListViewItem(ListView, obj)) != null)
				{
					ListView.Items.Add(item);
				}
			}
			return item;
		}

		/// <summary>
		/// Compares Image references, so a slot is found only if that same object was added;
		/// returns -1 when none matches.
		/// </summary>
		protected static int GetGraySquareImageIndex(ListView ListView, IImageBuilder imageBuiler)
		{
			int result = -1;
			for (int i = 0; i < ListView.LargeImageList.Images.Count; ++i)
			{
				if (ListView.LargeImageList.Images[i]==imageBuiler.LargeGraySquareImage)
				{
					result = i;
					break; // found
				}
			}
			return result;
		}

		public static ListViewItem[] BuildView(ListView listView, ArrayList items, 
			IColumnBuilder columnBuilder, 
			IListViewItemBuilder itemBuilder, IImageBuilder imageBuilder)
		{
			if (columnBuilder != null)
				columnBuilder.BuildColumns(listView);

			// New items take slots after the existing images: with 3 images already present and 2
			// items, the items get indices 3 and 4.
			int gray_square_image_index = listView.LargeImageList != null ? listView.LargeImageList.Images.Count : 0; // do not assume

			ListViewItem[] result = new ListViewItem[items.Count];
			for (int i = 0; i < items.Count; ++i)
			{
				if ((result[i] = AddListViewItem(listView, items[i], itemBuilder)) != null)
				{
					// The index follows the position in items, so an item the builder rejects
					// still keeps its slot, and later items stay aligned with their placeholders.
					result[i].ImageIndex = imageBuilder != null ? gray_square_image_index + i : -1;
				}
			}

			if (imageBuilder != null)
			{
				ThumbnailBuilder thumbnailBuilder = new ThumbnailBuilder(listView, imageBuilder);
				for (int i = 0; i < items.Count; ++i)
				{
					// When an image builder is given, both image lists must be set. One
					// placeholder per item keeps slot gray_square_image_index + i matched to item
					// i until its thumbnail replaces it.
					listView.LargeImageList.Images.Add(imageBuilder.LargeGraySquareImage);
					listView.SmallImageList.Images.Add(imageBuilder.SmallGraySquareImage);

					thumbnailBuilder.AsincAddThumbnail(items[i], gray_square_image_index + i);
				}
			}

			return result;
		}

		public static ListViewItem BuildItem(ListView listView, object obj, 
			IColumnBuilder columnBuilder, 
			IListViewItemBuilder itemBuilder, IImageBuilder imageBuilder)
		{
			if (columnBuilder != null)
				columnBuilder.BuildColumns(listView);
			int gray_square_image_index = listView.LargeImageList != null ? listView.LargeImageList.Images.Count : 0; // do not assume

			// Unlike BuildView, the placeholder and thumbnail come before the item, and the
			// thumbnail is built synchronously, so this call blocks until the image is made.
			if (imageBuilder != null)
			{
				listView.LargeImageList.Images.Add(imageBuilder.LargeGraySquareImage);
				listView.SmallImageList.Images.Add(imageBuilder.SmallGraySquareImage);

				ThumbnailBuilder thumbnailBuilder = new ThumbnailBuilder(listView, imageBuilder);
				thumbnailBuilder.AddThumbnail(obj, gray_square_image_index);
			}

			ListViewItem item = AddListViewItem(listView, obj, itemBuilder);
			if (item != null)
			{
				item.ImageIndex = gray_square_image_index;
			}

			return item;
		}
		#endregion Public		
	}
}
