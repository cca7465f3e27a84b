/*
 * Base class for quantity-tiered coupons; it keeps a list of stairs that is serialized as XML and
 * is shared by the subclasses listed in XmlInclude.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TelbeLia.Controls;

namespace TelbeLia.Coupons
{
    [XmlInclude( typeof( FixedAmountStairCoupon ) )]
    [XmlInclude( typeof( FixedPercentStairCoupon ) )]
    [XmlInclude( typeof( PercentStairCoupon ) )]
    [XmlInclude( typeof( AmountStairCoupon ) )]
    public abstract class StairCoupon : Coupon
    {
        #region Serialized properties

        [XmlArray]
        public List<Stair> Stairs
        {
            get { return m_stairs; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Scans from the last stair back and returns the first one whose Quantity the order meets,
        /// or 0 if none does. With stairs sorted by ascending Quantity this is the highest one
        /// reached: stairs (2, 5) and (5, 10) give 10 for 6 items, 5 for 3 items and 0 for 1 item.
        /// </summary>
        protected Single GetDiscount( UInt16 quantity )
        {
            Single result = 0f;

            for ( Int32 i = m_stairs.Count - 1; i >= 0; i-- )
            {
                if ( quantity >= m_stairs[ i ].Quantity )
                {
                    result = m_stairs[ i ].Discount;
                    break;
                }
            }

            return result;
        }

        #endregion

        protected Boolean m_auto = false;
        protected List<Stair> m_stairs = new List<Stair>();
    }
}
