/*
 * Connects the album to the static ShoppingEngine. The properties report whether its customer and
 * submit dialogs exist and expose them. PrepareForOrdering runs Initialize, CollectOrderItems and
 * Order in that order, stopping at the first step that fails. CloseCustomerDialog forwards the
 * close only while a customer dialog exists.
 */
#region Using directives


using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Files;
using TelbeLia;

using ObdeVan;

using AlbumMaker;
using System.Windows.Forms;

#endregion

namespace TelbeLia.Utilities
{
    public class ShoppingBasketControl
    {

        #region Public Properties

        /// <summary>
        /// True while ShoppingEngine holds a customer dialog instance; a null dialog means none is
        /// open.
        /// </summary>
        public bool CustomerDialogIsOpen
        {
            get { return (ShoppingEngine.CustomerDlg != null); }
        }

        public bool SubmitDialogIsOpen
        {
            get { return (ShoppingEngine.SubmitDlg != null); }
        }

        public SubmitDlgEx SubmitDialog
        {
            get { return ShoppingEngine.SubmitDlg; }
        }

        public HomeCustomerDlg CustomerDialog
        {
            get { return ShoppingEngine.CustomerDlg; }
        }

        #endregion

        #region Public Methods

        public bool PrepareForOrdering()
        {
            CrossPlatform.Tracer.Trace("PrepareForOrdering: running Initilize");

            // Validate parameters and pass basket to the ShoppingEngine
            //
            if (ShoppingEngine.Initialize(ObdeVan.ObdeVan.Config.CommonData))
            {

                CrossPlatform.Tracer.Trace("PrepareForOrdering: Initilize successfull");

                // Call ShoppingEngine - CollectOrderItems
                //
                if (ShoppingEngine.CollectOrderItems())
                {
                    CrossPlatform.Tracer.Trace("PrepareForOrdering: Collected order items");

                    // File was not already send and payed
                    //
                    AlbumOrderData order = null;
                    // An existing order is reused only if it has not been sent or paid; otherwise
                    // Order receives null.
                    if (ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData != null)
                    {
                        if (ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData.AlreadySendOrPayed == false)
                            order = ObdeVan.ObdeVan.Config.CommonData.AlbumOrderData;
                    }

                    ShoppingEngine.Order(order);
                }

            }

            // Returns false on every path, including after Order has run, so the result does not
            // tell the caller whether ordering started.
            return false;
        }

        public void CloseCustomerDialog(bool wasSuccessfull)
        {

            // Check if the ShoppingEngine.CustomerDlg is not null
            //
            if (ShoppingEngine.CustomerDlg == null)
            {
                // A close request with no open customer dialog is traced and ignored rather than
                // passed to ShoppingEngine.
                CrossPlatform.Tracer.Trace("Shopping Basket: Ran CloseCustomerDialog when ShoppingEngine.CustomerDlg is null. ignoring method");
                return;
            }

            ShoppingEngine.DisplayCustomerDialog_End(wasSuccessfull);
        }

        #endregion
        

    }
}
