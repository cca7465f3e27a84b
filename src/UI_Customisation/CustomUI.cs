/*
 * Provides a Windows Forms editor for the UI customisation settings of a chosen skin. On load it
 * reads shared settings from the database, loads localised texts and default resource paths, and
 * then loads the skin: it parses the skin's Config.ini into an element tree, applies a one-time
 * migration to the banner elements, and fills the tree view. Selecting a tree node writes the
 * whole tree back to the config file, then opens an editing panel for that element and shows the
 * nearest illustration. The Save Design button writes the tree as a binary UIConfig.dat into the
 * output folder. Changing skins saves and unloads the current tree before the new skin loads.
 */
using System;
using System.Collections.Generic;
using TelbeLia.Utilities;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using TelbeLia.Database;
using TelbeLia.Files;
using TelbeLia.Controls;
using System.Drawing;
using TelbeLia.Objects;
using CrossPlatform;

namespace UI_Customisation
{
    /// <summary>
    /// Holds one loaded skin at a time. m_ConfigFile and m_Data are set together by LoadConfigFile
    /// and LoadConfig, and are released together by UnloadAffiliate.
    /// </summary>
    internal class CustomUI : Form
    {
        /// <summary>
        /// Win32 extended window styles. CreateParams ORs them in to mirror the window layout for
        /// right-to-left languages.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        private TreeView m_DialogsList;
        private Panel m_ConfigPanel;
        private Panel m_ItemsPanel;
        private Panel m_ButtonsItem;
        private Label label1;
        private Button m_BinaryCreate;
        private Button m_BinaryLoad;
        private Button m_OpenAffiliateButton;
        private Button m_ExitButton;
        private PictureBox m_IllustrationBox;

        /// <summary>
        /// The setter ignores null. Together with the field initialiser and the null check in
        /// m_OpenAffiliateButton_Click, this keeps m_CurrentSkin non-null throughout the shown
        /// code.
        /// </summary>
        public TelbeLia.Utilities.SkinData CurrentSkin
        {
            get
            {
                return m_CurrentSkin;
            }
            set
            {
                if (value == null)
                    return;

                m_CurrentSkin = value;
            }
        }

        /// <summary>
        /// Returns the skin's folder, or an empty string when it has none.
        /// </summary>
        public string SourceConfigFolder
        {
            get
            {
                if (m_CurrentSkin != null)
                {
                    if (!string.IsNullOrEmpty(m_CurrentSkin.Folder))
                        return m_CurrentSkin.Folder;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Picks the folder in this order: first an explicitly set m_OutputPath, if it exists on
        /// disk; next the skin's OutputFolder, if it exists; last the skin's OutputFolder without
        /// checking it. For example, if m_OutputPath is "Out" and missing, and OutputFolder is
        /// "Skin/Out" and also missing, the result is still "Skin/Out". Any exception during a
        /// check counts as not found.
        /// </summary>
        public string OutputPath
        {
            get
            {
                string output = string.Empty;

                if (!string.IsNullOrEmpty(m_OutputPath))
                {
                    try
                    {
                        if (Directory.Exists(m_OutputPath))
                            output = m_OutputPath;
                    }
                    catch
                    {
                    }
                }

                if (output == string.Empty)
                {
                    if (m_CurrentSkin != null)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(m_CurrentSkin.OutputFolder))
                            {
                                if (Directory.Exists(m_CurrentSkin.OutputFolder))
                                    output = m_CurrentSkin.OutputFolder;
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (output == string.Empty)
                    output = m_CurrentSkin.OutputFolder;

                return output;
            }
            set
            {
                m_OutputPath = value;
            }
        }

        public bool CanSwitchSkins
        {
            get
            {
                return m_CanSwitchSkins;
            }
            set
            {
                m_CanSwitchSkins = value;
            }
        }

        /// <summary>
        /// A placeholder skin, so members that read m_CurrentSkin never see null before a real skin
        /// is chosen.
        /// </summary>
        private SkinData m_CurrentSkin = new SkinData("NO SKIN AVAILABLE", "", "");
        private string m_OutputPath = string.Empty;
        private bool m_CanSwitchSkins = true;


        /// <summary>
        /// The editing panel for the selected element, or null. It is replaced on each selection
        /// and removed by UnSelectPanel.
        /// </summary>
        private ConfigPanel m_CurrentPanel = null;
        /// <summary>
        /// The localised title, captured after the texts are applied. UnloadAffiliate restores it
        /// so that repeated loads do not stack " : name" suffixes.
        /// </summary>
        private string m_OriginalFormText = string.Empty;
        /// <summary>
        /// The only path setting that can change. CustomUI_Load overwrites it from the database,
        /// and because it is static the new value applies to every instance.
        /// </summary>
        private static string m_CommonFolder = "Common";

        #region Paths

        internal static string STR_AFFILIATE_INI_FILE
        {
            get
            {
                return "Config.ini";
            }
        }

        internal static string STR_AFFILIATE_CONFIG_FILE
        {
            get
            {
                return "UIConfig.dat";
            }
        }

        internal static string STR_DEFAULT_DIR
        {
            get
            {
                return "Global";
            }
        }

        internal static string STR_ELEMENT_ICON_DIR
        {
            get
            {
                return "ElementIcons";
            }
        }

        internal static string STR_RESOURCES_DIR
        {
            get
            {
                return "Resources";
            }
        }

        internal static string STR_AREA_IMAGE_KEY_NAME
        {
            get
            {
                return "Area";
            }
        }

        internal static string STR_SELECTED_IMAGE_KEY_NAME
        {
            get
            {
                return "Selected";
            }
        }

        internal static string STR_ELEMENT_DEFAULT_TYPE
        {
            get
            {
                return "*.PNG";
            }
        }

        internal static string STR_ILLUSTRATIONS_DIR
        {
            get
            {
                return "Illustrations";
            }
        }

        /// <summary>
        /// The root of every folder built by GetDefaultDir. It is read at call time, so it reflects
        /// the database value only after CustomUI_Load has run.
        /// </summary>
        internal static string STR_COMMON_FOLDER
        {
            get
            {
                return m_CommonFolder;
            }
        }

        internal static string STR_PROGRAM_DATA_DIR
        {
            get
            {
                return "CustomUI";
            }
        }

        internal static string STR_LARGE_FILE_NAME
        {
            get
            {
                return "NO_PIC_LARGE.PNG";
            }
        }

        internal static string STR_SMALL_FILE_NAME
        {
            get
            {
                return "NO_PIC_SMALL.PNG";
            }
        }
        #endregion

        /// <summary>
        /// The parser for the skin's Config.ini. UnSelectElement hands m_Data back to it and saves
        /// it, so it must be open whenever m_Data is non-null.
        /// </summary>
        private TelbeLia.Files.MultiListCfgFileParser m_ConfigFile = null;
        private TelbeLia.Utilities.CustomUIElementsData m_Data = null;
        /// <summary>
        /// The collection of the last node resolved in the tree. UpdateIllustrationImage walks up
        /// from it.
        /// </summary>
        private TelbeLia.Utilities.CustomUIElementsData m_SelectedData = null;
        private TelbeLia.Utilities.CustomUIElement m_SelectedItem = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Both constructors only build the controls. SetApplicationTexts uses this overload to
        /// create a temporary instance whose control texts it collects.
        /// </summary>
        public CustomUI(bool forText)
        {
            InitializeComponent();
        }

        public CustomUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before LoadAffiliate, because OnLoad raises this event inside base.OnLoad. Texts,
        /// the common folder and the original title are therefore ready before any skin loads.
        /// </summary>
        private void CustomUI_Load(object sender, EventArgs e)
        {
            m_OpenAffiliateButton.Visible = m_CanSwitchSkins;
            CommonConfigData commonData = null;
            // Any failure to read the database is swallowed. commonData then stays null, so the
            // language falls back to English, the language folder to empty, and the common folder
            // keeps its previous value.
            try
            {
				DBDatabase DataBase = new DBDatabase();
                DataBase = new DBDatabase();
                DataBase.Open();
                commonData = new CommonConfigData();
                DBCommonConfig CommonConfig = new DBCommonConfig(DataBase.Handle);
                CommonConfig.ReadConfig(commonData);
            }
            catch (Exception exc)
            {
                string strErr = exc.Message;
            }
            string strLanguage = "English";
            if (commonData != null)
            {
                // Must be set before LoadDefaultSettings, because GetDefaultDir builds every
                // resource path from STR_COMMON_FOLDER.
                m_CommonFolder = commonData.CommonFolder;
                if (commonData.Lang != null)
                if (commonData.Lang != string.Empty)
                    strLanguage = commonData.Lang;
            }
            
			MPRAppTexts.Init(commonData != null ? commonData.LangFolder : string.Empty, strLanguage);

            // A false result ends the process immediately through Process.Kill, so the closing
            // prompt and the save in FormClosing do not run.
            if (!LoadDefaultSettings())
            {
                Process myProcess = Process.GetCurrentProcess();
                myProcess.Kill();
            }
            SetApplicationTexts();
            SetLanguage();
            m_OriginalFormText = Text;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadAffiliate();
        }

        /// <summary>
        /// The panel can ask to save its own edits first. If the user answers No, closing is
        /// cancelled. Otherwise UnSelectElement writes the whole tree to Config.ini before the form
        /// closes.
        /// </summary>
        private void CustomUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_CurrentPanel != null)
                m_CurrentPanel.AskToSave();

            if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.QuitCSInformation), ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.QuitConfigUtilityCaption), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                e.Cancel = true;
            }
            else
                UnSelectElement(); //Save all data that may not have been stored		
        }

        /// <summary>
        /// Migrates the Banner and LocalBanner elements under MainScreen/Promotion into one 280×65
        /// MultiBanner. The new element is added only when no MultiBanner exists yet. The two old
        /// elements are then retyped as obsolete, so running this on every load is repeatable. If
        /// either source element is missing, the conversion returns null, or the save fails,
        /// nothing is changed.
        /// </summary>
        private void RunPatch()
        {
            if (m_Data == null)
                return;

            CustomUIElementsData mainScreenSection = m_Data.FindAreaRecursive(new string[] { "MainScreen", "Promotion" });
            if (mainScreenSection == null)
                return;


            CustomUIElementBanner banner = (CustomUIElementBanner)mainScreenSection.FindElement("Banner");
            CustomUIElementPicture localBanner = (CustomUIElementPicture)mainScreenSection.FindElement("LocalBanner");
            if ((banner == null) || (localBanner == null))
                return;

            CustomUIElementMultiBanner multiBanner = CustomUIElementMultiBanner.ConvertToMultiBanner(banner, localBanner, "MultiBanner");
            if (multiBanner == null)
                return;

            multiBanner.Height = 65;
            multiBanner.Width = 280;
            multiBanner.ElementFormat = CustomUIElementImageHolder.ElementImageFormat.All;



            CustomUIElementMultiBanner existing = (CustomUIElementMultiBanner)mainScreenSection.FindElement("MultiBanner");
            if (existing == null)
            {
                if (!m_Data.SaveElement(multiBanner))
                    return;
            }

            // The retyping happens in both cases, whether the MultiBanner was just saved or
            // already existed. It is skipped only when SaveElement fails.
            m_Data.SetData(banner.FullPathArr, "type", "Obsolete:Removed_From_List");
            m_Data.SetData(localBanner.FullPathArr, "type", "Obsolete:Removed_From_List");
        }

        /// <summary>
        /// Read when the window handle is created. The right-to-left styles are added only outside
        /// the designer and only once global texts exist.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if ((!this.DesignMode) && (ApplicationTexts.Global != null))
                {
                    if (ApplicationTexts.Global.RightToLeft)
                        cp.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
                }
                return cp;
            }
        }

        private void SetLanguage()
        {
            ApplicationTexts.Global.SetDialogTexts(this);
        }

        /// <summary>
        /// If the first command-line argument is "WRITETEXTS", builds this form, the skin selection
        /// dialog and the form for each element type. It collects their control texts and writes
        /// them to the English language file. In every case it then reads CustomUI.txt for the
        /// current language. Any error is swallowed, which leaves the texts from
        /// InitializeComponent in place.
        /// </summary>
        public void SetApplicationTexts()
        {

            try
            {		
                GUITexts dlgText = new GUITexts();
                GUITexts dlgTextGlobal = new GUITexts();

                string[] args = System.Environment.GetCommandLineArgs();

                if ((args.Length > 1) && (args[1] == "WRITETEXTS"))
                {
                    CustomUI textsDlg = new CustomUI(true);
                    dlgText = new GUITexts();
                    dlgText.GetDialogTexts(textsDlg);
                    ApplicationTexts.Global.AddDialogText(textsDlg.GetType().ToString(), dlgText);

                    SelectAffiliateDlg textsSelect = new SelectAffiliateDlg(true);
                    dlgText = new GUITexts();
                    dlgText.GetDialogTexts(textsSelect);
                    ApplicationTexts.Global.AddDialogText(textsSelect.GetType().ToString(), dlgText);

                    // Not every element type has a texts form, so types that return null are
                    // skipped.
                    foreach (CustomUIElement.CustomUIElementType value in Enum.GetValues(typeof(CustomUIElement.CustomUIElementType)))
                    {
                        Form appForm = ConfigPanel.GetApplicationTextsForm(value);
                        if (appForm != null)
                        {
                            dlgText = new GUITexts();
                            dlgText.GetDialogTexts(appForm);
                            ApplicationTexts.Global.AddDialogText(appForm.GetType().ToString(), dlgText);
                        }
                    }
                    ApplicationTexts.Global.WriteDialogTexts(ApplicationTexts.GetEnglishLangFilePath("CustomUI.txt"));
                }
                ApplicationTexts.Global.ReadDialogTexts(ApplicationTexts.GetLangFilePath("CustomUI.txt"));
            }
            catch
            {
            }

           
        }

        /// <summary>
        /// Sets static defaults shared by all element objects: the placeholder bitmaps, the
        /// illustration folder, and no automatic creation of illustration folders. A failure to
        /// load the tree icons is ignored, so this returns true in every path shown.
        /// </summary>
        private bool LoadDefaultSettings()
        {
           CustomUIElement.DefaultLargeBitmapPath = GetDefaultDir(STR_RESOURCES_DIR) + OsUtils.DirSepStr + STR_LARGE_FILE_NAME;
           CustomUIElement.DefaultSmallBitmapPath = GetDefaultDir(STR_RESOURCES_DIR) + OsUtils.DirSepStr + STR_SMALL_FILE_NAME;
		CustomUIElementsData.CreateIllustrationDir = false;
		
		string defaultIllustrationDir = GetDefaultDir(STR_ILLUSTRATIONS_DIR);
        CustomUIElementsData.MainGlobalWorkDir = defaultIllustrationDir;

		LoadDefaultElementTreeIcons();

        return true;
        }

        /// <summary>
        /// Builds a path relative to the current directory. For example, with STR_COMMON_FOLDER
        /// "Common", the separator "/" and SubDir "Resources", the result is
        /// "Common/CustomUI/Resources". An empty SubDir gives "Common/CustomUI" once the trailing
        /// separator is trimmed.
        /// </summary>
        private string GetDefaultDir(string SubDir)
		{
            string currentDir = STR_COMMON_FOLDER + OsUtils.DirSepStr + STR_PROGRAM_DATA_DIR;

        string correct = currentDir.TrimEnd(OsUtils.DirSepChr);
        string joinedPath = correct + OsUtils.DirSepStr + SubDir;
        return joinedPath.TrimEnd(OsUtils.DirSepChr);
        
        
		}

        /// <summary>
        /// Each step runs only if the previous one succeeded: open the file, parse the tree, fill
        /// the view. Any failure unloads again, so the tree and the title never show a half-loaded
        /// skin. The first UnloadAffiliate saves and closes whatever skin was loaded before.
        /// </summary>
        private void LoadAffiliate()
        {
            UnloadAffiliate();
            
            if (LoadConfigFile())
             if (LoadConfig())       
                if (LoadDefaultDialogsTree())
                {
         		    //Update the window title
				    Text += " : " + m_CurrentSkin.Name;
                    return;
                }
            UnloadAffiliate();
        }

        /// <summary>
        /// Returns false without a message for an empty skin, such as the placeholder, so the form
        /// starts with an empty tree.
        /// </summary>
        private bool LoadConfigFile()
        {
            if (m_CurrentSkin.IsEmpty)
                return false;



            // Load the File
            m_ConfigFile = new TelbeLia.Files.MultiListCfgFileParser();
            if (!m_ConfigFile.OpenFile(Path.Combine(m_CurrentSkin.Folder, STR_AFFILIATE_INI_FILE), FileMode.Open))
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ScriptFileError) + " " + STR_AFFILIATE_INI_FILE, ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ErrorCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        private bool LoadConfig()
        {
            if (m_ConfigFile == null)
                return false;

            // Set before parsing so that elements created from the data resolve their files
            // against this skin's folder.
            CustomUIElement.MainWorkDir = m_CurrentSkin.Folder;
            TelbeLia.Utilities.CustomUIElementsData data = TelbeLia.Utilities.CustomUIElementsData.FromMultiCfgData(m_ConfigFile.Data);


            m_Data = TelbeLia.Utilities.CustomUIElementsData.FromMultiCfgData(m_ConfigFile.Data);
            if (m_Data == null)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ScriptInvalid) + " " + STR_AFFILIATE_INI_FILE, ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ErrorCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Runs after a successful parse, so the migrated banners appear in the tree built
            // next.
            RunPatch();
            return true;
        }

        private bool LoadDefaultDialogsTree()
        {
            if (m_Data == null)
                return false;
            LoadTreeView(m_DialogsList.Nodes, m_Data);
            return true;

        }

        /// <summary>
        /// Loads each PNG in the icon folder into a 14×14 image list, keyed by its file name
        /// without the extension. Unreadable files are skipped. The list is attached to the tree
        /// only if an "Area" image is among them; otherwise the tree shows no icons. Element nodes
        /// look up icons by TypeString, so the icon files are expected to be named after the
        /// element types.
        /// </summary>
        private bool LoadDefaultElementTreeIcons()
        {
            string defaultdir = GetDefaultDir(STR_ELEMENT_ICON_DIR);
            if (!Directory.Exists(defaultdir))
                return false;
            string[] images = Directory.GetFiles(defaultdir, STR_ELEMENT_DEFAULT_TYPE);
            ImageList imgList = new ImageList();
            imgList.ImageSize = new Size(14, 14);

            bool gotArea = false;
            for (int lp = 0; lp < images.Length; lp++)
            {
                Bitmap bmp = null;
                try
                {
                    bmp = new Bitmap(images[lp]);
                }
                catch (Exception e)
                {
                    string str = e.Message;
                }
                if (bmp == null)
                    continue;

                string name = Path.GetFileNameWithoutExtension(images[lp]);
                if (name == STR_AREA_IMAGE_KEY_NAME)
                    gotArea = true;
                imgList.Images.Add(name, bmp);
            }

            if (gotArea)
            {
                m_DialogsList.ImageList = imgList;
                m_DialogsList.ImageKey = STR_AREA_IMAGE_KEY_NAME;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the sub-areas first, each with its children added recursively, and then the
        /// elements of this level. Any node with an empty name or text is skipped, and so is the
        /// whole subtree of a skipped area.
        /// </summary>
        private void LoadTreeView(TreeNodeCollection currentCollection, CustomUIElementsData currentTree)
        {
            if (currentTree == null)
                return;

            List<CustomUIElementsData> areas = currentTree.Areas;
            for (int lp = 0; lp < areas.Count; lp++)
            {
                TreeNode area = new TreeNode();
                area.Name = areas[lp].Key;
                area.Text = areas[lp].Name;
                area.ImageKey = STR_AREA_IMAGE_KEY_NAME;
                area.SelectedImageKey = STR_AREA_IMAGE_KEY_NAME;
                if ((area.Name == string.Empty) || (area.Text == string.Empty))
                    continue;
                currentCollection.Add(area);
                LoadTreeView(area.Nodes, areas[lp]);
            }
            List<CustomUIElement> elements = currentTree.Elements;
            for (int lp = 0; lp < elements.Count; lp++)
            {
                TreeNode element = new TreeNode();
                element.Name = elements[lp].Name;
                element.Text = elements[lp].Text;
                element.ImageKey = elements[lp].TypeString();
                element.SelectedImageKey = elements[lp].TypeString();
                if ((element.Name == string.Empty) || (element.Text == string.Empty))
                    continue;
                currentCollection.Add(element);
            }
        }

        /// <summary>
        /// The order matters. UnSelectElement saves m_Data through m_ConfigFile, so it must run
        /// before the file is closed and m_Data is cleared.
        /// </summary>
        private void UnloadAffiliate()
        {
            m_DialogsList.Nodes.Clear();
            UnSelectElement();
            if (m_ConfigFile != null)
				m_ConfigFile.CloseFile();
			m_Data = null;
			Text = m_OriginalFormText;
        }

        /// <summary>
        /// Saves and clears the previous selection before resolving the new node. An editing panel
        /// is created only when the node maps to an element; an area node only updates the
        /// illustration.
        /// </summary>
        private void m_DialogsList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UnSelectElement();

            CustomUIElementsData data = m_Data.FindByTreeNode(e.Node);
            if (data == null)
                return;

            m_SelectedData = data;
            Cursor current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            if (data.Element != null)
                SelectElement(data.Element);
            UpdateIllustrationImage(false);
            Cursor.Current = current;
        }

        /// <summary>
        /// With FromElement set, tries the selected element's own illustration first. Otherwise,
        /// and as the fallback, it climbs from the selected collection through its parents until
        /// one has an image. For example, for an element under MainScreen/Promotion where only
        /// MainScreen has an illustration, MainScreen's image is shown. If none has one, the
        /// default large bitmap is used, scaled to the box.
        /// </summary>
        private void UpdateIllustrationImage(bool FromElement)
        {
            Bitmap bmp = null;
            CustomUIElementsData collection = m_SelectedData;

            if (FromElement)
            {
                if (m_SelectedItem != null)
                    bmp = m_Data.GetIllustrationImage(m_SelectedItem);
            }

            while (bmp == null && collection != null)
            {
                bmp = collection.GetIllustrationImage();

                if (collection.Parent == null)
                    collection = null;
                else
                    collection = CustomUIElementsData.FromMultiCfgData(collection.Parent);
            }

            if (bmp == null)
                bmp = CustomUIElement.DefaultLargeBitmap;

            Bitmap big = ImageSelectPanel.GetSizedBitmap(bmp, m_IllustrationBox);

            m_IllustrationBox.Image = big;
        }

        /// <summary>
        /// The new panel is placed inside m_ConfigPanel. The illustration is then refreshed,
        /// preferring the element's own image.
        /// </summary>
        private void SelectElement(CustomUIElement item)
        {
            if (item == null)
                return;

            m_SelectedItem = item;
            m_CurrentPanel = ConfigPanel.CreatePanel(m_SelectedItem, m_Data, m_ConfigPanel);

            UpdateIllustrationImage(true);
        }

        /// <summary>
        /// Persists the whole element tree to Config.ini each time the selection is cleared. Tree
        /// navigation, closing, skin changes and saving therefore all write the file.
        /// </summary>
        private void UnSelectElement()
        {
            UnSelectPanel();
			if (m_Data != null)
			{
				m_ConfigFile.Data = m_Data;
				m_ConfigFile.SaveData();
			}
            m_SelectedItem = null;
            UpdateIllustrationImage(false);
        }

        private void UnSelectPanel()
        {
            if (m_CurrentPanel != null)
            {
                m_CurrentPanel.RemovePanel();
                m_CurrentPanel = null;
            }
        }

        private void m_DialogsList_Click(object sender, EventArgs e)
        {
            UpdateIllustrationImage(false);
        }

        private void m_ItemsList_Click(object sender, EventArgs e)
        {
            UpdateIllustrationImage(true);
        }

        /// <summary>
        /// First clears the selection so that edits in the open panel are saved into Config.ini. It
        /// then writes the binary UIConfig.dat, using the source folder's copy as input and the
        /// resolved OutputPath as the destination.
        /// </summary>
        private void BinarySaveToFile(object sender, EventArgs e)
        {

            if (m_Data == null)
                return;

            UnSelectElement(); //Save all data that may not have been stored

            m_DialogsList.SelectedNode = null;
            Cursor current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            TelbeLia.Utilities.BinaryCustomUIFileParser dataParse = new TelbeLia.Utilities.BinaryCustomUIFileParser();

            // Both paths are made absolute and stripped of trailing separators before the file
            // name is added. For example, "Skins/A/" becomes "<current dir>/Skins/A/UIConfig.dat".
            string sourceFile = Path.GetFullPath(SourceConfigFolder).TrimEnd(OsUtils.DirSepChr) + OsUtils.DirSepStr + STR_AFFILIATE_CONFIG_FILE;
            string outputFile = Path.GetFullPath(OutputPath).TrimEnd(OsUtils.DirSepChr) + OsUtils.DirSepStr + STR_AFFILIATE_CONFIG_FILE;


            bool saved = dataParse.Save(sourceFile, outputFile, m_Data);
            Cursor.Current = current;
            if (!saved)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ErrorBN_CSSaving), ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.ErrorCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(ApplicationTexts.ApplicationText.CSBinarySuccessfully));


        }

        /// <summary>
        /// This button is hidden in InitializeComponent. It loads a binary .DAT file, extracts its
        /// images into that file's folder and shows the preview element's calendar image as the
        /// illustration background.
        /// </summary>
        private void m_BinaryLoad_Click(object sender, EventArgs e)
        {
			if (m_Data == null)
				return;
        	
			string initpath = m_CurrentSkin.OutputFolder;

        	OpenFileDialog dlg = new OpenFileDialog();
		    // Called before and after the dialog, which can change the process's current
		    // directory. The relative paths from GetDefaultDir depend on that directory.
		    TelbeLia.Utilities.FileSupport.ResolveWorkingDir();
        	dlg.FileName = initpath;
        	dlg.Filter = "UI Config File|*.DAT";
        	dlg.CheckFileExists = false;
        	dlg.CheckPathExists = true;
        	DialogResult res = dlg.ShowDialog();
        	if (res != DialogResult.OK)
        		return;
		    TelbeLia.Utilities.FileSupport.ResolveWorkingDir();

        	TelbeLia.Utilities.BinaryCustomUIFileParser parse = new TelbeLia.Utilities.BinaryCustomUIFileParser();
        	parse.Load(dlg.FileName);
			
			string newpath = Path.GetDirectoryName(dlg.FileName);
			parse.SaveLoadedImages(newpath);

			CustomUIElement previewElement = parse.GetElement("Album_Preview.General_Settings");
			// A direct cast, so the element at this key must be a preview-settings element.
			CustomUIElementPreviewSettings previewSettings = (CustomUIElementPreviewSettings) previewElement;
			m_IllustrationBox.BackgroundImageLayout = ImageLayout.Stretch;
			m_IllustrationBox.BackgroundImage = previewSettings.CalendarHolder;
	
			CustomUIElement tabsElement = parse.GetElement("FirstDialog.FirstSubDialog1.AButtonDlg");
			CustomUIElement colorElement = parse.GetElement("FirstDialog.FirstSubDialog1.AColorDlg");
			CustomUIElement pictureElement = parse.GetElement("FirstDialog.FirstSubDialog1.APictureDlg");
			CustomUIElement textElement = parse.GetElement("FirstDialog.FirstSubDialog1.ALabelDlg");
			CustomUIElement AListElement = parse.GetElement("MainScreen.Promotion.MultiBanner1");
			
		}

        /// <summary>
        /// The panel can save its edits before the skin changes. m_ConfigFile still points at the
        /// old skin, so the save in LoadAffiliate's first unload writes the old tree to the old
        /// file before the new one opens.
        /// </summary>
        private void m_OpenAffiliateButton_Click(object sender, EventArgs e)
        {
            SelectAffiliateDlg dlg = new SelectAffiliateDlg();
            dlg.ShowDialog();
            if (dlg.SelectedSkin != null)
            {
                if (m_CurrentPanel != null)
                    m_CurrentPanel.AskToSave();
                m_CurrentSkin = dlg.SelectedSkin;
                LoadAffiliate();
            }
        }

        private void m_ExitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Disposes the designer components container, then the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. label1 fills m_ConfigPanel as a hint until an element panel
        /// is created. It also wires the tree, button, Load and FormClosing handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomUI));
            this.m_DialogsList = new TreeView();
            this.m_ConfigPanel = new Panel();
            this.label1 = new Label();
            this.m_ItemsPanel = new Panel();
            this.m_ButtonsItem = new Panel();
            this.m_ExitButton = new Button();
            this.m_OpenAffiliateButton = new Button();
            this.m_BinaryCreate = new Button();
            this.m_BinaryLoad = new Button();
            this.m_IllustrationBox = new PictureBox();
            this.m_ConfigPanel.SuspendLayout();
            this.m_ItemsPanel.SuspendLayout();
            this.m_ButtonsItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_IllustrationBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_DialogsList
            // 
            this.m_DialogsList.HideSelection = false;
            this.m_DialogsList.Location = new Point(3, 4);
            this.m_DialogsList.Name = "m_DialogsList";
            this.m_DialogsList.Size = new Size(230, 301);
            this.m_DialogsList.TabIndex = 0;
            this.m_DialogsList.AfterSelect += new TreeViewEventHandler(this.m_DialogsList_AfterSelect);
            this.m_DialogsList.Click += new EventHandler(this.m_DialogsList_Click);
            // 
            // m_ConfigPanel
            // 
            this.m_ConfigPanel.BorderStyle = BorderStyle.Fixed3D;
            this.m_ConfigPanel.Controls.Add(this.label1);
            this.m_ConfigPanel.Location = new Point(6, 341);
            this.m_ConfigPanel.Name = "m_ConfigPanel";
            this.m_ConfigPanel.Size = new Size(730, 190);
            this.m_ConfigPanel.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.Location = new Point(3, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(721, 155);
            this.label1.TabIndex = 6;
            this.label1.Text = "Please select a dialog to display it's configuration options";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // m_ItemsPanel
            // 
            this.m_ItemsPanel.BorderStyle = BorderStyle.Fixed3D;
            this.m_ItemsPanel.Controls.Add(this.m_DialogsList);
            this.m_ItemsPanel.Location = new Point(6, 15);
            this.m_ItemsPanel.Name = "m_ItemsPanel";
            this.m_ItemsPanel.Size = new Size(241, 312);
            this.m_ItemsPanel.TabIndex = 0;
            // 
            // m_ButtonsItem
            // 
            this.m_ButtonsItem.BorderStyle = BorderStyle.Fixed3D;
            this.m_ButtonsItem.Controls.Add(this.m_ExitButton);
            this.m_ButtonsItem.Controls.Add(this.m_OpenAffiliateButton);
            this.m_ButtonsItem.Controls.Add(this.m_BinaryCreate);
            this.m_ButtonsItem.Controls.Add(this.m_BinaryLoad);
            this.m_ButtonsItem.Location = new Point(6, 541);
            this.m_ButtonsItem.Name = "m_ButtonsItem";
            this.m_ButtonsItem.Size = new Size(730, 48);
            this.m_ButtonsItem.TabIndex = 4;
            // 
            // m_ExitButton
            // 
            this.m_ExitButton.Location = new Point(562, 6);
            this.m_ExitButton.Name = "m_ExitButton";
            this.m_ExitButton.Size = new Size(159, 32);
            this.m_ExitButton.TabIndex = 5;
            this.m_ExitButton.Text = "Exit";
            this.m_ExitButton.UseVisualStyleBackColor = true;
            this.m_ExitButton.Click += new EventHandler(this.m_ExitButton_Click);
            // 
            // m_OpenAffiliateButton
            // 
            this.m_OpenAffiliateButton.Location = new Point(376, 6);
            this.m_OpenAffiliateButton.Name = "m_OpenAffiliateButton";
            this.m_OpenAffiliateButton.Size = new Size(159, 32);
            this.m_OpenAffiliateButton.TabIndex = 4;
            this.m_OpenAffiliateButton.Text = "Open Design";
            this.m_OpenAffiliateButton.UseVisualStyleBackColor = true;
            this.m_OpenAffiliateButton.Click += new EventHandler(this.m_OpenAffiliateButton_Click);
            // 
            // m_BinaryCreate
            // 
            this.m_BinaryCreate.Location = new Point(6, 6);
            this.m_BinaryCreate.Name = "m_BinaryCreate";
            this.m_BinaryCreate.Size = new Size(159, 32);
            this.m_BinaryCreate.TabIndex = 3;
            this.m_BinaryCreate.Text = "Save Design";
            this.m_BinaryCreate.UseVisualStyleBackColor = true;
            this.m_BinaryCreate.Click += new EventHandler(this.BinarySaveToFile);
            // 
            // m_BinaryLoad
            // 
            this.m_BinaryLoad.FlatStyle = FlatStyle.Popup;
            this.m_BinaryLoad.Location = new Point(192, 6);
            this.m_BinaryLoad.Name = "m_BinaryLoad";
            this.m_BinaryLoad.Size = new Size(157, 32);
            this.m_BinaryLoad.TabIndex = 2;
            this.m_BinaryLoad.Text = "Binary Load";
            this.m_BinaryLoad.UseVisualStyleBackColor = true;
            this.m_BinaryLoad.Visible = false;
            this.m_BinaryLoad.Click += new EventHandler(this.m_BinaryLoad_Click);
            // 
            // m_IllustrationBox
            // 
            this.m_IllustrationBox.BorderStyle = BorderStyle.Fixed3D;
            this.m_IllustrationBox.Location = new Point(253, 15);
            this.m_IllustrationBox.Name = "m_IllustrationBox";
            this.m_IllustrationBox.Size = new Size(483, 312);
            this.m_IllustrationBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.m_IllustrationBox.TabIndex = 5;
            this.m_IllustrationBox.TabStop = false;
            // 
            // CustomUI
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new Size(741, 593);
            this.Controls.Add(this.m_IllustrationBox);
            this.Controls.Add(this.m_ButtonsItem);
            this.Controls.Add(this.m_ItemsPanel);
            this.Controls.Add(this.m_ConfigPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CustomUI";
            this.RightToLeft = RightToLeft.No;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Custom UI Configuration";
            this.Load += new EventHandler(this.CustomUI_Load);
            this.FormClosing += new FormClosingEventHandler(this.CustomUI_FormClosing);
            this.m_ConfigPanel.ResumeLayout(false);
            this.m_ItemsPanel.ResumeLayout(false);
            this.m_ButtonsItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_IllustrationBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
