/*
 * Writes and reads an order payment file made of "NAME = value" lines. WriteFile turns a contact
 * and an album order, with optional finishing, coupon and price-breakdown sections, into a UTF-8
 * file. ReadFile parses such lines back into the passed contact and order objects. It then rewinds
 * the stream and parses it again with MultiListCfgFileParser, building an OrderPriceData value by
 * value through ReadPriceValue. The file carries its own decimal separators, and the static
 * separators of FinishingEx and CouponEx are swapped around their nested reads and writes.
 * WriteFile and ReadFile catch exceptions and return false.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

using TelbeLia.Utilities;
using TelbeLia.Objects;
using TelbeLia.FinishingLogics;
using TelbeLia.OrderingAddedFeatures;


namespace TelbeLia.Files
{
    public class FileOrderPay
    {
        /// <summary>
        /// Overwrites filename with one "NAME = value" line per field and returns true only when
        /// every line was written. Any exception, including a null string field reaching Trim, is
        /// printed to the console and gives false. writePay adds the PAYED line, and
        /// attemptToUpload is written as 1 or 0. The currency and the optional sections appear only
        /// when present.
        /// </summary>
        public static bool WriteFile(String filename, ContactData contact, AlbumOrderData albumOrder, AlbumTypeData albumType, String currency, bool writePay, bool attemptToUpload, int imageCount)
        {
            bool ret1 = false;
            long longIntegral = 0;
            long longFrac = 0;
            // The total price is split into whole and fractional parts up front because they are
            // written as two separate integer fields rather than one culture-formatted number.
            CultureSupport.DoubleToParts(albumOrder.OrderData.TotalPrice, ref longIntegral, ref longFrac);
            // Taken from the current culture once; it is written into the file and also handed to
            // FinishingEx and CouponEx, so their nested numbers use the same separator.
            String decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            StreamWriter sw = null;
            try
            {
                // false overwrites any existing file; the writer is closed in the finally block
                // whether or not writing succeeds.
                sw = new StreamWriter(filename, false /*don't append*/, System.Text.Encoding.UTF8);
                sw.NewLine = "\r\n";

                sw.WriteLine(String.Format("{0} = {1}", "FIRST_NAME", contact.FirstName.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "MIDDLE_NAME", contact.MiddleName.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "LAST_NAME", contact.LastName.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "CUSTOMER_ID", contact.Number.Trim()));

                // Only the AlbumMakerEndCustomerData subtype carries title and birth date, so
                // plain contacts produce no CUSTOMER_TITLE or CUSTOMER_BIRTHDATE lines.
                if (contact is AlbumMakerEndCustomerData)
                {
                    AlbumMakerEndCustomerData amContact = contact as AlbumMakerEndCustomerData;
                    sw.WriteLine(String.Format("{0} = {1}", "CUSTOMER_TITLE", (String.IsNullOrEmpty(amContact.Titel) ? String.Empty : amContact.Titel.Trim())));
                    // DateTime.MinValue marks an unset birth date and is written as an empty
                    // value.
                    sw.WriteLine(String.Format("{0} = {1}", "CUSTOMER_BIRTHDATE", (amContact.BirthDate == DateTime.MinValue ? String.Empty : CultureSupport.FromDateTime(amContact.BirthDate))));
                }

                sw.WriteLine(String.Format("{0} = {1}", "PRODUCT_DETAILS", albumOrder.PhysicalAlbumName.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "PRICE_LEFT_DECIMAL_POINT", longIntegral));
                // Pads the fraction to at least two digits, so a fractional part of 5 is written
                // as 05.
                sw.WriteLine(String.Format("{0} = {1}", "PRICE_RIGHT_DECIMAL_POINT", longFrac.ToString("00")));
                // The time of writing, not a stored order time; ReadFile loads this key into
                // PaymentTime.
                sw.WriteLine(String.Format("{0} = {1}", "DATE_TIME", CultureSupport.FromDateTime(DateTime.Now)));
                sw.WriteLine(String.Format("{0} = {1}", "STREET", contact.Street.Trim()));
                // StreetNumber is stored under the DISTRICT key, and ReadFile maps DISTRICT back
                // to StreetNumber.
                sw.WriteLine(String.Format("{0} = {1}", "DISTRICT", contact.StreetNumber.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "CITY", contact.City.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "ZIP", contact.ZipCode.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "STATE", contact.State.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "COUNTRY", contact.Country.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "PHONE", contact.Phone.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "CELLULAR", contact.Cellular.Trim()));
                sw.WriteLine(String.Format("{0} = {1}", "EMAIL", contact.Email.Trim()));

                sw.WriteLine(String.Format("{0} = {1}", "ATTEMPT_TO_UPLOAD", (attemptToUpload) ? "1" : "0"));
                if (writePay)
                    sw.WriteLine(String.Format("{0} = {1}", "PAYED", (int)albumOrder.WasPaid));

                sw.WriteLine(String.Format("{0} = {1}", "COVER_MATERIAL", albumOrder.CoverMaterial));
                sw.WriteLine(String.Format("{0} = {1}", "COVER_COLOR", albumOrder.CoverColor));
                // The page count is computed from the album type rather than read from a stored
                // field.
                sw.WriteLine(String.Format("{0} = {1}", "PAGE_COUNT", albumOrder.CalcMiddlePagesNumber(albumType)));
                sw.WriteLine(String.Format("{0} = {1}", "COPIES", albumOrder.OrderData.Copies));
                sw.WriteLine(String.Format("{0} = {1}", "COMMENT", albumOrder.OrderData.Comment));

                if (!String.IsNullOrEmpty(albumOrder.Finishing))
                {
                    sw.WriteLine(String.Format("{0} = {1}", "FINISHING", albumOrder.Finishing));
                }

                sw.WriteLine(String.Format("{0} = {1}", "COLOR_CORRECT", (int)albumOrder.OrderData.RequestColorCorrect));
                sw.WriteLine(String.Format("{0} = {1}", "IMAGE_COUNT", imageCount));

                if(!String.IsNullOrEmpty(currency))
                    sw.WriteLine(String.Format("{0} = {1}", "CURRENCY_SYMBOL", currency));

                // The separator line is emitted when either a coupon or a finishing list exists,
                // even an empty list, because the nested writers format numbers with it.
                if (albumOrder.Coupon != null || albumOrder.Finishings != null)
                {
                    sw.WriteLine(String.Format("{0} = {1}", "NUMBER_DECIMAL_SEPARATOR", decimalSeparator));
                }

                // Finishing entries are written only for a non-empty list; a null or empty list
                // gets no ORDER_FINISHING marker.
                if (albumOrder.Finishings != null ? albumOrder.Finishings.Count > 0 : false)
                {
                    sw.WriteLine(String.Format("{0} = {1}", "ORDER_FINISHING", "1"));

                    // The shared static separator is swapped for the nested write and then
                    // restored, so later users of FinishingEx see their previous setting again.
                    String tempSeparator = FinishingEx.NumberFormatSeparator;
                    FinishingEx.NumberFormatSeparator = decimalSeparator;
                    FinishingEx.WriteFinishingCollection(sw, albumOrder.Finishings);
                    FinishingEx.NumberFormatSeparator = tempSeparator;
                }

                if (albumOrder.Coupon != null)
                {
                    sw.WriteLine(String.Format("{0} = {1}", "ORDER_DISCOUNT", "1"));

                    // The same swap and restore of the shared static separator as for finishings,
                    // here around the coupon write.
                    String tempSeparator = CouponEx.NumberFormatSeparator;
                    CouponEx.NumberFormatSeparator = decimalSeparator;
                    CouponEx.WriteCoupon(sw, albumOrder.Coupon);
                    CouponEx.NumberFormatSeparator = tempSeparator;
                }

                OrderPriceData priceData = albumOrder.PriceData;
                string priceFormat = "{0} = {1}";
                // Marks whether a price breakdown follows: 0 when the order has no PriceData, 1
                // when the block below is written.
                sw.WriteLine(String.Format(priceFormat, "USED_PRICING_FORMAT", (priceData == null) ? "0" : "1"));
                if (priceData != null)
                {
                    // ToString("0.00") below formats with this same current culture, so the
                    // recorded separator matches the written prices.
                    string decimalSeparatorStr = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    sw.WriteLine(String.Format(priceFormat, "DECIMAL_SEPARATOR", decimalSeparatorStr));

                    // Each price gets exactly two decimals in the current culture. For example,
                    // 12.5 becomes 12.50, or 12,50 under a comma culture.
                    sw.WriteLine(String.Format(priceFormat, "BASIC_PAGES_PRICE", priceData.BasicPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "ADDITIONAL_PAGES_PRICE", priceData.AddPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "ALBUM_BLOCK_PRICE", priceData.AlbumBlockPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "COVER_PRICE", priceData.CoverPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "COLOR_CORRECTION_PRICE", priceData.ColorCorrectionPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "FINISHING_PRICE", priceData.FinishingPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "ALBUM_PRICE", priceData.AlbumPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "CD_PRICE", priceData.CdPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "ORDER_PRICE", priceData.OrderPrice.ToString("0.00")));

                    // Taxes are numbered from 1 (TAX_NAME_1, TAX_VALUE_1, ...), matching the
                    // reader's loop, which stops at the first missing name.
                    for (int i = 0; i < priceData.Taxes.Count; i++)
                    {
                        sw.WriteLine(String.Format(priceFormat, "TAX_NAME_" + (i + 1).ToString(), priceData.Taxes[i].Tax));
                        sw.WriteLine(String.Format(priceFormat, "TAX_VALUE_" + (i + 1).ToString(), priceData.Taxes[i].Price.ToString("0.00"), 2));
                    }

                    sw.WriteLine(String.Format(priceFormat, "ORDER_PRICE_INCLUDING_TAXES", priceData.OrderPriceIncludingTaxes.ToString("0.00")));

                    sw.WriteLine(String.Format(priceFormat, "SHIPMENT_PRICE", priceData.ShipmentPrice.ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "TOTAL_PRICE", priceData.TotalPrice.ToString("0.00")));

                    // Discount and paid amount are written as 0.00 whenever WasPaid has integer
                    // value 0, whatever PriceData holds.
                    sw.WriteLine(String.Format(priceFormat, "DISCOUNT", (((int)albumOrder.WasPaid == 0) ? 0f : priceData.Discount).ToString("0.00")));
                    sw.WriteLine(String.Format(priceFormat, "PAYED_AMOUNT", (((int)albumOrder.WasPaid == 0) ? 0f : priceData.PaidAmount).ToString("0.00")));
                }

                ret1 = true;
            }
            catch (Exception ex)
            {
                // Errors are only printed; the partly written file stays on disk after the writer
                // is closed.
                Console.WriteLine(ex.Message);
                ret1 = false;
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }

            return ret1;
        }

        /// <summary>
        /// Parses the named entry of data as a float, using dSeparator as the decimal separator and
        /// no group separator. The value goes into result, and the method returns true only on
        /// success. A null data, an exactly empty value or a parse failure returns false and leaves
        /// result unchanged.
        /// </summary>
        public static bool ReadPriceValue(MultiCfgiListData data, String valueName, String dSeparator, ref float result)
        {
            if (data == null)
                return false;

            System.Globalization.NumberFormatInfo formatString = new System.Globalization.NumberFormatInfo();
            formatString.NumberDecimalSeparator = "" + dSeparator;
            formatString.NumberGroupSeparator = "";
            String strValue = data.GetData(valueName);

            // The empty value is logged and skipped, so the caller keeps whatever it had before.
            if (strValue == String.Empty)
            {
                LogWriter.WriteLog("FileOrder", "Property " + valueName + " - value '" + strValue + "returned empty, and will be ignored", 1);
                return false;
            }

            String error = String.Empty;

            try
            {
                // result is assigned only when parsing succeeds; any parse exception is logged and
                // reported as false.
                result = float.Parse(strValue, formatString);
                LogWriter.WriteLog("FileOrder", "Property " + valueName + " (" + strValue + ") was read successfully as " + result, 1);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                LogWriter.WriteLog("FileOrder", "Error reading property " + valueName + " - value '" + strValue + "' returned\r\n" , 1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills contact and albumOrder, plus the pageCount and imageCount refs, in place from
        /// "NAME = value" lines, then builds albumOrder.PriceData from a second parse of the same
        /// stream. Returns true on success. On any exception it shows an error box and returns
        /// false, and fields already assigned stay set.
        /// </summary>
        public static bool ReadFile(String filename, ContactData contact, AlbumOrderData albumOrder, ref int pageCount, ref int imageCount)
        {
            StreamReader sr = null;

            String separator = String.Empty, name = String.Empty, value = String.Empty;

            try
            {
                String integral = String.Empty, frac = String.Empty;

                sr = new StreamReader(filename, Encoding.UTF8);

                String line;
                while (true)
                {
                    // Blank lines are skipped; a key that matches no branch is ignored.
                    line = String.Empty; name = String.Empty; value = String.Empty;

                    if ((line = sr.ReadLine()) == null)
                        break;
                    if (line == "")
                        continue;

                    // ParseLine splits the line into name and value, both trimmed before matching;
                    // most keys are compared case-insensitively.
                    FileSupport.ParseLine(line, ref name, ref value);
                    name = name.Trim();
                    value = value.Trim();

                    if (String.Compare(name, "FIRST_NAME", true) == 0)
                        contact.FirstName = value;
                    else if (String.Compare(name, "MIDDLE_NAME", true) == 0)
                        contact.MiddleName = value;
                    else if (String.Compare(name, "LAST_NAME", true) == 0)
                        contact.LastName = value;
                    else if (String.Compare(name, "CUSTOMER_ID") == 0)
                        contact.Number = value;
                    else if (String.Compare(name, "CUSTOMER_TITLE") == 0)
                    {
                        // Title and birth date are kept only for AlbumMakerEndCustomerData; for
                        // other contact types these lines are read and dropped.
                        if (contact is AlbumMakerEndCustomerData)
                            (contact as AlbumMakerEndCustomerData).Titel = value;
                    }
                    else if (String.Compare(name, "CUSTOMER_BIRTHDATE") == 0)
                    {
                        if (contact is AlbumMakerEndCustomerData)
                        {
                            // A birth date that fails to convert falls back to DateTime.MinValue,
                            // the value WriteFile treats as unset, instead of failing the whole
                            // read.
                            try
                            {
                                ((AlbumMakerEndCustomerData)contact).BirthDate = TelbeLia.Utilities.CultureSupport.ToDateTime(value);
                            }
                            catch
                            {
                                ((AlbumMakerEndCustomerData)contact).BirthDate = System.DateTime.MinValue;
                            }
                        }
                    }
                    else if (String.Compare(name, "PRODUCT_DETAILS", true) == 0)
                        albumOrder.PhysicalAlbumName = value;
                    else if (String.Compare(name, "PRICE_LEFT_DECIMAL_POINT", true) == 0)
                        integral = value;
                    else if (String.Compare(name, "PRICE_RIGHT_DECIMAL_POINT", true) == 0)
                        frac = value;
                    else if (String.Compare(name, "DATE_TIME", true) == 0)
                        albumOrder.PaymentTime = CultureSupport.ToDateTime(value);
                    else if (String.Compare(name, "STREET", true) == 0)
                        contact.Street = value;
                    else if (String.Compare(name, "DISTRICT", true) == 0)
                        contact.StreetNumber = value;
                    else if (String.Compare(name, "CITY", true) == 0)
                        contact.City = value;
                    else if (String.Compare(name, "ZIP", true) == 0)
                        contact.ZipCode = value;
                    else if (String.Compare(name, "STATE", true) == 0)
                        contact.State = value;
                    else if (String.Compare(name, "COUNTRY", true) == 0)
                        contact.Country = value;
                    else if (String.Compare(name, "PHONE", true) == 0)
                        contact.Phone = value;
                    else if (String.Compare(name, "CELLULAR", true) == 0)
                        contact.Cellular = value;
                    else if (String.Compare(name, "EMAIL", true) == 0)
                        contact.Email = value;
                    else if (String.Compare(name, "PAYED", true) == 0)
                        albumOrder.WasPaid = (PaymentStatusTypes)Convert.ToInt32(value);
                    else if (String.Compare(name, "COVER_MATERIAL", true) == 0)
                        albumOrder.CoverMaterial = value;
                    else if (String.Compare(name, "COVER_COLOR", true) == 0)
                        albumOrder.CoverColor = value;
                    else if (String.Compare(name, "PAGE_COUNT", true) == 0)
                        pageCount = Convert.ToInt32(value);
                    else if (String.Compare(name, "COPIES", true) == 0)
                        albumOrder.OrderData.Copies = Convert.ToInt32(value);
                    else if (String.Compare(name, "COMMENT", true) == 0)
                        albumOrder.OrderData.Comment = value;
                    else if (String.Compare(name, "FINISHING", true) == 0)
                        albumOrder.Finishing = value;
                    else if (String.Compare(name, "COLOR_CORRECT", true) == 0)
                        albumOrder.OrderData.RequestColorCorrect = (ColorCorrectTypes)Convert.ToInt32(value);
                    else if (String.Compare(name, "IMAGE_COUNT", true) == 0)
                        imageCount = Convert.ToInt32(value);
                    else if (String.Compare(name, "NUMBER_DECIMAL_SEPARATOR", true) == 0)
                        separator = value;
                    else if (String.Compare(name, "ORDER_FINISHING", true) == 0)
                    {
                        // A value of 2 means a finishing collection follows. The shared reader is
                        // handed to ReadFinishingCollection, so the lines it consumes never reach
                        // this loop. Other values leave Finishings untouched.
                        if (Convert.ToInt32(value) == 2)
                        {
                            String tempSeparator = FinishingEx.NumberFormatSeparator;
                            // NUMBER_DECIMAL_SEPARATOR takes effect only if it appeared earlier in
                            // the file; otherwise the static default stays in place for this
                            // nested read.
                            if (!String.IsNullOrEmpty(separator))
                            {
                                FinishingEx.NumberFormatSeparator = separator;
                            }

                            List<FinishingEx> fnCollection = new List<FinishingEx>();
                            // The new list replaces Finishings only when the nested read reports
                            // success; the static separator is restored afterwards in both cases.
                            if (FinishingEx.ReadFinishingCollection(sr, fnCollection))
                            {
                                albumOrder.Finishings = fnCollection;
                            }

                            FinishingEx.NumberFormatSeparator = tempSeparator;
                        }
                    }
                    else if (String.Compare(name, "ORDER_DISCOUNT", true) == 0)
                    {
                        // The coupon section is handled like the finishing one: a value of 2 hands
                        // the reader to ReadCoupon, and the coupon is kept only if that read
                        // succeeds.
                        if (Convert.ToInt32(value) == 2)
                        {
                            String tempSeparator = CouponEx.NumberFormatSeparator;
                            if (!String.IsNullOrEmpty(separator))
                            {
                                CouponEx.NumberFormatSeparator = separator;
                            }

                            CouponEx coupon = new CouponEx();
                            if (CouponEx.ReadCoupon(sr, coupon))
                            {
                                albumOrder.Coupon = coupon;
                            }

                            CouponEx.NumberFormatSeparator = tempSeparator;
                        }
                    }
                }

                // Both price parts must be present, because Convert.ToInt32 on the empty default
                // throws and sends control to the catch, failing the whole read. For example,
                // integral "12" and frac "05" are joined by DoubleFromParts, and the same result
                // becomes both the total price and PayedAmmount.
                long lIntegral = Convert.ToInt32(integral);
                long lFrac = Convert.ToInt32(frac);
                albumOrder.PayedAmmount = albumOrder.OrderData.TotalPrice = CultureSupport.DoubleFromParts(lIntegral, lFrac);

                //checking if file contains price values
                sr.BaseStream.Position = 0;
                // The stream was rewound just above so MultiListCfgFileParser can read the whole
                // file again; sr itself is not read after the rewind.
                var isPriceFormat = false;
                OrderPriceData orderPriceData = null;
                var orderPriceParser = new MultiListCfgFileParser();
                if (orderPriceParser.OpenStream(sr.BaseStream))
                {
                    MultiCfgiListData mdata = orderPriceParser.Data;
                    // The breakdown is accepted only when USED_PRICING_FORMAT is exactly "2" and
                    // DECIMAL_SEPARATOR is non-empty. isPriceFormat records each check, and
                    // separator is replaced by the file's DECIMAL_SEPARATOR.
                    if (isPriceFormat = mdata.GetData("USED_PRICING_FORMAT") == "2")
                    {
                        try
                        {
                            if (isPriceFormat = !String.IsNullOrEmpty(separator = mdata.GetData("DECIMAL_SEPARATOR")))
                            {
                                // Each price field is set only if its value parsed, so missing
                                // fields keep OrderPriceData's defaults. taxValue is shared, but
                                // it is copied only after a successful read, so a failed read
                                // never carries over the previous field's number.
                                orderPriceData = new OrderPriceData() { OrderID = albumOrder.OrderData.ID };
                                float taxValue = 0.0f;
                                if (ReadPriceValue(mdata, "ALBUM_BLOCK_PRICE", separator, ref taxValue)) orderPriceData.AlbumBlockPrice = taxValue;
                                if (ReadPriceValue(mdata, "ADDITIONAL_PAGES_PRICE", separator, ref taxValue)) orderPriceData.AddPrice = taxValue;
                                if (ReadPriceValue(mdata, "BASIC_PAGES_PRICE", separator, ref taxValue)) orderPriceData.BasicPrice = taxValue;
                                if (ReadPriceValue(mdata, "CD_PRICE", separator, ref taxValue)) orderPriceData.CdPrice = taxValue;
                                if (ReadPriceValue(mdata, "COLOR_CORRECTION_PRICE", separator, ref taxValue)) orderPriceData.ColorCorrectionPrice = taxValue;
                                if (ReadPriceValue(mdata, "COVER_PRICE", separator, ref taxValue)) orderPriceData.CoverPrice = taxValue;
                                if (ReadPriceValue(mdata, "FINISHING_PRICE", separator, ref taxValue)) orderPriceData.FinishingPrice = taxValue;
                                if (ReadPriceValue(mdata, "ALBUM_PRICE", separator, ref taxValue)) orderPriceData.AlbumPrice = taxValue;
                                if (ReadPriceValue(mdata, "ORDER_PRICE_INCLUDING_TAXES", separator, ref taxValue)) orderPriceData.OrderPriceIncludingTaxes = taxValue;
                                if (ReadPriceValue(mdata, "ORDER_PRICE", separator, ref taxValue)) orderPriceData.OrderPrice = taxValue;
                                if (ReadPriceValue(mdata, "SHIPMENT_PRICE", separator, ref taxValue)) orderPriceData.ShipmentPrice = taxValue;
                                if (ReadPriceValue(mdata, "TOTAL_PRICE", separator, ref taxValue)) orderPriceData.TotalPrice = taxValue;
                                if (ReadPriceValue(mdata, "DISCOUNT", separator, ref taxValue)) orderPriceData.Discount = taxValue;
                                if (ReadPriceValue(mdata, "PAYED_AMOUNT", separator, ref taxValue)) orderPriceData.PaidAmount = taxValue;

                                string taxName = string.Empty;
                                // Taxes are read from index 1 upward until the first missing or
                                // empty TAX_NAME_n, and a tax whose value does not parse is
                                // skipped without ending the loop. For example, names 1 and 2
                                // where value 2 is unreadable give one tax.
                                for (int i = 1; !String.IsNullOrEmpty(taxName = mdata.GetData("TAX_NAME_" + i.ToString())); i++)
                                {
                                    if (ReadPriceValue(mdata, "TAX_VALUE_" + i.ToString(), separator, ref taxValue))
                                    {
                                        orderPriceData.Taxes.Add(new OrderPriceData.TaxPrice(taxName, taxValue));
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception while building the breakdown discards it instead of
                            // failing the whole read.
                            isPriceFormat = false;
                        }
                    }
                }

                // PriceData becomes null whenever the breakdown was absent or rejected, so an
                // earlier PriceData on the order does not survive a read.
                albumOrder.PriceData = isPriceFormat ? orderPriceData : null;
            }
            catch (Exception ex)
            {
                // Shows the full exception text to the user; fields assigned before the failure
                // remain on contact and albumOrder.
                System.Windows.Forms.MessageBox.Show(ex.ToString(), "Order payment error",
                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                    System.Windows.Forms.MessageBoxIcon.Error, 
                                                    System.Windows.Forms.MessageBoxDefaultButton.Button1, 
                                                    System.Windows.Forms.MessageBoxOptions.ServiceNotification);
                return false;
            }
            finally
            {
                // The reader is closed on both the success and failure paths.
                if (sr != null)
                    sr.Close();
            }

            return true;
        }
    }
}
