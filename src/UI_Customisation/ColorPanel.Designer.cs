using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace UI_Customisation
{
    partial class ColorPanel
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
            this.m_ColorPanel = new System.Windows.Forms.PictureBox();
            this.m_InformLabel = new System.Windows.Forms.Label();
            this.m_ColorGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ColorPanel)).BeginInit();
            this.m_ColorGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ColorPanel
            // 
            this.m_ColorPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ColorPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ColorPanel.Location = new System.Drawing.Point(6, 19);
            this.m_ColorPanel.Name = "m_ColorPanel";
            this.m_ColorPanel.Size = new System.Drawing.Size(167, 133);
            this.m_ColorPanel.TabIndex = 2;
            this.m_ColorPanel.TabStop = false;
            this.m_ColorPanel.Click += new System.EventHandler(this.m_ColorPanel_Click);
            // 
            // m_InformLabel
            // 
            this.m_InformLabel.AutoSize = true;
            this.m_InformLabel.Location = new System.Drawing.Point(5, 164);
            this.m_InformLabel.Name = "m_InformLabel";
            this.m_InformLabel.Size = new System.Drawing.Size(182, 13);
            this.m_InformLabel.TabIndex = 3;
            this.m_InformLabel.Text = "Click the frame to change it\'s settings";
            // 
            // m_ColorGroupBox
            // 
            this.m_ColorGroupBox.Controls.Add(this.m_ColorPanel);
            this.m_ColorGroupBox.Location = new System.Drawing.Point(8, 3);
            this.m_ColorGroupBox.Name = "m_ColorGroupBox";
            this.m_ColorGroupBox.Size = new System.Drawing.Size(179, 158);
            this.m_ColorGroupBox.TabIndex = 4;
            this.m_ColorGroupBox.TabStop = false;
            this.m_ColorGroupBox.Text = "Color Settings";
            // 
            // ColorPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            this.Controls.Add(this.m_InformLabel);
            this.Controls.Add(this.m_ColorGroupBox);
            this.Name = "ColorPanel";
            this.Size = new System.Drawing.Size(725, 185);
            this.Controls.SetChildIndex(this.m_ColorGroupBox, 0);
            this.Controls.SetChildIndex(this.m_InformLabel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_ColorPanel)).EndInit();
            this.m_ColorGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PictureBox m_ColorPanel;
        private Label m_InformLabel;
        private GroupBox m_ColorGroupBox;
    }

    internal class ColorPanelForm : System.Windows.Forms.Form
    {
        public ColorPanelForm()
        {
        }
    }
}
