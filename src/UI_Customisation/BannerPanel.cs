/*
 * Edits a single banner element through two text boxes that hold its image URL and its link URL.
 * Each keystroke is written into a working clone of the element, not into the element itself. The
 * constructor clones the element, fills the boxes through LoadElement and marks the panel as
 * saved. The TextChanged handlers then mark it unsaved. Copy and Paste pass a clone of the working
 * copy through m_BannerCopy, and the replaced element's base values carry over onto the pasted
 * copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia.Controls;

namespace UI_Customisation
{
  internal class BannerPanel : ConfigPanel
  {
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
      this.m_BannerUrlTxt = new System.Windows.Forms.TextBox();
      this.m_BannerLinkUrlTxt = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.groupBox1.SuspendLayout();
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
      // m_BannerUrlTxt
      // 
      this.m_BannerUrlTxt.Location = new System.Drawing.Point(9, 46);
      this.m_BannerUrlTxt.Name = "m_BannerUrlTxt";
      this.m_BannerUrlTxt.Size = new System.Drawing.Size(357, 20);
      this.m_BannerUrlTxt.TabIndex = 27;
      this.m_BannerUrlTxt.Tag = "Locked";
      this.m_BannerUrlTxt.TextChanged += new System.EventHandler(this.m_BannerUrlTxt_TextChanged);
      // 
      // m_BannerLinkUrlTxt
      // 
      this.m_BannerLinkUrlTxt.Location = new System.Drawing.Point(9, 102);
      this.m_BannerLinkUrlTxt.Name = "m_BannerLinkUrlTxt";
      this.m_BannerLinkUrlTxt.Size = new System.Drawing.Size(357, 20);
      this.m_BannerLinkUrlTxt.TabIndex = 30;
      this.m_BannerLinkUrlTxt.Tag = "Locked";
      this.m_BannerLinkUrlTxt.TextChanged += new System.EventHandler(this.m_BannerLinkUrlTxt_TextChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label2.Location = new System.Drawing.Point(6, 83);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(120, 13);
      this.label2.TabIndex = 31;
      this.label2.Tag = "Switch";
      this.label2.Text = "Banner HiperLink URL :";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label3.Location = new System.Drawing.Point(6, 27);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(95, 13);
      this.label3.TabIndex = 32;
      this.label3.Tag = "Switch";
      this.label3.Text = "Banner Link URL :";
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Controls.Add(this.m_BannerUrlTxt);
      this.groupBox1.Controls.Add(this.label2);
      this.groupBox1.Controls.Add(this.m_BannerLinkUrlTxt);
      this.groupBox1.Location = new System.Drawing.Point(3, 3);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(373, 128);
      this.groupBox1.TabIndex = 33;
      this.groupBox1.TabStop = false;
      this.groupBox1.Tag = "Switch";
      this.groupBox1.Text = "Banner settings";
      // 
      // BannerPanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
      this.Controls.Add(this.groupBox1);
      this.Name = "BannerPanel";
      this.Size = new System.Drawing.Size(725, 185);
      this.Controls.SetChildIndex(this.groupBox1, 0);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private System.Windows.Forms.Label m_HeightValueLabel;
    private System.Windows.Forms.Label m_WidthValueLabel;
    private System.Windows.Forms.Label m_HeightLabel;
    private System.Windows.Forms.Label m_WidthLabel;
    private System.Windows.Forms.TextBox m_BannerUrlTxt;
    private System.Windows.Forms.TextBox m_BannerLinkUrlTxt;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.GroupBox groupBox1;

    #endregion

    #region Selected element access properties
    /// <summary>
    /// Typed view of m_Element; the as-cast yields null both when it is unset and when it holds
    /// some other kind of CustomUIElement.
    /// </summary>
    private CustomUIElementBanner Element
    {
      get
      {
        if (m_Element == null)
          return null;
        else
          return m_Element as CustomUIElementBanner;
      }
      set
      {
        m_Element = value;
      }
    }

    /// <summary>
    /// Typed view of the working clone, with the same null rules as Element.
    /// </summary>
    private CustomUIElementBanner UnsavedElement
    {
      get
      {
        if (m_UnsavedElement == null)
          return null;
        else
          return m_UnsavedElement as CustomUIElementBanner;
      }
      set
      {
        m_UnsavedElement = value;
      }
    }
    #endregion

    #region Property values
    private System.ComponentModel.IContainer components = null;
    #endregion


    internal BannerPanel(CustomUIElement element, CustomUIElementsData rootData)
      : base()
    {
      InitializeComponent();
      
      m_Element = element;
      m_RootData = rootData;
      // The text handlers write into this clone, so m_Element itself is not touched while the user
      // types.
      m_UnsavedElement = m_Element.Clone();
      SetApplicationsTexts();
      LoadElement();
      SetPasteOption();
      UpdateImageIntegrity();
    }

    protected override void Copy()
    {
      // With no working copy there is nothing to copy, and any earlier m_BannerCopy is kept.
      if (m_UnsavedElement == null)
        return;
      CustomUIElementBanner copiedElement = (CustomUIElementBanner)m_UnsavedElement.Clone();
      m_BannerCopy = copiedElement;
    }

    protected override void Paste()
    {
      if (m_BannerCopy == null || m_Element == null)
        return;
      // The current element is cloned before it is replaced, so CopyBaseValuesTo can carry its
      // base values onto the pasted clone.
      CustomUIElementBanner oldElement = (CustomUIElementBanner)m_Element.Clone();
      // A fresh clone is taken, so m_BannerCopy stays usable for later pastes.
      m_Element = m_BannerCopy.Clone();
      oldElement.CopyBaseValuesTo(m_Element);
      base.Paste();
    }

    #region UI data update functions

    /// <summary>
    /// Loads the element data into the UI controls
    /// </summary>
    protected override void LoadElement()
    {
      base.LoadElement();
      m_BannerUrlTxt.Text = UnsavedElement.BannerUrl;
      m_BannerLinkUrlTxt.Text = UnsavedElement.BannerLinkUrl;
      // Setting Text above raises TextChanged, which clears m_HaveSaved. Setting it to true
      // afterwards keeps a fresh load from counting as an unsaved edit.
      m_HaveSaved = true;
    }
    #endregion

    #region UI event handlers
    private void m_BannerUrlTxt_TextChanged(object sender, EventArgs e)
    {
      // Updates the working clone on every keystroke; the link URL handler below does the same for
      // BannerLinkUrl.
      UnsavedElement.BannerUrl = m_BannerUrlTxt.Text;
      m_HaveSaved = false;
    }

    private void m_BannerLinkUrlTxt_TextChanged(object sender, EventArgs e)
    {
      UnsavedElement.BannerLinkUrl = m_BannerLinkUrlTxt.Text;
      m_HaveSaved = false;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  }


  /// <summary>
  /// Empty form with no members of its own.
  /// </summary>
  internal class BannerPanelForm : Form
  {
    public BannerPanelForm()
    {
    }
  }
}
