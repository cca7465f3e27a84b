/*
 * Computes and stores the price breakdown of one album order: page blocks, cover, finishing, color
 * correction, CD output, coupon discount, taxes and shipment. The static lookup helpers search a
 * prices file or an album price entry by case-insensitive name and fall back to zero when nothing
 * matches. The page, cover, finishing and shipment calculators build on those helpers.
 * CalculatePrice fills a fresh instance in a fixed order, because each subtotal feeds the next:
 * per-album price, times copies, coupon, then correction and CD, then taxes, then shipment.
 * Instances can be reset with Clean or deep-copied with Copy.
 */
namespace TelbeLia.Objects
{
    public class OrderPriceData
    {
        /// <summary>
        /// Number of decimal places kept by every Math.Round call that uses it; with 2, an amount
        /// of 3.456 is stored as 3.46.
        /// </summary>
        public const int DIGITS = 2;
        /// <summary>
        /// One applied tax line: the tax name and the amount it added to the order. ApplyTaxes
        /// creates these only for taxes that actually apply.
        /// </summary>
        public class TaxPrice
        {
            public string Tax { get { return m_tax; } set { m_tax = value; } }
            public float Price { get { return m_price; } set { m_price = value; } }

            private string m_tax = string.Empty;
            private float m_price = 0;

            public TaxPrice() { m_tax = string.Empty; m_price = 0; }
            public TaxPrice(string tax, float price) { m_tax = tax; m_price = price; }
        }

        /// <summary>
        /// Order price after multiplying by copies and adding color correction, but before any
        /// coupon and before CD output and taxes are added. Only CalculatePrice sets it.
        /// </summary>
        public float OrderPriceBeforeDiscount
        {
            get { return m_orderPriceBeforeDiscount; }
            set { m_orderPriceBeforeDiscount = value; }
        }

        protected long m_orderId = 0;
        protected float m_basicPrice = 0;
        protected float m_addPrice = 0;
        protected float m_coverPrice = 0;
        /// <summary>
        /// Basic price plus the price of any extra page blocks, for one album.
        /// </summary>
        protected float m_albumBlockPrice = 0;
        /// <summary>
        /// Price of one album: block, cover and finishing plus color correction.
        /// </summary>
        protected float m_albumPrice = 0;
        /// <summary>
        /// Clean, Copy and ApplyTaxes all assign a new list here rather than clearing the old one,
        /// so a list obtained earlier through Taxes is not changed by them.
        /// </summary>
        protected System.Collections.Generic.List<TaxPrice> m_taxes = new System.Collections.Generic.List<TaxPrice>();
        protected float m_finishingPrice = 0;
        protected float m_colorCorrectionPrice = 0;
        protected float m_shipmentPrice = 0;
        protected float m_cdPrice = 0;
        /// <summary>
        /// After the coupon step, plus color correction and CD output; taxes and shipment are not
        /// included.
        /// </summary>
        protected float m_orderPrice = 0;
        protected float m_orderPriceIncludingTaxes = 0;
        /// <summary>
        /// Price including taxes plus shipment.
        /// </summary>
        protected float m_totalPrice = 0;
        protected float m_discount = 0;
        protected float m_paidAmount = 0;
        protected float m_orderPriceBeforeDiscount = 0;

        public OrderPriceData()
        {
            Clean();
        }

        /// <summary>
        /// Copy assigns every field, so this constructor does not need Clean; passing null throws.
        /// </summary>
        public OrderPriceData(OrderPriceData orderPrice)
        {
            Copy(orderPrice);
        }

        /// <summary>
        /// Sets every amount and the order id back to zero, giving the same state as a new
        /// instance.
        /// </summary>
        public void Clean()
        {
            m_orderId = 0;
            m_basicPrice = 0;
            m_addPrice = 0;
            m_coverPrice = 0;
            m_albumBlockPrice = 0;
            m_albumPrice = 0;
            m_taxes = new System.Collections.Generic.List<TaxPrice>();
            m_finishingPrice = 0;
            m_colorCorrectionPrice = 0;
            m_shipmentPrice = 0;
            m_cdPrice = 0;
            m_orderPrice = 0;
            m_orderPriceIncludingTaxes = 0;
            m_totalPrice = 0;
            m_discount = 0;
            m_paidAmount = 0;
            m_orderPriceBeforeDiscount = 0;
        }

        /// <summary>
        /// Field-by-field copy from another instance; orderPrice must not be null.
        /// </summary>
        public void Copy(OrderPriceData orderPrice)
        {
            m_orderId = orderPrice.m_orderId;
            m_basicPrice = orderPrice.m_basicPrice;
            m_addPrice = orderPrice.m_addPrice;
            m_coverPrice = orderPrice.m_coverPrice;
            m_albumBlockPrice = orderPrice.m_albumBlockPrice;
            m_albumPrice = orderPrice.m_albumPrice;

            // The tax entries are rebuilt as new TaxPrice objects, so later edits to one
            // instance's tax lines do not show up in the other.
            m_taxes = new System.Collections.Generic.List<TaxPrice>();
            for (int i = 0; i < orderPrice.m_taxes.Count ; ++i )
                m_taxes.Add(new TaxPrice(orderPrice.m_taxes[i].Tax, orderPrice.m_taxes[i].Price));
            m_finishingPrice = orderPrice.m_finishingPrice;
            m_colorCorrectionPrice = orderPrice.m_colorCorrectionPrice;
            m_shipmentPrice = orderPrice.m_shipmentPrice;
            m_cdPrice = orderPrice.m_cdPrice;
            m_orderPrice = orderPrice.m_orderPrice;
            m_orderPriceIncludingTaxes = orderPrice.m_orderPriceIncludingTaxes;
            m_totalPrice = orderPrice.m_totalPrice;
            m_discount = orderPrice.m_discount;
            m_paidAmount = orderPrice.m_paidAmount;
            m_orderPriceBeforeDiscount = orderPrice.m_orderPriceBeforeDiscount;
        }

        public long OrderID { get { return m_orderId; } set { m_orderId = value; } }

        public float BasicPrice { get { return m_basicPrice; } set { m_basicPrice = value; } }
        public float AddPrice { get { return m_addPrice; } set { m_addPrice = value; } }

        public float CoverPrice { get { return m_coverPrice; } set { m_coverPrice = value; } }
        public float AlbumBlockPrice { get { return m_albumBlockPrice; } set { m_albumBlockPrice = value; } }
        public float AlbumPrice { get { return m_albumPrice; } set { m_albumPrice = value; } }
        /// <summary>
        /// Returns the live list itself; changing it does not update any total, since totals are
        /// only computed in CalculatePrice.
        /// </summary>
        public System.Collections.Generic.List<TaxPrice> Taxes { get { return m_taxes; } }
        public float FinishingPrice { get { return m_finishingPrice; } set { m_finishingPrice = value; } }
        public float ColorCorrectionPrice { get { return m_colorCorrectionPrice; } set { m_colorCorrectionPrice = value; } }
        public float ShipmentPrice { get { return m_shipmentPrice; } set { m_shipmentPrice = value; } }
        public float CdPrice { get { return m_cdPrice; } set { m_cdPrice = value; } }
        public float OrderPrice { get { return m_orderPrice; } set { m_orderPrice = value; } }
        public float OrderPriceIncludingTaxes { get { return m_orderPriceIncludingTaxes; } set { m_orderPriceIncludingTaxes = value; } }
        public float TotalPrice { get { return m_totalPrice; } set { m_totalPrice = value; } }
        public float Discount { get { return m_discount; } set { m_discount = value; } }
        public float PaidAmount { get { return m_paidAmount; } set { m_paidAmount = value; } }

        /// <summary>
        /// Returns the price of the first cover whose color and material both match, ignoring case
        /// under the invariant culture. Returns 0 when albumPriceData is null or no cover matches,
        /// so a missing price entry yields a zero cover charge.
        /// </summary>
        public static float GetCoverPrice(AlbumPriceData albumPriceData, string material, string color)
        {
            float coverPrice = 0;
            if (albumPriceData != null)
            {
                foreach (AlbumCoverPriceData cover in albumPriceData.Covers)
                {
                    if (0 == string.Compare(color, cover.Color, true, System.Globalization.CultureInfo.InvariantCulture) &&
                        0 == string.Compare(material, cover.Material, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        coverPrice = (float)cover.Price;
                        break;
                    }
                }
            }
            return coverPrice;
        }


        /// <summary>
        /// Returns the unit price of CD output from the prices file's non-printable items, or 0 if
        /// there is none. The loop has no break, so when several CDOutput entries exist, the last
        /// one wins. pricesFile is used without a null check; CalculatePrice only calls this after
        /// checking it.
        /// </summary>
        public static float GetCdOutputPrice(TelbeLia.Files.PricesFile pricesFile)
        {
            float cdOutputPrice = 0;
            foreach (NonPrintablePriceData nonPrintablePrice in pricesFile.NonPrintablePrices)
            {
                if (nonPrintablePrice.ItemType == NonPrintablePriceData.NonPrintableTypes.CDOutput)
                {
                    cdOutputPrice = (float)nonPrintablePrice.Price;
                }
            }
            return cdOutputPrice;
        }

        /// <summary>
        /// Returns the price of the first finishing method whose name matches case-insensitively,
        /// or 0 when albumPriceData is null or nothing matches. CalculatePrice uses this only when
        /// it gets no finishing logic list.
        /// </summary>
        public static float GetFinishingPrice(AlbumPriceData albumPriceData, string finishingMethod)
        {
            float finishingPrice = 0;
            if (albumPriceData != null)
            {
                foreach (AlbumFinishingPriceData finishing in albumPriceData.FinishingMethods)
                {
                    if (0 == string.Compare(finishingMethod, finishing.Name, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        finishingPrice = (float)finishing.Price;
                        break;
                    }
                }
            }
            return finishingPrice;
        }

        /// <summary>
        /// Multiplies the per-image price of the chosen correction type by the image count and
        /// rounds the product. For example, a Pro price of 0.35 for 12 images gives 4.20. None, any
        /// other type, or a null prices file gives 0.
        /// </summary>
        public static float GetColorCorrectPrice(TelbeLia.Files.PricesFile pricesFile, ColorCorrectTypes colorCorrect, int imgCount)
        {
            float colorCorrectPrice = 0;
            if(pricesFile != null)
            {
                if (colorCorrect == ColorCorrectTypes.Auto)
                    colorCorrectPrice = imgCount * (float)pricesFile.AutoColorCorrectPrice;
                else if (colorCorrect == ColorCorrectTypes.Pro)
                    colorCorrectPrice = imgCount * (float)pricesFile.ProColorCorrectPrice;
                else
                    colorCorrectPrice = 0;
            }
            return (float)System.Math.Round(colorCorrectPrice, DIGITS);
        }

        /// <summary>
        /// calculate shipping price for order.
        /// </summary>
        /// <param name="shipmentCustomers">customer infromation for shipment</param>
        /// <param name="pricesFile">prices data</param>
        /// <returns>shippment price for order</returns>
        public static float CalculateShipmentPrice(System.Collections.Generic.List<AlbumShippedCustomer> shipmentCustomers, TelbeLia.Files.PricesFile pricesFile)
        {
            // Adds one charge for each shipment customer with more than zero copies; customers
            // with zero or fewer copies add nothing and are not traced.
            float shipmentPrice = 0;
            CrossPlatform.Tracer.Trace("CalculateShipmentPrice: Starting. ShipmentCustomers is null == " + (shipmentCustomers == null));
            if (shipmentCustomers != null)
            {
                CrossPlatform.Tracer.Trace("CalculateShipmentPrice: there are " + shipmentCustomers.Count + " shipments");
                for (int shipmentCustomerIdx = 0; shipmentCustomerIdx < shipmentCustomers.Count; ++shipmentCustomerIdx)
                {
                    string msg = "shipment " + shipmentCustomerIdx + ":\r\n";
                    if (shipmentCustomers[shipmentCustomerIdx].Copies > 0)
                    {
                        msg += "Shipment exists? " + (shipmentCustomers[shipmentCustomerIdx].Shipment == null);
                        // A shipment object on the customer takes priority and its own price is
                        // used; the method name is looked up only when that object is missing.
                        if (shipmentCustomers[shipmentCustomerIdx].Shipment != null)
                        {
                            TelbeLia.Shipment.ShipmentEx s = shipmentCustomers[shipmentCustomerIdx].Shipment;
                            msg += ", Name is " + s.Name + ", Price is " + s.Price;
                            shipmentPrice += s.Price;
                        }
                        else
                        {
                            msg += ", ShipmentMethod is " + shipmentCustomers[shipmentCustomerIdx].ShipMethod;
                            if (!string.IsNullOrEmpty(shipmentCustomers[shipmentCustomerIdx].ShipMethod))
                            {
                                // The first prices-file entry whose method matches
                                // case-insensitively is used, and an unknown method adds nothing.
                                // pricesFile is only read on this path, so it must be non-null
                                // when a customer has copies, no shipment object and a method
                                // name.
                                foreach (ShipmentPriceData shipmentPriceData in pricesFile.ShipmentPrices)
                                {
                                    if (0 == string.Compare(shipmentPriceData.Method, shipmentCustomers[shipmentCustomerIdx].ShipMethod, true, System.Globalization.CultureInfo.InvariantCulture))
                                    {
                                        msg += ", price is " + shipmentPriceData.Price;
                                        shipmentPrice += (float)shipmentPriceData.Price;
                                        break;
                                    }
                                }
                            }
                        }
                        CrossPlatform.Tracer.Trace(msg);
                    }
                }
            }
            CrossPlatform.Tracer.Trace("CalculateShipmentPrice: Total Shipment Price is: " + shipmentPrice);
            // Rounding happens once on the sum, not per customer.
            return (float)System.Math.Round(shipmentPrice, DIGITS);
        }

        /// <summary>
        /// calculate album page price
        /// </summary>
        public static float CalculateAlbumPagesPrice(AlbumPriceData albumPriceData, AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            // Returns 0 when albumPriceData is null. Otherwise it uses the same block formula that
            // CalculatePrice applies to m_albumBlockPrice.
            float albumPrice = 0;
            if (albumPriceData != null)
            {
                float basicPrice = (float)System.Math.Round((float)albumPriceData.BasicPrice, DIGITS);
                float addPrice = (float)System.Math.Round((float)albumPriceData.AddPrice, DIGITS);
                albumPrice = basicPrice;
                int pagesCount = AlbumOrderData.CalcMiddlePagesNumber(albumOrderData, albumTypeData);
                if (pagesCount > albumPriceData.BasicPageCount)
                {
                    // When AddPageCount is zero or less, pages beyond the basic count are not
                    // charged, and this check also keeps the division below from dividing by zero.
                    if (albumPriceData.AddPageCount > 0)
                    {
                        // Each started group of AddPageCount pages beyond BasicPageCount counts as
                        // one block. Example: BasicPageCount 20, AddPageCount 4 and 27 pages leave
                        // 7 extra pages, ceil(7/4) gives 2 blocks, and the result is BasicPrice +
                        // 2 × AddPrice.
                        int blocks = (int)System.Math.Ceiling((double)(pagesCount - albumPriceData.BasicPageCount) / albumPriceData.AddPageCount);
                        albumPrice += (float)System.Math.Round((double)(blocks * addPrice), DIGITS);
                    }
                }
            }
            return albumPrice;
        }

        /// <summary>
        /// Takes material and color from the order; a null albumPriceData gives 0, but
        /// albumOrderData must not be null.
        /// </summary>
        public static float CalculateCoverPrice(AlbumPriceData albumPriceData, AlbumOrderData albumOrderData)
        {
            return GetCoverPrice(albumPriceData, albumOrderData.CoverMaterial, albumOrderData.CoverColor);
        }

        /// <summary>
        /// Resolves the album price entry by physical album name and customer number first; if no
        /// entry is found, the result is 0.
        /// </summary>
        static public float CalculateCoverPrice(TelbeLia.Files.PricesFile pricesFile, AlbumOrderData albumOrderData)
        {
            AlbumPriceData albumPriceData = GetAlbumPriceData(pricesFile, albumOrderData);
            return GetCoverPrice(albumPriceData, albumOrderData.CoverMaterial, albumOrderData.CoverColor);
        }

        /// <summary>
        /// Adds up the price of every selected, chargeable method of each finishing whose
        /// CanCalculatePrice accepts the order. Each method price is rounded before it is added,
        /// and the sum is rounded again. CalculatePrice rounds only the sum, so the two results can
        /// differ slightly when several methods are selected. A null list gives 0.
        /// </summary>
        public static float CalculateFinishingPrice(System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> finishings,
            AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            float finishingPrice = 0;
            if(finishings != null)
            {
                foreach (TelbeLia.FinishingLogics.Finishing f in finishings)
                {
                    if (f.CanCalculatePrice(albumOrderData, albumTypeData))
                    {
                        foreach (TelbeLia.FinishingLogics.FinishingMethod finishingMethod in f.Methods)
                        {
                            if (!finishingMethod.FreeOfCharge)
                            {
                                if (finishingMethod.Selected)
                                {
                                    finishingPrice += (float)System.Math.Round(f.CalculateMethodPrice(albumOrderData, albumTypeData, finishingMethod), DIGITS);
                                }
                            }
                        }
                    }
                }
                finishingPrice = (float)System.Math.Round(finishingPrice, DIGITS);
            }
            return finishingPrice;
        }

        /// <summary>
        /// Charges correction whenever the order requests it, without consulting
        /// DisplayColorCorrection as CalculatePrice does; picturesCount is the image count being
        /// multiplied.
        /// </summary>
        public static float CalculateCorrectionPrice(TelbeLia.Files.PricesFile pricesFile, AlbumOrderData albumOrderData, int picturesCount)
        {
            float colorCorrectionPrice = 0;
            if (albumOrderData.OrderData.RequestColorCorrect != ColorCorrectTypes.None)
            {
                colorCorrectionPrice = GetColorCorrectPrice(pricesFile, albumOrderData.OrderData.RequestColorCorrect, picturesCount);
            }
            else
            {
                colorCorrectionPrice = 0;
            }
            return colorCorrectionPrice;
        }
        
        /// <summary>
        /// Uses the order's own shipped-customer list; the float result is widened to double.
        /// </summary>
        static public double CalculateShipmentPrice(AlbumOrderData albumOrderData, TelbeLia.Files.PricesFile pricesFile)
        {
            return CalculateShipmentPrice(albumOrderData.ShippedCustomers, pricesFile);
        }

        /// <summary>
        /// Finds the customer's price group first, then the first album price in it whose name
        /// matches case-insensitively. Returns null if pricesFile is null, no group exists for the
        /// customer, the group has no album prices, or no name matches. The price helpers above
        /// treat that null as a zero charge.
        /// </summary>
        public static AlbumPriceData GetAlbumPriceData(TelbeLia.Files.PricesFile pricesFile, string physicalAlbumName, string customerNumber)
        {
            AlbumPriceData albumPriceData = null;
            TelbeLia.Files.PriceGroup priceGroup = null;
            if (pricesFile != null)
            {
                if (null != (priceGroup = pricesFile.FindCustomerGroup(customerNumber)))
                {
                    if (priceGroup.AlbumPrices != null)
                    {
                        foreach (AlbumPriceData albData in priceGroup.AlbumPrices)
                        {
                            if (0 == string.Compare(albData.Name, physicalAlbumName, true, System.Globalization.CultureInfo.InvariantCulture))
                            {
                                albumPriceData = albData;
                                break;
                            }
                        }
                    }
                }
            }
            return albumPriceData;
        }

        /// <summary>
        /// Takes the album name and customer number from the order; albumOrderData and its
        /// OrderData must not be null.
        /// </summary>
        public static AlbumPriceData GetAlbumPriceData(TelbeLia.Files.PricesFile pricesFile, AlbumOrderData albumOrderData)
        {
            return GetAlbumPriceData(pricesFile, albumOrderData.PhysicalAlbumName, albumOrderData.OrderData.CustomerNumber);
        }

        /// <summary>
        /// tax.Value is a percentage of price. Values at or below 0.00001 count as no tax: the
        /// method returns false and leaves both ref values untouched. Otherwise taxValue receives
        /// the rounded amount, which is also added to priceIncludingTaxes. Example: a value of 17
        /// on 100.00 gives 17.00.
        /// </summary>
        public static bool ApplyTax(AlbumMaker.LocalCommonData.Tax tax, float price, ref float taxValue, ref float priceIncludingTaxes)
        {
            bool taxApplied = false;
            if (taxApplied = tax.Value > 0.00001f)
            {
                taxValue = (float)System.Math.Round(tax.Value / 100f * price, DIGITS);
                priceIncludingTaxes += taxValue;
            }
            return taxApplied;
        }

        /// <summary>
        /// Each tax is computed on the pre-tax order price and is not compounded. Taxes of 10 and 5
        /// on 200.00 give lines of 20.00 and 10.00, and 230.00 including taxes. Resetting the list
        /// and the including-taxes total first keeps repeated calls from piling up.
        /// </summary>
        private static void ApplyTaxes(AlbumMaker.LocalCommonData localCommonData, OrderPriceData orderPrice)
        {
            orderPrice.m_taxes = new System.Collections.Generic.List<TaxPrice>();

            orderPrice.m_orderPriceIncludingTaxes = orderPrice.m_orderPrice;
            // Reused across iterations, but it is read only after ApplyTax returns true, so a
            // value from an earlier tax is never recorded for a tax that does not apply.
            float taxValue = 0;
            foreach (AlbumMaker.LocalCommonData.Tax t in localCommonData.Taxes)
            {
                if (ApplyTax(t, orderPrice.m_orderPrice, ref taxValue,
                    ref orderPrice.m_orderPriceIncludingTaxes))
                {
                    TaxPrice taxPrice = new TaxPrice();
                    taxPrice.Tax = t.Name;
                    taxPrice.Price = taxValue;
                    orderPrice.m_taxes.Add(taxPrice);
                }
            }
        }

        /// <summary>
        /// Returns null when pricesFile is null; otherwise it returns a new instance filled in the
        /// order of the steps below. albumOrderData and its OrderData must not be null. A null
        /// albumPriceData or a null coupon is accepted.
        /// </summary>
        public static OrderPriceData CalculatePrice(AlbumMaker.LocalCommonData localCommonData, 
            AlbumOrderData albumOrderData, System.Collections.Generic.List<AlbumShippedCustomer> shipmentCustomers,
            int albumPicCount, AlbumTypeData albumTypeData,
            AlbumPriceData albumPriceData,
            TelbeLia.Files.PricesFile pricesFile, TelbeLia.OrderingAddedFeatures.Coupon coupon, 
            System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> finishings)
        {
            OrderPriceData orderPrice = null;
            if (pricesFile != null)
            {
                orderPrice = new OrderPriceData();
                orderPrice.m_orderId = albumOrderData.OrderData.ID;
                // Without an album price entry, the basic, add and block prices stay 0, and the
                // cover lookup also returns 0.
                if (albumPriceData != null)
                {
                    orderPrice.m_basicPrice = (float)System.Math.Round((float)albumPriceData.BasicPrice, DIGITS);
                    orderPrice.m_addPrice = (float)System.Math.Round((float)albumPriceData.AddPrice, DIGITS);

                    orderPrice.m_albumBlockPrice = orderPrice.m_basicPrice;
                    int pagesCount = AlbumOrderData.CalcMiddlePagesNumber(albumOrderData, albumTypeData);
                    if (pagesCount > albumPriceData.BasicPageCount)
                    {
                        if (albumPriceData.AddPageCount > 0)
                        {
                            // Same block count as in CalculateAlbumPagesPrice: started groups of
                            // AddPageCount pages beyond BasicPageCount.
                            int blocks = (int)System.Math.Ceiling((double)(pagesCount - albumPriceData.BasicPageCount) / albumPriceData.AddPageCount);
                            orderPrice.m_albumBlockPrice += (float)System.Math.Round((double)(blocks * orderPrice.m_addPrice), DIGITS);
                        }
                    }
                }
                orderPrice.m_coverPrice = GetCoverPrice(albumPriceData, albumOrderData.CoverMaterial, albumOrderData.CoverColor);
                orderPrice.m_colorCorrectionPrice = 0;
                // Correction is charged only when the display flag is set and the order requests a
                // type. It scales with albumPicCount, not with copies.
                if (localCommonData.DisplayColorCorrection)
                {
                    if (albumOrderData.OrderData.RequestColorCorrect != ColorCorrectTypes.None)
                    {
                        orderPrice.m_colorCorrectionPrice = GetColorCorrectPrice(pricesFile, albumOrderData.OrderData.RequestColorCorrect, albumPicCount);
                    }
                }

                orderPrice.m_cdPrice = 0;
                if (localCommonData.DisplayCDOutput)
                {
                    // Number of CDs ordered times the unit CD price; this product is not rounded.
                    orderPrice.m_cdPrice = albumOrderData.OrderData.CDOutput * GetCdOutputPrice(pricesFile);
                }

                CrossPlatform.Tracer.Trace("CalculatePrice: Beginning Trace for FinishingPrice");
                // A non-null finishings list takes over entirely: even an empty list gives 0, and
                // the order's Finishing name is ignored. The name is looked up in the album price
                // entry only when the list is null.
                if(finishings != null)
                {
                    CrossPlatform.Tracer.Trace("CalculatePrice: found finishings");
                    double finishingPrices = 0;

                    foreach (TelbeLia.FinishingLogics.Finishing f in finishings)
                    {
                        if (f.CanCalculatePrice(albumOrderData, albumTypeData))
                        {
                            foreach (TelbeLia.FinishingLogics.FinishingMethod finishingMethod in f.Methods)
                            {
                                if (!finishingMethod.FreeOfCharge)
                                {
                                    if (finishingMethod.Selected)
                                    {
                                        double thisMethodPrice = f.CalculateMethodPrice(albumOrderData, albumTypeData, finishingMethod);
                                        finishingPrices += thisMethodPrice;
                                        CrossPlatform.Tracer.Trace("CalculatePrice: Adding " + thisMethodPrice + " to finishing");
                                    }
                                }
                            }
                        }
                    }
                    orderPrice.m_finishingPrice = (float)System.Math.Round(finishingPrices, 2);
                    CrossPlatform.Tracer.Trace("CalculatePrice: Final finishing is " + orderPrice.m_finishingPrice);
                }
                else
                {
                    orderPrice.m_finishingPrice = string.IsNullOrEmpty(albumOrderData.Finishing) ? 0
                        : GetFinishingPrice(albumPriceData, albumOrderData.Finishing);
                    CrossPlatform.Tracer.Trace("CalculatePrice: Found no finishign. Finishing price is " + orderPrice.m_finishingPrice);
                }

                // Per-copy price of one album without correction. This amount is what copies
                // multiply and what the coupon receives.
                float albumPurePrice = (orderPrice.m_albumBlockPrice +
                    orderPrice.m_coverPrice +
                    orderPrice.m_finishingPrice);
                CrossPlatform.Tracer.Trace("CalculatePrice: AlbumPurePrice is " + albumPurePrice);
                orderPrice.m_albumPrice = albumPurePrice +
                    orderPrice.m_colorCorrectionPrice;
                CrossPlatform.Tracer.Trace("CalculatePrice: AlbumPrice is " + orderPrice.m_albumPrice);

                // Correction is added only after multiplying by copies, so it is charged once per
                // order. Example: per-album 30, 3 copies and correction 6 give 96 before discount.
                float orderPurePrice = albumPurePrice * albumOrderData.OrderData.Copies;

                CrossPlatform.Tracer.Trace("CalculatePrice: OrderPurePrice is " + orderPurePrice);

                orderPrice.OrderPriceBeforeDiscount = orderPurePrice +
                        orderPrice.m_colorCorrectionPrice;
                orderPrice.m_orderPrice = orderPurePrice;
                // The coupon gets the per-album price and the copy count and replaces the order
                // price with its discounted result. When the order carries its own coupon object,
                // the rounded results are also written into it, so this call changes
                // albumOrderData.
                if (coupon != null)
                {
                    float newOrderPrice = 0, orderDiscount = 0, orderPriceWithoutDiscount = 0;
                    coupon.CalculateOrderPrice(albumPurePrice,
                        (int)albumOrderData.OrderData.Copies,
                        out newOrderPrice, out orderDiscount, out orderPriceWithoutDiscount);
                    orderPrice.m_orderPrice = (float)System.Math.Round(newOrderPrice, DIGITS);
                    orderPrice.m_discount = (float)System.Math.Round(orderDiscount, DIGITS);
                    if(albumOrderData.Coupon != null)
                    {
                        albumOrderData.Coupon.OrderPrice =
                            (float)System.Math.Round(newOrderPrice, DIGITS);
                        albumOrderData.Coupon.OrderDiscount = (float)System.Math.Round(orderDiscount, DIGITS);
                        albumOrderData.Coupon.OrderPriceWithoutDiscount = 
                            (float)System.Math.Round(orderPriceWithoutDiscount, DIGITS);
                    }
                }
                else
                {
                    orderPrice.m_discount = 0;
                }

                CrossPlatform.Tracer.Trace("CalculatePrice: Discount is " + orderPrice.m_discount);

                // Correction and CD are added after the coupon step, so the coupon never discounts
                // them. Without a coupon, m_orderPrice is still orderPurePrice, so the result is
                // pure price + correction + CD.
                orderPrice.m_orderPrice += orderPrice.m_colorCorrectionPrice + orderPrice.m_cdPrice;
                // Taxes apply to the sum from the previous line. Shipment is added only
                // afterwards, so it is never taxed.
                if (localCommonData.CalcutateTaxes)
                {
                    ApplyTaxes(localCommonData, orderPrice);
                }
                else
                {
                    orderPrice.m_orderPriceIncludingTaxes = orderPrice.m_orderPrice;
                }

                orderPrice.m_shipmentPrice = 0;
                // Shipment is charged only when it is allowed globally and the order asks for it.
                // It is priced from the shipmentCustomers parameter, not from the order's own
                // list. HideShipmentPrice only changes the trace, not the charge.
                if (localCommonData.AllowOrderShipment)
                {
                    CrossPlatform.Tracer.Trace("CalculatePrice: AllowOrderShipment: true");
                    if (!localCommonData.HideShipmentPrice)
                        CrossPlatform.Tracer.Trace("CalculatePrice: HideShipmentPrice = false");
                    if (albumOrderData.Shipment)
                    {
                        CrossPlatform.Tracer.Trace("CalculatePrice: Shipment Exists. There are " + (shipmentCustomers == null ? 0 : shipmentCustomers.Count) + " shipments"); 
                        orderPrice.m_shipmentPrice = CalculateShipmentPrice(shipmentCustomers, pricesFile);
                        CrossPlatform.Tracer.Trace("CalculatePrice: ShipmentPrice is " + orderPrice.ShipmentPrice);
                    }
                }
                // Example trace: block 25, cover 5 and no finishing give a per-album price of 30,
                // and 2 copies give 60. Correction 4 and one CD at 3 make 67 without a coupon. A
                // single 10 percent tax adds 6.70 for 73.70, and shipment 10 brings the total to
                // 83.70.
                orderPrice.m_totalPrice = orderPrice.m_orderPriceIncludingTaxes + orderPrice.m_shipmentPrice;
                CrossPlatform.Tracer.Trace("CalculatePrice: TotalPrice is " + orderPrice.m_totalPrice);
            }
            return orderPrice;
        }

        public static OrderPriceData CalculatePrice(AlbumMaker.LocalCommonData localCommonData, AlbumOrderData albumOrderData,
            System.Collections.Generic.List<AlbumShippedCustomer> shipmentCustomers, int albumPicCount, AlbumTypeData albumTypeData, TelbeLia.Files.PricesFile pricesFile,
            TelbeLia.OrderingAddedFeatures.Coupon coupon, System.Collections.Generic.List<TelbeLia.FinishingLogics.Finishing> finishings)
        {
            // Resolves the album price entry from the order's physical album name and customer
            // number. If no entry is found, null is passed on and that part of the price becomes
            // zero.
            return pricesFile == null ? null : CalculatePrice(localCommonData, albumOrderData, shipmentCustomers, albumPicCount, albumTypeData,
                GetAlbumPriceData(pricesFile, albumOrderData.PhysicalAlbumName, albumOrderData.OrderData.CustomerNumber), pricesFile, coupon, finishings);
        }
    }
}
