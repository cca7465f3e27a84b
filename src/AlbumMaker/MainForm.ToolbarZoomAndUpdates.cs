/*
 * Lays out and drives the main album-design window: the page thumbnail strip, the image and
 * toolbar panels, the splitter grips and the zoom of the displayed page. Resize and paint handlers
 * recompute sizes from the current panel sizes, and key previews plus toolbar buttons turn into
 * moves, rotations and menu commands on the selected elements. Zoom lives in m_commonData.Zoom,
 * where a value of zero or below means fit-to-window and is turned into a percentage on demand.
 * The lab configuration can be replaced from a zip chosen by the user, which closes the open item
 * and re-initialises the toolboxes. The language and skin menus are rebuilt on each popup from
 * their folders and restart the application after a change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.IO;

using TelbeLia;
using TelbeLia.Controls;
using TelbeLia.Utilities;
using TelbeLia.Objects;
using TelbeLia.Files;
using static TelbeLia.Utilities.ApplicationTexts;
using static TelbeLia.Utilities.Win32Api;
using AlbumMaker.Utils;

using System.Drawing.Imaging;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace AlbumMaker
{
	public partial class MainForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Hides every child of the page-layout toolbox one by one; the toolbox control itself
        /// keeps its own visibility.
        /// </summary>
        public void HidePageLayoutPanel()
        {
            foreach (Control c in toolboxPageLayouts.Controls)
            {
                c.Visible = false;

            }
        }

        /// <summary>
        /// Several list views share this handler; the sender is passed on so the shared code can
        /// tell which one was resized.
        /// </summary>
        private void listView_SizeChanged(object sender, EventArgs e)
        {
            OnListViewSizeChanged(sender);
        }

        /// <summary>
        /// Rebuilds the page strip only when its row count, column count or reading direction
        /// actually changes. When they do, Init resets the strip and every page thumbnail is loaded
        /// again, so a resize that keeps the same layout costs nothing.
        /// </summary>
        private void listViewAlbumPages_SizeChanged(object sender, EventArgs e)
        {
            int rows = 0;
            int cols = 0;
            System.Windows.Forms.RightToLeft rightToLef = RightToLeft.No;
            // Fills rows, cols and direction from the current strip size and the page aspect
            // ratio.
            CaluclateAbumPagesListView(ref rows, ref cols, ref rightToLef);
            if (listViewAlbumPages.RightToLeft != rightToLef
                ||
                listViewAlbumPages.Rows != rows
                ||
                listViewAlbumPages.Cols != cols)
            {
                listViewAlbumPages.RightToLeft = rightToLef;
                listViewAlbumPages.Rows = rows;
                listViewAlbumPages.Cols = cols;

                // After Init the strip holds no images, so all of them must be reloaded below.
                listViewAlbumPages.Init();
                if (m_commonData.PagesData != null && m_commonData.PagesData.Count > 0)
                {
                    TelbeLia.Controls.ProgressManager progressManager = new ProgressManager();
                    // The progress caption differs for albums and template sets; the range runs
                    // from 0 to the page count so one UpdateProgress call is made per page.
                    progressManager.InitProgressDisplay(this,
                        0, m_commonData.PagesData.Count, 1,
                        ApplicationTexts.Global.Text(m_commonData.DisplayType == Utils.DisplayTypes.Album ? 10256 : 10257),
                        !ApplicationTexts.Global.RightToLeft);
                    for (int i = 0; i < m_commonData.PagesData.Count; i++)
                    {
                        progressManager.UpdateProgress();
                        // Recreate page thumb if needed
                        PageData pageData = (PageData)m_commonData.PagesData[i];
                        // A page whose thumbnail is null is rendered again; if rendering still
                        // yields null, a message is shown and the loop goes on with the next page,
                        // passing the null image to ReloadImage.
                        if (pageData.m_image == null)
                        {
                            if ((pageData.m_image = CreateAlbumPage(i)) == null)
                            {
                                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10137),
                                    ApplicationTexts.Global.Text(2));
                            }
                        }
                        listViewAlbumPages.ReloadImage(i, pageData.m_image);
                    }
                    // Runs only after every page has been visited, so the progress display is
                    // removed once per rebuild.
                    progressManager.CleanProgressDisplay();
                }
            }
        }

        /// <summary>
        /// Works out how many page thumbnails fit across the strip: rows is always 1, and cols is
        /// the strip width divided by the width of one thumbnail. That width is the height left for
        /// the image times the page width/height ratio, and the result is rounded to the nearest
        /// whole number. Example: width 1000, height 150, YSpace 10, text 15 and scrollbar 17 leave
        /// 108; a 2:1 page gives 216 per thumbnail, and 1000 / 216 + .5 = 5.13 becomes 5 columns.
        /// </summary>
        private void CaluclateAbumPagesListView(ref int rows, ref int cols, ref System.Windows.Forms.RightToLeft rightToLef)
        {
            rows = 1;

            int textHeight = 0;
            // The Graphics object comes from CreateGraphics and is released in finally, even when
            // MeasureString throws.
            Graphics g = null;
            try
            {
                g = listViewAlbumPages.CreateGraphics();
                // Height of one text line under the thumbnail, rounded to the nearest pixel; any
                // failure leaves it at 0, so no room is kept for the label.
                textHeight = (int)(g.MeasureString("0", listViewAlbumPages.Font).Height + .5);
            }
            catch
            {
                textHeight = 0;
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }

            // In this case, and whenever no album or template set is loaded, a fixed 10 columns is
            // used.
            if (textHeight != 0)
            {
                if (m_commonData.DisplayType == Utils.DisplayTypes.Album)
                {
                    if (m_commonData.AlbumData != null)
                        cols = (int)(listViewAlbumPages.Width / (
                            (listViewAlbumPages.Height - listViewAlbumPages.YSpace - textHeight - SystemInformation.HorizontalScrollBarHeight)
                            * (double)m_commonData.AlbumData.AlbumTypeData.Width / (double)m_commonData.AlbumData.AlbumTypeData.Height) + .5);
                    else cols = 10;
                }
                else if (m_commonData.DisplayType == Utils.DisplayTypes.TemplateSet)
                {
                    if (m_commonData.TemplateSetData != null)
                        cols = (int)(listViewAlbumPages.Width / (
                            (listViewAlbumPages.Height - listViewAlbumPages.YSpace - textHeight - SystemInformation.HorizontalScrollBarHeight)
                            * (double)m_commonData.TemplateSetData.FileTemplateSet.TemplateSet.SizeX / (double)m_commonData.TemplateSetData.FileTemplateSet.TemplateSet.SizeY) + .5);
                    else cols = 10;
                }
                else
                {
                    cols = 10;
                }
            }
            else
            {
                cols = 10;
            }
            // Thumbnails follow the album's reading direction, not the direction of the interface
            // language.
            rightToLef = (m_commonData.IsAlbumRightToLeft() ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No);
        }

        /// <summary>
        /// Stacks the image buttons at the top-left margin and lets the image list fill the rest of
        /// the client area. Each side keeps an xPixelSpace or yPixelSpace margin, so the list
        /// height is the client height minus its top minus one more margin.
        /// </summary>
        private void pnlImageCtrls_SizeChanged(object sender, System.EventArgs e)
        {
            pnlImgButtons.Location = new Point(xPixelSpace, yPixelSpace);
            listViewImages.Location = new Point(xPixelSpace, pnlImgButtons.Bottom + yPixelSpace);
            listViewImages.Size = new Size(pnlImageCtrls.ClientSize.Width - 2 * xPixelSpace, pnlImageCtrls.ClientSize.Height - listViewImages.Top - yPixelSpace);
        }

        private void pnlCenter_LocationChanged(object sender, System.EventArgs e)
        {
            // Moving the centre panel changes where the splitters belong, so they are placed
            // again.
            SetSpliters();
        }

        /// <summary>
        /// Starts the text-insertion mouse mode; the element is created by the mouse utilities on a
        /// later click, not here.
        /// </summary>
        private void btnAddTextElement_Click(object sender, System.EventArgs e)
        {
            m_mouseUtils.AddTextMouseDown();
        }

        private void miLabConfiguration_Click(object sender, System.EventArgs e)
        {
            GeneralConfigDlg config = new GeneralConfigDlg(m_commonData);
            config.ShowDialog();
        }

        /// <summary>
        /// The toolbar buttons below reuse the menu handlers with null sender and event arguments,
        /// so those handlers must not depend on either.
        /// </summary>
        private void btnNew_Click(object sender, System.EventArgs e)
        {
            miFileNew_Click(null, null);
        }

        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            miFileOpen_Click(null, null);
        }

        private void btnOrder_Click(object sender, System.EventArgs e)
        {
            miOrderOrderAlbum_Click(null, null);
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            miHelpShowHelp_Click(null, null);
        }

        /// <summary>
        /// The price list link is offered only to non-lab users and only when a URL is configured;
        /// otherwise the click does nothing.
        /// </summary>
        private void btnPrice_Click(object sender, System.EventArgs e)
        {
            if (!m_commonData.IsLabUser)
            {
                if (!string.IsNullOrEmpty(m_commonData.LocalConfig.PricesURL))
                {
                    // The URL is handed to the shell, which opens it with whatever program is
                    // registered for it.
                    Shell.ShellExecute(IntPtr.Zero, "open", m_commonData.LocalConfig.PricesURL, null, null, Shell.SW_SHOWNORMAL);
                }
            }
        }

        private void btnSite_Click(object sender, System.EventArgs e)
        {
            // Opens the lab's web address through the shell when a lab is loaded and its address
            // is not the empty string.
            if (m_commonData.PhotoLab != null)
            {
                if (m_commonData.PhotoLab.Web != String.Empty)
                {
                    Shell.ShellExecute(IntPtr.Zero, "open", m_commonData.PhotoLab.Web, null, null, Shell.SW_SHOWNORMAL);
                }
            }
        }

        private void btnPageDup_Click(object sender, System.EventArgs e)
        {
            miPagesDuplicate_Click(null, null);
        }

        private void btnElemLeftRotate_Click(object sender, EventArgs e)
        {
            miFormatRotateLeftSmall_Click(null, null);
        }

        private void btnElemRightRotate_Click(object sender, EventArgs e)
        {
            miFormatRotateRightSmall_Click(null, null);
        }

        private void listViewBG_SizeChanged(object sender, EventArgs e)
        {
            // The toolbox utility may not exist yet when the background list is first sized; the
            // resize is simply ignored then.
            if (m_toolBoxUtil != null)
            {
                m_toolBoxUtil.OnListViewBGSizeChanged();
            }
        }

        private void btnImgFit_Click(object sender, EventArgs e)
        {
            // Fit cancels any pending image crop before switching auto-trim to padding; Fill below
            // switches to cutting and leaves the crop alone.
            m_editUtil.CancelImageCrop();
            ActionsManager.ChangeAutoTrim(AutoTrimTypes.Pad, false);
        }

        private void btnImgFill_Click(object sender, EventArgs e)
        {
            ActionsManager.ChangeAutoTrim(AutoTrimTypes.Cut, false);
        }

        /// <summary>
        /// Places the page controls on the left and the edit controls on the right of the album
        /// toolbar, each centred vertically and never above the top edge. The edit controls get at
        /// most their design width and are pushed right, but never over the page controls. Example:
        /// a toolbar 800 wide with page controls ending at 300 and a design width of 600 gives
        /// width 500 at left 300; at 1200 wide it gives width 600 at left 600.
        /// </summary>
        private void AlbumToolbarCalculateLayout()
        {
            // PagesCtrls
            pnlPageCtrls.Location = new Point(
                0,
                Math.Max((pnlAlbumToolbar.ClientRectangle.Height - pnlPageCtrls.Height) / 2, 0)
            );

            // EditCtrls
            int ctrlsWidth = Math.Min(pnlAlbumToolbar.ClientRectangle.Width - pnlPageCtrls.Right, m_pnlEditCtrlsDesignSize.Width);
            // When the content is wider than the panel a horizontal scrollbar appears, so the
            // panel grows by the scrollbar height to keep the buttons fully visible.
            int ctrlsHeight = pnlEditCtrls.HorizontalScroll.Maximum >= ctrlsWidth ? m_pnlEditCtrlsDesignSize.Height + SystemInformation.HorizontalScrollBarHeight : m_pnlEditCtrlsDesignSize.Height;
            pnlEditCtrls.Size = new System.Drawing.Size(ctrlsWidth, ctrlsHeight);
            int ctrlsLeft = Math.Max(pnlPageCtrls.Right, pnlAlbumToolbar.ClientRectangle.Width - pnlEditCtrls.Width);
            int ctrlsTop = Math.Max((
                pnlAlbumToolbar.ClientRectangle.Height - pnlEditCtrls.Height) / 2, 0);
            pnlEditCtrls.Location = new Point(ctrlsLeft, ctrlsTop);
        }

        private void pnlAlbumToolbar_SizeChanged(object sender, System.EventArgs e)
        {
            AlbumToolbarCalculateLayout();
        }

        /// <summary>
        /// When the edit controls overflow and scroll (the same test used in the layout), two
        /// one-pixel vertical lines, dark then light, are drawn at the right edge of the page
        /// controls to set them apart. Each pen is disposed once its line is drawn.
        /// </summary>
        private void pnlPageCtrls_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (pnlEditCtrls.HorizontalScroll.Maximum >= pnlEditCtrls.Width)
            {
                float lineWidth = 1;
                System.Drawing.Pen p = new Pen(ControlPaint.Dark(pnlAlbumToolbar.BackColor), lineWidth);
                e.Graphics.DrawLine(p,
                    pnlPageCtrls.ClientRectangle.Width - lineWidth, 0,
                    pnlPageCtrls.ClientRectangle.Width - lineWidth, pnlPageCtrls.ClientRectangle.Height);
                p.Dispose();
                p = new Pen(ControlPaint.Light(pnlAlbumToolbar.BackColor), lineWidth);
                e.Graphics.DrawLine(p,
                    pnlPageCtrls.ClientRectangle.Width - 2 * lineWidth, 0,
                    pnlPageCtrls.ClientRectangle.Width - 2 * lineWidth, pnlPageCtrls.ClientRectangle.Height);
                p.Dispose();
            }
        }

        /// <summary>
        /// Returns the label of the selected effect, or an empty string when nothing is selected;
        /// index 0 counts as a real effect here.
        /// </summary>
        public string GetSelectedEffect()
        {
            string effectLabel = string.Empty;

            int selItem = -1;
            if ((selItem = listViewEffects.GetSelectedItemIndex()) >= 0)
            {
                effectLabel = listViewEffects.GetLabelAt(selItem);
            }
            return effectLabel;
        }

        /// <summary>
        /// Returns the image path of the selected mask. Index 0 gives an empty string just as no
        /// selection does, because the test is greater than zero.
        /// </summary>
        public string GetSelectedMask()
        {
            string effectPath = string.Empty;

            int selItem = -1;
            if ((selItem = listViewMasks.GetSelectedItemIndex()) > 0)
            {
                effectPath = listViewMasks.GetImagePath(selItem);
            }
            return effectPath;
        }

        /// <summary>
        /// Index 0 and no selection both give an empty string; index 1 always stands for the border
        /// frame and returns its constant name, not the list label; higher indexes return the list
        /// label.
        /// </summary>
        public string GetSelectedFrame()
        {
            string frame = string.Empty;

            int selItem = -1;
            if ((selItem = listViewFrames.GetSelectedItemIndex()) > 0)
            {
                if (selItem == 1)
                    return TelbeLia.Objects.FrameData.BORDER_FRAME_NAME;

                frame = listViewFrames.GetLabelAt(selItem);
            }
            return frame;
        }

        private void comboBox_DropDown(object sender, System.EventArgs e)
        {
            if (sender is ComboBox)
                GeneralUtils.OnComboBoxDropDown(sender as ComboBox);
        }

        /// <summary>
        /// Stores a new zoom and redraws the first page only when the value changes. A positive
        /// zoom is an explicit percentage and turns on scrolling; zero or less means fit-to-window,
        /// where scrollbars are turned off.
        /// </summary>
        private void SetZoom(int zoom)
        {
            if (m_commonData.Zoom != zoom)
            {
                m_commonData.Zoom = zoom;
                panelDisplayedImage.AutoScroll = m_commonData.Zoom > 0;
                DisplayPage(m_commonData.Page1);
            }
        }

        /// <summary>
        /// Steps the zoom from the current effective percentage. In fit mode this is first computed
        /// from the page template size and the picture box size. The result is clamped between one
        /// step and 500. Example: with a step of 10, a fitted 37% becomes 47% on zoom in, and 500%
        /// stays 500% on a further zoom in.
        /// </summary>
        private void Zoom(int zoomAdd)
        {
            int currentZoom = m_commonData.Zoom <= 0 ? m_commonData.PaintUtils.CalculateZoom(m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, picDisplayedPage1.Width, picDisplayedPage1.Height) : m_commonData.Zoom;
            int zoomLevel = Math.Min(Math.Max(currentZoom + zoomAdd, m_zoomStep), 500);
            SetZoom(zoomLevel);
        }

        /// <summary>
        /// Zoom menu items carry their percentage as a string in Tag; items without a string tag
        /// are ignored, and a tag that does not parse is reported through the general exception
        /// handler.
        /// </summary>
        private void miZoomItem_Click(object sender, System.EventArgs e)
        {
            if (sender is System.Windows.Forms.MenuItem)
            {
                System.Windows.Forms.MenuItem zoomItem = sender as System.Windows.Forms.MenuItem;
                if (zoomItem.Tag != null)
                {
                    if (zoomItem.Tag is string)
                    {
                        try
                        {
                            SetZoom(int.Parse((string)zoomItem.Tag));
                        }
                        catch (Exception ex)
                        {
                            GeneralUtils.OnException(ex);
                        }
                    }
                }
            }
        }

        private void miZoom_Popup(object sender, System.EventArgs e)
        {
            // Shows the explicit zoom, or the computed fit percentage when the view is in fit
            // mode, so the label always shows a number.
            miZoomCurrent.Text = string.Format("{0} {1}%",
                ApplicationTexts.Global.Text(10910) /*"Current zoom"*/,
                m_commonData.Zoom <= 0 ? m_commonData.PaintUtils.CalculateZoom(m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, picDisplayedPage1.Width, picDisplayedPage1.Height) : m_commonData.Zoom);
        }

        private void miZoomCustom_Click(object sender, System.EventArgs e)
        {
            int currentZoom = m_commonData.PaintUtils.CalculateZoom(m_commonData.PageTemplate1.SizeX, m_commonData.PageTemplate1.SizeY, picDisplayedPage1.Width, picDisplayedPage1.Height);
            ZoomDlg dlg = new ZoomDlg();
            // Only -1 is replaced with the computed fit percentage, so the dialog opens on the
            // zoom the user is actually seeing.
            if (m_commonData.Zoom == -1)
                m_commonData.Zoom = currentZoom;
            dlg.Zoom = m_commonData.Zoom;
            if (dlg.ShowDialog() == DialogResult.OK)
                SetZoom(dlg.Zoom);
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            // Zooming needs the first page template for the fit computation, so the buttons do
            // nothing while no page is shown.
            if (m_commonData.PageTemplate1 != null)
            {
                Zoom(m_zoomStep);
            }
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            if (m_commonData.PageTemplate1 != null)
            {
                Zoom(-m_zoomStep);
            }
        }


        /// <summary>
        /// Handles keyboard nudging and rotation of the selected elements, but only while the first
        /// page is editable and at least one element is clicked. Key-down is not handled; the
        /// action happens on key-up. When no branch matches, the message goes on to the base
        /// preview. When the page is missing or not editable, processed stays false and every
        /// previewed key goes on to the base handling.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            bool processed = false;
            if (m_commonData.PageTemplate1 != null && m_commonData.PageTemplate1.EditType == EditTypes.Write)
            {
                if (ClickedElements.Count > 0)
                {
                    // For key messages WParam holds the virtual-key code, which maps directly onto
                    // the Keys enumeration.
                    System.Windows.Forms.Keys key = (System.Windows.Forms.Keys)(int)m.WParam;

                    if (m.Msg == 0x0100)  // System.Windows.Support.NativeMethods.WM_KEYDOWN
                    {
                    }
                    else if (m.Msg == 0x0101)  // System.Windows.Support.NativeMethods.WM_KEYUP
                    {
                        // Each test assigns its own result to processed, so processed ends up true
                        // only when one of the branches matched; arrow keys move the selection by
                        // 5 in the matching direction.
                        if (processed = key == System.Windows.Forms.Keys.Right)
                        {
                            m_mouseUtils.MoveSelectedTo(5, 0);
                        }
                        else if (processed = key == System.Windows.Forms.Keys.Up)
                        {
                            m_mouseUtils.MoveSelectedTo(0, -5);
                        }
                        else if (processed = key == System.Windows.Forms.Keys.Left)
                        {
                            m_mouseUtils.MoveSelectedTo(-5, 0);
                        }
                        else if (processed = key == System.Windows.Forms.Keys.Down)
                        {
                            m_mouseUtils.MoveSelectedTo(0, 5);
                        }
                        else if (processed = key == System.Windows.Forms.Keys.Q && System.Windows.Forms.Control.ModifierKeys == Keys.Control)
                        {
                            m_actionsManager.ChangeRotate(false, -5);
                        }
                        else if (processed = key == System.Windows.Forms.Keys.W && System.Windows.Forms.Control.ModifierKeys == Keys.Control)
                        {
                            m_actionsManager.ChangeRotate(false, 5);
                        }
                    }
                }
            }
            else processed = false;

            return processed ? processed : base.ProcessKeyPreview(ref m);
        }

        private void bntLoad_Click(object sender, System.EventArgs e)
        {
            miFileLoad_Click(null, null);
        }

        private void bntConfig_Click(object sender, System.EventArgs e)
        {
            miConfigSystemConfig_Click(null, null);
        }

        /// <summary>
        /// Draws the splitter grip images centred in the 9-pixel gaps left of the left panel's
        /// right edge, right of the right panel's left edge and above the bottom panel. Each image
        /// is clipped to the gap and panel size, and nothing is drawn for a splitter or image that
        /// is missing. Example: a grip 5 wide sits (9 - 5) / 2 = 2 pixels into the gap.
        /// </summary>
        private void pnlMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_spliterLeft != null)
            {
                if (m_verticalSpliterImage != null)
                {
                    e.Graphics.DrawImage(m_verticalSpliterImage,
                        new Rectangle(pnlLeft.Right + Math.Max((9 - m_verticalSpliterImage.Width) / 2, 0), pnlLeft.Top + Math.Max((pnlLeft.Height - m_verticalSpliterImage.Height) / 2, 0), Math.Min(9, m_verticalSpliterImage.Width), Math.Min(pnlLeft.Height, m_verticalSpliterImage.Height)),
                        new Rectangle(0, 0, m_verticalSpliterImage.Width, m_verticalSpliterImage.Height), GraphicsUnit.Pixel);
                }
            }
            if (m_spliterRight != null)
            {
                if (m_verticalSpliterImage != null)
                {
                    e.Graphics.DrawImage(m_verticalSpliterImage,
                        new Rectangle(pnlRight.Left - 9 + Math.Max((9 - m_verticalSpliterImage.Width) / 2, 0), pnlRight.Top + Math.Max((pnlRight.Height - m_verticalSpliterImage.Height) / 2, 0), Math.Min(9, m_verticalSpliterImage.Width), Math.Min(pnlRight.Height, m_verticalSpliterImage.Height)),
                        new Rectangle(0, 0, m_verticalSpliterImage.Width, m_verticalSpliterImage.Height), GraphicsUnit.Pixel);
                }
            }
            if (m_spliterBottom != null)
            {
                if (m_horizontalSpliterImage != null)
                {
                    e.Graphics.DrawImage(m_horizontalSpliterImage,
                        new Rectangle(pnlBottom.Left + Math.Max((pnlBottom.Width - m_horizontalSpliterImage.Width) / 2, 0), pnlBottom.Top - 9 + Math.Max((9 - m_horizontalSpliterImage.Height) / 2, 0), Math.Min(pnlBottom.Width, m_horizontalSpliterImage.Width), Math.Min(9, m_horizontalSpliterImage.Height)),
                        new Rectangle(0, 0, m_horizontalSpliterImage.Width, m_horizontalSpliterImage.Height), GraphicsUnit.Pixel);
                }
            }
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            btnEditAdvance_Click(null, null);
        }

        private void rightClickMenu_Popup(object sender, System.EventArgs e)
        {
            // Records the background layout of the first page when the context menu opens, so the
            // menu's commands can work from the layout it showed.
            m_bgLayout = m_commonData.PageTemplate1.BgElement.Layout;
        }

        #region Check Upadete

        private void miViewCustomerReport_Click(object sender, System.EventArgs e)
        {
            // Shows the lab-side customer report page, AlbumReport.html, from the customer report
            // folder.
            GeneralUtils.ShowHtml(Path.Combine(AlbumMakerIO.GetCustomerReportFolderForLabSide(m_commonData), "AlbumReport.html"));
        }

        private void UpdateSoftware()
        {
            // A software update newer than this program's version (UpdateManager.ini) on the lab's
            // FTP update folder is offered; on Yes it is downloaded and applied on its own thread,
            // which reports through ThreadProc, and the result is told.
            if (AlbumMakerUpdateManager.CheckAndUpdateLatestVersion())
            {
                if (CultureSupport.ShowMessageBox(AlbumMakerUpdateManager.UpdateMessage, ApplicationTexts.Global.Text(3), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    bool updated = AlbumMakerUpdateManager.UpdateSoftware();
                    if (updated)
                    {
                        while (ObdeVan.ObdeVan.ThreadProc.CurrentState != ObdeVan.ObdeVan.ThreadProc.Status.FINISHED)
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(100);
                        }
                        ObdeVan.ObdeVan.ThreadProc.GetResult();
                        updated = CrossPlatform.Tracer.GetLastCode() == 0;
                    }
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(updated ? 56027 : 967), ApplicationTexts.Global.Text(updated ? 7 : 2));
                }
            }
        }

        private void UpdatePrices(bool showMessage)
        {
            // Coupons, finishings, shipments and prices newer on the lab's FTP update folder are
            // downloaded and applied; a new price list is reported.
            if (AlbumMakerUpdateManager.CheckAndUpdateLatestPrices() && showMessage)
            {
                CultureSupport.ShowMessageBox(AlbumMakerUpdateManager.UpdateMessage, ApplicationTexts.Global.Text(7));
            }
        }

        /// <summary>
        /// Replaces the lab configuration from the given file and returns false if the path is
        /// empty, the file is missing or the replacement fails. After a successful replacement the
        /// prices are read again; when the file came from the downloader, its name is also stored
        /// in the local configuration and saved.
        /// </summary>
        private bool ReplaceConfiguration(string configPath, bool updateDownloaderParam)
        {
            bool success = true;
            if (success = !string.IsNullOrEmpty(configPath) && File.Exists(configPath))
            {
                if (success = new ConfigUtils(m_commonData).ReplaceLabConfig(configPath))
                {
                    m_commonData.ReadPrices();
                    if (updateDownloaderParam)
                    {
                        // replace LabConfig command recived from server so we need update the version param
                        m_commonData.LocalConfig.DownloadedConfigName = Path.GetFileName(configPath);
                        m_commonData.SaveLocalConfig();
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Wraps the replacement for use from the interface: the displayed item is closed first,
        /// the toolboxes are re-initialised only on success, and when asked, the result or the
        /// missing-file error is shown. A missing file leaves the displayed item open and returns
        /// false.
        /// </summary>
        private bool ReplaceConfiguration(string configPath, bool updateDownloaderParam, bool displayMessage)
        {
            bool success = false;
            if (!string.IsNullOrEmpty(configPath) && File.Exists(configPath))
            {
                CloseDisplayedItem();
                if (success = ReplaceConfiguration(configPath, updateDownloaderParam))
                {
                    m_toolBoxUtil.InitTools();
                }

                if (displayMessage)
                {
                    if (success)
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56023)
                            , ApplicationTexts.Global.Text(7), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(8038)
                            , ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                if (displayMessage)
                {
                    CultureSupport.ShowMessageBox(string.Format("{0}\n\"{1}\"",
                        ApplicationTexts.Global.Text(8012),
                        configPath), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return success;
        }

        private void ReplaceConfigurationManualy()
        {
            // The dialog accepts only zip files and, through the FileOk check below, only files
            // that exist.
            OpenFileDialog dlg = new OpenFileDialog();// is a common dialog box
            dlg.RestoreDirectory = true; // restore current directory on changing directory
            dlg.Filter = ".zip|*.zip";
            dlg.FilterIndex = 1;
            dlg.Title = ApplicationTexts.Global.Text(10140);
            dlg.FileOk += delegate(Object sender, CancelEventArgs e)
            {
                // Setting Cancel keeps the dialog open, so a typed name that does not exist can be
                // corrected instead of being passed on.
                if (!File.Exists((sender as OpenFileDialog).FileName))
                {
                    e.Cancel = true;

                    CultureSupport.ShowMessageBox(GeneralUtils.GetFileName((sender as OpenFileDialog).FileName) + " " + ApplicationTexts.Global.Text(187), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
            };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // A manual replacement does not touch the downloader's stored file name and always
                // reports its result.
                ReplaceConfiguration(dlg.FileName, false, true);
            }
        }


        /// <summary>
        /// Applies a downloaded configuration package when one is present and reports the download
        /// message when asked.
        /// </summary>
        private void UpdateContent(bool showMessage)
        {
            string downloadedFilePath = string.Empty;
            string downloadedMessage = string.Empty;

            bool updated = true;

            // A configuration package newer than the last one applied is looked for on the lab's
            // FTP update folder and downloaded beside the program.
            if (updated = AlbumMakerUpdateManager.CheckAndUpdateLatestContent(m_commonData.ConfigData, m_commonData.LocalConfig.DownloadedConfigName, ref downloadedMessage, ref downloadedFilePath))
            {
                if (!string.IsNullOrEmpty(AlbumMakerUpdateManager.UpdateFileName))
                {
                    FTPSettings ftpSettings = new FTPSettings();
                    ftpSettings.FTPHost = m_commonData.ConfigData.FtpAddress;
                    ftpSettings.FTPPort = m_commonData.ConfigData.FtpPort;
                    ftpSettings.FTPUserName = m_commonData.ConfigData.FtpUser;
                    ftpSettings.FTPPassword = m_commonData.ConfigData.FtpPwd;
                    ftpSettings.FTPWorkDir = m_commonData.ConfigData.FtpConfigDir;
                    ftpSettings.FTPUseRelativePath = m_commonData.ConfigData.FtpUseRelativePath;
                    downloadedFilePath = Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, AlbumMakerUpdateManager.UpdateFileName);
                    updated = FTPAgent.TransferFileExSync(FTPAgent.CreateAlbumMakerFTPAgent(ftpSettings), AlbumMakerUpdateManager.UpdateFileName, downloadedFilePath, false, true);
                }
            }

            if (showMessage)
            {
                if (!string.IsNullOrEmpty(downloadedMessage))
                {
                    CultureSupport.ShowMessageBox(downloadedMessage, ApplicationTexts.Global.Text(updated ? 7 : 2));
                }
            }

            if (updated)
            {
                // The package is applied and then deleted in finally, whether the replacement
                // succeeded or threw; a failed delete is swallowed and leaves the file in place.
                if (!string.IsNullOrEmpty(downloadedFilePath) && File.Exists(downloadedFilePath))
                {
                    try
                    {
                        ReplaceConfiguration(downloadedFilePath, true, showMessage);
                    }
                    catch (Exception ex)
                    {
                        GeneralUtils.OnException(ex);
                    }
                    finally
                    {
                        try
                        {
                            File.Delete(downloadedFilePath);
                        }
                        catch (Exception ex)
                        {
                            string errorMessage = ex.Message;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the software, content and price steps in that order, and only when the connection
        /// check succeeds.
        /// </summary>
        public void TryToUpdate()
        {
            if (GeneralUtils.TryToConnectToInternet())
            {
                UpdateSoftware();
                UpdateContent(true);
                UpdatePrices(true);
            }
        }
        #endregion Check Upadete
        
        private void btnImgRLeft_Click(object sender, EventArgs e)
        {
            // Left rotation is passed as 270 rather than -90; right rotation uses 90.
            RotateSelectedImages90(270);
        }

        private void btnImgRRight_Click(object sender, EventArgs e)
        {
            RotateSelectedImages90(90);
        }

        private void btnImgRedEye_Click(object sender, EventArgs e)
        {
            FixRedEyeOnAlbumPicture();
        }

        private void miColorCorrection_Click(object sender, System.EventArgs e)
        {
            CorrectImageColorsOnAlbumPicture();
        }

        /// <summary>
        /// Refreshes the View menu each time it opens. For an album with a page shown, the toolbox
        /// entries follow whether the page is editable, and the page buttons follow the album's
        /// page lock. The language and skin submenus are then rebuilt from scratch, so folders
        /// added or removed are picked up without a restart.
        /// </summary>
        private void miView_Popup(object sender, System.EventArgs e)
        {
            if (m_commonData.DisplayType == Utils.DisplayTypes.Album && m_commonData.PageTemplate1 != null)
            {
                miViewBG.Enabled =
                miViewTemplates.Enabled =
                miViewCliparts.Enabled =
                miViewFrames.Enabled =
                miViewMasks.Enabled =
                miViewEffects.Enabled =
                menuItem9.Enabled = m_commonData.PageTemplate1.EditType == EditTypes.Write;

                btnPageAdd.Enabled =
                btnPageRemove.Enabled =
                btnPageDup.Enabled =
                btnPageBackward.Enabled =
                btnPageForward.Enabled = !m_commonData.AlbumOrderData.LockAlbumPages;
            }

            // languages
            miViewLanguage.MenuItems.Clear();
            // Each subfolder of the language folder is one language; its name is used as a culture
            // name, and the item falls back to the raw folder name when no culture is found.
            if (Directory.Exists(m_commonData.ConfigData.LangFolder))
            {
                string[] langs = Directory.GetDirectories(m_commonData.ConfigData.LangFolder);
                for (int i = 0; i < langs.Length; i++)
                {
                    System.Windows.Forms.MenuItem menuItem = new System.Windows.Forms.MenuItem();
                    string langFolder = Path.GetFileName(langs[i]);
                    CultureInfo ci = ConfigUtil.GetCuluteInfo(langFolder);
                    menuItem.Text = ci == null ? langFolder : string.Format("{0} ({1})", ci.EnglishName, ci.NativeName);
                    menuItem.Tag = langFolder;

                    menuItem.Checked = (string)menuItem.Tag == m_commonData.Lang;

                    menuItem.Click += new System.EventHandler(delegate(System.Object itemSender, System.EventArgs args)
                        {
                            if (itemSender is System.Windows.Forms.MenuItem)
                            {
                                System.Windows.Forms.MenuItem item = itemSender as System.Windows.Forms.MenuItem;
                                // Clicking the current language does nothing. Lang is stored
                                // before the question, so answering No keeps the new value in
                                // m_commonData.Lang without restarting.
                                if (item.Checked == false)
                                {
                                    m_commonData.Lang = (string)item.Tag;
                                    if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56024), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                    {
                                        // Any open album or template set is offered for saving and
                                        // closed before the restart, so unsaved work is not lost
                                        // silently.
                                        if (m_commonData.DisplayType != Utils.DisplayTypes.None)
                                        {
                                            PromptToSave();
                                            CloseDisplayedItem();
                                        }
                                        System.Windows.Forms.Application.Restart();
                                    }
                                }
                            }
                        });
                    miViewLanguage.MenuItems.Add(menuItem);
                }
            }

            // skins
            if (miViewSkin.Visible)
            {
                miViewSkin.MenuItems.Clear();
                if (Directory.Exists(m_commonData.ConfigData.SkinsFolder))
                {
                    string[] skinsFolders = Directory.GetDirectories(m_commonData.ConfigData.SkinsFolder);
                    for (int i = 0; i < skinsFolders.Length; i++)
                    {
                        // try to read skin
                        string skinConfigFilePath = Path.Combine(skinsFolders[i], "Config.dat");
                        if (File.Exists(skinConfigFilePath))
                        {
                            SkinConfig skinConfig = new SkinConfig();
                            if (skinConfig.Load(skinConfigFilePath))
                            {
                                MenuItem menuItem = new MenuItem();
                                menuItem.Tag = skinConfig;
                                // The skin is matched and stored by its DefaultName, while the
                                // menu text uses the name for the current language.
                                menuItem.Checked = skinConfig.DefaultName == m_commonData.Skin;
                                menuItem.Text = ConfigUtil.GetLangName(skinConfig, m_commonData.Lang);
                                menuItem.Click += new EventHandler((sndr, ags) =>
                                    {
                                        if (sndr is MenuItem)
                                        {
                                            MenuItem item = sndr as MenuItem;
                                            if (item.Tag is SkinConfig)
                                            {
                                                SkinConfig skin = item.Tag as SkinConfig;
                                                // Same flow as the language change: the choice is
                                                // stored first, and only a Yes answer saves, closes
                                                // and restarts.
                                                if (skin.DefaultName != m_commonData.Skin)
                                                {
                                                    m_commonData.Skin = skin.DefaultName;
                                                    if (CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(56024), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                                    {
                                                        // close editing
                                                        if (m_commonData.DisplayType != Utils.DisplayTypes.None)
                                                        {
                                                            PromptToSave();
                                                            CloseDisplayedItem();
                                                        }
                                                        // restart
                                                        System.Windows.Forms.Application.Restart();
                                                    }
                                                }
                                            }
                                        }
                                    });
                                miViewSkin.MenuItems.Add(menuItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The lock entries and their separators are shown only for sample albums, and their check
        /// marks reflect the current sample and page-lock state; nothing changes while the menu is
        /// disabled.
        /// </summary>
        private void miConfigSampleAlbum_Popup(object sender, System.EventArgs e)
        {
            if (miConfigSampleAlbum.Enabled)
            {
                bool sampleAlbum = m_commonData.AlbumOrderData.SampleAlbum;
                miSampleLockPages.Visible = sampleAlbum;
                menuItem188.Visible = sampleAlbum;
                miSampleLockAlbum.Visible = sampleAlbum;
                menuItem12.Visible = sampleAlbum;
                miSampleAlbumSave.Checked = sampleAlbum;
                miSampleLockAlbum.Checked = m_commonData.AlbumOrderData.LockAlbumPages;
            }
        }

        /// <summary>
        /// Returns true only when the customisation dialog is closed with OK; the dialog is told
        /// whether the licence key has the customisation module.
        /// </summary>
        private bool CustomizeCustomerVersion(CustomerVersionConfig versionConfig)
        {
            return new CustomerVersionConfigDlg(m_commonData.DataBase, m_commonData.ConfigData, versionConfig, m_commonData.Hasp.HasModule(TelbeLia.HaspUtil.ProgramModule.Customization)
                ).ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Checks the background folder against the interface background folder, then the clipart
        /// folder, stopping at the first failure. A failure shows the offending file in a message
        /// box and in a text message, opens the folder in Explorer and returns false. invalidFile
        /// is passed by reference so the check can name the file it rejected.
        /// </summary>
        public bool ValidateFolders()
        {
            string lowResBGFolder = m_commonData.BackgroundHiresFolder;
            string UIBgFolder = TelbeLia.Objects.CommonConfigData.BG_LOWRES_FOLDER;
            string invalidFile = String.Empty;
            String msg;
            if (!GeneralUtils.ValidateFolderFiles(lowResBGFolder, UIBgFolder, ref invalidFile))
            {
                msg = String.Format("{0}\r\n{1}\r\n{2}\r\n",
                    ApplicationTexts.Global.Text(53501),
                    ApplicationTexts.Global.Text(53503),
                    invalidFile);
                MessageBox.Show(msg,
                    Path.GetFileName(CrossPlatform.OsUtils.ApplicationStartup),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.ServiceNotification);
                Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", lowResBGFolder, null, Win32Api.Shell.SW_SHOWNORMAL);
                GeneralUtils.ShowTxtMessage(msg);
                return false;
            }
            string ClipartFolder = m_commonData.ConfigData.ClipartFolder;
            // Reached only when the background check passed; invalidFile is reused for the clipart
            // check.
            if (!GeneralUtils.ValidateFolderFiles(ClipartFolder, ref invalidFile))
            {
                msg = String.Format("{0}\r\n{1}\r\n{2}\r\n",
                    ApplicationTexts.Global.Text(53501),
                    ApplicationTexts.Global.Text(53503),
                    invalidFile);
                MessageBox.Show(msg,
                    Path.GetFileName(CrossPlatform.OsUtils.ApplicationStartup),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.ServiceNotification);
                Win32Api.Shell.ShellExecute(IntPtr.Zero, "open", "explorer.exe", ClipartFolder, null, Win32Api.Shell.SW_SHOWNORMAL);
                GeneralUtils.ShowTxtMessage(msg);
                return false;
            }
            return true;
        }
    }
}
