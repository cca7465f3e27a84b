/*
 * Renders a shopping basket as a formatted report inside a WinForms RichTextBox by overriding the
 * Serialize hooks of ShoppingBasketInfoSerializer, each writing one captioned section. The
 * RichTextBox and three fonts are shared state set through properties before any hook runs. Tags
 * go in the tag font and values in the text font. Headings, totals and numbered block titles go in
 * the caption font. Most lines are a tag followed by a tab and its value, and the tab stops set on
 * the box line the values up in one column. The Deserialize counterparts are not implemented.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using TelbeLia.Objects;
using TelbeLia.Shipment;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    public class ShoppingBasketReportWriter : ShoppingBasketInfoSerializer
    {
        /// <summary>
        /// Used for section headings, numbered album and delivery titles, and the price totals; the
        /// writer never checks it for null before passing it to SelectionFont.
        /// </summary>
        private Font m_captionFont;
        private Font m_tagFont;
        private Font m_textFont;

        /// <summary>
        /// Appended after every tag so the value that follows jumps to the next tab stop in
        /// SELECTION_TABS.
        /// </summary>
        protected string TAB = "\t";
        /// <summary>
        /// Tab stops in pixels, applied to the box when it is assigned. A tag wider than 220 skips
        /// to the next stop, so values move right instead of overlapping the tag.
        /// </summary>
        protected int[] SELECTION_TABS = new int[] { 220, 240, 260, 280, 300, 320 };
        
        /// <summary>
        /// Target of all output. Assign it before any Serialize hook runs, because every hook
        /// appends to it.
        /// </summary>
        public RichTextBox RichTextBox
        {
            get
            {
                return m_richTextBox;
            }
            // The value must be non-null: the setter dereferences it at once to install the tab
            // stops, so assigning null throws a NullReferenceException here.
            set
            {
                m_richTextBox = value;
                
                m_richTextBox.SelectionTabs = SELECTION_TABS;
            }
        }

        public Font CaptionFont
        {
            get { return m_captionFont; }
            set { m_captionFont = value; }
        }

        public Font TagFont
        {
            get { return m_tagFont; }
            set { m_tagFont = value; }
        }
        public Font TextFont
        {
            get { return m_textFont; }
            set { m_textFont = value; }
        }
        
        /// <summary>
        /// Stays null until the RichTextBox property is set; the hooks reach it only through that
        /// property.
        /// </summary>
        private RichTextBox m_richTextBox = null;

        public ShoppingBasketReportWriter()
        {
        }

        /// <summary>
        /// Joins first, middle and last name in that order, skipping null or empty parts and
        /// putting one space after each part that is used. For example, "Anna", "" and "Berg" give
        /// "Anna Berg " with a trailing space. A contact with no name parts gives an empty string.
        /// </summary>
        protected string GetNameString(ContactData contactData)
        {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(contactData.FirstName))
            {
                name = name + contactData.FirstName + " ";
            }
            if (!string.IsNullOrEmpty(contactData.MiddleName))
            {
                name = name + contactData.MiddleName + " ";
            }
            if (!string.IsNullOrEmpty(contactData.LastName))
            {
                name = name + contactData.LastName + " ";
            }
            return (name);
        }

        /// <summary>
        /// Starts from Phone as stored, so the result is null when Phone is null and Cellular is
        /// empty. A separator is added only when both numbers exist: "123" and "456" give "123,
        /// 456", while an empty Phone with "456" gives "456".
        /// </summary>
        protected string GetPhoneString(ContactData contactData)
        {
            string phone = string.Empty;
            phone = contactData.Phone;
            if (!string.IsNullOrEmpty(contactData.Cellular))
            {
                if (!string.IsNullOrEmpty(phone))
                {
                    phone += ", ";
                }
                phone += contactData.Cellular;
            }
            return (phone);
        }

        /// <summary>
        /// Builds a one-line address from street, street number, city, state, country and zip code,
        /// in that order. Each non-empty part is trimmed and separated by ", ". For example, Street
        /// "Main St " with number "5" and city "Oslo" gives "Main St, 5, Oslo". A null contact
        /// gives an empty string.
        /// </summary>
        protected string GetAddressString(ContactData contactData)
        {
            string address = string.Empty;
            if (contactData != null)
            {
                if (!string.IsNullOrEmpty(contactData.Street))
                {
                    // Prefixes a separator only once something is already in the result, so the
                    // first part present never starts with ", ".
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.Street.Trim();
                }

                if (!string.IsNullOrEmpty(contactData.StreetNumber))
                {
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.StreetNumber.Trim();
                }

                if (!string.IsNullOrEmpty(contactData.City))
                {
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.City.Trim();
                }

                if (!string.IsNullOrEmpty(contactData.State))
                {
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.State.Trim();
                }

                if (!string.IsNullOrEmpty(contactData.Country))
                {
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.Country.Trim();
                }

                if (!string.IsNullOrEmpty(contactData.ZipCode))
                {
                    if (!string.IsNullOrEmpty(address)) address += ", ";
                    address += contactData.ZipCode.Trim();
                }

            }
            return address;
        }

        /// <summary>
        /// Formats a price with the basket's own currency symbol and separators, while keeping the
        /// current culture's currency pattern and decimal digit count.
        /// </summary>
        protected string PriceToString(double price, string currencySymbol, string currencyDecimalSeparator, string currencyGroupSeparator)
        {
            // The culture's NumberFormat can be read-only and is shared, so a writable clone is
            // changed instead; setting the properties on the original could throw or alter the
            // culture's formatting elsewhere.
            NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            numberFormatInfo.CurrencyDecimalSeparator = currencyDecimalSeparator;
            numberFormatInfo.CurrencyGroupSeparator = currencyGroupSeparator;
            numberFormatInfo.CurrencySymbol = currencySymbol;
            // The "c" format applies the overridden settings. Under a culture whose pattern puts
            // the symbol first with two decimals, 1234.5 with "€", "," and "." becomes
            // "€1.234,50".
            return (price.ToString("c", numberFormatInfo));
        }

        /// <summary>
        /// Sets the box's SelectionFont and then appends the text. Callers build one report line
        /// from two calls: the tag with lineFeed false, then the value with lineFeed true, so the
        /// tag and value sit on one line in different fonts.
        /// </summary>
        protected void AppendText(string text, RichTextBox richTextBox, Font textFont, bool lineFeed)
        {
            richTextBox.SelectionFont = textFont;
            if (lineFeed)
            {
                // An empty text with lineFeed true therefore writes only a line break, which the
                // section writers use as a blank separator line.
                text = text + Environment.NewLine;
            }
            richTextBox.AppendText(text);
        }

        /// <summary>
        /// Writes one album's details: name, id, page count, creation date and time, cover if
        /// present, type and quantity. When the album has a price, it also writes the price lines,
        /// with coupon lines when a coupon is attached. It always returns true.
        /// </summary>
        protected bool WriteAlbumInfo(ShoppingBasketInfo shoppingBasketInfo, AlbumInfo albumInfo, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            AppendText(ApplicationTexts.Global.Text(63071) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Name, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63072) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Id, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63073) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.PageCount.ToString(), richTextBox, textFont, true);
            // The date and time are joined with a comma and no space, which differs from the ", "
            // used in the basket date section.
            AppendText(ApplicationTexts.Global.Text(63074) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Date.ToShortDateString() + "," + albumInfo.Date.ToShortTimeString(), richTextBox, textFont, true);
            if (!string.IsNullOrEmpty(albumInfo.Cover))
            {
                AppendText(ApplicationTexts.Global.Text(63075) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Cover, richTextBox, textFont, true);
            }
            AppendText(ApplicationTexts.Global.Text(63076) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.AlbumType, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63077) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Quantity.ToString(), richTextBox, textFont, true);
            // The 0.001 threshold treats zero, negative and rounding-noise prices as unpriced, so
            // free albums show no price block at all.
            if (albumInfo.Price > 0.001f)
            {
                string stTSrt = string.Empty, stPriceStr = string.Empty;
                stTSrt = ApplicationTexts.Global.Text(63078);
                AppendText(stTSrt + TAB, richTextBox, tagFont, false);
                // The first price line shows SingleAlbumPrice, while the closing line shows Price;
                // the quantity is named in the closing label, so Price is shown as the amount for
                // the whole quantity.
                stPriceStr = PriceToString(albumInfo.SingleAlbumPrice, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(stPriceStr, richTextBox, textFont, true);
                
                if (albumInfo.Coupon != null)
                {
                    if (!string.IsNullOrEmpty(albumInfo.Coupon.Code))
                    {
                        AppendText(ApplicationTexts.Global.Text(63079) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Coupon.Code, richTextBox, textFont, true);
                    }
                    // Combines the coupon's name and description onto two lines when both exist.
                    // When the name is empty, only the description is used.
                    string couponDescription = string.Empty;
                    couponDescription = albumInfo.Coupon.Name;
                    if (!string.IsNullOrEmpty(albumInfo.Coupon.Description))
                    {
                        couponDescription = couponDescription + Environment.NewLine + albumInfo.Coupon.Description;
                    }
                    AppendText(ApplicationTexts.Global.Text(63080) + TAB, richTextBox, tagFont, false);
                    if (!string.IsNullOrEmpty(couponDescription))
                    {
                        AppendText(couponDescription, richTextBox, textFont, true);
                    }
                    else
                    {
                        // Even when there is nothing to show, the tag was written without a line
                        // break, so a bare newline closes that line before the next tag.
                        AppendText(Environment.NewLine, richTextBox, textFont, false);
                    }

                    // The label is text, quantity, text, separated by spaces. With a quantity of 3
                    // it reads "<text> 3 <text>", followed by the order price before the discount.
                    stTSrt = string.Format("{0} {1} {2}", ApplicationTexts.Global.Text(63081), albumInfo.Quantity, ApplicationTexts.Global.Text(63082));
                    AppendText(stTSrt + TAB, richTextBox, tagFont, false);
                    stPriceStr = PriceToString(albumInfo.Coupon.OrderPriceWithoutDiscount, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                    AppendText(stPriceStr, richTextBox, textFont, true);

                    stTSrt = string.Format("{0} {1} {2}", ApplicationTexts.Global.Text(63083), albumInfo.Quantity, ApplicationTexts.Global.Text(63084));
                    AppendText(stTSrt + TAB, richTextBox, tagFont, false);
                    stPriceStr = PriceToString(albumInfo.Coupon.OrderDiscount, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                    AppendText(stPriceStr, richTextBox, textFont, true);
                }
                stTSrt = string.Format("{0} {1} {2}", ApplicationTexts.Global.Text(63085), albumInfo.Quantity, ApplicationTexts.Global.Text(63086));
                AppendText(stTSrt + TAB, richTextBox, tagFont, false);
                stPriceStr = PriceToString(albumInfo.Price, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(stPriceStr, richTextBox, textFont, true);
            }
            return (retVal);
        }

        /// <summary>
        /// Writes the album count, then each album under a numbered caption preceded by a blank
        /// line. It ignores the results of WriteAlbumInfo and always returns true.
        /// </summary>
        protected bool WriteAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(ApplicationTexts.Global.Text(63087) + TAB, this.RichTextBox, this.TextFont, false); AppendText(shoppingBasketInfo.Albums.Count.ToString(), this.RichTextBox, this.TextFont, true);
            foreach (AlbumInfo album in shoppingBasketInfo.Albums)
            {
                AppendText(string.Empty, this.RichTextBox, this.TextFont, true);
                // The localized format string takes the album's 1-based number as {0}. IndexOf
                // gives its position in the list, so three albums are numbered 1, 2 and 3.
                AppendText(string.Format(ApplicationTexts.Global.Text(63088), shoppingBasketInfo.Albums.IndexOf(album) + 1), this.RichTextBox, this.CaptionFont, true);
                WriteAlbumInfo(shoppingBasketInfo, album, this.RichTextBox, this.CaptionFont, this.TagFont, this.TextFont);
            }
            return (retVal);
        }

        /// <summary>
        /// Writes the three lines that identify an album inside a delivery: name, id and the
        /// quantity sent to that destination, which can differ from the album's ordered quantity.
        /// </summary>
        protected bool WriteShippedAlbum(AlbumInfo albumInfo, uint quantity, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            AppendText(ApplicationTexts.Global.Text(63089) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Name, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63090) + TAB, richTextBox, tagFont, false); AppendText(albumInfo.Id, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63091) + TAB, richTextBox, tagFont, false); AppendText(quantity.ToString(), richTextBox, textFont, true);
            return (retVal);
        }

        /// <summary>
        /// Writes the shipment header: method, recipient name, phone, address and number of album
        /// entries. The quantity argument does not affect the output; the count printed comes from
        /// shipmentInfo.Items.
        /// </summary>
        protected bool WriteShipmentItem(ShoppingBasketInfo shoppingBasketInfo, ShipmentInfo shipmentInfo, uint quantity, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            AlbumShippedCustomer shippedCustomer = shipmentInfo.ShippedCustomer;
            ShipmentEx shipment = shippedCustomer.Shipment;
            AppendText(ApplicationTexts.Global.Text(63092) + TAB, richTextBox, tagFont, false);
            string stTSrt = string.Empty;
            // A group name, when present, is written before the method name, giving "Group,
            // Method"; otherwise only the method name appears.
            if (!string.IsNullOrEmpty(shipment.GroupName))
            {
                stTSrt = shipment.GroupName + ", ";
            }
            stTSrt += shipment.Name;
            AppendText(stTSrt, richTextBox, textFont, true);
            // The description gets its own line under the method name, with no tag in front.
            if (!string.IsNullOrEmpty(shipment.Description))
            {
                AppendText(shipment.Description, richTextBox, textFont, true);
            }
            AppendText(ApplicationTexts.Global.Text(63093) + TAB, richTextBox, tagFont, false);
            string personString = string.Empty;
            personString = GetNameString(shippedCustomer);
            AppendText(personString, richTextBox, textFont, true);
            string phoneString = string.Empty;
            phoneString = GetPhoneString(shippedCustomer);
            AppendText(ApplicationTexts.Global.Text(63094) + TAB, richTextBox, tagFont, false);
            AppendText(phoneString, richTextBox, textFont, true);
            string adresString = string.Empty;
            adresString = GetAddressString(shippedCustomer);
            AppendText(ApplicationTexts.Global.Text(63095) + TAB, richTextBox, tagFont, false);
            AppendText(adresString, richTextBox, textFont, true);
            AppendText(ApplicationTexts.Global.Text(63096) + TAB, richTextBox, tagFont, false);
            AppendText(shipmentInfo.Items.Count.ToString(), richTextBox, textFont, true);

            return (retVal);
        }

        /// <summary>
        /// Lists the albums sent to one destination. Each item maps an album id to the quantity
        /// delivered there, and each album is written after a blank line. Both shipments and
        /// self-pickups are passed in as DeliveryInfo.
        /// </summary>
        protected bool WriteDeliveryAlbums(ShoppingBasketInfo shoppingBasketInfo, DeliveryInfo deliveryInfo, List<AlbumInfo> albums, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;

            foreach (KeyValuePair<string, uint> deliveryItem in deliveryInfo.Items)
            {
                string key = deliveryItem.Key;
                uint quantity = deliveryItem.Value;
                // The id match ignores case under the invariant culture, so "AB12" matches "ab12".
                // First throws InvalidOperationException when no album in the list has the key, so
                // every delivery key must name an album in the basket.
                AlbumInfo album = albums.Where(x => (string.Compare(x.Id, key, true, CultureInfo.InvariantCulture) == 0)).First();
                // The blank line goes to the writer's own box and text font rather than the
                // richTextBox and textFont arguments; the album lines use the arguments.
                AppendText(string.Empty, this.RichTextBox, this.TextFont, true);
                WriteShippedAlbum(album, quantity, richTextBox, captionFont, tagFont, textFont);
            }
            return (retVal);
        }
        
        /// <summary>
        /// Writes one complete shipment: the header from the other overload, then the shipment
        /// price in the basket's currency, then the albums it carries. The albums are looked up in
        /// the basket's album list.
        /// </summary>
        protected bool WriteShipmentItem(ShoppingBasketInfo shoppingBasketInfo, ShipmentInfo shipmentInfo, List<AlbumInfo> albums, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            AlbumShippedCustomer shippedCustomer = shipmentInfo.ShippedCustomer;
            ShipmentEx shipment = shippedCustomer.Shipment;
            WriteShipmentItem(shoppingBasketInfo, shipmentInfo, (uint)shipmentInfo.Items.Count, richTextBox, captionFont, tagFont, textFont);
            AppendText(ApplicationTexts.Global.Text(63097) + TAB, richTextBox, tagFont, false);
            string priceString = PriceToString(shipment.Price, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
            AppendText(priceString, richTextBox, textFont, true);
            WriteDeliveryAlbums(shoppingBasketInfo, shipmentInfo, albums, richTextBox, captionFont, tagFont, textFont);
            
            return (retVal);
        }

        /// <summary>
        /// Writes the number of shipments, then each shipment under a numbered caption. A null or
        /// empty array writes nothing here, although the caller may already have written the
        /// section heading.
        /// </summary>
        protected bool WriteShipmentItems(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            ShipmentInfo[] shipmentItems = shoppingBasketInfo.ShipmentItems;
            if (shipmentItems != null)
            {
                if (shipmentItems.Length > 0)
                {
                    AppendText(ApplicationTexts.Global.Text(63098) + TAB, RichTextBox, TextFont, false); AppendText(shipmentItems.Length.ToString(), RichTextBox, TextFont, true);
                    for (int i = 0; i < shipmentItems.Length; i++)
                    {
                        ShipmentInfo shipmentInfo = shipmentItems[i];
                        AppendText(string.Empty, this.RichTextBox, this.TextFont, true);
                        // The caption format takes the 1-based shipment number as {0}, so the
                        // first shipment is 1.
                        AppendText(string.Format(ApplicationTexts.Global.Text(63099), i + 1), this.RichTextBox, this.CaptionFont, true);
                        WriteShipmentItem(shoppingBasketInfo, shipmentInfo, shoppingBasketInfo.Albums, this.RichTextBox, this.CaptionFont, this.TagFont, this.TextFont);
                    }
                }
            }
            return (retVal);
        }

        /// <summary>
        /// Writes the self-pickup header: customer name, phone and email when customer data exists,
        /// then the pickup point's name and value pairs, then the number of album entries. The
        /// quantity argument does not affect the output.
        /// </summary>
        protected bool WriteSelfDeliveryItem(ShoppingBasketInfo shoppingBasketInfo, SelfDeliveryInfo selfDeliveryInfo, uint quantity, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            CustomerData customerData = selfDeliveryInfo.CustomerData;
            if (customerData != null)
            {
                AppendText(ApplicationTexts.Global.Text(63154) + TAB, richTextBox, tagFont, false);
                string personString = string.Empty;
                personString = GetNameString(customerData);
                AppendText(personString, richTextBox, textFont, true);
                string phoneString = string.Empty;
                phoneString = GetPhoneString(customerData);
                AppendText(ApplicationTexts.Global.Text(63094) + TAB, richTextBox, tagFont, false);
                AppendText(phoneString, richTextBox, textFont, true);
                string emailString = customerData.Email;
                AppendText(ApplicationTexts.Global.Text(63101) + TAB, richTextBox, tagFont, false);
                AppendText(emailString, richTextBox, textFont, true);
            }
            SelfPickupPointData selfpickuppointdata = selfDeliveryInfo.SelfDeliveryData;
            if (selfpickuppointdata != null)
            {
                AppendText(string.Empty, richTextBox, tagFont, true);
                // This heading ends its own line, so each pickup point entry follows on its own
                // line as a name, a tab and its value.
                AppendText(ApplicationTexts.Global.Text(63155) + TAB, richTextBox, tagFont, true);
                foreach (SelfPickupPointData.SelfPickupPointDataItem item in selfpickuppointdata.Items)
                {
                    AppendText(item.Name + TAB, richTextBox, tagFont, false);
                    AppendText(item.Value, richTextBox, textFont, true);
                }
            }
            // The blank line and the entry count are written even when both the customer and the
            // pickup point data are null.
            AppendText(string.Empty, richTextBox, tagFont, true);            
            AppendText(ApplicationTexts.Global.Text(63156) + TAB, richTextBox, tagFont, false); 
            AppendText(selfDeliveryInfo.Items.Count.ToString(), richTextBox, textFont, true);

            return (retVal);
        }

        /// <summary>
        /// Writes one self-pickup: the header first, then the albums to collect, reusing the same
        /// album lookup as shipments.
        /// </summary>
        protected bool WriteSelfDeliveryItem(ShoppingBasketInfo shoppingBasketInfo, SelfDeliveryInfo selfDeliveryInfo, List<AlbumInfo> albums, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            WriteSelfDeliveryItem(shoppingBasketInfo, selfDeliveryInfo, (uint)selfDeliveryInfo.Items.Count, richTextBox, captionFont, tagFont, textFont);
            WriteDeliveryAlbums(shoppingBasketInfo, selfDeliveryInfo, albums, richTextBox, captionFont, tagFont, textFont);
            return (retVal);
        }

        /// <summary>
        /// Mirrors WriteShipmentItems for self-pickups: a count, then numbered captions, each
        /// followed by the full pickup block. A null or empty array writes nothing.
        /// </summary>
        protected bool WriteSelfDeliveryItems(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            SelfDeliveryInfo[] selfDeliveryItems = shoppingBasketInfo.SelfDeliveryItems;
            if (selfDeliveryItems != null)
            {
                if (selfDeliveryItems.Length > 0)
                {
                    AppendText(ApplicationTexts.Global.Text(63157) + TAB, RichTextBox, TextFont, false); AppendText(selfDeliveryItems.Length.ToString(), RichTextBox, TextFont, true);
                    for (int i = 0; i < selfDeliveryItems.Length; i++)
                    {
                        SelfDeliveryInfo selfDeliveryInfo = selfDeliveryItems[i];
                        AppendText(string.Empty, this.RichTextBox, this.TextFont, true);
                        AppendText(string.Format(ApplicationTexts.Global.Text(63162), i + 1), this.RichTextBox, this.CaptionFont, true);
                        WriteSelfDeliveryItem(shoppingBasketInfo, selfDeliveryInfo, shoppingBasketInfo.Albums, this.RichTextBox, this.CaptionFont, this.TagFont, this.TextFont);
                    }
                }
            }
            return (retVal);
        }

        /// <summary>
        /// Writes the supplier block. Each line appears only when its value is non-empty, so a
        /// supplier with no data adds no lines. Unlike the other tags, the address tag is a fixed
        /// English string rather than a localized text.
        /// </summary>
        protected bool WriteSupplier(PhotoLabData supplier, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            if (!string.IsNullOrEmpty(supplier.Company))
            {
                AppendText(supplier.Company, richTextBox, textFont, true);
            }
            string adresString = string.Empty;
            adresString = GetAddressString(supplier);
            if (!string.IsNullOrEmpty(adresString))
            {
                AppendText("Address:" + TAB, richTextBox, tagFont, false);
                AppendText(adresString, richTextBox, textFont, true);
            }
            string phoneString = string.Empty;
            phoneString = GetPhoneString(supplier);
            if (!string.IsNullOrEmpty(phoneString))
            {
                AppendText(ApplicationTexts.Global.Text(63100) + TAB, richTextBox, tagFont, false);
                AppendText(phoneString, richTextBox, textFont, true);
            }
            string emailString = string.Empty;
            emailString = supplier.Email;
            if (!string.IsNullOrEmpty(emailString))
            {
                AppendText(ApplicationTexts.Global.Text(63101) + TAB, richTextBox, tagFont, false);
                AppendText(emailString, richTextBox, textFont, true);
            }

            return (retVal);
        }

        /// <summary>
        /// Writes the end customer's title and name on one line, then phone, email and address.
        /// Unlike the supplier block, the phone, email and address tags are written even when their
        /// values are empty.
        /// </summary>
        protected bool WriteCustomer(AlbumMakerEndCustomerData customer, RichTextBox richTextBox, Font captionFont, Font tagFont, Font textFont)
        {
            bool retVal = true;
            string titleString = string.Empty;
            // A title such as "Dr" is placed before the name with one space: "Dr Anna Berg ".
            if (!string.IsNullOrEmpty(customer.Titel))
            {
                titleString = titleString + customer.Titel + " ";
            }
            titleString += GetNameString(customer);
            AppendText(titleString, richTextBox, textFont, true);
            string phoneString = string.Empty;
            phoneString = GetPhoneString(customer);
            AppendText(ApplicationTexts.Global.Text(63100) + TAB, richTextBox, tagFont, false);
            AppendText(phoneString, richTextBox, textFont, true);
            string emailString = string.Empty;
            emailString = customer.Email;
            AppendText(ApplicationTexts.Global.Text(63101) + TAB, richTextBox, tagFont, false);
            AppendText(emailString, richTextBox, textFont, true);
            string adresString = string.Empty;
            adresString = GetAddressString(customer);
            AppendText(ApplicationTexts.Global.Text(63102) + TAB, richTextBox, tagFont, false);
            AppendText(adresString, richTextBox, textFont, true);

            return (retVal);
        }

        /// <summary>
        /// Writes the price summary. A discount above 0.001 first shows the undiscounted album
        /// price and the discount. Then come the album and shipment prices. When a tax list exists,
        /// Price is shown as a subtotal, followed by each tax and TotalPrice as the final amount.
        /// Without taxes, Price itself is shown under the total label.
        /// </summary>
        protected bool WritePriceInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            string priceString = string.Empty;
            bool isDiscount = shoppingBasketInfo.Discount > 0.001;
            if (isDiscount)
            {
                AppendText(ApplicationTexts.Global.Text(63103) + TAB, RichTextBox, this.TextFont, false);
                priceString = PriceToString(shoppingBasketInfo.AlbumsPriceWithoutDiscount, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(priceString, RichTextBox, this.TextFont, true);
                AppendText(ApplicationTexts.Global.Text(63104) + TAB, RichTextBox, this.TextFont, false);
                priceString = PriceToString(shoppingBasketInfo.Discount, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(priceString, RichTextBox, this.TextFont, true);
            }
            AppendText(ApplicationTexts.Global.Text(63105) + TAB, RichTextBox, this.TextFont, false);
            priceString = PriceToString(shoppingBasketInfo.AlbumsPrice, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
            AppendText(priceString, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63106) + TAB, RichTextBox, this.TextFont, false);
            priceString = PriceToString(shoppingBasketInfo.ShipmentsPrice, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
            AppendText(priceString, RichTextBox, this.TextFont, true);
            if (shoppingBasketInfo.Taxes != null)
            {
                AppendText(ApplicationTexts.Global.Text(63107) + TAB, RichTextBox, this.TextFont, false);
                priceString = PriceToString(shoppingBasketInfo.Price, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(priceString, RichTextBox, this.CaptionFont, true);
                // This heading is written with a line break, so each tax follows on its own line
                // as its name, a tab and its amount.
                AppendText(ApplicationTexts.Global.Text(63108) + TAB, RichTextBox, this.CaptionFont, true);
                foreach (TaxInfo tax in shoppingBasketInfo.Taxes)
                {
                    AppendText(tax.TaxName + TAB, RichTextBox, this.TextFont, false);
                    string taxPriceString = PriceToString(tax.TaxValue, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                    AppendText(taxPriceString, RichTextBox, this.TextFont, true);
                }
                AppendText(ApplicationTexts.Global.Text(63109) + TAB, RichTextBox, this.CaptionFont, false);
                priceString = PriceToString(shoppingBasketInfo.TotalPrice, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(priceString, RichTextBox, this.CaptionFont, true);
            }
            else
            {
                AppendText(ApplicationTexts.Global.Text(63109) + TAB, RichTextBox, this.CaptionFont, false);
                priceString = PriceToString(shoppingBasketInfo.Price, shoppingBasketInfo.CurrencySymbol, shoppingBasketInfo.CurrencyDecimalSeparator, shoppingBasketInfo.CurrencyGroupSeparator);
                AppendText(priceString, RichTextBox, this.CaptionFont, true);
            }
            
            return (retVal);
        }

        /// <summary>
        /// Writes nothing for localization and reports success, so the report has no such section.
        /// </summary>
        protected override bool SerializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;

            return (retVal);
        }

        protected override bool DeserializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeLocalizationInfo method is not implemented");
        }

        /// <summary>
        /// Like the other Serialize hooks, each section starts with a blank line and a caption-font
        /// heading; here the heading is followed by the basket id.
        /// </summary>
        protected override bool SerializeIdInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(string.Empty, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63111), RichTextBox, this.CaptionFont, true);
            AppendText(shoppingBasketInfo.ShoppingBasketId, RichTextBox, this.TextFont, true);

            return (retVal);
        }

        protected override bool DeserializeIdInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeIdInfo method is not implemented");
        }

        protected override bool SerializeDateInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(string.Empty, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63112), RichTextBox, this.CaptionFont, true);
            // The date and time are joined with ", ", using the current culture's short formats.
            AppendText(shoppingBasketInfo.Date.ToShortDateString() + ", " + shoppingBasketInfo.Date.ToShortTimeString(), RichTextBox, this.TextFont, true);

            return (retVal);
        }

        protected override bool DeserializeDateInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeDateInfo method is not implemented");
        }

        /// <summary>
        /// Returns the result of WriteCustomer, which is always true, so this hook never reports
        /// failure.
        /// </summary>
        protected override bool SerializeCustomerInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(string.Empty, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63113), RichTextBox, this.CaptionFont, true);
            retVal = WriteCustomer(shoppingBasketInfo.Customer, this.RichTextBox, this.CaptionFont, this.TagFont, this.TextFont);

            return (retVal);
        }

        protected override bool DeserializeCusomerInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeCusomerInfo method is not implemented");
        }

        protected override bool SerializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(string.Empty, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63114), RichTextBox, this.CaptionFont, true);
            retVal = WriteSupplier(shoppingBasketInfo.Supplier, this.RichTextBox, this.CaptionFont, this.TagFont, this.TextFont);

            return (retVal);
        }

        protected override bool DeserializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeSupplierInfo method is not implemented");
        }

        /// <summary>
        /// Writes the albums heading, then hands off to WriteAlbumsInfo for the count and the
        /// numbered album blocks.
        /// </summary>
        protected override bool SerializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            AppendText(string.Empty, RichTextBox, this.TextFont, true);
            AppendText(ApplicationTexts.Global.Text(63115), RichTextBox, this.CaptionFont, true);
            retVal = WriteAlbumsInfo(shoppingBasketInfo);

            return (retVal);
        }

        protected override bool DeserializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeAlbumsInfo method is not implemented");
        }

        /// <summary>
        /// Writes the shipment section, then the self-pickup section. The second runs only while
        /// retVal is still true, and each heading appears only when its array is non-null.
        /// </summary>
        protected override bool SerializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            if (retVal)
            {
                if (shoppingBasketInfo.ShipmentItems != null)
                {
                    // A non-null but empty array still gets its blank line and heading, because
                    // WriteShipmentItems then writes nothing for zero items.
                    AppendText(string.Empty, RichTextBox, this.TextFont, true);
                    AppendText(ApplicationTexts.Global.Text(63116), RichTextBox, this.CaptionFont, true);
                    retVal = WriteShipmentItems(shoppingBasketInfo);
                }
            }
            if (retVal)
            {
                if (shoppingBasketInfo.SelfDeliveryItems != null)
                {
                    AppendText(string.Empty, RichTextBox, this.TextFont, true);
                    AppendText(ApplicationTexts.Global.Text(63158), RichTextBox, this.CaptionFont, true);
                    retVal = WriteSelfDeliveryItems(shoppingBasketInfo);
                }
            }
            return (retVal);
        }

        protected override bool DeserializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializeDeliveryInfo method is not implemented");
        }

        /// <summary>
        /// The whole price section is skipped when the basket price is 0.001 or less, so free
        /// baskets show no price lines.
        /// </summary>
        protected override bool SerializePricesInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;

            if (shoppingBasketInfo.Price > 0.001)
            {
                AppendText(string.Empty, RichTextBox, this.TextFont, true);
                AppendText(ApplicationTexts.Global.Text(63117), RichTextBox, this.CaptionFont, true);
                retVal = WritePriceInfo(shoppingBasketInfo);
            }
            return (retVal);
        }

        protected override bool DeserializePricesInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializePricesInfo method is not implemented");
        }

        /// <summary>
        /// Writes nothing for payment and reports success, so the report has no payment section.
        /// </summary>
        protected override bool SerializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool retVal = true;
            return (retVal);
        }

        protected override bool DeserializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            throw new NotImplementedException("DeserializePaymentInfo method is not implemented");
        }
    }    
}
