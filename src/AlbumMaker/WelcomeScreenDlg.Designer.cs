namespace AlbumMaker
{
    partial class WelcomeScreenDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnViewDemo = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblViewDemo = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblClose = new TelbeLia.Controls.ImageLabelCtrl();
            this.btnLoad = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.lblNew = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblLoad = new TelbeLia.Controls.ImageLabelCtrl();
            this.lblOpen = new TelbeLia.Controls.ImageLabelCtrl();
            this.btnClose = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnOpen = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnNew = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.btnExit = new TelbeLia.Controls.ImagePushButtonCtrl();
            ((System.ComponentModel.ISupportInitialize)(this.btnViewDemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblViewDemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLoad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNew)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            this.SuspendLayout();
            // 
            // btnViewDemo
            // 
            this.btnViewDemo.BackColor = System.Drawing.Color.Transparent;
            this.btnViewDemo.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnViewDemo.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnViewDemo.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnViewDemo.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnViewDemo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnViewDemo.Location = new System.Drawing.Point(501, 299);
            this.btnViewDemo.Name = "btnViewDemo";
            this.btnViewDemo.Size = new System.Drawing.Size(22, 22);
            this.btnViewDemo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnViewDemo.TabIndex = 19;
            this.btnViewDemo.TabStop = false;
            this.btnViewDemo.Text = "";
            this.btnViewDemo.Click += new System.EventHandler(this.btnViewDemo_Click);
            // 
            // lblViewDemo
            // 
            this.lblViewDemo.BackColor = System.Drawing.Color.Transparent;
            this.lblViewDemo.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblViewDemo.ColorNormal = System.Drawing.Color.Black;
            this.lblViewDemo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblViewDemo.Font = new System.Drawing.Font("Arial", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblViewDemo.Location = new System.Drawing.Point(271, 297);
            this.lblViewDemo.Margin = new System.Windows.Forms.Padding(4);
            this.lblViewDemo.Name = "lblViewDemo";
            this.lblViewDemo.Size = new System.Drawing.Size(230, 26);
            this.lblViewDemo.TabIndex = 20;
            this.lblViewDemo.TabStop = false;
            this.lblViewDemo.Text = "View demo (step by step)";
            this.lblViewDemo.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.lblViewDemo.MouseLeave += new System.EventHandler(this.lblViewDemo_MouseLeave);
            this.lblViewDemo.Click += new System.EventHandler(this.lblViewDemo_Click);
            this.lblViewDemo.MouseEnter += new System.EventHandler(this.lblViewDemo_MouseEnter);
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblClose.ColorNormal = System.Drawing.Color.Black;
            this.lblClose.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblClose.Location = new System.Drawing.Point(409, 264);
            this.lblClose.Margin = new System.Windows.Forms.Padding(4);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(133, 32);
            this.lblClose.TabIndex = 18;
            this.lblClose.TabStop = false;
            this.lblClose.Text = "Continue";
            this.lblClose.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.Color.Transparent;
            this.btnLoad.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnLoad.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnLoad.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnLoad.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnLoad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLoad.Location = new System.Drawing.Point(315, 214);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(55, 48);
            this.btnLoad.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnLoad.TabIndex = 17;
            this.btnLoad.TabStop = false;
            this.btnLoad.Text = "";
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // lblNew
            // 
            this.lblNew.BackColor = System.Drawing.Color.Transparent;
            this.lblNew.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblNew.ColorNormal = System.Drawing.Color.Black;
            this.lblNew.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNew.Location = new System.Drawing.Point(10, 264);
            this.lblNew.Margin = new System.Windows.Forms.Padding(4);
            this.lblNew.Name = "lblNew";
            this.lblNew.Size = new System.Drawing.Size(133, 32);
            this.lblNew.TabIndex = 16;
            this.lblNew.TabStop = false;
            this.lblNew.Text = "New album";
            this.lblNew.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblLoad
            // 
            this.lblLoad.BackColor = System.Drawing.Color.Transparent;
            this.lblLoad.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblLoad.ColorNormal = System.Drawing.Color.Black;
            this.lblLoad.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLoad.Location = new System.Drawing.Point(276, 264);
            this.lblLoad.Margin = new System.Windows.Forms.Padding(4);
            this.lblLoad.Name = "lblLoad";
            this.lblLoad.Size = new System.Drawing.Size(133, 32);
            this.lblLoad.TabIndex = 15;
            this.lblLoad.TabStop = false;
            this.lblLoad.Text = "Load album";
            this.lblLoad.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblOpen
            // 
            this.lblOpen.BackColor = System.Drawing.Color.Transparent;
            this.lblOpen.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.lblOpen.ColorNormal = System.Drawing.Color.Black;
            this.lblOpen.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOpen.Location = new System.Drawing.Point(143, 264);
            this.lblOpen.Margin = new System.Windows.Forms.Padding(4);
            this.lblOpen.Name = "lblOpen";
            this.lblOpen.Size = new System.Drawing.Size(133, 32);
            this.lblOpen.TabIndex = 14;
            this.lblOpen.TabStop = false;
            this.lblOpen.Text = "Open album";
            this.lblOpen.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnClose.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnClose.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnClose.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Location = new System.Drawing.Point(448, 214);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(55, 48);
            this.btnClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnClose.TabIndex = 2;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.BackColor = System.Drawing.Color.Transparent;
            this.btnOpen.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnOpen.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnOpen.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnOpen.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnOpen.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpen.Location = new System.Drawing.Point(182, 214);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(55, 48);
            this.btnOpen.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnOpen.TabIndex = 1;
            this.btnOpen.TabStop = false;
            this.btnOpen.Text = "";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnNew
            // 
            this.btnNew.BackColor = System.Drawing.Color.Transparent;
            this.btnNew.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnNew.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnNew.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnNew.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnNew.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNew.Location = new System.Drawing.Point(49, 214);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(55, 48);
            this.btnNew.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnNew.TabIndex = 0;
            this.btnNew.TabStop = false;
            this.btnNew.Text = "";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.ColorActive = System.Drawing.SystemColors.WindowText;
            this.btnExit.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnExit.ColorNormal = System.Drawing.SystemColors.WindowText;
            this.btnExit.ColorPushed = System.Drawing.SystemColors.WindowText;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Location = new System.Drawing.Point(509, 7);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(22, 22);
            this.btnExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnExit.TabIndex = 3;
            this.btnExit.TabStop = false;
            this.btnExit.Text = "";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // WelcomeScreenDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(553, 349);
            this.Controls.Add(this.btnViewDemo);
            this.Controls.Add(this.lblViewDemo);
            this.Controls.Add(this.lblClose);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lblNew);
            this.Controls.Add(this.lblLoad);
            this.Controls.Add(this.lblOpen);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnNew);
            this.Controls.Add(this.btnExit);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WelcomeScreenDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "WelcomScreenDlg";
            ((System.ComponentModel.ISupportInitialize)(this.btnViewDemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblViewDemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblLoad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lblOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnOpen)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNew)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TelbeLia.Controls.ImagePushButtonCtrl btnOpen;
        private TelbeLia.Controls.ImagePushButtonCtrl btnClose;
        private TelbeLia.Controls.ImagePushButtonCtrl btnNew;
        private TelbeLia.Controls.ImageLabelCtrl lblOpen;
        private TelbeLia.Controls.ImageLabelCtrl lblNew;
        private TelbeLia.Controls.ImageLabelCtrl lblLoad;
        private TelbeLia.Controls.ImagePushButtonCtrl btnExit;
        private TelbeLia.Controls.ImageLabelCtrl lblClose;
        private TelbeLia.Controls.ImagePushButtonCtrl btnLoad;
        private TelbeLia.Controls.ImagePushButtonCtrl btnViewDemo;
        private TelbeLia.Controls.ImageLabelCtrl lblViewDemo;
    }
}
