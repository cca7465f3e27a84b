/*
 * A fixed tool-window dialog that lists the skins returned by SkinConfig.BuildSkinDataList and
 * hands the chosen one back through SelectedSkin. The list is filled when the form loads, and each
 * item carries its SkinData in Tag. Ok reads the selected item's Tag and closes; Cancel just
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using TelbeLia.Utilities;

namespace UI_Customisation
{
    class SelectAffiliateDlg : Form
    {
        private Panel m_AffiliateListPanel;
        private ListView m_AffiliateListView;
        private Panel panel1;
        private Button m_ButtonOk;
        private Button m_ButtonCancel;

        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            m_AffiliateListPanel = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            m_ButtonOk = new System.Windows.Forms.Button();
            m_ButtonCancel = new System.Windows.Forms.Button();
            m_AffiliateListView = new System.Windows.Forms.ListView();
            m_AffiliateListPanel.SuspendLayout();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AffiliateListPanel
            // 
            m_AffiliateListPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            m_AffiliateListPanel.Controls.Add((System.Windows.Forms.Control)this.m_AffiliateListView);
            m_AffiliateListPanel.Location = new System.Drawing.Point(4, 3);
            m_AffiliateListPanel.Name = "m_AffiliateListPanel";
            m_AffiliateListPanel.Size = new System.Drawing.Size(285, 254);
            m_AffiliateListPanel.TabIndex = 2;
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panel1.Controls.Add((System.Windows.Forms.Control)this.m_ButtonOk);
            panel1.Controls.Add((System.Windows.Forms.Control)this.m_ButtonCancel);
            panel1.Location = new System.Drawing.Point(4, 263);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(285, 41);
            panel1.TabIndex = 3;
            // 
            // m_ButtonOk
            // 
            m_ButtonOk.Location = new System.Drawing.Point(3, 6);
            m_ButtonOk.Name = "m_ButtonOk";
            m_ButtonOk.Size = new System.Drawing.Size(123, 28);
            m_ButtonOk.TabIndex = 0;
            m_ButtonOk.Text = "Ok";
            m_ButtonOk.UseVisualStyleBackColor = true;
            m_ButtonOk.Click += new System.EventHandler(this.m_ButtonOk_Click);
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.Location = new System.Drawing.Point(152, 6);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new System.Drawing.Size(123, 28);
            m_ButtonCancel.TabIndex = 1;
            m_ButtonCancel.Text = "Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = true;
            m_ButtonCancel.Click += new System.EventHandler(this.m_ButtonCancel_Click);
            // 
            // m_AffiliateListView
            // 
            m_AffiliateListView.Location = new System.Drawing.Point(6, 3);
            m_AffiliateListView.Name = "m_AffiliateListView";
            m_AffiliateListView.Size = new System.Drawing.Size(269, 244);
            m_AffiliateListView.TabIndex = 0;
            m_AffiliateListView.UseCompatibleStateImageBehavior = false;
            m_AffiliateListView.View = System.Windows.Forms.View.List;
            // 
            // SelectAffiliateDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(293, 308);
            this.Controls.Add((System.Windows.Forms.Control)this.panel1);
            this.Controls.Add((System.Windows.Forms.Control)this.m_AffiliateListPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SelectAffiliateDlg";
            this.Text = "Select Affiliate to open";
            m_AffiliateListPanel.ResumeLayout(false);
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public SkinData SelectedSkin
        {
            // Null unless Ok was pressed with an item selected, so callers tell Ok from Cancel by
            // testing it for null.
            get { return m_SelectedSkin; }
        }

        // Declare the parameters.
        private System.ComponentModel.IContainer components = null;
        List<SkinData> m_skins = null;
        SkinData m_SelectedSkin = null;

        /// <summary>
        /// This constructor does not call ApplicationTexts.Global.SetDialogTexts, so the texts set
        /// in InitializeComponent stay as they are.
        /// </summary>
        public SelectAffiliateDlg(bool forText)
        {
            InitializeComponent();
        }

        public SelectAffiliateDlg()
        {
            InitializeComponent();

            ApplicationTexts.Global.SetDialogTexts(this);
        }

        private void m_ButtonOk_Click(object sender, EventArgs e)
        {
            // make sure something is selected
            if (m_AffiliateListView.SelectedItems.Count == 0)
            {
                // With nothing selected, a message box is shown and the dialog stays open.
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(51008), ApplicationTexts.Global.Text(51001), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                m_SelectedSkin = (SkinData)m_AffiliateListView.SelectedItems[0].Tag;
                Close();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            m_skins = SkinConfig.BuildSkinDataList();
            if (m_skins != null && m_skins.Count > 0)
            {
                for (int i = 0; i < m_skins.Count; i++)
                {
                    // Add returns the new item, whose Tag keeps the SkinData for m_ButtonOk_Click;
                    // a null or empty skin list leaves the view empty.
                    m_AffiliateListView.Items.Add(m_skins[i].Name).Tag = m_skins[i];
                }
            }
        }

        private void m_ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
