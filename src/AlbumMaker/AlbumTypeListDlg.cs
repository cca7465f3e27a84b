/*
 * Shows the configured album types in a list view and lets the user add, edit and delete them,
 * opens the folders and dialogs for the basic design elements, and hands a chosen template set or
 * sample album back to the caller. The Load handler checks the program modules, fills the list
 * from m_commonData.PhysAlbums, collects cover colors and materials, and reads the orders into
 * m_orders, which later add, edit and delete calls use. Row i of physAlbumsListview always stands
 * for PhysAlbums[i], so every add, replace and remove touches both in step. A choice is returned
 * by filling the Selected* fields and setting DialogResult to OK, which closes the modal dialog so
 * the caller can read the properties.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Files;
using TelbeLia.Utilities;
using TelbeLia.Objects;

namespace AlbumMaker
{
	/// <summary>
	/// Dialog listing the album types and the basic design elements.
	/// </summary>
	public class AlbumTypeListDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// Names of template sets removed by the Delete button during this session, in deletion
        /// order, for the caller to read after the dialog closes.
        /// </summary>
        public StringList DeletedTemplateSets
        {
            get { return m_deletedTemplateSets; }
        }
        /// <summary>
        /// Set by the template-set button; the sample-album path sets it back to null, so at most
        /// one of this and SelectedAlbum is non-null after a choice.
        /// </summary>
        public FileTemplateSet SelectedTemplateSet
        {
            get { return m_selectedTemplateSet; }
        }
        public bool SelectedTemplateSetRTL
        {
            get { return m_selectedTemplateSetRTL; }
        }
        /// <summary>
        /// Set only by the sample-album path, which also clears SelectedTemplateSet.
        /// </summary>
        public AlbumOrderData SelectedAlbum
        {
            get { return m_selectedAlbum; }
        }
        public bool OpenTemplateSet
        {
            get { return m_openTemplateSet; }
        }
        public string TemplateSetName
        {
            get { return m_templateSetName; }
        }
        /// <summary>
        /// Write-only; sampleAlbumsBtn_Click calls into this form when an album shown in it was
        /// deleted, so it must be set before that button is used.
        /// </summary>
        public MainForm MainFormDialog
        {
            set { m_mainForm = value; }
        }

		/// <summary>
		/// Supplied by the two-argument constructor; the Load handler and every button handler read
		/// it.
		/// </summary>
		protected AlbumMaker.Utils.CommonData m_commonData = null;
        /// <summary>
        /// Orders read from disk; null until Load runs ReadAlbumOrders, then passed to the
        /// definition dialog and to the used-album checks.
        /// </summary>
        protected System.Collections.ArrayList m_orders = null;

        protected const int NAME_COL = 0;
        protected const int EDIT_COL = 1;
        protected const int DESC_COL = 2;
        protected const int SIZE_COL = 3;

        protected bool m_openTemplateSet = false;
        protected string m_templateSetName = "";

        protected MainForm m_mainForm = null;

        /// <summary>
        /// IO object from the caller, used for template sets and sample albums; ReadAlbumOrders
        /// builds its own instead.
        /// </summary>
        protected AlbumMakerIO m_albumIO = null;

        private ArrayList m_templateSets = null;
        private FileTemplateSet m_selectedTemplateSet = null;
        private bool m_selectedTemplateSetRTL = false;
        private AlbumOrderData m_selectedAlbum = null;

        private StringList m_deletedTemplateSets = new StringList();

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnNew;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ListView physAlbumsListview;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button bgsBtn;
        private System.Windows.Forms.Button showFramesBtn;
        private System.Windows.Forms.Button effectsBtn;
        private Button btnOpenTemplateset;
        private TextBox albumHelpCtl;
        private TextBox designHelpCtl;
        private Button maskBtn;
        private Button btnPrices;
        private ColumnHeader colName;
        private ColumnHeader colDesc;
        private ColumnHeader colSize;
        private ColumnHeader colBinding;
        private Button sampleAlbumsBtn;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private Button clipArtsBtn;
        private Label label13;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Texts are applied before the right-to-left setting, and a failure while applying texts
		/// is swallowed so the dialog still opens with its designer texts.
		/// </summary>
		public AlbumTypeListDlg(AlbumMaker.Utils.CommonData commonData, AlbumMakerIO albumIO)
		{
			InitializeComponent();
            try { ApplicationTexts.Global.SetDialogTexts(this); }
            catch { }
			if (!DesignMode)
                AlbumMaker.Utils.GeneralUtils.SetRightToLeft(this);

			m_commonData = commonData;
            m_albumIO = albumIO;
		}

        /// <summary>
        /// Builds only the designer controls; no texts, layout direction, shared data or IO object
        /// are set.
        /// </summary>
        public AlbumTypeListDlg(bool forTexts)
        {
            InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlbumTypeListDlg));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.bgsBtn = new System.Windows.Forms.Button();
            this.designHelpCtl = new System.Windows.Forms.TextBox();
            this.showFramesBtn = new System.Windows.Forms.Button();
            this.effectsBtn = new System.Windows.Forms.Button();
            this.maskBtn = new System.Windows.Forms.Button();
            this.clipArtsBtn = new System.Windows.Forms.Button();
            this.sampleAlbumsBtn = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.albumHelpCtl = new System.Windows.Forms.TextBox();
            this.physAlbumsListview = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colBinding = new System.Windows.Forms.ColumnHeader();
            this.colDesc = new System.Windows.Forms.ColumnHeader();
            this.colSize = new System.Windows.Forms.ColumnHeader();
            this.btnNew = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnPrices = new System.Windows.Forms.Button();
            this.btnOpenTemplateset = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.bgsBtn);
            this.groupBox2.Controls.Add(this.designHelpCtl);
            this.groupBox2.Controls.Add(this.showFramesBtn);
            this.groupBox2.Controls.Add(this.effectsBtn);
            this.groupBox2.Controls.Add(this.maskBtn);
            this.groupBox2.Controls.Add(this.clipArtsBtn);
            this.groupBox2.Controls.Add(this.sampleAlbumsBtn);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBox2.Location = new System.Drawing.Point(8, 304);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(827, 168);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Basic design elements";
            // 
            // bgsBtn
            // 
            this.bgsBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.bgsBtn.Image = ((System.Drawing.Image)(resources.GetObject("bgsBtn.Image")));
            this.bgsBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.bgsBtn.Location = new System.Drawing.Point(437, 56);
            this.bgsBtn.Name = "bgsBtn";
            this.bgsBtn.Size = new System.Drawing.Size(96, 80);
            this.bgsBtn.TabIndex = 0;
            this.bgsBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.bgsBtn.Click += new System.EventHandler(this.bgsBtn_Click);
            // 
            // designHelpCtl
            // 
            this.designHelpCtl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.designHelpCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.designHelpCtl.Location = new System.Drawing.Point(8, 24);
            this.designHelpCtl.Multiline = true;
            this.designHelpCtl.Name = "designHelpCtl";
            this.designHelpCtl.ReadOnly = true;
            this.designHelpCtl.Size = new System.Drawing.Size(544, 24);
            this.designHelpCtl.TabIndex = 15;
            this.designHelpCtl.Text = "These are the basic design elements that you need to have before you can start bu" +
    "ilding your albums.";
            // 
            // showFramesBtn
            // 
            this.showFramesBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.showFramesBtn.Image = ((System.Drawing.Image)(resources.GetObject("showFramesBtn.Image")));
            this.showFramesBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.showFramesBtn.Location = new System.Drawing.Point(8, 56);
            this.showFramesBtn.Name = "showFramesBtn";
            this.showFramesBtn.Size = new System.Drawing.Size(96, 80);
            this.showFramesBtn.TabIndex = 0;
            this.showFramesBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.showFramesBtn.Click += new System.EventHandler(this.showFramesBtn_Click);
            // 
            // effectsBtn
            // 
            this.effectsBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.effectsBtn.Image = ((System.Drawing.Image)(resources.GetObject("effectsBtn.Image")));
            this.effectsBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.effectsBtn.Location = new System.Drawing.Point(294, 56);
            this.effectsBtn.Name = "effectsBtn";
            this.effectsBtn.Size = new System.Drawing.Size(96, 80);
            this.effectsBtn.TabIndex = 0;
            this.effectsBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.effectsBtn.Click += new System.EventHandler(this.effectsBtn_Click);
            // 
            // maskBtn
            // 
            this.maskBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.maskBtn.Image = ((System.Drawing.Image)(resources.GetObject("maskBtn.Image")));
            this.maskBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.maskBtn.Location = new System.Drawing.Point(151, 56);
            this.maskBtn.Name = "maskBtn";
            this.maskBtn.Size = new System.Drawing.Size(96, 80);
            this.maskBtn.TabIndex = 0;
            this.maskBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.maskBtn.Click += new System.EventHandler(this.maskBtn_Click);
            // 
            // clipArtsBtn
            // 
            this.clipArtsBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.clipArtsBtn.Image = ((System.Drawing.Image)(resources.GetObject("clipArtsBtn.Image")));
            this.clipArtsBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.clipArtsBtn.Location = new System.Drawing.Point(723, 56);
            this.clipArtsBtn.Name = "clipArtsBtn";
            this.clipArtsBtn.Size = new System.Drawing.Size(96, 80);
            this.clipArtsBtn.TabIndex = 0;
            this.clipArtsBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.clipArtsBtn.Click += new System.EventHandler(this.clipArtsBtn_Click);
            // 
            // sampleAlbumsBtn
            // 
            this.sampleAlbumsBtn.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.sampleAlbumsBtn.Image = ((System.Drawing.Image)(resources.GetObject("sampleAlbumsBtn.Image")));
            this.sampleAlbumsBtn.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.sampleAlbumsBtn.Location = new System.Drawing.Point(580, 56);
            this.sampleAlbumsBtn.Name = "sampleAlbumsBtn";
            this.sampleAlbumsBtn.Size = new System.Drawing.Size(96, 80);
            this.sampleAlbumsBtn.TabIndex = 0;
            this.sampleAlbumsBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.sampleAlbumsBtn.Click += new System.EventHandler(this.sampleAlbumsBtn_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 136);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 24);
            this.label5.TabIndex = 16;
            this.label5.Text = "Frames";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(151, 136);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 24);
            this.label6.TabIndex = 16;
            this.label6.Text = "Masks";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(294, 136);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(96, 24);
            this.label7.TabIndex = 16;
            this.label7.Text = "Effects";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(723, 136);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(96, 24);
            this.label13.TabIndex = 16;
            this.label13.Text = "Cliparts";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(437, 136);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(96, 24);
            this.label8.TabIndex = 16;
            this.label8.Text = "Backgrounds";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(580, 136);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(96, 24);
            this.label9.TabIndex = 16;
            this.label9.Text = "Sample albums";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.albumHelpCtl);
            this.groupBox1.Controls.Add(this.physAlbumsListview);
            this.groupBox1.Controls.Add(this.btnNew);
            this.groupBox1.Controls.Add(this.btnEdit);
            this.groupBox1.Controls.Add(this.btnDelete);
            this.groupBox1.Controls.Add(this.btnPrices);
            this.groupBox1.Controls.Add(this.btnOpenTemplateset);
            this.groupBox1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBox1.Location = new System.Drawing.Point(10, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(825, 296);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Albums";
            // 
            // albumHelpCtl
            // 
            this.albumHelpCtl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.albumHelpCtl.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.albumHelpCtl.Location = new System.Drawing.Point(8, 24);
            this.albumHelpCtl.Multiline = true;
            this.albumHelpCtl.Name = "albumHelpCtl";
            this.albumHelpCtl.ReadOnly = true;
            this.albumHelpCtl.Size = new System.Drawing.Size(544, 16);
            this.albumHelpCtl.TabIndex = 15;
            this.albumHelpCtl.Text = resources.GetString("albumHelpCtl.Text");
            // 
            // physAlbumsListview
            // 
            this.physAlbumsListview.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colBinding,
            this.colDesc,
            this.colSize});
            this.physAlbumsListview.FullRowSelect = true;
            this.physAlbumsListview.Location = new System.Drawing.Point(7, 48);
            this.physAlbumsListview.Name = "physAlbumsListview";
            this.physAlbumsListview.Size = new System.Drawing.Size(811, 208);
            this.physAlbumsListview.TabIndex = 14;
            this.physAlbumsListview.UseCompatibleStateImageBehavior = false;
            this.physAlbumsListview.View = System.Windows.Forms.View.Details;
            this.physAlbumsListview.DoubleClick += new System.EventHandler(this.physAlbumsListview_DoubleClick);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 323;
            // 
            // colBinding
            // 
            this.colBinding.Text = "Product";
            this.colBinding.Width = 226;
            // 
            // colDesc
            // 
            this.colDesc.Text = "Cover";
            this.colDesc.Width = 91;
            // 
            // colSize
            // 
            this.colSize.Text = "Size";
            this.colSize.Width = 107;
            // 
            // btnNew
            // 
            this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNew.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnNew.Location = new System.Drawing.Point(8, 264);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new System.Drawing.Size(80, 24);
            this.btnNew.TabIndex = 0;
            this.btnNew.Text = "Add";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnEdit.Location = new System.Drawing.Point(200, 264);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(88, 24);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDelete.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnDelete.Location = new System.Drawing.Point(96, 264);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(96, 24);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnPrices
            // 
            this.btnPrices.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPrices.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnPrices.Location = new System.Drawing.Point(731, 262);
            this.btnPrices.Name = "btnPrices";
            this.btnPrices.Size = new System.Drawing.Size(88, 24);
            this.btnPrices.TabIndex = 2;
            this.btnPrices.Text = "Prices";
            this.btnPrices.Click += new System.EventHandler(this.btnPrices_Click);
            // 
            // btnOpenTemplateset
            // 
            this.btnOpenTemplateset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOpenTemplateset.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.btnOpenTemplateset.Location = new System.Drawing.Point(296, 264);
            this.btnOpenTemplateset.Name = "btnOpenTemplateset";
            this.btnOpenTemplateset.Size = new System.Drawing.Size(88, 24);
            this.btnOpenTemplateset.TabIndex = 15;
            this.btnOpenTemplateset.Text = "Template set";
            this.btnOpenTemplateset.Click += new System.EventHandler(this.btnOpenTemplateset_Click);
            // 
            // AlbumTypeListDlg
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(845, 485);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlbumTypeListDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configuration";
            this.Load += new System.EventHandler(this.AlbumTypeListDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Returns the localized base name plus the first suffix from 1 to 99 for which no folder
        /// of that name exists under AlbumFolder; with base1 and base2 present it returns base3.
        /// </summary>
        protected string NextAvailableName()
        {
            int i = 1;
            while (i < 100)
            {
                if (!System.IO.Directory.Exists(m_commonData.ConfigData.AlbumFolder + System.IO.Path.DirectorySeparatorChar + 
                    ApplicationTexts.Global.Text(10167) + i.ToString()))
                {
                    return (ApplicationTexts.Global.Text(10167) + i.ToString());
                }
                i++;
            }
            // Reached only when all 99 numbered folders exist; the bare base name comes back with
            // no number.
            return (ApplicationTexts.Global.Text(10167));
        }

        /// <summary>
        /// Adds the color and material of every cover of every album type to the lists kept by
        /// GeneralUtils; it runs on each Load after the list is filled.
        /// </summary>
        protected void InitGeneralAttributes()
        {
            TemplateFileAlbumType albumType = null;

            for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
            {
                albumType = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                for (int j = 0; j < albumType.AlbumTypeData.AlbumCovers.Count; j++)
                {
                    AlbumCoverData cData = (AlbumCoverData)albumType.AlbumTypeData.AlbumCovers[j];
                    AlbumMaker.Utils.GeneralUtils.Colors().Add(cData.Color);
                    AlbumMaker.Utils.GeneralUtils.Materials().Add(cData.Material);
                }
            }
        }

        /// <summary>
        /// The album types are checked first, then the list is rebuilt in PhysAlbums order, which
        /// sets up the row-to-index match that edit, delete and template-set opening rely on.
        /// </summary>
        protected void InitPhysicalAlbums()
        {
            AlbumTypeUtils atUtils = new AlbumTypeUtils(m_commonData);
            atUtils.CheckPhysAlbums(m_commonData.PhysAlbums);

            physAlbumsListview.Items.Clear();

            for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
            {
                TemplateFileAlbumType albumType = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                NewPhysicalAlbumItem(albumType);
            }
        }

        protected int NewPhysicalAlbumItem(TemplateFileAlbumType album)
        {
            // An empty item plus three empty sub-items gives four cells, so
            // UpdatePhysicalAlbumItem can write sub-items 0 to 3 without an index error.
            int pos = physAlbumsListview.Items.Add("").Index;
            physAlbumsListview.Items[pos].SubItems.Add("");
            physAlbumsListview.Items[pos].SubItems.Add("");
            physAlbumsListview.Items[pos].SubItems.Add("");

            // Count - 1 equals pos here because Add appends the item at the end of the list.
            UpdatePhysicalAlbumItem(physAlbumsListview.Items.Count - 1, album);

            return pos;
        }

        protected void UpdatePhysicalAlbumItem(int index, TemplateFileAlbumType album)
        {
            string name = album.AlbumTypeData.Name;
            BindingMethodTypes bind = album.AlbumTypeData.BindingMethod;
            // The default binding text is used for every binding except SinglePage; the product
            // name is then wrapped around it as "product (binding)".
            string bindText = ApplicationTexts.Global.Text(461);
            if (bind == BindingMethodTypes.SinglePage)
                bindText = ApplicationTexts.Global.Text(462);

            string product = AlbumProductNameConvertor.ToString(album.AlbumTypeData.AlbumProductType);
            bindText = product + " (" + bindText + ")";

            string desc = album.AlbumTypeData.Description.Replace("\r\n", " ");

            string size = GetSizeDisplay(album.AlbumTypeData);

            string material = AlbumCoverNameConvertor.ToString(album.AlbumTypeData.EditableCoverType);


            // Cells follow the column order Name, Product, Cover, Size set in InitializeComponent.
            physAlbumsListview.Items[index].SubItems[0].Text = name;
            physAlbumsListview.Items[index].SubItems[1].Text = bindText;
            physAlbumsListview.Items[index].SubItems[2].Text = material;
            physAlbumsListview.Items[index].SubItems[3].Text = size;
        }

        /// <summary>
        /// Width and height are treated as centimetres and divided by 2.54 for inch display. A 60
        /// by 30 spread book in inches gives "11.81X11.81 (23.62X11.81)": the page width is half
        /// the spread width, and the full spread follows in brackets.
        /// </summary>
        protected string GetSizeDisplay(AlbumTypeData album)
        {
            double w = album.Width;
            double h = album.Height;
            if (m_commonData.ConfigData.Unit == UnitTypes.Inch)
            {
                w /= 2.54;
                h /= 2.54;
            }
            string text = "";
            // Only a Book with Spread binding shows the half-width page size; every other product
            // shows width by height once.
            if ((album.AlbumProductType == AlbumProductTypes.Book) && (album.BindingMethod == BindingMethodTypes.Spread))
                text = (w / 2).ToString("0.00") + "X" + h.ToString("0.00") + " (" + w.ToString("0.00") + "X" + h.ToString("0.00") + ")";
            else
                text = w.ToString("0.00") + "X" + h.ToString("0.00");

            // Cm gets one unit label and every other unit gets the other, so the label follows the
            // same setting that chose the division.
            if (m_commonData.ConfigData.Unit == UnitTypes.Cm)
                text += " " + ApplicationTexts.Global.Text(80);
            else
                text += " " + ApplicationTexts.Global.Text(81);

            return text;
        }

        private void btnNew_Click(object sender, System.EventArgs e)
        {
            string path = m_commonData.ConfigData.AlbumFolder + System.IO.Path.DirectorySeparatorChar;
            string name = NextAvailableName();

            AlbumTypeData albumTypeData = new AlbumTypeData();
            // Zero sizes make the definition dialog start from an empty album type, which it fills
            // in place; that same object is stored after OK.
            albumTypeData.Width = 0;
            albumTypeData.Height = 0;

            AlbumMaker.Config.DefineAlbumTypeDLG dlg = new AlbumMaker.Config.DefineAlbumTypeDLG(m_commonData, albumTypeData, true, m_orders);
            // On Cancel nothing is added to PhysAlbums or to the list.
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;

            TemplateFileAlbumType album = new TemplateFileAlbumType(m_commonData.ConfigData.AlbumFolder);
            album.AlbumTypeData = albumTypeData;
            // Appending to PhysAlbums and to the list together keeps row i matched to
            // PhysAlbums[i].
            m_commonData.PhysAlbums.Add(album);
            NewPhysicalAlbumItem(album);
        }

        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            if (physAlbumsListview.SelectedItems.Count == 0)
                return;
            
            // Only the first selected row is edited when several are selected.
            int index = physAlbumsListview.SelectedItems[0].Index;
            TemplateFileAlbumType oldAlbum = (TemplateFileAlbumType)m_commonData.PhysAlbums[index];
            TemplateFileAlbumType newAlbum = new TemplateFileAlbumType(m_commonData.ConfigData.AlbumFolder);
            newAlbum.AlbumTypeData = new AlbumTypeData();
            newAlbum.AlbumTypeData.Copy(oldAlbum.AlbumTypeData);

            bool albumUsed = AlbumMaker.Utils.GeneralUtils.IsPhysicalAlbumUsed(oldAlbum.AlbumTypeData.Name, m_orders);

            // The dialog edits a scratch copy, so on Cancel the stored album type is left
            // untouched.
            AlbumTypeData tmpAlbumTypeData = new AlbumTypeData();
            tmpAlbumTypeData.Copy(newAlbum.AlbumTypeData);

            AlbumMaker.Config.DefineAlbumTypeDLG dlg = new AlbumMaker.Config.DefineAlbumTypeDLG(m_commonData, tmpAlbumTypeData, false, m_orders);
            if (dlg.ShowDialog() == DialogResult.Cancel)
            {
                // The row is selected again and the list focused so the selection still shows
                // after the modal dialog closes.
                physAlbumsListview.Items[index].Selected = true;
                physAlbumsListview.Focus();
                return;
            }

            newAlbum.AlbumTypeData.Copy(tmpAlbumTypeData);
            // A new wrapper replaces the old entry at the same index, so the row position and the
            // list position still match.
            m_commonData.PhysAlbums[index] = newAlbum;
            UpdatePhysicalAlbumItem(index, newAlbum);
            physAlbumsListview.Items[index].Selected = true;
            physAlbumsListview.Focus();
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            if (physAlbumsListview.SelectedItems.Count == 0)
                return;

            if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10027), ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
                return;
            // Repaints the form after the confirmation box closes, before the wait cursor and the
            // disk work.
            Refresh();
            Cursor = Cursors.WaitCursor;

            // Indices are walked from highest to lowest so RemoveAt does not shift rows still to
            // be handled; with rows 1 and 3 selected, 3 goes first, while going forward would turn
            // old row 3 into row 2 and remove the wrong one.
            for (int i = physAlbumsListview.SelectedIndices.Count - 1; i >= 0; i--)
            {
                int index = physAlbumsListview.SelectedIndices[i];
                TemplateFileAlbumType album = (TemplateFileAlbumType)m_commonData.PhysAlbums[index];

                // Check if the album is used
                bool albumUsed = AlbumMaker.Utils.GeneralUtils.IsPhysicalAlbumUsed(album.AlbumTypeData.Name, m_orders);

                // An album type named by any order is kept and reported; the loop then goes on
                // with the other selected rows.
                if (albumUsed)
                {
                    string msg = ApplicationTexts.Global.Text(10184) + " " + album.AlbumTypeData.Name + " " + ApplicationTexts.Global.Text(10186);
                    CultureSupport.ShowMessageBox(msg, ApplicationTexts.Global.Text(2));
                }
                else
                {
                    // The album is allowed
                    string templateSetName = album.AlbumTypeData.TemplateSetName;
                    // The album, its PhysAlbums entry and its row are removed together, then its
                    // template set is recorded in DeletedTemplateSets and deleted from disk.
                    album.RemovePhysicalAlbum(album.AlbumTypeData.Name);
                    m_commonData.PhysAlbums.RemoveAt(index);
                    physAlbumsListview.Items.RemoveAt(index);

                    m_deletedTemplateSets.Add(templateSetName);
                    FileTemplateSet.RemoveFromDisk(m_commonData.ConfigData.TemplateSetFolder, templateSetName);
                }
            }
            Cursor = Cursors.Default;
        }

        private void AlbumTypeListDlg_Load(object sender, System.EventArgs e)
        {
            // Client-only means the client module is present and the server module is not; only
            // other setups must pass InitHaspData.
            bool clientOnly = m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ClientModule) &&
                              (!m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.ServerModule));
            bool printLablsOnly = false;
            if (!clientOnly)
            {
                if (!AlbumMaker.Utils.GeneralUtils.InitHaspData(ref printLablsOnly))
                {
                    MessageBox.Show(ApplicationTexts.Global.Text(901),
                        ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // On failure the dialog closes before any list or order is loaded.
                    Close();
                    return;
                }
            }

            // Prices can be edited only when the setup is not client-only.
            btnPrices.Enabled = !clientOnly;
            
            InitPhysicalAlbums();
            InitGeneralAttributes();
            ReadAlbumOrders();
        }

        protected void ReadAlbumOrders()
        {
            // A fresh list replaces m_orders on every call, so orders deleted elsewhere no longer
            // count as uses.
            m_orders = new ArrayList();
            AlbumMakerIO albumIO = new AlbumMakerIO(m_commonData);
            albumIO.ReadOrdersFromDisk(m_orders, true, true, false);
        }

        /// <summary>
        /// Reads the template sets from disk into m_templateSets; the list view itself is not
        /// touched.
        /// </summary>
        public void InitializeTemplatesetsListView()
        {
            // Clear the list
            m_templateSets = new ArrayList();
            m_albumIO.ReadTemplateSetsFromDisk(m_templateSets);
        }
        private void  physAlbumsListview_DoubleClick(object sender, System.EventArgs e)
        {
 	        // Null arguments are fine because btnEdit_Click reads neither of them.
 	        btnEdit_Click(null, null);
        }

        private void editFramesBtn_Click(object sender, EventArgs e)
        {
            // Starts the named executable from the application startup folder with an empty
            // argument string.
            var pf = new ExtenalComponentUtility(System.IO.Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "TemplateMaker.exe"));
            pf.Start(string.Empty);
        }

        private void effectsBtn_Click(object sender, EventArgs e)
        {
            EffectsDlg dlg = new EffectsDlg(m_commonData);
            dlg.ShowDialog();
        }

        private void bgsBtn_Click(object sender, EventArgs e)
        {
            // Opening a folder with the shell verb "open" shows it in the file browser;
            // backgrounds come from BackgroundHiresFolder on the common data, while masks and
            // cliparts come from ConfigData.
            Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", m_commonData.BackgroundHiresFolder, null, null, Win32Api.Shell.SW_SHOWNORMAL);
        }

        private void maskBtn_Click(object sender, EventArgs e)
        {
            Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", m_commonData.ConfigData.MaskFolder, null, null, Win32Api.Shell.SW_SHOWNORMAL);
        }

        private void clipArtsBtn_Click(object sender, EventArgs e)
        {
            Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", m_commonData.ConfigData.ClipartFolder, null, null, Win32Api.Shell.SW_SHOWNORMAL);
        }

        private void showFramesBtn_Click(object sender, EventArgs e)
        {
            AlbumMaker.Config.FramesDlg dlg = new AlbumMaker.Config.FramesDlg(m_commonData);
            dlg.ShowDialog();
            
        }
        private void showEffectsBtn_Click(object sender, EventArgs e)
        {
            EffectsDlg dlg = new EffectsDlg(m_commonData);
            dlg.ShowDialog();
        }
        private void btnOpenTemplateset_Click(object sender, EventArgs e)
        {
            // Without a selected row the user gets a message and the dialog stays open.
            if (physAlbumsListview.SelectedItems.Count <= 0)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10018),
                    ApplicationTexts.Global.Text(7), MessageBoxButtons.OK);
                return;
            }

            // Get the product template set
            int index = physAlbumsListview.SelectedItems[0].Index;
            TemplateFileAlbumType album = (TemplateFileAlbumType)m_commonData.PhysAlbums[index];

            FileTemplateSet templateSet = new FileTemplateSet();
            // The template set is read by the name stored in the album type, from
            // TemplateSetFolder.
            templateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, album.AlbumTypeData.TemplateSetName);
            m_selectedTemplateSet = templateSet;
            // Clearing SelectedAlbum tells the caller a template set was chosen, not a sample
            // album; the RTL flag is copied from the album type.
            m_selectedAlbum = null;
            m_selectedTemplateSetRTL = album.AlbumTypeData.RightToLeft;

            // Tell the main list to open the template set
            DialogResult = DialogResult.OK;

        }

        private void listViewTemplateSets_DoubleClick(object sender, EventArgs e)
        {
            // Forwards to the template-set button handler with null arguments, which that handler
            // does not read.
            btnOpenTemplateset_Click(null, null);
        }

        private void btnPrices_Click(object sender, EventArgs e)
        {
            Refresh();
            Cursor = Cursors.WaitCursor;
            // Prices are read into the common data again once ShowPricesApplication returns, so
            // any changes are picked up.
            new AlbumMaker.Utils.ConfigUtils(m_commonData).ShowPricesApplication();
            m_commonData.ReadPrices();
            Cursor = Cursors.Default;
        }

        private void sampleAlbumsBtn_Click(object sender, EventArgs e)
        {
            OpenAlbumDlgType type = OpenAlbumDlgType.Open;
            // Read the orders and templates
            ArrayList orders = new ArrayList();
            // Orders are read into a local list with the dialog's own IO object;
            // SelectedOrderIndex below indexes this same list.
            m_albumIO.ReadOrdersFromDisk(orders, true, false, false);

            // Open the orders and templates
            OpenAlbumDlg dlg = new OpenAlbumDlg(orders, m_commonData, m_albumIO, type);

            DialogResult result = dlg.ShowDialog();

            // Runs before the result is checked, so an album deleted in the dialog and currently
            // shown in the main form is closed even when the user cancels.
            if (m_commonData.DisplayType == AlbumMaker.Utils.DisplayTypes.Album)
            {
                if (dlg.DeletedAlbums.Contains(m_commonData.AlbumOrderData.OrderData.Number))
                {
                    m_mainForm.CloseDisplayedItem();
                }
            }

            // On Cancel the orders are read again to drop deletions, and this dialog stays open.
            if (result == DialogResult.Cancel)
            {
                ReadAlbumOrders();
                return;
            }

            m_selectedTemplateSet = null;
            // The chosen order becomes SelectedAlbum and SelectedTemplateSet is cleared, then the
            // orders are refreshed and the dialog closes with OK.
            m_selectedAlbum = (AlbumOrderData)orders[dlg.SelectedOrderIndex];

            // Refresh orders list
            ReadAlbumOrders();
            DialogResult = DialogResult.OK;
        }

        private void btnCreateUpdate_Click(object sender, EventArgs e)
        {
        }
	}
}
