/*
 * Configures a ListView as a thumbnail browser from three collaborators, a column builder, an item
 * builder and an image builder. Each is created lazily by a subclass factory method. Assigning the
 * ListView property creates its image lists and columns. Items are then added or refreshed through
 * the shared ListViewBuilder. The mask-sample subclass wires in the mask builders and lists the
 * PNG files of a folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using TelbeLia.Database;
using TelbeLia.Objects;
using System.Diagnostics;

namespace TelbeLia.Utilities
{

	public abstract class ThumbnailListViewBuilder
	{
		protected IColumnBuilder _column_builder = null;
		protected IListViewItemBuilder _listViewItem_builder = null;
		protected IImageBuilder _image_builder = null;

		protected ListView _list_view = null;

		/// <summary>
		/// Forwards to the static ListViewBuilder.Unit, so it is shared by every builder rather
		/// than set per instance.
		/// </summary>
		public static UnitTypes Unit 
		{	
			get
			{
				return ListViewBuilder.Unit;
			}
			set
			{
				ListViewBuilder.Unit = value;
			}
		}

		public IColumnBuilder ColumnBuilder
		{
			get
			{
				if( _column_builder == null )
					_column_builder = CreateColumnBuilder();
				return _column_builder;
			}
		}

		public IListViewItemBuilder ListViewItemBuilder
		{
			get
			{
				if(_listViewItem_builder == null )
					_listViewItem_builder = CreateListViewItemBuilder();
				return _listViewItem_builder;
			}
		}

		public IImageBuilder ImageBuilder
		{
			get
			{
				if(  _image_builder == null  )
					_image_builder = CreateImageBuilde();
				return _image_builder;
			}
		}

		/// <summary>
		/// Setting a non-null view runs Initialize. The constructor that takes a view does not, so
		/// Initialize must then be called explicitly.
		/// </summary>
		public ListView ListView
		{
			get
			{
				return _list_view;
			}
			set
			{
				if(  (_list_view = value) != null )
					Initialize();
			}
		}

		protected abstract IColumnBuilder      CreateColumnBuilder();
		protected abstract IListViewItemBuilder CreateListViewItemBuilder();
		protected abstract IImageBuilder        CreateImageBuilde();

		public ThumbnailListViewBuilder(ListView ListView)
		{
			_list_view = ListView;
		}

		public ThumbnailListViewBuilder():base()
		{
		}

		/// <summary>
		/// Replaces both image lists with new ones sized and coloured by the image builder, then
		/// rebuilds the columns.
		/// </summary>
		public void Initialize()
		{
			if( _list_view != null )
			{
				// build image builders
				if( ImageBuilder != null )
				{
					_list_view.SmallImageList = new ImageList();
					_list_view.SmallImageList.ColorDepth = ImageBuilder.ColorDepth;
					_list_view.SmallImageList.ImageSize  = ImageBuilder.SmallImageSize;
					_list_view.LargeImageList = new ImageList();
					_list_view.LargeImageList.ColorDepth = ImageBuilder.ColorDepth;
					_list_view.LargeImageList.ImageSize  = ImageBuilder.LargeImageSize;
				}
				// build columns
				if( ColumnBuilder != null )
				{
					ColumnBuilder.BuildColumns(_list_view);
				}
			}
		}

		/// <summary>
		/// Returns null when the view or any builder is unavailable. Otherwise the items are built
		/// with the item and image builders.
		/// </summary>
		public ListViewItem[] AddItems(ArrayList items)
		{
			return (ListView == null || ColumnBuilder == null || ListViewItemBuilder == null || ImageBuilder == null) ? null :
				ListViewBuilder.BuildView(ListView, items, null,
				ListViewItemBuilder, ImageBuilder);
		}

		public ListViewItem AddItem(object item)
		{
			ListViewItem res = null;
			if( ListView != null && ColumnBuilder != null && ListViewItemBuilder != null && ImageBuilder != null )
				res = ListViewBuilder.BuildItem(ListView, item, null, 
					ListViewItemBuilder, ImageBuilder);
			return res;
		}

		/// <summary>
		/// Rewrites the text of every existing item from its Tag, for example after the view mode
		/// changes. Images are left untouched.
		/// </summary>
		public void RefreshListViewItemsText()
		{
			if( ListView != null && ColumnBuilder != null && ListViewItemBuilder != null && ImageBuilder != null )
			{
				foreach(ListViewItem item in ListView.Items)
					_listViewItem_builder.BuildListViewItemText(ListView, item.Tag, item);
			}
		}
	}

	public class MaskSampleListVeiwBuilder : ThumbnailListViewBuilder
	{
		/// <summary>
		/// Lists the *.png files directly inside the folder as FileInfo objects. A missing folder,
		/// or an error while listing, yields an empty list, and the error message goes to debug
		/// output.
		/// </summary>
		public static ArrayList CreateMaskSamplesList(string masksFolder)
		{
			ArrayList retval = new ArrayList();
			if( Directory.Exists(masksFolder))
			{
				try
				{
					retval.AddRange(new DirectoryInfo(masksFolder).GetFiles("*.png"));
				}
				catch( Exception e)
				{
					System.Diagnostics.Debug.WriteLine( e.Message);
				}
			}
			return retval;
		}

		protected override IColumnBuilder CreateColumnBuilder()
		{
			return new MaskSampleColumnBuilder();
		}

		protected override  IListViewItemBuilder CreateListViewItemBuilder()
		{
			return new MaskSampleListViewItemBuilder();
		}

		protected override  IImageBuilder        CreateImageBuilde()
		{
			return new MaskSampleImageBuilder();
		}

		public static string ExtractMaskName(ListViewItem item)
		{
			return MaskSampleListViewItemBuilder.ExtractMaskName(item);
		}

		public static string ExtractMaskPath(ListViewItem item)
		{
			return MaskSampleListViewItemBuilder.ExtractMaskPath(item);
		}
	}
}
