using System;
using System.ComponentModel;
using System.Windows.Forms;

using TelbeLia.Controls;
using TelbeLia.Utilities;

using AlbumMaker.Controls;

namespace AlbumMaker {
    partial class AlbumViewDlg {

        // Buttons:
        private ImagePushButtonCtrl btnNext;
        private ImagePushButtonCtrl btnPrev;

        private TextBox txtAlbumProperies;

        private Label lblPageText;

        private AlbumViewPanel              m_AlbumViewPanel;
        private ComboBox                    m_ScriptBox;
        private AlbumMaker.Controls.MirroredPanel     m_ButtonPanel;
        private Label                       m_EmptyButtonSpacer;
        private ImagePushButtonCtrl         btnExit;
        private Label                       m_ScriptLabel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlbumViewDlg));
            this.txtAlbumProperies = new System.Windows.Forms.TextBox();
            this.lblPageText = new System.Windows.Forms.Label();
            this.m_AlbumViewPanel = new TelbeLia.Controls.AlbumViewPanel();
            this.m_ButtonPanel = new AlbumMaker.Controls.MirroredPanel();
            this.m_ScriptLabel = new System.Windows.Forms.Label();
            this.btnExit = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.m_EmptyButtonSpacer = new System.Windows.Forms.Label();
            this.btnPrev = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.m_ScriptBox = new System.Windows.Forms.ComboBox();
            this.btnNext = new TelbeLia.Controls.ImagePushButtonCtrl();
            this.m_ButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).BeginInit();
            this.SuspendLayout();
            // 
            // txtAlbumProperies
            // 
            this.txtAlbumProperies.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtAlbumProperies.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAlbumProperies.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAlbumProperies.Location = new System.Drawing.Point(14, 84);
            this.txtAlbumProperies.Multiline = true;
            this.txtAlbumProperies.Name = "txtAlbumProperies";
            this.txtAlbumProperies.ReadOnly = true;
            this.txtAlbumProperies.Size = new System.Drawing.Size(232, 421);
            this.txtAlbumProperies.TabIndex = 6;
            this.txtAlbumProperies.Visible = false;
            // 
            // lblPageText
            // 
            this.lblPageText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPageText.Location = new System.Drawing.Point(339, 519);
            this.lblPageText.Name = "lblPageText";
            this.lblPageText.Size = new System.Drawing.Size(300, 23);
            this.lblPageText.TabIndex = 7;
            this.lblPageText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_AlbumViewPanel
            // 
            this.m_AlbumViewPanel.AlbumAllignment = TelbeLia.Utilities.Allignment.Horizontal;
            this.m_AlbumViewPanel.AlbumAngle = 30F;
            this.m_AlbumViewPanel.AlbumAnimationSpeed = 100;
            this.m_AlbumViewPanel.AlbumAnimationTimeInterval = 15;
            this.m_AlbumViewPanel.AlbumCover = null;
            this.m_AlbumViewPanel.AlbumCoverBase = null;
            this.m_AlbumViewPanel.AlbumCoverBaseWidthRatio = 10F;
            this.m_AlbumViewPanel.AlbumCoverHardness = 1;
            this.m_AlbumViewPanel.AlbumCoverSizeRatio = new System.Drawing.Size(100, 100);
            this.m_AlbumViewPanel.AlbumCoverThickness = 1;
            this.m_AlbumViewPanel.AlbumDefaultCoverColor = System.Drawing.Color.Brown;
            this.m_AlbumViewPanel.AlbumDefaultPageColor = System.Drawing.Color.WhiteSmoke;
            this.m_AlbumViewPanel.AlbumDirection = TelbeLia.Utilities.Direction.Left;
            this.m_AlbumViewPanel.AlbumFlipsPerPage = 10;
            this.m_AlbumViewPanel.AlbumFrameColor = System.Drawing.Color.Black;
            this.m_AlbumViewPanel.AlbumFrameWidth = 1F;
            this.m_AlbumViewPanel.AlbumKeepPageHolderSize = false;
            this.m_AlbumViewPanel.AlbumLocationRatio = new System.Drawing.Point(50, 50);
            this.m_AlbumViewPanel.AlbumPageClickSound = null;
            this.m_AlbumViewPanel.AlbumPageFlipSimpleSound = null;
            this.m_AlbumViewPanel.AlbumPageFlipSound = null;
            this.m_AlbumViewPanel.AlbumPageHardness = 1;
            this.m_AlbumViewPanel.AlbumPageHolder = null;
            this.m_AlbumViewPanel.AlbumPageHolderSpaceRatio = 5F;
            this.m_AlbumViewPanel.AlbumPageHolderWidthRatio = 20F;
            this.m_AlbumViewPanel.AlbumPages = new System.Drawing.Bitmap[0];
            this.m_AlbumViewPanel.AlbumPagesUsesInternalCover = true;
            this.m_AlbumViewPanel.AlbumPageThickness = 1;
            this.m_AlbumViewPanel.AlbumPageVsCoverSizeRatio = new System.Drawing.Size(98, 100);
            this.m_AlbumViewPanel.AlbumPlatformImage = ((System.Drawing.Bitmap)(resources.GetObject("m_AlbumViewPanel.AlbumPlatformImage")));
            this.m_AlbumViewPanel.AlbumPlatformVsPanelSizeRatio = new System.Drawing.SizeF(1F, 1F);
            this.m_AlbumViewPanel.AlbumShadowEffect = null;
            this.m_AlbumViewPanel.AlbumShowCover = false;
            this.m_AlbumViewPanel.AlbumSizeRatio = new System.Drawing.Size(200, 100);
            this.m_AlbumViewPanel.AlbumSplitsHolder = true;
            this.m_AlbumViewPanel.AlbumUsesDoublePages = false;
            this.m_AlbumViewPanel.AlbumVerticalBlankPage = null;
            this.m_AlbumViewPanel.AlbumVsPanelRatio = new System.Drawing.SizeF(75F, 75F);
            this.m_AlbumViewPanel.Location = new System.Drawing.Point(0, 31);
            this.m_AlbumViewPanel.Name = "m_AlbumViewPanel";
            this.m_AlbumViewPanel.Size = new System.Drawing.Size(880, 558);
            this.m_AlbumViewPanel.TabIndex = 8;
            // 
            // m_ButtonPanel
            //
            this.m_ButtonPanel.Controls.Add(this.m_ScriptLabel);
            this.m_ButtonPanel.Controls.Add(this.btnExit);
            this.m_ButtonPanel.Controls.Add(this.m_EmptyButtonSpacer);
            this.m_ButtonPanel.Controls.Add(this.btnPrev);
            this.m_ButtonPanel.Controls.Add(this.m_ScriptBox);
            this.m_ButtonPanel.Controls.Add(this.btnNext);
            this.m_ButtonPanel.Location = new System.Drawing.Point(0, 0);
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            this.m_ButtonPanel.Size = new System.Drawing.Size(880, 31);
            this.m_ButtonPanel.TabIndex = 10;
            // 
            // m_ScriptLabel
            // 
            this.m_ScriptLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ScriptLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_ScriptLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_ScriptLabel.Location = new System.Drawing.Point(586, 8);
            this.m_ScriptLabel.Name = "m_ScriptLabel";
            this.m_ScriptLabel.Size = new System.Drawing.Size(124, 16);
            this.m_ScriptLabel.TabIndex = 15;
            this.m_ScriptLabel.Text = "Skin:";
            this.m_ScriptLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.ColorActive = System.Drawing.SystemColors.ControlText;
            this.btnExit.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnExit.ColorNormal = System.Drawing.SystemColors.ControlText;
            this.btnExit.ColorPushed = System.Drawing.SystemColors.ControlText;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Location = new System.Drawing.Point(853, 4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(22, 22);
            this.btnExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnExit.TabIndex = 12;
            this.btnExit.TabStop = false;
            this.btnExit.Text = "";
            this.btnExit.Click += new System.EventHandler(this.m_ExitButton_Click_1);
            // 
            // m_EmptyButtonSpacer
            // 
            this.m_EmptyButtonSpacer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.m_EmptyButtonSpacer.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_EmptyButtonSpacer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_EmptyButtonSpacer.Location = new System.Drawing.Point(47, 6);
            this.m_EmptyButtonSpacer.Name = "m_EmptyButtonSpacer";
            this.m_EmptyButtonSpacer.Size = new System.Drawing.Size(83, 16);
            this.m_EmptyButtonSpacer.TabIndex = 11;
            this.m_EmptyButtonSpacer.Text = "Flip pages";
            this.m_EmptyButtonSpacer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnPrev
            // 
            this.btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnPrev.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnPrev.ColorActive = System.Drawing.SystemColors.ControlText;
            this.btnPrev.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnPrev.ColorNormal = System.Drawing.SystemColors.ControlText;
            this.btnPrev.ColorPushed = System.Drawing.SystemColors.ControlText;
            this.btnPrev.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrev.Location = new System.Drawing.Point(12, 3);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(29, 22);
            this.btnPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnPrev.TabIndex = 0;
            this.btnPrev.TabStop = false;
            this.btnPrev.Text = "";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // m_ScriptBox
            // 
            this.m_ScriptBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ScriptBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ScriptBox.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.m_ScriptBox.FormattingEnabled = true;
            this.m_ScriptBox.Location = new System.Drawing.Point(712, 4);
            this.m_ScriptBox.Name = "m_ScriptBox";
            this.m_ScriptBox.Size = new System.Drawing.Size(135, 24);
            this.m_ScriptBox.TabIndex = 9;
            this.m_ScriptBox.SelectedIndexChanged += new System.EventHandler(this.m_ScriptBox_SelectedIndexChanged);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnNext.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnNext.ColorActive = System.Drawing.SystemColors.ControlText;
            this.btnNext.ColorInactive = System.Drawing.SystemColors.GrayText;
            this.btnNext.ColorNormal = System.Drawing.SystemColors.ControlText;
            this.btnNext.ColorPushed = System.Drawing.SystemColors.ControlText;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.Location = new System.Drawing.Point(136, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(29, 22);
            this.btnNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btnNext.TabIndex = 1;
            this.btnNext.TabStop = false;
            this.btnNext.Text = "";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // AlbumViewDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(880, 589);
            this.Controls.Add(this.m_ButtonPanel);
            this.Controls.Add(this.m_AlbumViewPanel);
            this.Controls.Add(this.lblPageText);
            this.Controls.Add(this.txtAlbumProperies);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlbumViewDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preview album";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClose);
            this.m_ButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnNext)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
