/*
 * Loads the available coupons and tracks which one is active. InitCoupons reads the coupon file
 * from the current directory for the configured album type and sorts it by FromDate, newest first.
 * The first coupon that does not allow coupon codes becomes the active fixed coupon; if there is
 * none, NeedsCouponCode turns true. ValidateCoupon then looks the entered code up in the loaded
 * list and makes the match active. InitCoupons has to run first so m_coupons is populated.
 */
namespace TelbeLia.Utilities
{
    using System.Collections.Generic;
    using TelbeLia.Coupons;
    using TelbeLia.OrderingAddedFeatures;
    using CrossPlatform;
    using System;
    using System.Diagnostics;
    using ObdeVan;
    using Coupon = TelbeLia.OrderingAddedFeatures.Coupon;

    public class CouponMacLogicsWrapper
    {
        /// <summary>
        /// Null until InitCoupons runs, so HasCoupons reports false before then, as it does for an
        /// empty list.
        /// </summary>
        private List<Coupon>    m_coupons = null;
        private Coupon          m_coupon = null;
        private bool            m_keepCouponHistory = true;
        private bool            m_NeedsCouponCode = false;

        public Coupon ActiveCoupon
        {
            get { return m_coupon; }
        }

        public bool HasCoupons
        {
            get
            {
                if(m_coupons != null)
                    if(m_coupons.Count > 0)
                        return true;

                return false;
            }
        }

        public bool NeedsCouponCode
        {
            get { return m_NeedsCouponCode; }
        }

        public void InitCoupons()
        {
            m_coupon = null;

            Tracer.Trace("Init Coupons");

            List<Coupon> coupons = TelbeLia.OrderingAddedFeatures.CouponsEngine.LoadCoupons(System.IO.Path.Combine(OsUtils.CurrentDirectory, TelbeLia.OrderingAddedFeatures.CouponsEngine.CouponFileName), global::ObdeVan.ObdeVan.Config.CommonData.AlbumData.AlbumTypeData);
            
            if(coupons == null)
                coupons = new List<Coupon>();

            Tracer.Trace("Recieved coupon list. Contains " + coupons.Count + " items. Running fixed coupon check");
            m_coupons = coupons;
            // With an empty list, m_NeedsCouponCode keeps its earlier value and no coupon is
            // active.
            if (m_coupons.Count > 0)
            {
                // The comparison runs b against a, so a later FromDate sorts ahead of an earlier
                // one and the newest fixed coupon wins the loop below. List.Sort is not stable, so
                // coupons sharing a FromDate may come out in either order.
                m_coupons.Sort(delegate(Coupon a, Coupon b)
                {
                    return b.FromDate.CompareTo(a.FromDate);
                });

                // assign fixed coupon
                for (int i = 0; i < m_coupons.Count; i++)
                {
                    if (!m_coupons[i].AllowCouponCodes)
                    {
                        Tracer.Trace("Found fixed coupon: " + m_coupons[i].Description);
                        m_coupon = m_coupons[i];
                        break;
                    }
                }

                if (m_coupon != null)
                {
                    m_NeedsCouponCode = false;
                }
                else
                {
                    m_NeedsCouponCode = true;
                }
                Tracer.Trace("Needs coupon code: " + m_NeedsCouponCode);
            }
        }

        public bool ValidateCoupon(string code)
        {
            Tracer.Trace("Validating coupon code: " + code);

            // m_keepCouponHistory is passed through unchanged and is never changed from true here.
            Coupon coupon = TelbeLia.OrderingAddedFeatures.CouponsEngine.GetCoupon(m_coupons, code, m_keepCouponHistory);
            if (coupon != null)
            {
                Tracer.Trace("Coupon accepted: " + coupon.Description);
                m_coupon = coupon;
                // The entered code is stored on the returned coupon. On a failed lookup the
                // previously active coupon stays in place.
                m_coupon.Code = code;
                m_NeedsCouponCode = false; // paranoia
                return true;
            }
            else
            {
                Tracer.Trace("Coupon not found");
                return false;
            }
        }
    }
}
