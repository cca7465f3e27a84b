/*
 * Converts a ShoppingBasketInfo to and from a line-based text ticket held in a ReadWriteBuffer.
 * The ticket is made of bracketed section headers, each followed by "KEY = value" lines. Each
 * section has a Get method that turns an object into key/value pairs and a Set method that applies
 * one pair back; WriteBlock and ReadBlock join them through the GetProperties and SetProperties
 * delegates. Reading moves forward with Seek and ReadLine and rewinds the buffer whenever a search
 * fails, so later sections can still be found. The currency settings written or read in the
 * localization section are kept on the serializer and used by every later price conversion, so
 * that section must be handled before any prices.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;


namespace AlbumMaker
{
    /// <summary>
    /// Overrides the per-section serialize and deserialize hooks of ShoppingBasketInfoSerializer.
    /// Every hook works on the one Buffer that WriteInfo or ReadInfo creates for the current call.
    /// </summary>
    public class ShoppingBasketTicketSerializer
        : ShoppingBasketInfoSerializer
    {
        /// <summary>
        /// Mutable key/value holder for one ticket entry. The generic KeyValuePair&lt;string,
        /// uint&gt; enumerated in the delivery code is a different type, told apart only by its
        /// type arguments.
        /// </summary>
        protected class KeyValuePair
        {
            #region Properties

            //===============
            public string Key
            {
                get { return m_key; }
                set { m_key = value; }
            } private string m_key;

            //===============
            public string Value
            {
                get { return m_value; }
                set { m_value = value; }
            } private string m_value;

            #endregion

            #region Initialization

            public KeyValuePair()
            {
            }
            //==========================================
            public KeyValuePair(string key, string value)
            {
                Key = key; Value = value;
            }

            #endregion
        }
        //==========================================
        protected const string SEPARATOR = "=";

        /// <summary>
        /// Timestamps keep minutes but drop seconds, so a time of 14:05:37 is written as 14:05 and
        /// reads back as 14:05:00. Both formats are always applied with the invariant culture, so
        /// the written text does not depend on the machine's settings.
        /// </summary>
        protected static string TIME_STRING_FORMAT = "yyyy.MM.dd HH:mm";
        protected static string DATE_STRING_FORMAT = "yyyy.MM.dd";

        #region Properties

        /// <summary>
        /// WriteInfo and ReadInfo replace this with a new ReadWriteBuffer on each call, and every
        /// section method of that call reads or writes through it. Overlapping calls on one
        /// instance would therefore share a single buffer.
        /// </summary>
        protected ReadWriteBuffer Buffer
        {
            get { return m_buffer; }
            set { m_buffer = value; }
        }
        private ReadWriteBuffer m_buffer;

        /// <summary>
        /// The three currency properties are copied from the basket by the localization step:
        /// before writing it, or after reading it. Every PriceToString and PriceFromString call
        /// reads them, and until the first copy they are null.
        /// </summary>
        protected string CurrencySymbol
        {
            get { return m_currencySymbol; }
            set { m_currencySymbol = value; }
        } private string m_currencySymbol;

        protected string CurrencyDecimalSeparator
        {
            get { return m_currencyDecimalSeparator; }
            set { m_currencyDecimalSeparator = value; }
        } private string m_currencyDecimalSeparator;

        protected string CurrencyGroupSeparator
        {
            get { return m_currencyGroupSeparator; }
            set { m_currencyGroupSeparator = value; }
        } private string m_currencyGroupSeparator;


        #endregion

        #region NumberToString

        //=============
        private System.Globalization.NumberFormatInfo CreateNumberFormantInfo(string currencySymbol, string currencyDecimalSeparator,
            string currencyGroupSeparator)
        {
            // Starts from a clone of the current culture's number format, so sign and digit rules
            // follow the machine while the separators and symbol come from the ticket. Cloning
            // gives a writable copy and leaves the shared culture object unchanged.
            // NumberFormatInfo rejects a null separator with ArgumentNullException, so the
            // currency properties must be set before any price is converted.
            System.Globalization.NumberFormatInfo numberFormatInfo =
                (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();

            numberFormatInfo.NumberDecimalSeparator = currencyDecimalSeparator;
            numberFormatInfo.NumberGroupSeparator = currencyGroupSeparator;
            numberFormatInfo.CurrencySymbol = currencySymbol;

            return numberFormatInfo;
        }
        //=======================
        private string PriceToString(float price, string currencySymbol, string currencyDecimalSeparator,
            string currencyGroupSeparator)
        {
            System.Globalization.NumberFormatInfo numberFormatInfo = CreateNumberFormantInfo(
                currencySymbol, currencyDecimalSeparator, currencyGroupSeparator);

            // The format "0.00##" always prints at least two and at most four decimals and has no
            // grouping, so the group separator never appears in the output. With a comma as the
            // decimal separator, 12.5 becomes "12,50" and 3.14159 becomes "3,1416".
            return price.ToString("0.00##", numberFormatInfo);
        }
        private float PriceFromString(string price, string currencySymbol, string currencyDecimalSeparator,
            string currencyGroupSeparator)
        {
            System.Globalization.NumberFormatInfo numberFormatInfo = CreateNumberFormantInfo(
                currencySymbol, currencyDecimalSeparator, currencyGroupSeparator);

            // With only a format provider, float.Parse accepts both the decimal and the group
            // separator. A price must be read with the same separators it was written with. For
            // example, "12,50" written with a comma decimal separator, if read with "." as decimal
            // and "," as group separator, parses as 1250. Text that does not parse throws
            // FormatException.
            return float.Parse(price, numberFormatInfo);
        }

        /// <summary>
        /// Parses with the ticket's currency settings. A parse failure throws, and the exception
        /// passes out of whichever setter called this method.
        /// </summary>
        protected float PriceFromString(string s)
        {
            float result = 0;
            result = PriceFromString(s, CurrencySymbol, CurrencyDecimalSeparator, CurrencyGroupSeparator);

            return result;
        }

        /// <summary>
        /// Formats with the ticket's currency settings, which the localization step must already
        /// have set.
        /// </summary>
        protected string PriceToString(float f)
        {
            string result = string.Empty;
            result = PriceToString(f, CurrencySymbol, CurrencyDecimalSeparator, CurrencyGroupSeparator);

            return result;
        }


        #endregion
        #region Write/read Line/Block

        /// <summary>
        /// Builds "KEY = value". The key is upper-cased with the current culture, and the value is
        /// written as is, so it must fit on one line. For example, ("=", "album_name", "Summer")
        /// gives "ALBUM_NAME = Summer".
        /// </summary>
        protected string MakeLine(string separator, string key, string value)
        {
            return string.Format("{0} {1} {2}", key.ToUpper(), separator, value);
        }

        /// <summary>
        /// Splits at the first separator and trims both sides, so a key cannot contain the
        /// separator but a value can. For "ALBUM_NAME = Summer" the separator is at index 11,
        /// giving key "ALBUM_NAME" and value "Summer". It returns false for a null or empty line or
        /// separator, or when the separator is absent. This is how header lines are told apart from
        /// entries, and in that case key and value are left unchanged.
        /// </summary>
        protected bool ParseLine(string line, string separator, ref string key, ref string value)
        {
            bool success = false;
            if(success = (!string.IsNullOrEmpty(line) && !string.IsNullOrEmpty(separator)))
            {
                int index = -1;
                // The assignment inside the condition both stores the separator index and sets
                // success, so success is false exactly when the separator is absent.
                if(success = ((index = line.IndexOf(separator)) != -1))
                {
                    try
                    {
                        key = line.Substring(0, index).Trim();
                        // Trimming means leading and trailing spaces in a value are lost on read,
                        // even if they were present when written.
                        value = line.Substring(index + separator.Length).Trim();
                    }
                    catch
                    {
                        success = false;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Uses the single "=" separator that every entry in the ticket shares.
        /// </summary>
        protected bool ParseLine(string line, ref string key, ref string value)
        {
            return ParseLine(line, SEPARATOR, ref key, ref value);
        }

        /// <summary>
        /// Writes one entry line in the format that ParseLine reads back.
        /// </summary>
        protected void WriteLine(ReadWriteBuffer buffer, string separator, string key, string value)
        {
            buffer.WriteLine(MakeLine(separator, key, value));
        }

        /// <summary>
        /// Shorthand that always uses the "=" separator.
        /// </summary>
        protected void WriteLine(ReadWriteBuffer buffer, string key, string value)
        {
            WriteLine(buffer, SEPARATOR, key, value);
        }

        /// <summary>
        /// Writes a line exactly as given. It is used for section headers such as "[ALBUMS]", which
        /// contain no separator and so never parse as entries.
        /// </summary>
        protected void WriteLine(ReadWriteBuffer buffer, string text)
        {
            buffer.WriteLine(text);
        }

        //==========================================
        protected bool ReadLine(ReadWriteBuffer buffer, ref string line)
        {
            // Skips empty lines and returns the first non-empty one. It returns false only when
            // the end of the buffer comes first, and in that case the line argument holds no new
            // result.
            bool success = false;

            while(success = !buffer.EndOfBuffer)
            {
                if(success = (!string.IsNullOrEmpty(line = buffer.ReadLine())))
                {
                    break;
                }
            }
            return success;
        }

        //==========================================
        protected bool ReadLine(ReadWriteBuffer buffer, ref string key, ref string value)
        {
            // Consumes the next non-empty line even when it fails to parse. A caller that stops on
            // a header, as ReadBlockEntries does, must rewind on its own.
            bool success = false;

            string line = string.Empty; 
            if(success = ReadLine(buffer, ref line))
            {
                success = ParseLine(line, ref key, ref value);
            }
            return success;
        }
        //==========================================
        protected bool ReadLine(ReadWriteBuffer buffer, string key, ref string value)
        {
            // Moves forward line by line, passing over lines that do not parse or have another
            // key, until a key equal to the requested one, ignoring case, is found. The match and
            // every line before it are consumed. The search is not limited to the current section
            // and can run into later ones. If nothing matches, the buffer returns to where the
            // search began.
            bool success = false;
            long restorePosition = buffer.Position;

            string tempLine = string.Empty;
            string tempKey = string.Empty;
            string tempValue = string.Empty;
            while(ReadLine(buffer, ref tempLine))
            {
                if(ParseLine(tempLine, ref tempKey, ref tempValue))
                {
                    // Keys are compared whole with the invariant culture ignoring case, so "count"
                    // matches "COUNT" but "COUNTS" does not.
                    if(0 == string.Compare(key, tempKey, true, CultureInfo.InvariantCulture))
                    {
                        value = tempValue;
                        success = true;
                        break;
                    }
                }
            }
            if(!success)
            {
                long currentPosition = buffer.Position;
                // ReadWriteBuffer.Seek is called relative to the current position, so the offset
                // is the saved position minus the current one. Going from 120 back to 40 gives 40
                // - 120 = -80.
                long difPosition = restorePosition - currentPosition;
                buffer.Seek(difPosition, SeekOrigin.Current);
            }

            return success;
        }

        #endregion
        #region Write/read Block

        //=============================================================================================================
        protected bool WriteBlock(ReadWriteBuffer buffer, string blockName, GetProperties getProperties, object source)
        {
            // Writes the header line, then one entry for each pair in the order the getter returns
            // them. It returns true in every case, and an exception thrown by the getter passes to
            // the caller.
            bool success = true;
            WriteLine(buffer, blockName);
            // The getter receives the object as given and casts it, so the object must have the
            // type that getter expects.
            KeyValuePair[] keyValues = getProperties(source);
            foreach(KeyValuePair keyValue in keyValues)
            {
                string key = keyValue.Key;
                string value = keyValue.Value;
                WriteLine(buffer, key, value);
            }

            return success;
        }

        //==============================================================
        protected bool Seek(ReadWriteBuffer buffer, string blockName)
        {
            // Looks for a line equal to the block name as a whole, ignoring case but not
            // surrounding spaces, starting at the current position. Everything before the match is
            // consumed. Only lines after the current position are searched, so blocks must be read
            // in the order they were written. On failure the position is restored, so the next
            // search starts from the same place.
            bool success = false;
            string line = string.Empty;
            long restorePosition = buffer.Position;

            while(success = ReadLine(buffer, ref line))
            {
                // The assignment keeps success true only for the matching line, so the loop exits
                // with success true on a match and false when the buffer ends.
                if(success = (0 == string.Compare(line, blockName, true, CultureInfo.InvariantCulture)))
                {
                    break;
                }
            }

            if(!success)
            {
                long currentPosition = buffer.Position;
                long difPosition = restorePosition - currentPosition;

                buffer.Seek(difPosition, SeekOrigin.Current);
            }

            return success;
        }
        //=============================================================================================
        protected bool ReadBlock(ReadWriteBuffer buffer, string blockName, SetProperties setProperties,
            object targer)
        {
            // Returns true exactly when the header is found, because ReadBlockEntries always
            // reports true. The section readers rely on this to know whether a section was
            // present.
            bool success = false;

            string line = string.Empty;
            long restorePosition = buffer.Position;

            if(success = Seek(buffer, blockName))
            {
                success = ReadBlockEntries(buffer, setProperties, targer);
            }

            return success;
        }

        //====================================================================================
        protected bool ReadBlockEntries(ReadWriteBuffer buffer, SetProperties setProperties,
            object targer)
        {
            // Reads entries after a header until a line fails to parse (usually the next header),
            // the setter rejects a key, or the buffer ends. It then rewinds to where that last
            // read started, so the next Seek or ReadLine sees the stopping line again. It always
            // returns true.
            bool success = true;
            long restorePosition = long.MinValue;
            string line = string.Empty;
            string key = string.Empty;
            string value = string.Empty;
            bool breakReadLine = true;
            do
            {
                // The position is saved before every read. This makes the rewind land before the
                // line that ended the block, including any blank lines skipped to reach it.
                restorePosition = buffer.Position;
                if(breakReadLine = ReadLine(buffer, ref key, ref value))
                {
                    // A setter returns false for a key it does not handle, so an unknown key ends
                    // the block just as a header does. Any entries after it in that block are not
                    // applied by this call.
                    breakReadLine = setProperties(targer, key, value);
                }
            }
            while(breakReadLine);

            long currentPosition = buffer.Position;
            long difPosition = restorePosition - currentPosition;

            // If the loop ended at the end of the buffer with no blank lines skipped, the saved
            // and current positions are equal and the offset is zero.
            buffer.Seek(difPosition, SeekOrigin.Current);

            return success;
        }

        #endregion

        #region Localization

        //==============================
        protected KeyValuePair[] GetLocalization(object source)
        {
            // These keys must match the ones compared in SetLocalization character for character,
            // ignoring case, or the values will not read back.
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)source;

            KeyValuePair[] result = 
                new KeyValuePair[]
                { 
                    new KeyValuePair("CURRENTCY_SYMBOL", shoppingBasketInfo.CurrencySymbol),
                    new KeyValuePair("CURRENCY_DECIMAL_SEPARATOR", shoppingBasketInfo.CurrencyDecimalSeparator),
                    new KeyValuePair("CURRENCY_GROUP_SEPARATOR", shoppingBasketInfo.CurrencyGroupSeparator),
                };
            return result;
        }
        //======================================
        protected bool SetLocalization(object tagret, string key, string value)
        {
            // Each branch sets success from its own comparison. A known key therefore returns
            // true, while an unknown key assigns nothing and returns false, which ReadBlockEntries
            // treats as the end of the block. Every setter below follows this pattern.
            bool success = true;
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)tagret;

            if(success = (0 == string.Compare(key, "CURRENTCY_SYMBOL", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.CurrencySymbol = value; }
            else if(success = (0 == string.Compare(key, "CURRENCY_DECIMAL_SEPARATOR", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.CurrencyDecimalSeparator = value; }
            else if(success = (0 == string.Compare(key, "CURRENCY_GROUP_SEPARATOR", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.CurrencyGroupSeparator = value; }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        private bool WriteLocalization(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Writes the [LOCALIZATION] block through GetLocalization. It always returns true.
            success = WriteBlock(buffer, "[LOCALIZATION]", GetLocalization, shoppingBasketInfo);

            return success;
        }

        //==========================================================================
        private bool ReadLocalization(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Returns false when the ticket has no [LOCALIZATION] block, and the basket's currency
            // fields then stay as they were.
            success = ReadBlock(buffer, "[LOCALIZATION]", SetLocalization, shoppingBasketInfo);

            return success;
        }
        #endregion

        #region Id

        //==============================
        protected KeyValuePair[] GetId(object source)
        {
            ShoppingBasketInfo shoppingBasket = (ShoppingBasketInfo)source;

            // A single entry. The id is written as stored, with no formatting.
            KeyValuePair[] result = new KeyValuePair[] { new KeyValuePair("SHOPPING_BASKET_ID", shoppingBasket.ShoppingBasketId), };
            return result;
        }
        //======================================
        protected bool SetId(object tagret, string key, string value)
        {
            bool success = true;
            ShoppingBasketInfo shoppingBasket = (ShoppingBasketInfo)tagret;

            // Only SHOPPING_BASKET_ID is accepted, so any other key ends the id block.
            if(success = (0 == string.Compare(key, "SHOPPING_BASKET_ID", true, CultureInfo.InvariantCulture)))
            { shoppingBasket.ShoppingBasketId = value;}
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        private bool WritetId(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // The block name here must match the one used in ReadtId.
            success = WriteBlock(buffer, "[SHOPPING BASKET ID]", GetId, shoppingBasketInfo);

            return success;
        }

        //==========================================================================
        private bool ReadtId(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            success = ReadBlock(buffer, "[SHOPPING BASKET ID]", SetId, shoppingBasketInfo);

            return success;
        }
        #endregion
        #region Date
        /// <summary>
        /// The basket date is written in TIME_STRING_FORMAT, so its seconds are not kept.
        /// </summary>
        protected KeyValuePair[] GetDate(object source)
        {
            ShoppingBasketInfo shoppingBasket = (ShoppingBasketInfo)source;

            KeyValuePair[] result = new KeyValuePair[] { new KeyValuePair("DATE", shoppingBasket.Date.ToString(TIME_STRING_FORMAT, CultureInfo.InvariantCulture)), };
            return result;
        }
        //======================================
        protected bool SetDate(object tagret, string key, string value)
        {
            bool success = true;
            ShoppingBasketInfo shoppingBasket = (ShoppingBasketInfo)tagret;

            if(success = (0 == string.Compare(key, "DATE", true, CultureInfo.InvariantCulture)))
            {
                DateTime tempDate = DateTime.MinValue;
                // Text in any other layout, including a value with seconds, fails TryParseExact
                // and sets DateTime.MinValue instead of throwing.
                if(DateTime.TryParseExact(value, TIME_STRING_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDate))
                {
                    shoppingBasket.Date = tempDate;
                }
                else
                {
                    shoppingBasket.Date = DateTime.MinValue;
                }
            }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        private bool WriteDate(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Writes the [DATE] block through GetDate. It always returns true.
            success = WriteBlock(buffer, "[DATE]", GetDate, shoppingBasketInfo);

            return success;
        }

        //==========================================================================
        private bool ReadDate(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            success = ReadBlock(buffer, "[DATE]", SetDate, shoppingBasketInfo);

            return success;
        }

        #endregion

        #region CustomerData

        //==============================
        protected KeyValuePair[] GetCustomerName(object source)
        {
            TelbeLia.Objects.CustomerData customerData = (TelbeLia.Objects.CustomerData)source;

            // Used for shipment and self-delivery recipients. The object must be a CustomerData,
            // since the cast happens first.
            return new List<KeyValuePair>()
            {
                new KeyValuePair("FIRST_NAME",  customerData.FirstName),
                new KeyValuePair("MIDDLE_NAME",  customerData.MiddleName),
                new KeyValuePair("LAST_NAME",  customerData.LastName),
            }.ToArray();
        }
        //======================================
        protected bool SetCustomerName(object tagret, string key, string value)
        {
            bool success = true;
            TelbeLia.Objects.CustomerData customerData = (TelbeLia.Objects.CustomerData)tagret;

            // FIRST_NAME, MIDDLE_NAME and LAST_NAME map to the same-named properties; any other
            // key ends the block.
            if(success = (0 == string.Compare(key, "FIRST_NAME", true, CultureInfo.InvariantCulture)))
            { customerData.FirstName = value; }
            else if(success = (0 == string.Compare(key, "MIDDLE_NAME", true, CultureInfo.InvariantCulture)))
            { customerData.MiddleName = value; }
            else if(success = (0 == string.Compare(key, "LAST_NAME", true, CultureInfo.InvariantCulture)))
            { customerData.LastName = value; }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //==============================
        protected KeyValuePair[] GetEndCustomerName(object source)
        {
            // The end customer block adds ID (from Number), TITEL and an optional birth date to
            // the three name fields. The object must be an AlbumMakerEndCustomerData.
            TelbeLia.Objects.AlbumMakerEndCustomerData endCustomerData = (TelbeLia.Objects.AlbumMakerEndCustomerData)source;
            List<KeyValuePair> result = new List<KeyValuePair>();
            result.Add(new KeyValuePair("ID", endCustomerData.Number));
            result.Add(new KeyValuePair("TITEL", endCustomerData.Titel));
            result.Add(new KeyValuePair("FIRST_NAME", endCustomerData.FirstName));
            result.Add(new KeyValuePair("MIDDLE_NAME", endCustomerData.MiddleName));
            result.Add(new KeyValuePair("LAST_NAME", endCustomerData.LastName));
            // A birth date equal to DateTime.MinValue is left out. When BIRTH_DATE is absent on
            // read, no setter runs for it and the existing value stays.
            if (endCustomerData.BirthDate != DateTime.MinValue)
            {
                result.Add(new KeyValuePair("BIRTH_DATE", endCustomerData.BirthDate.ToString(DATE_STRING_FORMAT, CultureInfo.InvariantCulture)));
            }
            return result.ToArray();
        }
        //======================================
        protected bool SetGetEndCustomerName(object tagret, string key, string value)
        {
            bool success = true;
            TelbeLia.Objects.AlbumMakerEndCustomerData endCustomerData = (TelbeLia.Objects.AlbumMakerEndCustomerData)tagret;

            // ID is stored into Number and TITEL into Titel. BIRTH_DATE uses DATE_STRING_FORMAT,
            // and a value that does not parse becomes DateTime.MinValue.
            if (success = (0 == string.Compare(key, "ID", true, CultureInfo.InvariantCulture)))
            { endCustomerData.Number = value; }
            else if (success = (0 == string.Compare(key, "TITEL", true, CultureInfo.InvariantCulture)))
            { endCustomerData.Titel = value; }
            else if (success = (0 == string.Compare(key, "FIRST_NAME", true, CultureInfo.InvariantCulture)))
            { endCustomerData.FirstName = value; }
            else if (success = (0 == string.Compare(key, "MIDDLE_NAME", true, CultureInfo.InvariantCulture)))
            { endCustomerData.MiddleName = value; }
            else if (success = (0 == string.Compare(key, "LAST_NAME", true, CultureInfo.InvariantCulture)))
            { endCustomerData.LastName = value; }
            else if (success = (0 == string.Compare(key, "BIRTH_DATE", true, CultureInfo.InvariantCulture)))
            {
                DateTime tempDate = DateTime.MinValue;
                if (DateTime.TryParseExact(value, DATE_STRING_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDate))
                {
                    endCustomerData.BirthDate = tempDate;
                }
                else
                {
                    endCustomerData.BirthDate = DateTime.MinValue;
                }
            }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }


        
        //==============================
        protected KeyValuePair[] GetAddress(object source)
        {
            TelbeLia.Objects.ContactData customerData = (TelbeLia.Objects.ContactData)source;

            // StreetNumber is written under the key DISTRICT, and SetAddress maps DISTRICT back to
            // StreetNumber. Any object that is a ContactData works here, which lets the customer,
            // supplier and shipment recipient share these two methods.
            KeyValuePair[] result = 
                new KeyValuePair[] 
                {
                    new KeyValuePair("STREET",  customerData.Street),
                    new KeyValuePair("DISTRICT",  customerData.StreetNumber),
                    new KeyValuePair("CITY",  customerData.City),
                    new KeyValuePair("ZIP",  customerData.ZipCode),
                    new KeyValuePair("STATE", customerData.State),
                    new KeyValuePair("COUNTRY",  customerData.Country),
                };
            return result;
        }
        //======================================
        protected bool SetAddress(object tagret, string key, string value)
        {
            bool success = true;
            TelbeLia.Objects.ContactData customerData = (TelbeLia.Objects.ContactData)tagret;

            // Each address key is matched whole, so STATE and STREET cannot be confused even
            // though they share a prefix.
            if(success = (0 == string.Compare(key, "STREET", true, CultureInfo.InvariantCulture)))
            { customerData.Street = value; }
            else if(success = (0 == string.Compare(key, "DISTRICT", true, CultureInfo.InvariantCulture)))
            { customerData.StreetNumber = value; }
            else if(success = (0 == string.Compare(key, "CITY", true, CultureInfo.InvariantCulture)))
            { customerData.City = value; }
            else if(success = (0 == string.Compare(key, "ZIP", true, CultureInfo.InvariantCulture)))
            { customerData.ZipCode = value; }
            else if(success = (0 == string.Compare(key, "STATE", true, CultureInfo.InvariantCulture)))
            { customerData.State = value; }
            else if(success = (0 == string.Compare(key, "COUNTRY", true, CultureInfo.InvariantCulture)))
            { customerData.Country = value;}
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }


        //==============================
        protected KeyValuePair[] GetPhoneAndEmail(object source)
        {
            // Like GetAddress, it needs an object that is a ContactData.
            TelbeLia.Objects.ContactData customerData = (TelbeLia.Objects.ContactData)source;

            KeyValuePair[] result =
                new KeyValuePair[] 
                { 
                    new KeyValuePair("PHONE",  customerData.Phone),
                    new KeyValuePair("CELLULAR",  customerData.Cellular),
                    new KeyValuePair("EMAIL",  customerData.Email),
                };
            return result;
        }
        //======================================
        protected bool SetPhoneAndEmail(object tagret, string key, string value)
        {
            bool success = true;
            TelbeLia.Objects.ContactData customerData = (TelbeLia.Objects.ContactData)tagret;

            // PHONE, CELLULAR and EMAIL map to the same-named properties; any other key ends the
            // block.
            if(success = (0 == string.Compare(key, "PHONE", true, CultureInfo.InvariantCulture)))
            { customerData.Phone = value; }
            else if(success = (0 == string.Compare(key, "CELLULAR", true, CultureInfo.InvariantCulture)))
            { customerData.Cellular = value; }
            else if(success = (0 == string.Compare(key, "EMAIL", true, CultureInfo.InvariantCulture)))
            { customerData.Email = value; }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        protected bool WriteCustomer(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;
            // Writes three consecutive blocks for the end customer. The address and phone getters
            // cast it to ContactData, so the customer must be one. This method always returns
            // true.
            TelbeLia.Objects.AlbumMakerEndCustomerData customerData = shoppingBasketInfo.Customer;
            WriteBlock(buffer, "[CUSTOMER NAME]", GetEndCustomerName, customerData);
            WriteBlock(buffer, "[CUSTOMER ADDRESS]", GetAddress, customerData);
            WriteBlock(buffer, "[CUSTOMER PHONE AND EMAIL]", GetPhoneAndEmail, customerData);

            return success;
        }

        //==========================================================================
        protected bool ReadCustomer(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;
            // Creates a customer when none exists, so the setters have a target. An existing
            // customer is updated in place, and fields whose lines are absent keep their old
            // values.
            if (shoppingBasketInfo.Customer == null)
            {
                shoppingBasketInfo.Customer = new TelbeLia.Objects.AlbumMakerEndCustomerData();
            }

            TelbeLia.Objects.AlbumMakerEndCustomerData customerData = shoppingBasketInfo.Customer;
            // Read in the written order, because each ReadBlock searches forward from where the
            // previous one stopped. A missing block is skipped with the position restored, and the
            // result is still true.
            ReadBlock(buffer, "[CUSTOMER NAME]", SetGetEndCustomerName, customerData);
            ReadBlock(buffer, "[CUSTOMER ADDRESS]", SetAddress, customerData);
            ReadBlock(buffer, "[CUSTOMER PHONE AND EMAIL]", SetPhoneAndEmail, customerData);

            return success;
        }

        #endregion

        #region Supplier

        //==============================
        protected KeyValuePair[] GetSupplier(object source)
        {
            // The supplier block holds only the company. Its address and contact lines go into
            // separate blocks through the shared ContactData methods.
            TelbeLia.Objects.PhotoLabData photoLabData = (TelbeLia.Objects.PhotoLabData)source;

            KeyValuePair[] result = 
                new KeyValuePair[] 
                {
                    new KeyValuePair("COMPANY",  photoLabData.Company),
                };
            return result;
        }
        //======================================
        protected bool SetSupplier(object tagret, string key, string value)
        {
            bool success = true;
            TelbeLia.Objects.PhotoLabData photoLabData = (TelbeLia.Objects.PhotoLabData)tagret;

            // Only COMPANY is accepted, so any other key ends the supplier block.
            if(success = (0 == string.Compare(key, "COMPANY", true, CultureInfo.InvariantCulture)))
            { photoLabData.Company = value; }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        protected bool WriteSupplier(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;
            // The supplier must be a PhotoLabData that can also be cast to ContactData for the
            // address and phone getters. This method always returns true.
            TelbeLia.Objects.PhotoLabData photoLabData = shoppingBasketInfo.Supplier;
            WriteBlock(buffer, "[SUPPLIER]", GetSupplier, photoLabData);
            WriteBlock(buffer, "[SUPPLIER ADDRESS]", GetAddress, photoLabData);
            WriteBlock(buffer, "[SUPPLIER PHONE AND EMAIL]", GetPhoneAndEmail, photoLabData);

            return success;
        }

        //==========================================================================
        protected bool ReadSupplier(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;
            // Creates a supplier when none exists. An existing one is updated in place.
            if(shoppingBasketInfo.Supplier == null)
            {
                shoppingBasketInfo.Supplier = new TelbeLia.Objects.PhotoLabData();
            }

            TelbeLia.Objects.PhotoLabData photoLabData = shoppingBasketInfo.Supplier;
            // The three blocks are sought in the order WriteSupplier emits them.
            ReadBlock(buffer, "[SUPPLIER]", SetSupplier, photoLabData);
            ReadBlock(buffer, "[SUPPLIER ADDRESS]", SetAddress, photoLabData);
            ReadBlock(buffer, "[SUPPLIER PHONE AND EMAIL]", SetPhoneAndEmail, photoLabData);

            return success;
        }

        #endregion

        #region Albums

        //==============================
        protected KeyValuePair[] GetAlbumInfo(object source)
        {
            // Builds the album entries. Counts go through ToString, the date through
            // TIME_STRING_FORMAT, and prices through PriceToString with the ticket's currency
            // settings.
            AlbumInfo albumInfo = (AlbumInfo)source;

            List<KeyValuePair> result =
                new List<KeyValuePair>();

            result.Add(new KeyValuePair("ALBUM_NAME", albumInfo.Name));
            result.Add(new KeyValuePair("ALBUM_ID", albumInfo.Id));
            result.Add(new KeyValuePair("ALBUM_TYPE", albumInfo.AlbumType));
            // PageCount and Quantity use ToString with no provider, matching the int.Parse calls
            // in SetAlbumInfo.
            result.Add(new KeyValuePair("ALBUM_PAGES_COUNT", albumInfo.PageCount.ToString()));
            result.Add(new KeyValuePair("ALBUM_DATE", albumInfo.Date.ToString(TIME_STRING_FORMAT, CultureInfo.InvariantCulture)));
            result.Add(new KeyValuePair("ALBUM_COVER", albumInfo.Cover));
            result.Add(new KeyValuePair("ALBUM_QUANTITY", albumInfo.Quantity.ToString()));
            // The seven ALBUM_DISCOUNT_* keys are written only when a coupon is attached. On read,
            // their presence is what recreates the coupon.
            if(albumInfo.Coupon != null)
            {
                TelbeLia.OrderingAddedFeatures.CouponEx coupon = albumInfo.Coupon;
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_NAME", coupon.Name));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_CODE", coupon.Code));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_DESCRIPTION", coupon.Description));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_KIND", coupon.Kind));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_PRICE_WITHOUT_DISCOUNT", PriceToString(coupon.OrderPriceWithoutDiscount)));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_VALUE", PriceToString(coupon.OrderDiscount)));
                result.Add(new KeyValuePair("ALBUM_DISCOUNT_PRICE", PriceToString(coupon.OrderPrice)));
            }
            // The two album prices come last, so in a coupon album the discount keys sit between
            // ALBUM_QUANTITY and ALBUM_SINGLE_ALBUM_PRICE.
            result.Add(new KeyValuePair("ALBUM_SINGLE_ALBUM_PRICE", PriceToString(albumInfo.SingleAlbumPrice)));
            result.Add(new KeyValuePair("ALBUM_PRICE", PriceToString(albumInfo.Price)));

            return result.ToArray();

        }
        //======================================
        protected bool SetAlbumInfo(object tagret, string key, string value)
        {
            bool success = true;
            AlbumInfo albumInfo = (AlbumInfo)tagret;

            // Counts use int.Parse and prices use PriceFromString, and both throw on malformed
            // text. Matching is on the whole key, so ALBUM_PRICE and ALBUM_DISCOUNT_PRICE are
            // separate branches.
            if(success = (0 == string.Compare(key, "ALBUM_NAME", true, CultureInfo.InvariantCulture)))
            { albumInfo.Name = value; }
            else if(success = (0 == string.Compare(key, "ALBUM_ID", true, CultureInfo.InvariantCulture)))
            { albumInfo.Id = value; }
            else if(success = (0 == string.Compare(key, "ALBUM_TYPE", true, CultureInfo.InvariantCulture)))
            { albumInfo.AlbumType = value; }
            else if(success = (0 == string.Compare(key, "ALBUM_PAGES_COUNT", true, CultureInfo.InvariantCulture)))
            { albumInfo.PageCount = int.Parse(value); }
            else if(success = (0 == string.Compare(key, "ALBUM_DATE", true, CultureInfo.InvariantCulture)))
            {
                // An album date that does not match TIME_STRING_FORMAT becomes DateTime.MinValue
                // rather than an error.
                DateTime tempDate = DateTime.MinValue;
                if(DateTime.TryParseExact(value, TIME_STRING_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDate))
                {
                    albumInfo.Date = tempDate;
                }
                else
                {
                    albumInfo.Date = DateTime.MinValue;
                }
            }
            else if(success = (0 == string.Compare(key, "ALBUM_COVER", true, CultureInfo.InvariantCulture)))
            { albumInfo.Cover = value; }
            else if(success = (0 == string.Compare(key, "ALBUM_QUANTITY", true, CultureInfo.InvariantCulture)))
            { albumInfo.Quantity = int.Parse(value); }
            else if(success = (0 == string.Compare(key, "ALBUM_SINGLE_ALBUM_PRICE", true, CultureInfo.InvariantCulture)))
            { albumInfo.SingleAlbumPrice = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "ALBUM_PRICE", true, CultureInfo.InvariantCulture)))
            { albumInfo.Price = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_NAME", true, CultureInfo.InvariantCulture)))
            {
                // The coupon is created on the first discount key met and filled key by key. An
                // album therefore gets a coupon on read only when the ticket has at least one
                // discount key for it.
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.Name = value;
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_CODE", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.Code = value;
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_DESCRIPTION", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.Description = value;
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_KIND", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.Kind = value;
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_PRICE_WITHOUT_DISCOUNT", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.OrderPriceWithoutDiscount = PriceFromString(value);
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_VALUE", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.OrderDiscount = PriceFromString(value);
            }
            else if(success = (0 == string.Compare(key, "ALBUM_DISCOUNT_PRICE", true, CultureInfo.InvariantCulture)))
            {
                if(albumInfo.Coupon == null)
                    albumInfo.Coupon = new TelbeLia.OrderingAddedFeatures.CouponEx();
                albumInfo.Coupon.OrderPrice = PriceFromString(value);
            }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        protected bool WriteAlbums(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            List<AlbumInfo> albums = shoppingBasketInfo.Albums;
            int albumsCount = albums.Count;

            // Layout: the [ALBUMS] header, a COUNT entry, then one block per album named with a
            // 1-based index. Three albums give [ALBUM 1], [ALBUM 2] and [ALBUM 3]. The header and
            // COUNT = 0 are written even for an empty list.
            WriteLine(buffer, "[ALBUMS]");
            WriteLine(buffer, "COUNT", albums.Count.ToString());
            for(int i = 0; i < albums.Count; i++)
            {
                AlbumInfo albumInfo = albums[i];
                // The index written here is what ReadAlbums rebuilds from its loop counter, so the
                // numbering must stay 1-based and without gaps.
                WriteBlock(buffer, string.Format("[ALBUM {0}]", i + 1), GetAlbumInfo, albumInfo);
            }

            return success;
        }

        //==========================================================================
        protected bool ReadAlbums(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Returns false only when [ALBUMS] or its COUNT entry cannot be found. Albums whose
            // block is missing are skipped without changing the result.
            if(success = Seek(buffer, "[ALBUMS]"))
            {
                string key = string.Empty;
                string value = string.Empty;

                if(success = ReadLine(buffer, "COUNT", ref value))
                {
                    // int.Parse throws on a malformed count, and the exception passes out of this
                    // method.
                    int albumCount = int.Parse(value);
                    // Albums are appended to the basket's existing list, which is not cleared
                    // first.
                    List<AlbumInfo> albumInfos = shoppingBasketInfo.Albums;
                    for(int i = 0; i < albumCount; i++)
                    {
                        AlbumInfo albumInfo = new AlbumInfo();
                        // Each [ALBUM i] block is sought after the previous one. An album is added
                        // only when its header is found.
                        if(ReadBlock(buffer, string.Format("[ALBUM {0}]", i + 1), SetAlbumInfo, albumInfo))
                        {
                            albumInfos.Add(albumInfo);
                        }
                    }
                }
            }

            return success;
        }
                
        #endregion

        #region Delivery

        #region Shipping
        
        //==============================
        protected KeyValuePair[] GetShipmentInfo(object source)
        {
            // The quantity comes from the AlbumShippedCustomer itself, while the other entries
            // come from its Shipment. The Guid is written with Guid.ToString's default format,
            // which the Guid constructor in SetShipmentInfo accepts.
            TelbeLia.Objects.AlbumShippedCustomer customerShipmentData = (TelbeLia.Objects.AlbumShippedCustomer)source;
            TelbeLia.Shipment.ShipmentEx shipmentData = customerShipmentData.Shipment;

            KeyValuePair[] result =
            new KeyValuePair[]
            {
                new KeyValuePair("SHIPMENT_ID", shipmentData.Guid.ToString()),
                new KeyValuePair("SHIPMENT_GROUPNAME",  shipmentData.GroupName),
                new KeyValuePair("SHIPMENT_NAME",  shipmentData.Name),
                new KeyValuePair("SHIPMENT_DESCRIPTION",  shipmentData.Description),
                new KeyValuePair("SHIPMENT_KIND",  shipmentData.Kind),
                new KeyValuePair("SHIPMENT_PRICE", PriceToString(shipmentData.Price)),
                new KeyValuePair("SHIPMENT_QUANTITY", customerShipmentData.Copies.ToString())
            };
            return result;
        }
        //======================================
        protected bool SetShipmentInfo(object tagret, string key, string value)
        {
            bool success = true;

            // The Shipment is read before any key is matched, so it must already exist on the
            // target; ReadShipmentItems creates it for this reason.
            TelbeLia.Objects.AlbumShippedCustomer customerShipmentData = (TelbeLia.Objects.AlbumShippedCustomer)tagret;
            TelbeLia.Shipment.ShipmentEx shipmentData = customerShipmentData.Shipment;

            // new Guid throws FormatException for text that is not a GUID. Counts and prices below
            // throw in the same way for malformed text.
            if(success = (0 == string.Compare(key, "SHIPMENT_ID", true, CultureInfo.InvariantCulture)))
            { shipmentData.Guid = new Guid(value); }
            else if(success = (0 == string.Compare(key, "SHIPMENT_GROUPNAME", true, CultureInfo.InvariantCulture)))
            { shipmentData.GroupName = value; }
            else if(success = (0 == string.Compare(key, "SHIPMENT_NAME", true, CultureInfo.InvariantCulture)))
            { shipmentData.Name = value; }
            else if(success = (0 == string.Compare(key, "SHIPMENT_DESCRIPTION", true, CultureInfo.InvariantCulture)))
            { shipmentData.Description = value; }
            else if(success = (0 == string.Compare(key, "SHIPMENT_KIND", true, CultureInfo.InvariantCulture)))
            { shipmentData.Kind = value; }
            else if(success = (0 == string.Compare(key, "SHIPMENT_PRICE", true, CultureInfo.InvariantCulture)))
            { shipmentData.Price = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "SHIPMENT_QUANTITY", true, CultureInfo.InvariantCulture)))
            { customerShipmentData.Copies = int.Parse(value); }
            else
            {
            }
            // The empty else leaves success false for an unknown key, so such a key ends the block
            // as in the other setters.
            return success;
        }

        #endregion

        #region Shipppment items

        //=========================================================================
        protected bool WriteShipmentItems(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            ShipmentInfo[] shipmentInfoArray = shoppingBasketInfo.ShipmentItems;
            // Nothing is written when there are no shipment items, not even the [SHIPMENT] header.
            // ReadShipmentItems then finds no section and returns false.
            if(shipmentInfoArray != null)
            {
                if(shipmentInfoArray.Length > 0)
                {
                    int shipmentCount = shipmentInfoArray.Length;

                    // Layout for each shipment i (1-based): a [SHIPMENT i] block; CUSTOMER,
                    // ADDRESS and PHONE AND EMAIL blocks for the same recipient; then [SHIPMENT i
                    // ALBUMS] with COUNT and one ALBUM_ID / QUANTITY pair per item.
                    WriteLine(buffer, "[SHIPMENT]");
                    WriteLine(buffer, "COUNT", shipmentInfoArray.Length.ToString());
                    for(int i = 0; i < shipmentInfoArray.Length; i++)
                    {
                        ShipmentInfo shipmentInfo = shipmentInfoArray[i];
                        TelbeLia.Objects.AlbumShippedCustomer customerShipmentData = shipmentInfo.ShippedCustomer;

                        WriteBlock(buffer, string.Format("[SHIPMENT {0}]", i + 1), GetShipmentInfo, customerShipmentData);


                        // The same recipient object feeds three getters with different casts:
                        // CustomerData for the name, and ContactData for the address and contact
                        // lines.
                        WriteBlock(buffer, string.Format("[SHIPMENT {0} CUSTOMER]", i + 1), GetCustomerName, customerShipmentData);
                        WriteBlock(buffer, string.Format("[SHIPMENT {0} ADDRESS]", i + 1), GetAddress, customerShipmentData);
                        WriteBlock(buffer, string.Format("[SHIPMENT {0} PHONE AND EMAIL]", i + 1), GetPhoneAndEmail, customerShipmentData);

                        int albumCount = shipmentInfo.Items.Count;
                        WriteLine(buffer, string.Format("[SHIPMENT {0} ALBUMS]", i + 1));
                        WriteLine(buffer, "COUNT", albumCount.ToString());
                        // Items is enumerated as album id to copy count. Each pair becomes two
                        // lines, so the reader can fetch each one by key.
                        foreach(KeyValuePair<string, uint> kayValue in shipmentInfo.Items)
                        {
                            string albumId = kayValue.Key;
                            uint copies = kayValue.Value;

                            WriteLine(buffer, "ALBUM_ID", albumId);
                            WriteLine(buffer, "QUANTITY", copies.ToString());
                        }
                    }
                }
            }

            return success;
        }

        //==========================================================================
        protected bool ReadShipmentItems(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Only the presence of [SHIPMENT] decides the result. A missing COUNT leaves the
            // result true with nothing added.
            if(success = Seek(buffer, "[SHIPMENT]"))
            {
                string key = string.Empty;
                string value = string.Empty;

                if(ReadLine(buffer, "COUNT", ref value))
                {
                    // Read entries go into the basket's DeliveryItems list, not back into the
                    // ShipmentItems array that the writer reads from.
                    List<DeliveryInfo> deliverylInfos = shoppingBasketInfo.DeliveryItems;
                    int shipmentCount = int.Parse(value);
                    for(int i = 0; i < shipmentCount; i++)
                    {
                        // A fresh recipient and ShipmentEx are made for each entry before any
                        // block is read, because SetShipmentInfo writes into the existing
                        // Shipment.
                        TelbeLia.Objects.AlbumShippedCustomer customerShipmentData = new TelbeLia.Objects.AlbumShippedCustomer();
                        customerShipmentData.Shipment = new TelbeLia.Shipment.ShipmentEx();
                        ShipmentInfo shipmentInfo = new ShipmentInfo();
                        shipmentInfo.ShippedCustomer = customerShipmentData;

                        // The four block reads are independent. A missing block leaves those
                        // fields at their defaults and the shipment is still added.
                        ReadBlock(buffer, string.Format("[SHIPMENT {0}]", i + 1), SetShipmentInfo, customerShipmentData);
                        ReadBlock(buffer, string.Format("[SHIPMENT {0} CUSTOMER]", i + 1), SetCustomerName, customerShipmentData);
                        ReadBlock(buffer, string.Format("[SHIPMENT {0} ADDRESS]", i + 1), SetAddress, customerShipmentData);
                        ReadBlock(buffer, string.Format("[SHIPMENT {0} PHONE AND EMAIL]", i + 1), SetPhoneAndEmail, customerShipmentData);

                        // The items section is sought by its numbered header. When it is missing,
                        // the shipment keeps an empty Items collection.
                        if(Seek(buffer, string.Format("[SHIPMENT {0} ALBUMS]", i + 1)))
                        {
                            if(ReadLine(buffer, "COUNT", ref value))
                            {
                                int imgCount = int.Parse(value);
                                for(int j = 0; j < imgCount; j++)
                                {
                                    string albumId = string.Empty;
                                    uint copies = 0;
                                    // Each item needs ALBUM_ID followed by QUANTITY, each found by
                                    // a forward search. If either cannot be found the item is
                                    // skipped, and uint.Parse throws for a negative or non-numeric
                                    // quantity.
                                    if(ReadLine(buffer, "ALBUM_ID", ref value))
                                    {
                                        albumId = value;
                                        if(ReadLine(buffer, "QUANTITY", ref value))
                                        {
                                            copies = uint.Parse(value);
                                            shipmentInfo.Items.Add(albumId, copies);
                                        }
                                    }
                                }
                            }
                        }
                        // Added whether or not its blocks were found, so DeliveryItems gains one
                        // entry per counted shipment.
                        deliverylInfos.Add(shipmentInfo);
                    }
                }
            }

            return success;
        }
        #endregion

        #region Self-delivery items

        //=========================================================================
        protected bool WriteSelfDeliveryItems(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // As with shipments, nothing is written for a null or empty array, so the reader then
            // returns false for this section.
            SelfDeliveryInfo[] selfDeliveryInfoArray = shoppingBasketInfo.SelfDeliveryItems;
            if(selfDeliveryInfoArray != null)
            {
                if(selfDeliveryInfoArray.Length > 0)
                {
                    int shipmentCount = selfDeliveryInfoArray.Length;

                    WriteLine(buffer, "[SELF DELIVERY]");
                    WriteLine(buffer, "COUNT", selfDeliveryInfoArray.Length.ToString());
                    for(int i = 0; i < selfDeliveryInfoArray.Length; i++)
                    {
                        // Each entry gets a bare [SELF DELIVERY i] header with no entries. The
                        // reader seeks it to decide whether the entry exists at all.
                        WriteLine(buffer, string.Format("[SELF DELIVERY {0}]", i + 1));

                        SelfDeliveryInfo selfDeliveryInfo = selfDeliveryInfoArray[i];

                        TelbeLia.Objects.CustomerData customerShipmentData = selfDeliveryInfo.CustomerData;
                        // Customer and pickup-point sections are written only when present. On
                        // read, their absence leaves the matching property unset.
                        if(customerShipmentData != null)
                        {
                            WriteBlock(buffer, string.Format("[SELF DELIVERY {0} CUSTOMER]", i + 1), GetCustomerName, customerShipmentData);
                            WriteBlock(buffer, string.Format("[SELF DELIVERY {0} PHONE AND EMAIL]", i + 1), GetPhoneAndEmail, customerShipmentData);
                        }
                        TelbeLia.Objects.SelfPickupPointData selfDeliveryData = selfDeliveryInfo.SelfDeliveryData;
                        if(selfDeliveryData != null)
                        {
                            // Pickup-point details are free-form NAME / VALUE pairs, written in
                            // list order after a COUNT.
                            WriteLine(buffer, string.Format("[SELF DELIVERY {0} DATA]", i + 1));
                            WriteLine(buffer, "COUNT", selfDeliveryData.Items.Count.ToString());
                            foreach(TelbeLia.Objects.SelfPickupPointData.SelfPickupPointDataItem itme in selfDeliveryData.Items)
                            {
                                WriteLine(buffer, "NAME", itme.Name);
                                WriteLine(buffer, "VALUE", itme.Value);
                            }
                        }
                        // The album list uses the same COUNT and ALBUM_ID / QUANTITY layout as a
                        // shipment's, and it is written even when it is empty.
                        int albumCount = selfDeliveryInfo.Items.Count;
                        WriteLine(buffer, string.Format("[SELF DELIVERY {0} ALBUMS]", i + 1));
                        WriteLine(buffer, "COUNT", albumCount.ToString());
                        foreach(KeyValuePair<string, uint> kayValue in selfDeliveryInfo.Items)
                        {
                            string albumId = kayValue.Key;
                            uint copies = kayValue.Value;

                            WriteLine(buffer, "ALBUM_ID", albumId);
                            WriteLine(buffer, "QUANTITY", copies.ToString());

                        }
                    }
                }
            }

            return success;
        }

        //==========================================================================
        protected bool ReadSelfDeliveryItems(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Only the presence of [SELF DELIVERY] decides the result. A missing COUNT leaves it
            // true with nothing added.
            if(success = Seek(buffer, "[SELF DELIVERY]"))
            {
                string key = string.Empty;
                string value = string.Empty;

                if(ReadLine(buffer, "COUNT", ref value))
                {
                    List<DeliveryInfo> deliverylInfos = shoppingBasketInfo.DeliveryItems;
                    // int.Parse throws on a malformed count, and the exception passes out of this
                    // method.
                    int shipmentCount = int.Parse(value);
                    for(int i = 0; i < shipmentCount; i++)
                    {
                        // An entry is created only when its [SELF DELIVERY i] header is found.
                        // Otherwise that index is skipped and nothing is added for it.
                        if(Seek(buffer, string.Format("[SELF DELIVERY {0}]", i + 1)))
                        {
                            SelfDeliveryInfo selfDeliveryInfo = new SelfDeliveryInfo();

                            TelbeLia.Objects.CustomerData customerShipmentData = new TelbeLia.Objects.CustomerData();
                            // CustomerData is attached only when both the CUSTOMER and PHONE AND
                            // EMAIL blocks exist, since ReadBlock returns true exactly when its
                            // header is found.
                            if(ReadBlock(buffer, string.Format("[SELF DELIVERY {0} CUSTOMER]", i + 1), SetCustomerName, customerShipmentData))
                            {
                                if(ReadBlock(buffer, string.Format("[SELF DELIVERY {0} PHONE AND EMAIL]", i + 1), SetPhoneAndEmail, customerShipmentData))
                                {
                                    selfDeliveryInfo.CustomerData = customerShipmentData;
                                }
                            }


                            if(Seek(buffer, string.Format("[SELF DELIVERY {0} DATA]", i + 1)))
                            {
                                if(ReadLine(buffer, "COUNT", ref value))
                                {
                                    // A new SelfPickupPointData is attached once COUNT is read,
                                    // even if some pairs are missing. A pair is added only when
                                    // NAME is found and then VALUE after it.
                                    TelbeLia.Objects.SelfPickupPointData selfDeliveryData = new TelbeLia.Objects.SelfPickupPointData();
                                    int pantCount = int.Parse(value);
                                    for(int j = 0; j < pantCount; j++)
                                    {
                                        string nameOfPoint = string.Empty;
                                        string valueOfPoint = string.Empty;
                                        if(ReadLine(buffer, "NAME", ref nameOfPoint))
                                        {
                                            if(ReadLine(buffer, "VALUE", ref valueOfPoint))
                                            {
                                                selfDeliveryData.Items.Add(new TelbeLia.Objects.SelfPickupPointData.SelfPickupPointDataItem(nameOfPoint, valueOfPoint));
                                            }
                                        }
                                    }
                                    selfDeliveryInfo.SelfDeliveryData = selfDeliveryData;
                                }
                            }
                            if(Seek(buffer, string.Format("[SELF DELIVERY {0} ALBUMS]", i + 1)))
                            {
                                if(ReadLine(buffer, "COUNT", ref value))
                                {
                                    int imgCount = int.Parse(value);
                                    if(selfDeliveryInfo.SelfDeliveryData != null)
                                    {
                                        selfDeliveryInfo.SelfDeliveryData.Copies = shipmentCount;
                                    }

                                    // Album pairs are read as for shipments: an item is added only
                                    // when ALBUM_ID is followed by QUANTITY, and uint.Parse throws
                                    // on a bad quantity.
                                    for(int j = 0; j < imgCount; j++)
                                    {
                                        string albumId = string.Empty;
                                        uint copies = 0;
                                        if(ReadLine(buffer, "ALBUM_ID", ref value))
                                        {
                                            albumId = value;
                                            if(ReadLine(buffer, "QUANTITY", ref value))
                                            {
                                                copies = uint.Parse(value);
                                                selfDeliveryInfo.Items.Add(albumId, copies);
                                            }
                                        }
                                    }
                                }
                            }
                            // Added to the same DeliveryItems list as the shipments, after all of
                            // them.
                            deliverylInfos.Add(selfDeliveryInfo);
                        }

                    }
                }
            }

            return success;
        }
        #endregion
        #endregion

        #region Prices

        //==============================
        protected KeyValuePair[] GetShoppingBasketPrices(object source)
        {
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)source;

            // Six totals in a fixed order. TOTAL_PRICE is not part of this block; it is written
            // after the taxes only when taxes exist.
            KeyValuePair[] result =
                new KeyValuePair[] 
                {
                     new KeyValuePair("ALBUMS_PRICE_WITHOUT_DISCOUNT", PriceToString(shoppingBasketInfo.AlbumsPriceWithoutDiscount)),
                     new KeyValuePair("DISCOUNT", PriceToString(shoppingBasketInfo.Discount)),
                     new KeyValuePair("ALBUMS_PRICE", PriceToString(shoppingBasketInfo.AlbumsPrice)),
                     new KeyValuePair("SHIPMENTS_PRICE", PriceToString(shoppingBasketInfo.ShipmentsPrice)),
                     new KeyValuePair("PRICE_WITHOUT_DISCOUNT", PriceToString(shoppingBasketInfo.PriceWithoutDiscount)),
                     new KeyValuePair("PRICE", PriceToString(shoppingBasketInfo.Price)),
                };
            return result;
        }
        //======================================
        protected bool SetShoppingBasketPrices(object tagret, string key, string value)
        {
            bool success = true;
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)tagret;

            // Keys are compared whole, so PRICE does not match ALBUMS_PRICE or
            // PRICE_WITHOUT_DISCOUNT.
            if(success = (0 == string.Compare(key, "ALBUMS_PRICE_WITHOUT_DISCOUNT", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.AlbumsPriceWithoutDiscount = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "DISCOUNT", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.Discount = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "ALBUMS_PRICE", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.AlbumsPrice = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "SHIPMENTS_PRICE", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.ShipmentsPrice = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "PRICE_WITHOUT_DISCOUNT", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.PriceWithoutDiscount = PriceFromString(value); }
            else if(success = (0 == string.Compare(key, "PRICE", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.Price = PriceFromString(value); }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }

        //=========================================================================
        protected bool WritePrices(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // The [PRICES] block is written whether or not there are taxes. This method always
            // returns true.
            WriteBlock(buffer, "[PRICES]", GetShoppingBasketPrices, shoppingBasketInfo);
            // The [TAXES] section is written only when at least one tax exists. It holds COUNT,
            // one TAX_NAME / TAX_VALUE pair per tax, and a closing TOTAL_PRICE.
            if(shoppingBasketInfo.Taxes != null)
            {
                if(shoppingBasketInfo.Taxes.Length > 0)
                {
                    WriteLine(buffer, "[TAXES]");
                    WriteLine(buffer, "COUNT", shoppingBasketInfo.Taxes.Length.ToString());
                    for(int i = 0; i < shoppingBasketInfo.Taxes.Length; i++)
                    {
                        TaxInfo taxInfo = shoppingBasketInfo.Taxes[i];
                        WriteLine(buffer, "TAX_NAME", taxInfo.TaxName);
                        WriteLine(buffer, "TAX_VALUE", PriceToString(taxInfo.TaxValue));
                    }
                    WriteLine(buffer, "TOTAL_PRICE", PriceToString(shoppingBasketInfo.TotalPrice));
                }
            }

            return success;
        }

        //==========================================================================
        protected bool ReadPrices(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Nothing changes when [PRICES] is missing. The method reports true in every case.
            if(ReadBlock(buffer, "[PRICES]", SetShoppingBasketPrices, shoppingBasketInfo))
            {
                // The search starts where the prices block ended, so a [TAXES] header anywhere
                // later in the buffer is found.
                if(Seek(buffer, "[TAXES]"))
                {
                    string value = string.Empty;
                    if(ReadLine(buffer, "COUNT", ref value))
                    {
                        int taxesCount = int.Parse(value);
                        // The array has COUNT slots, and each slot is filled even when its name or
                        // value is missing, with a TaxInfo left as constructed.
                        shoppingBasketInfo.Taxes = new TaxInfo[taxesCount];
                        for(int i = 0; i < taxesCount; i++)
                        {
                            TaxInfo taxInfo = new TaxInfo();
                            string taxName = string.Empty;
                            string taxValue = string.Empty;
                            if(ReadLine(buffer, "TAX_NAME", ref taxName))
                            {
                                if(ReadLine(buffer, "TAX_VALUE", ref taxValue))
                                {
                                    taxInfo.TaxName = taxName;
                                    taxInfo.TaxValue = PriceFromString(taxValue);
                                }
                            }
                            shoppingBasketInfo.Taxes[i] = taxInfo;

                        }
                    }
                    // TOTAL_PRICE is searched for after the tax pairs. If it is missing,
                    // TotalPrice keeps its previous value.
                    if(ReadLine(buffer, "TOTAL_PRICE", ref value))
                    {
                        shoppingBasketInfo.TotalPrice = PriceFromString(value);
                    }
                }
                else
                {
                    // With no taxes section, Taxes becomes null and TotalPrice equals Price, the
                    // same state in which the writer leaves taxes out.
                    shoppingBasketInfo.Taxes = null;
                    shoppingBasketInfo.TotalPrice = shoppingBasketInfo.Price;
                }
            }

            return success;
        }
        
        #endregion

        #region Payment

        //==============================
        protected KeyValuePair[] GetShoppingBasketPayment(object source)
        {
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)source;

            // The paid flag is stored as "1" or "0".
            KeyValuePair[] result =
                new KeyValuePair[] 
                {
                     new KeyValuePair("WAS_PAID", shoppingBasketInfo.WasPaid ? "1" : "0"),
                };
            return result;
        }
        //======================================
        protected bool SetShoppingBasketPayment(object tagret, string key, string value)
        {
            bool success = true;
            ShoppingBasketInfo shoppingBasketInfo = (ShoppingBasketInfo)tagret;

            // Any value other than exactly "0" reads as paid, so "1", "true" or an empty value all
            // give true.
            if(success = (0 == string.Compare(key, "WAS_PAID", true, CultureInfo.InvariantCulture)))
            { shoppingBasketInfo.WasPaid = value != "0"; }
            else
            {
                //if key is unknown ignore it.
            }
            return success;
        }


        //=========================================================================
        protected bool WritePayment(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Writes the [PAYMENT] block. This method always returns true.
            WriteBlock(buffer, "[PAYMENT]", GetShoppingBasketPayment, shoppingBasketInfo);

            return success;
        }

        //==========================================================================
        protected bool ReadPayment(ReadWriteBuffer buffer, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // A missing [PAYMENT] block leaves WasPaid unchanged and still reports true.
            ReadBlock(buffer, "[PAYMENT]", SetShoppingBasketPayment, shoppingBasketInfo);

            return success;
        }


        #endregion

        #region Common methods

        /// <summary>
        /// Getter contract: turn the object into the entries of one block, in the order they should
        /// be written.
        /// </summary>
        protected delegate KeyValuePair[] GetProperties(object source);
        /// <summary>
        /// Setter contract: apply one entry to the target and return true if the key belongs to
        /// this block. Returning false ends ReadBlockEntries for that block.
        /// </summary>
        protected delegate bool SetProperties(object target, string key, string value);

        #endregion

        #region Fill data

        //=============================================================
        protected override bool SerializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // The currency settings are copied onto the serializer before writing, so every later
            // PriceToString in this call uses them.
            CurrencySymbol = shoppingBasketInfo.CurrencySymbol;
            CurrencyDecimalSeparator = shoppingBasketInfo.CurrencyDecimalSeparator;
            CurrencyGroupSeparator = shoppingBasketInfo.CurrencyGroupSeparator;

            success = WriteLocalization(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeLocalizationInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Copied after the block is read, so later price parsing uses the ticket's own
            // separators. If the block is missing, the basket's existing values are used instead.
            success = ReadLocalization(Buffer, shoppingBasketInfo);
            CurrencySymbol = shoppingBasketInfo.CurrencySymbol;
            CurrencyDecimalSeparator = shoppingBasketInfo.CurrencyDecimalSeparator;
            CurrencyGroupSeparator = shoppingBasketInfo.CurrencyGroupSeparator;

            return success;
        }


        //=============================================================
        protected override bool SerializeIdInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Hook for the id section. It passes through the result of WritetId.
            success = WritetId(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeIdInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Hook for the id section. It passes through the result of ReadtId, which is false
            // when the id block is absent.
            success = ReadtId(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializeDateInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Hook for the date section. It always succeeds because WriteBlock does.
            success = WriteDate(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeDateInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Returns false when no [DATE] block exists, leaving the basket date unchanged.
            success = ReadDate(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializeCustomerInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because WriteCustomer does.
            success = WriteCustomer(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeCusomerInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because ReadCustomer ignores whether its blocks were found.
            success = ReadCustomer(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            success = WriteSupplier(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeSupplierInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            success = ReadSupplier(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because WriteAlbums does.
            success = WriteAlbums(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializeAlbumsInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // False only when the albums header or its COUNT is missing.
            success = ReadAlbums(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Both writers return true in every case, so the self-delivery section always follows
            // the shipment section.
            if(success)
            {
                success = WriteShipmentItems(Buffer, shoppingBasketInfo);
            }
            if(success)
            {
                success = WriteSelfDeliveryItems(Buffer, shoppingBasketInfo);
            }

            return success;
        }

        //===============================================================
        protected override bool DeserializeDeliveryInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Both readers always run, each searching from where the previous one stopped. The
            // result is true when at least one delivery section exists and false when neither was
            // written.
            bool result1 = ReadShipmentItems(Buffer, shoppingBasketInfo);
            bool result2 = ReadSelfDeliveryItems(Buffer, shoppingBasketInfo);

            success = result1 || result2;

            return success;
        }


        //=============================================================
        protected override bool SerializePricesInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because WritePrices does.
            success = WritePrices(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializePricesInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because ReadPrices does.
            success = ReadPrices(Buffer, shoppingBasketInfo);

            return success;
        }


        //=============================================================
        protected override bool SerializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because WritePayment does.
            success = WritePayment(Buffer, shoppingBasketInfo);

            return success;
        }
        //===============================================================
        protected override bool DeserializePaymentInfo(ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = true;

            // Always returns true, because ReadPayment does.
            success = ReadPayment(Buffer, shoppingBasketInfo);

            return success;
        }

        #endregion

        #region Main methods




        //================================================================
        public virtual bool WriteInfo(StreamWriter streamWriter, ShoppingBasketInfo shoppingBasketInfo)
        {
            bool success = false;

            try
            {
                // A new buffer for each call means nothing from an earlier call carries over into
                // the output.
                Buffer = new ReadWriteBuffer();
                // The stream writer receives the text only if Serialize reports success. A failed
                // serialization therefore writes nothing through Buffer.Flash in this call.
                if(success = Serialize(shoppingBasketInfo))
                {
                    Buffer.Flash(streamWriter);
                }
            }
            catch(Exception ex)
            {
                success = false;
                // Any exception, including one from Buffer.Flash, makes the method return false,
                // with the exception text stored in m_lastError.
                m_lastError = ex.ToString();
            }
            return success;
        }
        //===========================================================================
        public virtual ShoppingBasketInfo ReadInfo(StreamReader streamReader)
        {
            ShoppingBasketInfo result = null;

            try
            {
                Buffer = new ReadWriteBuffer();
                // The whole stream is loaded into the buffer before parsing, so the section
                // readers can move backwards within it after a failed search.
                Buffer.Load(streamReader);
                result = Deserialize();
            }
            catch(Exception ex)
            {
                // Any exception thrown during loading or Deserialize makes the whole read return
                // null, with the exception text stored in m_lastError.
                result = null;
                m_lastError = ex.ToString();
            }
            return result;
        }


        #endregion
    }
}
