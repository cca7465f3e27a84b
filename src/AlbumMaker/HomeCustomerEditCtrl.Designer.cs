namespace AlbumMaker
{
    partial class HomeCustomerEditCtrl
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
            this.cmbTitle = new System.Windows.Forms.ComboBox();
            this.dtpBirthDate = new System.Windows.Forms.DateTimePicker();
            this.cboxBirthDate = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblCountry
            // 
            this.lblCountry.Location = new System.Drawing.Point(0, 288);
            // 
            // cmbCountry
            // 
            this.cmbCountry.Location = new System.Drawing.Point(184, 288);
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(0, 264);
            // 
            // lblZipCode
            // 
            this.lblZipCode.Location = new System.Drawing.Point(0, 240);
            // 
            // lblNeighborhood
            // 
            this.lblNeighborhood.Location = new System.Drawing.Point(0, 216);
            // 
            // lblCity
            // 
            this.lblCity.Location = new System.Drawing.Point(0, 192);
            // 
            // txtStreet
            // 
            this.txtStreet.Location = new System.Drawing.Point(184, 168);
            // 
            // lblStreet
            // 
            this.lblStreet.Location = new System.Drawing.Point(0, 168);
            // 
            // txtCity
            // 
            this.txtCity.Location = new System.Drawing.Point(184, 192);
            // 
            // txtNeighborhood
            // 
            this.txtNeighborhood.Location = new System.Drawing.Point(184, 216);
            // 
            // txtZipCode
            // 
            this.txtZipCode.Location = new System.Drawing.Point(184, 240);
            // 
            // txtState
            // 
            this.txtState.Location = new System.Drawing.Point(184, 264);
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(184, 144);
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(0, 144);
            // 
            // lblPhone1
            // 
            this.lblPhone1.Location = new System.Drawing.Point(0, 96);
            // 
            // txtPhone1
            // 
            this.txtPhone1.Location = new System.Drawing.Point(184, 96);
            // 
            // lblPhone2
            // 
            this.lblPhone2.Location = new System.Drawing.Point(0, 120);
            // 
            // txtPhone2
            // 
            this.txtPhone2.Location = new System.Drawing.Point(184, 120);
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(184, 48);
            // 
            // txtMiddleName
            // 
            this.txtMiddleName.Location = new System.Drawing.Point(184, 24);
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(184, 0);
            // 
            // cmbTitle
            // 
            this.cmbTitle.FormattingEnabled = true;
            this.cmbTitle.Location = new System.Drawing.Point(112, 0);
            this.cmbTitle.Name = "cmbTitle";
            this.cmbTitle.Size = new System.Drawing.Size(63, 21);
            this.cmbTitle.TabIndex = 51;
            // 
            // dtpBirthDate
            // 
            this.dtpBirthDate.Location = new System.Drawing.Point(184, 72);
            this.dtpBirthDate.Name = "dtpBirthDate";
            this.dtpBirthDate.Size = new System.Drawing.Size(264, 20);
            this.dtpBirthDate.TabIndex = 53;
            // 
            // cboxBirthDate
            // 
            this.cboxBirthDate.Location = new System.Drawing.Point(0, 72);
            this.cboxBirthDate.Name = "cboxBirthDate";
            this.cboxBirthDate.Size = new System.Drawing.Size(112, 20);
            this.cboxBirthDate.TabIndex = 52;
            this.cboxBirthDate.Text = "Birth Date";
            this.cboxBirthDate.UseVisualStyleBackColor = true;
            this.cboxBirthDate.CheckedChanged += new System.EventHandler(this.cboxBirthDate_CheckedChanged);
            // 
            // HomeCustomerEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dtpBirthDate);
            this.Controls.Add(this.cboxBirthDate);
            this.Controls.Add(this.cmbTitle);
            this.Name = "HomeCustomerEditCtrl";
            this.Size = new System.Drawing.Size(495, 312);
            this.Controls.SetChildIndex(this.lblCountry, 0);
            this.Controls.SetChildIndex(this.cmbCountry, 0);
            this.Controls.SetChildIndex(this.lblState, 0);
            this.Controls.SetChildIndex(this.lblZipCode, 0);
            this.Controls.SetChildIndex(this.lblNeighborhood, 0);
            this.Controls.SetChildIndex(this.lblCity, 0);
            this.Controls.SetChildIndex(this.txtStreet, 0);
            this.Controls.SetChildIndex(this.txtCity, 0);
            this.Controls.SetChildIndex(this.txtNeighborhood, 0);
            this.Controls.SetChildIndex(this.txtZipCode, 0);
            this.Controls.SetChildIndex(this.txtState, 0);
            this.Controls.SetChildIndex(this.lblStreet, 0);
            this.Controls.SetChildIndex(this.txtFirstName, 0);
            this.Controls.SetChildIndex(this.lblLastName, 0);
            this.Controls.SetChildIndex(this.lblMidleName, 0);
            this.Controls.SetChildIndex(this.txtMiddleName, 0);
            this.Controls.SetChildIndex(this.txtLastName, 0);
            this.Controls.SetChildIndex(this.lblFirstName, 0);
            this.Controls.SetChildIndex(this.txtPhone2, 0);
            this.Controls.SetChildIndex(this.lblPhone2, 0);
            this.Controls.SetChildIndex(this.txtPhone1, 0);
            this.Controls.SetChildIndex(this.lblPhone1, 0);
            this.Controls.SetChildIndex(this.lblEmail, 0);
            this.Controls.SetChildIndex(this.txtEmail, 0);
            this.Controls.SetChildIndex(this.cmbTitle, 0);
            this.Controls.SetChildIndex(this.cboxBirthDate, 0);
            this.Controls.SetChildIndex(this.dtpBirthDate, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.ComboBox cmbTitle;
        public System.Windows.Forms.DateTimePicker dtpBirthDate;
        public System.Windows.Forms.CheckBox cboxBirthDate;
    }
}
