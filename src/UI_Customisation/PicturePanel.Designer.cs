using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using TelbeLia.Utilities;

namespace UI_Customisation
{
    partial class PicturePanel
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
            this.m_InformLabel = new System.Windows.Forms.Label();
            this.m_PictureGroupBox = new System.Windows.Forms.GroupBox();
            this.m_PictureBox = new TelbeLia.Controls.ImageSelectPanel();
            this.m_ClearBtn = new System.Windows.Forms.Button();
            this.m_PictureGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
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
            // m_InformLabel
            // 
            this.m_InformLabel.AutoSize = true;
            this.m_InformLabel.Location = new System.Drawing.Point(27, 161);
            this.m_InformLabel.Name = "m_InformLabel";
            this.m_InformLabel.Size = new System.Drawing.Size(182, 13);
            this.m_InformLabel.TabIndex = 6;
            this.m_InformLabel.Text = "Click the frame to change it\'s settings";
            // 
            // m_PictureGroupBox
            // 
            this.m_PictureGroupBox.Controls.Add(this.m_PictureBox);
            this.m_PictureGroupBox.Controls.Add(this.m_InformLabel);
            this.m_PictureGroupBox.Location = new System.Drawing.Point(8, 3);
            this.m_PictureGroupBox.Name = "m_PictureGroupBox";
            this.m_PictureGroupBox.Size = new System.Drawing.Size(240, 179);
            this.m_PictureGroupBox.TabIndex = 7;
            this.m_PictureGroupBox.TabStop = false;
            this.m_PictureGroupBox.Text = "Picture Settings";
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.AllowDrop = true;
            this.m_PictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_PictureBox.CheckImageSize = true;
            this.m_PictureBox.Image = null;
            this.m_PictureBox.ImageHeight = 0;
            this.m_PictureBox.ImageSelectFilter = "PNG Files(*.PNG)|*.PNG";
            this.m_PictureBox.ImageWidth = 0;
            this.m_PictureBox.Location = new System.Drawing.Point(6, 18);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(228, 140);
            this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_PictureBox.TabIndex = 15;
            this.m_PictureBox.TabStop = false;
            // 
            // m_ClearBtn
            // 
            this.m_ClearBtn.Location = new System.Drawing.Point(254, 153);
            this.m_ClearBtn.Name = "m_ClearBtn";
            this.m_ClearBtn.Size = new System.Drawing.Size(86, 24);
            this.m_ClearBtn.TabIndex = 8;
            this.m_ClearBtn.Text = "Clear";
            this.m_ClearBtn.UseVisualStyleBackColor = true;
            this.m_ClearBtn.Click += new System.EventHandler(this.m_ClearBtn_Click);
            // 
            // PicturePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_ClearBtn);
            this.Controls.Add(this.m_PictureGroupBox);
            this.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            this.Name = "PicturePanel";
            this.Size = new System.Drawing.Size(725, 185);
            this.Controls.SetChildIndex(this.m_PictureGroupBox, 0);
            this.Controls.SetChildIndex(this.m_ClearBtn, 0);
            this.m_PictureGroupBox.ResumeLayout(false);
            this.m_PictureGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label m_InformLabel;
        private GroupBox m_PictureGroupBox;
        private Label m_HeightValueLabel;
        private Label m_WidthValueLabel;
        private Label m_HeightLabel;
        private Label m_WidthLabel;
        private TelbeLia.Controls.ImageSelectPanel m_PictureBox;
        private Button m_ClearBtn;
    }

    internal class PicturePanelForm : System.Windows.Forms.Form
    {
        public PicturePanelForm()
        {
        }
    }
}
