/*
 * Holds the application's translated interface strings as one shared instance and hands them out
 * by numeric id or by dialog, menu or section name. MPRAppTexts.Init creates that instance once.
 * It then has the instance load a flat table from MPR.txt and six sectioned Mac files from
 * root/lang, each parsed by GUITexts. Dialog and menu tables are loaded only when a caller later
 * passes a file to ReadDialogTexts or ReadMenuTexts. Instance methods and the static path helpers
 * all go through the static m_instance, so nearly every member needs Init to have run first. Clear
 * drops the instance so the next Init builds a fresh one.
 */
namespace TelbeLia.Utilities
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;

    public class ApplicationTexts
    {
        /// <summary>
        /// Sections read from the Mac files, keyed by the text of each id 0 line; each value is a
        /// GUITexts holding that section's ids.
        /// </summary>
        protected Hashtable m_macUITexts = null;
        /// <summary>
        /// Flat id-to-text table loaded from MPR.txt, read by both Text overloads.
        /// </summary>
        protected GUITexts m_texts = null;
        /// <summary>
        /// Windows dialog tables keyed by the full type name of the form, which is the key
        /// SetDialogTexts looks up.
        /// </summary>
        protected Hashtable m_dialogTexts = null;
        /// <summary>
        /// Menu tables keyed by the name callers pass to SetMenuTexts.
        /// </summary>
        protected Hashtable m_menuTexts = null;
        protected string m_fileName = "MPR.txt";
        /// <summary>
        /// Stays empty when Init gets an empty language, which also keeps RightToLeft false.
        /// </summary>
        protected string m_lang = string.Empty;
        protected string m_root = string.Empty;

        public static string ENGLISH_STR = "English";
        public static string SPANISH_STR = "Spanish";
        public static string HEBREW_STR = "Hebrew";
        public static string CHINESE_STR = "Chinese";
        public static string DEUTSCH_STR = "Deutsch";
        public static string ITALIAN_STR = "Italian";
        public static string POLISH_STR = "Polish";
        public static string SLOVENE_STR = "Slovene";
        public static string TURKISH_STR = "Turkish";
        public static string ARABIC_STR = "Arabic";

        protected ApplicationTexts()
        {
        }

        /// <summary>
        /// Resets the shared instance rather than this object's tables, so Global returns null
        /// afterwards and a later MPRAppTexts.Init builds and loads a new instance.
        /// </summary>
        public void Clear()
        {
            m_instance = null;
        }

        /// <summary>
        /// Works on the shared m_instance, so it can only run after m_instance is set, as
        /// MPRAppTexts.Init does. The four tables are replaced first. With an empty language every
        /// table stays empty, so Text returns only GUITexts' built-in fallbacks.
        /// </summary>
        public void Init(string root, string lang)
        {
            m_instance.m_macUITexts = new Hashtable();
            m_instance.m_texts = new GUITexts();
            m_instance.m_dialogTexts = new Hashtable();
            m_instance.m_menuTexts = new Hashtable();
            if (lang == "")
                return;
            m_lang = lang;
            m_root = root;
            m_fileName = "MPR.txt";
            // ReadTexts returns false for a missing or unreadable file and that result is not
            // checked, so loading carries on with whatever entries were read.
            m_instance.m_texts.ReadTexts(GetLangFilePath(m_fileName));
            // Add Mac Texts
            ReadMacTexts(GetLangFilePath("MacAMDialogs.txt"));
            // All six files merge into the one Mac table; a section name already present stops
            // that file's read at the repeat, keeping the sections read before it.
            ReadMacTexts(GetLangFilePath("MacAMMenus.txt"));
            ReadMacTexts(GetLangFilePath("MacMPDialogs.txt"));
            ReadMacTexts(GetLangFilePath("MacMPMenus.txt"));
            ReadMacTexts(GetLangFilePath("MacTMDialogs.txt"));
            ReadMacTexts(GetLangFilePath("MacTMMenus.txt"));
        }

        public void ReadMacTexts(string fileName)
        {
            GUITexts.ReadMultipleTexts(fileName, m_instance.m_macUITexts);
        }

        /// <summary>
        /// SetDialogTexts finds nothing until a file is loaded here whose id 0 names are full form
        /// type names; a name repeated across calls stops the later read at the repeat.
        /// </summary>
        public void ReadDialogTexts(string fileName)
        {
            GUITexts.ReadMultipleTexts(fileName, m_instance.m_dialogTexts);
        }

        /// <summary>
        /// Sections come out in Hashtable enumeration order, not in the order they were read, in
        /// the same format ReadDialogTexts reads.
        /// </summary>
        public void WriteDialogTexts(string fileName)
        {
            GUITexts.WriteMultipleTexts(fileName, m_instance.m_dialogTexts);
        }

        public void WriteMenuTexts(string fileName)
        {
            GUITexts.WriteMultipleTexts(fileName, m_instance.m_menuTexts);
        }

        public void ReadMenuTexts(string fileName)
        {
            GUITexts.ReadMultipleTexts(fileName, m_instance.m_menuTexts);
        }

        /// <summary>
        /// Combines the stored root with the language; for example root "Texts" and "Spanish" give
        /// Texts/Spanish with the platform's separator.
        /// </summary>
        public string LangFolderPath(string lang)
        {
            return Path.Combine(m_root, lang);
        }

        /// <summary>
        /// Goes through the static helper, so it uses the shared instance's language, not
        /// necessarily this object's.
        /// </summary>
        public string LangFolderPath()
        {
            return GetLangFolderPath(m_lang);
        }

        public string LangFilePath(string fileName)
        {
            return GetLangFilePath(fileName, m_lang);
        }

        public string EnglishLangFilePath(string fileName)
        {
            return GetLangFilePath(fileName, ENGLISH_STR); 
        }

        /// <summary>
        /// With the root above, "MPR.txt" in Spanish becomes Texts/Spanish/MPR.txt.
        /// </summary>
        public string LangFilePath(string fileName, string lang)
        {
            return Path.Combine(GetLangFolderPath(lang), fileName);
        }

        /// <summary>
        /// Every static helper forwards to m_instance and throws NullReferenceException before Init
        /// or after Clear.
        /// </summary>
        public static string GetLangFolderPath(string lang)
        {
            return m_instance.LangFolderPath(lang);
        }

        public static string GetLangFolderPath()
        {
            return m_instance.LangFolderPath();
        }

        public static string GetLangFilePath(string fileName)
        {
            return m_instance.LangFilePath(fileName);
        }

        public static string GetEnglishLangFilePath(string fileName)
        {
            return m_instance.EnglishLangFilePath(fileName);
        }

        public static string GetLangFilePath(string fileName, string lang)
        {
            return m_instance.LangFilePath(fileName, lang);
        }

        /// <summary>
        /// Null until MPRAppTexts.Init and after Clear; CultureSupport checks for null before
        /// reading RightToLeft.
        /// </summary>
        public static ApplicationTexts Global
        {
            get
            {
                return m_instance;
            }
        }

        /// <summary>
        /// alternateText replaces only a null or empty result. A missing id 2, 900, 903 or 905
        /// yields GUITexts' built-in English text instead, so the alternate is not used for those
        /// ids.
        /// </summary>
        public string Text(int index, string alternateText)
        {
            string retVal = m_texts.Text(index);
            if (string.IsNullOrEmpty(retVal))
                return alternateText;
            return retVal;
        }

        public string Text(int index)
        {
            return m_texts.Text(index);
        }

        public string Lang
        {
            get { return m_lang; }
        }

        /// <summary>
        /// Looks the table up by the form's full type name, namespace included, and leaves the form
        /// unchanged when none was loaded.
        /// </summary>
        public void SetDialogTexts(Form dialog)
        {
            GUITexts texts = m_instance.GetDialogText(dialog.GetType().ToString());
            if (texts != null)
            {
                texts.SetDialogTexts(dialog);
            }
        }

        /// <summary>
        /// The flag is ignored.
        /// </summary>
        public void SetDialogTexts(Form dialog, bool dummy)
        {
            SetDialogTexts(dialog);
        }

        /// <summary>
        /// Applies the form's table to one control subtree. counter must already hold the id of
        /// that subtree's first text, and it comes back advanced past the subtree, so a caller can
        /// fill controls in several passes.
        /// </summary>
        public void SetDialogControlsTexts(Form dialog, Control control, ref int counter)
        {
            GUITexts texts = m_instance.GetDialogText(dialog.GetType().ToString());
            if (texts == null)
                return;
            texts.SetControlTexts(control, ref counter);
        }

        /// <summary>
        /// The lookup uses the name as given, so it must equal a section name from the menu file.
        /// </summary>
        public void SetMenuTexts(Menu menu, string name)
        {
            GUITexts texts = m_instance.GetMenuText(name);
            if (texts == null)
                return;
            texts.SetMenuTexts(menu);
        }

        // Get a the texts for a dialog (for Windows) that matches the form name
        public GUITexts GetDialogText(string dialogName)
        {
            if (m_dialogTexts[dialogName] == null)
                return null;
            return ((GUITexts)m_dialogTexts[dialogName]);
        }

        // Get a the texts for a dialog (for Mac) that matches the form name
        public GUITexts GetMacText(string dialogName)
        {
            object o = m_macUITexts[dialogName];
            if (o == null)
                return null;
            return ((GUITexts)o);
        }

        /// <summary>
        /// Returns 0 when the section is absent.
        /// </summary>
        public int GetMacNumOfTextElements(string dialogName)
        {
            GUITexts texts = GetMacText(dialogName);
            if (texts == null)
                return 0;
            return texts.Map.Count;
        }

        /// <summary>
        /// A missing section gives an empty string. A missing id inside a present section gives
        /// GUITexts' fallback, which is empty except for ids 2, 900, 903 and 905.
        /// </summary>
        public string GetMacTextElement(string dialogName, int index)
        {
            GUITexts texts = GetMacText(dialogName);
            if (texts == null)
                return string.Empty;
            return texts.Text(index);
        }

        /// <summary>
        /// defaultText replaces only a null or empty result, so the four fallback ids still return
        /// their built-in text.
        /// </summary>
        public string GetMacTextElementEx(string dialogName, int index, string defaultText)
        {
            string retVal = GetMacTextElement(dialogName, index);
            if (string.IsNullOrEmpty(retVal))
                retVal = defaultText;
            return retVal;
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException when the name is already present, and the
        /// exception is not caught here.
        /// </summary>
        public void AddDialogText(string dialogName, GUITexts texts)
        {
            m_dialogTexts.Add(dialogName, texts);
        }

        // Get a the texts for a menu that matches the menu name
        public GUITexts GetMenuText(string menuName)
        {
            if (m_menuTexts[menuName] == null)
                return null;
            return ((GUITexts)m_menuTexts[menuName]);
        }

        public void AddMenuText(string menuName, GUITexts texts)
        {
            m_menuTexts.Add(menuName, texts);
        }

        /// <summary>
        /// True only for Hebrew or Arabic, compared case-insensitively with the invariant culture;
        /// CultureSupport uses it to lay message boxes out right to left.
        /// </summary>
        public bool RightToLeft
        {
            get { return (String.Compare(Lang, HEBREW_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0) || (String.Compare(Lang, ARABIC_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0); }
        }

        /// <summary>
        /// Matches the language name case-insensitively against the names in the order listed and
        /// returns a fixed number per group. Several names share one value, and any other name,
        /// null included, gives 1252.
        /// </summary>
        public static long GetNonUnicodeLangID(string lang)
        {
            if (string.Compare(lang, HEBREW_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1255;
            else if (string.Compare(lang, ARABIC_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1256;
            else if (string.Compare(lang, "Japanese", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 932;
            else if (string.Compare(lang, "Greek", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1253;
            else if (string.Compare(lang, CHINESE_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 950;
            else if (string.Compare(lang, "Russian", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Ukrainian", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1251;
            else if (string.Compare(lang, TURKISH_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1254;
            else if (string.Compare(lang, "Estonian", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Latvian", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Lithuanian", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1257;
            else if (string.Compare(lang, "Croatian", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Czech", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, POLISH_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, SLOVENE_STR, true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Romanian", true, System.Globalization.CultureInfo.InvariantCulture) == 0 || string.Compare(lang, "Hungarian", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return 1250;
            else
                return 1252;
        }

        #region Text ids named in the code
        // Ids of texts that the code names; their block, 91000..91099, is one that no text id
        // given as a number in the code takes.
        public const int OS_ERROR_DeleteProductConfigurations = 91000;

        /// <summary>
        /// Texts of the message boxes the page library asks for.
        /// </summary>
        public enum TextCode
        {
            OK = 91010,
            XCoreMessageBoxButton_YES = 91011,
            XCoreMessageBoxButton_NO = 91012
        }

        /// <summary>
        /// Texts of the UI customisation editor.
        /// </summary>
        public sealed class ApplicationText
        {
            public const int ErrorCaption = 91020;
            public const int QuitCSInformation = 91021;
            public const int QuitConfigUtilityCaption = 91022;
            public const int ScriptFileError = 91023;
            public const int ScriptInvalid = 91024;
            public const int ErrorBN_CSSaving = 91025;
            public const int CSBinarySuccessfully = 91026;
        }
        #endregion

        /// <summary>
        /// The single shared instance: null until MPRAppTexts.Init, and set back to null by Clear.
        /// </summary>
        protected static ApplicationTexts m_instance = null;
        protected static string LANG_FOLDER = "Lang";
    }


    /// <summary>
    /// The private constructor means an instance can only be created through Init.
    /// </summary>
    public sealed class MPRAppTexts : ApplicationTexts
    {
        private MPRAppTexts()
        {
            m_fileName = "MPR.txt";
        }

        /// <summary>
        /// Does nothing once an instance exists, so a second call with another root or language has
        /// no effect until Clear is called.
        /// </summary>
        public static new void Init(string root, string lang)
        {
            if (ApplicationTexts.m_instance == null)
            {
                ApplicationTexts.m_instance = new MPRAppTexts();
                m_instance.Init(root, lang);
            }
        }
    }
}
