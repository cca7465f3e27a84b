/*
 * Edits a button's four state images through a panel built on ConfigPanel. The constructor keeps
 * the given element and clones it into a working copy. It then loads that copy's images into four
 * image pickers. Each picker's selection writes back only into the working copy, so m_Element
 * stays untouched. Copy snapshots the working copy into m_ButtonCopy, and Paste builds a new
 * m_Element from that snapshot while keeping the current element's base values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UI_Customisation
{
   internal class ButtonPanel : ConfigPanel
   {
      private System.Windows.Forms.GroupBox m_ButtonIconBox;
      private System.Windows.Forms.Label m_NormalLabel;
      private System.Windows.Forms.Label m_DisabledLabel;
      private System.Windows.Forms.Label m_HighLightLabel;
      private System.Windows.Forms.Label m_DownLabel;
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Casts the shared element to the button type; null stays null, and an element of any other
      /// type throws InvalidCastException when read.
      /// </summary>
      private TelbeLia.Utilities.CustomUIElementButton Element
      {
         get { return (m_Element == null) ? null : (TelbeLia.Utilities.CustomUIElementButton) m_Element; }
         set { m_Element = value; }
      }

      /// <summary>
      /// Working copy that the image pickers edit; it starts as the clone made in the constructor.
      /// </summary>
      private TelbeLia.Utilities.CustomUIElementButton UnsavedElement
      {
         get { return (m_UnsavedElement == null) ? null : (TelbeLia.Utilities.CustomUIElementButton) m_UnsavedElement; }
         set { m_UnsavedElement = value; }
      }

      internal ButtonPanel(TelbeLia.Utilities.CustomUIElement element, TelbeLia.Utilities.CustomUIElementsData rootData)
      {
         // Must run first, because LoadElement and ConfigureImagePanel use the pickers and labels
         // created here.
         InitializeComponent();
         m_HoldsImageInfo = true;
         m_Element = element;
         m_RootData = rootData;
         // Cloning keeps m_Element unchanged while the pickers edit the copy; LoadElement reads
         // this copy, so it must exist before that call.
         m_UnsavedElement = m_Element.Clone();
         SetPasteOption();
         SetApplicationsTexts();
         LoadElement();
         // Each picker is paired with its caption label and bound to the same working copy.
         ConfigureImagePanel(m_NormalPic, UnsavedElement, m_NormalLabel);
         ConfigureImagePanel(m_DownPic, UnsavedElement, m_DownLabel);
         ConfigureImagePanel(m_HighLightPic, UnsavedElement, m_HighLightLabel);
         ConfigureImagePanel(m_DisabledPic, UnsavedElement, m_DisabledLabel);
         UpdateImageIntegrity();
         m_HaveSaved = true;
      }

      private TelbeLia.Controls.ImageSelectPanel m_NormalPic;
      private TelbeLia.Controls.ImageSelectPanel m_DisabledPic;
      private TelbeLia.Controls.ImageSelectPanel m_HighLightPic;
      private TelbeLia.Controls.ImageSelectPanel m_DownPic;
      private System.Windows.Forms.Label m_InformLabel;
      private System.Windows.Forms.Label m_HeightValueLabel;
      private System.Windows.Forms.Label m_WidthValueLabel;
      private System.Windows.Forms.Label m_HeightLabel;
      private System.Windows.Forms.Label m_WidthLabel;

      /// <summary>
      /// Routes a picked image to the state property of the picker that raised the event, matched
      /// by reference; a sender that is none of the four pickers changes nothing beyond what the
      /// base handler does.
      /// </summary>
      protected override void OnImagePanelImageSelect(object sender, EventArgs e)
      {
         base.OnImagePanelImageSelect(sender, e);
         if (sender == m_NormalPic)
         {
            UnsavedElement.NormalPic = ((TelbeLia.Controls.ImageSelectPanel) sender).SelectedImage;
         }
         else if (sender == m_DownPic)
         {
            UnsavedElement.DownPic = ((TelbeLia.Controls.ImageSelectPanel) sender).SelectedImage;
         }
         else if (sender == m_HighLightPic)
         {
            UnsavedElement.HiglightPic = ((TelbeLia.Controls.ImageSelectPanel) sender).SelectedImage;
         }
         else if (sender == m_DisabledPic)
         {
            UnsavedElement.DisabledPic = ((TelbeLia.Controls.ImageSelectPanel) sender).SelectedImage;
         }
      }

      /// <summary>
      /// Snapshots the working copy rather than m_Element, so picks not yet saved are included;
      /// each Copy replaces the previous snapshot.
      /// </summary>
      protected override void Copy()
      {
         if (m_UnsavedElement == null) return;
         m_ButtonCopy = (TelbeLia.Utilities.CustomUIElementButton) m_UnsavedElement.Clone();
      }

      protected override void Paste()
      {
         // Clones the current element and replaces m_Element with a fresh clone of the snapshot.
         // It then copies the old element's base values onto the new one, so only what
         // CopyBaseValuesTo leaves alone comes from the snapshot. Cloning the snapshot again
         // leaves it reusable for later pastes.
         if (m_ButtonCopy == null || m_Element == null) return;
         TelbeLia.Utilities.CustomUIElementButton oldElement = (TelbeLia.Utilities.CustomUIElementButton) m_Element.Clone();
         m_Element = m_ButtonCopy.Clone();
         oldElement.CopyBaseValuesTo(m_Element);
         base.Paste();
      }

      /// <summary>
      /// Returns early when no element is set; otherwise the base class loads first, then the
      /// pickers show the working copy's four state images.
      /// </summary>
      protected override void LoadElement()
      {
         if (m_Element == null) return;
         base.LoadElement();
         m_NormalPic.Image = UnsavedElement.NormalPic;
         m_DisabledPic.Image = UnsavedElement.DisabledPic;
         m_HighLightPic.Image = UnsavedElement.HiglightPic;
         m_DownPic.Image = UnsavedElement.DownPic;

      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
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
          this.m_ButtonIconBox = new System.Windows.Forms.GroupBox();
          this.m_InformLabel = new System.Windows.Forms.Label();
          this.m_DisabledPic = new TelbeLia.Controls.ImageSelectPanel();
          this.m_HighLightPic = new TelbeLia.Controls.ImageSelectPanel();
          this.m_DownPic = new TelbeLia.Controls.ImageSelectPanel();
          this.m_NormalPic = new TelbeLia.Controls.ImageSelectPanel();
          this.m_DisabledLabel = new System.Windows.Forms.Label();
          this.m_HighLightLabel = new System.Windows.Forms.Label();
          this.m_DownLabel = new System.Windows.Forms.Label();
          this.m_NormalLabel = new System.Windows.Forms.Label();
          this.m_HeightValueLabel = new System.Windows.Forms.Label();
          this.m_WidthValueLabel = new System.Windows.Forms.Label();
          this.m_HeightLabel = new System.Windows.Forms.Label();
          this.m_WidthLabel = new System.Windows.Forms.Label();
          this.m_ButtonIconBox.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_DisabledPic)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_HighLightPic)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_DownPic)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_NormalPic)).BeginInit();
          this.SuspendLayout();
          // 
          // m_ButtonIconBox
          // 
          this.m_ButtonIconBox.Controls.Add(this.m_InformLabel);
          this.m_ButtonIconBox.Controls.Add(this.m_DisabledPic);
          this.m_ButtonIconBox.Controls.Add(this.m_HighLightPic);
          this.m_ButtonIconBox.Controls.Add(this.m_DownPic);
          this.m_ButtonIconBox.Controls.Add(this.m_NormalPic);
          this.m_ButtonIconBox.Controls.Add(this.m_DisabledLabel);
          this.m_ButtonIconBox.Controls.Add(this.m_HighLightLabel);
          this.m_ButtonIconBox.Controls.Add(this.m_DownLabel);
          this.m_ButtonIconBox.Controls.Add(this.m_NormalLabel);
          this.m_ButtonIconBox.Location = new System.Drawing.Point(8, 3);
          this.m_ButtonIconBox.Name = "m_ButtonIconBox";
          this.m_ButtonIconBox.Size = new System.Drawing.Size(432, 179);
          this.m_ButtonIconBox.TabIndex = 2;
          this.m_ButtonIconBox.TabStop = false;
          this.m_ButtonIconBox.Tag = "";
          this.m_ButtonIconBox.Text = "Button Icons";
          // 
          // m_InformLabel
          // 
          this.m_InformLabel.AutoSize = true;
          this.m_InformLabel.Location = new System.Drawing.Point(115, 156);
          this.m_InformLabel.Name = "m_InformLabel";
          this.m_InformLabel.Size = new System.Drawing.Size(173, 13);
          this.m_InformLabel.TabIndex = 14;
          this.m_InformLabel.Text = "Click a frame to change it\'s settings";
          // 
          // m_DisabledPic
          // 
          this.m_DisabledPic.AllowDrop = true;
          this.m_DisabledPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
          this.m_DisabledPic.CheckImageSize = true;
          this.m_DisabledPic.Image = null;
          this.m_DisabledPic.ImageHeight = 0;
          this.m_DisabledPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
          this.m_DisabledPic.ImageWidth = 0;
          this.m_DisabledPic.Location = new System.Drawing.Point(329, 29);
          this.m_DisabledPic.Name = "m_DisabledPic";
          this.m_DisabledPic.Size = new System.Drawing.Size(85, 85);
          this.m_DisabledPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
          this.m_DisabledPic.TabIndex = 15;
          this.m_DisabledPic.TabStop = false;
          // 
          // m_HighLightPic
          // 
          this.m_HighLightPic.AllowDrop = true;
          this.m_HighLightPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
          this.m_HighLightPic.CheckImageSize = true;
          this.m_HighLightPic.Image = null;
          this.m_HighLightPic.ImageHeight = 0;
          this.m_HighLightPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
          this.m_HighLightPic.ImageWidth = 0;
          this.m_HighLightPic.Location = new System.Drawing.Point(225, 29);
          this.m_HighLightPic.Name = "m_HighLightPic";
          this.m_HighLightPic.Size = new System.Drawing.Size(85, 85);
          this.m_HighLightPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
          this.m_HighLightPic.TabIndex = 15;
          this.m_HighLightPic.TabStop = false;
          // 
          // m_DownPic
          // 
          this.m_DownPic.AllowDrop = true;
          this.m_DownPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
          this.m_DownPic.CheckImageSize = true;
          this.m_DownPic.Image = null;
          this.m_DownPic.ImageHeight = 0;
          this.m_DownPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
          this.m_DownPic.ImageWidth = 0;
          this.m_DownPic.Location = new System.Drawing.Point(121, 29);
          this.m_DownPic.Name = "m_DownPic";
          this.m_DownPic.Size = new System.Drawing.Size(85, 85);
          this.m_DownPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
          this.m_DownPic.TabIndex = 15;
          this.m_DownPic.TabStop = false;
          // 
          // m_NormalPic
          // 
          this.m_NormalPic.AllowDrop = true;
          this.m_NormalPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
          this.m_NormalPic.CheckImageSize = true;
          this.m_NormalPic.ForeColor = System.Drawing.SystemColors.ControlText;
          this.m_NormalPic.Image = null;
          this.m_NormalPic.ImageHeight = 0;
          this.m_NormalPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
          this.m_NormalPic.ImageWidth = 0;
          this.m_NormalPic.Location = new System.Drawing.Point(17, 29);
          this.m_NormalPic.Name = "m_NormalPic";
          this.m_NormalPic.Size = new System.Drawing.Size(85, 85);
          this.m_NormalPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
          this.m_NormalPic.TabIndex = 14;
          this.m_NormalPic.TabStop = false;
          // 
          // m_DisabledLabel
          // 
          this.m_DisabledLabel.Location = new System.Drawing.Point(329, 121);
          this.m_DisabledLabel.Name = "m_DisabledLabel";
          this.m_DisabledLabel.Size = new System.Drawing.Size(85, 13);
          this.m_DisabledLabel.TabIndex = 13;
          this.m_DisabledLabel.Text = "Disabled";
          this.m_DisabledLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
          // 
          // m_HighLightLabel
          // 
          this.m_HighLightLabel.Location = new System.Drawing.Point(225, 121);
          this.m_HighLightLabel.Name = "m_HighLightLabel";
          this.m_HighLightLabel.Size = new System.Drawing.Size(85, 13);
          this.m_HighLightLabel.TabIndex = 12;
          this.m_HighLightLabel.Text = "HighLight";
          this.m_HighLightLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
          // 
          // m_DownLabel
          // 
          this.m_DownLabel.Location = new System.Drawing.Point(121, 121);
          this.m_DownLabel.Name = "m_DownLabel";
          this.m_DownLabel.Size = new System.Drawing.Size(85, 13);
          this.m_DownLabel.TabIndex = 11;
          this.m_DownLabel.Text = "Down";
          this.m_DownLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
          // 
          // m_NormalLabel
          // 
          this.m_NormalLabel.Location = new System.Drawing.Point(14, 121);
          this.m_NormalLabel.Name = "m_NormalLabel";
          this.m_NormalLabel.Size = new System.Drawing.Size(88, 13);
          this.m_NormalLabel.TabIndex = 5;
          this.m_NormalLabel.Text = "Normal";
          this.m_NormalLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
          // ButtonPanel
          // 
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
          this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
          this.Controls.Add(this.m_ButtonIconBox);
          this.Name = "ButtonPanel";
          this.Size = new System.Drawing.Size(725, 185);
          this.Controls.SetChildIndex(this.m_ButtonIconBox, 0);
          this.m_ButtonIconBox.ResumeLayout(false);
          this.m_ButtonIconBox.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.m_DisabledPic)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_HighLightPic)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_DownPic)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.m_NormalPic)).EndInit();
          this.ResumeLayout(false);
          this.PerformLayout();

      }
      #endregion
   }

   /// <summary>
   /// Empty form with only a parameterless constructor.
   /// </summary>
   internal class ButtonPanelForm : Form
   {

      public ButtonPanelForm()
      {

      }
   }
}
