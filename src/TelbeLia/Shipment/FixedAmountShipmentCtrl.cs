/*
 * Edits the price of a fixed-amount shipment. Outside design time the constructor sets the
 * currency and price labels from ShipmentEngine and ApplicationTexts. SetShipmentPropertis loads a
 * FixedAmountShipment's price into nudPrice, and GetShipmentPropertis writes it back as a float.
 * Validate checks the price only after the base check passes.
 */
namespace TelbeLia.Shipment {
    using System;
    using System.Windows.Forms;
    using TelbeLia.Utilities;

    public partial class FixedAmountShipmentCtrl : ShipmentCtrl {
        public FixedAmountShipmentCtrl() : base() {
            InitializeComponent();
            if( !Designtime ) {
                // A null or empty symbol clears the label instead of showing empty brackets.
                if( !String.IsNullOrEmpty( ShipmentEngine.CurrencySymbol ) ) {
                    lblCurrencySymbol.Text = "(" + ShipmentEngine.CurrencySymbol + ")";
                } else {
                    lblCurrencySymbol.Text = String.Empty;
                }
                lblPriceTag.Text = ApplicationTexts.Global.Text( TextConstants.ShipmentPriceTag );
            }
        }

        #region Overriden properties
        public override void GetShipmentPropertis( Shipment shipment ) {
            if( shipment is FixedAmountShipment ) {
                base.GetShipmentPropertis( shipment );
                ( (FixedAmountShipment)shipment ).Price = (float)nudPrice.Value;
            } else {
                // A null shipment fails the type test, so GetType throws NullReferenceException
                // here instead.
                throw new ArgumentException( "Wrong type of shipment\r\n" + shipment.GetType().ToString(), "Type of shipment" );
            }
        }

        public override void SetShipmentPropertis( Shipment shipment ) {
            if( shipment is FixedAmountShipment ) {
                base.SetShipmentPropertis( shipment );
                // The price is clamped to the control's range so that assigning Value cannot throw
                // for a stored out-of-range price.
                nudPrice.Value = Math.Min( nudPrice.Maximum, Math.Max( nudPrice.Minimum, (decimal)((FixedAmountShipment)shipment).Price ) );
            } else {
                throw new ArgumentException( "Wrong type of shipment\r\n" + shipment.GetType().ToString(), "Type of shipment" );
            }
        }

        public override bool Validate( ref string errorMessage ) {
            bool bRetVal = true;
            if( bRetVal = base.Validate( ref errorMessage ) ) {
                int decimalPlaces = 2;
                // The price is scaled to whole cents, for example 12.50 becomes 1250.
                decimal price = Math.Round( nudPrice.Value, decimalPlaces ) * (decimal)Math.Pow( 10d, decimalPlaces );
                if( (int)price < 0 ) {
                    bRetVal = false;
                    errorMessage = ApplicationTexts.Global.Text( TextConstants.ShipmentInvalidPrice );
                }
            }
            return bRetVal;
        }
        #endregion
    }
}
