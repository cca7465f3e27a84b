using System;

namespace TelbeLia.Utilities
{
	/// <summary>
	/// Summary description for Special_ListViewItemFilters.
	/// </summary>
	public abstract class ISpecialPhotoDataFilter
	{
		public object Pattern;

		/// <summary>
		/// Constructor. Default value of the Pattern is null
		/// </summary>
		public ISpecialPhotoDataFilter()
		{
			Pattern = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Pattern">Value of this property of the SpecialPhotoData is used in the Decide()</param>
		public ISpecialPhotoDataFilter(object Pattern)
		{
			this.Pattern = Pattern;
		}

		public abstract bool Decide(TelbeLia.Objects.TemplateSingleData special_photo_data);
	}

	public class SpecialPhotoDataSegmentFilter: ISpecialPhotoDataFilter
	{
		/// <summary>
		/// Constructor. Default value of the Pattern is null
		/// </summary>
		public SpecialPhotoDataSegmentFilter()
		{
			Pattern = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Pattern"></param>
		public SpecialPhotoDataSegmentFilter(object Pattern)
		{
			this.Pattern = Pattern;
		}

		public override bool Decide(TelbeLia.Objects.TemplateSingleData special_photo_data)
		{
			return Pattern == null ? true : special_photo_data.SegmentID == Convert.ToInt32(Pattern);
		}
	}

	public class SpecialPhotoDataSubSegmentFilter: ISpecialPhotoDataFilter
	{
		/// <summary>
		/// Constructor. Default value of the Pattern is null
		/// </summary>
		public SpecialPhotoDataSubSegmentFilter()
		{
			Pattern = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Pattern"></param>
		public SpecialPhotoDataSubSegmentFilter(object Pattern)
		{
			this.Pattern = Pattern;
		}

		public override bool Decide(TelbeLia.Objects.TemplateSingleData special_photo_data)
		{
			return Pattern == null ? true : special_photo_data.SubSegmentID == Convert.ToInt32(Pattern);
		}
	}

	public class SpecialPhotoDataTypeFilter: ISpecialPhotoDataFilter
	{
		/// <summary>
		/// Constructor. Default value of the Pattern is null
		/// </summary>
		public SpecialPhotoDataTypeFilter()
		{
			Pattern = null;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="Pattern"></param>
		public SpecialPhotoDataTypeFilter(object Pattern)
		{
			this.Pattern = Pattern;
		}

		public override bool Decide(TelbeLia.Objects.TemplateSingleData special_photo_data)
		{
			return Pattern == null ? true : special_photo_data.SpecialType == Convert.ToInt32(Pattern);
		}
	}
}
