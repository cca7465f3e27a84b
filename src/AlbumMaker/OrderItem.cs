/*
 * Builds and prices album order entries. GetOrderItems scans each subfolder of an albums folder,
 * reads its album order file, keeps orders that pass a caller-supplied filter, and pairs each one
 * with the first AlbumType whose Key equals a caller-supplied key. Each pairing yields an
 * OrderItem with the order data, the type data, a minimum quantity and its finishings.
 * IsMatchToOrder and the CreateAlbumTypeKey overloads fit those two delegates. CalculateAlbumPrice
 * reads the item's AlbumOrderData, AlbumTypeData, Finishings and Coupon, so these must be set
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TelbeLia;
using TelbeLia.Utilities;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.FinishingLogics;
using TelbeLia.Coupons;
using TelbeLia.OrderingAddedFeatures;


namespace AlbumMaker
{
	/// <summary>
	/// Items made by GetOrderItems have AlbumOrderData, AlbumTypeData, Finishings and Quantity set,
	/// while AlbumPages, AlbumPictures, Coupon and Tag stay null.
	/// </summary>
	public class OrderItem
	{
		string m_AlbumFolder;
		/// <summary>
		/// Album folder that contain folder of JPG pages and AlbumOrder.dat file.
		/// </summary>
		public string	AlbumFolder
		{
			get { return m_AlbumFolder; }

			set { m_AlbumFolder = value; }
		}

		string m_AlbumTypeFolder;
		/// <summary>
		/// AlbumType Folder
		/// </summary>
		public string	AlbumTypeFolder
		{
			get { return m_AlbumTypeFolder; }

			set { m_AlbumTypeFolder = value; }
		}

		AlbumOrderData	m_AlbumOrderData;
		/// <summary>
		/// AlbumOrder Data
		/// </summary>
		public AlbumOrderData	AlbumOrderData
		{
			get { return m_AlbumOrderData; }

			set { m_AlbumOrderData = value; }
		}

		AlbumTypeData	m_AlbumTypeData;
		/// <summary>
		/// AlbumType Data
		/// </summary>
		public AlbumTypeData	AlbumTypeData
		{
			get { return m_AlbumTypeData; }

			set { m_AlbumTypeData = value; }
		}

        OrderPriceData m_PriceData = null;
        public OrderPriceData PriceData
        {
            get { return m_PriceData; }
        }

        public void UpdatePriceData()
        {
        }


        Dictionary<AlbumOrderData.AlbumPage, AlbumPageData>	m_AlbumPages;
		/// <summary>
		/// Album pages
		/// </summary>
		public Dictionary<AlbumOrderData.AlbumPage, AlbumPageData>	AlbumPages
		{
			get { return m_AlbumPages; }

			set { m_AlbumPages = value; }
		}

		List<TelbeLia.FinishingLogics.Finishing>	m_Finishings;
		/// <summary>
		/// Album finishings
		/// </summary>
		public List<TelbeLia.FinishingLogics.Finishing>	Finishings
		{
			get { return m_Finishings; }

			set { m_Finishings = value; }
		}

		Dictionary<string, List<PictureData>>	m_AlbumPictures;
		/// <summary>
		/// Album pictures
		/// </summary>
		public Dictionary<string, List<PictureData>>	AlbumPictures
		{
			get { return m_AlbumPictures; }

			set { m_AlbumPictures = value; }
		}

		Coupon	m_Coupon;
		/// <summary>
		/// Album coupon
		/// </summary>
		public Coupon	Coupon
		{
			get { return m_Coupon; }

			set { m_Coupon = value; }
		}

		uint m_Quantity;
		public uint	Quantity
		{
			get { return m_Quantity; }

			set { m_Quantity = value; }
		}

		object m_Tag;
		public object	Tag
		{
			get { return m_Tag; }

			set { m_Tag = value; }
		}

		/// <summary>
		/// Returns false and leaves the ref outputs unchanged when pricesFile is null or has no
		/// price entry for this order. Example: pages 10.5, cover 3 and finishing 1.25 give an
		/// album price of 14.75, and with no coupon and quantity 2 the order price is 29.5.
		/// </summary>
		public bool CalculateAlbumPrice(PricesFile pricesFile,
										int quantity,
										ref float orderPrice,
										ref float albumPrice,
										ref float albumPagesPrice,
										ref float coverPagesPrice,
										ref float finisingPrice)
		{
			// Both checks run before the pricesFile test, so they throw even when pricesFile is
			// null.
			if (AlbumOrderData == null) { throw new ArgumentNullException("AlbumOrderData is null"); }
			if (AlbumTypeData == null) { throw new ArgumentNullException("AlbumTypeData is null"); }

			bool result = true;
			if(pricesFile != null) {
				AlbumPriceData	albumPriceData	= OrderPriceData.GetAlbumPriceData(pricesFile, AlbumOrderData);
				if(albumPriceData != null) {
					albumPagesPrice	= OrderPriceData.CalculateAlbumPagesPrice(	albumPriceData,
																				AlbumOrderData,
																				AlbumTypeData);

					coverPagesPrice	= OrderPriceData.CalculateCoverPrice(albumPriceData,
																		 AlbumOrderData);

					finisingPrice	= OrderPriceData.CalculateFinishingPrice(	Finishings, 
																				AlbumOrderData,
																				AlbumTypeData);


					albumPrice	= albumPagesPrice + coverPagesPrice + finisingPrice;
					// The unit price is rounded to two decimals before the quantity is applied, so
					// the order price is built from the rounded value.
					albumPrice	= (float)Math.Round(albumPrice, 2);

					// With a coupon, Coupon.CalculateOrderPrice sets the order price from the unit
					// price and quantity. The shipping and packing discounts it reports stay
					// inside this method.
					if(Coupon != null) {
						float	shipPriceDiscount = 0f;
						float	packPriceDiscount = 0f;

						Coupon.CalculateOrderPrice(albumPrice, quantity, out orderPrice,
												   out shipPriceDiscount, out packPriceDiscount);
					} else {
						orderPrice	= quantity * albumPrice;
					}
					orderPrice	= (float)Math.Round(orderPrice, 2);
				} else {
					result = false;
				}
			} else {
				result = false;
			}

			return result;
		}
		
		/// <summary>
		/// Prices a single album by calling the full overload with quantity 1, and passes out only
		/// the album price.
		/// </summary>
		public bool CalculateAlbumPrice(PricesFile pricesFile,
										ref float albumPrice)
		{
			float	albumPagesPrice		= 0f;
			float	coverPagesPrice		= 0f;
			float	finisingPrice		= 0f;
			float	orderPrice			= 0f;

			return CalculateAlbumPrice(pricesFile, 1, ref orderPrice, ref albumPrice, ref albumPagesPrice,
									   ref coverPagesPrice, ref finisingPrice);
		}

		/// <summary>
		/// An order matches a type when PhysicalAlbumName equals the type's TemplateSetName apart
		/// from case, because both overloads lower-case their name.
		/// </summary>
		public static Object CreateAlbumTypeKey(AlbumOrderData albumOrderData)
		{
			return albumOrderData.PhysicalAlbumName.ToLower();
		}

		public static Object CreateAlbumTypeKey(TemplateFileAlbumType templateFileAlbumType, FileTemplateSet fileTemplateSet)
		{
			return templateFileAlbumType.AlbumTypeData.TemplateSetName.ToLower();
		}

		/// <summary>
		/// Accepts only albums that are neither samples nor already sent or paid.
		/// </summary>
		public static bool IsMatchToOrder(AlbumOrderData albumOrderData)
		{
			bool result = false;

			if (!albumOrderData.SampleAlbum) {
				if (!albumOrderData.AlreadySendOrPayed) {
					result = true;
				}
			}

			return result;
		}

		public delegate bool IsMatch(AlbumOrderData albumOrderData);
		/// <summary>
		/// The returned value is compared with AlbumType.Key through Equals, so its type and case
		/// must match how those keys were built.
		/// </summary>
		public delegate Object	GetAlbumTypeKey(AlbumOrderData albumOrderData);

		/// <summary>
		/// Create a List of Order.
		/// </summary>
		/// <param name="albumsFolder">Parent album Folder.</param>
		/// <param name="albumTypes">AlbumType that Template File Albums refer to them.</param>
		/// <param name="isMatch">Determines if album is matched to Order or not</param>
		/// <param name="getAlbumTypeKey">Determines how to compare AlbumOrderData and AlbumType</param>
		public static List<OrderItem> GetOrderItems(string albumsFolder, AlbumType[] albumTypes,
													IsMatch isMatch, GetAlbumTypeKey getAlbumTypeKey)
		{
			// An album is skipped silently when its order file is missing or unreadable, when the
			// filter rejects it, or when no key matches.
			List<OrderItem>	result = new List<OrderItem>();

            // List all directories
            String[] albumDirs = Directory.GetDirectories(albumsFolder);
			for (int i = 0; i < albumDirs.Length; i++) {
				string albumFolder = Path.GetFileName(albumDirs[i]);

				string albumOrderFile = FileAlbumOrder.GetAlbumOrderFilePath(albumsFolder, albumFolder);
				if(File.Exists(albumOrderFile)) {
					AlbumOrderData	albumOrderData	= new AlbumOrderData();
					if(FileAlbumOrder.ReadAlbumOrder(albumOrderFile, albumOrderData)) {
						if(isMatch(albumOrderData)) {
							AlbumType	albumType	= null;
							Object	albumTypeKey	= getAlbumTypeKey(albumOrderData);
							// When several AlbumTypes share a key, the first one wins.
							foreach(AlbumType actAlbumType in albumTypes) {
								if(actAlbumType.Key.Equals(albumTypeKey)) {
									albumType = actAlbumType;
									break;
								}
							}
							if (albumType != null) {
								TemplateFileAlbumType templateFileAlbumType = albumType.TemplateFileAlbumType;
								AlbumTypeData albumTypeData = templateFileAlbumType.AlbumTypeData;

								// The middle page count is stored back into the order data before
								// the item is built.
								albumOrderData.MiddlePageCount = AlbumOrderData.CalcMiddlePagesNumber(albumOrderData, albumTypeData);

								OrderItem orderItem = new OrderItem();
								orderItem.AlbumFolder = Path.GetDirectoryName(albumOrderFile);
								orderItem.AlbumTypeFolder = albumType.AlbumTypeFolder;
								orderItem.AlbumOrderData = albumOrderData;
								orderItem.AlbumTypeData = albumTypeData;
                                // Convert.ToUInt32 throws OverflowException for a negative
                                // minimum, which ends the whole scan.
                                orderItem.Quantity = Convert.ToUInt32(albumTypeData.OrderQuantityMin);

                                List<TelbeLia.FinishingLogics.Finishing> availableFinishings = FinishingEngine.GetFinishings(albumTypeData);
								// The item keeps the result of CloneFinishinigs, not the list that
								// GetFinishings returned.
								orderItem.Finishings = FinishingEngine.CloneFinishinigs(availableFinishings);

                                result.Add(orderItem);
                            }
						}
					}
				}
			}

			return result;
		}

		public static OrderItem[]	CollectOrderItems(string albumsFolder, AlbumType[] albumTypes, IsMatch isMatch, GetAlbumTypeKey getAlbumTypeKey)
		{
			List<OrderItem>	orderItemsList = null;

			orderItemsList = GetOrderItems(albumsFolder, albumTypes, isMatch, getAlbumTypeKey);

			return orderItemsList.ToArray();
		}
	}
}
