/*
 * Turns mouse input on the displayed album page and its side list views into selection, move,
 * resize, pan and drag-and-drop actions on template elements. OnMouseDown records the press point
 * and time and picks a control mode (Select, Move or Resize). OnMouseMove updates cursors, pans
 * the zoomed view and promotes a long enough move into a drag type. OnPaint draws live previews
 * from the offset between the press point and the current mouse position. OnMouseUp either treats
 * the release as a click that adjusts the selection or applies the move, resize or drop. Most
 * state lives in shared fields, so the order down, move, paint, up matters: each handler reads
 * what the previous one stored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TelbeLia.Files;
using TelbeLia.Objects;
using System.IO;

using TelbeLia.Utilities;

using TelbeLia.Controls;
using MControls = TelbeLia.Controls;

using AlbumMaker.Controls;
using BitmapCursor = AlbumMaker.Controls.BitmapCursor;
using AlbumMaker.Dialogs;
using AlbumMaker.Utils;

namespace AlbumMaker.Utils
{
	public partial class MouseEventsUtils
	{
        /// <summary>
        /// Eight resize handle positions, numbered clockwise from the top-left corner.
        /// </summary>
        const int m_topLeft = 0;
        const int m_top = 1;
        const int m_topRight = 2;
        const int m_right = 3;
        const int m_bottomRight = 4;
        const int m_bottom = 5;
        const int m_bottomLeft = 6;
        const int m_left = 7;

        /// <summary>
        /// Shared application state (main form, album data, pages, files). Every handler
        /// dereferences it, so the constructor requires a non-null value.
        /// </summary>
        protected CommonData m_commonData = null;
        /// <summary>
        /// Handle images for selected elements, scaled in the constructor. The second one is used
        /// for the first element in the selection. Both stay null if loading fails.
        /// </summary>
        protected Image m_selPointImage = null;
        protected Image m_firstSelPointImage = null;
        private const int m_picBorderSize = 8;
        /// <summary>
        /// Set on every Resize paint from whether Shift alone is held, so the resize preview can
        /// keep proportions.
        /// </summary>
        protected bool m_keepProp = false;

        // controls
        public ControlMode m_controlMode = ControlMode.Select;
        int m_pasteShiftX = 0;
        int m_pasteShiftY = 0;

        protected TmplFileElement.ElTypes m_newTemplateElementType = TmplFileElement.ElTypes.None;
       
        /// <summary>
        /// Element drawn with the distinct handle image. It is reassigned when it is removed from a
        /// multi-selection, and cleared to null only when the selection becomes empty.
        /// </summary>
        public TmplFileElement              m_firstSelectedElement = null;

        /// <summary>
        /// Handle under the press point, stored by HandleLeftButtonDown and read by the resize
        /// cursor and the resize preview.
        /// </summary>
        private ResizeHandle                m_resizeHandle = ResizeHandle.None;
        /// <summary>
        /// Elements currently marked Selected. The code keeps each element's Selected flag in step
        /// with membership in this list.
        /// </summary>
        public ArrayList                    m_selectedElements = new ArrayList();
        public ArrayList                    m_copiedElements = new ArrayList();
        public Hashtable m_copiedElementsData = new Hashtable();
        /// <summary>
        /// Starts at -1.
        /// </summary>
        protected int m_copyPageIndex = -1;
        public BgFileElement.MultipleBgItem       m_copiedBgItem = null;
        public BgFileElement.MultipleBgLayout     m_copiedBgLayout = BgFileElement.MultipleBgLayout.Center;
        public BgFileElement.MultipleBgItemType   m_copiedBgItemType = BgFileElement.MultipleBgItemType.Center;
        private int                         m_copiedBgPageIndex = -1;
        protected Point                     m_copyPoint = new Point();
        protected TmplFileElement           m_draggedElement = null;
        protected string                    m_draggedImageName = "";
        /// <summary>
        /// Armed by a mouse press in a list view. The list-view move handlers require it before
        /// starting a drag.
        /// </summary>
        protected bool                      m_dragFromLV = false;
        /// <summary>
        /// Set on every left press on the page so that OnMouseMove can turn a move of ten or more
        /// pixels into a PicBox drag.
        /// </summary>
        protected bool                      m_dragFromPic = false;
        /// <summary>
        /// True once the mouse has moved at least ten pixels from m_dragStartPoint during a
        /// list-view drag, and false while it stays inside that distance.
        /// </summary>
        protected bool                      m_mouseMove = false;
        protected Point                     m_dragStartPoint = new Point();
        /// <summary>
        /// List item index under the last list-view press, or -1 if the press hit no item.
        /// OnImagesContextClick uses it to index m_commonData.Files.
        /// </summary>
        protected int                       m_selectedIndex = -1;
        protected int                       m_mouseOverIndex = -1;
        /// <summary>
        /// Image list index of the current drag. It is compared with the selected index so the drag
        /// cursor is rebuilt only when a different image is dragged.
        /// </summary>
        protected int                       m_draggedIndex = -1;
        /// <summary>
        /// Kind of drag in progress. AddElement makes most handlers return early, and None means
        /// nothing is being dropped.
        /// </summary>
        protected DragType                  m_dragType = DragType.None;
        private const double m_depreciate = 0.25;
        public WarningForm m_warningForm = new WarningForm();


        // mouse event utils
        private int m_thumbSize = 3;
        /// <summary>
        /// Whether the pointer, during an image-list drag, is inside an editable picture box on the
        /// displayed page.
        /// </summary>
        private bool m_mouseInPicboxBorders = false;
        protected Image m_textCursorImage = null;
        private Graphics m_picBoxGraphics = null;
        /// <summary>
        /// Page-space press point. It is the origin for click detection, move and resize deltas,
        /// the drag distance threshold and shift-panning, which moves it forward as it scrolls.
        /// </summary>
        private Point m_downPoint;
        /// <summary>
        /// True when the press landed on an already selected element. The following click (release
        /// without a drag) then narrows or trims the selection instead of the press changing it.
        /// </summary>
        private bool _checkForClick = false;
        /// <summary>
        /// Press time, compared on release with the system double-click time to decide whether the
        /// gesture was a click.
        /// </summary>
        private DateTime m_downTime;
        private BitmapCursor m_dragGraphicCursor = null;
        private double m_bgItemWholePageRelativeHeight = 0.3;
        private EventHandler m_eventHandler = null;
        

		/// <summary>
		/// Loads the two handle images from embedded resources and scales each to a square of
		/// PaintUtils.m_resizeHandlePixelSize pixels. A loading failure is written to the console
		/// and leaves the images unset rather than stopping construction. The Graphics for the page
		/// picture box is created outside the try, so MainForm and picDisplayedPage1 must already
		/// exist and any error there propagates.
		/// </summary>
		public MouseEventsUtils(CommonData commonData )
		{
            // main data
            m_commonData = commonData;

            FileStream fileStream = null;
            try
            {
                System.Reflection.Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                string resourceName = "AlbumMaker.Resources.selection1.gif";
                System.IO.Stream file = thisExe.GetManifestResourceStream(resourceName);
                m_selPointImage = Image.FromStream(file);
                m_selPointImage = m_selPointImage.GetThumbnailImage(PaintUtils.m_resizeHandlePixelSize, PaintUtils.m_resizeHandlePixelSize, null, IntPtr.Zero);
                file.Close();
                file = null;

                resourceName = "AlbumMaker.Resources.selection2.gif";
                file = thisExe.GetManifestResourceStream(resourceName);
                m_firstSelPointImage = Image.FromStream(file);
                m_firstSelPointImage = m_firstSelPointImage.GetThumbnailImage(PaintUtils.m_resizeHandlePixelSize, PaintUtils.m_resizeHandlePixelSize, null, IntPtr.Zero);
                file.Close();
                file = null;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }
          
            // mouse events util data
            m_picBoxGraphics = m_commonData.MainForm.picDisplayedPage1.CreateGraphics();
        }

        /// <summary>
        /// Returns the copied element only when exactly one element is copied and it is a
        /// PicInstance; otherwise it returns null.
        /// </summary>
        public PicInstance CopiedPic
        {
            get
            {
                PicInstance pic = null;
                if (m_copiedElements.Count == 1)
                {
                    if (m_copiedElements[0] is PicInstance)
                    {
                        pic = (PicInstance)m_copiedElements[0];
                    }
                }

                return pic;
            }
        }

        /// <summary>
        /// True only when the selection is non-empty and every element is a PicInstance with a
        /// non-empty FileName. The loop stops at the first element that fails, and an empty
        /// selection yields false because the flag starts false.
        /// </summary>
        public bool OnlyImagesSelected
        {
            get
            {
                bool allImages = false;
                foreach (TmplFileElement tel in m_selectedElements)
                {
                    allImages = (tel is PicInstance && ((PicInstance)tel).FileName != string.Empty);
                    if (!allImages)
                    {
                        break;
                    }
                }

                return allImages;
            }
        }

        /// <summary>
        /// Same test as OnlyImagesSelected, applied to the copied elements. An empty copy list
        /// gives false.
        /// </summary>
        public bool OnlyImagesCopyed
        {
            get
            {
                bool allImages = false;
                foreach (TmplFileElement tel in m_copiedElements)
                {
                    allImages = (tel is PicInstance && ((PicInstance)tel).FileName != string.Empty);
                    if (!allImages)
                    {
                        break;
                    }
                }

                return allImages;
            }
        }

        /// <summary>
        /// Checks the element's Type value rather than its runtime class, and returns null unless
        /// exactly one copied element is of type Txt.
        /// </summary>
        public TxtInstance CopiedTxt
        {
            get
            {
                if (m_copiedElements.Count != 1) { return null; }
                TmplFileElement tel = (TmplFileElement)m_copiedElements[0];
                if (tel.Type != TmplFileElement.ElTypes.Txt) { return null; }
                return (TxtInstance)tel;
            }
        }

        /// <summary>
        /// Checks the copied list, not m_selectedElements. The assignment inside the condition
        /// first sets the result to whether exactly one element is copied, then narrows it to
        /// whether that element's Type is Txt.
        /// </summary>
        public bool OneTxtSelected
        {
            get
            {
                bool isOneTxt = false;
                if (isOneTxt = (m_copiedElements.Count == 1))
                {
                    isOneTxt = ((((TmplFileElement)m_copiedElements[0]).Type == TmplFileElement.ElTypes.Txt));
                }
                return isOneTxt;
            }
        }

        /// <summary>
        /// Same pattern as OneTxtSelected, testing the single copied element for type RTFItem.
        /// </summary>
        public bool OneRTFItemSelected
        {
            get
            {
                bool isOneRtfItem = false;
                if (isOneRtfItem = (m_copiedElements.Count == 1))
                {
                    isOneRtfItem = ((((TmplFileElement)m_copiedElements[0]).Type == TmplFileElement.ElTypes.RTFItem));
                }
                return isOneRtfItem;
            }
        }

        /// <summary>
        /// Press and release events from the main form end any drag that is not an AddElement drag.
        /// They also reset the paste location to (-1, -1).
        /// </summary>
        public void OnMainMouseUp()
        {
            if (m_dragType == DragType.AddElement)
                return;

            DraggingDone();
            m_pastePoint = new Point(-1, -1);
        }

        public void OnMainMouseDown()
        {
            if (m_dragType == DragType.AddElement)
                return;

            DraggingDone();
            m_pastePoint = new Point(-1, -1);
        }

        /// <summary>
        /// Menu handler for the image list. The clicked item's position is used as an index into
        /// the image's Used list, which yields an album page index. Only that page is then selected
        /// in the pages list, and the list scrolls to it. It relies on m_selectedIndex from the
        /// last press in the images list.
        /// </summary>
        public void OnImagesContextClick(object sender, System.EventArgs e)
        {
            AlbumPicFileData fe = (AlbumPicFileData)m_commonData.Files[m_selectedIndex];
            MenuItem mi = (MenuItem)sender;
            int index = (int)fe.Used[mi.Index];
            m_commonData.MainForm.listViewAlbumPages.SelectAll(false);
            m_commonData.MainForm.listViewAlbumPages.SetImageSelected(index, true);
            m_commonData.MainForm.listViewAlbumPages.ScrollItemToView(index);
        }


        #region Public Mouse Event Handlers

        /// <summary>
        /// Stored together with m_downPoint on every accepted page press, and reset to (-1, -1) by
        /// the main form handlers.
        /// </summary>
        Point m_pastePoint; // location (on page) of last mouse down event

        /// <summary>
        /// Page press entry point. Presses are ignored outside album display, when there is no
        /// first page template, and on the cover of an external-cover album. Otherwise the press
        /// point and time are recorded before the event is sent on by button.
        /// </summary>
        public void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album)
                return;

            if (m_commonData.PageTemplate1 == null)
                return;

            // if there is an album and this is a session type album,
            // then allow clicks to go to the main form to let user set cover
            if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
            {
                if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                    return;
            }
         

            m_pastePoint = m_downPoint = e.Location;
            m_downTime = System.DateTime.Now;

            if (e.Button == MouseButtons.Right)
            {
                HandleRightButtonDown(sender, e);
            }
            else if (e.Button == MouseButtons.Left)
            {
                HandleLeftButtonDown(sender, e);
            }
        }

       /// <summary>
       /// FindClickedElements gets the screen position (Control.MousePosition), not the event's
       /// client point. The context menu then opens if nothing is selected or if at least one
       /// selected element is not ReadOnly, so a selection made only of read-only elements gets no
       /// menu.
       /// </summary>
       private void HandleRightButtonDown(object sender, MouseEventArgs e)
        {
            // Select the object under the right click mouse point, its either that or current selection
            FindClickedElements( Control.MousePosition, true );
            m_controlMode = ControlMode.Select;
            m_commonData.MainForm.picDisplayedPage1.Invalidate();

            bool bRightClick = false;
            if(m_selectedElements.Count == 0)
            {
                bRightClick = true;
            }
            else
            {
                for(int i=0; i<m_selectedElements.Count; i++)
                {
                    TmplFileElement tfe = (TmplFileElement)m_selectedElements[i];
                    if(tfe.EditType != EditTypes.ReadOnly)
                    {
                        bRightClick = true;
                        break;
                    }
                }
            }

           
            if(bRightClick)
            {
                m_commonData.MainForm.m_editUtil.DisplayRightClickMenu( e );
            }
        }

        /// <summary>
        /// Runs the selection and mode logic only when HandleWarningClick returns false.
        /// </summary>
        private void HandleLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Check control mode and handle appropriately
           
            // check if a warning screen is needed for this album
            if (HandleWarningClick(sender, e) == false)
            {
                Point point = new Point(e.X, e.Y);

                TmplFileElement tfe = FindElementUnderMousePoint(point, false);
                if (tfe != null)
                {
                    // Pressing an already selected element keeps the selection as it is, so the
                    // whole group can be moved. Whether to narrow it is decided on release,
                    // through _checkForClick.
                    _checkForClick = m_selectedElements.Contains(tfe);
                    if (_checkForClick == false)
                    {
                        // The comparison is exact: Ctrl together with Shift does not count as
                        // Ctrl, and the selection is cleared.
                        if (Control.ModifierKeys != Keys.Control)
                            ClearSelected();
                        // During an AddElement drag, the element under the pointer is not added to
                        // the selection.
                        if (m_dragType != DragType.AddElement)
                        {
                            tfe.Selected = true;
                            m_selectedElements.Add(tfe);
                            if (m_firstSelectedElement == null)
                            {
                                m_firstSelectedElement = tfe;
                            }
                        }
                    }

                }
                else
                {
                    if (Control.ModifierKeys != Keys.Control)
                        ClearSelected();
                }


                if (tfe != null)
                {
                    // The handle is stored in the field while it is tested. A press on a handle of
                    // the element starts Resize, and a press anywhere else on it starts Move.
                    if ((m_resizeHandle = GetResizeHandle(tfe, point)) == ResizeHandle.None)
                    {
                        m_controlMode = ControlMode.Move;
                    }
                    else
                    {
                        m_controlMode = ControlMode.Resize;
                    }
                }
                else
                {
                    m_controlMode = ControlMode.Select;
                }

                // for drags to other pictures
                m_dragFromPic = true;

                
                m_commonData.MainForm.picDisplayedPage1.Invalidate();
            }
        }
    
        /// <summary>
        /// Classifies the release as a click or a drag, then either applies the drag result or
        /// adjusts the selection. It uses the same guards as OnMouseDown.
        /// </summary>
        public void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album)
                return;

            if (m_commonData.PageTemplate1 == null)
                return;

            // if there is an album and this is a session type album,
            // then allow clicks to go to the main form to let user set cover
            if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
            {
                if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                    return;
            }

            // check the double click (if the mouse is is relatively the same location and not down for too long)
            bool bClick = true;
            // A click is a release within the system double-click time of the press and inside a
            // DoubleClickSize rectangle centred on the press point. Example: with a 4x4 size and a
            // press at (100,50), the rectangle is (98,48) with size 4x4, so releases from x 98 to
            // 101 and y 48 to 51 count as a click.
            if (bClick = (System.DateTime.Now <= m_downTime.AddMilliseconds(SystemInformation.DoubleClickTime)))
            {
                Rectangle rect = new Rectangle((m_downPoint.X - (SystemInformation.DoubleClickSize.Width / 2)), (m_downPoint.Y - (SystemInformation.DoubleClickSize.Height / 2)),
                    SystemInformation.DoubleClickSize.Width, SystemInformation.DoubleClickSize.Height);
                bClick = rect.Contains(e.Location);
            }

            if (bClick == false)
            {
                m_dragFromLV = false;
                // A negative Page1 means there is no page to drop onto, so the drag is ended.
                if (m_commonData.Page1 < 0)
                {
                    DraggingDone();
                    return;
                }

                // If invalid image dragged to valid page, then return
                if (m_dragType == DragType.AddElement && sender == m_commonData.MainForm.listViewImages)
                {
                    return;
                }

                // Ignore all RMB events
                if (e.Button == MouseButtons.Right)
                {
                    return;
                }

                // Check for a Picture drag to a blank picture box and set that picture box to the dragged image 
                if (m_dragType == DragType.PicBox)
                {
                    if (OneImageSelected() == true)
                    {
                        if (MouseInEditablePicboxBorders(e.Location, m_commonData.PageTemplate1))
                        {
                            if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                            {
                                DragToBG();
                            }
                            else
                            {
                                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(55023));
                            }
                            DraggingDone();
                            return;
                        }
                    }
                }

                // Check if element has been moved or resized
                int intDeltaX = e.Location.X - m_downPoint.X;
                int intDeltaY = e.Location.Y - m_downPoint.Y;

                bool bUpdate = false;
                if (Math.Abs(intDeltaX) > 0 || Math.Abs(intDeltaY) > 0)
                {
                    Cursor currentCursor = m_commonData.MainForm.Cursor;
                    m_commonData.MainForm.Cursor = Cursors.WaitCursor;

                    // Move or resize element to that location
                    if (m_controlMode == ControlMode.Move)
                    {
                        // A template that is not Write rejects the edit: the selection is cleared,
                        // the page is repainted and a message is shown.
                        if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                        {
                            bUpdate = MoveSelected(intDeltaX, intDeltaY);
                        }
                        else
                        {
                            ClearSelected();
                            m_commonData.MainForm.picDisplayedPage1.Invalidate();
                            bUpdate = false;
                            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10301), ApplicationTexts.Global.Text(13));
                        }
                    }
                    else if (m_controlMode == ControlMode.Resize)
                    {
                        if (m_commonData.PageTemplate1.EditType == EditTypes.Write)
                        {
                            bUpdate = ResizeSelected(intDeltaX, intDeltaY);
                        }
                        else
                        {
                            ClearSelected();
                            m_commonData.MainForm.picDisplayedPage1.Invalidate();
                            bUpdate = false;
                            CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10301), ApplicationTexts.Global.Text(13));
                        }
                    }
                    // The sample and preview are refreshed only when MoveSelected or
                    // ResizeSelected reports a change.
                    if (bUpdate)
                    {
                        // Refresh preview page and sample page thumbnail
                        m_commonData.MainForm.UpdateDisplayedSample();
                    }

                    m_commonData.MainForm.Cursor = currentCursor;
                }

                // Handle insertion of dragged objects
                if (m_dragType != DragType.None)
                {
                    HandleDragging(sender, e);
                    // Refresh set back to NONE for next time
                    m_controlMode = ControlMode.Select;
                    m_dragType = DragType.None;

                    m_commonData.MainForm.Cursor = Cursors.Default;
                    UpdateControlCursors();
                    m_commonData.MainForm.Invalidate();
                }
            }
            else
            {
                // do not allow 2x onMouseUp while dragging text boxes
                if (m_dragType == DragType.AddElement && sender == m_commonData.MainForm.picDisplayedPage1)
                {
                    ExitTextDragMode();
                    return;
                }

                // deselect an element if it was one of many
                if (_checkForClick)
                {
                    _checkForClick = false;
                    TmplFileElement tfe = FindElementUnderMousePoint(e.Location, false);
                    if (tfe != null)
                    {
                        if (m_selectedElements.Contains(tfe))
                        {
                            bool removeElement = false;
                            if ((removeElement = (Control.ModifierKeys == Keys.Control)) == false)
                            {
                                removeElement = (m_selectedElements.Count == 1);
                            }
                            if (removeElement)
                            {
                                tfe.Selected = false;
                                m_selectedElements.Remove(tfe);
                                if (m_firstSelectedElement == tfe)
                                {
                                    // When the first-selected element is removed, that role passes
                                    // to whatever is now first in the list, or to null if the list
                                    // is empty.
                                    m_firstSelectedElement = m_selectedElements.Count == 0 ? null : ((TmplFileElement)m_selectedElements[0]);
                                }
                            }
                            else
                            {
                                ClearSelected();
                                tfe.Selected = true;
                                m_selectedElements.Add(tfe);
                                m_firstSelectedElement = tfe;
                            }

                            m_commonData.MainForm.picDisplayedPage1.Invalidate();
                            return;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// While a list-view drag is active, the drag cursor image is kept on entry instead of the
        /// plain default cursor.
        /// </summary>
        public void OnMouseEnter(object sender, System.EventArgs e)
        {
            m_commonData.MainForm.Cursor = IsDraggingFromListView() ? OverrideDragCursorBmp(Cursors.Default) : Cursors.Default;
            m_commonData.MainForm.picDisplayedPage1.Invalidate();
        }


        /// <summary>
        /// Drives cursor feedback and live previews, and detects when a press on the page becomes a
        /// picture drag.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            if (m_commonData.DisplayType != DisplayTypes.Album)
                return;

            if (m_dragType == DragType.AddElement)
                return;


            // if there is an album and this is a session type album,
            // then allow clicks to go to the main form to let user set cover
            if(GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData) )
            {
                if(GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                    return;
            }

            Point point = new Point(e.X, e.Y);

            // With no button pressed, the cursor reflects what lies under the pointer, and the
            // mode returns to Select.
            if (Control.MouseButtons == MouseButtons.None)
            {
                m_commonData.MainForm.Invalidate();
                m_commonData.MainForm.picDisplayedPage1.Cursor = GetCursor(point);
                m_controlMode = ControlMode.Select;
            }
            else if (Control.MouseButtons == MouseButtons.Left)
            {
                if (m_controlMode == ControlMode.Move)
                {
                    m_commonData.MainForm.Invalidate();
                    m_commonData.MainForm.picDisplayedPage1.Cursor = GetMoveCursor(point);
                    m_commonData.MainForm.picDisplayedPage1.Invalidate();
                }
                else if (m_controlMode == ControlMode.Resize)
                {
                    m_commonData.MainForm.picDisplayedPage1.Cursor = GetResizeCursor(m_resizeHandle);
                    m_commonData.MainForm.picDisplayedPage1.Refresh();
                }
                else if (m_controlMode == ControlMode.Select)
                {
                    if (m_commonData.Zoom > 0)
                    {
                        // Shift plus left drag pans the zoomed page when its scrollable parent has
                        // content larger than its client area. The AutoScrollPosition getter
                        // returns negative offsets and the setter takes positive ones, hence the
                        // negation. Resetting m_downPoint makes each move apply only the new step.
                        // Example: current scroll 50, press x 100, pointer x 90 gives a new x of
                        // 40.
                        if (Control.ModifierKeys == Keys.Shift)
                        {

                            if (m_commonData.MainForm.picDisplayedPage1.Parent is ScrollableControl)
                            {
                                ScrollableControl ctl = m_commonData.MainForm.picDisplayedPage1.Parent as ScrollableControl;
                                if (ctl.ClientRectangle.Width < ctl.DisplayRectangle.Width
                                    || ctl.ClientRectangle.Height < ctl.DisplayRectangle.Height)
                                {
                                    m_commonData.MainForm.picDisplayedPage1.Cursor = Cursors.SizeAll;
                                    ctl.AutoScrollPosition = new Point(
                                        -ctl.AutoScrollPosition.X - m_downPoint.X + point.X,
                                        -ctl.AutoScrollPosition.Y - m_downPoint.Y + point.Y
                                        );
                                    m_downPoint = point;
                                }
                            }
                        }
                        else
                        {
                            m_commonData.MainForm.picDisplayedPage1.Cursor = Cursors.Default;
                        }
                    }
                }
            }

            if (!m_dragFromPic)
                return;

            if (m_controlMode != ControlMode.Move)
                return;

            // Straight-line distance from the press point. Example: a move of (6,8) gives exactly
            // 10, which is not below the threshold, so the drag goes ahead.
            Point pt = new Point(Math.Abs(m_downPoint.X - point.X),
                                    Math.Abs(m_downPoint.Y - point.Y));

            float fltHypotenuse = (float)Math.Sqrt((pt.X * pt.X) + (pt.Y * pt.Y));

            if (fltHypotenuse < 10)
                return;

            // If there is more than one image selected, then do not allow copy/cut (for now)
            if (m_selectedElements.Count != 1)
                return;



            m_dragType = DragType.PicBox;
        }

        /// <summary>
        /// Draws selection handles and live previews using the offset from the press point to the
        /// current pointer. Select draws them in place, Move draws them shifted by the offset, and
        /// Resize applies the offset through the stored handle. The page and grid are painted last.
        /// </summary>
        public void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Point point = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
            int intDeltaX = point.X - m_downPoint.X;
            int intDeltaY = point.Y - m_downPoint.Y;

            switch (m_controlMode)
            {
                case ControlMode.Select:
                    for (int i = 0; i < m_selectedElements.Count; i++)
                    {
                        DrawMovePreview(e.Graphics, (TmplFileElement)m_selectedElements[i], 0, 0, m_firstSelectedElement == (TmplFileElement)m_selectedElements[i]);
                    }
                    break;
                case ControlMode.Move:
                    for (int i = 0; i < m_selectedElements.Count; i++)
                    {
                        DrawMovePreview(e.Graphics, (TmplFileElement)m_selectedElements[i], intDeltaX, intDeltaY, m_firstSelectedElement == (TmplFileElement)m_selectedElements[i]);
                    }
                    break;
                case ControlMode.Resize:
                    // Shift alone held during painting sets the keep-proportions flag used by the
                    // resize preview.
                    m_keepProp = (Control.ModifierKeys == Keys.Shift);
                    for (int i = 0; i < m_selectedElements.Count; i++)
                    {
                        DrawResizePreview(e.Graphics, (TmplFileElement)m_selectedElements[i], intDeltaX, intDeltaY, m_resizeHandle, m_firstSelectedElement == (TmplFileElement)m_selectedElements[i]);
                    }
                    break;
            }

            // Paint a border around the image box if a dragdrop of that type (image, text, etc..) is allowed for the current box
            if (m_dragType == DragType.ImageList || m_dragType == DragType.PicBox)
            {
                bool bDrawBorder = true;
                if (m_commonData.DisplayType == DisplayTypes.Album)
                {
                    if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
                    {
                        if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                        {
                            bDrawBorder = false;
                        }
                    }
                }
                if (bDrawBorder)
                {
                    if (m_dragType == DragType.PicBox)
                    {
                        bDrawBorder = OneImageSelected();
                    }
                }
              
                if(bDrawBorder)
                    DrawPicboxBorder(e.Graphics);
            }
            else if (m_dragType == DragType.BG)
            {
                bool drawMarking = false;
                // Background drop markings always show for spread binding. Other bindings show
                // them only on a cover page whose page type allows a multi-part layout.
                if (m_commonData.AlbumData.TemplateSetData.BindingMethod == BindingMethodTypes.Spread)
                {
                    drawMarking  = true;
                }
                else
                {
                    if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                    {
                        drawMarking = GeneralUtils.AllowMultiPartLayout(
                            m_commonData.AlbumData.AlbumTypeData,
                            GeneralUtils.GetAlbumPageType(m_commonData, m_commonData.Page1)
                            ); ;
                    }
                    else
                    {
                        drawMarking = false;
                    }
                }

                if (drawMarking)
                {
                    DrawBackgroundMarking(e.Graphics);
                }
            }
            m_commonData.PaintUtils.PaintDisplayedPage(m_commonData, m_commonData.MainForm, e.Graphics);
            m_commonData.PaintUtils.DrawGrid(m_commonData, m_commonData.MainForm, e.Graphics);

           
        }

        /// <summary>
        /// Outside the page, a list-view drag shows its image over the No cursor to signal that a
        /// drop here is not accepted.
        /// </summary>
        public void OnMouseLeave(System.EventArgs e)
        {
            m_commonData.MainForm.Cursor = IsDraggingFromListView() ? OverrideDragCursorBmp(Cursors.No) : Cursors.Default;
            UpdateControlCursors();
        }

        /// <summary>
        /// A right press shows the image context menu. A left press arms a drag from the images
        /// list and records its start point.
        /// </summary>
        public void OnLVImagesMouseDown(object sender, MouseEventArgs e)
        {
            if (m_dragType == DragType.AddElement)
                return;

            m_selectedIndex = m_commonData.MainForm.listViewImages.GetSelectedItemIndex();
            if (m_selectedIndex < 0)
                return;

            if (e.Button == MouseButtons.Right)
            {
                DisplayImagesRightClickMenu();
                return;
            }

            m_dragFromLV = true;
            m_mouseMove = false;
            m_dragStartPoint = new Point(e.X, e.Y);
        }

        /// <summary>
        /// listbox and picbox move handler
        /// </summary>
        /// <param name="e"></param>
        public void OnLVImagesMouseMove( object sender, MouseEventArgs e )
        {
            if( m_commonData.DisplayType == DisplayTypes.None )	return;

            if (m_dragType == DragType.AddElement)
                return;

            // The modifier comparisons are exact, so Ctrl or Shift held alone suppresses both
            // hover previews and dragging.
            if (Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift)
            {
                return;
            }

            // Hover preview: the image under the pointer is loaded from disk and set as the cursor
            // of the form, the list and the page. Landscape images get width 130 and others 100,
            // with height scaled to match. Example: 3000x2000 gives 130x86, and 2000x3000 gives
            // 100x150.
            if (!m_dragFromLV && m_thumbSize == 1) 
            {
                m_mouseOverIndex = m_commonData.MainForm.listViewImages.GetItemAt( new Point(e.X, e.Y) );
                if( m_mouseOverIndex < 0 ) 
                {
                    m_commonData.MainForm.Cursor = Cursors.Default;
                    m_commonData.MainForm.listViewImages.Cursor = m_commonData.MainForm.Cursor;
                    m_commonData.MainForm.picDisplayedPage1.Cursor = m_commonData.MainForm.Cursor;
                    return;
                }
                
                string fileName  = m_commonData.MainForm.listViewImages.GetImagePath( m_mouseOverIndex );
                FileStream stream = null;
                try
                {
                    stream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.Read );
                    
                    Image image = Image.FromStream( stream );
                    
                    int width = 100;
                    if( image.Height < image.Width ) 
                    {
                        width = 130;
                    }
                    int height = (int)( (double)image.Height / (double)image.Width * width );
                    image = image.GetThumbnailImage( width, height, null, IntPtr.Zero );

                    // Close thumbnail creation stream
                    stream.Close();
                    stream = null;

                    m_commonData.MainForm.Cursor = m_commonData.MainForm.listViewImages.Cursor = m_commonData.MainForm.picDisplayedPage1.Cursor = this.CreateDragCursor( image, Cursors.Default );
                    return;
                }
                catch
                {
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                }
            }
            else
            {
                // Drag branch: it starts only after a press in the list and a move of at least ten
                // pixels from that press.
                if( !m_dragFromLV )	return;

                int selectedIndex = m_commonData.MainForm.listViewImages.GetSelectedItemIndex();
                if( selectedIndex < 0 )
                    return;

                Point point = new Point(e.X, e.Y);

                Point pt = new Point(Math.Abs(m_dragStartPoint.X - point.X),
                                     Math.Abs(m_dragStartPoint.Y - point.Y));

                float fltHypotenuse = (float)Math.Sqrt((pt.X * pt.X) + (pt.Y * pt.Y));

                if (fltHypotenuse < 10)
                {
                    m_mouseMove = false;
                    return;
                }

                // The drag cursor is rebuilt only when the dragged image changes, not on every
                // move.
                if (m_draggedIndex != selectedIndex)
                {
                    m_commonData.MainForm.Cursor = CreateDragCursor(
                        m_commonData.MainForm.listViewImages.GetImage(selectedIndex), ApplicationTexts.Global.Text(10438), Cursors.Default);
                }

                Point pointOnPage = m_commonData.MainForm.picDisplayedPage1.PointToClient(Control.MousePosition);
                TemplateFileSingle tfs = m_commonData.MainForm.CommonData.PageTemplate(m_commonData.Page1);
                // The position is tested in page coordinates against the current page template, so
                // the paint code knows whether the pointer is over a drop target.
                m_mouseInPicboxBorders = MouseInEditablePicboxBorders(pointOnPage, tfs);

                m_mouseMove = true;
                m_dragFromLV = true;
                m_draggedIndex = selectedIndex;
                // The list index is used directly as an index into m_commonData.Files, so the two
                // must stay in the same order.
                m_draggedImageName = ((AlbumPicFileData)m_commonData.Files[m_draggedIndex]).Name;
                m_dragType = DragType.ImageList;

                m_commonData.MainForm.picDisplayedPage1.Invalidate();
            }
        }

        public void OnLVImagesMouseLeave()
        {
            if (m_dragType == DragType.AddElement)
                return;

            DraggingDone();
        }

        /// <summary>
        /// Shared move handler for the template, frame, effect, mask, background, external cover
        /// and clipart lists. The sender decides the drag type; a sender not matched leaves
        /// m_dragType as it was.
        /// </summary>
        public void OnLVMouseMove( object sender, MouseEventArgs e )
        {
            if( m_commonData.DisplayType == DisplayTypes.None ) return;
            TelbeLiaListView lv = (TelbeLiaListView)sender;
            int iList = lv.GetSelectedItemIndex();
            if( iList < 0 )	return;
            if( !m_dragFromLV )	return;

            Point point =            new Point(e.X, e.Y);
            Point pt = new Point(    Math.Abs( m_dragStartPoint.X - point.X ),
                                    Math.Abs( m_dragStartPoint.Y - point.Y ) );
            float fltHypotenuse = (float)Math.Sqrt( (pt.X * pt.X) + (pt.Y * pt.Y) );

            if (fltHypotenuse < 10)
            {
                m_mouseMove = false;
                return;
            }

            m_mouseMove = true;
            // Clearing the armed flag means this setup runs once per drag, not on every later
            // move.
            m_dragFromLV = false;

            if (sender == m_commonData.MainForm.listViewTemplates)
            {
                m_dragType = DragType.Template;
            }
            else if (sender == m_commonData.MainForm.listViewFrames)
            {
                m_dragType = DragType.Frames;
            }
            else if (sender == m_commonData.MainForm.listViewEffects)
            {
                m_dragType = DragType.Effects;
            }
            else if (sender == m_commonData.MainForm.listViewMasks)
            {
                m_dragType = DragType.Masks;
            }
            else if (sender == m_commonData.MainForm.listViewBG)
            {
                m_dragType = DragType.BG;
            }
            else if (sender == m_commonData.MainForm.lstViewExternalCovers)
            {
                m_dragType = DragType.ExternalCover;
            }
            else if (sender == m_commonData.MainForm.listViewClipart)
            {
                m_dragType = DragType.Clipart;
            }

            if (m_commonData.DisplayType == DisplayTypes.Album)
            {
                // On the cover of an external-cover album, only external cover drags are allowed;
                // any other drag type is cancelled.
                if (GeneralUtils.IsExternalCoverAlbum(m_commonData.AlbumData))
                {
                    if (GeneralUtils.IsAlbumCover(m_commonData, m_commonData.Page1))
                    {
                        if (m_dragType != DragType.ExternalCover)
                        {
                            m_dragType = DragType.None;
                            return;
                        }
                    }
                }
            }

            if(m_dragType == DragType.Clipart)
            {
                // Clipart uses its own image as the cursor, with the hotspot at the image centre.
                // Other lists use the item image over the default cursor.
                Image img = lv.GetImage(iList);
                m_commonData.MainForm.Cursor = CreateDragCursor(img, new Point(img.Width / 2, img.Height / 2), Color.White, (byte)200);
            }
            else
            {
                m_commonData.MainForm.Cursor = CreateDragCursor(lv.GetImage(iList), Cursors.Default);
                // A background drag repaints the page so OnPaint can draw the background markings.
                if (m_dragType == DragType.BG )
                {
                     m_commonData.MainForm.picDisplayedPage1.Invalidate();
                }
            }

            UpdateControlCursors();
        }

        /// <summary>
        /// Arms a drag from any of the secondary list views when the press hits an item, recording
        /// the item index and the start point used for the ten-pixel threshold.
        /// </summary>
        public void OnLVMouseDown( object sender, MouseEventArgs e )
        {
            TelbeLiaListView lv = (TelbeLiaListView)sender;
            m_selectedIndex = lv.GetItemAt( new Point(e.X, e.Y) );
            if( m_selectedIndex < 0 )
                return;

            m_dragFromLV = true;
            m_mouseMove = false;

            m_dragStartPoint = new Point(e.X, e.Y);
        }

        #endregion




    }
}
