namespace TelbeLia.Controls
{
    partial class ColorSelectionDlg
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorSelectionDlg));
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_ColorSetCombo = new System.Windows.Forms.ComboBox();
            this.m_EditColorGBox = new System.Windows.Forms.GroupBox();
            this.m_LightnessNum = new System.Windows.Forms.NumericUpDown();
            this.m_SaturationNum = new System.Windows.Forms.NumericUpDown();
            this.m_HueNum = new System.Windows.Forms.NumericUpDown();
            this.m_HueLabel = new System.Windows.Forms.Label();
            this.m_HueBar = new System.Windows.Forms.TrackBar();
            this.m_LightnessLabel = new System.Windows.Forms.Label();
            this.m_SaturationLabel = new System.Windows.Forms.Label();
            this.m_SaturationBar = new System.Windows.Forms.TrackBar();
            this.m_LightnessBar = new System.Windows.Forms.TrackBar();
            this.m_BlueLabel = new System.Windows.Forms.Label();
            this.m_GreenLabel = new System.Windows.Forms.Label();
            this.m_RedLabel = new System.Windows.Forms.Label();
            this.m_ColorPanel = new System.Windows.Forms.Panel();
            this.m_NoColorNotifyLabel = new System.Windows.Forms.Label();
            this.m_BlueNum = new System.Windows.Forms.NumericUpDown();
            this.m_GreenNum = new System.Windows.Forms.NumericUpDown();
            this.m_RedNum = new System.Windows.Forms.NumericUpDown();
            this.m_FixedColorsBarPanel = new System.Windows.Forms.Panel();
            this.m_DeleteButton = new System.Windows.Forms.Button();
            this.m_DuplicateButton = new System.Windows.Forms.Button();
            this.m_SaveButton = new System.Windows.Forms.Button();
            this.m_AdvModeButton = new System.Windows.Forms.Button();
            this.m_UserColorsGBox = new System.Windows.Forms.GroupBox();
            this.m_UserColorsPanel = new TelbeLia.Controls.ColorSetPanel();
            this.m_SystemColorsGBox = new System.Windows.Forms.GroupBox();
            this.m_SystemColorsPanel = new TelbeLia.Controls.ColorSetPanel();
            this.m_ClickHereLabel = new System.Windows.Forms.Label();
            this.m_ColorMousePick = new TelbeLia.Controls.ColorMousePicker();
            this.m_EditColorGBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_LightnessNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SaturationNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_HueNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_HueBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SaturationBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LightnessBar)).BeginInit();
            this.m_ColorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BlueNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GreenNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RedNum)).BeginInit();
            this.m_UserColorsGBox.SuspendLayout();
            this.m_SystemColorsGBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OkButton
            // 
            this.m_OkButton.Location = new System.Drawing.Point(191, 223);
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.Size = new System.Drawing.Size(78, 25);
            this.m_OkButton.TabIndex = 0;
            this.m_OkButton.Text = "OK";
            this.m_OkButton.UseVisualStyleBackColor = true;
            this.m_OkButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(275, 223);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(78, 25);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_ColorSetCombo
            // 
            this.m_ColorSetCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ColorSetCombo.FormattingEnabled = true;
            this.m_ColorSetCombo.Location = new System.Drawing.Point(21, 17);
            this.m_ColorSetCombo.Name = "m_ColorSetCombo";
            this.m_ColorSetCombo.Size = new System.Drawing.Size(137, 22);
            this.m_ColorSetCombo.TabIndex = 6;
            this.m_ColorSetCombo.SelectedIndexChanged += new System.EventHandler(this.OnColorSetComboIndexChanged);
            // 
            // m_EditColorGBox
            // 
            this.m_EditColorGBox.Controls.Add(this.m_LightnessNum);
            this.m_EditColorGBox.Controls.Add(this.m_SaturationNum);
            this.m_EditColorGBox.Controls.Add(this.m_HueNum);
            this.m_EditColorGBox.Controls.Add(this.m_HueLabel);
            this.m_EditColorGBox.Controls.Add(this.m_HueBar);
            this.m_EditColorGBox.Controls.Add(this.m_LightnessLabel);
            this.m_EditColorGBox.Controls.Add(this.m_SaturationLabel);
            this.m_EditColorGBox.Controls.Add(this.m_SaturationBar);
            this.m_EditColorGBox.Controls.Add(this.m_LightnessBar);
            this.m_EditColorGBox.Controls.Add(this.m_BlueLabel);
            this.m_EditColorGBox.Controls.Add(this.m_GreenLabel);
            this.m_EditColorGBox.Controls.Add(this.m_RedLabel);
            this.m_EditColorGBox.Controls.Add(this.m_ColorPanel);
            this.m_EditColorGBox.Controls.Add(this.m_BlueNum);
            this.m_EditColorGBox.Controls.Add(this.m_GreenNum);
            this.m_EditColorGBox.Controls.Add(this.m_RedNum);
            this.m_EditColorGBox.Location = new System.Drawing.Point(153, 4);
            this.m_EditColorGBox.Name = "m_EditColorGBox";
            this.m_EditColorGBox.Size = new System.Drawing.Size(268, 214);
            this.m_EditColorGBox.TabIndex = 7;
            this.m_EditColorGBox.TabStop = false;
            this.m_EditColorGBox.Text = "Edit color";
            // 
            // m_LightnessNum
            // 
            this.m_LightnessNum.Location = new System.Drawing.Point(218, 183);
            this.m_LightnessNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_LightnessNum.Name = "m_LightnessNum";
            this.m_LightnessNum.Size = new System.Drawing.Size(44, 20);
            this.m_LightnessNum.TabIndex = 20;
            this.m_LightnessNum.Tag = "Switch";
            this.m_LightnessNum.ValueChanged += new System.EventHandler(this.OnHSLNumChange);
            // 
            // m_SaturationNum
            // 
            this.m_SaturationNum.Location = new System.Drawing.Point(218, 154);
            this.m_SaturationNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_SaturationNum.Name = "m_SaturationNum";
            this.m_SaturationNum.Size = new System.Drawing.Size(44, 20);
            this.m_SaturationNum.TabIndex = 19;
            this.m_SaturationNum.Tag = "Switch";
            this.m_SaturationNum.ValueChanged += new System.EventHandler(this.OnHSLNumChange);
            // 
            // m_HueNum
            // 
            this.m_HueNum.Location = new System.Drawing.Point(218, 125);
            this.m_HueNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_HueNum.Name = "m_HueNum";
            this.m_HueNum.Size = new System.Drawing.Size(44, 20);
            this.m_HueNum.TabIndex = 18;
            this.m_HueNum.Tag = "Switch";
            this.m_HueNum.ValueChanged += new System.EventHandler(this.OnHSLNumChange);
            // 
            // m_HueLabel
            // 
            this.m_HueLabel.AutoSize = true;
            this.m_HueLabel.Location = new System.Drawing.Point(7, 132);
            this.m_HueLabel.Name = "m_HueLabel";
            this.m_HueLabel.Size = new System.Drawing.Size(29, 14);
            this.m_HueLabel.TabIndex = 17;
            this.m_HueLabel.Tag = "Switch";
            this.m_HueLabel.Text = "Hue:";
            // 
            // m_HueBar
            // 
            this.m_HueBar.AutoSize = false;
            this.m_HueBar.Location = new System.Drawing.Point(86, 124);
            this.m_HueBar.Maximum = 360;
            this.m_HueBar.Name = "m_HueBar";
            this.m_HueBar.Size = new System.Drawing.Size(126, 23);
            this.m_HueBar.TabIndex = 16;
            this.m_HueBar.Tag = "Switch";
            this.m_HueBar.TickFrequency = 18;
            this.m_HueBar.Scroll += new System.EventHandler(this.OnHueBarScroll);
            // 
            // m_LightnessLabel
            // 
            this.m_LightnessLabel.AutoSize = true;
            this.m_LightnessLabel.Location = new System.Drawing.Point(6, 191);
            this.m_LightnessLabel.Name = "m_LightnessLabel";
            this.m_LightnessLabel.Size = new System.Drawing.Size(57, 14);
            this.m_LightnessLabel.TabIndex = 15;
            this.m_LightnessLabel.Tag = "Switch";
            this.m_LightnessLabel.Text = "Lightness:";
            // 
            // m_SaturationLabel
            // 
            this.m_SaturationLabel.AutoSize = true;
            this.m_SaturationLabel.Location = new System.Drawing.Point(6, 162);
            this.m_SaturationLabel.Name = "m_SaturationLabel";
            this.m_SaturationLabel.Size = new System.Drawing.Size(59, 14);
            this.m_SaturationLabel.TabIndex = 14;
            this.m_SaturationLabel.Tag = "Switch";
            this.m_SaturationLabel.Text = "Saturation:";
            // 
            // m_SaturationBar
            // 
            this.m_SaturationBar.AutoSize = false;
            this.m_SaturationBar.Location = new System.Drawing.Point(86, 153);
            this.m_SaturationBar.Maximum = 100;
            this.m_SaturationBar.Name = "m_SaturationBar";
            this.m_SaturationBar.Size = new System.Drawing.Size(126, 23);
            this.m_SaturationBar.TabIndex = 13;
            this.m_SaturationBar.Tag = "Switch";
            this.m_SaturationBar.TickFrequency = 10;
            this.m_SaturationBar.Scroll += new System.EventHandler(this.OnSaturationBarScroll);
            // 
            // m_LightnessBar
            // 
            this.m_LightnessBar.AutoSize = false;
            this.m_LightnessBar.Location = new System.Drawing.Point(86, 182);
            this.m_LightnessBar.Maximum = 100;
            this.m_LightnessBar.Name = "m_LightnessBar";
            this.m_LightnessBar.Size = new System.Drawing.Size(126, 23);
            this.m_LightnessBar.TabIndex = 12;
            this.m_LightnessBar.Tag = "Switch";
            this.m_LightnessBar.TickFrequency = 10;
            this.m_LightnessBar.Scroll += new System.EventHandler(this.OnLightnessBarScroll);
            // 
            // m_BlueLabel
            // 
            this.m_BlueLabel.AutoSize = true;
            this.m_BlueLabel.Location = new System.Drawing.Point(6, 82);
            this.m_BlueLabel.Name = "m_BlueLabel";
            this.m_BlueLabel.Size = new System.Drawing.Size(31, 14);
            this.m_BlueLabel.TabIndex = 6;
            this.m_BlueLabel.Tag = "Switch";
            this.m_BlueLabel.Text = "Blue:";
            // 
            // m_GreenLabel
            // 
            this.m_GreenLabel.AutoSize = true;
            this.m_GreenLabel.Location = new System.Drawing.Point(6, 54);
            this.m_GreenLabel.Name = "m_GreenLabel";
            this.m_GreenLabel.Size = new System.Drawing.Size(40, 14);
            this.m_GreenLabel.TabIndex = 5;
            this.m_GreenLabel.Tag = "Switch";
            this.m_GreenLabel.Text = "Green:";
            // 
            // m_RedLabel
            // 
            this.m_RedLabel.AutoSize = true;
            this.m_RedLabel.Location = new System.Drawing.Point(6, 26);
            this.m_RedLabel.Name = "m_RedLabel";
            this.m_RedLabel.Size = new System.Drawing.Size(29, 14);
            this.m_RedLabel.TabIndex = 4;
            this.m_RedLabel.Tag = "Switch";
            this.m_RedLabel.Text = "Red:";
            // 
            // m_ColorPanel
            // 
            this.m_ColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ColorPanel.Controls.Add(this.m_NoColorNotifyLabel);
            this.m_ColorPanel.Location = new System.Drawing.Point(166, 26);
            this.m_ColorPanel.Name = "m_ColorPanel";
            this.m_ColorPanel.Size = new System.Drawing.Size(96, 70);
            this.m_ColorPanel.TabIndex = 3;
            this.m_ColorPanel.Tag = "Switch";
            // 
            // m_NoColorNotifyLabel
            // 
            this.m_NoColorNotifyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NoColorNotifyLabel.Location = new System.Drawing.Point(0, 0);
            this.m_NoColorNotifyLabel.Name = "m_NoColorNotifyLabel";
            this.m_NoColorNotifyLabel.Size = new System.Drawing.Size(94, 68);
            this.m_NoColorNotifyLabel.TabIndex = 0;
            this.m_NoColorNotifyLabel.Text = "No color selected";
            this.m_NoColorNotifyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_NoColorNotifyLabel.BackColorChanged += new System.EventHandler(this.OnColorPanelBackGroundChanged);
            // 
            // m_BlueNum
            // 
            this.m_BlueNum.Location = new System.Drawing.Point(88, 82);
            this.m_BlueNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_BlueNum.Name = "m_BlueNum";
            this.m_BlueNum.Size = new System.Drawing.Size(44, 20);
            this.m_BlueNum.TabIndex = 2;
            this.m_BlueNum.Tag = "Switch";
            this.m_BlueNum.ValueChanged += new System.EventHandler(this.OnRGBValueChanged);
            this.m_BlueNum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnRGBKeyUp);
            // 
            // m_GreenNum
            // 
            this.m_GreenNum.Location = new System.Drawing.Point(88, 54);
            this.m_GreenNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_GreenNum.Name = "m_GreenNum";
            this.m_GreenNum.Size = new System.Drawing.Size(44, 20);
            this.m_GreenNum.TabIndex = 1;
            this.m_GreenNum.Tag = "Switch";
            this.m_GreenNum.ValueChanged += new System.EventHandler(this.OnRGBValueChanged);
            this.m_GreenNum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnRGBKeyUp);
            // 
            // m_RedNum
            // 
            this.m_RedNum.Location = new System.Drawing.Point(88, 26);
            this.m_RedNum.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_RedNum.Name = "m_RedNum";
            this.m_RedNum.Size = new System.Drawing.Size(44, 20);
            this.m_RedNum.TabIndex = 0;
            this.m_RedNum.Tag = "Switch";
            this.m_RedNum.ValueChanged += new System.EventHandler(this.OnRGBValueChanged);
            this.m_RedNum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnRGBKeyUp);
            // 
            // m_FixedColorsBarPanel
            // 
            this.m_FixedColorsBarPanel.Location = new System.Drawing.Point(243, 298);
            this.m_FixedColorsBarPanel.Name = "m_FixedColorsBarPanel";
            this.m_FixedColorsBarPanel.Size = new System.Drawing.Size(195, 23);
            this.m_FixedColorsBarPanel.TabIndex = 7;
            // 
            // m_DeleteButton
            // 
            this.m_DeleteButton.Location = new System.Drawing.Point(82, 219);
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.Size = new System.Drawing.Size(76, 25);
            this.m_DeleteButton.TabIndex = 10;
            this.m_DeleteButton.Text = "Delete";
            this.m_DeleteButton.UseVisualStyleBackColor = true;
            this.m_DeleteButton.Click += new System.EventHandler(this.OnDeleteButtonClick);
            // 
            // m_DuplicateButton
            // 
            this.m_DuplicateButton.Location = new System.Drawing.Point(6, 219);
            this.m_DuplicateButton.Name = "m_DuplicateButton";
            this.m_DuplicateButton.Size = new System.Drawing.Size(76, 25);
            this.m_DuplicateButton.TabIndex = 9;
            this.m_DuplicateButton.Text = "Save";
            this.m_DuplicateButton.UseVisualStyleBackColor = true;
            this.m_DuplicateButton.Click += new System.EventHandler(this.OnDuplicateButtonClick);
            // 
            // m_SaveButton
            // 
            this.m_SaveButton.Location = new System.Drawing.Point(286, 327);
            this.m_SaveButton.Name = "m_SaveButton";
            this.m_SaveButton.Size = new System.Drawing.Size(64, 25);
            this.m_SaveButton.TabIndex = 8;
            this.m_SaveButton.Text = "Save";
            this.m_SaveButton.UseVisualStyleBackColor = true;
            this.m_SaveButton.Click += new System.EventHandler(this.OnSaveButtonClick);
            // 
            // m_AdvModeButton
            // 
            this.m_AdvModeButton.Location = new System.Drawing.Point(386, 223);
            this.m_AdvModeButton.Name = "m_AdvModeButton";
            this.m_AdvModeButton.Size = new System.Drawing.Size(32, 25);
            this.m_AdvModeButton.TabIndex = 8;
            this.m_AdvModeButton.Text = "->";
            this.m_AdvModeButton.UseVisualStyleBackColor = true;
            this.m_AdvModeButton.Click += new System.EventHandler(this.OnAdvModeButtonClick);
            // 
            // m_UserColorsGBox
            // 
            this.m_UserColorsGBox.Controls.Add(this.m_UserColorsPanel);
            this.m_UserColorsGBox.Controls.Add(this.m_ColorSetCombo);
            this.m_UserColorsGBox.Controls.Add(this.m_DuplicateButton);
            this.m_UserColorsGBox.Controls.Add(this.m_DeleteButton);
            this.m_UserColorsGBox.Location = new System.Drawing.Point(427, 4);
            this.m_UserColorsGBox.Name = "m_UserColorsGBox";
            this.m_UserColorsGBox.Size = new System.Drawing.Size(164, 247);
            this.m_UserColorsGBox.TabIndex = 11;
            this.m_UserColorsGBox.TabStop = false;
            this.m_UserColorsGBox.Text = "Save color";
            // 
            // m_UserColorsPanel
            // 
            this.m_UserColorsPanel.ColorPanelBorderX = 5;
            this.m_UserColorsPanel.ColorPanelBorderY = 1;
            this.m_UserColorsPanel.ColorPanelDistanceX = 10;
            this.m_UserColorsPanel.ColorPanelDistanceY = 5;
            this.m_UserColorsPanel.ColorPanelHeight = 30;
            this.m_UserColorsPanel.ColorPanelHighlightSize = 2;
            this.m_UserColorsPanel.ColorPanelNumOfItemsPerRow = 3;
            this.m_UserColorsPanel.ColorPanelWidth = 30;
            this.m_UserColorsPanel.DefaultColorSetListSize = 12;
            this.m_UserColorsPanel.Location = new System.Drawing.Point(21, 54);
            this.m_UserColorsPanel.Name = "m_UserColorsPanel";
            this.m_UserColorsPanel.SelectedIndex = -1;
            this.m_UserColorsPanel.Size = new System.Drawing.Size(122, 151);
            this.m_UserColorsPanel.TabIndex = 10;
            this.m_UserColorsPanel.SelectionChanged += new TelbeLia.Controls.ColorSetPanel.SelectionChangedHandler(this.OnUserPanelSelectionChanged);
            // 
            // m_SystemColorsGBox
            // 
            this.m_SystemColorsGBox.Controls.Add(this.m_SystemColorsPanel);
            this.m_SystemColorsGBox.Location = new System.Drawing.Point(12, 4);
            this.m_SystemColorsGBox.Name = "m_SystemColorsGBox";
            this.m_SystemColorsGBox.Size = new System.Drawing.Size(135, 214);
            this.m_SystemColorsGBox.TabIndex = 12;
            this.m_SystemColorsGBox.TabStop = false;
            this.m_SystemColorsGBox.Text = "Select a color";
            // 
            // m_SystemColorsPanel
            // 
            this.m_SystemColorsPanel.ColorPanelBorderX = 5;
            this.m_SystemColorsPanel.ColorPanelBorderY = 5;
            this.m_SystemColorsPanel.ColorPanelDistanceX = 10;
            this.m_SystemColorsPanel.ColorPanelDistanceY = 5;
            this.m_SystemColorsPanel.ColorPanelHeight = 30;
            this.m_SystemColorsPanel.ColorPanelHighlightSize = 2;
            this.m_SystemColorsPanel.ColorPanelNumOfItemsPerRow = 3;
            this.m_SystemColorsPanel.ColorPanelWidth = 30;
            this.m_SystemColorsPanel.DefaultColorSetListSize = 15;
            this.m_SystemColorsPanel.Location = new System.Drawing.Point(6, 17);
            this.m_SystemColorsPanel.Name = "m_SystemColorsPanel";
            this.m_SystemColorsPanel.SelectedIndex = -1;
            this.m_SystemColorsPanel.Size = new System.Drawing.Size(120, 194);
            this.m_SystemColorsPanel.TabIndex = 9;
            this.m_SystemColorsPanel.SelectionChanged += new TelbeLia.Controls.ColorSetPanel.SelectionChangedHandler(this.OnSystemPanelSelectionChanged);
            // 
            // m_ClickHereLabel
            // 
            this.m_ClickHereLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_ClickHereLabel.Location = new System.Drawing.Point(9, 223);
            this.m_ClickHereLabel.Name = "m_ClickHereLabel";
            this.m_ClickHereLabel.Size = new System.Drawing.Size(96, 28);
            this.m_ClickHereLabel.TabIndex = 14;
            this.m_ClickHereLabel.Text = "Click on the icon to pick a color";
            // 
            // m_ColorMousePick
            // 
            this.m_ColorMousePick.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_ColorMousePick.BackgroundImage")));
            this.m_ColorMousePick.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ColorMousePick.ColorPickCursor = System.Windows.Forms.Cursors.Cross;
            this.m_ColorMousePick.Location = new System.Drawing.Point(106, 222);
            this.m_ColorMousePick.MaximumSize = new System.Drawing.Size(27, 27);
            this.m_ColorMousePick.MinimumSize = new System.Drawing.Size(27, 27);
            this.m_ColorMousePick.Name = "m_ColorMousePick";
            this.m_ColorMousePick.PixelRange = 4;
            this.m_ColorMousePick.PixelSize = 3;
            this.m_ColorMousePick.PosAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_ColorMousePick.PosFormat = "#x ; #y";
            this.m_ColorMousePick.ScreenRefreshTime = 10;
            this.m_ColorMousePick.ShowPixel = true;
            this.m_ColorMousePick.ShowPosition = false;
            this.m_ColorMousePick.Size = new System.Drawing.Size(27, 27);
            this.m_ColorMousePick.TabIndex = 13;
            // 
            // ColorSelectionDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(597, 257);
            this.Controls.Add(this.m_ClickHereLabel);
            this.Controls.Add(this.m_ColorMousePick);
            this.Controls.Add(this.m_SystemColorsGBox);
            this.Controls.Add(this.m_UserColorsGBox);
            this.Controls.Add(this.m_SaveButton);
            this.Controls.Add(this.m_FixedColorsBarPanel);
            this.Controls.Add(this.m_AdvModeButton);
            this.Controls.Add(this.m_EditColorGBox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OkButton);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ColorSelectionDlg";
            this.Text = "Select Color";
            this.Load += new System.EventHandler(this.OnColorSelectDlgLoading);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnColorSelectDlgClosing);
            this.m_EditColorGBox.ResumeLayout(false);
            this.m_EditColorGBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_LightnessNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SaturationNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_HueNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_HueBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SaturationBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LightnessBar)).EndInit();
            this.m_ColorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_BlueNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GreenNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_RedNum)).EndInit();
            this.m_UserColorsGBox.ResumeLayout(false);
            this.m_SystemColorsGBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button m_OkButton;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.ComboBox m_ColorSetCombo;
        private System.Windows.Forms.GroupBox m_EditColorGBox;
        private System.Windows.Forms.Button m_AdvModeButton;
        private TelbeLia.Controls.ColorSetPanel m_SystemColorsPanel;
        private TelbeLia.Controls.ColorSetPanel m_UserColorsPanel;
        private System.Windows.Forms.Label m_RedLabel;
        private System.Windows.Forms.Panel m_ColorPanel;
        private System.Windows.Forms.NumericUpDown m_BlueNum;
        private System.Windows.Forms.NumericUpDown m_GreenNum;
        private System.Windows.Forms.NumericUpDown m_RedNum;
        private System.Windows.Forms.Panel m_FixedColorsBarPanel;
        private System.Windows.Forms.Label m_BlueLabel;
        private System.Windows.Forms.Label m_GreenLabel;
        private System.Windows.Forms.Label m_NoColorNotifyLabel;
        private System.Windows.Forms.Button m_DeleteButton;
        private System.Windows.Forms.Button m_DuplicateButton;
        private System.Windows.Forms.Button m_SaveButton;
        private System.Windows.Forms.TrackBar m_LightnessBar;
        private System.Windows.Forms.TrackBar m_SaturationBar;
        private System.Windows.Forms.Label m_LightnessLabel;
        private System.Windows.Forms.Label m_SaturationLabel;
        private System.Windows.Forms.GroupBox m_UserColorsGBox;
        private System.Windows.Forms.GroupBox m_SystemColorsGBox;
        private TelbeLia.Controls.ColorMousePicker m_ColorMousePick;
        private System.Windows.Forms.Label m_HueLabel;
        private System.Windows.Forms.TrackBar m_HueBar;
        private System.Windows.Forms.Label m_ClickHereLabel;
        private System.Windows.Forms.NumericUpDown m_LightnessNum;
        private System.Windows.Forms.NumericUpDown m_SaturationNum;
        private System.Windows.Forms.NumericUpDown m_HueNum;
    }
}
