/*
 * Holds a finishing with its selected methods and prices, and saves and loads such finishings as
 * plain "KEY = value" text lines. GetFinishingCollection builds these objects from Finishing
 * definitions, keeping only the selected methods and pricing each one for the given album order
 * and type. WriteFinishingCollection writes a FINISHING_COUNT line followed by one FINISHING_BLOCK
 * per finishing, and each block holds FINISHING_ITEM blocks for its methods.
 * ReadFinishingCollection mirrors this, with ReadFinishing and ReadFinishingMethod consuming lines
 * from the same reader in turn. Prices are formatted and parsed through one shared static
 * NumberFormatInfo, so any change to its separator affects all later reads and writes.
 */
namespace TelbeLia.FinishingLogics
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using TelbeLia.Objects;
    using TelbeLia.Utilities;

    public class FinishingEx
    {
        /// <summary>
        /// Shared by every price conversion in this class; it starts with "." as the decimal
        /// separator and no group separator.
        /// </summary>
        static NumberFormatInfo m_numberFormatInfo = SetNumberFormatInfo(".");
        string m_name;
        string m_kind;
        string m_description;
        List<MethodEx> m_methods = null;

        public static NumberFormatInfo NumberFormatInfo
        {
            get
            {
                return m_numberFormatInfo;
            }
        }

        /// <summary>
        /// Setting this changes the shared instance in place rather than replacing it, so the
        /// NumberFormatInfo property keeps returning the same object.
        /// </summary>
        public static string NumberFormatSeparator
        {
            get
            {
                return m_numberFormatInfo.NumberDecimalSeparator;
            }
            set
            {
                SetNumberFormatSeparator(m_numberFormatInfo, value);
            }
        }

        /// <summary>
        /// Sets the decimal separator for both numbers and currency and clears both group
        /// separators, so a value such as 1234.5 prints as "1234.50" with no thousands mark. Any
        /// exception from these assignments is shown in a message box, and the object is returned
        /// with whatever changes were already made.
        /// </summary>
        public static NumberFormatInfo SetNumberFormatSeparator(NumberFormatInfo numberFormatInfo, string separator)
        {
            try
            {
                numberFormatInfo.NumberDecimalSeparator = separator;
                numberFormatInfo.NumberGroupSeparator = string.Empty;
                numberFormatInfo.CurrencyDecimalSeparator = separator;
                numberFormatInfo.CurrencyGroupSeparator = string.Empty;
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Message:\n" + ex.Message + "\n\n" +
                    "Source:\n" + ex.Source + "\n\n" +
                    "StackTrace:\n" + ex.StackTrace
                    , "Exception"
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error
                    , MessageBoxDefaultButton.Button1
                    , MessageBoxOptions.ServiceNotification
                    );
            }
            return numberFormatInfo;
        }

        public static NumberFormatInfo SetNumberFormatInfo(string separator)
        {
            return SetNumberFormatSeparator(new NumberFormatInfo(), separator);
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string Kind
        {
            get
            {
                return m_kind;
            }
            set
            {
                m_kind = value;
            }
        }

        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }

        public List<MethodEx> Methods
        {
            get
            {
                return m_methods;
            }
            set
            {
                m_methods = value;
            }
        }

        /// <summary>
        /// Starts with an empty method list, which ReadFinishing needs because it adds the methods
        /// it reads to this list.
        /// </summary>
        public FinishingEx()
        {
            Methods = new List<MethodEx>();
        }

        /// <summary>
        /// Keeps the passed list itself as Methods and does not copy it.
        /// </summary>
        public FinishingEx(string name, string kind, string description, List<MethodEx> methods)
        {
            Name = name;
            Kind = kind;
            Description = description;
            Methods = methods;
        }

        /// <summary>
        /// Skips a finishing when CanCalculatePrice returns false or when none of its methods is
        /// selected. Kind is filled from the name of the item that FinishingFactory returns, and
        /// each selected method becomes a MethodEx priced by CalculateMethodPrice.
        /// </summary>
        public static List<FinishingEx> GetFinishingCollection(List<Finishing> finishings, AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            return new List<FinishingEx>(
                finishings
                .Where(f => 
                    f.CanCalculatePrice(albumOrderData, albumTypeData) && 
                    f.Methods.Where(m => m.Selected).Count() > 0
                )
                .Select(f => new FinishingEx(f.Name, FinishingFactory.GetItem(f).Name, f.Description,
                    new List<MethodEx>(
                        f.Methods
                        .Where(m => m.Selected)
                        .Select(m => new MethodEx(m.Name, m.FreeOfCharge, f.CalculateMethodPrice(albumOrderData, albumTypeData, m)))
                    )
                ))
                );
        }

        /// <summary>
        /// The "0.00##" format keeps two to four decimals, so 12.5 becomes "12.50" and 3.14159
        /// becomes "3.1416".
        /// </summary>
        internal static string PriceToString(double dPice)
        {
            return dPice.ToString("0.00##", m_numberFormatInfo);
        }

        /// <summary>
        /// Any text that cannot be parsed gives 0.0 instead of an exception.
        /// </summary>
        internal static double PriceFromString(string sPrice)
        {
            double dPice = 0.0;
            try
            {
                dPice = double.Parse(sPrice, m_numberFormatInfo);
            }
            catch
            {
                dPice = 0.0;
            }
            return dPice;
        }

        /// <summary>
        /// Skips blank lines and returns the first line that has text. It returns an empty string
        /// at end of stream, and callers take an empty result as the end of input.
        /// </summary>
        internal static string ReadLine(StreamReader streamReader)
        {
            string err = string.Empty;
            while (!streamReader.EndOfStream)
            {
                if (!string.IsNullOrEmpty(err = streamReader.ReadLine()))
                {
                    break;
                }
            }
            return err;
        }

        /// <summary>
        /// Splits the line at the first separator only and trims both parts, so
        /// "FINISHING_ITEM_NAME = A=B" gives the key "FINISHING_ITEM_NAME" and the value "A=B". It
        /// returns false for an empty line or a line without the separator, and then key and value
        /// are left as they were.
        /// </summary>
        internal static bool ParseLine(string line, string separator, ref string key, ref string value)
        {
            bool result = false;
            if (result = !string.IsNullOrEmpty(line))
            {
                int iSeparator = -1;
                if (result = ((iSeparator = line.IndexOf(separator)) != -1))
                {
                    try
                    {
                        key = line.Substring(0, iSeparator).Trim();
                        value = line.Substring(iSeparator + separator.Length).Trim();
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A free-of-charge method is always written with price 0. The price line comes after the
        /// free-of-charge line, and ReadFinishingMethod depends on that order when it zeroes the
        /// price.
        /// </summary>
        internal static void WriteFinishingMethod(StreamWriter streamWriter, MethodEx method)
        {
            streamWriter.WriteLine("FINISHING_ITEM = BEGIN");

            streamWriter.WriteLine("FINISHING_ITEM_NAME = " + method.Name);
            streamWriter.WriteLine("FINISHING_ITEM_FREE_OF_CHARGE = " + (method.FreeOfCharge ? 1 : 0).ToString());
            streamWriter.WriteLine("FINISHING_ITEM_PRICE = " + PriceToString(method.FreeOfCharge ? 0.0 : method.Price));

            streamWriter.WriteLine("FINISHING_ITEM = END");
        }

        /// <summary>
        /// Reads lines until "FINISHING_ITEM = END" or the end of input, and stops with false at
        /// the first line that cannot be split or holds a number that will not parse. Unknown keys
        /// are passed over, and so is a FINISHING_ITEM line whose value is neither BEGIN nor END.
        /// </summary>
        public static bool ReadFinishingMethod(StreamReader streamReader, MethodEx method)
        {
            bool result = false;
            string line = string.Empty;
            while (!string.IsNullOrEmpty(line = ReadLine(streamReader)))
            {
                string key = string.Empty;
                string value = string.Empty;
                if (result = ParseLine(line, "=", ref key, ref value))
                {
                    if (string.Compare(key, "FINISHING_ITEM", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (string.Compare(value, "BEGIN", true, CultureInfo.InvariantCulture) == 0)
                        {
                            continue;
                        }
                        if (string.Compare(value, "END", true, CultureInfo.InvariantCulture) == 0)
                        {
                            break;
                        }
                    }
                    else
                    if (string.Compare(key, "FINISHING_ITEM_NAME", true, CultureInfo.InvariantCulture) == 0)
                    {
                        method.Name = value;
                    }
                    else
                    if (string.Compare(key, "FINISHING_ITEM_FREE_OF_CHARGE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        int nFreeOfCharge = 0;
                        if (result = int.TryParse(value, out nFreeOfCharge))
                        {
                            method.FreeOfCharge = nFreeOfCharge > 0;
                        }
                    }
                    else
                    if (string.Compare(key, "FINISHING_ITEM_PRICE", true, CultureInfo.InvariantCulture) == 0)
                    {
                        double dPrice = 0.0;
                        // The price is parsed with the shared format, so text such as "12.50" is
                        // read as 12.5 when the separator is ".".
                        if (result = double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, m_numberFormatInfo, out dPrice))
                        {
                            // FreeOfCharge is already set when the price line follows the
                            // free-of-charge line, as WriteFinishingMethod writes it, so a free
                            // method keeps price 0.
                            method.Price = method.FreeOfCharge ? 0.0 : dPrice;
                        }
                    }
                }
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        public static void WriteFinishing(StreamWriter streamWriter, FinishingEx finishing)
        {
            streamWriter.WriteLine("FINISHING_BLOCK = BEGIN");

            streamWriter.WriteLine("FINISHING_NAME = " + finishing.Name);
            streamWriter.WriteLine("FINISHING_KIND = " + finishing.Kind);
            streamWriter.WriteLine("FINISHING_DESCRIPTION = " + finishing.Description);
            // The count is written before the method blocks because ReadFinishing reads exactly
            // that many FINISHING_ITEM blocks once it meets this line.
            streamWriter.WriteLine("FINISHING_ITEMS_COUNT = " + finishing.Methods.Count.ToString());
            foreach (MethodEx method in finishing.Methods)
            {
                WriteFinishingMethod(streamWriter, method);
            }

            streamWriter.WriteLine("FINISHING_BLOCK = END");
        }

        /// <summary>
        /// Reads lines until "FINISHING_BLOCK = END" or the end of input. Unlike
        /// ReadFinishingMethod, a key that is not recognised fails the chained comparison below,
        /// which sets result to false and stops reading.
        /// </summary>
        public static bool ReadFinishing(StreamReader streamReader, FinishingEx finishing)
        {
            bool result = false;
            string line = string.Empty;
            while (!string.IsNullOrEmpty(line = ReadLine(streamReader)))
            {
                string key = string.Empty;
                string value = string.Empty;
                if (result = ParseLine(line, "=", ref key, ref value))
                {
                    if (string.Compare(key, "FINISHING_BLOCK", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (string.Compare(value, "BEGIN", true, CultureInfo.InvariantCulture) == 0)
                        {
                            continue;
                        }
                        if (string.Compare(value, "END", true, CultureInfo.InvariantCulture) == 0)
                        {
                            break;
                        }
                    }
                    else
                    if (string.Compare(key, "FINISHING_NAME", true, CultureInfo.InvariantCulture) == 0)
                    {
                        finishing.Name = value;
                    }
                    else
                    if (string.Compare(key, "FINISHING_KIND", true, CultureInfo.InvariantCulture) == 0)
                    {
                        finishing.Kind = value;
                    }
                    else
                    if (string.Compare(key, "FINISHING_DESCRIPTION", true, CultureInfo.InvariantCulture) == 0)
                    {
                        finishing.Description = value;
                    }
                    else
                    if (result = (string.Compare(key, "FINISHING_ITEMS_COUNT", true, CultureInfo.InvariantCulture) == 0))
                    {
                        int count = 0;
                        if (result = int.TryParse(value, out count))
                        {
                            // Reads count method blocks from the same reader. A method that fails
                            // to read is left out without ending the block, so fewer methods than
                            // the count can be added.
                            for (int n = 0; n < count; n++)
                            {
                                MethodEx method = new MethodEx();
                                if (ReadFinishingMethod(streamReader, method))
                                {
                                    finishing.Methods.Add(method);
                                }
                            }
                        }
                    }
                }
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Produces text that ReadFinishingCollection reads back: a count line, then one block per
        /// finishing.
        /// </summary>
        public static void WriteFinishingCollection(StreamWriter streamWriter, List<FinishingEx> finishingCollection)
        {
            streamWriter.WriteLine("FINISHING_COUNT = " + finishingCollection.Count.ToString());
            foreach (FinishingEx finishing in finishingCollection)
            {
                WriteFinishing(streamWriter, finishing);
            }
        }

        /// <summary>
        /// The result depends only on the first non-blank line being a FINISHING_COUNT line with an
        /// integer value. Finishings that fail to read are left out but do not change the result,
        /// so the collection can end up with fewer entries than the count.
        /// </summary>
        public static bool ReadFinishingCollection(StreamReader streamReader, List<FinishingEx> finishingCollection)
        {
            bool result = false;
            string line = string.Empty;
            if (!string.IsNullOrEmpty(line = ReadLine(streamReader)))
            {
                string key = string.Empty;
                string value = string.Empty;
                if (result = ParseLine(line, "=", ref key, ref value))
                {
                    if (result = (string.Compare(key, "FINISHING_COUNT", true, CultureInfo.InvariantCulture) == 0))
                    {
                        int count = 0;
                        if (result = int.TryParse(value, out count))
                        {
                            for (int n = 0; n < count; n++)
                            {
                                FinishingEx finishing = new FinishingEx();
                                if (ReadFinishing(streamReader, finishing))
                                {
                                    finishingCollection.Add(finishing);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
