/*
 * Holds the state of one album order: product and cover choices, page numbering and background
 * options, payment and upload status, shipping and pickup targets, and an ordered list of pages.
 * Clean resets the order, Copy deep-copies it, and IsEqual compares two orders field by field.
 * Static helpers take an order together with an AlbumTypeData to classify pages, count middle
 * pages, build page captions and find matching cover data. Cover price and cover image properties
 * read global configuration through ObdeVan.ObdeVan.Config. The nested AlbumPage keeps a page's
 * type and name and builds its file paths under the parent order's folder.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using System.Linq;

using CrossPlatform;
using TelbeLia.Files;
using TelbeLia.Objects;
using static TelbeLia.Utilities.ApplicationTexts;
using TelbeLia.FinishingLogics;
using TelbeLia.Utilities;
using TelbeLia.OrderingAddedFeatures;

using AlbumMaker.Utils;

using ObdeVan;

#endregion

namespace TelbeLia.Objects
{
    public class AlbumOrderData
	{
		#region Protected Members

		/// <summary>
		/// The default constructor runs Clean, which sets the version to 552, so a
		/// default-constructed order reports 552 rather than this initializer's 551.
		/// </summary>
		protected OutputTypes		m_orderType = OutputTypes.AlbumInner;
		protected int				m_fileVersion = 551;
        protected string            m_templateSetName = "";
        protected string            m_physicalAlbumName = "";
        protected string            m_coverName = "";
        protected string            m_coverMaterial = "";
        protected string            m_coverTexture = "";
        protected string            m_coverColor = "";
        protected string            m_finishing = "";
		protected PaperSurfaces		m_paperSurface = PaperSurfaces.Matt;
		/// <summary>
		/// Filled by the instance CalcMiddlePagesNumber; it is not kept in step with the page list
		/// by itself.
		/// </summary>
		protected int				m_middlePageCount = 0;


		/// <summary>
		/// Null means no coupon. Copy builds a new CouponEx and carries over only seven of its
		/// properties.
		/// </summary>
		protected TelbeLia.OrderingAddedFeatures.CouponEx m_coupon = null;
        
		protected bool				m_sampleAlbum = false;
		protected bool				m_lockAlbumPages = false;
		protected bool				m_numbering = true;
		protected AlbumNumberLocX	m_numberLocX = AlbumNumberLocX.None;
		protected AlbumNumberLocY	m_numberLocY = AlbumNumberLocY.Top;
		protected System.Drawing.Color	m_bgColor;
		protected string			m_bgImage = "";
		protected int				m_bgOpacity = 100;
		protected System.Drawing.Color	m_bgOpacityColor;
		protected string			m_photolabName = "";

		/// <summary>
		/// Always non-null after construction. Clean and Copy work on this same instance instead of
		/// replacing it.
		/// </summary>
		protected OrderData			m_orderData = new OrderData();
		/// <summary>
		/// Null until a price is set. Copy gives the target its own OrderPriceData instead of
		/// sharing the source's.
		/// </summary>
		protected OrderPriceData	m_orderPrice = null;

        /// <summary>
        /// Holds AlbumPage items. Copy and IsEqual cast each element to AlbumPage, so any other
        /// element type throws InvalidCastException there.
        /// </summary>
        protected ArrayList     	m_pages = new ArrayList();

		protected bool				m_shipment   = false;
		/// <summary>
		/// Copy fills this only when m_shipment is true; otherwise it stays empty.
		/// </summary>
		protected List<AlbumShippedCustomer> m_shippedCustomers = new List<AlbumShippedCustomer>();

		protected bool				m_pickup = false;
		protected List<SelfPickupPointData> m_pickupPoints = new List<SelfPickupPointData>();

		/// <summary>
		/// Null and empty both mean no finishings. Clean empties the list but keeps it, while Copy
		/// sets it to null when the source has none.
		/// </summary>
		private List<FinishingEx> m_finishings = null;

		protected PaymentTypes m_paymentType = PaymentTypes.None;
		protected string m_paymentStatus = "";
		protected PaymentStatusTypes m_wasPaid = PaymentStatusTypes.NotPayed;
		protected string m_payConfirmNumber = "";
		protected DateTime m_paymentTime;
		protected double m_payedAmmount = 0.0;

		// Upload to FTP
		//
		protected bool m_uploadToFtp = false;
		protected UploadStatusTypes m_uploadStatus = UploadStatusTypes.Init;

		protected string m_uploadZipLocalFilePath = "";

		#endregion

		#region Constructor & initialization function
		
		public AlbumOrderData()  {
			Clean();
		}

		/// <summary>
		/// Leaves the background color, image, opacity, opacity color, photolab name and payment
		/// time unchanged; callers that need those reset must set them separately.
		/// </summary>
		public void Clean() {
			m_fileVersion = 552;
			m_orderType = OutputTypes.AlbumInner;
			m_sampleAlbum = false;
			m_lockAlbumPages = false;
            m_templateSetName = "";
            m_physicalAlbumName = "";
            m_coverName = "";
            m_coverMaterial = "";
            m_coverTexture = "";
            m_coverColor = "";
			m_paperSurface = PaperSurfaces.Matt;
            m_finishing = "";
            m_middlePageCount = 0;
			m_numbering = true;
			m_numberLocX = AlbumNumberLocX.None;
			m_numberLocY = AlbumNumberLocY.Top;

			m_paymentStatus = "";
			m_wasPaid = PaymentStatusTypes.NotPayed;
			m_payConfirmNumber = "";
			m_paymentType = PaymentTypes.None;
			m_payedAmmount = 0.0;
			m_uploadToFtp = false;
			m_uploadStatus = UploadStatusTypes.Init;
            m_uploadZipLocalFilePath = "";


			// Resets the nested order in place, so any outside code that holds the OrderData
			// reference sees the cleared values.
			m_orderData.Clean();
			m_orderPrice = null;
			m_pages.Clear();
			m_middlePageCount = 0;
			m_shipment = false;
			m_shippedCustomers.Clear();
			
			m_coupon = null;
			// Guarded because m_finishings may still be null here; Clean does not create a list.
			if (m_finishings != null)
				m_finishings.Clear();

			m_pickup = false;
			m_pickupPoints.Clear();
		}

		/// <summary>
		/// Prepares an order for reuse as a new album. Copies are set to 1, and payment, upload,
		/// pages, shipping and pickup are cleared. Cover, paper, numbering and background choices
		/// are kept.
		/// </summary>
		public static void CleanNewAlbumFields(AlbumOrderData m_albumOrderData) 
		{
			m_albumOrderData.OrderData.Copies = 1;
			m_albumOrderData.m_paymentStatus = "";
			m_albumOrderData.m_wasPaid = PaymentStatusTypes.NotPayed;
			m_albumOrderData.m_payConfirmNumber = "";
			m_albumOrderData.m_paymentType = PaymentTypes.None;
			m_albumOrderData.m_payedAmmount = 0.0;
			m_albumOrderData.m_uploadToFtp = false;
			m_albumOrderData.m_uploadStatus = UploadStatusTypes.Init;
			m_albumOrderData.m_uploadZipLocalFilePath = "";
			m_albumOrderData.m_pages.Clear();
			m_albumOrderData.m_middlePageCount = 0;
			m_albumOrderData.m_shipment = false;
			m_albumOrderData.m_shippedCustomers.Clear();
			m_albumOrderData.m_pickup = false;
			m_albumOrderData.m_pickupPoints.Clear();
		}

		/// <summary>
		/// Fields not set by Copy keep their initializers, so m_orderData starts as a fresh
		/// OrderData and is then filled by Copy.
		/// </summary>
		public AlbumOrderData(AlbumOrderData albumOrderData)  {
			Copy(albumOrderData);
		}

		/// <summary>
		/// Scalars and strings are assigned directly. The order data, price data, pages, shipped
		/// customers and pickup points get new objects. The finishing list is a new list that holds
		/// the source's FinishingEx references.
		/// </summary>
		public void Copy(AlbumOrderData albumOrderData) {
			m_orderType = albumOrderData.m_orderType;
			m_fileVersion = albumOrderData.m_fileVersion;
			m_sampleAlbum = albumOrderData.m_sampleAlbum;
			m_lockAlbumPages = albumOrderData.m_lockAlbumPages;
            m_templateSetName = albumOrderData.m_templateSetName;
            m_physicalAlbumName = albumOrderData.m_physicalAlbumName;
            m_coverName = albumOrderData.m_coverName;
            m_coverMaterial = albumOrderData.m_coverMaterial;
            m_coverTexture = albumOrderData.m_coverTexture;
            m_coverColor = albumOrderData.m_coverColor;
			m_paperSurface = albumOrderData.m_paperSurface;
            m_finishing = albumOrderData.m_finishing;
            m_middlePageCount = albumOrderData.m_middlePageCount;
			m_numbering = albumOrderData.m_numbering;
			m_numberLocX = albumOrderData.m_numberLocX;
			m_numberLocY = albumOrderData.m_numberLocY;
			m_bgColor = albumOrderData.m_bgColor;
			m_bgImage = albumOrderData.m_bgImage;
			m_bgOpacity = albumOrderData.m_bgOpacity;
			m_bgOpacityColor = albumOrderData.m_bgOpacityColor;
			m_photolabName = albumOrderData.m_photolabName;

			m_paymentType = albumOrderData.m_paymentType;
			m_paymentStatus = albumOrderData.m_paymentStatus;
			m_wasPaid = albumOrderData.m_wasPaid;
			m_payConfirmNumber = albumOrderData.m_payConfirmNumber;
			m_paymentTime = albumOrderData.m_paymentTime;
			m_payedAmmount = albumOrderData.m_payedAmmount;
			m_uploadToFtp = albumOrderData.m_uploadToFtp;
			m_uploadStatus = albumOrderData.m_uploadStatus;
            m_uploadZipLocalFilePath = albumOrderData.m_uploadZipLocalFilePath;

			m_orderData.Copy(albumOrderData.m_orderData);
			if (albumOrderData.m_orderPrice != null)
				(m_orderPrice = new OrderPriceData()).Copy(albumOrderData.m_orderPrice);
			else
				m_orderPrice = null;

			m_pages.Clear();
			if (albumOrderData.m_pages != null) {
				// Each page is copied through the AlbumPage copy constructor, which keeps the
				// source page's parent reference; the copies still point at the source's
				// AlbumCommonData.
				for (int i = 0; i < albumOrderData.m_pages.Count; i++) 
					m_pages.Add(new AlbumPage((AlbumPage)albumOrderData.m_pages[i]));
			}

			m_shippedCustomers.Clear();
			// The assignment inside the condition copies the flag and tests it in one step, so
			// customers are copied only when shipment is on.
			if (m_shipment = albumOrderData.m_shipment) {
				for (int i = 0; i < albumOrderData.m_shippedCustomers.Count; i++) 
					m_shippedCustomers.Add(new AlbumShippedCustomer(albumOrderData.m_shippedCustomers[i]));
			}

			m_pickupPoints.Clear();
			m_pickupPoints.Clear();
			// Same pattern as shipment: pickup points are copied only when the source has pickup
			// enabled.
			if (m_pickup = albumOrderData.m_pickup) {
				for (int i = 0; i < albumOrderData.m_pickupPoints.Count; i++) 
					m_pickupPoints.Add(albumOrderData.m_pickupPoints[i].Copy());
			}

			if (albumOrderData.m_finishings != null && albumOrderData.m_finishings.Count > 0) 
			{
				// The list constructor copies element references, so both orders share the same
				// FinishingEx objects.
				m_finishings = new List<FinishingEx>(albumOrderData.m_finishings);
			}
			else
			{
				m_finishings = null;
			}

			if (albumOrderData.m_coupon != null)
			{
				m_coupon = new CouponEx();
				m_coupon.Name = albumOrderData.m_coupon.Name;
				m_coupon.Code = albumOrderData.m_coupon.Code;
				m_coupon.Description = albumOrderData.m_coupon.Description;
				m_coupon.Kind = albumOrderData.m_coupon.Kind;

				m_coupon.OrderPrice = albumOrderData.m_coupon.OrderPrice;
				m_coupon.OrderDiscount = albumOrderData.m_coupon.OrderDiscount;
				m_coupon.OrderPriceWithoutDiscount = albumOrderData.m_coupon.OrderPriceWithoutDiscount;
			}
			else
			{
				m_coupon = null;
			}
		}

		/// <summary>
		/// Stops at the first differing field. Coupon, finishings and price data are not compared.
		/// Pages, customers and pickup points are compared by position, so the same items in a
		/// different order count as unequal.
		/// </summary>
		public bool IsEqual(AlbumOrderData albumOrderData) {
			if (m_orderType != albumOrderData.m_orderType) return false;
			else if (m_fileVersion != albumOrderData.m_fileVersion) return false;
			else if (m_sampleAlbum != albumOrderData.m_sampleAlbum) return false;
			else if (m_lockAlbumPages != albumOrderData.m_lockAlbumPages) return false;
            else if (m_templateSetName != albumOrderData.m_templateSetName) return false;
            else if (m_physicalAlbumName != albumOrderData.m_physicalAlbumName) return false;
            else if (m_coverName != albumOrderData.m_coverName) return false;
            else if (m_coverMaterial != albumOrderData.m_coverMaterial) return false;
            else if (m_coverTexture != albumOrderData.m_coverTexture) return false;
            else if (m_coverColor != albumOrderData.m_coverColor) return false;
			else if (m_paperSurface != albumOrderData.m_paperSurface) return false;
            else if (m_finishing != albumOrderData.m_finishing) return false;
			else if (m_middlePageCount != albumOrderData.m_middlePageCount) return false;
			else if (m_numbering != albumOrderData.m_numbering) return false;
			else if (m_numberLocX != albumOrderData.m_numberLocX) return false;
			else if (m_numberLocY != albumOrderData.m_numberLocY) return false;
			else if (m_bgColor != albumOrderData.m_bgColor) return false;
			else if (m_bgImage != albumOrderData.m_bgImage) return false;
			else if (m_bgOpacity != albumOrderData.m_bgOpacity) return false;
			else if (m_bgOpacityColor != albumOrderData.m_bgOpacityColor) return false;
			else if (m_photolabName != albumOrderData.m_photolabName) return false;

			else if (m_paymentType != albumOrderData.m_paymentType) return false;
			else if (m_paymentStatus != albumOrderData.m_paymentStatus) return false;
			else if (m_wasPaid != albumOrderData.m_wasPaid) return false;
			else if (m_payConfirmNumber != albumOrderData.m_payConfirmNumber) return false;
			else if (m_paymentTime != albumOrderData.m_paymentTime) return false;
			else if (m_payedAmmount != albumOrderData.m_payedAmmount) return false;
			else if (m_uploadToFtp != albumOrderData.m_uploadToFtp) return false;
			else if (m_uploadStatus != albumOrderData.m_uploadStatus) return false;
            else if (m_uploadZipLocalFilePath != albumOrderData.m_uploadZipLocalFilePath) return false;
			else if (!m_orderData.IsEqual(albumOrderData.m_orderData)) return false;
			else if (m_pages.Count != albumOrderData.m_pages.Count) return false;
			else {
				// The Count check just before guarantees both lists have the same length, so
				// indexing the other list is in range.
				for (int i = 0; i < m_pages.Count; i++) 
					if (!((AlbumOrderData.AlbumPage)m_pages[i]).IsEqual((AlbumOrderData.AlbumPage)albumOrderData.m_pages[i])) 
						return false;
		
				if (m_shipment != albumOrderData.m_shipment) return false;
				// Customer lists are compared only when shipment is on; with shipment off,
				// differing customer lists still count as equal.
				if (m_shipment) {
					if (m_shippedCustomers.Count != albumOrderData.m_shippedCustomers.Count) return false;
					for (int i = 0; i < albumOrderData.m_shippedCustomers.Count; i++) 
						if (!m_shippedCustomers[i].IsEqual(albumOrderData.m_shippedCustomers[i])) 
							return false;
				}

				if (m_pickup != albumOrderData.m_pickup) return false;
				// Unlike customers, pickup points are compared whether or not pickup is enabled.
				if (m_pickupPoints.Count != albumOrderData.m_pickupPoints.Count) return false;

                for (int i = 0; i < albumOrderData.m_pickupPoints.Count; i++)
                    if (!m_pickupPoints[i].IsEqual(albumOrderData.m_pickupPoints[i]))
                        return false;
			}

			return true;
		}

		/// <summary>
		/// An index outside the page list yields Middle instead of throwing. Otherwise the stored
		/// page type is returned, except in one overridden case.
		/// </summary>
		public static AlbumPageType GetAlbumPageType(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, int index) {
			if (index < 0 || index >= albumOrderData.Pages.Count) {
				return AlbumPageType.Middle;
			}
			else {
				// For a Book with SinglePage binding and a non-editable inside cover, the first
				// middle page reports SingleFirst whatever type is stored on that page.
				if (albumTypeData.AlbumProductType == AlbumProductTypes.Book) {
					if (albumTypeData.BindingMethod == BindingMethodTypes.SinglePage) {
						if (albumTypeData.EditableInsideCover == false) {
							if (index == AlbumTypeData.GetFirstMiddlePage(albumTypeData)) {
								return AlbumPageType.SingleFirst;
							}
						}
					}						
				}
				return ((AlbumOrderData.AlbumPage)(albumOrderData.Pages[index])).PageType;
			}
		}		

        /// <summary>
        /// Finds the first cover whose color and material both match the order's, ignoring case
        /// under the invariant culture. It returns null when the type has no covers or when the
        /// order's color or material is empty.
        /// </summary>
        public static AlbumCoverData FindExternalAlbumCoverData(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData) {
            AlbumCoverData retVal = null;

            if (albumTypeData.AlbumCovers != null) {
                if (albumTypeData.AlbumCovers.Count > 0) {
                    if (albumOrderData.CoverColor != string.Empty && albumOrderData.CoverMaterial != string.Empty) {
                        foreach (AlbumCoverData d in albumTypeData.AlbumCovers) {
                            if (string.Compare(albumOrderData.CoverColor, d.Color, true, System.Globalization.CultureInfo.InvariantCulture) == 0
                              && string.Compare(albumOrderData.CoverMaterial, d.Material, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                                retVal = d;
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same case-insensitive color and material match as FindExternalAlbumCoverData, but it
        /// also returns null unless the album type has an editable cover.
        /// </summary>
        public static AlbumCoverData GetExternalAlbumCoverData(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData) {
            AlbumCoverData retVal = null;
            if (albumTypeData.EditableCover) {
                if (albumTypeData.AlbumCovers != null) {
                    if (albumTypeData.AlbumCovers.Count > 0) {
                        if (albumOrderData.CoverColor != string.Empty && albumOrderData.CoverMaterial != string.Empty) {
                            foreach (AlbumCoverData d in albumTypeData.AlbumCovers) {
                                if (string.Compare(albumOrderData.CoverColor, d.Color, true, System.Globalization.CultureInfo.InvariantCulture) == 0
                                  && string.Compare(albumOrderData.CoverMaterial, d.Material, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                                    retVal = d;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// Counts printable middle pages. With Spread binding each entry is two pages, and the
        /// cover and inside-cover spreads are subtracted. Example: 12 spreads with an editable
        /// cover on a PhotoBook with an editable inside cover gives 24 - 2 - 2 = 20. Otherwise each
        /// entry is one page, minus one for an editable cover, so 21 entries give 20. The result is
        /// not stored here.
        /// </summary>
        public static int CalcMiddlePagesNumber(AlbumOrderData albumOrderData, AlbumTypeData albumType)
        {
            int count = 0;
            Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** - albumOrderData.m_pages.Count" + albumOrderData.m_pages.Count);
            if (albumType.BindingMethod == BindingMethodTypes.Spread)
            {
                Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** - BindingMethod is spread");
                count = 2 * albumOrderData.m_pages.Count;
                Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** - numMiddlePages" + count);
                if (albumType.EditableCover == true)
                {
                    count -= 2;
                    Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** - EditableCover, " + count);
                }
                // SaddleStitch always drops two more pages. The inside-cover check runs only for
                // other product types, so at most four pages are removed in total.
                if (albumType.AlbumProductType == AlbumProductTypes.SaddleStitch) 
				{
                    count -= 2;
                    Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** -  " + count);
                }
                else 
				{
					if (albumType.EditableInsideCover == true) 
					{
						count -= 2;
						Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** -  albumType.EditableInsideCover, " + count);
					}
				}
            }
            else
            {
                count = albumOrderData.m_pages.Count;
                Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** -  regular, " + count);
                if (albumType.EditableCover == true)
                {
                    count -= 1;
                    Tracer.Trace("PerformPreOrderLogics: **CalcMiddlePagesNumber** -  EditableCover, " + count);
                }
            }
            return count;
        }

		/// <summary>
		/// Computes the count with the static overload and also stores it in m_middlePageCount.
		/// </summary>
		public int CalcMiddlePagesNumber(AlbumTypeData albumType)
		{
			return m_middlePageCount = CalcMiddlePagesNumber(this, albumType);
		}

		/// <summary>
		/// Builds a page caption from localized texts. For middle pages it appends a page number or
		/// a page range that depends on binding and product type. Other page types map to fixed
		/// texts, and unknown types give an empty string.
		/// </summary>
		public static string GetAlbumPageName(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, int index) 
        {
			string retVal = string.Empty;
			switch (GetAlbumPageType(albumOrderData, albumTypeData, index)) {
				case AlbumPageType.Middle :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10611);
					if (albumTypeData.BindingMethod == BindingMethodTypes.Spread) 
					{
						// Saddle stitch without an editable inside cover: the first and last
						// spreads each show one numbered page combined with an extra text, and
						// inner spreads show a range.
						if (albumTypeData.AlbumProductType == AlbumProductTypes.SaddleStitch &&
							albumTypeData.EditableInsideCover == false) 
						{
							if (index == AlbumTypeData.GetFirstMiddlePage(albumTypeData)) {
								retVal = string.Format("{0} - {1} 1", TelbeLia.Utilities.ApplicationTexts.Global.Text(56056), retVal);
							}
							else if (index == albumOrderData.Pages.Count - 1) {
								int last = CalcMiddlePagesNumber(albumOrderData, albumTypeData);
								// The last spread is labeled with the total middle page count.
								// Example: 10 spreads with an editable cover give 20 - 2 - 2 = 16.
								retVal = string.Format("{0} {1} - {2}", retVal, last, TelbeLia.Utilities.ApplicationTexts.Global.Text(56057));
							} else 
							{
								int first = AlbumTypeData.GetFirstMiddlePage(albumTypeData);
								// Example: with the first middle page at index 1, index 3 gives i
								// = 4 and the caption range 4-5.
								int i = (index - first) * 2;
								retVal += " " + i + "-" + (i+1);
							}
						}
						else if (albumTypeData.AlbumProductType == AlbumProductTypes.PhotoBook) {
							int first = AlbumTypeData.GetFirstMiddlePage(albumTypeData);
							// Numbering starts at 1: the first middle spread shows 1-2 and the
							// next one 3-4.
							int i = (index - first) * 2 + 1;
							retVal += " " + i + "-" + (i+1);
						}
						else if (albumTypeData.AlbumProductType == AlbumProductTypes.SinglePage) {
							int first = AlbumTypeData.GetFirstMiddlePage(albumTypeData);
							int i =  (index - first) * 2 + 1;
							retVal += " " + i + "-" + (i+1);
						}
						else 
                        {
							int first = AlbumTypeData.GetFirstMiddlePage(albumTypeData);
							// Numbering starts at 2: the first middle spread shows 2-3, the next
							// 4-5.
							int i =  (index - first + 1) * 2;
							retVal += " " + i + "-" + (i+1);
						}
					} 
                    else if (albumTypeData.BindingMethod == BindingMethodTypes.SinglePage) 
                    {
						// Single-page binding numbers from 1. With the first middle page at index
						// 1, index 5 shows 5. Other binding methods keep the bare label.
						retVal += " " + (index - AlbumTypeData.GetFirstMiddlePage(albumTypeData) + 1).ToString();
					}
					break;
				case AlbumPageType.SingleFirst :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10612);
					break;
				case AlbumPageType.FirstPageBack :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10614);
					break;
				case AlbumPageType.LastPageBack :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10616);
					break;
				case AlbumPageType.SpreadCover :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10617);
					break;
				case AlbumPageType.SpreadFirst :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10611) + " 1";
					break;
				case AlbumPageType.SpreadLast :
					// The last spread shows the total middle page count, which
					// CalcMiddlePagesNumber computes again on each call.
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10611)+ " " + CalcMiddlePagesNumber(albumOrderData, albumTypeData).ToString();
					break;
				case AlbumPageType.SpiralCover :
					retVal = TelbeLia.Utilities.ApplicationTexts.Global.Text(10617);
					break;
				default :
					retVal = string.Empty;
					break;
			}
			return retVal;
		}

		#endregion

		#region Public Properties

		public TelbeLia.OrderingAddedFeatures.CouponEx Coupon {
			get {
				return m_coupon;
			}
			set {
				m_coupon = value;
			}
		}

		public List<FinishingEx> Finishings {
			get {
				return m_finishings;
			}
			set {
				m_finishings = value;
			}
		}

		public OrderData OrderData {
			get {
				return m_orderData; 
			}
			set {
				m_orderData = value; 
			}
		}

		public OrderPriceData PriceData {
			get {
				return m_orderPrice; 
			}
			set {
				m_orderPrice = value;
			}
		}

		public OutputTypes OrderType {
			get {
				return m_orderType; 
			}
			set {
				m_orderType = value; 
			}
		}

		public string TemplateSetName {
			get { 
				return m_templateSetName; 
			}
			set {
				m_templateSetName = value; 
			}
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public string AlbumPath {
			get { 
				return null; 
			}		
		}

        public int FileVersion
        {
            get
            {
                return m_fileVersion;
            }
            set
            {
                m_fileVersion = value;
            }
        }
        
        public string PhysicalAlbumName {
			get {
				return m_physicalAlbumName;
			}
			set {
				m_physicalAlbumName = value;
			}
		}

		public string CoverName {
			get {
				return m_coverName;
			}
			set {
				m_coverName = value;
			}
		}

		public string CoverMaterial {
			get {
				return m_coverMaterial;
			}
			set {
				m_coverMaterial = value;
			}
		}

		public string CoverTexture {
			get {
				return m_coverTexture;
			}
			set {
				m_coverTexture = value;
			}
		}
        
        public string CoverColor {
			get {
				return m_coverColor; 
			}
			set {
				m_coverColor = value; 
			}
		}

        /// <summary>
        /// Returns an empty string unless both color and material are set. Otherwise it looks up
        /// the price entry by physical album name and order number, then prefixes the configured
        /// currency to the price formatted with the current culture's "N" format.
        /// </summary>
        public string CoverPrice
        {
            get
            {
                if (String.IsNullOrEmpty(CoverColor) || String.IsNullOrEmpty(CoverMaterial))
                    return String.Empty;

                AlbumPriceData albumPriceData = OrderPriceData.GetAlbumPriceData(ObdeVan.ObdeVan.Config.CommonData.Prices, PhysicalAlbumName, OrderData.Number);
                float price = OrderPriceData.GetCoverPrice(albumPriceData, CoverMaterial, CoverColor);

                string result = ObdeVan.ObdeVan.Config.CommonData.ConfigData.Currency + price.ToString("N");
                return result;
            }
        }

        /// <summary>
        /// Matches color and material exactly and case-sensitively against the configured album
        /// type's covers, unlike the static helpers. It returns empty when nothing matches. A found
        /// cover always yields a path: its picture file under the album folder and type name, or
        /// DefaultAlbum.jpg.
        /// </summary>
        public string CoverImagePath
        {
            get
            {
                if (String.IsNullOrEmpty(CoverColor) || String.IsNullOrEmpty(CoverMaterial))
                    return String.Empty;

                AlbumPriceData albumPriceData = OrderPriceData.GetAlbumPriceData(ObdeVan.ObdeVan.Config.CommonData.Prices, PhysicalAlbumName, OrderData.Number);
                AlbumCoverData cover = null;
                for (int i = 0; i < ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers.Count; i++)
                {
                    AlbumCoverData d = (AlbumCoverData)ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.AlbumCovers[i];
                    if (d.Material == CoverMaterial && d.Color == CoverColor)
                    {
                        cover = d;
                        break;
                    }
                }

                if (cover == null)
                    return String.Empty;

                string path = String.Empty;

                if (!String.IsNullOrEmpty(cover.PictureFileName))
                {
                    path = ObdeVan.ObdeVan.Config.CommonData.ConfigData.AlbumFolder;
                    path = Path.Combine(path, ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.Name);
                    path = Path.Combine(path, cover.PictureFileName);
                    try
                    {
                        // A missing file, or any exception while checking, clears the path so that
                        // the default image is used instead.
                        if (!File.Exists(path))
                            path = String.Empty;
                    }
                    catch (Exception)
                    {
                        path = String.Empty;
                    }
                }

                if (path == String.Empty)
                {
                    path = "DefaultAlbum.jpg";
                    try
                    {
                        // Resolves the default name against the current working directory. If that
                        // fails, the bare relative name is returned.
                        path = Path.GetFullPath(path);
                    }
                    catch
                    {
                    }
                }

                return path;
            }
        }

        /// <summary>
        /// CoverImagePath is non-empty exactly when a matching cover exists, so this is true for a
        /// matched cover unless the configured cover type is NonPrintableCover.
        /// </summary>
        public bool NeedsToDisplayCoverImage
        {
            get
            {
                bool need1 = !String.IsNullOrEmpty(CoverImagePath);
                bool need2 = (ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData.EditableCoverType != EditableCoverTypes.NonPrintableCover);
                return (need1 && need2);
            }
        }
        
        public PaperSurfaces PaperSurface {
			get {
				return m_paperSurface; 
			}
			set {
				m_paperSurface = value; 
			}
		}
        
        public string Finishing {
			get {
				return m_finishing; 
			}
			set {
				m_finishing = value; 
			}
		}
        
        public int MiddlePageCount {
			get {
				return m_middlePageCount; 
			}
			set {
				m_middlePageCount = value; 
			}
		}
        
        public bool Numbering {
			get {
				return m_numbering; 
			}
			set {
				m_numbering = value; 
			}
		}

		public AlbumNumberLocX NumberLocX {
			get {
				return m_numberLocX; 
			}
			set {
				m_numberLocX = value; 
			}
		}

		public AlbumNumberLocY NumberLocY {
			get {
				return m_numberLocY; 
			}
			set {
				m_numberLocY = value; 
			}
		}

		public System.Drawing.Color BGColor {
			get {
				return m_bgColor; 
			}
			set {
				m_bgColor = value; 
			}
		}

		public string BGImage {
			get {
				return m_bgImage; 
			}
			set {
				m_bgImage = value; 
			}
		}

		public int BGOpacity {
			get {
				return m_bgOpacity; 
			}
			set {
				m_bgOpacity = value; 
			}
		}

		public System.Drawing.Color BGOpacityColor {
			get {
				return m_bgOpacityColor; 
			}
			set {
				m_bgOpacityColor = value; 
			}
		}

		public string PhotoLabName {
			get {
				return m_photolabName; 
			}
			set {
				m_photolabName = value; 
			}
		}
        
		/// <summary>
		/// Skipped by JavaScriptSerializer, so serialized orders carry no pages.
		/// </summary>
		[ScriptIgnore]
		public ArrayList Pages { // Collection of AlbumPage
			get {
				return m_pages; 
			}	
			set {
				m_pages = value;
			}
		}
        
        public bool Shipment {
			get {
				return m_shipment; 
			}
			// Also mirrors the flag into the nested OrderData. Clean and Copy set the field
			// directly and skip this mirroring.
			set {
				m_shipment = value; 
				m_orderData.Shipment = m_shipment;
			}
		}
        
		/// <summary>
		/// Read-only reference; callers add or remove customers in place, and Clean and Copy clear
		/// this same list.
		/// </summary>
		public List<AlbumShippedCustomer> ShippedCustomers {
			get {
				return m_shippedCustomers; 
			}
            
        }

        public bool Pickup {
			get {
				return m_pickup; 
			}
			set {
				m_pickup = value; 
			}
		}

		/// <summary>
		/// Read-only reference to a list that is changed in place, like ShippedCustomers.
		/// </summary>
		public List<SelfPickupPointData> PickupPoints {
			get {
				return m_pickupPoints;
			}
		}

		public bool SampleAlbum {
			get {
				return m_sampleAlbum; 
			}
			set {
				m_sampleAlbum = value; 
			}
		}

		public bool LockAlbumPages {
            get
            {
				return m_lockAlbumPages; 
			}
			set {
				m_lockAlbumPages = value; 
			}
		}

		public PaymentTypes PaymentType {
			get {
				return m_paymentType;
			}
			set {
				m_paymentType = value;
			}
		}

		public string PayConfirmNumber {
			get {
				return m_payConfirmNumber;
			}
			set {
				m_payConfirmNumber = value;
			}
		}

		public string PaymentStatus {
			get {
				return m_paymentStatus;
			}
			set {
				m_paymentStatus = value;
			}
		}

		public DateTime PaymentTime {
			get {
				return m_paymentTime;
			}
            set {
				m_paymentTime = value;
			}
		}

		public double PayedAmmount {
			get {
				return m_payedAmmount;
			}
			set {
				m_payedAmmount = value;
			}
		}

		public PaymentStatusTypes WasPaid {
			get {
				return m_wasPaid;
			}
			set {
				m_wasPaid = value;
			}
		}

		public bool UploadToFtp {
			get {
				return m_uploadToFtp;
			}
			set {
				m_uploadToFtp = value;
			}
		}

		public UploadStatusTypes UploadStatus {
			get {
				return m_uploadStatus;
			}
			set {
				m_uploadStatus = value;
			}
		}

		public string UploadZipLocalFilePath {
			get {
				return m_uploadZipLocalFilePath;
			}
			set {
				m_uploadZipLocalFilePath = value;
			}
		}

		/// <summary>
		/// True when any payment or upload sign is present: a paid status, Phone or Ftp payment, an
		/// upload that succeeded or is in process, or a recorded local zip path.
		/// </summary>
		public bool AlreadySendOrPayed {
			get {
				bool retVal = WasPaid != PaymentStatusTypes.NotPayed ||
					PaymentType == PaymentTypes.Phone ||
					PaymentType == PaymentTypes.Ftp ||
					UploadStatus == UploadStatusTypes.Succeeded ||
					UploadStatus == UploadStatusTypes.InProcess ||
					!string.IsNullOrEmpty(UploadZipLocalFilePath);
				return retVal;
			}
		}

		/// <summary>
		/// Picks one of two localized texts by AlreadySendOrPayed.
		/// </summary>
		public string AlreadySendOrPayedStatuString {
			get {
				return TelbeLia.Utilities.ApplicationTexts.Global.Text(AlreadySendOrPayed ? 20613 : 20612);
			}
		}

		/// <summary>
		/// Maps a page type to its folder name. SpiralCover and any unlisted type fall back to
		/// "page", the same as Middle.
		/// </summary>
		public static string PageFolderName(AlbumPageType pageType)
        {
			switch(pageType) 
			{
				case AlbumPageType.Middle : 
					return "page";
				case AlbumPageType.SingleFirst : 
					return "single_first";
				case AlbumPageType.FirstPageBack : 
					return "front_back";
				case AlbumPageType.LastPageBack : 
					return "back_back";
				case AlbumPageType.SpreadCover :
					return "covers";
				case AlbumPageType.SpreadFirst :
					return "first";
				case AlbumPageType.SpreadLast :
					return "last";
				default:
					return "page";
			}
		}

		#endregion

		/// <summary>
		/// A page entry in an order: its type, its name, which also names its folder and .pck file,
		/// and a link to the parent album data used for layout rules and file paths.
		/// </summary>
		public class AlbumPage {
			
			#region Protected Members

			protected AlbumPageType m_pageType;
			protected string m_name;

			/// <summary>
			/// Null only if set so through ParentAlbumData; the three constructors always assign
			/// it, and AlbumCommonData wraps both order and type data.
			/// </summary>
			private AlbumCommonData m_parentAlbum = null;
            
            private string m_DisplayName = string.Empty;

			#endregion
			
			#region Constructor & initialization function

			/// <summary>
			/// Use when the album type is known; the layout properties read type data through this
			/// parent.
			/// </summary>
			public AlbumPage(AlbumCommonData parent) {
				m_parentAlbum = parent;
				Clean();
			}

			/// <summary>
			/// Wraps the order in a new AlbumCommonData with no type data. Pages built this way
			/// report false from IsHalfNonPrintPage, and the layout properties pass null type data
			/// to GeneralUtils.
			/// </summary>
			public AlbumPage(AlbumOrderData parent) {
				AlbumCommonData tmpAlbumData = new AlbumCommonData();
				tmpAlbumData.AlbumOrderData = parent;
				tmpAlbumData.AlbumTypeData = null;
				m_parentAlbum = tmpAlbumData;
				Clean();
			}

			/// <summary>
			/// Shares the source's parent instead of copying it. DisplayName is not copied and
			/// stays empty.
			/// </summary>
			public AlbumPage(AlbumPage p) {
				Clean();
				Name = p.Name;
				PageType = p.PageType;
				m_parentAlbum = p.m_parentAlbum;
			}

			public void Clean() {
				m_name = "";
				m_pageType = AlbumPageType.Middle;
			}

			/// <summary>
			/// Compares only type and name; parent and display name are ignored.
			/// </summary>
			public bool IsEqual(AlbumPage page) {
				if (m_pageType != page.m_pageType) return false;
				else if (m_name != page.m_name) return false;
				else return true;
			}

			#endregion

			#region Public Properties

			public AlbumCommonData ParentAlbumData {
				get { 
					return m_parentAlbum; 
				}
				set {
					m_parentAlbum = value; 
				}		
			}

			/// <summary>
			/// True only for the first, last, front-back and back-back pages of an album type with
			/// an editable inside cover. A missing parent or missing type data gives false. Each
			/// read writes a trace line through LogWriter.
			/// </summary>
			public bool IsHalfNonPrintPage
			{
				get
                {
					string traceMsg = "Page.IsHalfNonPrintPage: ";
					bool retVal = false;					
					if ( m_parentAlbum == null)
						traceMsg += " m_parentAlbum is NULL";
                    else
                    {
						if ( m_parentAlbum.AlbumTypeData == null)
							traceMsg += "m_parentAlbum.AlbumTypeData is NULL";
                        else
                        {
							 traceMsg += "PageType is " + m_pageType.ToString() + 
								", EditableInsideCover is " + m_parentAlbum.AlbumTypeData.EditableInsideCover.ToString();

                            if ((m_pageType == AlbumPageType.SpreadFirst) ||
                                (m_pageType == AlbumPageType.SpreadLast) ||
                                (m_pageType == AlbumPageType.FirstPageBack) ||
                                (m_pageType == AlbumPageType.LastPageBack)) 
							{
                                if (m_parentAlbum.AlbumTypeData.EditableInsideCover)
                                {
									retVal = true;
								}
                            }
                        }
                    }
					traceMsg += " ===> result is " + retVal.ToString();
					LogWriter.WriteLog("Trace", traceMsg, 1);
					return retVal;
                }
            }

			/// <summary>
			/// Null when there is no parent wrapper. The wrapped order may still be null.
			/// </summary>
			public AlbumOrderData ParentAlbum {
				get { 
					if ( m_parentAlbum == null)
						return null;

					return m_parentAlbum.AlbumOrderData; 
				}
			}

			/// <summary>
			/// Empty when LocalFilesLocation is empty, so callers must check before using the path.
			/// </summary>
			public string SampleImageFileLocation {
				get { 
					string str = LocalFilesLocation;
					if (String.IsNullOrEmpty(str))
						return str;

					return Path.Combine(str, "SampleImage.jpg"); 
				}
			}

			public string PckFileLocation {
				get { 
					string str = LocalFilesLocation;
					if (String.IsNullOrEmpty(str))
						return str;

					// The file is named after the page, for example a page named p3 maps to p3.pck
					// in its own folder.
					return Path.Combine(str, m_name + ".pck"); 
				}
			}

			/// <summary>
			/// The page folder is the order's folder combined with the page name. It is empty while
			/// the order has no number. Any exception, such as a missing parent, is recorded
			/// through Tracer and turned into an empty string.
			/// </summary>
			public string LocalFilesLocation
			{
				get
                {
                    try
                    {
                        if (String.IsNullOrEmpty(ParentAlbum.OrderData.Number))
                            return String.Empty;

                        string str = ParentAlbum.OrderData.FolderLocation;

                        str = Path.Combine(str, m_name);
                        return str;
                    }
                    catch (Exception e)
                    {
                        Tracer.SetLastError("Error: " + e.ToString(), Tracer.MessageSeverities.Error);
                        return String.Empty;
                    }
				}
			}

			public AlbumPageType PageType {
				get {
					return m_pageType;
				}
				set {
					m_pageType = value;
				}
			}

			public string Name {
				get {
					return m_name; 
				}
				set {
					m_name = value; 
				}
			}

			/// <summary>
			/// Expects a parent album to be set, since m_parentAlbum is read without a check.
			/// </summary>
			public bool AllowLeftRightLayout
			{
				get {
					return GeneralUtils.AllowLeftRightLayout(m_parentAlbum.AlbumTypeData, m_pageType);
				}
			}

			public bool AllowMultiPartLayout
			{
				get {
					return GeneralUtils.AllowMultiPartLayout(m_parentAlbum.AlbumTypeData, m_pageType);
				}
			}
            
            public string DisplayName
            {
                get
                {
                    return m_DisplayName;
                }
                set
                {
                    m_DisplayName = value;
                }
            }
			#endregion
		}
    }
}
