namespace TelbeLia.FinishingLogics
{
    partial class FinishingMethodsCtrl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tlpMethods = new System.Windows.Forms.TableLayoutPanel();
            this.tlpMethodsCtrls = new System.Windows.Forms.TableLayoutPanel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.dgvMethods = new System.Windows.Forms.DataGridView();
            this.tlpMethods.SuspendLayout();
            this.tlpMethodsCtrls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMethods)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpMethods
            // 
            this.tlpMethods.AutoSize = true;
            this.tlpMethods.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMethods.ColumnCount = 2;
            this.tlpMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMethods.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMethods.Controls.Add(this.tlpMethodsCtrls, 1, 0);
            this.tlpMethods.Controls.Add(this.dgvMethods, 0, 0);
            this.tlpMethods.Location = new System.Drawing.Point(0, 0);
            this.tlpMethods.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMethods.Name = "tlpMethods";
            this.tlpMethods.RowCount = 1;
            this.tlpMethods.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethods.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 168F));
            this.tlpMethods.Size = new System.Drawing.Size(526, 168);
            this.tlpMethods.TabIndex = 17;
            // 
            // tlpMethodsCtrls
            // 
            this.tlpMethodsCtrls.AutoSize = true;
            this.tlpMethodsCtrls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMethodsCtrls.ColumnCount = 1;
            this.tlpMethodsCtrls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMethodsCtrls.Controls.Add(this.btnDelete, 0, 2);
            this.tlpMethodsCtrls.Controls.Add(this.btnInsert, 0, 1);
            this.tlpMethodsCtrls.Controls.Add(this.btnAdd, 0, 0);
            this.tlpMethodsCtrls.Controls.Add(this.btnDown, 0, 4);
            this.tlpMethodsCtrls.Controls.Add(this.btnUp, 0, 3);
            this.tlpMethodsCtrls.Location = new System.Drawing.Point(430, 4);
            this.tlpMethodsCtrls.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tlpMethodsCtrls.Name = "tlpMethodsCtrls";
            this.tlpMethodsCtrls.RowCount = 5;
            this.tlpMethodsCtrls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethodsCtrls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethodsCtrls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethodsCtrls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethodsCtrls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMethodsCtrls.Size = new System.Drawing.Size(93, 160);
            this.tlpMethodsCtrls.TabIndex = 15;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(3, 67);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(87, 26);
            this.btnDelete.TabIndex = 24;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnInsert
            // 
            this.btnInsert.Location = new System.Drawing.Point(3, 35);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(87, 26);
            this.btnInsert.TabIndex = 24;
            this.btnInsert.Text = "Insert";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(3, 3);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(87, 26);
            this.btnAdd.TabIndex = 24;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(3, 131);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(87, 26);
            this.btnDown.TabIndex = 11;
            this.btnDown.Text = "Move Down";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(3, 99);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(87, 26);
            this.btnUp.TabIndex = 10;
            this.btnUp.Text = "Move Up";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // dgvMethods
            // 
            this.dgvMethods.AllowUserToResizeRows = false;
            this.dgvMethods.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMethods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvMethods.Location = new System.Drawing.Point(3, 4);
            this.dgvMethods.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dgvMethods.Name = "dgvMethods";
            this.dgvMethods.Size = new System.Drawing.Size(421, 160);
            this.dgvMethods.TabIndex = 9;
            // 
            // FinishingMethodsCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tlpMethods);
            this.Name = "FinishingMethodsCtrl";
            this.Size = new System.Drawing.Size(526, 168);
            this.tlpMethods.ResumeLayout(false);
            this.tlpMethods.PerformLayout();
            this.tlpMethodsCtrls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMethods)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMethods;
        private System.Windows.Forms.TableLayoutPanel tlpMethodsCtrls;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.DataGridView dgvMethods;
    }
}
