/*
 * Turns TemplateSingleData objects into ListView rows, showing names in place of segment,
 * sub-segment and type IDs. The constructor fills three long-keyed lookup tables: two fixed
 * segments first, then types and sub-segments read from the database. Sub-segments are read per
 * segment, so they must be loaded after the segments. BuildListViewItem drops objects that Filter
 * rejects, and BuildListViewItemText writes each column the item has.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for SpecialListViewItemBuilder.
	/// </summary>
	public class SpecialListViewItemBuilder: IListViewItemBuilder
	{
		/// <summary>
		/// Typed wrapper over DictionaryBase with boxed long keys; since every key enters through a
		/// long parameter, ReadSubSegments can unbox keys as long. Reading a missing key returns
		/// null, and adding a duplicate key throws.
		/// </summary>
		protected class LongStringDictionary : System.Collections.DictionaryBase
		{
			public string this[long key]    // The Item property is the default property, so you can omit its name when accessing elements 
			{
				get
				{
					return ((string)(Dictionary[(object)key]));
				}

				set
				{
					Dictionary[(object)key] = (object)value;
				}
			}

			public System.Collections.ICollection Keys
			{
				get { return Dictionary.Keys; }
			}

			public System.Collections.ICollection Values
			{
				get { return Dictionary.Values; }
			}

			public void Add(long key, string value)
			{
				Dictionary.Add((object)key, (object)value);
			}

			public bool Contains(long key)
			{
				return Dictionary.Contains((object)key);
			}

			public void Remove(long key)
			{
				Dictionary.Remove((object)key);
			}

			/// <summary>
			/// These hooks are empty overrides, so nothing checks what is inserted, removed or set.
			/// </summary>
			protected override void OnInsert(object key, object value) { }
			protected override void OnRemove(object key, object value) { }
			protected override void OnSet(object key, object oldValue, object newValue) { }
			protected override void OnValidate(object key, object value) { }
		}

		private LongStringDictionary _segment = new LongStringDictionary();
		private LongStringDictionary _sub_segment = new LongStringDictionary();
		private LongStringDictionary _special_photo_type = new LongStringDictionary();

		public ISpecialPhotoDataFilter Filter = null;
		public object Pattern = null;

		/// <summary>
		/// Segment names are fixed to IDs 1 and 2; ReadSubSegments reads sub-segments only for
		/// these, so it must run after they are added.
		/// </summary>
		public SpecialListViewItemBuilder()
		{
			_segment.Clear();
			_segment.Add(1, SegmentData.SCHOOL_SEGMENT_STR);
			_segment.Add(2, SegmentData.SPORTS_SEGMENT_STR);

			ReadSpecialPhotoTypes();
			ReadSubSegments();
		}

		/// <summary>
		/// Clears the table first, so if the database does not open, the table stays empty and
		/// false is returned; later lookups then give null. A type ID returned twice makes Add
		/// throw.
		/// </summary>
		public bool ReadSpecialPhotoTypes()
		{
			_special_photo_type.Clear();
			bool result = false; // Indicates if the operation completed succesfully

			DBDatabase db = new DBDatabase();
			if (result = db.Open())
			{
				// Read the configuration
				CommonConfigData conf = new CommonConfigData();
				DBCommonConfig db_conf = new DBCommonConfig(db.Handle);
				db_conf.ReadConfig(conf);

				NameIDList segments = new NameIDList();
				DBSpecialPhoto special_photo = new DBSpecialPhoto(db.Handle);
				special_photo.ReadSpecialPhotosTypes(segments);
				for (int i = 0; i < segments.Count; ++i)
					_special_photo_type.Add(segments.ID(i), segments.Name(i));

				db.Close();
			}
			return result;
		}

		/// <summary>
		/// Keys one table of sub-segments from all segments by sub-segment ID alone, so the same ID
		/// under two segments makes Add throw.
		/// </summary>
		public bool ReadSubSegments()
		{
			_sub_segment.Clear();
			bool result = false; // Indicates if the operation completed succesfully

			DBDatabase db = new DBDatabase();
			if (result = db.Open())
			{
				long segment_key = 0;
				System.Collections.IEnumerator ie = _segment.GetEnumerator();

				DBSegment segment = new DBSegment(db.Handle);
				while (ie.MoveNext())
					if (ie.Current != null)
					{
						segment_key = (long)((System.Collections.DictionaryEntry)ie.Current).Key;
						NameIDList sub_segments = new NameIDList();
						segment.ReadSubSegments(segment_key, sub_segments);
						for (int i = 0; i < sub_segments.Count; ++i)
							_sub_segment.Add(sub_segments.ID(i), sub_segments.Name(i));
					}
				
				db.Close();
			}
			return result;
		}

		/// <summary>
		/// Segment 0 shows text 100 instead of a lookup; IDs missing from the tables give null,
		/// which string.Format renders as empty.
		/// </summary>
		public string GetSpecialDataLongName(TemplateSingleData special_photo_data)
		{
			return string.Format(ApplicationTexts.Global.Text(4258),
					special_photo_data.Name,
					special_photo_data.SegmentID == 0 ? ApplicationTexts.Global.Text(100)/*None*/ : _segment[special_photo_data.SegmentID],
					_special_photo_type[special_photo_data.SpecialType],
					ListViewBuilder.Cm2String(special_photo_data.Width), 
					ListViewBuilder.Cm2String(special_photo_data.Height));
		}

		#region ISpecialPhotoDataFilter
		public override ListViewItem BuildListViewItemText(ListView list_view, object obj, ListViewItem item)
		{
			if (obj is TemplateSingleData)
			{
				TemplateSingleData special_photo_data = (TemplateSingleData)obj;

				// Each column is written only if the item has that many sub-items, so an item with
				// fewer columns is filled partly instead of failing.
				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfViewColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfViewColumn].Text = String.Empty;

				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfMarketSegmentColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfMarketSegmentColumn].Text = 
						special_photo_data.SegmentID == 0 ? ApplicationTexts.Global.Text(100)/*None*/ : _segment[special_photo_data.SegmentID];
				
				// The sub-segment column shows text 100 whenever the segment is 0, whatever
				// SubSegmentID holds.
				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfSubSegmentColumn)
					if (special_photo_data.SegmentID == 0) // no subsegment (ie None) if the segment is not selected
						item.SubItems[SpecialColumnBuilder.IndexOfSubSegmentColumn].Text = ApplicationTexts.Global.Text(100)/*None*/;
					else
						item.SubItems[SpecialColumnBuilder.IndexOfSubSegmentColumn].Text = 
							special_photo_data.SubSegmentID == 0 ? ApplicationTexts.Global.Text(100)/*None*/ : _sub_segment[special_photo_data.SubSegmentID];

				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfTypeColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfTypeColumn].Text = 
						_special_photo_type[special_photo_data.SpecialType];
				
				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfNameColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfNameColumn].Text = special_photo_data.Name;

				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfWidthColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfWidthColumn].Text = ListViewBuilder.Cm2String(special_photo_data.Width);

				if (item.SubItems.Count > SpecialColumnBuilder.IndexOfHeightColumn)
					item.SubItems[SpecialColumnBuilder.IndexOfHeightColumn].Text = ListViewBuilder.Cm2String(special_photo_data.Height);

				// In Details view the label is blank because the columns carry the data; other
				// views show the long name.
				item.Text = list_view.View == View.Details ? string.Empty : GetSpecialDataLongName(special_photo_data);
			}
			return item;
		}

		/// <summary>
		/// Returns null for objects that are not TemplateSingleData or that Filter rejects. For
		/// example, a segment filter with Pattern 2 rejects an item whose SegmentID is 1, so
		/// AddListViewItem adds nothing.
		/// </summary>
		public override ListViewItem BuildListViewItem(ListView list_view, object obj)
		{
			ListViewItem item = null;
			if (obj is TemplateSingleData)
				if (Filter == null || Filter.Decide((TemplateSingleData)obj))
					item = base.BuildListViewItem(list_view, obj);
			return item;
		}
		#endregion ISpecialPhotoDataFilter
	}
}
