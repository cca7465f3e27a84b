/*
 * Lets the user pick a normal and a disabled icon for a label element and copy or paste those
 * settings between label panels. The constructor clones the element into a working copy, and every
 * icon edit goes to that copy, so the original stays untouched. Copy keeps a clone in a static
 * slot that all label panels share. Paste swaps in a clone from that slot but keeps the current
 * element's base values. In the constructor the working copy has to exist before LoadElement and
 * the image panels read it.
 */
using TelbeLia.Controls;
using TelbeLia.Utilities;
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace UI_Customisation
{
    internal class LabelPanel : ConfigPanel
    {
        private GroupBox m_ButtonIconBox;
        private Label m_NormalLabel;
        private Label m_DisabledLabel;
        private Label m_InformLabel;
        private Label m_HeightValueLabel;
        private Label m_WidthValueLabel;
        private Label m_HeightLabel;
        private Label m_WidthLabel;
        private ImageSelectPanel m_NormalPic;
        private ImageSelectPanel m_DisabledPic;
        /// <summary>
        /// Casts the base field. If the element stored in the base class is not a
        /// CustomUIElementLabel, this throws InvalidCastException.
        /// </summary>
        private CustomUIElementLabel Element
        {
            get
            {
                if (m_Element == null)
                    return null;
                return (CustomUIElementLabel)m_Element;
            }
            set
            {
                m_Element = value;
            }
        }
        private CustomUIElementLabel UnsavedElement
        {
            get
            {
                if (m_UnsavedElement == null)
                    return null;
                return (CustomUIElementLabel)m_UnsavedElement;
            }
            set
            {
                m_UnsavedElement = value;
            }
        }
        private System.ComponentModel.IContainer components = null;

        internal LabelPanel(CustomUIElement element, CustomUIElementsData rootData)
            : base()
        {
            InitializeComponent();
            m_HoldsImageInfo = true;
            m_Element = element;
            m_RootData = rootData;
            // The clone is made before LoadElement, because LoadElement reads the icons from
            // UnsavedElement rather than from m_Element.
            m_UnsavedElement = m_Element.Clone();
            LoadElement();
            SetPasteOption();
            SetApplicationsTexts();
            ConfigureImagePanel(m_NormalPic, UnsavedElement, m_NormalLabel);
            ConfigureImagePanel(m_DisabledPic, UnsavedElement, m_DisabledLabel);
            UpdateImageIntegrity();
            // Set after every loading step, so a freshly opened panel starts as unchanged.
            m_HaveSaved = true;
        }

        protected override void OnImagePanelImageSelect(object sender, EventArgs e)
        {
            base.OnImagePanelImageSelect(sender, e);
            // Picks the icon slot by comparing the sender's reference with each panel; any other
            // sender gets only the base handling.
            if (sender == m_NormalPic)
                UnsavedElement.NormalPic = ((ImageSelectPanel)sender).SelectedImage;
            else if (sender == m_DisabledPic)
                UnsavedElement.DisabledPic = ((ImageSelectPanel)sender).SelectedImage;
        }

        protected override void Copy()
        {
            if (m_UnsavedElement == null)
                return;
            // The slot is static, so a label copied in one panel can be pasted into any other.
            // Cloning means later edits in this panel don't change what was copied.
            ConfigPanel.m_LabelCopy = (CustomUIElementLabel)m_UnsavedElement.Clone();
        }

        protected override void Paste()
        {
            if (ConfigPanel.m_LabelCopy == null || m_Element == null)
                return;
            // Keeps a clone of the current element so that its base values can be written onto the
            // pasted copy. The result has the copied icons with this element's base values.
            CustomUIElementLabel uiElementLabel = (CustomUIElementLabel)m_Element.Clone();
            m_Element = ConfigPanel.m_LabelCopy.Clone();
            uiElementLabel.CopyBaseValuesTo(m_Element);
            base.Paste();
        }

        protected override void LoadElement()
        {
            // With no element there is nothing to show, so the image panels keep their designer
            // default of null.
            if (m_Element == null)
                return;
            base.LoadElement();
            m_NormalPic.Image = UnsavedElement.NormalPic;
            m_DisabledPic.Image = UnsavedElement.DisabledPic;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_ButtonIconBox = new System.Windows.Forms.GroupBox();
            this.m_InformLabel = new System.Windows.Forms.Label();
            this.m_DisabledPic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_NormalPic = new TelbeLia.Controls.ImageSelectPanel();
            this.m_DisabledLabel = new System.Windows.Forms.Label();
            this.m_NormalLabel = new System.Windows.Forms.Label();
            this.m_HeightValueLabel = new System.Windows.Forms.Label();
            this.m_WidthValueLabel = new System.Windows.Forms.Label();
            this.m_HeightLabel = new System.Windows.Forms.Label();
            this.m_WidthLabel = new System.Windows.Forms.Label();
            this.m_ButtonIconBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DisabledPic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NormalPic)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ButtonIconBox
            // 
            this.m_ButtonIconBox.Controls.Add(this.m_InformLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_DisabledPic);
            this.m_ButtonIconBox.Controls.Add(this.m_NormalPic);
            this.m_ButtonIconBox.Controls.Add(this.m_DisabledLabel);
            this.m_ButtonIconBox.Controls.Add(this.m_NormalLabel);
            this.m_ButtonIconBox.Location = new System.Drawing.Point(8, 3);
            this.m_ButtonIconBox.Name = "m_ButtonIconBox";
            this.m_ButtonIconBox.Size = new System.Drawing.Size(266, 179);
            this.m_ButtonIconBox.TabIndex = 2;
            this.m_ButtonIconBox.TabStop = false;
            this.m_ButtonIconBox.Text = "Label Icons";
            // 
            // m_InformLabel
            // 
            this.m_InformLabel.AutoSize = true;
            this.m_InformLabel.Location = new System.Drawing.Point(26, 156);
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
            this.m_DisabledPic.Location = new System.Drawing.Point(140, 31);
            this.m_DisabledPic.Name = "m_DisabledPic";
            this.m_DisabledPic.Size = new System.Drawing.Size(85, 85);
            this.m_DisabledPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_DisabledPic.TabIndex = 15;
            this.m_DisabledPic.TabStop = false;
            // 
            // m_NormalPic
            // 
            this.m_NormalPic.AllowDrop = true;
            this.m_NormalPic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_NormalPic.CheckImageSize = true;
            this.m_NormalPic.Image = null;
            this.m_NormalPic.ImageHeight = 0;
            this.m_NormalPic.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_NormalPic.ImageWidth = 0;
            this.m_NormalPic.Location = new System.Drawing.Point(20, 31);
            this.m_NormalPic.Name = "m_NormalPic";
            this.m_NormalPic.Size = new System.Drawing.Size(85, 85);
            this.m_NormalPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_NormalPic.TabIndex = 15;
            this.m_NormalPic.TabStop = false;
            // 
            // m_DisabledLabel
            // 
            this.m_DisabledLabel.Location = new System.Drawing.Point(137, 123);
            this.m_DisabledLabel.Name = "m_DisabledLabel";
            this.m_DisabledLabel.Size = new System.Drawing.Size(88, 13);
            this.m_DisabledLabel.TabIndex = 13;
            this.m_DisabledLabel.Text = "Disabled";
            this.m_DisabledLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_NormalLabel
            // 
            this.m_NormalLabel.Location = new System.Drawing.Point(17, 123);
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
            // LabelPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            this.Controls.Add(this.m_ButtonIconBox);
            this.Name = "LabelPanel";
            this.Size = new System.Drawing.Size(725, 185);
            this.Controls.SetChildIndex(this.m_ButtonIconBox, 0);
            this.m_ButtonIconBox.ResumeLayout(false);
            this.m_ButtonIconBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DisabledPic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NormalPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// A form with no content of its own; its constructor only calls the base constructor.
    /// </summary>
    internal class LabelPanelForm : Form
    {
        public LabelPanelForm()
            : base()
        {
        }
    }
}
