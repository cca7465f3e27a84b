namespace TelbeLia.Shipment {
    partial class FixedAmountShipmentCtrl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.lblCurrencySymbol = new System.Windows.Forms.Label();
            this.lblPriceTag = new System.Windows.Forms.Label();
            this.nudPrice = new System.Windows.Forms.NumericUpDown();
            ( (System.ComponentModel.ISupportInitialize)( this.nudPrice ) ).BeginInit();
            this.SuspendLayout();
            // 
            // lblCurrencySymbol
            // 
            this.lblCurrencySymbol.Location = new System.Drawing.Point( 224, 0 );
            this.lblCurrencySymbol.Name = "lblCurrencySymbol";
            this.lblCurrencySymbol.Size = new System.Drawing.Size( 32, 20 );
            this.lblCurrencySymbol.TabIndex = 9;
            this.lblCurrencySymbol.Text = "($)";
            this.lblCurrencySymbol.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPriceTag
            // 
            this.lblPriceTag.Location = new System.Drawing.Point( 0, 0 );
            this.lblPriceTag.Name = "lblPriceTag";
            this.lblPriceTag.Size = new System.Drawing.Size( 100, 20 );
            this.lblPriceTag.TabIndex = 7;
            this.lblPriceTag.Text = "Price";
            this.lblPriceTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nudPrice
            // 
            this.nudPrice.DecimalPlaces = 2;
            this.nudPrice.Location = new System.Drawing.Point( 104, 0 );
            this.nudPrice.Maximum = new decimal( new int[] {
            99999999,
            0,
            0,
            131072} );
            this.nudPrice.Name = "nudPrice";
            this.nudPrice.Size = new System.Drawing.Size( 120, 20 );
            this.nudPrice.TabIndex = 8;
            // 
            // FixedAmountShipmentCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add( this.lblCurrencySymbol );
            this.Controls.Add( this.lblPriceTag );
            this.Controls.Add( this.nudPrice );
            this.Name = "FixedAmountShipmentCtrl";
            this.Size = new System.Drawing.Size( 259, 23 );
            ( (System.ComponentModel.ISupportInitialize)( this.nudPrice ) ).EndInit();
            this.ResumeLayout( false );
        }
        #endregion

        protected System.Windows.Forms.Label lblCurrencySymbol;
        protected System.Windows.Forms.Label lblPriceTag;
        protected System.Windows.Forms.NumericUpDown nudPrice;
    }
}
