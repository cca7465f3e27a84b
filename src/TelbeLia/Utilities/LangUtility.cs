/*
 * Chooses and inspects Windows input languages by three-letter ISO 639-2 codes. SelectInputLanguge
 * maps a language name to candidate codes and hands each code to SetInputLangugae, which switches
 * to the first installed input language with that code. IsRTLDirectionCutlture and
 * CurrentInputLanguageIsRTL test a culture against RTLThreeLetterISOLanguageNames.
 * GetDefLanguagThreeLetterISOLanguageName reads the system default locale's code through the Win32
 * GetLocaleInfo call.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

namespace TelbeLia.Utilities
{
    public class LangUtility
    {
        /// <summary>
        /// These codes are compared case-insensitively against
        /// CultureInfo.ThreeLetterISOLanguageName. Because this is a public array, a caller can
        /// change its contents, and the change affects every later RTL check.
        /// </summary>
        public static string[] RTLThreeLetterISOLanguageNames = new string[] { "ara", "heb", "ira", "fas", "per", "urd", "yid" };


        #region Attributes

        // Codes for GetLocalInfo
        const int LOCALE_ILANGUAGE = 0x0001;
        const int LOCALE_SLANGUAGE = 0x0002;
        const int LOCALE_SENGLANGUAGE = 0x1001;
        const int LOCALE_SABBREVLANGNAME = 0x0003;
        const int LOCALE_SNATIVELANGNAME = 0x0004;
        const int LOCALE_IDEFAULTCODEPAGE = 0x000B;
        const int LOCALE_IDEFAULTANSICODEPAGE = 0x1004;
        const int LOCALE_SISO639LANGNAME2 = 0x0067;

        const int LOCALE_SYSTEM_DEFAULT = 0x0800; //2048
        const int LOCALE_USER_DEFAULT = 0x0400; //1024

        [DllImport("Kernel32.dll")]
        private static extern int GetLocaleInfo(int Locale, int LCType,
            StringBuilder lpLCData, int cchData);
        #endregion

        public LangUtility()
        {
        }

        /// <summary>
        /// Matches the name case-insensitively with the invariant culture and returns every code
        /// that may denote it, such as chi and zho for Chinese. German is looked up by Deutsch, not
        /// German. An unknown name, or null, gives null rather than an empty array.
        /// </summary>
        public static string[] GetThreeLetterISOLanguageNameForTelbeLiaSupportedLanguges(string languge)
        {
            if (string.Compare("Arabic", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "ara" };
            }
            else if (string.Compare("Chinese", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "chi", "zho" };
            }
            else if (string.Compare("Deutsch", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "deu", "ger", "nds", "gem" };
            }
            else if (string.Compare("English", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "eng" };
            }
            else if (string.Compare("Hebrew", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "heb" };
            }
            else if (string.Compare("Italian", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "ita" };
            }
            else if (string.Compare("Polish", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "pol" };
            }
            else if (string.Compare("Slovene", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "slv" };
            }
            else if (string.Compare("Turkish", languge, true, CultureInfo.InvariantCulture) == 0)
            {
                return new string[] { "tur" };
            }
            else
            {
                return null;
            }
        }

        public static string GetDefLanguagThreeLetterISOLanguageName()
        {
            // The buffer capacity of 24 is passed as cchData, which limits how many characters
            // GetLocaleInfo writes, terminator included. LOCALE_SYSTEM_DEFAULT reads the system
            // locale, not the user's.
            StringBuilder result = new StringBuilder(24);

            GetLocaleInfo(LOCALE_SYSTEM_DEFAULT, LOCALE_SISO639LANGNAME2, result, result.Capacity);
            return result.ToString();
        }

        public static bool IsRTLDirectionCutlture(CultureInfo cultureInfo)
        {
            bool IsRTLDirectionCutlture = false;
            for (int i = 0; i < RTLThreeLetterISOLanguageNames.Length; i++)
            {
                // The assignment keeps each comparison result, so the loop stops at the first
                // match holding true and otherwise ends holding the last, false, result. For
                // example, a culture with code heb matches at index 1.
                if (IsRTLDirectionCutlture = string.Compare(RTLThreeLetterISOLanguageNames[i],
                    cultureInfo.ThreeLetterISOLanguageName, true, CultureInfo.InvariantCulture) == 0)
                {
                    break;
                }
            }

            return IsRTLDirectionCutlture;
        }

        public static bool CurrentInputLanguageIsRTL()
        {
            return IsRTLDirectionCutlture(InputLanguage.CurrentInputLanguage.Culture);
        }

        public static bool SetInputLangugae(string threeLetterISOLanguageName)
        {
            bool hasLangugae = false;

            // Only the first installed input language with a matching code becomes current. If
            // none matches, the current input language is left unchanged and false is returned.
            foreach (InputLanguage inputLanguage in InputLanguage.InstalledInputLanguages)
            {
                if (hasLangugae = string.Compare(threeLetterISOLanguageName,
                    inputLanguage.Culture.ThreeLetterISOLanguageName, true, CultureInfo.InvariantCulture) == 0)
                {
                    InputLanguage.CurrentInputLanguage = inputLanguage;
                    break;
                }
            }

            return hasLangugae;
        }

        public static bool SelectInputLanguge(string languageName)
        {
            bool hasLanguge = false;
            string[] threeLetterISOLanguageNames = null;
            // A null from the lookup means the name is unsupported, and false is returned at once.
            // Otherwise the codes are tried in array order, so Deutsch tries deu, ger, nds and
            // then gem, stopping at the first one installed.
            if (hasLanguge = (threeLetterISOLanguageNames = GetThreeLetterISOLanguageNameForTelbeLiaSupportedLanguges(languageName)) != null)
            {
                for (int i = 0; i < threeLetterISOLanguageNames.Length; i++)
                    if (hasLanguge = SetInputLangugae(threeLetterISOLanguageNames[i]))
                    {
                        break;
                    }
            }

            return hasLanguge;
        }
    }
}
