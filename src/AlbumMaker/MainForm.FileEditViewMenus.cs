/*
 * Handles the main window's File, Edit, View and Format menu commands, and the switch of a cover
 * page's background between single and multi-part layouts. Every handler reads and changes the
 * shared m_commonData state: display type, current album, page template and page data. Loading,
 * saving and sample-image work go through m_albumIo, and element editing is handed to m_mouseUtils
 * and m_editUtil. Commands that replace the shown album keep a fixed order: close the displayed
 * item, load or duplicate, then display the album and enable the menus. Page edits record an undo
 * step on PageData1 before changing PageTemplate1, then redraw with UpdateDisplayedSample.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Web;
using System.IO;
using System.Data.Odbc;
using System.Drawing;

using TelbeLia.Objects;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;
using TelbeLia.Files;
using TelbeLia.Controls;
using TelbeLia.Imaging;
using AlbumMaker.Utils;
using System.Web.UI;
using System.Globalization;

namespace AlbumMaker
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region MainForm Menu Options

        /// <summary>
        /// Loads an order the user picks and displays it as the current album. The picker starts in
        /// the folder stored under ORDERS/LAST_ORDERS_FOLDER in the m_profile INI file. It falls
        /// back to the desktop when that key is missing, when reading it throws, or when the folder
        /// it names no longer exists.
        /// </summary>
        private void miFileLoad_Click(object sender, System.EventArgs e)
        {
            // The dialog gets the shared m_commonData, so it works against the same configuration
            // as the main window.
            Dialogs.LoadOrderDlg loadOrderDlg = new AlbumMaker.Dialogs.LoadOrderDlg(m_commonData);

            loadOrderDlg.StartupPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            try
            {
                // The builder's capacity of 1024 characters is passed as the buffer size, so a
                // longer stored path is cut to that size.
                StringBuilder profileBuilder = new StringBuilder(1024);
                // GetPrivateProfileString returns the count of characters copied, and it copies
                // the default (the desktop path) when the key is absent. The assignment inside
                // Directory.Exists stores the value read first; if that folder is gone, the
                // desktop is put back.
                if (Win32Api.GetPrivateProfileString("ORDERS", "LAST_ORDERS_FOLDER", loadOrderDlg.StartupPath, profileBuilder, profileBuilder.Capacity, m_profile) > 0)
                    if (!(Directory.Exists(loadOrderDlg.StartupPath = profileBuilder.ToString()))) loadOrderDlg.StartupPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            catch
            {
                // Any exception while reading the profile leaves the picker starting on the
                // desktop.
                loadOrderDlg.StartupPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // Cancelling the picker leaves the displayed item and the stored folder unchanged.
            if (loadOrderDlg.ShowDialog() == DialogResult.OK)
            {
                // Writes the dialog's StartupPath back as the remembered folder before anything is
                // loaded, so it is kept even if the load fails.
                Win32Api.WritePrivateProfileString("ORDERS", "LAST_ORDERS_FOLDER", loadOrderDlg.StartupPath, m_profile);
                // The shown item is closed before the load, so the new order replaces it.
                this.CloseDisplayedItem();

                this.Cursor = Cursors.WaitCursor;

                // CD-format orders are unzipped and then loaded; every other order type goes
                // through the FTP-format loader. Both report success as a bool.
                bool bloadSucces = loadOrderDlg.Order == AlbumOrderLoader.OrderType.CDOrderFormat ?
                    m_albumIo.UnzipAndLoadAlbum(loadOrderDlg.OrderPath, this) :
                    m_albumIo.LoadFtpOrderFormatAlbum(loadOrderDlg.OrderPath, this);

                // When the load fails nothing is displayed and the menus are not re-enabled,
                // although the previous item has already been closed.
                if (bloadSucces)
                {
                    // Clears any template set held in the shared state before DisplayAlbum builds
                    // the album view.
                    m_commonData.FileTemplateSet = null;
                    this.DisplayAlbum();
                    this.EnableMenus();
                }

                // The wait cursor is reset whether or not the load succeeded.
                this.Cursor = Cursors.Default;
            }
            else
            {
                if (m_commonData.DisplayType != DisplayTypes.None) return;
            }
        }


        private void miFileClose_Click(object sender, System.EventArgs e)
        {

            // PromptToSave runs while the item is still displayed, before CloseDisplayedItem
            // removes it.
            this.PromptToSave();
            this.CloseDisplayedItem();
        }

        /// <summary>
        /// Saves according to what is displayed. An album is saved, and its report is regenerated
        /// only when SaveAlbum reports success. A template set goes through SaveTemplateSet. With
        /// nothing displayed, the command does nothing.
        /// </summary>
        private void miFileSave_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                if (this.SaveAlbum(true, true))
                {
                    AlbumMaker.Utils.GeneralUtils.CreateReport(m_commonData);
                }
            }
            else if (m_commonData.DisplayType == DisplayTypes.TemplateSet)
            {
                this.SaveTemplateSet();
            }
        }

        private void miFileSaveAs_Click(object sender, System.EventArgs e)
        {
            // Saves the current album through the normal Save command first, so the duplicate is
            // built from saved data.
            this.miFileSave_Click(null,null);

            // The target defaults to the album's own type. Answering No lets the user choose
            // another type in ReorderAlbumDlg, and cancelling that dialog ends the command with
            // nothing duplicated.
            AlbumTypeData atdReOrderTo = m_commonData.AlbumData.AlbumTypeData;
            if (CultureSupport.ShowMessageBox(Global.Text(10287), Global.Text(10), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                AlbumMaker.Dialogs.ReorderAlbumDlg reorderDlg = new AlbumMaker.Dialogs.ReorderAlbumDlg(m_commonData);
                if (reorderDlg.ShowDialog() != DialogResult.OK)
                {
                    // The dialog is disposed on both the cancel path and the OK path, after its
                    // AlbumTypeData has been read.
                    reorderDlg.Dispose();
                    return;
                }
                atdReOrderTo = reorderDlg.AlbumTypeData;
                reorderDlg.Dispose();
            }


            this.Cursor = Cursors.WaitCursor;
            // Repaints the form so the prompt is cleared from the screen before the long
            // duplication starts.
            this.Refresh();
            // Holds the order number of the album being copied. It is used afterward as the source
            // when color corrections are copied to the new order.
            string destinationAlbum = m_commonData.AlbumOrderData.OrderData.Number;
            AlbumMaker.Utils.ResizeUtils resizeUtl = new AlbumMaker.Utils.ResizeUtils(m_commonData);
            // DuplicateAlbum returns the new order's data, or null on failure. On null the current
            // album stays open and error text 13043 is shown.
            AlbumOrderData aodDestination = resizeUtl.DuplicateAlbum(m_commonData.AlbumData, atdReOrderTo, this);

            if (aodDestination == null)
            {
                CultureSupport.ShowMessageBox(Global.Text(13043));
                this.Cursor = Cursors.Default;
            }
            else
            {
                // The source album is closed only once a duplicate exists.
                this.CloseDisplayedItem();
                // Lab users reload the new order through m_albumIo.LoadAlbum and stop with an
                // error if that fails. Other users instead get sample images created for the new
                // order by an AlbumOrderLoader built from the config data and the base and album
                // folders.
                if (m_commonData.IsLabUser)
                {
                    if (!m_albumIo.LoadAlbum(aodDestination.OrderData.Number, this))
                    {
                        CultureSupport.ShowMessageBox(Global.Text(13043));
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
                else
                {
                    AlbumOrderLoader mpAlbumLoader = new AlbumOrderLoader(null, m_commonData.ConfigData, aodDestination, m_commonData.LocalConfig.BaseFolder, m_commonData.ConfigData.AlbumFolder, true);
                    mpAlbumLoader.CreateSampleImages(aodDestination.OrderData.Number);
                }
                // Copies color corrections from the source order number to the new one before the
                // new album is opened.
                m_albumIo.CopyColorCorrections(destinationAlbum, aodDestination.OrderData.Number);
                this.OpenAlbum(aodDestination);
            }
        }

        /// <summary>
        /// Rebuilds the album sample images. It can first replace AlbumSample.jpg in the resources
        /// folder with a JPEG the user picks.
        /// </summary>
        private void miFileRefreshTSSample_Click(object sender, System.EventArgs e)
        {
            string strAlbumSampleImagePath = Path.Combine(m_commonData.ResourcesFolder, "AlbumSample.jpg");
            // Answering Yes keeps the current sample file and goes straight to rebuilding; No
            // opens a picker for a replacement.
            if (CultureSupport.ShowMessageBox(Global.Text(10264), Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                OpenFileDialog selectPictureDlg = new OpenFileDialog();
                selectPictureDlg.RestoreDirectory = true;
                selectPictureDlg.Filter = "*.jpg;*.jpeg|*.jpg;*.jpeg";

                // FileOk runs before the picker closes, and setting Cancel keeps it open so the
                // user can choose again. The file must be a JPEG, must not be CMYK and must not
                // use an indexed palette. These are checked in that order, each with its own
                // message.
                CancelEventHandler fileOKEvt = delegate(object mys, CancelEventArgs mye)
                    {
                        BitmapFormat bmpFileFormat = TelbeLia.Imaging.ImagingLib.ValidateBitmapFileFormat(selectPictureDlg.FileName);
                        if (bmpFileFormat != BitmapFormat.JPEG)
                        {
                            CultureSupport.ShowMessageBox(Global.Text(10258), Global.Text(2));
                            mye.Cancel = true;
                            return;
                        }
                        else if (TelbeLia.Imaging.ImagingLib.IsImageCmyk(selectPictureDlg.FileName))
                        {
                            CultureSupport.ShowMessageBox(AlbumMaker.Utils.GeneralUtils.GetCMYKMsg(selectPictureDlg.FileName, Global.Text(1047), true));
                            mye.Cancel = true;
                            return;
                        }
                        else if (TelbeLia.Imaging.ImagingLib.IsImageIndexedPalette(selectPictureDlg.FileName))
                        {
                            CultureSupport.ShowMessageBox(AlbumMaker.Utils.GeneralUtils.GetIndexedPaletteMsg(selectPictureDlg.FileName, Global.Text(1047)));
                            mye.Cancel = true;
                            return;
                        }
                    };
                selectPictureDlg.FileOk += fileOKEvt;
                // Cancelling the picker ends the whole command, so no sample images are rebuilt.
                if (selectPictureDlg.ShowDialog() == DialogResult.Cancel) return;

                // The copy is skipped when the user picked the sample file itself; otherwise the
                // sample file is overwritten. A copy failure shows the exception message and ends
                // the command.
                if (selectPictureDlg.FileName != strAlbumSampleImagePath)
                {
                    try
                    {
                        FileSupport.CopyFile(selectPictureDlg.FileName, strAlbumSampleImagePath, true);
                    }
                    catch (Exception exp)
                    {
                        CultureSupport.ShowMessageBox(exp.Message, Global.Text(2));
                        return;
                    }
                }
            }

            // Repaints before the wait cursor is set, so the closed dialogs are not left drawn on
            // the form during the rebuild.
            this.Refresh();
            this.Cursor = Cursors.WaitCursor;
            try
            {
                m_albumIo.CreateSampleImages(true);
            }
            catch (Exception exp)
            {
                // A failure shows text 10259 with the exception message and stops before any
                // thumbnail cache is touched.
                CultureSupport.ShowMessageBox(Global.Text(10259) + " " + exp.Message,
                    Global.Text(2));
                return;
            }

            // force a reload of the thumbnails 
            for (int i = 0; i < m_commonData.PagesData.Count; i++)
            {
                // Every entry in PagesData is cleared, not only the displayed pages, before
                // DisplayPagesListView rebuilds the list.
                PageData pd = (PageData)m_commonData.PagesData[i];
                pd.m_image = null;
            }

            DisplayPagesListView();
            this.Cursor = Cursors.Default;
        }

        private void miFileExit_Click(object sender, System.EventArgs e)
        {
            // Anything displayed is offered for saving and closed before the in-process check.
            if (m_commonData.DisplayType != DisplayTypes.None)
            {
                this.PromptToSave();
                this.CloseDisplayedItem();
            }

            // An order still being processed needs confirmation before exiting; answering No
            // leaves the application running.
            if (m_commonData.OrderInProcess)
            {
                if (CultureSupport.ShowMessageBox("The order: " +
                    m_commonData.OrderInProcessNumber + " is still in process. Closing AlbumMaker now would delete this album. Are you sure you want to exit?",
                    Global.Text(3), MessageBoxButtons.YesNo) == DialogResult.No)
                    return;

                // Sets the stop request, then waits until the flag reads false again. RemoveOrder
                // deletes the in-process order only after that.
                m_commonData.StopOrderProcess = true;
                while (m_commonData.StopOrderProcess) ;
                m_albumIo.RemoveOrder(m_commonData.OrderInProcessNumber);
            }

            // Closing the form is the last step, after any in-process order has been removed.
            this.Close();
        }

        /// <summary>
        /// Switches the background of the current page (PageTemplate1) between Whole, which uses
        /// the single Center slot, and three multi-part cover layouts built from the LeftLeft,
        /// Left, Center, Right and RightRight slots. The user chooses in SelectMultipleBgLayoutDlg,
        /// and every slot width is a fraction of the page width.
        /// </summary>
        public void SetMultiPartLayoutOnCurrentAlbumPage()
        {
            // If any background slot holds a ReadOnly or FixedSize template, the method returns
            // before the dialog is shown, so such backgrounds are never re-laid out.
            TelbeLia.Files.BgFileElement.MultipleBgItem[] bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
            for (int i = 0; i < bgItems.Length; i++)
            {
                if (bgItems[i].Template != null)
                    if (bgItems[i].Template.EditType == TelbeLia.Files.EditTypes.ReadOnly ||
                        bgItems[i].Template.EditType == TelbeLia.Files.EditTypes.FixedSize)
                        return;
            }

            // The dialog is offered only when AllowMultiPartLayout accepts both the album type and
            // the type of the current page; otherwise the method does nothing.
            if (Utils.GeneralUtils.AllowMultiPartLayout(m_commonData.AlbumData.AlbumTypeData,
                AlbumMaker.Utils.GeneralUtils.GetAlbumPageType(m_commonData, m_commonData.Page1)))
            {
                // The folding space and the physical cover (spine) width become fractions of the
                // page width, rounded to 4 places. For a page width of 500 with a folding space of
                // 15 and a spine of 5, the results are 0.03 and 0.01.
                Double coveringRelativeWidth = Math.Round(m_commonData.AlbumData.AlbumTypeData.CoverMarks.FoldingSpace / m_commonData.PageTemplate1.SizeX, 4);
                Double spineRelativeWidth = Math.Round(m_commonData.AlbumData.AlbumTypeData.CoverMarks.CoverPhisicalWidth / m_commonData.PageTemplate1.SizeX, 4);
                // The middle image area is what remains after two folding strips and two spines: 1
                // − 2×0.03 − 2×0.01 = 0.92 with the numbers above. Each layout below fills exactly
                // 1.0 of the width from these three values.
                Double cropedImageRelativeWidth = Math.Round(1.0 - (2.0 * coveringRelativeWidth) - (2.0 * spineRelativeWidth), 4);

                SelectMultipleBgLayoutDlg selMPLayout = new SelectMultipleBgLayoutDlg();
                selMPLayout.BackColor = this.BackColor;
                selMPLayout.ForeColor = this.ForeColor;
                // The dialog takes this form's colors and the album type's right-to-left setting.
                selMPLayout.Rtl = m_commonData.AlbumData.AlbumTypeData.RightToLeft;

                // The dialog's choice is preset from the current layout only when the background
                // is of Multiple type; otherwise it opens with its own default.
                if (m_commonData.PageTemplate1.BgElement.Type == TelbeLia.Files.BgFileElement.BgType.Multiple)
                {
                    if (m_commonData.PageTemplate1.BgElement.Layout == TelbeLia.Files.BgFileElement.MultipleBgLayout.Center)
                        selMPLayout.MultiPratLayout = MultiPratBgLayout.Whole;
                    else if (m_commonData.PageTemplate1.BgElement.Layout == TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight)
                    {
                        // LeftCenterRight serves two choices, told apart by the Left slot's width.
                        // A width within 0.0001 of the folding width means FoldingCoverFolding;
                        // any other width means CoverSpineCover, whose Left slot is folding plus
                        // spine (0.04 in the example). With a zero spine both widths are equal,
                        // and FoldingCoverFolding is chosen.
                        if (Math.Round(Math.Abs(m_commonData.PageTemplate1.BgElement.Left.RelativeWidth - coveringRelativeWidth), 4) <= 1.0 / Math.Pow(10, 4))
                            selMPLayout.MultiPratLayout = MultiPratBgLayout.FoldingCoverFolding;
                        else selMPLayout.MultiPratLayout = MultiPratBgLayout.CoverSpineCover;
                    }
                    else if (m_commonData.PageTemplate1.BgElement.Layout == TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight)
                        selMPLayout.MultiPratLayout = MultiPratBgLayout.FoldingCoverSpineCoverFolding;
                    else selMPLayout.MultiPratLayout = MultiPratBgLayout.Whole;
                }

                // Only OK applies a change. Each branch below does nothing when the page already
                // has the chosen layout; otherwise it asks for confirmation, with No as the
                // default button.
                DialogResult dres = selMPLayout.ShowDialog();
                if (dres == DialogResult.OK)
                {
                    if (selMPLayout.MultiPratLayout == MultiPratBgLayout.Whole)
                    {
                        // Whole is already in place when the layout is Center, so no change is
                        // made.
                        if (m_commonData.PageTemplate1.BgElement.Layout != TelbeLia.Files.BgFileElement.MultipleBgLayout.Center)
                        {
                            if (CultureSupport.ShowMessageBox(Global.Text(56019),
                                Global.Text(56020), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                return;
                            }
                            // One undo step is recorded before anything changes, so the whole
                            // switch undoes as one unit.
                            m_commonData.PageData1.AddUndo();
                            // The slot list is read again, and each picture placed in a background
                            // slot has its usage released, because every slot template is cleared
                            // below.
                            bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
                            for (int i = 0; i < bgItems.Length; i++)
                            {
                                if (bgItems[i].Template != null)
                                    if (bgItems[i].Template is TelbeLia.Files.PicInstance)
                                        this.RemoveImageUsage((bgItems[i].Template as TelbeLia.Files.PicInstance).FileName, 1, m_commonData.Page1);
                            }
                            // Whole layout: every slot loses its template and turns white. Center
                            // takes the full width of 1, and the other four slots get 0.
                            m_commonData.PageTemplate1.BgElement.Layout = TelbeLia.Files.BgFileElement.MultipleBgLayout.Center;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.Template = null;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.RelativeWidth = 0;
                            m_commonData.PageTemplate1.BgElement.Left.Template = null;
                            m_commonData.PageTemplate1.BgElement.Left.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Left.RelativeWidth = 0;
                            m_commonData.PageTemplate1.BgElement.Center.Template = null;
                            m_commonData.PageTemplate1.BgElement.Center.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Center.RelativeWidth = 1;
                            m_commonData.PageTemplate1.BgElement.Right.Template = null;
                            m_commonData.PageTemplate1.BgElement.Right.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Right.RelativeWidth = 0;
                            m_commonData.PageTemplate1.BgElement.RightRight.Template = null;
                            m_commonData.PageTemplate1.BgElement.RightRight.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.RightRight.RelativeWidth = 0;
                            // Redraws the page sample after the background change.
                            this.UpdateDisplayedSample();
                        }
                    }
                    else if (selMPLayout.MultiPratLayout == MultiPratBgLayout.CoverSpineCover)
                    {
                        // Acts unless the page is already LeftCenterRight with a Left width that
                        // differs from the folding width, which is how CoverSpineCover is
                        // recognized above.
                        if (m_commonData.PageTemplate1.BgElement.Layout != TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight ||
                            Math.Round(Math.Abs(m_commonData.PageTemplate1.BgElement.Left.RelativeWidth - coveringRelativeWidth), 4) <= 1.0 / Math.Pow(10, 4))
                        {
                            if (CultureSupport.ShowMessageBox(Global.Text(56019),
                                Global.Text(56020), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                return;
                            }
                            m_commonData.PageData1.AddUndo();
                            bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
                            for (int i = 0; i < bgItems.Length; i++)
                            {
                                if (bgItems[i].Template != null)
                                    if (bgItems[i].Template is TelbeLia.Files.PicInstance)
                                        this.RemoveImageUsage((bgItems[i].Template as TelbeLia.Files.PicInstance).FileName, 1, m_commonData.Page1);
                            }
                            m_commonData.PageTemplate1.BgElement.Layout = TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.Template = null;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.RelativeWidth = 0;
                            m_commonData.PageTemplate1.BgElement.Left.Template = null;
                            m_commonData.PageTemplate1.BgElement.Left.BackColor = Color.White;
                            // CoverSpineCover: each outer slot is folding plus spine, and the
                            // center is the image area. With the example this gives 0.04 + 0.92 +
                            // 0.04 = 1.0, and LeftLeft and RightRight stay at 0.
                            m_commonData.PageTemplate1.BgElement.Left.RelativeWidth = coveringRelativeWidth + spineRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Center.Template = null;
                            m_commonData.PageTemplate1.BgElement.Center.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Center.RelativeWidth = cropedImageRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Right.Template = null;
                            m_commonData.PageTemplate1.BgElement.Right.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Right.RelativeWidth = coveringRelativeWidth + spineRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.RightRight.Template = null;
                            m_commonData.PageTemplate1.BgElement.RightRight.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.RightRight.RelativeWidth = 0;
                            this.UpdateDisplayedSample();
                        }
                    }
                    else if (selMPLayout.MultiPratLayout == MultiPratBgLayout.FoldingCoverFolding)
                    {
                        // Acts unless the page is already LeftCenterRight with a Left width equal
                        // to the folding width within 0.0001.
                        if (m_commonData.PageTemplate1.BgElement.Layout != TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight  ||
                            Math.Round(Math.Abs(m_commonData.PageTemplate1.BgElement.Left.RelativeWidth - coveringRelativeWidth), 4) > 1.0 / Math.Pow(10, 4))
                        {
                            if (CultureSupport.ShowMessageBox(Global.Text(56019),
                                Global.Text(56020), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                return;
                            }
                            m_commonData.PageData1.AddUndo();
                            bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
                            for (int i = 0; i < bgItems.Length; i++)
                            {
                                if (bgItems[i].Template != null)
                                    if (bgItems[i].Template is TelbeLia.Files.PicInstance)
                                        this.RemoveImageUsage((bgItems[i].Template as TelbeLia.Files.PicInstance).FileName, 1, m_commonData.Page1);
                            }
                            m_commonData.PageTemplate1.BgElement.Layout = TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftCenterRight;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.Template = null;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.RelativeWidth = 0;
                            m_commonData.PageTemplate1.BgElement.Left.Template = null;
                            m_commonData.PageTemplate1.BgElement.Left.BackColor = Color.White;
                            // FoldingCoverFolding: the outer slots hold only the folding width,
                            // and both spines move into the center. With the example this gives
                            // 0.03 + 0.94 + 0.03 = 1.0, where 0.94 = 0.92 + 2×0.01.
                            m_commonData.PageTemplate1.BgElement.Left.RelativeWidth = coveringRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Center.Template = null;
                            m_commonData.PageTemplate1.BgElement.Center.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Center.RelativeWidth = cropedImageRelativeWidth + 2 * spineRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Right.Template = null;
                            m_commonData.PageTemplate1.BgElement.Right.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Right.RelativeWidth = coveringRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.RightRight.Template = null;
                            m_commonData.PageTemplate1.BgElement.RightRight.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.RightRight.RelativeWidth = 0;
                            this.UpdateDisplayedSample();
                        }
                    }
                    else if (selMPLayout.MultiPratLayout == MultiPratBgLayout.FoldingCoverSpineCoverFolding)
                    {
                        // The five-part layout is recognized by its layout type alone, so no width
                        // comparison is needed.
                        if (m_commonData.PageTemplate1.BgElement.Layout != TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight)
                        {
                            if (CultureSupport.ShowMessageBox(Global.Text(56019),
                                Global.Text(56020), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                            {
                                return;
                            }
                            m_commonData.PageData1.AddUndo();
                            bgItems = m_commonData.PageTemplate1.BgElement.GetBgItems();
                            for (int i = 0; i < bgItems.Length; i++)
                            {
                                if (bgItems[i].Template != null)
                                    if (bgItems[i].Template is TelbeLia.Files.PicInstance)
                                        this.RemoveImageUsage((bgItems[i].Template as TelbeLia.Files.PicInstance).FileName, 1, m_commonData.Page1);
                            }
                            m_commonData.PageTemplate1.BgElement.Layout = TelbeLia.Files.BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.Template = null;
                            m_commonData.PageTemplate1.BgElement.LeftLeft.BackColor = Color.White;
                            // FoldingCoverSpineCoverFolding uses all five slots: 0.03, 0.01, 0.92,
                            // 0.01 and 0.03 from left to right, summing to 1.0.
                            m_commonData.PageTemplate1.BgElement.LeftLeft.RelativeWidth = coveringRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Left.Template = null;
                            m_commonData.PageTemplate1.BgElement.Left.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Left.RelativeWidth = spineRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Center.Template = null;
                            m_commonData.PageTemplate1.BgElement.Center.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Center.RelativeWidth = cropedImageRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.Right.Template = null;
                            m_commonData.PageTemplate1.BgElement.Right.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.Right.RelativeWidth = spineRelativeWidth;
                            m_commonData.PageTemplate1.BgElement.RightRight.Template = null;
                            m_commonData.PageTemplate1.BgElement.RightRight.BackColor = Color.White;
                            m_commonData.PageTemplate1.BgElement.RightRight.RelativeWidth = coveringRelativeWidth;
                            this.UpdateDisplayedSample();
                        }
                    }
                }
            }
        }
        #endregion MainForm Menu Options

        #region MainForm View Menu Options

        private void menuEdit_Popup(object sender, EventArgs e)
        {
            // DisplayEditMenu refreshes the Edit menu's items each time it opens, but only while
            // that menu is enabled and visible.
            if (this.miEdit.Enabled && this.miEdit.Visible) m_editUtil.DisplayEditMenu();
        }

        private void miEditUndo_Click(object sender, System.EventArgs e)
        {
            Undo();
        }

        private void miEditRedo_Click(object sender, System.EventArgs e)
        {
            Redo();
        }

        private void miEditCopy_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.CopySelected();
        }

        private void miEditPaste_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.PasteSelected();
        }

        /// <summary>
        /// Empties every selected picture element on the current page: its image usage is released,
        /// its file name cleared and its Actions list emptied. Only album pages are handled.
        /// </summary>
        private void miEditClearSelected_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return;

            bool bContentChanged = false;
            // Elements other than PicInstance, and pictures with no file, are left as they are.
            foreach (TmplFileElement fe in m_commonData.PageTemplate1.Elements)
            {
                if (fe.Selected)
                {
                    if (fe is PicInstance)
                    {
                        PicInstance picture = fe as PicInstance;
                        if (!String.IsNullOrEmpty(picture.FileName))
                        {
                            // The undo step is taken once, at the first picture actually cleared.
                            // The whole command then undoes in one step, and no undo entry is
                            // recorded when no selected picture has a file.
                            if (!bContentChanged)
                            {
                                m_commonData.PageData1.AddUndo();
                                bContentChanged = true;
                            }
                            this.RemoveImageUsage(picture.FileName, 1, m_commonData.Page1);
                            picture.FileName = String.Empty;
                            picture.Actions.Clear();
                        }
                    }
                }
            }
            // The sample is redrawn only if at least one picture was cleared.
            if (bContentChanged)
                this.UpdateDisplayedSample();
        }

        private void miImagesAlbumImagesRemoveAll_Click(object sender, System.EventArgs e)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album) return;
            // Passes every index of listViewImages to RemoveImages. For example, three images give
            // the list 0, 1, 2, and an empty view gives an empty list.
            ArrayList alIndexes = new ArrayList();
            for (int i = 0; i < listViewImages.Count; i++)
                alIndexes.Add(i);
            this.RemoveImages(alIndexes);
        }

        private void miEditCopyBG_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.CopyBG();
        }

        private void miEditPasteBG_Click(object sender, System.EventArgs e)
        {
            // The plain paste commands pass false. The matching PasteSpecialAll commands below
            // call the same methods with true.
            m_mouseUtils.PasteBG(false);
        }

        private void miEditPasteDesign_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteDesign(false, true, this);
        }

        private void miEditPasteFrame_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteFrame(false);
        }

        private void miEditPasteMask_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteMask(false);
        }

        private void miEditPasteEffect_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteEffect(false);
        }

        private void miEditPasteOpacity_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteOpacity(false);
        }

        private void miEditPasteSpecialAllDesign_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteDesign(true, true, this);
        }

        private void miEditPasteSpecialAllFrame_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteFrame(true);
        }

        private void miEditPasteSpecialAllMask_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteMask(true);
        }

        private void miEditPasteSpecialAllEffect_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteEffect(true);
        }

        private void miEditPasteSpecialAllOpacity_Click(object sender, System.EventArgs e)
        {
            m_editUtil.PasteOpacity(true);
        }

        private void miEditPasteSpecialAllBackground_Click(object sender, EventArgs e)
        {
            m_mouseUtils.PasteBG(true);
        }

        private void miEditDelete_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.RemoveSelectedElements();
        }

        private void miEditSelAll_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.SelectAllElements(true);
        }

        private void miViewHtmlPreview_Click(object sender, System.EventArgs e)
        {
            // Saves through the three-argument SaveAlbum overload, then rebuilds the sample
            // images. A failed rebuild only shows text 10155; the preview still opens.
            this.SaveAlbum(true, true, true);

            if (!m_albumIo.CreateAlbumSampleImages(this, true, 10133))
                CultureSupport.ShowMessageBox(Global.Text(10155), Global.Text(2));

            TemplateFileAlbumType tftype = null;
            // Looks for the physical album type that passes ValidatePhysicalAlbum and whose name
            // matches the album's type, ignoring case. The last match wins. If none matches,
            // tftype stays null and is passed to AlbumViewDlg as it is.
            foreach (TemplateFileAlbumType tft in m_commonData.PhysAlbums)
            {
                if (AlbumMaker.Utils.GeneralUtils.ValidatePhysicalAlbum(tft.AlbumTypeData, m_commonData))
                {
                    if (String.Compare(tft.AlbumTypeData.Name, m_commonData.AlbumData.AlbumTypeData.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        tftype = tft;
                    }
                }
            }
            using (AlbumViewDlg albumViewDlg = new AlbumViewDlg(tftype,
                m_commonData.AlbumOrderData, m_commonData, m_albumIo))
                albumViewDlg.ShowDialog();
        }

        private void miViewReport_Click(object sender, System.EventArgs e)
        {
            this.Refresh();
            // The report is built and shown only when the save succeeds.
            if (this.SaveAlbum(true, true))
            {
                AlbumMaker.Utils.GeneralUtils.ShowHtml(AlbumMaker.Utils.GeneralUtils.CreateReport(m_commonData));
            }
        }

        private void miViewGeneralDesign_Click(object sender, System.EventArgs e)
        {
            // General Design and Templates both activate panel 0. The other View entries each map
            // to their own panel index from 1 to 5.
            toolboxSimpleCtrl1.ActivatePanel(0);
        }

        private void miViewFrames_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(2);
        }

        private void miViewMasks_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(3);
        }

        private void miViewEffects_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(4);
        }

        private void miViewBG_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(5);
        }

        private void miViewTemplates_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(0);
        }

        private void miViewCliparts_Click(object sender, System.EventArgs e)
        {
            toolboxSimpleCtrl1.ActivatePanel(1);
        }

        #endregion

        #region MainForm Format menu options

        private void miFormat_Popup(object sender, EventArgs e)
        {
            // Refreshes the Format menu the same guarded way as the Edit menu, using
            // DisplayFormatMenu.
            if (this.miFormat.Enabled && this.miFormat.Visible) m_editUtil.DisplayFormatMenu();
        }

        private void miFormatImageSizeOrig_Click(object sender, System.EventArgs e)
        {
            // Original size and Crop reuse the btnCancelCrop and btnCrop click handlers, passing a
            // null sender and null arguments.
            btnCancelCrop_Click(null, null);
        }

        private void miFormatImageSizeCrop_Click(object sender, System.EventArgs e)
        {
            btnCrop_Click(null, null);
        }

        private void miFormatImageSizeFill_Click(object sender, EventArgs e)
        {
            m_commonData.PageData1.AddUndo();
            // Fill records an undo step, cancels any crop on the image and then sets auto-trim to
            // Pad.
            this.m_editUtil.CancelImageCrop();
            ActionsManager.ChangeAutoTrim(AutoTrimTypes.Pad, false);
        }

        private void miFormatImageSizeFit_Click(object sender, EventArgs e)
        {
            m_commonData.PageData1.AddUndo();

            // Fit sets auto-trim to Cut without cancelling the crop first.
            ActionsManager.ChangeAutoTrim(AutoTrimTypes.Cut, false);
        }

        private void miFormatFlipHorizontal_Click(object sender, EventArgs e)
        {
            // An argument of true flips horizontally; the vertical command passes false.
            this.m_editUtil.FlipSelectedElements(true);
        }

        private void miFormatFlipVertical_Click(object sender, EventArgs e)
        {
            this.m_editUtil.FlipSelectedElements(false);
        }

        private void miFormatImageSizeSetAsBG_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.SetAsPageBG();
        }

        private void miFormatSameSizeBoth_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.SameSizeBoth();
        }

        private void miFormatSameSizeH_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.SameSizeHeight();
        }

        private void miFormatSameSizeW_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.SameSizeWidth();
        }

        private void miFormatCenterInPageV_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.CenterInPageV();
        }

        private void miFormatCenterInPageH_Click(object sender, System.EventArgs e)
        {
            // Single-page albums center within the page. Any other binding centers within the
            // spread through CenterInPageInSpread, while the double-page command always uses
            // CenterInPageH.
            if(m_commonData.AlbumData.AlbumTypeData.BindingMethod == BindingMethodTypes.SinglePage)
                m_mouseUtils.CenterInPageH();
            else
                m_mouseUtils.CenterInPageInSpread();
        }

        private void miFormatCenterInDoublePageH_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.CenterInPageH();
        }

        private void miFormatSpacingHEqual_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.MakeSpacingHEqual();
        }

        private void miFormatSpacingVEqual_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.MakeSpacingVEqual();
        }

        private void miFormatSpacingRemoveH_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.MakeRemoveHSpacing();
        }

        private void miFormatSpacingRemoveV_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.MakeRemoveVSpacing();
        }

        private void miFormatAlignLeft_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AlignLefts();
        }

        private void miFormatAlignCenter_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AlignCenters();
        }

        private void miFormatAlignRight_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AlignRights();
        }

        private void miFormatAlignTop_Click(object sender, EventArgs e)
        {
            m_mouseUtils.AlignTops();
        }
        #endregion
    }
}
