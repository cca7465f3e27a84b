/*
 * An editing panel for album preview settings: the constructor clones the element into an unsaved
 * copy, and edits made through the controls (flip sound, flips per page, default script and four
 * effect images) write into that copy while m_HaveSaved records whether changes are pending. The
 * default-script combo is filled from enabled CustomUIElementPreviewScript elements found in the
 * root data area at the element's base path. m_DefaultScriptIndexList maps each combo position to
 * the number stored in DefaultScript. Copy and Paste pass settings through a static slot on
 * ConfigPanel. The preview button builds twenty numbered placeholder pages and shows them in a
 * modal AlbumViewPanel that uses the unsaved settings and the collected scripts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.Controls;
using System.Media;
using System.Collections.Generic;

namespace UI_Customisation
{
	/// <summary>
	/// Panel for editing the album preview settings.
	/// </summary>
	internal class PreviewSettingsPanel : ConfigPanel
	{
		/// <summary>
		/// Play, Clear and Load sit in m_FlipSoundGBox; UpdateSoundLogics enables Play and Clear
		/// only while a flip sound player exists.
		/// </summary>
		private Button m_PlayBtn;
		private Button m_ClearBtn;
		private Button m_LoadBtn;
		private GroupBox m_FlipSoundGBox;
		private Label m_FlipsPerPageLabel;
		private NumericUpDown m_FlipsPerPageValue;
		private GroupBox groupBox1;
        private GroupBox m_ButtonIconBox;
        private Label m_InformLabel;
        /// <summary>
        /// Each of these four ImageSelectPanels feeds one image property of UnsavedElement;
        /// OnImagePanelImageSelect tells them apart by comparing the sender reference.
        /// </summary>
        private ImageSelectPanel m_VerticalPagePic;
        private ImageSelectPanel m_ShadowEffectPic;
        private ImageSelectPanel m_CalendarHolderPic;
        private ImageSelectPanel m_BookHolderPic;
        private Label m_VerticalPageLabel;
        private Label m_ShadowEffectLabel;
        private Label m_CalendarHolderLabel;
        private Label m_BookHolderLabel;
        private ComboBox m_DefaultScriptCombo;
        private Label label1;
		private Button m_PreviewTest;
		/// <summary>
		/// Typed access to the element
		/// </summary>
        private CustomUIElementPreviewSettings Element
		{
			get
			{
                // A null m_Element passes through as null, while an element of any other type
                // makes the cast throw InvalidCastException.
                if (m_Element == null)
                    return null;
                else
                    return (CustomUIElementPreviewSettings)m_Element;
			}
			set
			{ 
				m_Element = value;
			}
		}

		/// <summary>
		/// Unsave values are stored in this
		/// </summary>
        private CustomUIElementPreviewSettings UnsavedElement
		{
			get
			{
                // Same cast rule as Element: null stays null, and any other element type throws on
                // the cast.
                if (m_UnsavedElement == null)
                    return null;
                else
                    return (CustomUIElementPreviewSettings)m_UnsavedElement;
			}
			set
			{
				m_UnsavedElement = value;
			}
		}
		#region Constructor
		/// <summary>
		/// Creates a PreviewSettingsPanel
		/// </summary>
		/// <param name="element"></param>
		/// <param name="rootData"></param>
        internal PreviewSettingsPanel(CustomUIElement element, CustomUIElementsData rootData)
		{
			// The order matters here: controls must exist before anything touches them, and the
			// clone must exist before LoadElement and ConfigurePanels read UnsavedElement.
			InitializeComponent();
			m_Element = element;
            m_RootData = rootData;
            m_UnsavedElement = m_Element.Clone();
			SetApplicationsTexts();
			// This is read after SetApplicationsTexts, so the base caption is whatever text that
			// call leaves on the group box; UpdateSoundLogics appends the sound status to it.
			m_FlipGBoxDefaultTxt = m_FlipSoundGBox.Text;
			LoadElement();
            SetPasteOption();
			ConfigurePanels();
			ConfigureSciptBox();
			UpdateImageIntegrity();
			// Loading sets control values, which fire change handlers that clear m_HaveSaved, so
			// the flag is reset once setup is finished.
			m_HaveSaved = true;
		}
		#endregion Constructor

		#region Private methods
		/// <summary>
		/// Configures the image panels
		/// </summary>
		private void ConfigurePanels()
		{
			ConfigureImagePanel(m_ShadowEffectPic, UnsavedElement, m_ShadowEffectLabel);
			ConfigureImagePanel(m_BookHolderPic, UnsavedElement, m_BookHolderLabel);
            ConfigureImagePanel(m_CalendarHolderPic, UnsavedElement, m_CalendarHolderLabel);
            ConfigureImagePanel(m_VerticalPagePic, UnsavedElement, m_VerticalPageLabel);
            
            //////////Setting image sizes
            m_ShadowEffectPic.ImageWidth = 200;
            m_ShadowEffectPic.ImageHeight = 100;
            m_BookHolderPic.ImageWidth = 200;
            m_BookHolderPic.ImageHeight = 100;
            m_CalendarHolderPic.ImageWidth = 100;
            m_CalendarHolderPic.ImageHeight = 50;
            m_VerticalPagePic.ImageWidth = 350;
            m_VerticalPagePic.ImageHeight = 495;

		}

        /// <summary>
        /// This function does not use the data stored in preview settings
        /// it instead browses through elements located at the same base path as the
        /// preview settings
        /// </summary>
        private void ConfigureSciptBox()
        {
            // This returns without filling the combo when there is no root data or no area at the
            // base path; in that case UpdateDefaultScript is not reached from here.
            CustomUIElementsData ScriptData = null;
            if (m_RootData != null)
                ScriptData = m_RootData.FindArea(m_Element.BasePath);
            if (ScriptData == null)
                return;

            //Iterating the scripts
            List<CustomUIElement> elements = ScriptData.Elements;

            m_ScriptList.Clear();
            m_ScriptNameList.Clear();
            m_DefaultScriptIndexList.Clear();

            // Only enabled scripts are counted, so the index list holds 0..n-1 and DefaultScript
            // stores a position among enabled scripts. For example, with scripts A (enabled), B
            // (disabled) and C (enabled), the combo shows A and C and the list is [0, 1].
            int EnabledScriptCounter = 0;

            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i] != null)
                {
                    // The exact type is compared, so subclasses of CustomUIElementPreviewScript
                    // are not listed.
                    if (elements[i].GetType() == typeof(CustomUIElementPreviewScript))
                    {
                        CustomUIElementPreviewScript item = (CustomUIElementPreviewScript)elements[i];
                        if (item.Enabled)
                        {
                            // The combo entry has the form "Text (ScriptName)".
                            string nameStr = item.Text + " (" + item.ScriptName + ")";
                            m_ScriptList.Add(item);
                            m_ScriptNameList.Add(nameStr);
                            m_DefaultScriptCombo.Items.Add(nameStr);

                            m_DefaultScriptIndexList.Add(EnabledScriptCounter);
                            EnabledScriptCounter++;
                        }
                    }
                }
            }
            UpdateDefaultScript();
        }

        /// <summary>
        /// Maps the stored DefaultScript to a combo index. If the value is not in the list and
        /// there are items, a value past the end selects the last item (5 with three items gives
        /// index 2), and a negative value clears the selection.
        /// </summary>
        private void UpdateDefaultScript()
        {
            int selectedIndex = m_DefaultScriptIndexList.IndexOf(UnsavedElement.DefaultScript);

            // Setting SelectedIndex fires m_DefaultScript_SelectedIndexChanged, which clears
            // m_HaveSaved and, when the last item is chosen, writes its mapped value into
            // DefaultScript. The flag is restored so this selection made by code does not mark the
            // panel as changed.
            bool HaveSaved = m_HaveSaved;
            if (selectedIndex == -1)
            {
                if (m_DefaultScriptCombo.Items.Count != 0)
                {
                    if (UnsavedElement.DefaultScript >= m_DefaultScriptCombo.Items.Count)
                    {
                        m_DefaultScriptCombo.SelectedIndex = m_DefaultScriptCombo.Items.Count-1;
                    }
                    else
                    {
                        m_DefaultScriptCombo.SelectedIndex = selectedIndex;
                    }
                }
                else
                    m_DefaultScriptCombo.SelectedIndex = -1;
            }
            else
                m_DefaultScriptCombo.SelectedIndex = selectedIndex;
            m_HaveSaved = HaveSaved;
        }
		#endregion Private methods

		#region Protected overrides
        /// <summary>
        /// When a image panel image is selected
        /// </summary>
        protected override void OnImagePanelImageSelect(object sender, EventArgs e)
        {
            // The base handler runs first; a sender that is none of the four panels changes
            // nothing here.
            base.OnImagePanelImageSelect(sender, e);
            if (sender == m_ShadowEffectPic)
            {
                UnsavedElement.ShadowEffect = ((ImageSelectPanel)sender).SelectedImage;
            }
            else if (sender == m_BookHolderPic)
            {
                UnsavedElement.BookHolder = ((ImageSelectPanel)sender).SelectedImage;
            }
            else if (sender == m_CalendarHolderPic)
            {
                UnsavedElement.CalendarHolder = ((ImageSelectPanel)sender).SelectedImage;
            }
            else if (sender == m_VerticalPagePic)
            {
                UnsavedElement.VerticalPage = ((ImageSelectPanel)sender).SelectedImage;
            }
        }

        protected override void Copy()
        {
            if (m_UnsavedElement == null)
                return;
            // The clone is taken from the unsaved element, so edits not yet saved are included in
            // the copy.
            CustomUIElementPreviewSettings newcopy = (CustomUIElementPreviewSettings)m_UnsavedElement.Clone();
            ConfigPanel.m_PreviewSettingsCopy = newcopy;
        }

        protected override void Paste()
        {
            // The operator | evaluates both sides; Paste does nothing when the copy slot is empty
            // or no element is set.
            if (ConfigPanel.m_PreviewSettingsCopy == null | m_Element == null)
                return;
            // The current element is cloned before it is replaced, so CopyBaseValuesTo can write
            // its base values over the pasted settings.
            CustomUIElementPreviewSettings checker = (CustomUIElementPreviewSettings)m_Element.Clone();
            
            // The copy is cloned again, so the stored copy can be pasted more than once. Paste
            // replaces m_Element, not m_UnsavedElement.
            m_Element = ConfigPanel.m_PreviewSettingsCopy.Clone();
            checker.CopyBaseValuesTo(m_Element);
            
            base.Paste();
        }

        protected override void LoadElement()
        {
            base.LoadElement();            
            // NumericUpDown throws ArgumentOutOfRangeException for values outside 1..500. A change
            // fires ValueChanged, which clears m_HaveSaved, so the next line sets it again.
            m_FlipsPerPageValue.Value = (decimal)UnsavedElement.FlipsPerPage;
            m_HaveSaved = true;
            UpdateSoundLogics();
            m_ShadowEffectPic.Image = UnsavedElement.ShadowEffect;
            m_BookHolderPic.Image = UnsavedElement.BookHolder;
            m_CalendarHolderPic.Image = UnsavedElement.CalendarHolder;
            m_VerticalPagePic.Image = UnsavedElement.VerticalPage;
            UpdateDefaultScript();
        }
		#endregion Protected overrides

		#region Event handlers
		private void m_LoadBtn_Click(object sender, EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Multiselect = false;
			fd.CheckFileExists = true;
			fd.Title = ApplicationTexts.Global.Text(51118);
			fd.Filter = "Sound files(*.WAV)|*.WAV";
			if (fd.ShowDialog() != DialogResult.OK)
				return;											   
			// File names shorter than three characters are ignored.
			if (fd.FileName.Length < 3)
				return;
			
			string filename = System.IO.Path.GetExtension(fd.FileName);
			
			// This is a substring test on the lowercased extension, so ".WAV" passes and any
			// extension containing "wav" does too.
			if (filename.ToLower().IndexOf("wav") == -1)
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51112) + " " + filename 
					+ "\n" + ApplicationTexts.Global.Text(51113) + " WAV", ApplicationTexts.Global.Text(51001), 
                    MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
				return;
			}

            m_HaveSaved = false;
            // The element loads the file, then UpdateSoundLogics fetches the new player and
            // updates the buttons and caption.
            UnsavedElement.LoadSoundFile(fd.FileName);
            UpdateSoundLogics();
		}

		private void m_ClearBtn_Click(object sender, EventArgs e)
		{
            // With the sound cleared, UpdateSoundLogics gets no player and disables Clear and
            // Play.
            UnsavedElement.FlipSound = null;
			m_HaveSaved = false;
			UpdateSoundLogics();
		}

		private void m_PlayBtn_Click(object sender, EventArgs e)
		{
			if(m_SoundPlayer == null)
				return;
			try
			{
				// Exceptions thrown by SoundPlayer.Play are shown in a message box and do not
				// propagate.
				m_SoundPlayer.Play();
			}
			catch(Exception ex)
			{
				CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51115) + "\n" + ex.Message);
			}
		}
		#endregion Event handlers

		#region Private Methods
		private void UpdateSoundLogics()
		{            
			// The cached player is refreshed only here, so every change to the flip sound must be
			// followed by this call.
			m_SoundPlayer = UnsavedElement.FlipSoundPlayer;
			if (m_SoundPlayer == null)
			{
				m_FlipSoundGBox.Text = m_FlipGBoxDefaultTxt + " : " + ApplicationTexts.Global.Text(51119);
				m_ClearBtn.Enabled = false;
				m_PlayBtn.Enabled = false; 
			}
			else
			{
				m_FlipSoundGBox.Text = m_FlipGBoxDefaultTxt + " : " + ApplicationTexts.Global.Text(51120);
				m_ClearBtn.Enabled = true;
				m_PlayBtn.Enabled = true;
			}
		}
		#endregion

		#region Members
		/// <summary>
		/// m_Play uses this player, which holds UnsavedElement.FlipSoundPlayer as of the last
		/// UpdateSoundLogics call.
		/// </summary>
		private SoundPlayer m_SoundPlayer = null;
		#endregion

		#region Private members
		private string m_FlipGBoxDefaultTxt = string.Empty;
		/// <summary>
		/// m_ScriptList and m_ScriptNameList run parallel to the combo items. m_ScriptList is also
		/// passed to AlbumViewPanel.
		/// </summary>
		private List<int> m_DefaultScriptIndexList = new List<int>();
        private List<CustomUIElementPreviewScript> m_ScriptList = new List<CustomUIElementPreviewScript>();
        private List<string> m_ScriptNameList = new List<string>();
        private System.ComponentModel.IContainer components = null;
        #endregion

		private void m_FlipsPerPageValue_ValueChanged(object sender, EventArgs e)
		{
			UnsavedElement.FlipsPerPage = (int)m_FlipsPerPageValue.Value;
			m_HaveSaved = false;
		}

		private void m_DefaultScript_SelectedIndexChanged(object sender, EventArgs e)
		{
            // SelectedIndex is -1 when the selection is cleared; this guard keeps -1 from being
            // used as a list index.
            if (m_DefaultScriptCombo.SelectedIndex < 0)
                return;
            UnsavedElement.DefaultScript = m_DefaultScriptIndexList[m_DefaultScriptCombo.SelectedIndex];
			m_HaveSaved = false;
		}

		private void m_DefaultScript_Clicked(object sender, EventArgs e)
		{
			// Clicking an empty combo shows a message instead of an empty drop-down.
			if (m_DefaultScriptCombo.Items.Count == 0)
			{
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51116) + "\n" + ApplicationTexts.Global.Text(51117));
			}
		}

		private void m_AlbumViewTest_Click(object sender, EventArgs e)
		{
			ShowPreviewTest(Allignment.Horizontal, AlbumPreviewAlbumType.book);
		}

        private void ShowPreviewTest(Allignment allignment, AlbumPreviewAlbumType type)
        {
            
            // Twenty 600x400 pages are built, each showing its number (1 to 20) in a 200-point
            // font. If a page throws while being built or drawn, it is skipped; if creation itself
            // failed, its slot stays null.
            Bitmap[] AlbumPages = new Bitmap[20];
            int counter = 0;
            while (counter < AlbumPages.Length)
            {
                try
                {

                    AlbumPages[counter] = ImageUtil.CreateColoredImage(new Size(600, 400), Color.WhiteSmoke);
                    Graphics g = Graphics.FromImage(AlbumPages[counter]);
                    Font newFont = new Font(SystemFonts.DefaultFont.FontFamily.Name, 200);
                    g.DrawString((counter + 1).ToString(), newFont, Brushes.Black, new PointF(10, 10));
                    g.Dispose();
                    newFont.Dispose();
                }
                catch (Exception e)
                {
                    string error = e.Message;
                }
                counter++;
            }

            Form form = null;
            form = new Form();
            form.ShowInTaskbar = false;
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.Size = new Size(800, 600);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.Text = "Preview test";
            AlbumViewPanel panel = null;
            FileSupport.ResolveWorkingDir();
            panel = new AlbumViewPanel(UnsavedElement, m_ScriptList.ToArray());
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            panel.AlbumAllignment = allignment;
            panel.AlbumPreviewType = type;

            // A vertical layout uses a fixed 150:200 ratio. A horizontal layout with scripts takes
            // the ratio of the chosen script's background. With no scripts, no ratio is set.
            if (allignment == Allignment.Vertical)
                panel.AlbumSizeRatio = new Size(150, 200);
            else if (m_ScriptList.Count != 0 )
            {
                int scriptIndex = UnsavedElement.DefaultScript;
                // Clamps the index into m_ScriptList: with three scripts, a DefaultScript of 7
                // gives 2 and -1 gives 0.
                if (m_ScriptList.Count <= scriptIndex)
                    scriptIndex = m_ScriptList.Count - 1;
                else if (scriptIndex < 0)
                    scriptIndex = 0;
                SizeF baseSize = m_ScriptList[scriptIndex].BackgroundElement.ElementSizeRatio;
                
                Size sizeRatio = CalcUtil.CalculateSizeRatio(panel.Size, baseSize);
                panel.AlbumSizeRatio = sizeRatio;
            }

            panel.Size = panel.Size; //Fits the panel according to size ratio
            panel.AlbumPages = AlbumPages;
            panel.SetScript(UnsavedElement.DefaultScript);
            // ShowDialog blocks until the form closes; the form is disposed before the page
            // bitmaps, so the view panel is gone when they are released.
            form.ShowDialog();
            form.Dispose();
            foreach (Bitmap page in AlbumPages)
                if (page != null)
                    page.Dispose();
        }

		#region Disposing
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_PlayBtn = new System.Windows.Forms.Button();
            this.m_ClearBtn = new System.Windows.Forms.Button();
            this.m_LoadBtn = new System.Windows.Forms.Button();
            this.m_FlipSoundGBox = new System.Windows.Forms.GroupBox();
            this.m_FlipsPerPageLabel = new System.Windows.Forms.Label();
            this.m_FlipsPerPageValue = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_PreviewTest = new System.Windows.Forms.Button();
            this.m_DefaultScriptCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ButtonIconBox = new System.Windows.Forms.GroupBox();
            this.m_InformLabel = new System.Windows.Forms.Label();
            this.m_VerticalPagePic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_ShadowEffectPic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_CalendarHolderPic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_BookHolderPic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_VerticalPageLabel = new System.Windows.Forms.Label();
            this.m_ShadowEffectLabel = new System.Windows.Forms.Label();
            this.m_CalendarHolderLabel = new System.Windows.Forms.Label();
            this.m_BookHolderLabel = new System.Windows.Forms.Label();
            this.m_FlipSoundGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_FlipsPerPageValue)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.m_ButtonIconBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_VerticalPagePic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ShadowEffectPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_CalendarHolderPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BookHolderPic)).BeginInit();
            this.SuspendLayout();
            // 
            // m_PlayBtn
            // 
            this.m_PlayBtn.Location = new System.Drawing.Point(187, 14);
            this.m_PlayBtn.Name = "m_PlayBtn";
            this.m_PlayBtn.Size = new System.Drawing.Size(86, 24);
            this.m_PlayBtn.TabIndex = 8;
            this.m_PlayBtn.Tag = "Switch";
            this.m_PlayBtn.Text = "Play";
            this.m_PlayBtn.UseVisualStyleBackColor = true;
            this.m_PlayBtn.Click += new System.EventHandler(this.m_PlayBtn_Click);
            // 
            // m_ClearBtn
            // 
            this.m_ClearBtn.Location = new System.Drawing.Point(95, 14);
            this.m_ClearBtn.Name = "m_ClearBtn";
            this.m_ClearBtn.Size = new System.Drawing.Size(86, 24);
            this.m_ClearBtn.TabIndex = 9;
            this.m_ClearBtn.Tag = "Switch";
            this.m_ClearBtn.Text = "Clear";
            this.m_ClearBtn.UseVisualStyleBackColor = true;
            this.m_ClearBtn.Click += new System.EventHandler(this.m_ClearBtn_Click);
            // 
            // m_LoadBtn
            // 
            this.m_LoadBtn.Location = new System.Drawing.Point(3, 14);
            this.m_LoadBtn.Name = "m_LoadBtn";
            this.m_LoadBtn.Size = new System.Drawing.Size(86, 24);
            this.m_LoadBtn.TabIndex = 10;
            this.m_LoadBtn.Tag = "Switch";
            this.m_LoadBtn.Text = "Load";
            this.m_LoadBtn.UseVisualStyleBackColor = true;
            this.m_LoadBtn.Click += new System.EventHandler(this.m_LoadBtn_Click);
            // 
            // m_FlipSoundGBox
            // 
            this.m_FlipSoundGBox.Controls.Add(this.m_ClearBtn);
            this.m_FlipSoundGBox.Controls.Add(this.m_PlayBtn);
            this.m_FlipSoundGBox.Controls.Add(this.m_LoadBtn);
            this.m_FlipSoundGBox.Location = new System.Drawing.Point(446, 3);
            this.m_FlipSoundGBox.Name = "m_FlipSoundGBox";
            this.m_FlipSoundGBox.Size = new System.Drawing.Size(276, 45);
            this.m_FlipSoundGBox.TabIndex = 11;
            this.m_FlipSoundGBox.TabStop = false;
            this.m_FlipSoundGBox.Tag = "";
            this.m_FlipSoundGBox.Text = "Flip Sound";
            // 
            // m_FlipsPerPageLabel
            // 
            this.m_FlipsPerPageLabel.AutoSize = true;
            this.m_FlipsPerPageLabel.Location = new System.Drawing.Point(6, 51);
            this.m_FlipsPerPageLabel.Name = "m_FlipsPerPageLabel";
            this.m_FlipsPerPageLabel.Size = new System.Drawing.Size(73, 13);
            this.m_FlipsPerPageLabel.TabIndex = 12;
            this.m_FlipsPerPageLabel.Tag = "Switch";
            this.m_FlipsPerPageLabel.Text = "Flips per page";
            // 
            // m_FlipsPerPageValue
            // 
            this.m_FlipsPerPageValue.Location = new System.Drawing.Point(122, 49);
            this.m_FlipsPerPageValue.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_FlipsPerPageValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_FlipsPerPageValue.Name = "m_FlipsPerPageValue";
            this.m_FlipsPerPageValue.Size = new System.Drawing.Size(44, 20);
            this.m_FlipsPerPageValue.TabIndex = 13;
            this.m_FlipsPerPageValue.Tag = "Switch";
            this.m_FlipsPerPageValue.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            this.m_FlipsPerPageValue.ValueChanged += new System.EventHandler(this.m_FlipsPerPageValue_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_PreviewTest);
            this.groupBox1.Controls.Add(this.m_DefaultScriptCombo);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_FlipsPerPageLabel);
            this.groupBox1.Controls.Add(this.m_FlipsPerPageValue);
            this.groupBox1.Location = new System.Drawing.Point(446, 51);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(276, 80);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "";
            this.groupBox1.Text = "Settings";
            // 
            // m_PreviewTest
            // 
            this.m_PreviewTest.Location = new System.Drawing.Point(172, 49);
            this.m_PreviewTest.Name = "m_PreviewTest";
            this.m_PreviewTest.Size = new System.Drawing.Size(98, 21);
            this.m_PreviewTest.TabIndex = 16;
            this.m_PreviewTest.Tag = "Switch";
            this.m_PreviewTest.Text = "Preview";
            this.m_PreviewTest.UseVisualStyleBackColor = true;
            this.m_PreviewTest.Click += new System.EventHandler(this.m_AlbumViewTest_Click);
            // 
            // m_DefaultScriptCombo
            // 
            this.m_DefaultScriptCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_DefaultScriptCombo.FormattingEnabled = true;
            this.m_DefaultScriptCombo.Location = new System.Drawing.Point(122, 18);
            this.m_DefaultScriptCombo.Name = "m_DefaultScriptCombo";
            this.m_DefaultScriptCombo.Size = new System.Drawing.Size(148, 21);
            this.m_DefaultScriptCombo.TabIndex = 15;
            this.m_DefaultScriptCombo.Tag = "Switch , Locked";
            this.m_DefaultScriptCombo.SelectedIndexChanged += new System.EventHandler(this.m_DefaultScript_SelectedIndexChanged);
            this.m_DefaultScriptCombo.Click += new System.EventHandler(this.m_DefaultScript_Clicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 14;
            this.label1.Tag = "Switch";
            this.label1.Text = "Default script";
            // 
            // m_ButtonIconBox
            // 
            this.m_ButtonIconBox.Controls.Add(this.m_InformLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_VerticalPagePic);
            this.m_ButtonIconBox.Controls.Add(this.m_ShadowEffectPic);
            this.m_ButtonIconBox.Controls.Add(this.m_CalendarHolderPic);
            this.m_ButtonIconBox.Controls.Add(this.m_BookHolderPic);
            this.m_ButtonIconBox.Controls.Add(this.m_VerticalPageLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_ShadowEffectLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_CalendarHolderLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_BookHolderLabel);
            this.m_ButtonIconBox.Location = new System.Drawing.Point(8, 3);
            this.m_ButtonIconBox.Name = "m_ButtonIconBox";
            this.m_ButtonIconBox.Size = new System.Drawing.Size(432, 179);
            this.m_ButtonIconBox.TabIndex = 28;
            this.m_ButtonIconBox.TabStop = false;
            this.m_ButtonIconBox.Tag = "";
            this.m_ButtonIconBox.Text = "Animated effects";
            // 
            // m_InformLabel
            // 
            this.m_InformLabel.AutoSize = true;
            this.m_InformLabel.Location = new System.Drawing.Point(78, 163);
            this.m_InformLabel.Name = "m_InformLabel";
            this.m_InformLabel.Size = new System.Drawing.Size(173, 13);
            this.m_InformLabel.TabIndex = 14;
            this.m_InformLabel.Text = "Click a frame to change it\'s settings";
            // 
            // m_VerticalPagePic
            // 
            this.m_VerticalPagePic.AllowDrop = true;
            this.m_VerticalPagePic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_VerticalPagePic.CheckImageSize = true;
            this.m_VerticalPagePic.Image = null;
            this.m_VerticalPagePic.ImageHeight = 0;
            this.m_VerticalPagePic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_VerticalPagePic.ImageWidth = 0;
            this.m_VerticalPagePic.Location = new System.Drawing.Point(316, 29);
            this.m_VerticalPagePic.Name = "m_VerticalPagePic";
            this.m_VerticalPagePic.Size = new System.Drawing.Size(98, 118);
            this.m_VerticalPagePic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_VerticalPagePic.TabIndex = 15;
            this.m_VerticalPagePic.TabStop = false;
            // 
            // m_ShadowEffectPic
            // 
            this.m_ShadowEffectPic.AllowDrop = true;
            this.m_ShadowEffectPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_ShadowEffectPic.CheckImageSize = true;
            this.m_ShadowEffectPic.Image = null;
            this.m_ShadowEffectPic.ImageHeight = 0;
            this.m_ShadowEffectPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_ShadowEffectPic.ImageWidth = 0;
            this.m_ShadowEffectPic.Location = new System.Drawing.Point(212, 29);
            this.m_ShadowEffectPic.Name = "m_ShadowEffectPic";
            this.m_ShadowEffectPic.Size = new System.Drawing.Size(98, 95);
            this.m_ShadowEffectPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_ShadowEffectPic.TabIndex = 15;
            this.m_ShadowEffectPic.TabStop = false;
            // 
            // m_CalendarHolderPic
            // 
            this.m_CalendarHolderPic.AllowDrop = true;
            this.m_CalendarHolderPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_CalendarHolderPic.CheckImageSize = true;
            this.m_CalendarHolderPic.Image = null;
            this.m_CalendarHolderPic.ImageHeight = 0;
            this.m_CalendarHolderPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_CalendarHolderPic.ImageWidth = 0;
            this.m_CalendarHolderPic.Location = new System.Drawing.Point(108, 29);
            this.m_CalendarHolderPic.Name = "m_CalendarHolderPic";
            this.m_CalendarHolderPic.Size = new System.Drawing.Size(98, 95);
            this.m_CalendarHolderPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_CalendarHolderPic.TabIndex = 15;
            this.m_CalendarHolderPic.TabStop = false;
            // 
            // m_BookHolderPic
            // 
            this.m_BookHolderPic.AllowDrop = true;
            this.m_BookHolderPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_BookHolderPic.CheckImageSize = true;
            this.m_BookHolderPic.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_BookHolderPic.Image = null;
            this.m_BookHolderPic.ImageHeight = 0;
            this.m_BookHolderPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_BookHolderPic.ImageWidth = 0;
            this.m_BookHolderPic.Location = new System.Drawing.Point(6, 29);
            this.m_BookHolderPic.Name = "m_BookHolderPic";
            this.m_BookHolderPic.Size = new System.Drawing.Size(96, 95);
            this.m_BookHolderPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_BookHolderPic.TabIndex = 14;
            this.m_BookHolderPic.TabStop = false;
            // 
            // m_VerticalPageLabel
            // 
            this.m_VerticalPageLabel.Location = new System.Drawing.Point(316, 150);
            this.m_VerticalPageLabel.Name = "m_VerticalPageLabel";
            this.m_VerticalPageLabel.Size = new System.Drawing.Size(98, 13);
            this.m_VerticalPageLabel.TabIndex = 13;
            this.m_VerticalPageLabel.Text = "Vertical page";
            this.m_VerticalPageLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_ShadowEffectLabel
            // 
            this.m_ShadowEffectLabel.Location = new System.Drawing.Point(212, 134);
            this.m_ShadowEffectLabel.Name = "m_ShadowEffectLabel";
            this.m_ShadowEffectLabel.Size = new System.Drawing.Size(98, 13);
            this.m_ShadowEffectLabel.TabIndex = 12;
            this.m_ShadowEffectLabel.Text = "Shadow effect";
            this.m_ShadowEffectLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_CalendarHolderLabel
            // 
            this.m_CalendarHolderLabel.Location = new System.Drawing.Point(105, 134);
            this.m_CalendarHolderLabel.Name = "m_CalendarHolderLabel";
            this.m_CalendarHolderLabel.Size = new System.Drawing.Size(101, 13);
            this.m_CalendarHolderLabel.TabIndex = 11;
            this.m_CalendarHolderLabel.Text = "Calendar holder";
            this.m_CalendarHolderLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_BookHolderLabel
            // 
            this.m_BookHolderLabel.Location = new System.Drawing.Point(6, 134);
            this.m_BookHolderLabel.Name = "m_BookHolderLabel";
            this.m_BookHolderLabel.Size = new System.Drawing.Size(96, 13);
            this.m_BookHolderLabel.TabIndex = 5;
            this.m_BookHolderLabel.Text = "Book holder";
            this.m_BookHolderLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // PreviewSettingsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_ButtonIconBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_FlipSoundGBox);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.Name = "PreviewSettingsPanel";
            this.Size = new System.Drawing.Size(725, 185);
            this.Controls.SetChildIndex(this.m_FlipSoundGBox, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.m_ButtonIconBox, 0);
            this.m_FlipSoundGBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_FlipsPerPageValue)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_ButtonIconBox.ResumeLayout(false);
            this.m_ButtonIconBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_VerticalPagePic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ShadowEffectPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_CalendarHolderPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BookHolderPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
