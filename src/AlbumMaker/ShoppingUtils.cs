/*
 * Static helpers for customer and shopping forms: a pattern check for email text, and maps of
 * country names keyed by GeoId built from the framework's specific cultures. They also find a
 * culture from a language name, copy fields between a CustomerEditCtrl and a CustomerData, and
 * mirror a control for right-to-left layout. GetCountriesMap(string) finds a culture with
 * FindFirstCulture, switches the current thread's UI and formatting cultures to it while the map
 * is built from DisplayName, then switches them back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using TelbeLia.Objects;

namespace AlbumMaker
{
    class ShoppingUtils
    {
        protected static string m_matchEmailPattern =
            @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
            @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
            @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

        public static bool IsEmail(string email)
        {
            // Null or empty input returns false without running the pattern.
            if (false == String.IsNullOrEmpty(email))
            {
                return Regex.IsMatch(email,
                                     m_matchEmailPattern,
                                     RegexOptions.IgnoreCase);
            }
            return false;
        }
        public enum NameType
        {
            NativeName,
            EnglishName,
            DisplayName
        }

        /// <summary>
        /// Leaves out the invariant culture, neutral cultures and regions whose English name
        /// contains "(Former)". Many cultures share one region, so only the first culture seen for
        /// a GeoId supplies its name, and later ones are skipped. Dictionary order is not sorted.
        /// </summary>
        public static Dictionary<int, string> GetCountriesMap(NameType nameType)
        {
            Dictionary<int, string> list = new Dictionary<int, string>();
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.FrameworkCultures);

            foreach (CultureInfo culture in cultures)
            {
                //Neutral Invariant Culture 
                if (culture.LCID == 127) { continue; }

                //Neutral culture 
                if (true == culture.IsNeutralCulture) { continue; }

                RegionInfo region = new RegionInfo(culture.LCID);

                if (region.EnglishName.Contains("(Former)"))
                {
                    continue;
                }
                if (false == list.ContainsKey(region.GeoId))
                {
                    string name = string.Empty;
                    switch (nameType)
                    {
                        case NameType.NativeName:
                            name = region.NativeName;
                            break;
                        case NameType.EnglishName:
                            name = region.EnglishName;
                            break;
                        case NameType.DisplayName:
                            name = region.DisplayName;
                            break;
                    }
                    list.Add(region.GeoId, name);
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the first specific culture, in GetCultures order, whose neutral parent has an
        /// English or native name equal to lang, ignoring case. Returns null when none matches; a
        /// null lang matches nothing, since string.Compare orders null before any name.
        /// </summary>
        public static CultureInfo FindFirstCulture(string lang)
        {
            CultureInfo foundCulture = null;
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.FrameworkCultures);

            foreach (CultureInfo culture in cultures)
            {
                if (true == culture.IsNeutralCulture) { continue; }
                if (null == culture.Parent) { continue; }

                if (culture.Parent.IsNeutralCulture)
                {
                    if (0 == string.Compare(culture.Parent.EnglishName, lang, true, CultureInfo.InvariantCulture))
                    {
                        foundCulture = culture;
                        break;
                    }
                    if (0 == string.Compare(culture.Parent.NativeName, lang, true, CultureInfo.InvariantCulture))
                    {
                        foundCulture = culture;
                        break;
                    }
                }
            }
            return foundCulture;
        }
        /// <summary> Gets a countries map where there keys are GeoIds and there 
        /// values are the names of the countries in lang language </summary>
        public static Dictionary<int, string> GetCountriesMap(string uiLang)
        {
            CultureInfo foundCulture = FindFirstCulture(uiLang);

            CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;

            // When no culture is found, the thread cultures are left alone and names come from the
            // current ones; the switch is undone right after building, so callers keep their
            // cultures.
            if (null != foundCulture)
            {
                Thread.CurrentThread.CurrentUICulture = foundCulture;
                Thread.CurrentThread.CurrentCulture = foundCulture;
            }

            Dictionary<int, string> countriesMap = GetCountriesMap(NameType.DisplayName);

            if (null != foundCulture)
            {
                Thread.CurrentThread.CurrentUICulture = currentUICulture;
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
            return countriesMap;
        }

        /// <summary> Sorts the countries map values array and adds the values to compboBox  </summary>
        private void AddCountriesList(ComboBox compboBox, Dictionary<int, string> countriesMap)
        {
            string[] nameArr = new string[countriesMap.Values.Count];
            countriesMap.Values.CopyTo(nameArr, 0);

            Array.Sort<string>(nameArr);

            compboBox.Items.AddRange(nameArr);
        }
        /// <summary>
        /// Fills the passed CustomerData in place and returns the same instance. The pairs do not
        /// all share names: Phone1 maps to Phone, Phone2 to Cellular and Neighborhood to
        /// StreetNumber, matching SetCustromerData.
        /// </summary>
        static public CustomerData GetCustromerData(CustomerEditCtrl customerEditCtrl, CustomerData customerData)
        {
            customerData.FirstName = customerEditCtrl.FirstName;
            customerData.MiddleName = customerEditCtrl.MiddleName;
            customerData.LastName = customerEditCtrl.LastName;
            customerData.Phone = customerEditCtrl.Phone1;
            customerData.Cellular = customerEditCtrl.Phone2;
            customerData.Email = customerEditCtrl.Email;
            customerData.Street = customerEditCtrl.Street;
            customerData.City = customerEditCtrl.City;
            customerData.StreetNumber = customerEditCtrl.Neighborhood;
            customerData.ZipCode = customerEditCtrl.Zip;
            customerData.State = customerEditCtrl.State;
            customerData.Country = customerEditCtrl.Country;
            return customerData;
        }
        /// <summary>
        /// Copies the same pairs the other way; the CustomerData is returned unchanged.
        /// </summary>
        static public CustomerData SetCustromerData(CustomerEditCtrl customerEditCtrl, CustomerData customerData)
        {
            customerEditCtrl.FirstName = customerData.FirstName;
            customerEditCtrl.MiddleName = customerData.MiddleName;
            customerEditCtrl.LastName = customerData.LastName;
            customerEditCtrl.Phone1 = customerData.Phone;
            customerEditCtrl.Phone2 = customerData.Cellular;
            customerEditCtrl.Email = customerData.Email;
            customerEditCtrl.Street = customerData.Street;
            customerEditCtrl.City = customerData.City;
            customerEditCtrl.Neighborhood = customerData.StreetNumber;
            customerEditCtrl.Zip = customerData.ZipCode;
            customerEditCtrl.State = customerData.State;
            customerEditCtrl.Country = customerData.Country;
            return customerData;
        }

        /// <summary>
        /// Mirrors the left edge inside the parent: with a parent 400 wide, Left 10 and width 100
        /// give 400 - 10 - 100 = 290. Anchor swaps only when exactly one of Left or Right is set;
        /// if both or neither are set it stays as it is.
        /// </summary>
        public static void FlipFlapControl(Control control)
        {
            control.Left = control.Parent.ClientSize.Width - control.Left - control.Width;
            if (0 != (control.Anchor & AnchorStyles.Left))
            {
                if (0 == (control.Anchor & AnchorStyles.Right))
                {
                    control.Anchor &= ~AnchorStyles.Left;
                    control.Anchor |= AnchorStyles.Right;
                }
            }
            else if (0 != (control.Anchor & AnchorStyles.Right))
            {
                if (0 == (control.Anchor & AnchorStyles.Left))
                {
                    control.Anchor &= ~AnchorStyles.Right;
                    control.Anchor |= AnchorStyles.Left;
                }
            }
        }
    }
}
