/*
 * Edits a customer version configuration in a dialog with two tabs: ownership, configuration, skin
 * and currency on the first, names per language on the second. The constructor fills the fixed
 * lists, which are the currency symbols and the three ownership choices. OnLoad then calls
 * SetVersionConfigData to copy the passed CustomerVersionConfig into the controls, scanning the
 * skins and configs folders for Config.dat files that load. Owner lists and custom owner details
 * are held in m_owners and m_ownerData, which are shared by the Set button, validation and saving.
 * When the dialog closes with OK, OnClosing runs IsValideData and keeps the dialog open on
 * failure; otherwise SaveData copies the controls back into m_versionConfig and writes it to its
 * ConfigPath.
 */
using System.Globalization;
using System.IO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelbeLia;
using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
	{
    /// <summary>
    /// Inherits m_connection, m_commonData, m_versionConfig, the OK and Cancel buttons and the
    /// caption panel from VersionManagementBaseDlg, since this class uses them without declaring
    /// them.
    /// </summary>
    public class CustomerVersionConfigDlg : VersionManagementBaseDlg
    {
        private static int[] LCID_Dec = new int[]{ 1078, 1052, 1118, 1025, 5121, 15361, 3073, 2049, 11265, 13313, 12289, 4097, 6145, 8193, 16385, 10241, 7169, 14337, 9217, 1067, 1101, 2092, 1068, 1069, 1059, 1093, 2117, 5146, 1026, 1109, 1027, 1116, 2052, 4100, 1028, 3076, 5124, 1050, 4122, 1029, 1030, 1125, 1043, 2067, 1126, 1033, 2057, 3081, 10249,4105, 9225, 15369, 16393,14345, 6153, 8201, 17417, 5129, 13321,18441, 7177, 11273, 12297, 1061, 1080, 1065, 1124, 1035, 1036, 2060,11276, 3084, 9228, 12300, 15372, 5132, 13324, 6156, 14348, 58380, 8204, 10252, 4108, 7180, 1122, 1127, 1071, 2108, 1084, 1110, 1079, 1031, 3079, 5127, 4103, 2055, 1032, 1140, 1095, 1128, 1141, 1037, 1081, 1038,1129, 1039, 1136, 1057, 1117, 1040, 2064, 1041, 1099, 1137, 2144, 1120, 1087, 1107, 1111, 1042, 1088, 1108, 1142, 1062, 1063, 1086, 2110, 1100, 1082, 1112, 1153, 1102, 1104, 2128, 1121, 2145, 1044, 2068, 1096, 1138, 1145, 1123, 1045, 1046, 2070, 1094, 2118, 1131, 2155, 3179, 1047, 1048, 2072, 1049, 2073, 1083, 1103, 1132, 3098, 2074, 1113, 2137, 1115, 1051, 1060, 1143, 1070, 3082, 1034, 11274, 16394, 13322, 9226, 5130, 7178, 12298, 17418, 4106, 18442, 58378, 2058, 19466, 6154, 15370, 10250, 20490, 21514, 14346, 8202, 1072, 1089, 1053, 2077, 1114, 1064, 1119, 2143, 1097, 1092, 1098, 1054, 2129, 1105, 2163, 1139, 1073, 1074, 1055, 1090, 1152, 1058, 1056, 2080,2115, 1091, 1075, 1066, 1106, 1076, 1144, 1085, 1130, 1077};

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected System.Windows.Forms.Label lblSkin;
        protected System.Windows.Forms.Label lblConfig;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private Button btnConfigAdd;
        private Button btnConfigEdit;
        private ComboBox cmbConfig;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Button btnSkinAdd;
        private System.Windows.Forms.Button btnSkinEdit;
        private System.Windows.Forms.ComboBox cmbSkin;
        private System.Windows.Forms.GroupBox groupBox2;
        private NamesConfigCtrl namesConfigCtrl1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Button btnOwnershipMore;
        private System.Windows.Forms.Button btnOwnershipSet;
        private System.Windows.Forms.ComboBox cmbOwnership;
        protected System.Windows.Forms.Label lblOwnership;
        protected System.Windows.Forms.Label lblCurrency;
        private TableLayoutPanel tableLayoutPanel2;
        private Button btnCurrencyMore;
        private Button btnCurrencyDefault;
        private ComboBox cmbCurrency;

        /// <summary>
        /// Built once, when the type is first used, and shared by every instance; each constructor
        /// adds these symbols to its own currency list.
        /// </summary>
        private static string[] m_currencySymbols = GetCurrencySymbols();

        /// <summary>
        /// Collects the distinct currency symbols of the installed cultures, other than the current
        /// culture, then sorts them and puts the current culture's symbol in front. For example, if
        /// the other cultures give "kr", "$" and "£" and the current one gives "€", the result is
        /// "€" followed by the other three in sorted order.
        /// </summary>
        private static string[] GetCurrencySymbols()
        {
            CultureInfo[] info = System.Globalization.CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);
            List<string> vague = new List<string>();

            for (int x = 0; x < info.Length; x++)
            {
                // A culture whose NumberFormat access throws is skipped, so one bad culture does
                // not stop the scan.
                try
                {
                    // The current culture is left out of the sort here and inserted at index 0
                    // afterwards, so its symbol is always the first item.
                    if(CultureInfo.CurrentCulture.LCID != info[x].LCID)
                        if (!vague.Contains(info[x].NumberFormat.CurrencySymbol))
                        {
                            vague.Add(info[x].NumberFormat.CurrencySymbol);
                        }

                }
                catch
                {
                    continue;
                }
            }

            // Uses the default string comparison, which follows the current culture's rules.
            vague.Sort();
            vague.Insert(0, CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol);
            return vague.ToArray();
        }

        /// <summary>
        /// Read only when the skin Edit button opens SkinConfigDlg, so a change after construction
        /// still affects later edits.
        /// </summary>
        public bool AllowSkinCutomization
        {
            get { return m_allowSkinCutomization; }
            set { m_allowSkinCutomization = value; }
        }

        private bool m_allowSkinCutomization = false;

        /// <summary>
        /// Replaces the designer captions with strings looked up by numeric id from
        /// ApplicationTexts.Global. The Edit and Add buttons of the skin and config rows share ids,
        /// and both More buttons share one id.
        /// </summary>
        private void SetTexts()
        {
            Text = ApplicationTexts.Global.Text(60467);

            tabPage1.Text = ApplicationTexts.Global.Text(60359);
            tabPage2.Text = ApplicationTexts.Global.Text(60360);

            groupBox1.Text = ApplicationTexts.Global.Text(60359);
            groupBox2.Text = ApplicationTexts.Global.Text(60360);

            //Owner
            lblOwnership.Text = ApplicationTexts.Global.Text(60361);
            btnOwnershipSet.Text = ApplicationTexts.Global.Text(60363);
            btnOwnershipMore.Text = ApplicationTexts.Global.Text(60472);
            //Config        
            lblConfig.Text = ApplicationTexts.Global.Text(60333);
            btnConfigEdit.Text = ApplicationTexts.Global.Text(4605);
            btnConfigAdd.Text = ApplicationTexts.Global.Text(4601);
            //Skin
            lblSkin.Text = ApplicationTexts.Global.Text(56096);
            btnSkinEdit.Text = ApplicationTexts.Global.Text(4605);
            btnSkinAdd.Text = ApplicationTexts.Global.Text(4601);
            //Currency
            lblCurrency.Text = ApplicationTexts.Global.Text(60362);
            btnCurrencyDefault.Text = ApplicationTexts.Global.Text(12);
            btnCurrencyMore.Text = ApplicationTexts.Global.Text(60472);

            btnOk.Text = ApplicationTexts.Global.Text(8);
            btnCancel.Text = ApplicationTexts.Global.Text(5);

        }
        /// <summary>
        /// Filled from the database in the constructor; its Company is the display text of the
        /// Default ownership entry.
        /// </summary>
        private PhotoLabData m_photoLabData = null;
        /// <summary>
        /// Customers chosen for Owner mode. Filled from the version on first load or by the Set
        /// dialog, and written back in GetVersionConfigData.
        /// </summary>
        private string[] m_owners = null;
        /// <summary>
        /// Owner details for Custom mode. Filled once from versionConfig.Owner on first load, and
        /// replaced when the Set dialog ends with OK.
        /// </summary>
        private OwnerData m_ownerData = null;

        /// <summary>
        /// InitializeComponent must run first, because every later step writes to controls it
        /// creates. The three ownership entries are added in the order Default, Owner, Custom, each
        /// tagged with its enum value; later code matches on the tag, not on the position.
        /// </summary>
        public CustomerVersionConfigDlg(DBDatabase connection, CommonConfigData configData, CustomerVersionConfig versionConfig, bool allowSkinCutomization)
            : base(connection, configData, versionConfig)
        {
            InitializeComponent();

            if (m_currencySymbols != null)
            {
                cmbCurrency.Items.AddRange(m_currencySymbols);
            }

            m_allowSkinCutomization = allowSkinCutomization;

            // ReadPhotoLab fills the newly created object, which is kept in m_photoLabData.
            new DBContact(m_connection.Handle).ReadPhotoLab(m_photoLabData = new PhotoLabData());
            
            // The Default entry shows the company name, or a fixed localized text when that name
            // is null or empty.
            cmbOwnership.Items.Add(new ComboBoxItem(!string.IsNullOrEmpty(m_photoLabData.Company) ? m_photoLabData.Company : ApplicationTexts.Global.Text(56087), CustomerVersionConfig.VersionOwnership.Default));
            cmbOwnership.Items.Add(new ComboBoxItem(ApplicationTexts.Global.Text(56088), CustomerVersionConfig.VersionOwnership.Owner));
            cmbOwnership.Items.Add(new ComboBoxItem(ApplicationTexts.Global.Text(56089), CustomerVersionConfig.VersionOwnership.Custom));

            // Texts are set after the list items exist and before SetRightToLeft, which receives
            // the whole form.
            SetTexts();

            SetRightToLeft(this);
        }

        /// <summary>
        /// Rebuilds the skin and config lists from disk and selects the entries named in
        /// versionConfig; a list with no match ends up with no selection. A subfolder counts only
        /// if it holds a Config.dat that Load accepts.
        /// </summary>
        protected void SetVersionConfigData(CustomerVersionConfig versionConfig)
        {
            //Skins
            cmbSkin.Items.Clear();
            // Each subfolder of SkinsFolder is one candidate skin.
            string[] tSkinsDirs = Directory.GetDirectories(m_commonData.SkinsFolder);

            for (int i = 0; i < tSkinsDirs.Length; i++)
            {
                string path = Path.Combine(tSkinsDirs[i], "Config.dat");
                if (File.Exists(path))
                {
                    SkinConfig config = new SkinConfig();
                    if (config.Load(path))
                    {
                        // Selection needs DefaultName to equal versionConfig.Skin exactly, because
                        // the ordinal == test runs before the case-insensitive compare. If two
                        // folders share the name, the later one stays selected.
                        int index = this.cmbSkin.Items.Add(new ConfigUtil.SkinCmbBoxItem(config, m_commonData.Lang));
                        if (config.DefaultName == versionConfig.Skin)
                            if (string.Compare(config.DefaultName, versionConfig.Skin, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                this.cmbSkin.SelectedIndex = index;
                            }
                    }
                }
            }
            //End skins

            //Configs
            cmbConfig.Items.Clear();

            string[] tConfigs = Directory.GetDirectories(m_commonData.ConfigsFolder);
            for (int i = 0; i < tConfigs.Length; i++)
            {
                string path = Path.Combine(tConfigs[i], "Config.dat");
                if (File.Exists(path))
                {
                    ConfigurationConfig config = new ConfigurationConfig();
                    if (config.Load(path))
                    {
                        // Same rule as for skins: an exact name match is required, and the last
                        // match wins.
                        int index = cmbConfig.Items.Add(new ConfigUtil.ConfigCmbBoxItem(config, m_commonData.Lang));
                        if (config.DefaultName == versionConfig.Config)
                            if (string.Compare(config.DefaultName, versionConfig.Config, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                cmbConfig.SelectedIndex = index;
                            }
                    }
                }
            }
            //End configs

            //Owner
            switch (versionConfig.Ownership)
            {
                // Default mode keeps no owner data.
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        // Taken only while m_owners is still null, so a list already picked with
                        // Set survives a later reload.
                        if(m_owners == null)
                            m_owners = versionConfig.Owners;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        // Filled through OwnerData.Copy into a new object, and only the first
                        // time.
                        if (m_ownerData == null)
                            OwnerData.Copy(versionConfig.Owner, m_ownerData = new OwnerData());
                        break;
                    }
            }
            //End owner

            //Currency
            int itemIndex = -1;

            // An empty currency leaves itemIndex at -1, which clears the selection. A value not in
            // the list is inserted at 0 and selected; for example, "CHF" when missing becomes item
            // 0, while "$" found at index 5 selects item 5.
            if (!string.IsNullOrEmpty(versionConfig.Currency))
            {
                if ((itemIndex = cmbCurrency.Items.IndexOf(versionConfig.Currency)) < 0)
                {
                    cmbCurrency.Items.Insert(itemIndex = 0, versionConfig.Currency);
                }
            }
            cmbCurrency.SelectedIndex = itemIndex;

            
            //Names
            if (Directory.Exists(m_commonData.LangFolder))
            {
                // Only folder names are passed, so a subfolder path ending in "de" becomes "de".
                // When LangFolder does not exist, the names control is not loaded.
                string[] langDirs = Directory.GetDirectories(m_commonData.LangFolder);

                for (int i = 0; i < langDirs.Length; i++)
                    langDirs[i] = Path.GetFileName(langDirs[i]);

                namesConfigCtrl1.LoadNames(versionConfig.LangNames, langDirs);
            }
            //End names

            for (int i = 0; i < cmbOwnership.Items.Count; i++)
            {
                // Runs last and matches on the tag. Setting SelectedIndex raises
                // SelectedIndexChanged, which sets the ownership buttons for the loaded mode. If
                // no tag matches, nothing is selected and GetSelectedOwnership reports Default.
                if (cmbOwnership.Items[i] is ComboBoxItem)
                {
                    if ((cmbOwnership.Items[i] as ComboBoxItem).Tag != null && (cmbOwnership.Items[i] as ComboBoxItem).Tag is CustomerVersionConfig.VersionOwnership)
                    {
                        if ((CustomerVersionConfig.VersionOwnership)(cmbOwnership.Items[i] as ComboBoxItem).Tag == versionConfig.Ownership)
                        {
                            cmbOwnership.SelectedIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies control state into versionConfig. Skin and Config are overwritten only when a
        /// list item is selected; otherwise their earlier values stay. Currency takes the trimmed
        /// text of the editable combo, so a symbol typed by hand is saved as well.
        /// </summary>
        protected void GetVersionConfigData(CustomerVersionConfig versionConfig)
        {
            //Skins
            if (cmbSkin.SelectedItem != null && cmbSkin.SelectedItem is ConfigUtil.SkinCmbBoxItem)
            {
                versionConfig.Skin = (cmbSkin.SelectedItem as ConfigUtil.SkinCmbBoxItem).SkinConfig.DefaultName;
            }
            //End skins

            //Configs
            if (cmbConfig.SelectedItem != null && cmbConfig.SelectedItem is ConfigUtil.ConfigCmbBoxItem)
            {
                versionConfig.Config = (cmbConfig.SelectedItem as ConfigUtil.ConfigCmbBoxItem).Config.DefaultName;
            }
            //End configs

            //Owner
            switch ((versionConfig.Ownership = GetSelectedOwnership()))
            {
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        break;
                    }
                // Owners receives the m_owners array itself. In the OnClosing path, validation has
                // already rejected a null or empty array in this mode.
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        versionConfig.Owners = m_owners;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        // A new OwnerData is assigned and filled from m_ownerData, which
                        // validation requires to be non-null in Custom mode.
                        OwnerData.Copy(m_ownerData, versionConfig.Owner = new OwnerData());
                        break;
                    }
            }
            //End owner

            //Currency
            versionConfig.Currency = cmbCurrency.Text.Trim();
            //End currency

            //Names
            namesConfigCtrl1.GetNames(versionConfig.LangNames);
            //End names
        }

        /// <summary>
        /// Control.Contains also matches nested descendants, so a button inside a group box on a
        /// page still finds that page. Returns null when no page holds the control.
        /// </summary>
        protected TabPage GetTabPage(Control childCotrol)
        {
            TabPage tabPage = null;

            for (int i = 0; i < tabControl1.TabPages.Count; i++)
            {
                if (tabControl1.TabPages[i].Contains(childCotrol))
                {
                    tabPage = tabControl1.TabPages[i];
                    break;
                }
            }

            return tabPage;
        }

        /// <summary>
        /// Checks the ownership chosen in the combo, not the saved value. Default always passes,
        /// Owner needs at least one customer, and Custom needs OwnerData with a non-empty Company.
        /// errorMessage is written only on failure.
        /// </summary>
        protected bool VersionIsValide(ref string errorMessage)
        {
            bool result = false;

            switch (GetSelectedOwnership())
            { 
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        result = true;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        result = (m_owners != null && m_owners.Length > 0);

                        if (!result)
                        {
                            errorMessage = ApplicationTexts.Global.Text(56090);
                        }
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        result = (m_ownerData != null && !string.IsNullOrEmpty(m_ownerData.Company));

                        if (!result)
                        {
                            errorMessage = ApplicationTexts.Global.Text(56091);
                        }
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// namesConfigCtrl1.ValidateNames decides the result; on failure the message is a fixed
        /// localized text.
        /// </summary>
        protected bool VersionNamesDataIsValide(ref string errorMessage)
        { 
            bool result = false;

            if (!(result = namesConfigCtrl1.ValidateNames(false)))
            {
                errorMessage = ApplicationTexts.Global.Text(4173);
            }

            return result;
        }

        /// <summary>
        /// Ownership is checked before names, so only the first failure is reported. The page
        /// holding the control in question is brought forward before the message box is shown.
        /// </summary>
        protected bool IsValideData()
        {
            string errorMessage = string.Empty;

            if (!VersionIsValide(ref errorMessage))
            {
                tabControl1.SelectedTab = GetTabPage(btnOwnershipSet);

                if (!string.IsNullOrEmpty(errorMessage))
                    CultureSupport.ShowMessageBox(errorMessage);

                // Opens the Set dialog at once so the missing owner data can be entered. Default
                // never fails, so this runs only in Owner or Custom mode, where
                // SelectedIndexChanged has enabled Set.
                btnOwnershipSet.PerformClick(); 

                return false;
            }
            else if (!VersionNamesDataIsValide(ref errorMessage))
            {
                tabControl1.SelectedTab = GetTabPage(namesConfigCtrl1);

                if (!string.IsNullOrEmpty(errorMessage))
                    CultureSupport.ShowMessageBox(errorMessage);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true; any exception thrown by Save passes through to OnClosing.
        /// </summary>
        protected bool SaveData()
        {
            bool ret = true;

            GetVersionConfigData(m_versionConfig);
            m_versionConfig.Save(m_versionConfig.ConfigPath);

            return ret;
        }

        /// <summary>
        /// Calls base.OnLoad first, then fills the controls; nothing is filled when no version
        /// config was supplied.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (m_versionConfig != null)
            {
                SetVersionConfigData(m_versionConfig);
            }
        }

        /// <summary>
        /// Only an OK result is validated. Setting e.Cancel to true keeps the dialog open with its
        /// data so the user can correct it, and data is saved only after validation passes. Other
        /// results close without validating or saving.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (DialogResult == DialogResult.OK)
                if (!(e.Cancel = !IsValideData()))
                {
                    SaveData();
                }
        }

        /// <summary>
        /// Gives SkinConfigDlg the selected item's SkinConfig object together with the
        /// customization flag.
        /// </summary>
        private void btnSkinEdig_Click(object sender, EventArgs e)
        {
            if (cmbSkin.SelectedItem != null && cmbSkin.SelectedItem is ConfigUtil.SkinCmbBoxItem)
            {
                ConfigUtil.SkinCmbBoxItem skinCmbBoxItem = cmbSkin.SelectedItem as ConfigUtil.SkinCmbBoxItem;

                using (SkinConfigDlg skinConfigDlg = new SkinConfigDlg(m_commonData, skinCmbBoxItem.SkinConfig, m_allowSkinCutomization))
                if (skinConfigDlg.ShowDialog() == DialogResult.OK)
                {
                    // On OK the item is removed and put back at its old index so the list shows
                    // its current text. It is then selected again, because removing the selected
                    // item clears the selection.
                    int itemIndex = cmbSkin.Items.IndexOf(skinCmbBoxItem);
                    cmbSkin.Items.Remove(skinCmbBoxItem);
                    cmbSkin.Items.Insert(itemIndex, skinCmbBoxItem);
                    cmbSkin.SelectedItem = skinCmbBoxItem;
                }
            }
        }

        private void btnConfigEdit_Click(object sender, EventArgs e)
        {
            if (cmbConfig.SelectedItem != null && cmbConfig.SelectedItem is ConfigUtil.ConfigCmbBoxItem)
            {
                ConfigUtil.ConfigCmbBoxItem skinConfigItem = cmbConfig.SelectedItem as ConfigUtil.ConfigCmbBoxItem;

                using (ConfigurationConfigDlg configurationConfigDlg = new ConfigurationConfigDlg(m_commonData, skinConfigItem.Config))
                if (configurationConfigDlg.ShowDialog() == DialogResult.OK)
                {
                    // Same remove-and-reinsert step as in the skin editor, for the configuration
                    // list.
                    int itemIndex = cmbConfig.Items.IndexOf(skinConfigItem);
                    cmbConfig.Items.Remove(skinConfigItem);
                    cmbConfig.Items.Insert(itemIndex, skinConfigItem);
                    cmbConfig.SelectedItem = skinConfigItem;
                }
                
            }
        }

        /// <summary>
        /// List entry whose ToString supplies the text shown in the combo, while Tag holds the
        /// VersionOwnership value that the ownership code compares.
        /// </summary>
        internal class ComboBoxItem
        {
            private string m_text;
            private object m_tag;

            public string Text { get { return m_text; } }
            public object Tag { get { return m_tag; } }

            internal ComboBoxItem(string text, object tag)
            {
                m_text = text;
                m_tag = tag;
            }

            public override string ToString()
            {
                return m_text;
            }
        }

        /// <summary>
        /// Falls back to Default when nothing is selected or the item's tag is not a
        /// VersionOwnership, so callers always get one of the three values.
        /// </summary>
        protected CustomerVersionConfig.VersionOwnership GetSelectedOwnership()
        {
            CustomerVersionConfig.VersionOwnership aVersionOwnership = CustomerVersionConfig.VersionOwnership.Default;

            if (cmbOwnership.SelectedItem != null && cmbOwnership.SelectedItem is ComboBoxItem)
            {
                if ((cmbOwnership.SelectedItem as ComboBoxItem).Tag != null && (cmbOwnership.SelectedItem as ComboBoxItem).Tag is CustomerVersionConfig.VersionOwnership)
                {
                    aVersionOwnership = (CustomerVersionConfig.VersionOwnership)(cmbOwnership.SelectedItem as ComboBoxItem).Tag;
                }
            }

            return aVersionOwnership;
        }

        /// <summary>
        /// Handler of the ownership Set button. In Owner mode the customer picker starts from
        /// m_owners, and its SelectedCustomers replace them only on OK. In Custom mode OwnerDlg
        /// gets the current m_ownerData or a new one, and m_ownerData takes the dialog's OwnerData
        /// only on OK.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            switch (GetSelectedOwnership())
            { 
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        using (CustomersSelectDlg customersSelectDlg = new CustomersSelectDlg())
                        {
                        customersSelectDlg.Connection = m_connection;
                        customersSelectDlg.SelectedCustomers = m_owners;

                        if (customersSelectDlg.ShowDialog() == DialogResult.OK)
                        {
                            m_owners = customersSelectDlg.SelectedCustomers;
                        }
                        }
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        using (OwnerDlg ownerDlg = new OwnerDlg())
                        {
                        ownerDlg.OwnerData = m_ownerData == null ? new OwnerData() : m_ownerData;

                        if (ownerDlg.ShowDialog() == DialogResult.OK)
                        {
                            m_ownerData = ownerDlg.OwnerData;
                        }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Handler of the currency Default button. It reads the common config from the database,
        /// and nothing changes if the read fails or the currency is empty. Otherwise it keeps the
        /// user's trimmed text as a list item, then finds or inserts the default and selects it.
        /// For example, with typed text "ABC" and "$" at index 2: "ABC" goes to 0, "$" moves to 3,
        /// and IndexOf, run after that insert, returns 3.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            CommonConfigData configData = new CommonConfigData();

            if (new DBCommonConfig(m_connection.Handle).ReadConfig(configData))
            {
                if (!string.IsNullOrEmpty(configData.Currency))
                {
                    cmbCurrency.Text = cmbCurrency.Text.Trim();

                    if (!cmbCurrency.Items.Contains(cmbCurrency.Text))
                    {
                        cmbCurrency.Items.Insert(0, cmbCurrency.Text);
                    }

                    int itemIndex = -1;

                    if ((itemIndex = cmbCurrency.Items.IndexOf(configData.Currency)) < 0)
                    {
                        cmbCurrency.Items.Insert(itemIndex = 0, configData.Currency);
                    }

                    cmbCurrency.SelectedIndex = itemIndex;

                }
            }
        }

        /// <summary>
        /// Sets the button states for a committed ownership choice: Default disables Set but leaves
        /// More enabled, Owner enables both buttons, and Custom enables only Set.
        /// </summary>
        private void cmbOwnership_SelectionChangeCommitted(object sender, EventArgs e)
        {
            switch (GetSelectedOwnership())
            {
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        btnOwnershipSet.Enabled = false;
                        btnOwnershipMore.Enabled = true;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        btnOwnershipSet.Enabled = true;
                        btnOwnershipMore.Enabled = true;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        btnOwnershipSet.Enabled = true;
                        btnOwnershipMore.Enabled = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Handler of the ownership More button. Only Owner mode does anything: it opens
        /// CustomersDlg on the same connection, and the dialog's result is not read.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            switch (GetSelectedOwnership())
            { 
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {

                        using (CustomersDlg customersDlg = new CustomersDlg(m_connection))
                            customersDlg.ShowDialog();

                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Wired in the designer, so it runs both for user choices and for the selection made in
        /// SetVersionConfigData. Default disables both buttons, Owner enables both, and Custom
        /// enables only Set.
        /// </summary>
        private void cmbOwnership_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (GetSelectedOwnership())
            {
                case CustomerVersionConfig.VersionOwnership.Default:
                    {
                        btnOwnershipSet.Enabled = false;
                        btnOwnershipMore.Enabled = false;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Owner:
                    {
                        btnOwnershipSet.Enabled = true;
                        btnOwnershipMore.Enabled = true;
                        break;
                    }
                case CustomerVersionConfig.VersionOwnership.Custom:
                    {
                        btnOwnershipSet.Enabled = true;
                        btnOwnershipMore.Enabled = false;
                        break;
                    }
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer component container, released by Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose, not on finalization; the base
            // class then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.btnOwnershipMore = new System.Windows.Forms.Button();
            this.btnOwnershipSet = new System.Windows.Forms.Button();
            this.cmbOwnership = new System.Windows.Forms.ComboBox();
            this.lblOwnership = new System.Windows.Forms.Label();
            this.lblCurrency = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCurrencyMore = new System.Windows.Forms.Button();
            this.btnCurrencyDefault = new System.Windows.Forms.Button();
            this.cmbCurrency = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSkinAdd = new System.Windows.Forms.Button();
            this.btnSkinEdit = new System.Windows.Forms.Button();
            this.cmbSkin = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.btnConfigAdd = new System.Windows.Forms.Button();
            this.btnConfigEdit = new System.Windows.Forms.Button();
            this.cmbConfig = new System.Windows.Forms.ComboBox();
            this.lblSkin = new System.Windows.Forms.Label();
            this.lblConfig = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.namesConfigCtrl1 = new TelbeLia.Utilities.NamesConfigCtrl();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.pnlCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlCaption
            // 
            this.pnlCaption.Size = new System.Drawing.Size(717, 73);
            // 
            // pboxCustomerVerson
            // 
            this.pboxCustomerVerson.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pboxCustomerVerson.Location = new System.Drawing.Point(1224, 12);
            // 
            // lblCustomerVerson
            // 
            this.lblCustomerVerson.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCustomerVerson.Location = new System.Drawing.Point(8, 9);
            this.lblCustomerVerson.Size = new System.Drawing.Size(697, 52);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(546, 289);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(629, 289);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(669, 159);
            this.groupBox1.TabIndex = 68;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Version properties";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblOwnership, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblCurrency, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel7, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel8, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblSkin, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblConfig, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 19);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(656, 140);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.ColumnCount = 3;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.btnOwnershipMore, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnOwnershipSet, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.cmbOwnership, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(179, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(474, 29);
            this.tableLayoutPanel4.TabIndex = 73;
            // 
            // btnOwnershipMore
            // 
            this.btnOwnershipMore.Location = new System.Drawing.Point(396, 3);
            this.btnOwnershipMore.Name = "btnOwnershipMore";
            this.btnOwnershipMore.Size = new System.Drawing.Size(75, 23);
            this.btnOwnershipMore.TabIndex = 13;
            this.btnOwnershipMore.Text = "More...";
            this.btnOwnershipMore.UseVisualStyleBackColor = true;
            this.btnOwnershipMore.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnOwnershipSet
            // 
            this.btnOwnershipSet.Location = new System.Drawing.Point(315, 3);
            this.btnOwnershipSet.Name = "btnOwnershipSet";
            this.btnOwnershipSet.Size = new System.Drawing.Size(75, 23);
            this.btnOwnershipSet.TabIndex = 12;
            this.btnOwnershipSet.Text = "Set...";
            this.btnOwnershipSet.UseVisualStyleBackColor = true;
            this.btnOwnershipSet.Click += new System.EventHandler(this.button4_Click);
            // 
            // cmbOwnership
            // 
            this.cmbOwnership.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOwnership.FormattingEnabled = true;
            this.cmbOwnership.Location = new System.Drawing.Point(3, 3);
            this.cmbOwnership.Name = "cmbOwnership";
            this.cmbOwnership.Size = new System.Drawing.Size(306, 21);
            this.cmbOwnership.TabIndex = 78;
            this.cmbOwnership.SelectedIndexChanged += new System.EventHandler(this.cmbOwnership_SelectedIndexChanged);
            // 
            // lblOwnership
            // 
            this.lblOwnership.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblOwnership.Location = new System.Drawing.Point(3, 0);
            this.lblOwnership.Name = "lblOwnership";
            this.lblOwnership.Size = new System.Drawing.Size(170, 35);
            this.lblOwnership.TabIndex = 71;
            this.lblOwnership.Text = "Version Ownership";
            this.lblOwnership.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCurrency
            // 
            this.lblCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblCurrency.Location = new System.Drawing.Point(3, 105);
            this.lblCurrency.Name = "lblCurrency";
            this.lblCurrency.Size = new System.Drawing.Size(170, 35);
            this.lblCurrency.TabIndex = 13;
            this.lblCurrency.Text = "Version Currency";
            this.lblCurrency.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.btnCurrencyMore, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCurrencyDefault, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbCurrency, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(179, 108);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(474, 29);
            this.tableLayoutPanel2.TabIndex = 72;
            // 
            // btnCurrencyMore
            // 
            this.btnCurrencyMore.Enabled = false;
            this.btnCurrencyMore.Location = new System.Drawing.Point(396, 3);
            this.btnCurrencyMore.Name = "btnCurrencyMore";
            this.btnCurrencyMore.Size = new System.Drawing.Size(75, 23);
            this.btnCurrencyMore.TabIndex = 13;
            this.btnCurrencyMore.Text = "More...";
            this.btnCurrencyMore.UseVisualStyleBackColor = true;
            // 
            // btnCurrencyDefault
            // 
            this.btnCurrencyDefault.Location = new System.Drawing.Point(315, 3);
            this.btnCurrencyDefault.Name = "btnCurrencyDefault";
            this.btnCurrencyDefault.Size = new System.Drawing.Size(75, 23);
            this.btnCurrencyDefault.TabIndex = 12;
            this.btnCurrencyDefault.Text = "Default...";
            this.btnCurrencyDefault.UseVisualStyleBackColor = true;
            this.btnCurrencyDefault.Click += new System.EventHandler(this.button2_Click);
            // 
            // cmbCurrency
            // 
            this.cmbCurrency.FormattingEnabled = true;
            this.cmbCurrency.Location = new System.Drawing.Point(3, 3);
            this.cmbCurrency.Name = "cmbCurrency";
            this.cmbCurrency.Size = new System.Drawing.Size(306, 21);
            this.cmbCurrency.TabIndex = 78;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.AutoSize = true;
            this.tableLayoutPanel7.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel7.ColumnCount = 3;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.Controls.Add(this.btnSkinAdd, 2, 0);
            this.tableLayoutPanel7.Controls.Add(this.btnSkinEdit, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.cmbSkin, 0, 0);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(179, 73);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.Size = new System.Drawing.Size(474, 29);
            this.tableLayoutPanel7.TabIndex = 2;
            // 
            // btnSkinAdd
            // 
            this.btnSkinAdd.Enabled = false;
            this.btnSkinAdd.Location = new System.Drawing.Point(396, 3);
            this.btnSkinAdd.Name = "btnSkinAdd";
            this.btnSkinAdd.Size = new System.Drawing.Size(75, 23);
            this.btnSkinAdd.TabIndex = 13;
            this.btnSkinAdd.Text = "Add...";
            this.btnSkinAdd.UseVisualStyleBackColor = true;
            // 
            // btnSkinEdit
            // 
            this.btnSkinEdit.Location = new System.Drawing.Point(315, 3);
            this.btnSkinEdit.Name = "btnSkinEdit";
            this.btnSkinEdit.Size = new System.Drawing.Size(75, 23);
            this.btnSkinEdit.TabIndex = 12;
            this.btnSkinEdit.Text = "Edit...";
            this.btnSkinEdit.UseVisualStyleBackColor = true;
            this.btnSkinEdit.Click += new System.EventHandler(this.btnSkinEdig_Click);
            // 
            // cmbSkin
            // 
            this.cmbSkin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSkin.FormattingEnabled = true;
            this.cmbSkin.Location = new System.Drawing.Point(3, 3);
            this.cmbSkin.Name = "cmbSkin";
            this.cmbSkin.Size = new System.Drawing.Size(306, 21);
            this.cmbSkin.TabIndex = 78;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.AutoSize = true;
            this.tableLayoutPanel8.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel8.ColumnCount = 3;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.btnConfigAdd, 2, 0);
            this.tableLayoutPanel8.Controls.Add(this.btnConfigEdit, 1, 0);
            this.tableLayoutPanel8.Controls.Add(this.cmbConfig, 0, 0);
            this.tableLayoutPanel8.Location = new System.Drawing.Point(179, 38);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.Size = new System.Drawing.Size(474, 29);
            this.tableLayoutPanel8.TabIndex = 3;
            // 
            // btnConfigAdd
            // 
            this.btnConfigAdd.Enabled = false;
            this.btnConfigAdd.Location = new System.Drawing.Point(396, 3);
            this.btnConfigAdd.Name = "btnConfigAdd";
            this.btnConfigAdd.Size = new System.Drawing.Size(75, 23);
            this.btnConfigAdd.TabIndex = 13;
            this.btnConfigAdd.Text = "Add...";
            this.btnConfigAdd.UseVisualStyleBackColor = true;
            // 
            // btnConfigEdit
            // 
            this.btnConfigEdit.Location = new System.Drawing.Point(315, 3);
            this.btnConfigEdit.Name = "btnConfigEdit";
            this.btnConfigEdit.Size = new System.Drawing.Size(75, 23);
            this.btnConfigEdit.TabIndex = 12;
            this.btnConfigEdit.Text = "Edit...";
            this.btnConfigEdit.UseVisualStyleBackColor = true;
            this.btnConfigEdit.Click += new System.EventHandler(this.btnConfigEdit_Click);
            // 
            // cmbConfig
            // 
            this.cmbConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbConfig.FormattingEnabled = true;
            this.cmbConfig.Location = new System.Drawing.Point(3, 3);
            this.cmbConfig.Name = "cmbConfig";
            this.cmbConfig.Size = new System.Drawing.Size(306, 21);
            this.cmbConfig.TabIndex = 78;
            // 
            // lblSkin
            // 
            this.lblSkin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblSkin.Location = new System.Drawing.Point(3, 70);
            this.lblSkin.Name = "lblSkin";
            this.lblSkin.Size = new System.Drawing.Size(170, 35);
            this.lblSkin.TabIndex = 12;
            this.lblSkin.Text = "Version Skin";
            this.lblSkin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblConfig
            // 
            this.lblConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblConfig.Location = new System.Drawing.Point(3, 35);
            this.lblConfig.Name = "lblConfig";
            this.lblConfig.Size = new System.Drawing.Size(170, 35);
            this.lblConfig.TabIndex = 11;
            this.lblConfig.Text = "Version Configuration";
            this.lblConfig.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.namesConfigCtrl1);
            this.groupBox2.Location = new System.Drawing.Point(6, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(669, 159);
            this.groupBox2.TabIndex = 69;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Version names";
            // 
            // namesConfigCtrl1
            // 
            this.namesConfigCtrl1.AutoScroll = true;
            this.namesConfigCtrl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.namesConfigCtrl1.CommonData = null;
            this.namesConfigCtrl1.LangFolder = "-";
            this.namesConfigCtrl1.LangNames = null;
            this.namesConfigCtrl1.Location = new System.Drawing.Point(6, 19);
            this.namesConfigCtrl1.Name = "namesConfigCtrl1";
            this.namesConfigCtrl1.Size = new System.Drawing.Size(657, 134);
            this.namesConfigCtrl1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 79);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(692, 204);
            this.tabControl1.TabIndex = 70;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(684, 178);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Version properties";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(684, 178);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Version names";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // CustomerVersionConfigDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(717, 322);
            this.Controls.Add(this.tabControl1);
            this.Name = "CustomerVersionConfigDlg";
            this.Text = "Version";
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.tabControl1, 0);
            this.Controls.SetChildIndex(this.pnlCaption, 0);
            this.pnlCaption.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxCustomerVerson)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
