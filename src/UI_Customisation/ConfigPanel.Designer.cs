using System;
using System.Drawing;
using System.Windows.Forms;

namespace UI_Customisation
{
	internal partial class ConfigPanel
	{
        private System.Windows.Forms.Button m_CopyButton;
        private System.Windows.Forms.GroupBox m_OptionsBox;
        private System.Windows.Forms.Button m_PasteButton;
        private System.Windows.Forms.Button m_SaveButton;
        private System.Windows.Forms.GroupBox m_ImageSizeBox;
        private System.Windows.Forms.Label m_HeightValueLabel;
        private System.Windows.Forms.Label m_WidthValueLabel;
        private System.Windows.Forms.Label m_HeightLabel;
        private System.Windows.Forms.Label m_WidthLabel;
        private System.Windows.Forms.Label m_ImageSizeModeLabel;
        private System.Windows.Forms.ComboBox m_ImageSizeModeCombo;
        private System.Windows.Forms.Label m_ImageSizeModeValue;
        private System.Windows.Forms.GroupBox m_ColorInfoBox;
        private System.Windows.Forms.Label m_BlueValueLabel;
        private System.Windows.Forms.Label m_RedValueLabel;
        private System.Windows.Forms.Label m_BlueLabel;
        private System.Windows.Forms.Label m_RedLabel;
        private System.Windows.Forms.Label m_GreenValueLabel;
        private System.Windows.Forms.Label m_GreenLabel;
        private System.Windows.Forms.Label m_InformationLocation;
        private System.Windows.Forms.GroupBox m_FontInfoBox;
        private System.Windows.Forms.Label m_FontSizeLabel;
        private System.Windows.Forms.Label m_FontSizeValue;
        private System.Windows.Forms.Label m_FontNameLabel;
        private System.Windows.Forms.Label m_FontNameValue;
        private System.Windows.Forms.CheckBox m_FontUnderline;
        private System.Windows.Forms.CheckBox m_FontBoldChk;
        private System.Windows.Forms.CheckBox m_FontItalicChk;
        private System.Windows.Forms.GroupBox m_MultBannerInformationGBox;
        protected System.Windows.Forms.Button m_MoveBannerUpBtn;
        protected System.Windows.Forms.Button m_MoveBannerDownBtn;
        protected System.Windows.Forms.Button m_AddBannerBtn;
        protected System.Windows.Forms.Button m_RemoveBannerBtn;
        protected System.Windows.Forms.Label m_TotalSecondsInfLabel;
        protected System.Windows.Forms.Label m_TotalSecondsLabel;
        protected System.Drawing.Color DefaultImagePanelColor { get { return System.Drawing.Color.LightBlue; } }
        protected bool m_HaveSaved = false;
        protected TelbeLia.Utilities.CustomUIElement m_Element = null;
        protected TelbeLia.Utilities.CustomUIElement m_UnsavedElement = null;
        protected bool m_HoldsImageInfo = false;
        protected bool m_HoldsMultiBannerInfo = false;
        protected bool m_HoldsColorInfo = false;
        protected bool m_HoldsFontInfo = false;
        private System.Collections.Generic.List<TelbeLia.Controls.ImageSelectPanel> m_ImagePanelList = new System.Collections.Generic.List<TelbeLia.Controls.ImageSelectPanel>();
        private System.Collections.Generic.List<System.Windows.Forms.Control> m_BindedControlList = new System.Collections.Generic.List<System.Windows.Forms.Control>();
        private System.Collections.Generic.List<object> m_BindedListPropertyList = new System.Collections.Generic.List<object>();
        protected string STR_FILTER_ALL = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG";
        protected string STR_FILTER_PNG = "PNG(*.PNG)|*.PNG";
        protected TelbeLia.Utilities.CustomUIElementsData m_RootData = null;
        protected ConfigPanel()
		{
			InitializeComponent();
            m_ImageSizeModeCombo.Items.AddRange(Enum.GetNames(typeof(System.Windows.Forms.PictureBoxSizeMode)));
		}
        private void InitializeComponent()
        {
            this.m_SaveButton = new System.Windows.Forms.Button();
            this.m_CopyButton = new System.Windows.Forms.Button();
            this.m_OptionsBox = new System.Windows.Forms.GroupBox();
            this.m_PasteButton = new System.Windows.Forms.Button();
            this.m_ImageSizeBox = new System.Windows.Forms.GroupBox();
            this.m_ImageSizeModeValue = new System.Windows.Forms.Label();
            this.m_ImageSizeModeLabel = new System.Windows.Forms.Label();
            this.m_ImageSizeModeCombo = new System.Windows.Forms.ComboBox();
            this.m_HeightValueLabel = new System.Windows.Forms.Label();
            this.m_WidthValueLabel = new System.Windows.Forms.Label();
            this.m_HeightLabel = new System.Windows.Forms.Label();
            this.m_WidthLabel = new System.Windows.Forms.Label();
            this.m_ColorInfoBox = new System.Windows.Forms.GroupBox();
            this.m_GreenValueLabel = new System.Windows.Forms.Label();
            this.m_GreenLabel = new System.Windows.Forms.Label();
            this.m_BlueValueLabel = new System.Windows.Forms.Label();
            this.m_RedValueLabel = new System.Windows.Forms.Label();
            this.m_BlueLabel = new System.Windows.Forms.Label();
            this.m_RedLabel = new System.Windows.Forms.Label();
            this.m_InformationLocation = new System.Windows.Forms.Label();
            this.m_FontInfoBox = new System.Windows.Forms.GroupBox();
            this.m_FontSizeLabel = new System.Windows.Forms.Label();
            this.m_FontSizeValue = new System.Windows.Forms.Label();
            this.m_FontNameLabel = new System.Windows.Forms.Label();
            this.m_FontNameValue = new System.Windows.Forms.Label();
            this.m_FontUnderline = new System.Windows.Forms.CheckBox();
            this.m_FontBoldChk = new System.Windows.Forms.CheckBox();
            this.m_FontItalicChk = new System.Windows.Forms.CheckBox();
            this.m_MultBannerInformationGBox = new System.Windows.Forms.GroupBox();
            this.m_TotalSecondsInfLabel = new System.Windows.Forms.Label();
            this.m_TotalSecondsLabel = new System.Windows.Forms.Label();
            this.m_MoveBannerUpBtn = new System.Windows.Forms.Button();
            this.m_RemoveBannerBtn = new System.Windows.Forms.Button();
            this.m_MoveBannerDownBtn = new System.Windows.Forms.Button();
            this.m_AddBannerBtn = new System.Windows.Forms.Button();
            this.m_OptionsBox.SuspendLayout();
            this.m_ImageSizeBox.SuspendLayout();
            this.m_ColorInfoBox.SuspendLayout();
            this.m_FontInfoBox.SuspendLayout();
            this.m_MultBannerInformationGBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SaveButton
            // 
            this.m_SaveButton.Location = new System.Drawing.Point(7, 19);
            this.m_SaveButton.Name = "m_SaveButton";
            this.m_SaveButton.Size = new System.Drawing.Size(86, 24);
            this.m_SaveButton.TabIndex = 1;
            this.m_SaveButton.Text = "Save";
            this.m_SaveButton.UseVisualStyleBackColor = true;
            this.m_SaveButton.Visible = false;
            this.m_SaveButton.Click += new System.EventHandler(this.m_SaveButton_Click);
            // 
            // m_CopyButton
            // 
            this.m_CopyButton.Location = new System.Drawing.Point(7, 18);
            this.m_CopyButton.Name = "m_CopyButton";
            this.m_CopyButton.Size = new System.Drawing.Size(123, 24);
            this.m_CopyButton.TabIndex = 1;
            this.m_CopyButton.Text = "Copy";
            this.m_CopyButton.UseVisualStyleBackColor = true;
            this.m_CopyButton.Click += new System.EventHandler(this.m_CopyButton_Click);
            // 
            // m_OptionsBox
            // 
            this.m_OptionsBox.Controls.Add(this.m_PasteButton);
            this.m_OptionsBox.Controls.Add(this.m_CopyButton);
            this.m_OptionsBox.Controls.Add(this.m_SaveButton);
            this.m_OptionsBox.Location = new System.Drawing.Point(446, 134);
            this.m_OptionsBox.Name = "m_OptionsBox";
            this.m_OptionsBox.Size = new System.Drawing.Size(278, 48);
            this.m_OptionsBox.TabIndex = 1;
            this.m_OptionsBox.TabStop = false;
            this.m_OptionsBox.Tag = "";
            this.m_OptionsBox.Text = "Options";
            // 
            // m_PasteButton
            // 
            this.m_PasteButton.Location = new System.Drawing.Point(149, 18);
            this.m_PasteButton.Name = "m_PasteButton";
            this.m_PasteButton.Size = new System.Drawing.Size(123, 24);
            this.m_PasteButton.TabIndex = 2;
            this.m_PasteButton.Text = "Paste";
            this.m_PasteButton.UseVisualStyleBackColor = true;
            this.m_PasteButton.Click += new System.EventHandler(this.m_PasteButton_Click);
            // 
            // m_ImageSizeBox
            // 
            this.m_ImageSizeBox.Controls.Add(this.m_ImageSizeModeValue);
            this.m_ImageSizeBox.Controls.Add(this.m_ImageSizeModeLabel);
            this.m_ImageSizeBox.Controls.Add(this.m_ImageSizeModeCombo);
            this.m_ImageSizeBox.Controls.Add(this.m_HeightValueLabel);
            this.m_ImageSizeBox.Controls.Add(this.m_WidthValueLabel);
            this.m_ImageSizeBox.Controls.Add(this.m_HeightLabel);
            this.m_ImageSizeBox.Controls.Add(this.m_WidthLabel);
            this.m_ImageSizeBox.Location = new System.Drawing.Point(442, 315);
            this.m_ImageSizeBox.Name = "m_ImageSizeBox";
            this.m_ImageSizeBox.Size = new System.Drawing.Size(276, 125);
            this.m_ImageSizeBox.TabIndex = 4;
            this.m_ImageSizeBox.TabStop = false;
            this.m_ImageSizeBox.Text = "Image Information";
            this.m_ImageSizeBox.Visible = false;
            // 
            // m_ImageSizeModeValue
            // 
            this.m_ImageSizeModeValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ImageSizeModeValue.Location = new System.Drawing.Point(102, 48);
            this.m_ImageSizeModeValue.Name = "m_ImageSizeModeValue";
            this.m_ImageSizeModeValue.Size = new System.Drawing.Size(140, 19);
            this.m_ImageSizeModeValue.TabIndex = 6;
            this.m_ImageSizeModeValue.Visible = false;
            // 
            // m_ImageSizeModeLabel
            // 
            this.m_ImageSizeModeLabel.AutoSize = true;
            this.m_ImageSizeModeLabel.Location = new System.Drawing.Point(99, 16);
            this.m_ImageSizeModeLabel.Name = "m_ImageSizeModeLabel";
            this.m_ImageSizeModeLabel.Size = new System.Drawing.Size(89, 13);
            this.m_ImageSizeModeLabel.TabIndex = 5;
            this.m_ImageSizeModeLabel.Text = "Image Size Mode";
            this.m_ImageSizeModeLabel.Visible = false;
            // 
            // m_ImageSizeModeCombo
            // 
            this.m_ImageSizeModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ImageSizeModeCombo.Location = new System.Drawing.Point(102, 43);
            this.m_ImageSizeModeCombo.Name = "m_ImageSizeModeCombo";
            this.m_ImageSizeModeCombo.Size = new System.Drawing.Size(154, 21);
            this.m_ImageSizeModeCombo.TabIndex = 4;
            this.m_ImageSizeModeCombo.Visible = false;
            // 
            // m_HeightValueLabel
            // 
            this.m_HeightValueLabel.Location = new System.Drawing.Point(58, 54);
            this.m_HeightValueLabel.Name = "m_HeightValueLabel";
            this.m_HeightValueLabel.Size = new System.Drawing.Size(35, 13);
            this.m_HeightValueLabel.TabIndex = 3;
            this.m_HeightValueLabel.Tag = "Switch";
            // 
            // m_WidthValueLabel
            // 
            this.m_WidthValueLabel.Location = new System.Drawing.Point(58, 26);
            this.m_WidthValueLabel.Name = "m_WidthValueLabel";
            this.m_WidthValueLabel.Size = new System.Drawing.Size(35, 13);
            this.m_WidthValueLabel.TabIndex = 2;
            this.m_WidthValueLabel.Tag = "Switch";
            // 
            // m_HeightLabel
            // 
            this.m_HeightLabel.AutoSize = true;
            this.m_HeightLabel.Location = new System.Drawing.Point(6, 54);
            this.m_HeightLabel.Name = "m_HeightLabel";
            this.m_HeightLabel.Size = new System.Drawing.Size(38, 13);
            this.m_HeightLabel.TabIndex = 1;
            this.m_HeightLabel.Tag = "Switch";
            this.m_HeightLabel.Text = "Height";
            // 
            // m_WidthLabel
            // 
            this.m_WidthLabel.AutoSize = true;
            this.m_WidthLabel.Location = new System.Drawing.Point(6, 26);
            this.m_WidthLabel.Name = "m_WidthLabel";
            this.m_WidthLabel.Size = new System.Drawing.Size(35, 13);
            this.m_WidthLabel.TabIndex = 0;
            this.m_WidthLabel.Tag = "Switch";
            this.m_WidthLabel.Text = "Width";
            // 
            // m_ColorInfoBox
            // 
            this.m_ColorInfoBox.Controls.Add(this.m_GreenValueLabel);
            this.m_ColorInfoBox.Controls.Add(this.m_GreenLabel);
            this.m_ColorInfoBox.Controls.Add(this.m_BlueValueLabel);
            this.m_ColorInfoBox.Controls.Add(this.m_RedValueLabel);
            this.m_ColorInfoBox.Controls.Add(this.m_BlueLabel);
            this.m_ColorInfoBox.Controls.Add(this.m_RedLabel);
            this.m_ColorInfoBox.Location = new System.Drawing.Point(442, 446);
            this.m_ColorInfoBox.Name = "m_ColorInfoBox";
            this.m_ColorInfoBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ColorInfoBox.Size = new System.Drawing.Size(276, 125);
            this.m_ColorInfoBox.TabIndex = 7;
            this.m_ColorInfoBox.TabStop = false;
            this.m_ColorInfoBox.Text = "Color Information";
            this.m_ColorInfoBox.Visible = false;
            // 
            // m_GreenValueLabel
            // 
            this.m_GreenValueLabel.Location = new System.Drawing.Point(55, 52);
            this.m_GreenValueLabel.Name = "m_GreenValueLabel";
            this.m_GreenValueLabel.Size = new System.Drawing.Size(35, 13);
            this.m_GreenValueLabel.TabIndex = 5;
            this.m_GreenValueLabel.Tag = "Switch";
            // 
            // m_GreenLabel
            // 
            this.m_GreenLabel.AutoSize = true;
            this.m_GreenLabel.Location = new System.Drawing.Point(6, 52);
            this.m_GreenLabel.Name = "m_GreenLabel";
            this.m_GreenLabel.Size = new System.Drawing.Size(36, 13);
            this.m_GreenLabel.TabIndex = 4;
            this.m_GreenLabel.Tag = "Switch";
            this.m_GreenLabel.Text = "Green";
            // 
            // m_BlueValueLabel
            // 
            this.m_BlueValueLabel.Location = new System.Drawing.Point(55, 78);
            this.m_BlueValueLabel.Name = "m_BlueValueLabel";
            this.m_BlueValueLabel.Size = new System.Drawing.Size(35, 13);
            this.m_BlueValueLabel.TabIndex = 3;
            this.m_BlueValueLabel.Tag = "Switch";
            // 
            // m_RedValueLabel
            // 
            this.m_RedValueLabel.Location = new System.Drawing.Point(55, 26);
            this.m_RedValueLabel.Name = "m_RedValueLabel";
            this.m_RedValueLabel.Size = new System.Drawing.Size(35, 13);
            this.m_RedValueLabel.TabIndex = 2;
            this.m_RedValueLabel.Tag = "Switch";
            // 
            // m_BlueLabel
            // 
            this.m_BlueLabel.AutoSize = true;
            this.m_BlueLabel.Location = new System.Drawing.Point(6, 78);
            this.m_BlueLabel.Name = "m_BlueLabel";
            this.m_BlueLabel.Size = new System.Drawing.Size(28, 13);
            this.m_BlueLabel.TabIndex = 1;
            this.m_BlueLabel.Tag = "Switch";
            this.m_BlueLabel.Text = "Blue";
            // 
            // m_RedLabel
            // 
            this.m_RedLabel.AutoSize = true;
            this.m_RedLabel.Location = new System.Drawing.Point(6, 26);
            this.m_RedLabel.Name = "m_RedLabel";
            this.m_RedLabel.Size = new System.Drawing.Size(27, 13);
            this.m_RedLabel.TabIndex = 0;
            this.m_RedLabel.Tag = "Switch";
            this.m_RedLabel.Text = "Red";
            // 
            // m_InformationLocation
            // 
            this.m_InformationLocation.AutoSize = true;
            this.m_InformationLocation.Location = new System.Drawing.Point(446, 3);
            this.m_InformationLocation.Name = "m_InformationLocation";
            this.m_InformationLocation.Size = new System.Drawing.Size(103, 13);
            this.m_InformationLocation.TabIndex = 26;
            this.m_InformationLocation.Tag = "Locked";
            this.m_InformationLocation.Text = "Information Location";
            this.m_InformationLocation.Visible = false;
            // 
            // m_FontInfoBox
            // 
            this.m_FontInfoBox.Controls.Add(this.m_FontSizeLabel);
            this.m_FontInfoBox.Controls.Add(this.m_FontSizeValue);
            this.m_FontInfoBox.Controls.Add(this.m_FontNameLabel);
            this.m_FontInfoBox.Controls.Add(this.m_FontNameValue);
            this.m_FontInfoBox.Controls.Add(this.m_FontUnderline);
            this.m_FontInfoBox.Controls.Add(this.m_FontBoldChk);
            this.m_FontInfoBox.Controls.Add(this.m_FontItalicChk);
            this.m_FontInfoBox.Location = new System.Drawing.Point(160, 446);
            this.m_FontInfoBox.Name = "m_FontInfoBox";
            this.m_FontInfoBox.Size = new System.Drawing.Size(276, 125);
            this.m_FontInfoBox.TabIndex = 27;
            this.m_FontInfoBox.TabStop = false;
            this.m_FontInfoBox.Text = "Font Properties";
            // 
            // m_FontSizeLabel
            // 
            this.m_FontSizeLabel.AutoSize = true;
            this.m_FontSizeLabel.Location = new System.Drawing.Point(7, 54);
            this.m_FontSizeLabel.Name = "m_FontSizeLabel";
            this.m_FontSizeLabel.Size = new System.Drawing.Size(30, 13);
            this.m_FontSizeLabel.TabIndex = 36;
            this.m_FontSizeLabel.Tag = "Switch";
            this.m_FontSizeLabel.Text = "Size:";
            // 
            // m_FontSizeValue
            // 
            this.m_FontSizeValue.Location = new System.Drawing.Point(87, 53);
            this.m_FontSizeValue.Name = "m_FontSizeValue";
            this.m_FontSizeValue.Size = new System.Drawing.Size(44, 14);
            this.m_FontSizeValue.TabIndex = 35;
            this.m_FontSizeValue.Tag = "Switch";
            this.m_FontSizeValue.Text = "22";
            // 
            // m_FontNameLabel
            // 
            this.m_FontNameLabel.AutoSize = true;
            this.m_FontNameLabel.Location = new System.Drawing.Point(7, 26);
            this.m_FontNameLabel.Name = "m_FontNameLabel";
            this.m_FontNameLabel.Size = new System.Drawing.Size(38, 13);
            this.m_FontNameLabel.TabIndex = 34;
            this.m_FontNameLabel.Tag = "Switch";
            this.m_FontNameLabel.Text = "Name:";
            // 
            // m_FontNameValue
            // 
            this.m_FontNameValue.Location = new System.Drawing.Point(87, 25);
            this.m_FontNameValue.Name = "m_FontNameValue";
            this.m_FontNameValue.Size = new System.Drawing.Size(181, 17);
            this.m_FontNameValue.TabIndex = 33;
            this.m_FontNameValue.Tag = "Switch";
            this.m_FontNameValue.Text = "Arial";
            // 
            // m_FontUnderline
            // 
            this.m_FontUnderline.AutoCheck = false;
            this.m_FontUnderline.AutoSize = true;
            this.m_FontUnderline.Location = new System.Drawing.Point(167, 95);
            this.m_FontUnderline.Name = "m_FontUnderline";
            this.m_FontUnderline.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_FontUnderline.Size = new System.Drawing.Size(71, 17);
            this.m_FontUnderline.TabIndex = 30;
            this.m_FontUnderline.Tag = "Switch";
            this.m_FontUnderline.Text = "Underline";
            this.m_FontUnderline.UseVisualStyleBackColor = true;
            // 
            // m_FontBoldChk
            // 
            this.m_FontBoldChk.AutoCheck = false;
            this.m_FontBoldChk.AutoSize = true;
            this.m_FontBoldChk.Location = new System.Drawing.Point(10, 95);
            this.m_FontBoldChk.Name = "m_FontBoldChk";
            this.m_FontBoldChk.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_FontBoldChk.Size = new System.Drawing.Size(47, 17);
            this.m_FontBoldChk.TabIndex = 29;
            this.m_FontBoldChk.Tag = "Switch";
            this.m_FontBoldChk.Text = "Bold";
            this.m_FontBoldChk.UseVisualStyleBackColor = true;
            // 
            // m_FontItalicChk
            // 
            this.m_FontItalicChk.AutoCheck = false;
            this.m_FontItalicChk.AutoSize = true;
            this.m_FontItalicChk.Location = new System.Drawing.Point(88, 95);
            this.m_FontItalicChk.Name = "m_FontItalicChk";
            this.m_FontItalicChk.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_FontItalicChk.Size = new System.Drawing.Size(48, 17);
            this.m_FontItalicChk.TabIndex = 28;
            this.m_FontItalicChk.Tag = "Switch";
            this.m_FontItalicChk.Text = "Italic";
            this.m_FontItalicChk.UseVisualStyleBackColor = true;
            // 
            // m_MultBannerInformationGBox
            // 
            this.m_MultBannerInformationGBox.Controls.Add(this.m_TotalSecondsInfLabel);
            this.m_MultBannerInformationGBox.Controls.Add(this.m_TotalSecondsLabel);
            this.m_MultBannerInformationGBox.Controls.Add(this.m_MoveBannerUpBtn);
            this.m_MultBannerInformationGBox.Controls.Add(this.m_RemoveBannerBtn);
            this.m_MultBannerInformationGBox.Controls.Add(this.m_MoveBannerDownBtn);
            this.m_MultBannerInformationGBox.Controls.Add(this.m_AddBannerBtn);
            this.m_MultBannerInformationGBox.Location = new System.Drawing.Point(160, 315);
            this.m_MultBannerInformationGBox.Name = "m_MultBannerInformationGBox";
            this.m_MultBannerInformationGBox.Size = new System.Drawing.Size(276, 125);
            this.m_MultBannerInformationGBox.TabIndex = 28;
            this.m_MultBannerInformationGBox.TabStop = false;
            this.m_MultBannerInformationGBox.Text = "General Settings";
            this.m_MultBannerInformationGBox.Visible = false;
            // 
            // m_TotalSecondsInfLabel
            // 
            this.m_TotalSecondsInfLabel.AutoSize = true;
            this.m_TotalSecondsInfLabel.Location = new System.Drawing.Point(6, 82);
            this.m_TotalSecondsInfLabel.Name = "m_TotalSecondsInfLabel";
            this.m_TotalSecondsInfLabel.Size = new System.Drawing.Size(69, 13);
            this.m_TotalSecondsInfLabel.TabIndex = 46;
            this.m_TotalSecondsInfLabel.Tag = "Switch";
            this.m_TotalSecondsInfLabel.Text = "Rotation time";
            // 
            // m_TotalSecondsLabel
            // 
            this.m_TotalSecondsLabel.Location = new System.Drawing.Point(87, 82);
            this.m_TotalSecondsLabel.Name = "m_TotalSecondsLabel";
            this.m_TotalSecondsLabel.Size = new System.Drawing.Size(35, 13);
            this.m_TotalSecondsLabel.TabIndex = 45;
            this.m_TotalSecondsLabel.Tag = "Switch";
            // 
            // m_MoveBannerUpBtn
            // 
            this.m_MoveBannerUpBtn.Location = new System.Drawing.Point(167, 19);
            this.m_MoveBannerUpBtn.Name = "m_MoveBannerUpBtn";
            this.m_MoveBannerUpBtn.Size = new System.Drawing.Size(101, 23);
            this.m_MoveBannerUpBtn.TabIndex = 44;
            this.m_MoveBannerUpBtn.Tag = "Switch";
            this.m_MoveBannerUpBtn.Text = "Move Up";
            this.m_MoveBannerUpBtn.UseVisualStyleBackColor = true;
            // 
            // m_RemoveBannerBtn
            // 
            this.m_RemoveBannerBtn.Location = new System.Drawing.Point(197, 99);
            this.m_RemoveBannerBtn.Name = "m_RemoveBannerBtn";
            this.m_RemoveBannerBtn.Size = new System.Drawing.Size(70, 23);
            this.m_RemoveBannerBtn.TabIndex = 41;
            this.m_RemoveBannerBtn.Tag = "Switch";
            this.m_RemoveBannerBtn.Text = "Remove";
            this.m_RemoveBannerBtn.UseVisualStyleBackColor = true;
            // 
            // m_MoveBannerDownBtn
            // 
            this.m_MoveBannerDownBtn.Location = new System.Drawing.Point(167, 47);
            this.m_MoveBannerDownBtn.Name = "m_MoveBannerDownBtn";
            this.m_MoveBannerDownBtn.Size = new System.Drawing.Size(101, 23);
            this.m_MoveBannerDownBtn.TabIndex = 43;
            this.m_MoveBannerDownBtn.Tag = "Switch";
            this.m_MoveBannerDownBtn.Text = "Move Down";
            this.m_MoveBannerDownBtn.UseVisualStyleBackColor = true;
            // 
            // m_AddBannerBtn
            // 
            this.m_AddBannerBtn.Location = new System.Drawing.Point(121, 99);
            this.m_AddBannerBtn.Name = "m_AddBannerBtn";
            this.m_AddBannerBtn.Size = new System.Drawing.Size(70, 23);
            this.m_AddBannerBtn.TabIndex = 42;
            this.m_AddBannerBtn.Tag = "Switch";
            this.m_AddBannerBtn.Text = "Add";
            this.m_AddBannerBtn.UseVisualStyleBackColor = true;
            // 
            // ConfigPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.Controls.Add(this.m_MultBannerInformationGBox);
            this.Controls.Add(this.m_FontInfoBox);
            this.Controls.Add(this.m_InformationLocation);
            this.Controls.Add(this.m_ColorInfoBox);
            this.Controls.Add(this.m_ImageSizeBox);
            this.Controls.Add(this.m_OptionsBox);
            this.Name = "ConfigPanel";
            this.Size = new System.Drawing.Size(730, 574);
            this.m_OptionsBox.ResumeLayout(false);
            this.m_ImageSizeBox.ResumeLayout(false);
            this.m_ImageSizeBox.PerformLayout();
            this.m_ColorInfoBox.ResumeLayout(false);
            this.m_ColorInfoBox.PerformLayout();
            this.m_FontInfoBox.ResumeLayout(false);
            this.m_FontInfoBox.PerformLayout();
            this.m_MultBannerInformationGBox.ResumeLayout(false);
            this.m_MultBannerInformationGBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private void m_SaveButton_Click(object sender, EventArgs e)
        {
            SaveElement();
        }
        private void m_CopyButton_Click(object sender, EventArgs e)
        {
            if (m_Element == null) return;
            Copy();
            SetPasteOption();
        }
        private void m_PasteButton_Click(object sender, EventArgs e)
        {
            if (m_Element == null) return;
            Paste();
        }
        protected virtual void Copy()
        {
           
        }
        protected virtual void Paste()
        {
            LoadElement();
            m_HaveSaved = false;
        }
        protected virtual void SetPasteOption()
        {
            m_PasteButton.Enabled = CanPaste();
        }
        protected virtual bool CanPaste()
        {
            if (m_Element == null) return false;
            bool CanPasteElement = false;
            Type CurrentType = m_Element.GetType();
            if(CurrentType == typeof(TelbeLia.Utilities.CustomUIElementButton))
            {
                if (m_ButtonCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementColor))
            {
                if (m_ColorCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementPicture))
            {
                if (m_PictureCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementLabel))
            {
                if (m_LabelCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementPreviewSettings))
            {
                if (m_PreviewSettingsCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementPreviewScript))
            {
                if (m_PreviewScriptCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementBanner))
            {
                if (m_BannerCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementMultiBanner))
            {
                if (m_MultiBannerCopy != null) CanPasteElement = true;
            }
            else if (CurrentType == typeof(TelbeLia.Utilities.CustomUIElementFont))
            {
                if (m_FontCopy != null) CanPasteElement = true;
            }
            return CanPasteElement;
        }
        protected static TelbeLia.Utilities.CustomUIElementButton m_ButtonCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementPicture m_PictureCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementColor m_ColorCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementLabel m_LabelCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementPreviewSettings m_PreviewSettingsCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementPreviewScript m_PreviewScriptCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementBanner m_BannerCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementMultiBanner m_MultiBannerCopy = null;
        protected static TelbeLia.Utilities.CustomUIElementFont m_FontCopy = null;
        protected void SetApplicationsTexts()
        {
            string[] args = System.Environment.GetCommandLineArgs();
            if (args.Length > 1 && args[1] == "WRITETEXTS") return;
            Form newForm = GetConfigPanelWrapForm(this);
            if (newForm != null)
            {
                newForm.Visible = false;
                newForm.Controls.Add(this);
                TelbeLia.Utilities.ApplicationTexts.Global.SetDialogTexts(newForm);
                newForm.Controls.Remove(this);
                newForm.Dispose();
            }
            TelbeLia.Utilities.FormUtil.RecursiveAdjustLanguageControl(this);
        }
        public static Form GetApplicationTextsForm(TelbeLia.Utilities.CustomUIElement.CustomUIElementType elementType)
        {
            Form GeneratedForm = null;
            TelbeLia.Utilities.CustomUIElement SelectedElement = TelbeLia.Utilities.CustomUIElement.CreateFromType(elementType.ToString());
            if (SelectedElement != null)
            {
                ConfigPanel SelectedPanel = ConfigPanel.CreatePanel(SelectedElement, null);
                if (SelectedPanel != null)
                {
                    GeneratedForm = GetConfigPanelWrapForm(SelectedPanel);
                    if(GeneratedForm!=null) GeneratedForm.Controls.Add(SelectedPanel);
                }
            }
            return GeneratedForm;
        }
        protected static Form GetConfigPanelWrapForm(ConfigPanel panel)
        {
            Form ReturnForm = null;
            if (panel != null)
            {
                string TypeName = panel.GetType().Name + "Form";
                System.Type FormType = System.Type.GetType(panel.GetType().Namespace + "." + TypeName, false);
                if (FormType != null)
                {
                    try
                    {
                        ReturnForm = (Form)FormType.GetConstructor(new System.Type[] { }).Invoke(new object[] { });
                    }
                    catch (Exception ex)
                    {
                        string text = ex.Message;
                    }
                }
            }
            return ReturnForm;
        }
        public static ConfigPanel CreatePanel(TelbeLia.Utilities.CustomUIElement Element,
            TelbeLia.Utilities.CustomUIElementsData RootData,System.Windows.Forms.Control Parent)
        {
            if (Element == null || Parent == null) return null;
            ConfigPanel newPanel = CreatePanel(Element,RootData);
            if (newPanel == null) return null;
            newPanel.Disposed += new EventHandler(newPanel.newPanel_Disposed);
            Parent.Controls.Add(newPanel);
            newPanel.BringToFront();
            return newPanel;
        }
        public static ConfigPanel CreatePanel(TelbeLia.Utilities.CustomUIElement Element,
            TelbeLia.Utilities.CustomUIElementsData RootData)
        {
            if (Element == null) return null;
            System.Type ElementType = Element.GetType();
            ConfigPanel returnVal = null;
            if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementButton))
            {
                returnVal = new UI_Customisation.ButtonPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementColor))
            {
                returnVal = new UI_Customisation.ColorPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementPicture))
            {
                returnVal = new UI_Customisation.PicturePanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementLabel))
            {
                returnVal = new UI_Customisation.LabelPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementPreviewSettings))
            {
                returnVal = new UI_Customisation.PreviewSettingsPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementPreviewScript))
            {
                returnVal = new UI_Customisation.PreviewScriptPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementBanner))
            {
                returnVal = new UI_Customisation.BannerPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementMultiBanner))
            {
                returnVal = new UI_Customisation.MultiBannerPanel(Element,RootData);
            }
            else if (ElementType == typeof(TelbeLia.Utilities.CustomUIElementFont))
            {
                returnVal = new UI_Customisation.FontPanel(Element,RootData);
            }
            return returnVal;
        }
        protected void newPanel_Disposed(object sender, EventArgs e)
        {
            AskToSave();
        }
        public void AskToSave()
        {
            if (!m_HaveSaved)
            {
                if (m_RootData == null || m_UnsavedElement == null) return;
                SaveElement();
            }
        }
        public TelbeLia.Utilities.CustomUIElement RemovePanel()
        {
            try
            {
                if (Parent != null) Parent.Controls.Remove(this);
            }
            catch { }
            TelbeLia.Utilities.CustomUIElement returnElement = m_Element;
            try
            {
                this.Dispose();
            }
            catch(Exception ex)
            {
                string s = ex.Message;
            }
            return returnElement;
        }
        protected void ConfigureImagePanel(TelbeLia.Controls.ImageSelectPanel panel)
        {
            panel.ImplementImageDrag();
            panel.ImplementImageSelectClick();
            panel.BackColor = DefaultImagePanelColor;
            panel.ImageSelectFilter = STR_FILTER_ALL;
            panel.CheckImageSize = false;
            panel.Cursor = Cursors.Hand;
        }
        protected void ConfigureImagePanel(TelbeLia.Controls.ImageSelectPanel panel,
            TelbeLia.Utilities.CustomUIElementImageHolder element, System.Windows.Forms.Control bindedControl)
        {
            ConfigureImagePanel(panel);
            panel.ImageWidth = element.Width;
            panel.ImageHeight = element.Height;
            panel.CheckImageSize = true;
            panel.SetFilter(TelbeLia.Utilities.CustomUIElementImageHolder.GetImageFormat(element.ElementFormat));
            m_ImagePanelList.Add(panel);
            m_BindedControlList.Add(bindedControl);
            m_BindedListPropertyList.Add(GetBindedProperty(bindedControl));
            panel.BackgroundImageChanged+=new EventHandler(OnImagePanelImageSelect);
        }
        protected virtual void OnImagePanelImageSelect(object sender,EventArgs e)
        {
            m_HaveSaved = false;
            UpdateImageIntegrity();
        }
        protected virtual void UpdateImageIntegrity()
        {
            for (int i = 0; i < m_ImagePanelList.Count; i++)
            {
                if (m_ImagePanelList[i].IsImageValid) SetImageValid(i);
                else SetImageError(i);
            }
        }
        protected void SetImageError(int index)
        {
            if (m_BindedControlList[index] == null) return;
            Type ControlType = m_BindedControlList[index].GetType();
            if (ControlType == typeof(System.Windows.Forms.Label) || ControlType == typeof(System.Windows.Forms.GroupBox))
            {
                m_BindedControlList[index].ForeColor = TelbeLia.Controls.ImageSelectPanel.DefaultErrorColor;
            }
        }
        protected void SetImageValid(int index)
        {
            if (m_BindedControlList[index] == null) return;
            Type ControlType = m_BindedControlList[index].GetType();
            if (ControlType == typeof(System.Windows.Forms.Label) || ControlType == typeof(System.Windows.Forms.GroupBox))
            {
                if (m_BindedListPropertyList[index] == null) m_BindedControlList[index].ForeColor = System.Drawing.Color.Black;
                else m_BindedControlList[index].ForeColor = (System.Drawing.Color)m_BindedListPropertyList[index];
            }
        }
        protected object GetBindedProperty(System.Windows.Forms.Control control)
        {
            if (control == null)
            {
                return null;
            }
            else if (control.GetType() == typeof(System.Windows.Forms.GroupBox))
            {
                return Color.Empty;
            }
            else return control.ForeColor;
        }
        protected System.Drawing.Bitmap SelectPic(string SelectFilter, bool CheckSize, int Width, int Height)
        {
            System.Windows.Forms.OpenFileDialog newDlg = new OpenFileDialog();
            newDlg.Multiselect = false;
            newDlg.CheckFileExists = true;
            newDlg.Title = TelbeLia.Utilities.ApplicationTexts.Global.Text(51121);
            newDlg.Filter = SelectFilter;
            newDlg.ShowDialog();
            string SelectedFileName = newDlg.FileName;
            newDlg.Dispose();
            if (SelectedFileName == string.Empty) return null;
            Bitmap NewBMP = null;
            try
            {
                NewBMP = new Bitmap(SelectedFileName);
            }
            catch(Exception ex)
            {
                TelbeLia.Utilities.CultureSupport.ShowMessageBox(TelbeLia.Utilities.ApplicationTexts.Global.Text(51100) + "\n" +
                    ex.Message, TelbeLia.Utilities.ApplicationTexts.Global.Text(51001), System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
            }
            if (NewBMP == null) return null;
            bool AcceptSelect = true;
            if (CheckSize)
            {
                if (NewBMP.Width != Width || NewBMP.Height != Height)
                {
                    string message = TelbeLia.Utilities.ApplicationTexts.Global.Text(51101) + " \n";
                    message += TelbeLia.Utilities.ApplicationTexts.Global.Text(51102) + " " + NewBMP.Height.ToString() + " , " +
                        TelbeLia.Utilities.ApplicationTexts.Global.Text(51103) + NewBMP.Width.ToString() + "\n\n";
                    message += TelbeLia.Utilities.ApplicationTexts.Global.Text(51104) + "\n";
                    message += TelbeLia.Utilities.ApplicationTexts.Global.Text(51102) + Height.ToString() + " , " +
                        TelbeLia.Utilities.ApplicationTexts.Global.Text(51103) + Width.ToString() + "\n\n";
                    message += TelbeLia.Utilities.ApplicationTexts.Global.Text(51105);
                    System.Windows.Forms.DialogResult result = TelbeLia.Utilities.CultureSupport.ShowMessageBox(message,
                        TelbeLia.Utilities.ApplicationTexts.Global.Text(51002),
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                    if (result != DialogResult.Yes) AcceptSelect = false;
                }
            }
            if (AcceptSelect) return NewBMP;
            NewBMP.Dispose();
            return null;
        }
        protected virtual void SaveElement()
        {
            m_Element = m_UnsavedElement.Clone();
            m_HaveSaved = true;
            if (m_RootData != null) m_RootData.SaveElement(m_Element);
        }
        protected virtual void LoadElement()
        {
            m_UnsavedElement = m_Element.Clone();
            m_HaveSaved = true;
            System.Windows.Forms.GroupBox InfoBox = null;
            if (m_HoldsImageInfo) InfoBox = m_ImageSizeBox;
            else if (m_HoldsColorInfo) InfoBox = m_ColorInfoBox;
            else if (m_HoldsFontInfo) InfoBox = m_FontInfoBox;
            if (InfoBox != null)
            {
                if (m_HoldsMultiBannerInfo)
                {
                    while (m_MultBannerInformationGBox.Controls.Count > 0)
                    {
                        InfoBox.Controls.Add(m_MultBannerInformationGBox.Controls[0]);
                    }
                }
                InfoBox.Location = m_InformationLocation.Location;
                InfoBox.Visible = true;
                UpdateInfoBox();
            }
        }
        protected virtual void UpdateInfoBox()
        {
            if (m_HoldsImageInfo)
            {
                m_WidthValueLabel.Text = ((TelbeLia.Utilities.CustomUIElementImageHolder)m_UnsavedElement).Width.ToString();
                m_HeightValueLabel.Text = ((TelbeLia.Utilities.CustomUIElementImageHolder)m_UnsavedElement).Height.ToString();
            }
            else if (m_HoldsColorInfo)
            {
                m_RedValueLabel.Text = ((TelbeLia.Utilities.CustomUIElementColor)m_UnsavedElement).Color.R.ToString();
                m_GreenValueLabel.Text = ((TelbeLia.Utilities.CustomUIElementColor)m_UnsavedElement).Color.G.ToString();
                m_BlueValueLabel.Text = ((TelbeLia.Utilities.CustomUIElementColor)m_UnsavedElement).Color.B.ToString();
            }
            else if (m_HoldsFontInfo)
            {
                System.Drawing.Font selectedFont = ((TelbeLia.Utilities.CustomUIElementFont)m_UnsavedElement).SelectedFont;
                if (selectedFont == null) selectedFont = TelbeLia.Utilities.CustomUIElementFont.DefaultFont;
                m_FontNameValue.Text = selectedFont.Name;
                m_FontSizeValue.Text = selectedFont.Size.ToString();
                m_FontItalicChk.Checked = selectedFont.Italic;
                m_FontBoldChk.Checked = selectedFont.Bold;
                m_FontUnderline.Checked = selectedFont.Underline;
            }
        }
	}
}
