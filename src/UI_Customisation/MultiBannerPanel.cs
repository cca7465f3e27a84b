/*
 * Edits a banner element that holds a list of banners. Each banner is shown as one tab page with
 * its picture, two URLs and a duration in seconds, and a timeline strip below the tabs holds one
 * bar per banner at the same index. Tabs are the live state while editing: UpdateUI rebuilds them
 * from the working clone, and UpdateElement, called from SaveElement, writes them back in tab
 * order. ValidateUI must run after every structural change, because it renumbers the tab captions,
 * syncs the timeline bars and totals, and enables or disables the add, remove and move buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Controls;
using TelbeLia.Utilities;

namespace UI_Customisation
{
  internal class MultiBannerPanel : ConfigPanel
  {
    protected override void Dispose(bool disposing)
    {
      // Unsaved tab edits are written back through SaveElement before the panel goes away, so
      // closing the panel does not drop them.
      if (disposing && !m_HaveSaved)
        if (UnsavedElement != null)
          SaveElement();
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_HeightValueLabel = new System.Windows.Forms.Label();
      this.m_WidthValueLabel = new System.Windows.Forms.Label();
      this.m_HeightLabel = new System.Windows.Forms.Label();
      this.m_WidthLabel = new System.Windows.Forms.Label();
      this.m_BannerTabs = new System.Windows.Forms.TabControl();
      this.m_TimeLinePanel = new UI_Customisation.TimeLinePanel();
      this.SuspendLayout();
      // 
      // m_HeightValueLabel
      // 
      this.m_HeightValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_HeightValueLabel.Location = new System.Drawing.Point(77, 51);
      this.m_HeightValueLabel.Name = "m_HeightValueLabel";
      this.m_HeightValueLabel.Size = new System.Drawing.Size(35, 13);
      this.m_HeightValueLabel.TabIndex = 3;
      // 
      // m_WidthValueLabel
      // 
      this.m_WidthValueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_WidthValueLabel.Location = new System.Drawing.Point(77, 23);
      this.m_WidthValueLabel.Name = "m_WidthValueLabel";
      this.m_WidthValueLabel.Size = new System.Drawing.Size(35, 13);
      this.m_WidthValueLabel.TabIndex = 2;
      // 
      // m_HeightLabel
      // 
      this.m_HeightLabel.AutoSize = true;
      this.m_HeightLabel.Location = new System.Drawing.Point(25, 51);
      this.m_HeightLabel.Name = "m_HeightLabel";
      this.m_HeightLabel.Size = new System.Drawing.Size(38, 13);
      this.m_HeightLabel.TabIndex = 1;
      this.m_HeightLabel.Text = "Height";
      // 
      // m_WidthLabel
      // 
      this.m_WidthLabel.AutoSize = true;
      this.m_WidthLabel.Location = new System.Drawing.Point(25, 23);
      this.m_WidthLabel.Name = "m_WidthLabel";
      this.m_WidthLabel.Size = new System.Drawing.Size(35, 13);
      this.m_WidthLabel.TabIndex = 0;
      this.m_WidthLabel.Text = "Width";
      // 
      // m_BannerTabs
      // 
      this.m_BannerTabs.HotTrack = true;
      this.m_BannerTabs.Location = new System.Drawing.Point(3, 3);
      this.m_BannerTabs.Multiline = true;
      this.m_BannerTabs.Name = "m_BannerTabs";
      this.m_BannerTabs.Padding = new System.Drawing.Point(3, 3);
      this.m_BannerTabs.SelectedIndex = 0;
      this.m_BannerTabs.Size = new System.Drawing.Size(437, 163);
      this.m_BannerTabs.TabIndex = 28;
      // 
      // m_TimeLinePanel
      // 
      this.m_TimeLinePanel.Location = new System.Drawing.Point(3, 172);
      this.m_TimeLinePanel.Name = "m_TimeLinePanel";
      this.m_TimeLinePanel.SelectedTimeLine = -1;
      this.m_TimeLinePanel.Size = new System.Drawing.Size(437, 10);
      this.m_TimeLinePanel.TabIndex = 29;
      // 
      // MultiBannerPanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
      this.Controls.Add(this.m_BannerTabs);
      this.Controls.Add(this.m_TimeLinePanel);
      this.Name = "MultiBannerPanel";
      this.Size = new System.Drawing.Size(725, 185);
      this.Controls.SetChildIndex(this.m_TimeLinePanel, 0);
      this.Controls.SetChildIndex(this.m_BannerTabs, 0);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.Label m_HeightValueLabel;
    private System.Windows.Forms.Label m_WidthValueLabel;
    private System.Windows.Forms.Label m_HeightLabel;
    private System.Windows.Forms.Label m_WidthLabel;
    private System.Windows.Forms.TabControl m_BannerTabs;
    private TimeLinePanel m_TimeLinePanel;

    #endregion

    #region Selected element access properties
    /// <summary>
    /// Typed view of m_Element; the as-cast yields null when it is unset or not a
    /// CustomUIElementMultiBanner.
    /// </summary>
    private CustomUIElementMultiBanner Element
    {
      get
      {
        if (m_Element == null)
          return null;
        else
          return m_Element as CustomUIElementMultiBanner;
      }
      set
      {
        m_Element = value;
      }
    }

    /// <summary>
    /// Typed view of the working clone, with the same null rules as Element.
    /// </summary>
    private CustomUIElementMultiBanner UnsavedElement
    {
      get
      {
        if (m_UnsavedElement == null)
          return null;
        else
          return m_UnsavedElement as CustomUIElementMultiBanner;
      }
      set
      {
        m_UnsavedElement = value;
      }
    }
    #endregion

    #region Property values
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Set while UpdateUI rebuilds the tabs. UpdateElement returns early while it is set, so the
    /// half-built tabs are not written back over the banner list.
    /// </summary>
    private bool m_UIUpdating = false;
    /// <summary>
    /// Hosts a blank MultiBannerPanel with dialog texts applied. InsertTabPage copies its tab
    /// page's language into each new tab.
    /// </summary>
    private MultiBannerPanelForm m_TemplateTabPageForm = null;
    #endregion

    /// <summary>
    /// Builds only the designer controls, with no element. InitMultiBanner uses this to fill the
    /// template form.
    /// </summary>
    protected MultiBannerPanel()
    {
      InitializeComponent();
    }

    internal MultiBannerPanel(CustomUIElement element, CustomUIElementsData rootData) :
      base()
    {
      InitializeComponent();
      m_HoldsImageInfo = true;
      m_HoldsMultiBannerInfo = true;

      m_Element = element;
      m_RootData = rootData;
      m_UnsavedElement = m_Element.Clone();
      SetPasteOption();
      // Runs before LoadElement, because the tabs built by UpdateUI take their language from the
      // template form created here.
      InitMultiBanner();
      SetApplicationsTexts();
      LoadElement();
      UpdateImageIntegrity();
    }

    #region Initialisation functions
    private void InitMultiBanner()
    {
      m_AddBannerBtn.Click += new EventHandler(m_AddBannerBtn_Click);
      m_RemoveBannerBtn.Click += new EventHandler(m_RemoveBannerBtn_Click);
      m_MoveBannerUpBtn.Click += new EventHandler(m_MoveBannerUpBtn_Click);
      m_MoveBannerDownBtn.Click += new EventHandler(m_MoveBannerDownBtn_Click);
      this.VisibleChanged += new EventHandler(MultiBannerPanel_VisibleChanged);
      m_TimeLinePanel.TimeSelected += new TimeLinePanel.TimeSelectedHandler(m_TimeLinePanel_TimeSelected);
      m_BannerTabs.SelectedIndexChanged += new EventHandler(m_BannerTabs_SelectedIndexChanged);

      // When the first command-line argument is "WRITETEXTS", the template form is not built;
      // LoadElement skips UpdateUI in the same case.
      string[] cmdArgs = Environment.GetCommandLineArgs();
      if (cmdArgs.Length > 1 && cmdArgs[1] == "WRITETEXTS")
        return;

      MultiBannerPanelForm form = GetConfigPanelWrapForm(this) as MultiBannerPanelForm;
      if (form != null)
      {
        form.Controls.Add(new MultiBannerPanel());
        if (ApplicationTexts.Global != null)
          ApplicationTexts.Global.SetDialogTexts(form);
        m_TemplateTabPageForm = form;
      }
    }

    /// <summary>
    /// Ignores negative indices, the tab already selected, and indices past the last tab. Otherwise
    /// it selects the tab, which raises SelectedIndexChanged and syncs the timeline back.
    /// </summary>
    void m_TimeLinePanel_TimeSelected(object sender, int index)
    {
      if (index < 0) return;
      if (index == m_BannerTabs.SelectedIndex) return;
      if (index < m_BannerTabs.TabPages.Count)
        m_BannerTabs.SelectedIndex = index;
    }

    void m_BannerTabs_SelectedIndexChanged(object sender, EventArgs e)
    {
      m_TimeLinePanel.SelectedTimeLine = m_BannerTabs.SelectedIndex;
      ValidateUI();
    }

    private void MultiBannerPanel_VisibleChanged(object sender, EventArgs e)
    {
    }
    #endregion

    #region Action functions
    /// <summary>
    /// A null image inserts nothing and returns index unchanged. Otherwise the new banner gets
    /// empty URLs and a duration of 10 seconds.
    /// </summary>
    private int InsertTabPage(int index, Bitmap image)
    {
      if (image == null)
        return index;
      return InsertTabPage(index, new CustomUIElementMultiBanner.BannerData(image, string.Empty, string.Empty, 10));
    }
    private int InsertTabPage(int index, CustomUIElementMultiBanner.BannerData bannerData)
    {
      if (bannerData == null)
        bannerData = new CustomUIElementMultiBanner.BannerData();
      // The index is clamped: with 3 tabs, index 5 becomes 2 and index -1 becomes 0. The caption
      // set here is replaced with the 1-based number by ValidateUI.
      if (index > m_BannerTabs.TabPages.Count)
        index = m_BannerTabs.TabPages.Count - 1;
      if (index < 0)
        index = 0;
      TabPage page = new TabPage((index).ToString());
      page.BackColor = m_BannerTabs.Parent.BackColor;
      MultiBannerTabPage newTabPage = new MultiBannerTabPage();
      newTabPage.BackColor = page.BackColor;
      if (m_TemplateTabPageForm != null)
        if (m_TemplateTabPageForm.BannerTabPage != null)
          newTabPage.SetLanguage(m_TemplateTabPageForm.BannerTabPage);
      // Sets up the tab's picture box the same way as the image select panel in
      // m_AddBannerBtn_Click, using the working clone.
      ConfigureImagePanel(newTabPage.BannerPictureBox, UnsavedElement, newTabPage.BannerPictureGBox);
      page.Controls.Add(newTabPage);
      newTabPage.Dock = DockStyle.Fill;
      m_BannerTabs.TabPages.Insert(index, page);
      newTabPage.BannerPictureBox.Image = ImageUtil.CloneBitmap(bannerData.BannerPicture);
      newTabPage.BannerURLText = bannerData.BannerUrl;
      newTabPage.BannerLinkURLText = bannerData.BannerLinkUrl;
      newTabPage.BannerNumOfSeconds = bannerData.BannerDuration;
      // Later edits inside the tab raise ControlChanged, which marks the panel unsaved.
      newTabPage.ControlChanged += new MultiBannerTabPage.ControlChangedEventHandler(newTabPage_ControlChanged);
      // The timeline bar is inserted at the same index as the tab, so bars and tabs stay paired by
      // position.
      m_TimeLinePanel.InsertTimeLine(newTabPage.BannerNumOfSeconds, index);
      m_HaveSaved = false;
      return index;
    }

    void newTabPage_ControlChanged(object sender, EventArgs e)
    {
      m_HaveSaved = false;
      // Only duration changes need ValidateUI, to refresh the total seconds and the bar lengths.
      if (sender is NumericUpDown)
      {
        ValidateUI();
      }
    }

    private void MoveTabPage(Direction direction)
    {
      if (m_BannerTabs.SelectedIndex < 0)
        return;
      int origIndex = m_BannerTabs.SelectedIndex;
      // Left moves toward index 0. With the third of four tabs selected (index 2), Left gives 1
      // and Right gives 3. A move past either end returns without changes.
      int newIndex = origIndex + (direction == Direction.Left ? -1 : 1);
      if (newIndex < 0 || newIndex >= m_BannerTabs.TabPages.Count)
        return;
      TabPage tabPage = m_BannerTabs.TabPages[origIndex];
      // The bar's duration is read before removal, so it can be reinserted at newIndex together
      // with its tab.
      int timeline = m_TimeLinePanel.TimeLines[origIndex];
      m_TimeLinePanel.RemoveTimeLine(origIndex);
      m_TimeLinePanel.InsertTimeLine(timeline, newIndex);
      m_BannerTabs.TabPages.Remove(tabPage);
      m_BannerTabs.TabPages.Insert(newIndex, tabPage);
      m_BannerTabs.SelectedIndex = newIndex;
      ValidateUI();
      m_HaveSaved = false;
    }

    private void RemoveTabPage(int index)
    {
      // With no tabs the call does nothing. Otherwise an out-of-range index is clamped, as in
      // InsertTabPage, and the bar and the tab at that index are removed together.
      if (m_BannerTabs.TabPages.Count == 0)
        return;
      if (index >= m_BannerTabs.TabPages.Count)
        index = m_BannerTabs.TabPages.Count - 1;
      if (index < 0)
        index = 0;
      m_TimeLinePanel.RemoveTimeLine(index);
      TabPage removedPage = m_BannerTabs.TabPages[index];
      m_BannerTabs.TabPages.RemoveAt(index);
      removedPage.Dispose();
      m_HaveSaved = false;
    }

    /// <summary>
    /// The down button calls Left, and ValidateUI disables it on the first tab; the up button calls
    /// Right and is disabled on the last tab.
    /// </summary>
    private void m_MoveBannerDownBtn_Click(object sender, EventArgs e)
    {
      MoveTabPage(Direction.Left);
    }

    private void m_MoveBannerUpBtn_Click(object sender, EventArgs e)
    {
      MoveTabPage(Direction.Right);
    }

    private void m_RemoveBannerBtn_Click(object sender, EventArgs e)
    {
      RemoveTabPage(m_BannerTabs.SelectedIndex);
      ValidateUI();
    }

    private void m_AddBannerBtn_Click(object sender, EventArgs e)
    {
      Bitmap addImage = null;
      TelbeLia.Controls.ImageSelectPanel imagePanel = new TelbeLia.Controls.ImageSelectPanel();
      ConfigureImagePanel(imagePanel, UnsavedElement, null);
      
      imagePanel.RunImageSelect(imagePanel.ImageSelectFilter);

      addImage = imagePanel.SelectedImage;
      if (addImage == null)
        return;
      int newIndex;
      // Inserts after the selected tab. With no selection, SelectedIndex is -1, so the new tab
      // goes in at position 0. A cancelled dialog leaves addImage null and adds nothing.
      newIndex = InsertTabPage(m_BannerTabs.SelectedIndex + 1, addImage);
      m_BannerTabs.SelectedIndex = newIndex;
      ValidateUI();
    }

    protected override void OnImagePanelImageSelect(object sender, EventArgs e)
    {
      base.OnImagePanelImageSelect(sender, e);
    }
    #endregion

    #region Copy/Paste
    protected override void Copy()
    {
      // Writes the tabs into the working clone first, so the copy reflects what is on screen.
      SaveElement();
      if (m_UnsavedElement == null)
        return;
      CustomUIElementMultiBanner copiedElement = (CustomUIElementMultiBanner)m_UnsavedElement.Clone();
      m_MultiBannerCopy = copiedElement;
    }

    protected override void Paste()
    {
      if (m_MultiBannerCopy == null || m_Element == null)
        return;
      CustomUIElementMultiBanner oldElement = (CustomUIElementMultiBanner)m_Element.Clone();
      m_Element = m_MultiBannerCopy.Clone();
      oldElement.CopyBaseValuesTo(m_Element);
      base.Paste();
      // Rebuilds the tabs from UnsavedElement so the pasted banners appear.
      UpdateUI();
    }

    #endregion


    #region UI Updating functions
    protected override void LoadElement()
    {
      base.LoadElement();
      string[] cmdArgs = Environment.GetCommandLineArgs();
      if (cmdArgs.Length > 1 && cmdArgs[1] == "WRITETEXTS")
        return;
      UpdateUI();
    }

    protected override void SaveElement()
    {
      UpdateElement();
      base.SaveElement();
    }

    private void UpdateElement()
    {
      if (m_UIUpdating)
        return;
      if (UnsavedElement == null)
        return;
      // The banner list is rebuilt from scratch in tab order, so moves and removals made in the
      // tabs become the new order. A tab without the named MultiBannerTabPage control adds no
      // banner.
      UnsavedElement.ClearBanners();
      for (int i = 0; i < m_BannerTabs.TabCount; i++)
      {
        MultiBannerTabPage page = (MultiBannerTabPage)m_BannerTabs.TabPages[i].Controls["MultiBannerTabPage"];
        if (page != null)
          UnsavedElement.AddBanner(page.BannerPictureBox.SelectedImage, page.BannerURLText, page.BannerLinkURLText, page.BannerNumOfSeconds);
      }
    }

    /// <summary>
    /// Updates the state of the various user interface buttons according to the state of the UI
    /// </summary>
    private void ValidateUI()
    {
      int totalSeconds = 0;
      for (int i = 0; i < m_BannerTabs.TabCount; i++)
      {
        // Captions are renumbered from 1 on every pass, so after a move or removal they read 1, 2,
        // 3 in order.
        string pageText = (i + 1).ToString();
        if (m_BannerTabs.TabPages[i].Text != pageText)
          m_BannerTabs.TabPages[i].Text = (i + 1).ToString();
        try
        {
          MultiBannerTabPage page = (MultiBannerTabPage)m_BannerTabs.TabPages[i].Controls["MultiBannerTabPage"];
          if (page != null)
          {
            totalSeconds += page.BannerNumOfSeconds;
            // Pushes each tab's current duration onto its bar at the same index.
            m_TimeLinePanel.SetTimeLine(page.BannerNumOfSeconds, i);
          }
        }
        catch (Exception ex)
        {
          string msg = ex.Message;
        }
      }
      m_TotalSecondsLabel.Text = totalSeconds.ToString();
      // Adding is allowed only while the tab count is below
      // CustomUIElementMultiBanner.MaxNumOfBanners.
      m_AddBannerBtn.Enabled = m_BannerTabs.TabPages.Count < CustomUIElementMultiBanner.MaxNumOfBanners;
      if (m_BannerTabs.SelectedIndex == -1)
      {
        m_RemoveBannerBtn.Enabled = false;
        m_MoveBannerDownBtn.Enabled = false;
        m_MoveBannerUpBtn.Enabled = false;
      }
      else
      {
        m_RemoveBannerBtn.Enabled = true;
        if (m_BannerTabs.SelectedIndex == 0)
          m_MoveBannerDownBtn.Enabled = false;
        else
          m_MoveBannerDownBtn.Enabled = true;
        if (m_BannerTabs.SelectedIndex == m_BannerTabs.TabPages.Count - 1)
          m_MoveBannerUpBtn.Enabled = false;
        else
          m_MoveBannerUpBtn.Enabled = true;
      }
    }

    private void UpdateUI()
    {
      m_UIUpdating = true;
      if (UnsavedElement == null)
        return;
      // The pages are copied into an array before Clear, so they can still be disposed after they
      // leave the tab control.
      TabPage[] oldPages = new TabPage[m_BannerTabs.TabPages.Count];
      for (int p = 0; p < oldPages.Length; p++)
        oldPages[p] = m_BannerTabs.TabPages[p];
      m_BannerTabs.TabPages.Clear();
      foreach (TabPage oldPage in oldPages)
        oldPage.Dispose();
      m_TimeLinePanel.ClearTimeLines();
      CustomUIElementMultiBanner.BannerData[] banners = UnsavedElement.Banners;
      // Each banner is inserted at its own index, which appends it in order, so tab i shows banner
      // i.
      for (int i = 0; i < banners.Length; i++)
      {
        InsertTabPage(i, banners[i]);
      }
      m_TimeLinePanel.SelectedTimeLine = m_BannerTabs.SelectedIndex;
      ValidateUI();
      // Cleared only after ValidateUI, so the final rebuild pass also runs with UpdateElement
      // blocked.
      m_UIUpdating = false;
    }
    #endregion
  }
}
