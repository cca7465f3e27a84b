/*
 * Runs an interactive template layout editor: elements placed on a page are kept in m_elements,
 * and each one matches by index a row of the m_listElements ListView, whose row selection is the
 * editor's selection. Each element holds pixel coordinates for the preview PictureBox and "real"
 * coordinates in paper units (cm or inch); ToRealW/H and ToPixelW/H convert between them through
 * the paper size controls and the current preview size, and ResizePreview fits the preview to the
 * paper. Mouse and key handlers place, select, drag, resize and delete elements. The layout
 * commands (rotate, align, concatenate, center, fill, grid snap) work in real units, test each
 * target with IsLegalElementPosition, and most apply their changes only when every selected
 * element passes. Order numbers set the drawing stack, and static helpers rebuild
 * multiple-background layouts of a template file. The host assigns the control fields, then calls
 * Init, and sets m_calc before paper changes rescale the elements.
 */
namespace TelbeLia.Utilities
{
	using System;
	using System.IO;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Drawing;
    using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Reflection;
	using TelbeLia.Objects;
	using TelbeLia.Files;
	using TelbeLia.Database;
	using TelbeLia.Controls;

	public class TemplateVisualEditor
	{
        #region event handling
        /// <summary>
        /// Host-supplied factory for template-kind elements: it gets the chosen kind and the click
        /// point in preview pixels, and returns the new element's index in m_elements or -1;
        /// PreviewPicture_MouseDown then sets that element's Order to the returned index.
        /// </summary>
        public delegate int AddTemplateElementCallback(TemplateElementType template_el_type, int x, int y);
        /// <summary>
        /// Many methods check this event for null to choose between raising it and refreshing the
        /// preview themselves, so a subscriber is expected to repaint the preview.
        /// </summary>
        public event TemplateChangedDelegate TemplateChanged;
        protected virtual void OnTemplateChanged(EventArgs e)
        {
            if (TemplateChanged != null) TemplateChanged(this, e);
        }
        #endregion

		#region constants definition
		/// <summary>
		/// Number of decimal places kept when real-unit values are rounded, so positions and sizes
		/// resolve to 0.001 cm or inch.
		/// </summary>
		private const int _decimals = 3;
		#endregion

		#region Fields
		/// <summary>
		/// PresetSelectPictureDlg refuses a file with this exact name and shows the dialog again.
		/// </summary>
		protected const string SAMPLE_IMAGE_NAME = "SampleImage.jpg";
		/// <summary>
		/// Right-hand margin in pixels left between the form edge and the back preview panel in
		/// MainForm_SizeChanged; corner hit-testing uses _resize_handle instead.
		/// </summary>
		protected const int RESIZE_HANDLE = 10;
		protected bool			m_singleFileTemplate;
		public UnitTypes		m_unit;
		public float 			m_dpi;
		/// <summary>
		/// Corner picked when a drag starts on a resize handle; ResizeElement uses it on every
		/// later move of the same drag.
		/// </summary>
		protected ResizeHandles	m_whichHandle;
		protected ContextMenu	m_contextMenuTemplate;
		protected MenuItemEx	m_menuItemFrame;
		protected MenuItemEx	m_menuItemSpecial;
		protected MenuItemEx	m_menuItemPackage;
		/// <summary>
		/// Kind of template element that AddTemplateElement is asked to create; with None,
		/// addTemplateBtn_Click clears the pending placement instead of arming it.
		/// </summary>
		public enum TemplateElementType { None, Frame, Package, Special };
		public TemplateElementType		m_templateElType = TemplateElementType.None;
		public AddTemplateElementCallback AddTemplateElement = null;
		#endregion

		#region Properties
		public bool SingleFileTemplate { get { return this.m_singleFileTemplate; } }
        /// <summary>
        /// Grid cell width in paper units, rounded to _decimals, or -1 when no grid control is
        /// assigned; the snapping code divides by it.
        /// </summary>
        protected double GrigRealW
        {
            get
            {
                double result = -1;
                if (m_gridWCtl != null)
                    result = (double)Math.Round(m_gridWCtl.Value, _decimals);
                return result;
            }
        }
        /// <summary>
        /// Grid cell height in paper units, rounded like GrigRealW, or -1 without a grid height
        /// control.
        /// </summary>
        protected double GrigRealH
        {
            get
            {
                double result = -1;
                if (m_gridHCtl != null)
                    result = (double)Math.Round(m_gridHCtl.Value, _decimals);
                return result;
            }
        }
        /// <summary>
        /// Paper width in the current unit, rounded to _decimals, or -1 without a paper width
        /// control; it bounds positions in GetSnapToGridLoc, centering and MakeSameSize.
        /// </summary>
        public double WidthReal
        {
            get
            {
                double result = -1;
                if (m_paperWCtl != null)
                    result = (double)Math.Round(m_paperWCtl.Value, _decimals);
                return result;
            }
        }
        /// <summary>
        /// Paper height in the current unit, rounded to _decimals, or -1 without a paper height
        /// control.
        /// </summary>
        public double HeightReal
        {
            get
            {
                double result = -1;
                if (m_paperHCtl != null)
                    result = (double)Math.Round(m_paperHCtl.Value, _decimals);
                return result;
            }
        }
		#endregion

		#region Variables
		/// <summary>
		/// While true, the preview mouse handlers return at once and MouseMove resets the form
		/// cursor, so the layout cannot be changed.
		/// </summary>
		public bool				m_previewMode = false;
		public TemplateSingleTypes	m_templateType = TemplateSingleTypes.Package;
		/// <summary>
		/// Pending placement: set by AddElClick, consumed by the next left MouseDown, which places
		/// an element of this type and then sets it back to None.
		/// </summary>
		public TmplFileElement.ElTypes	m_state = TmplFileElement.ElTypes.None;
		/// <summary>
		/// Element list; index i matches ListView row i, while the drawing stack comes from each
		/// element's Order field, not from its list position.
		/// </summary>
		public ArrayList		m_elements = new ArrayList();
		public ArrayList		m_outputSets = new ArrayList();
        /// <summary>
        /// Gate for PaperChanged: while false, paper size changes do not resize the preview or
        /// rescale elements.
        /// </summary>
        public bool             m_calc = false;
        /// <summary>
        /// Outputset_OnClick clears this while it sets both paper controls, so their ValueChanged
        /// handlers raise no event, and then raises TemplateChanged once itself.
        /// </summary>
        private bool            m_raiseTemplateChangedEvent = true;
		public bool				AllowDeleteCompositeItem = true;
		/// <summary>
		/// In Special templates, EditElement turns off effect, frame and mask for picture elements
		/// when this is true.
		/// </summary>
		public bool				m_bBgIsFrame = false;
		/// <summary>
		/// Text handed to the text dialogs as the starting content when a text element is placed.
		/// </summary>
		public string			m_defText = string.Empty;
		#endregion

		#region Control Variables
		/// <summary>
		/// Host-assigned controls. Init wires handlers only for the ones that are set, but many
		/// methods use m_previewPicture, m_listElements and the paper controls without null checks,
		/// so those must be assigned.
		/// </summary>
		public Form				m_form = null;
		public Button			m_selButton = null, m_delButton = null;
		public Button			m_txtButton = null, m_rtfTextButton = null;
		public Button			m_bmpButton = null, m_stampButton = null;
		public Button			m_picButton = null, m_blockButton = null, m_templateButton = null;
		public ListView			m_listElements = null;
		public PictureBox		m_previewPicture = null, m_backPreviewPicture = null;
		public NumericUpDown	m_paperWCtl = null, m_paperHCtl = null;
		public NumericUpDown	m_gridHCtl = null, m_gridWCtl = null;
		public CheckBox			m_snapGridCtl = null, m_gridCtl = null;
		public Button			m_outputSetsCtl = null;
		public Button			m_fillRightBtn = null, m_fillLeftBtn = null, m_fillTopBtn = null, m_fillBottomBtn = null;
		#endregion

		#region Support Variables
		protected Cursor				_text_cursor = null;
		protected Cursor				_bg_cursor = null;
		protected Cursor				_pic_cursor = null;
		protected Cursor				_stamp_cursor = null;
		protected Cursor				_block_cursor = null;
		protected Cursor				_template_cursor = null;
		protected Cursor				_barcode_cursor = null;
		/// <summary>
		/// Size in pixels of the square corner zones that act as resize handles; ResizeElement also
		/// uses it as the smallest width and height allowed.
		/// </summary>
		protected int					_resize_handle	= 8;
		/// <summary>
		/// Index of the element being resized in the current drag, or -1 when the drag moves
		/// elements.
		/// </summary>
		protected int					m_resizeItem = -1;
		/// <summary>
		/// True from a left press until release while the gesture may drag; MouseMove does nothing
		/// else while it is false except update the cursor.
		/// </summary>
		protected bool					m_dragging = false;
		/// <summary>
		/// Count of drag moves handled since the press: 0 means the next move picks the target, 1
		/// still lets the target switch to another element, and more than 1 makes MouseUp treat the
		/// gesture as a drag rather than a click.
		/// </summary>
		protected int					m_dragged = 0;
		protected Point					m_mouseDownPoint = new Point(0);
		/// <summary>
		/// Top-left of the rubber band frame currently drawn on screen; Point.Empty means none is
		/// drawn, so the first move has nothing to erase.
		/// </summary>
		private Point					_sel_top_left_point =  Point.Empty;
        /// <summary>
        /// True when the press landed on empty space; the drag then draws a rubber band and MouseUp
        /// selects what it touches.
        /// </summary>
        protected bool 				    m_bSelectMode = false;
		private Size					_sel_size;
		/// <summary>
		/// Pointer position after the last handled move; resize steps are measured from it, so each
		/// move resizes by the distance since the previous one.
		/// </summary>
		protected Point					m_dragPoint = new Point(0);
		/// <summary>
		/// Pointer offset from the reference element's top-left in pixels, kept so a move places
		/// the element where it keeps that offset under the pointer.
		/// </summary>
		protected int					m_mouseRelativeX = 0;
		protected int					m_mouseRelativeY = 0;
		/// <summary>
		/// Index in m_elements of the element the move offsets refer to.
		/// </summary>
		protected int					m_mouseRelativeTo = 0;
        /// <summary>
        /// Next value handed out as an element Number by InsertElementToCtl.
        /// </summary>
        public int						m_lastElNumber = 1;
		/// <summary>
		/// ToVisibleText replaces each two-character backslash-n sequence (_delim) with a CR LF
		/// pair (this field).
		/// </summary>
		private string 					_standart_delim =  "\r\n";
		private string 					_delim			=  "\\n";
		/// <summary>
		/// Type priority list filled by the constructor; SetElementOrder reads it from the last
		/// entry back, so the types listed last get the lowest Order and sit lowest in the stack.
		/// </summary>
		public ArrayList				m_elementTypeOrder = new ArrayList();
		/// <summary>
		/// Pixel positions of the grid lines drawn by the last DrawGrid call.
		/// </summary>
		protected ArrayList				m_gridXPoints = new ArrayList(), m_gridYPoints = new ArrayList();
		protected string				m_clipartFolder = string.Empty;
		public TelbeLia.Database.DBDatabase	m_database = null;
		public bool					m_useTemplateMakerMenu = false;
		public bool 				m_showSegmentDynamicMenu = false;
		public bool					m_allowSegmentClassDynamicText = true;
		public bool					m_allowSegmentPersonDynamicText = true;
		public string 				m_segment = string.Empty;
		/// <summary>
		/// The Preview handler attached to the current text dialog, kept so it can be detached with
		/// -= once the dialog closes.
		/// </summary>
		private EventHandler		m_eventHandler = null;
		#endregion

		public TemplateVisualEditor(bool SingleFileTemplate)
		{
			this.m_singleFileTemplate = SingleFileTemplate;

			// With SetElementOrder walking backwards, this list runs from the top of the stack
			// (RTFItem) to the bottom (Template).
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.RTFItem);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Txt);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Block);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Stamp);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Enlarge);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Pic);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Grid);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Bmp);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.CompositeItem);
			this.m_elementTypeOrder.Add(TmplFileElement.ElTypes.Template);

		}


		/// <summary>
		/// Must run after the control fields are assigned: it loads cursors, subscribes the
		/// handlers and does the first layout; each call adds the handlers again.
		/// </summary>
		public void Init()
		{
			Assembly a = this.GetType().Assembly;
			string[] names = a.GetManifestResourceNames();
			string name;
			foreach( string n in names )
			{
				name = n;
				// Each resource gets its own try, so a resource that cannot be read as a cursor
				// leaves that cursor null, and it is replaced by Cross below.
				try
				{
					if( name.EndsWith( "Text.cur") )
						_text_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Barcode.cur") )
						_barcode_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Bg.cur") )
						_bg_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Pic.cur") )
						_pic_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Stamp.cur") )
						_stamp_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Bg.cur") )
						_block_cursor = new Cursor( a.GetManifestResourceStream( name ) );
					else if( name.EndsWith( "Template.cur") )
						_template_cursor = new Cursor( a.GetManifestResourceStream( name ) );
				}
				catch
				{}
			}
			if( _text_cursor == null )
				_text_cursor = Cursors.Cross;
			if( _barcode_cursor == null )
				_barcode_cursor = Cursors.Cross;
			if( _bg_cursor == null )
				_bg_cursor = Cursors.Cross;
			if( _pic_cursor == null )
				_pic_cursor = Cursors.Cross;
			if( _stamp_cursor == null )
				_stamp_cursor = Cursors.Cross;
			if( _block_cursor == null )
				_block_cursor = Cursors.Cross;
			if( _template_cursor == null )
				_template_cursor = Cursors.Cross;

			if( m_picButton != null )
				this.m_picButton.Click += new System.EventHandler(this.addPicBtn_Click);
			if( m_txtButton != null )
				this.m_txtButton.Click += new System.EventHandler(this.addTxtBtn_Click);
			if( m_rtfTextButton != null )
				this.m_rtfTextButton.Click += new System.EventHandler(this.rtfTextButton_Click);
			if( m_bmpButton != null )
				this.m_bmpButton.Click += new System.EventHandler(this.addBitmapBtn_Click);
			if( m_stampButton != null )
				this.m_stampButton.Click += new System.EventHandler(this.addStampBtn_Click);
			if( m_blockButton != null )
				this.m_blockButton.Click += new System.EventHandler(this.addBlockBtn_Click);
			if( m_templateButton != null )
			{
				this.m_templateButton.Click += new System.EventHandler(this.addTemplateBtn_Click);
			}
			if( m_selButton != null )
			{
				this.m_selButton.Click += new System.EventHandler(this.selBtn_Click);
				this.m_selButton.Leave += new System.EventHandler(this.selBtn_Leave);
			}
			if( m_delButton != null )
			{
				this.m_delButton.Click += new System.EventHandler(this.delBtn_Click);
                this.m_delButton.Leave += new System.EventHandler(this.delBtn_Leave);
			}
			
			if( m_backPreviewPicture != null )
			{
				this.m_backPreviewPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.backPreviewPicture_MouseMove);
			}
			if( m_listElements != null )
			{
				this.m_listElements.KeyDown += new System.Windows.Forms.KeyEventHandler(this.elementsCtl_KeyDown);
				this.m_listElements.DoubleClick += new System.EventHandler(this.elementsCtl_DoubleClick);
				this.m_listElements.SelectedIndexChanged += new EventHandler(this.elementsCtl_SelectedIndexChanged);
			}
			if( this.m_previewPicture != null )
			{
				this.m_previewPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PreviewPicture_MouseDown);
				this.m_previewPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PreviewPicture_MouseUp);
				this.m_previewPicture.DoubleClick += new System.EventHandler(this.PreviewPicture_DoubleClick);
				this.m_previewPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PreviewPicture_MouseMove);
			}
			if( m_form != null )
			{
	 			m_form.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
				this.m_form.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
			}
			if( m_paperWCtl != null )
			{
				this.m_paperWCtl.ValueChanged += new System.EventHandler(this.paperWCtl_ValueChanged);
				this.m_paperHCtl.ValueChanged += new System.EventHandler(this.paperHCtl_ValueChanged);
			}
			if( this.m_gridWCtl != null )
			{
				this.m_gridWCtl.ValueChanged += new System.EventHandler(this.gridWCtl_ValueChanged);
				this.m_gridHCtl.ValueChanged += new System.EventHandler(this.gridHCtl_ValueChanged);
			}
			if( this.m_gridCtl != null )
				this.m_gridCtl.Click += new EventHandler(this.gridCtl_Click);
			if( this.m_outputSetsCtl != null )
			{
				this.m_outputSetsCtl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.outputSetsCtl_MouseDown);
			}
            // Runs the resize handler once by hand so the preview is sized and the element pixels
            // are derived before any user input.
            this.MainForm_SizeChanged(null, null);
		}

        #region Draw grid, select additional items

        /// <summary>
        /// Step in pixels = preview size × grid step / paper size; with a 400 px wide preview, 20
        /// cm paper and a 1 cm grid the step is 20 px. Each loop adds a step before drawing, so no
        /// line is drawn at 0 and the last one lands at or past the edge; positions are rounded to
        /// the nearest pixel and recorded.
        /// </summary>
        public void DrawGrid(Graphics graphics, Pen pen)
        {
            double gw = (double)m_gridWCtl.Value;
            double gh = (double)m_gridHCtl.Value;
            long width = m_previewPicture.Width;
            long height = m_previewPicture.Height;
            double pw = (double)m_paperWCtl.Value;
            double ph = (double)m_paperHCtl.Value;
            // A zero paper size would divide by zero in the step calculation.
            if (pw == 0 || ph == 0) 
                return;
            double step_w = width*gw/pw;
            double step_h = height*gh/ph;
            // A zero step would never advance point_v, so the loops below would not end.
            if (step_w == 0 || step_h == 0)
                return;
            m_gridXPoints = new ArrayList();
            m_gridYPoints = new ArrayList();
            double point_v = 0;
            int point_i;
            while (point_v < width)
            {
                point_v += step_w;
                point_i = (int)(point_v + 0.5);
                graphics.DrawLine(pen, point_i, 0, point_i, height);
                m_gridXPoints.Add(point_i);
            }
            point_v = 0;
            while (point_v < height)
            {
                point_v += step_h;
                point_i = (int)(point_v + 0.5);
                graphics.DrawLine(pen, 0, point_i, width, point_i);
                m_gridYPoints.Add(point_i);
            }
        }

		/// <summary>
		/// Starts a gesture: records the press point and sets m_dragging; with a placement pending,
		/// a left press creates that element at the point, otherwise it decides between a rubber
		/// band (empty space) and pointing at an element.
		/// </summary>
		protected void PreviewPicture_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( this.m_previewMode )
				return;
			Point		mPt = new Point( e.X, e.Y );
			MouseButtons button = e.Button;

			m_dragged = 0;
			this.m_mouseDownPoint.X = mPt.X;
			this.m_mouseDownPoint.Y = mPt.Y;
			this.m_dragging = true;
			
			if (button == MouseButtons.Left)
			{
				// Captures the mouse so moves and the release outside the preview still reach
				// these handlers.
				this.m_previewPicture.Capture = true;
				int index = -1;
				if( m_state == TmplFileElement.ElTypes.RTFItem )
					index = this.AddRTFTextElement(e.X, e.Y, this.m_defText);
				else if( m_state == TmplFileElement.ElTypes.Txt )
					index = this.AddTextElement(e.X, e.Y, this.m_defText);
				else if( m_state == TmplFileElement.ElTypes.Bmp )
					index = this.AddBmpElement(mPt.X, mPt.Y);
				else if( m_state == TmplFileElement.ElTypes.Stamp )
					index = this.AddStampElement(mPt.X, mPt.Y);
				else if( m_state == TmplFileElement.ElTypes.Block )
					index = this.AddBlockElement(mPt.X, mPt.Y);
				else if( m_state == TmplFileElement.ElTypes.Pic )
					index = this.AddPicElement(mPt.X, mPt.Y);
				else if( m_state == TmplFileElement.ElTypes.Template )
				{
					if( m_templateElType != TemplateElementType.None )
					{
						if( AddTemplateElement != null )
						{
							index = AddTemplateElement( m_templateElType, mPt.X, mPt.Y );
							// The new element's Order is its list index, putting it at the top of
							// the stack at the time it is added.
							if( index != -1 )
							{
								((TmplFileElement)m_elements[index]).Order = index;
								if( TemplateChanged == null )
									m_previewPicture.Refresh();
							}
						}
					}
				}
				else
				{
					index = -1;
		            // Rubber band mode starts only when nothing lies under the press point.
		            this.m_bSelectMode = ( GetElementUnderPoint(this.m_mouseDownPoint.X, this.m_mouseDownPoint.Y) == -1 );
				}
				// Runs whenever a placement was armed, whether or not an element was actually
				// created.
				if( m_state != TmplFileElement.ElTypes.None )
				{
					Point mp = this.m_previewPicture.PointToClient(Control.MousePosition);
					// The assignment sets m_dragging to whether an element was created; the
					// pointer is then read again, since a dialog may have been shown, and dragging
					// continues only if the pointer is over the new element.
					if( this.m_dragging = (index != -1) )
					{
						this.m_dragging = GetElementUnderPoint( mp.X, mp.Y ) == index;
						this.m_previewPicture.Refresh();
						this.m_previewPicture.Focus();
					}
					else
						this.m_selButton.Focus();
					this.m_previewPicture.Capture = true;
					// Placement is one-shot: after this press the editor is back in plain
					// selection.
					this.m_state = TmplFileElement.ElTypes.None;
					SetPreviewCursor( mp.X, mp.Y );
					if( TemplateChanged != null )
						OnTemplateChanged( new EventArgs() );

				}
			}			
		}

		/// <summary>
		/// Drives a drag. Without a drag it only updates the cursor. On the first move it picks the
		/// target: a resize handle under the press point, the element under the pointer, or a
		/// rubber band on empty space. Later moves resize or move the selection.
		/// </summary>
		protected void PreviewPicture_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point		mPt = new Point( e.X, e.Y );
			if( this.m_previewMode )
			{
				m_form.Cursor = Cursors.Default;
				return;
			}
			if( this.m_dragging )
			{
                Point point = Control.MousePosition;
                Rectangle bounds = m_previewPicture.RectangleToScreen(m_previewPicture.DisplayRectangle);
                // In rubber band mode the system pointer is held inside the preview's screen
                // bounds, so the band cannot reach past the page.
                if (!bounds.Contains(point) && m_bSelectMode)
                {
                    if (point.X < bounds.Left) point.X = bounds.Left;
                    else if (point.X > bounds.Right) point.X = bounds.Right;
                    if (point.Y < bounds.Top) point.Y = bounds.Top;
                    else if (point.Y > bounds.Bottom) point.Y = bounds.Bottom;
                    Cursor.Position = point;
                }
                else
                {
					if( this.m_dragged > 0 )
					{
						// Guards against the reference index no longer being valid, for example
						// after elements were removed.
						if( m_mouseRelativeTo >= m_elements.Count )
							return;
						TmplFileElement el = (TmplFileElement)m_elements[m_mouseRelativeTo];
						// moveStepX is where the element's Left must be to keep the press offset;
						// with offset 5, pointer at 105 and Left 98 it is 100, so diffX is 2 px.
						int moveStepX = mPt.X - m_mouseRelativeX;
						int moveStepY = mPt.Y - m_mouseRelativeY;

						int diffX = moveStepX  - el.Left;
						int diffY = moveStepY - el.Top;
						if( diffX == 0 && diffY == 0 )
							return;

						// On the second move only, a plain move may switch its reference to the
						// element actually under the pointer, unless the current reference is
						// locked; it re-anchors and returns without moving anything this time.
						if( m_dragged == 1 && m_resizeItem == -1 )
						{
							int index = this.GetElementUnderPoint( mPt.X, mPt.Y );
							if( index > -1 )
							{
								if( m_mouseRelativeTo != index )
								{
									TmplFileElement el1 = (TmplFileElement)m_elements[m_mouseRelativeTo];
									if( el1.EditType == EditTypes.ReadOnly || el1.EditType == EditTypes.FixedSize )
										return;
									m_mouseRelativeTo = index;
									el = (TmplFileElement)m_elements[m_mouseRelativeTo];
									m_mouseRelativeX = mPt.X - el.Left;
									m_mouseRelativeY = mPt.Y - el.Top;
									return;
								}
                                else if (!m_listElements.Items[index].Selected)
                                {
                                    for( int i = 0; i < m_listElements.Items.Count; i++ )
                                    {
                                        if( i != index )
                                            m_listElements.Items[i].Selected = false;
                                    }
                                    m_listElements.Items[index].Selected = true;
                                }
							}
						}

                        // Resize steps are measured from the previous move; holding Shift keeps
                        // the aspect ratio.
                        if (m_resizeItem != -1)
                        {
                            diffX = mPt.X - m_dragPoint.X;
                            diffY = mPt.Y - m_dragPoint.Y;
                            bool keepProportions = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
                            if( ResizeElement(m_resizeItem, m_whichHandle, diffX, diffY, keepProportions) )
                            {
                                m_listElements.Refresh();
                                m_previewPicture.Refresh();
                            }
                        }
                        else
                        {
                            // MoveSelElements returns false when any selected element cannot move;
                            // returning here also skips the m_dragPoint update below.
                            if( MoveSelElements(diffX, diffY) )
                                m_previewPicture.Refresh();
                            else
                                return;
                        }
                    }
                    else
                    {
                        // The handle test uses the press point, not the current pointer, so the
                        // corner under the initial click decides whether this drag resizes.
                        SetPreviewCursor( mPt.X, mPt.Y );
                        m_whichHandle = default(ResizeHandles);
                        m_resizeItem = GetDraggedResizeHandle(m_mouseDownPoint.X, m_mouseDownPoint.Y, ref m_whichHandle);
                        // The handle owner wins; otherwise the element under the pointer is used,
                        // except in rubber band mode.
                        int hitItem = ( m_resizeItem == -1 && !this.m_bSelectMode  ) ? GetElementUnderPoint(mPt.X, mPt.Y) : m_resizeItem;
                        if (hitItem > -1)
                        {
                            TmplFileElement el = (TmplFileElement)m_elements[hitItem];
                            m_mouseRelativeX = mPt.X - el.Left;
                            m_mouseRelativeY = mPt.Y - el.Top;
                            m_mouseRelativeTo = hitItem;
                        }
                        else
                        {
                            // DrawReversibleFrame inverts screen pixels, so drawing the previous
                            // frame again erases it before the new one is drawn; both use screen
                            // coordinates.
                            if( this.m_bSelectMode )
                            {
                                if( this._sel_top_left_point != Point.Empty )
                                    ControlPaint.DrawReversibleFrame(new Rectangle(this.m_previewPicture.PointToScreen(this._sel_top_left_point), this._sel_size), Color.Transparent, FrameStyle.Dashed);
                                this._sel_top_left_point = new Point(Math.Min(this.m_mouseDownPoint.X,  mPt.X), Math.Min(this.m_mouseDownPoint.Y,  mPt.Y));
                                this._sel_size = new Size(Math.Abs(this.m_mouseDownPoint.X-mPt.X), Math.Abs(this.m_mouseDownPoint.Y-mPt.Y));
                                ControlPaint.DrawReversibleFrame(new Rectangle(this.m_previewPicture.PointToScreen(this._sel_top_left_point), this._sel_size),  Color.Transparent, FrameStyle.Dashed);
                            }
                            return;
                        }
                    }
                    // Reached only once a target is chosen or a move or resize was handled, so
                    // m_dragged counts real drag steps.
                    m_dragged++;
					m_dragPoint.X = mPt.X;
					m_dragPoint.Y = mPt.Y;
				}
			}
			else
			{
				this.SetPreviewCursor( mPt.X, mPt.Y );
			}

		}

		/// <summary>
		/// Ends a gesture. After a real drag it clears RTF preview bitmaps whose size no longer
		/// matches their element. A click instead selects: by rubber band, by toggling with Ctrl,
		/// or by picking a single element.
		/// </summary>
		protected void PreviewPicture_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if( this.m_previewMode )
                return;
			this.m_previewPicture.Capture = false;
			this.m_previewPicture.Focus();
			Point		mPt = new Point( e.X, e.Y );
			MouseButtons button = e.Button;
			// Copied before the reset so the branches below can still tell a drag from a click.
			int dragged = this.m_dragged;
			m_dragging = false;
			m_dragged = 0;
			if (button == MouseButtons.Left)
			{
				if( dragged > 1 )
				{
					bool refresh = false;
					foreach( object o in m_elements )
					{
						TmplFileElement el = (TmplFileElement)o;
						if( el is RTFTextInstance )
						{
                            RTFTextInstance t = el as RTFTextInstance;
                            if (t.PreviweBitmap != null)
                            {
                                // A cached RTF bitmap that is off by more than 2 px in either
                                // dimension is dropped so it is rendered again at the new size.
                                if (Math.Abs(t.PreviweBitmap.Width - t.Width) > 2 ||
                                    Math.Abs(t.PreviweBitmap.Height - t.Height) > 2)
                                {
                                    t.PreviweBitmap = null;
                                    refresh = true;
                                }
                            }
						}
					}
					// With a subscriber the event is raised even when no bitmap was cleared;
					// without one the preview refreshes only when a bitmap was cleared.
					if( refresh && TemplateChanged == null )
						m_previewPicture.Refresh();
					else if (TemplateChanged != null) 
						OnTemplateChanged(new EventArgs());
				}
				else
				{
                    // Each element's rotated outline is turned into a pixel polygon and
                    // intersected with the band; a non-empty intersection selects it. With Ctrl
                    // held, rows already selected are left alone, so the band adds to the
                    // selection; without Ctrl every row is set.
                    if (this.m_bSelectMode)
                    {
                        Point temp_point = new Point(Math.Min(this.m_mouseDownPoint.X, mPt.X), Math.Min(this.m_mouseDownPoint.Y, mPt.Y));
                        Size temp_size = new Size(Math.Abs(this.m_mouseDownPoint.X - mPt.X), Math.Abs(this.m_mouseDownPoint.Y - mPt.Y));
                        Rectangle bound = new Rectangle(temp_point, temp_size);
                        
                        Graphics temp_graphics = this.m_previewPicture.CreateGraphics();
                        for (int i = 0; i < m_elements.Count; i++)
                        {
                            TmplFileElement el = (TmplFileElement)m_elements[i];
                            if ((Control.ModifierKeys & Keys.Control) == Keys.Control ? !m_listElements.Items[i].Selected : true)
                            { 
                                PointF[] pp = GetElementPointsReal(el);
                                GraphicsPath p = new GraphicsPath();
                                p.AddLine(new Point(ToPixelW(pp[0].X), ToPixelH(pp[0].Y)), new Point(ToPixelW(pp[1].X), ToPixelH(pp[1].Y)));
                                p.AddLine(new Point(ToPixelW(pp[1].X), ToPixelH(pp[1].Y)), new Point(ToPixelW(pp[2].X), ToPixelH(pp[2].Y)));
                                p.AddLine(new Point(ToPixelW(pp[2].X), ToPixelH(pp[2].Y)), new Point(ToPixelW(pp[3].X), ToPixelH(pp[3].Y)));
                                p.CloseFigure();
                                Region region = new Region(p);
                                region.Intersect(bound);
                                m_listElements.Items[i].Selected = !region.IsEmpty(temp_graphics);
                                region.Dispose();
                                p.Dispose();
                            }
                        }
                        temp_graphics.Dispose();
                        this._sel_top_left_point = Point.Empty;
                        this.m_bSelectMode = false;
                        this.m_previewPicture.Refresh();
                    }
					else
					{
						int index = GetElementUnderPoint( mPt.X, mPt.Y );
						if( index > -1 )
						{
							// Ctrl-click toggles the hit element, but locked elements (ReadOnly or
							// FixedSize) are forced unselected, and the loop then clears every
							// locked row.
							if( (Control.ModifierKeys & Keys.Control) == Keys.Control )
							{
								TmplFileElement el1 = (TmplFileElement)m_elements[index];
								if( el1.EditType == EditTypes.ReadOnly || el1.EditType == EditTypes.FixedSize )
									m_listElements.Items[index].Selected = false;
								else
								{
									m_listElements.Items[index].Selected = !m_listElements.Items[index].Selected;
									for( int i = 0; i < m_listElements.Items.Count; i++ )
									{
                                        el1 = (TmplFileElement)m_elements[i];
										if( el1.EditType == EditTypes.ReadOnly || el1.EditType == EditTypes.FixedSize )
											m_listElements.Items[i].Selected = false;
									}
								}
							}
							else
							{
								// A plain click makes the hit element the only selection.
								for( int i = 0; i < m_listElements.Items.Count; i++ )
								{
									if( i != index )
										m_listElements.Items[i].Selected = false;
								}
								m_listElements.Items[index].Selected = true;
							}
							if( m_listElements.Items[index].Selected)
							{
								m_listElements.EnsureVisible(index);
							}
						}
						else
						{
							// A click on empty space without a rubber band clears the selection.
							SelectAllElements(false);
						}
					}
				}
			}
		}

		protected void PreviewPicture_DoubleClick( object sender, System.EventArgs e )
		{
			if( this.m_previewMode )
				return;
			EditSelectedElement();
			OnTemplateChanged( new EventArgs() );
		}

        #endregion

		/// <summary>
		/// Swaps width and height of the unlocked selected elements of picture-like types (Pic,
		/// Bmp, Stamp, Template); other types are left as they are.
		/// </summary>
		public void SwitchSelectedElementsOrientation()
		{
			int[] selItems = this.GetSelectedUnlockedElementIndices();
			for( int i = 0; i < selItems.Length; i++ )
			{
				TmplFileElement el = (TmplFileElement)m_elements[selItems[i]];
				if( el.Type == TmplFileElement.ElTypes.Pic || 
				    el.Type == TmplFileElement.ElTypes.Bmp ||
				    el.Type == TmplFileElement.ElTypes.Stamp ||
				    el.Type == TmplFileElement.ElTypes.Template )
				{
					SwitchElementOrientation(el);
				}
			}
		}

		/// <summary>
		/// Acts only when exactly one row is selected, and opens the editor that fits the element
		/// type.
		/// </summary>
		public void EditSelectedElement()
		{
			if( m_listElements.SelectedItems.Count != 1 )
				return;
			int index  = m_listElements.SelectedItems[0].Index;
			TmplFileElement el = (TmplFileElement)m_elements[index];
			if( el.Type == TmplFileElement.ElTypes.Txt )
				EditTextElement( el as TxtInstance );
			if( el.Type == TmplFileElement.ElTypes.RTFItem )
				EditRTFTextElement( el as RTFTextInstance );
			else if( el.Type == TmplFileElement.ElTypes.Pic ||
				el.Type == TmplFileElement.ElTypes.Bmp ||
				el.Type == TmplFileElement.ElTypes.Stamp ||
				el.Type == TmplFileElement.ElTypes.Template )
				EditElement(el);
		}

		protected void elementsCtl_DoubleClick( object sender, System.EventArgs e )
		{
			EditSelectedElement();
		}

		/// <summary>
		/// Leaves the cursor alone while a placement is pending; otherwise shows a resize arrow
		/// over a handle, a hand over an element, and the default cursor elsewhere.
		/// </summary>
		protected void SetPreviewCursor(int x, int y)
		{
			if( m_state != TmplFileElement.ElTypes.None )
				return;
			ResizeHandles whichHandle = default(ResizeHandles);
			if( GetDraggedResizeHandle( x, y, ref whichHandle ) != -1 )
				SetResizeCursor( whichHandle );
			else if( GetElementUnderPoint( x, y ) != -1 )
				m_form.Cursor = Cursors.Hand;
			else
				m_form.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The arrow is chosen by the corner alone, without regard to the element's rotation.
		/// </summary>
		protected void SetResizeCursor( ResizeHandles whichHandle )
		{
			if( whichHandle == ResizeHandles.TopLeft || whichHandle == ResizeHandles.BottomRight )
				m_form.Cursor = Cursors.SizeNWSE;
			else
				m_form.Cursor = Cursors.SizeNESW;
		}

		/// <summary>
		/// Snapping is active only when the grid checkbox (if assigned) and the snap checkbox are
		/// checked and at most one unlocked element is selected.
		/// </summary>
		public bool SnapToGrid()
		{
			if( m_gridCtl != null && !m_gridCtl.Checked )
				return false;
			if( !this.m_snapGridCtl.Checked )
				return false;
			if( GetSelectedUnlockedElementIndices().Length > 1 )
				return false;
			return true;
		}

		/// <summary>
		/// Turning the grid off also disables the grid size and snap controls, and the preview is
		/// repainted.
		/// </summary>
		public void gridCtl_Click(object sender, System.EventArgs e)
		{
			if( m_gridCtl == null )
					return;
			bool enable = m_gridCtl.Checked;
			this.m_gridHCtl.Enabled = enable;
			this.m_gridWCtl.Enabled = enable;
			this.m_snapGridCtl.Enabled = enable;
			m_previewPicture.Refresh();
		}

		/// <summary>
		/// Convenience form that passes the element's real geometry and rotation.
		/// </summary>
		public static PointF[] GetElementPointsReal(TmplFileElement el)
		{
            return GetElementPointsReal(el.LeftReal, el.TopReal, el.WidthReal, el.HeightReal, el.Rotate);
		}

        /// <summary>
        /// Returns the four corners of the rectangle rotated by rotate degrees about its centre:
        /// top-left, top-right, bottom-right, bottom-left before rotation. radius is half the
        /// diagonal and angle_1 the angle between the diagonal and the vertical. For left 0, top 0,
        /// width 4, height 2, rotation 0: radius √5, r·sin angle_1 = 2 and r·cos angle_1 = 1,
        /// giving (0,0), (4,0), (4,2), (0,2). Coordinates are rounded to _decimals.
        /// </summary>
        public static PointF[] GetElementPointsReal(double leftReal, double topReal, double widthReal, double heightReal, int rotate)
        {
            double angle =  ((double)rotate % 360)*Math.PI/180.0;
			double radius = Math.Sqrt(widthReal*widthReal/4.0 + heightReal*heightReal/4.0);
			double angle_1 = Math.Asin(widthReal/(2.0*radius));
			double centerX = leftReal + widthReal/2.0;
			double centerY = topReal + heightReal/2.0;		
			PointF[] pp = new PointF[] {
										  new PointF((float)Math.Round(centerX - radius * Math.Sin(angle_1 - angle), _decimals), 
										  (float)Math.Round(centerY - radius * Math.Cos(angle_1 - angle), _decimals)), 
										  new PointF((float)Math.Round(centerX + radius * Math.Cos(angle - Math.PI/2.0 +angle_1), _decimals), 
										  (float)Math.Round(centerY + radius * Math.Sin(angle - Math.PI/2.0 +angle_1), _decimals)),
										  new PointF((float)Math.Round(centerX + radius * Math.Sin(angle_1 - angle), _decimals), 
										  (float)Math.Round(centerY + radius * Math.Cos(angle_1 - angle), _decimals)),
										  new PointF((float)Math.Round(centerX - radius * Math.Cos(angle - Math.PI/2.0 + angle_1), _decimals),
										  (float)Math.Round(centerY - radius * Math.Sin(angle - Math.PI/2.0 +angle_1), _decimals)) };
			return pp;
        }

		/// <summary>
		/// Axis-aligned bounding box of the rotated corners; a 4×2 element at (0,0) rotated 90°
		/// gives the box (1,-1) with size 2×4.
		/// </summary>
		public static RectangleF GetElementAreaReal( TmplFileElement el )
		{
			PointF[] pp = GetElementPointsReal(el);
			double minX = Double.MaxValue, minY = Double.MaxValue, maxX = Double.MinValue, maxY = Double.MinValue;
			for(int i  = 0, n = pp.GetLength(0); i < n; i ++ )
			{
				minX = Math.Round( Math.Min(minX, pp[i].X), _decimals );
				minY =  Math.Round(Math.Min(minY, pp[i].Y), _decimals);
				maxX =  Math.Round(Math.Max(maxX, pp[i].X), _decimals);
				maxY =  Math.Round(Math.Max(maxY, pp[i].Y), _decimals);
			}
			return new RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY) );
		}

		/// <summary>
		/// Leftmost rotated corner, with ties broken by the smaller Y; grid snapping aligns this
		/// corner.
		/// </summary>
		protected static PointF GetElementLeftPointReal( TmplFileElement el )
		{
			int min = 0;
			PointF[] pp = GetElementPointsReal(el);
			for(int i  = 0, n = pp.GetLength(0); i < n; i ++ )
			{
				if( pp[min].X > pp[i].X )
				{
					min = i;
				}				
				else if( pp[min].X == pp[i].X )
				{
					if( pp[min].Y > pp[i].Y )
						min = i;
				}
			}
			return pp[min];
		}

		/// <summary>
		/// A position is legal when the rotated outline, drawn in pixels, overlaps the preview area
		/// inset by 2 px on each side at all, so an element may stick out past the paper as long as
		/// part of it stays inside.
		/// </summary>
		protected bool IsLegalElementPosition(double leftReal, double topReal, 
			double widthReal, double heightReal, int rotate)
		{
            Rectangle free_rectangle = new Rectangle(2, 2, m_previewPicture.Width - 4, m_previewPicture.Height - 4);
            // Region.IsEmpty needs a Graphics for its device context; it is disposed with the path
            // and region below.
            Graphics temp_graphics = this.m_previewPicture.CreateGraphics();            
            PointF[] pp = GetElementPointsReal(leftReal, topReal, widthReal, heightReal, rotate);
            GraphicsPath p = new GraphicsPath();
            p.AddLine(new Point(ToPixelW(pp[0].X), ToPixelH(pp[0].Y)), new Point(ToPixelW(pp[1].X), ToPixelH(pp[1].Y)));
            p.AddLine(new Point(ToPixelW(pp[1].X), ToPixelH(pp[1].Y)), new Point(ToPixelW(pp[2].X), ToPixelH(pp[2].Y)));
            p.AddLine(new Point(ToPixelW(pp[2].X), ToPixelH(pp[2].Y)), new Point(ToPixelW(pp[3].X), ToPixelH(pp[3].Y)));
            p.CloseFigure();
            Region region = new Region(p);
            region.Intersect(free_rectangle);
            bool result = !region.IsEmpty(temp_graphics);
            region.Dispose();
            p.Dispose();
            temp_graphics.Dispose();
            return result;                        
        }

		/// <summary>
		/// With add set, rotate is relative to the current angle. Barcode text allows only
		/// multiples of 90°. The new angle is stored only when the rotated position is legal, and
		/// the return value tells whether it was stored.
		/// </summary>
		public bool RotateElement(TmplFileElement el, int rotate, bool add)
		{
            bool result = true;
			if( add )
				rotate += el.Rotate;
			if( el is TxtInstance )
			{
				if(((TxtInstance)el).Barcode)
					result = (rotate % 90 == 0);
			}
			if( result )
				if( result = IsLegalElementPosition( el.LeftReal,  el.TopReal, el.WidthReal, el.HeightReal, rotate ) )
					el.Rotate = rotate;
				
			return result;
		}

		/// <summary>
		/// Two passes: first each unlocked selected element's target angle is tested and kept in
		/// locations, then all kept angles are applied. A barcode whose target is not a multiple of
		/// 90° is skipped and keeps its angle; an illegal target stops the first pass, leaving
		/// result false so nothing is applied. result holds the last test, so when no element was
		/// tested nothing changes.
		/// </summary>
		public void RotateSelectedElements(int rotate, bool add)
		{
			int[] items = this.GetSelectedUnlockedElementIndices();				
			bool result = false;
			int v = 0;
			ListDictionary locations = new ListDictionary();
			for( int i = 0; i < items.Length; i++ )
			{
				TmplFileElement el = (TmplFileElement)m_elements[items[i]];
				v = add ? el.Rotate + rotate : rotate;
				if( el is TxtInstance && ((TxtInstance)el).Barcode && v % 90 != 0 )
					continue;
				else
				{
					if( result = IsLegalElementPosition( el.LeftReal, el.TopReal, el.WidthReal, el.HeightReal, v ) )
					{
						locations.Add(el, v);
					}
					else
						break;
				}
			}
			if( result )
			{
				for( int i = 0; i < items.Length; i++ )
				{
					TmplFileElement el = (TmplFileElement)m_elements[items[i]];
					if( locations.Contains(el ) )
					{
						el.Rotate = (int)locations[el];    
					}
				}
				m_previewPicture.Refresh();				
			}
		}

		/// <summary>
		/// Moves all unlocked selected elements by a pixel step converted to paper units, all or
		/// nothing; it returns false when any target is illegal or no unlocked element is selected.
		/// </summary>
		protected bool MoveSelElements(int stepX, int stepY)
		{
			double stepXReal = ToRealW( stepX );
			double stepYReal = ToRealH( stepY );
			bool result = false;
			bool snap_to_grid = SnapToGrid();
			double leftReal = 0;
			double topReal = 0;
			ListDictionary locations = new ListDictionary();
			int[] items = GetSelectedUnlockedElementIndices();				
			for( int i = 0; i < items.Length; i++ )
			{
				TmplFileElement el = (TmplFileElement)m_elements[items[i]];
				leftReal = el.LeftReal + stepXReal;
				topReal =  el.TopReal + stepYReal;
				// Snapping rounds the new top-left to the nearest grid multiple: with a 0.5 grid,
				// 1.37 becomes (int)(2.74 + 0.5) × 0.5 = 1.5.
				if( snap_to_grid )
				{
					leftReal = (int)( leftReal/GrigRealW + 0.5 )*GrigRealW;
					topReal =  (int)( topReal/GrigRealH + 0.5 )*GrigRealH;
				}
				if( result = IsLegalElementPosition( leftReal, topReal, el.WidthReal, el.HeightReal, el.Rotate ) )
				{
					locations.Add( el, new PointF( (float)leftReal, (float)topReal ) );
				}
				else
					break; 
			}
			if( result )
			{
				for( int i = 0; i < items.Length; i++ )
				{
					TmplFileElement el = (TmplFileElement)m_elements[items[i]];
					if( locations.Contains(el ) )
					{
						SetElementTopLeft(el, ((PointF)locations[el]).X, ((PointF)locations[el]).Y);
						// The list row shows position or size text, so it is refreshed after each
						// element moves.
						SetElementTextOnCtl(el);
					}
				}
				m_previewPicture.Refresh();
			}
			return result;
		}

		/// <summary>
		/// Works on a copy shifted so its leftmost corner lands on the nearest grid point, and
		/// accepts it only when the whole bounding box then stays within the paper, a stricter test
		/// than IsLegalElementPosition. left and top are written only on success.
		/// </summary>
		protected bool GetSnapToGridLoc( TmplFileElement element, ref double left, ref double top )
		{
			bool snap = false;
			PointF pt = GetElementLeftPointReal(element);
		
			double round = (int)(pt.X/GrigRealW + 0.5)*GrigRealW;
			double roundy = (int)(pt.Y/GrigRealH + 0.5)*GrigRealH;
			TmplFileElement el = new TmplFileElement();
			el.Copy(element);
			el.LeftReal -= (pt.X - round);
			el.TopReal -= (pt.Y - roundy);
			RectangleF elRect = TemplateVisualEditor.GetElementAreaReal(el);
			bool mouse_in = elRect.Left >= 0 && elRect.Right <= WidthReal &&
				elRect.Top >= 0 && elRect.Bottom <= HeightReal;
			if( snap = mouse_in )
			{
				left = el.LeftReal;
				top = el.TopReal;
			}
			return snap;
		}

		/// <summary>
		/// Moves the element to its snapped position when GetSnapToGridLoc accepts one, and reports
		/// whether it did.
		/// </summary>
		public bool SnapElToGrid(TmplFileElement el)
		{
			bool result = false;
			double left = 0;
			double top = 0;
			if( result = GetSnapToGridLoc( el, ref left, ref top ) )
				SetElementTopLeft( el, left, top );
			return result;
		}

		/// <summary>
		/// Renumbers composite items 1, 2, 3 … in list order, so indices stay consecutive after
		/// deletions.
		/// </summary>
		protected void RefreshCompositeItemsIndex()
		{
			int i = 1;
			TmplFileElement el;
			for( int k = 0; k < m_elements.Count; k ++ )
			{
				el = (TmplFileElement)m_elements[k];
				if( el.Type == TmplFileElement.ElTypes.CompositeItem )
				{
					((CompositeInstance)el).Index = i++;
				}
			}
		}

        /// <summary>
        /// Sets each element's Number to its list position plus one and moves the next free number
        /// past the end.
        /// </summary>
        public void RefreshElementsEnumeration()
        {
            for (int i = 0; i < m_elements.Count; i++)
                ((TmplFileElement)m_elements[i]).Number = i+1;
            m_lastElNumber = m_elements.Count+1;
        }

		/// <summary>
		/// Resizes one rectangle in its own rotated frame while the corner opposite the dragged
		/// handle stays fixed on the page. centerX/centerY first hold that fixed corner; the new
		/// top-left is then rebuilt from it. Unrotated, with l=1, t=1, w=4, h=2 and a TopLeft step
		/// of (1, 0.5), the fixed corner is (5,3), the size becomes 3×1.5 and the top-left (2,1.5).
		/// The refs change only when the size exceeds the handle size, stays below twice the paper
		/// and the position is legal.
		/// </summary>
		protected bool ResizeElement(ResizeHandles resizeHandle, double stepX, double stepY, bool keepProp,
						ref double l, ref double t, ref double w, ref double h, int r )
		{
			bool result = false;
			double cl = l, ct = t, cw = w, ch = h;
			double angle = ((double)r % 360)*Math.PI/180.0;
            // The height-to-width ratio, rounded, that keeps proportions when keepProp is set: the
            // new height is the new width times this ratio.
            double ratio = Math.Round(h/w,_decimals);
			double angle_1, c, centerX, centerY;
			switch (resizeHandle)
			{
				case ResizeHandles.TopLeft:
					// Here angle_1 holds the diagonal length and c its direction after rotation.
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c = Math.Asin(ch/angle_1) + angle;
					centerX = cl + cw/2.0 + 0.5*angle_1*Math.Cos(c);
					centerY = ct + ch/2.0 + 0.5*angle_1*Math.Sin(c);
					cw  -= stepX;
                    if (keepProp)
                        ch = cw * ratio;
                    else
					    ch -= stepY;
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c = Math.Asin(ch/angle_1) + angle;
					cl = centerX - 0.5*angle_1*Math.Cos(c) - cw/2.0;
					ct = centerY - 0.5*angle_1*Math.Sin(c) - ch/2.0;
					break;
				case ResizeHandles.TopRight:
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					// For the top handles the diagonal runs from the fixed bottom-left up to the
					// dragged corner, hence the subtraction, and dragging the top edge down
					// shrinks the height.
					c =  angle - Math.Asin(ch/angle_1);
					centerX =  cl + cw/2.0 - 0.5*angle_1*Math.Cos(c);
					centerY =  ct + ch/2.0 - 0.5*angle_1*Math.Sin(c);
					cw  += stepX;
                    if (keepProp)
                        ch = cw * ratio;
                    else
					    ch -= stepY;
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c = angle - Math.Asin(ch/angle_1);
					cl = centerX + 0.5*angle_1*Math.Cos(c) - cw/2.0;
					ct = centerY + 0.5*angle_1*Math.Sin(c) - ch/2.0;
					break;
				case ResizeHandles.BottomRight:
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c = Math.Asin(ch/angle_1) + angle;
					centerX =  cl + cw/2.0 - 0.5*angle_1*Math.Cos(c);
					centerY = ct + ch/2.0 - 0.5*angle_1*Math.Sin(c);
					cw  += stepX;
                    if (keepProp)
                        ch = cw * ratio;
                    else
					    ch += stepY;
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c = Math.Asin(ch/angle_1) + angle;
					cl = centerX + 0.5*angle_1*Math.Cos(c) - cw/2.0;
					ct = centerY + 0.5*angle_1*Math.Sin(c) - ch/2.0;
					break;
				case ResizeHandles.BottomLeft:
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c =  angle - Math.Asin(ch/angle_1);
					centerX = cl + cw/2.0 + 0.5*angle_1*Math.Cos(c);
					centerY =  ct + ch/2.0 + 0.5*angle_1*Math.Sin(c);
					cw  -= stepX;
                    if (keepProp)
                        ch = cw * ratio;
                    else
					    ch += stepY;
					angle_1 = Math.Sqrt(cw*cw+ch*ch);
					c =  angle - Math.Asin(ch/angle_1);
					cl = centerX - 0.5*angle_1*Math.Cos(c) - cw/2.0;
					ct = centerY - 0.5*angle_1*Math.Sin(c) - ch/2.0;
					break;
			}
			cl = Math.Round(cl, _decimals);
			ct = Math.Round(ct, _decimals);
			cw = Math.Round(cw, _decimals);
			ch = Math.Round(ch, _decimals);
			if( cw > ToRealW(_resize_handle) && ch > ToRealH(_resize_handle) )
			{
				if( result = ( cw < 2*WidthReal && ch < 2*HeightReal ) )
					if( result = this.IsLegalElementPosition(cl, ct, cw, ch, r ) )
				{
					l = cl;
					t = ct;
					w = cw;
					h = ch;
				}
			}
			return result;
		}

		/// <summary>
		/// Composite items all share one size, so every composite item is resized by the same step.
		/// All are tested first and any failure stops the loop with nothing changed; then the
		/// picture height left after the text area and offset must still exceed the handle size
		/// before the sizes are applied and copied into CompositeInstance's shared values.
		/// </summary>
		protected bool ResizeCompositElements(ResizeHandles resizeHandle, double step_X, double step_Y, bool keepProp)
		{
			bool result = false;
			TmplFileElement el = null;
			double l = 0, t = 0, w = 0, h = 0;
			for( int i = 0; i < m_elements.Count; i++ )
			{
				el = (TmplFileElement)m_elements[i];
				if( el.Type != TmplFileElement.ElTypes.CompositeItem )
					continue;
				l = el.LeftReal;
				t = el.TopReal;
				w = el.WidthReal;
				h = el.HeightReal;
				if( !(result = this.ResizeElement(resizeHandle, step_X, step_Y, keepProp, ref l, ref t, ref w, ref h, el.Rotate)) )
					break;
			}
			if( result )
			{
				// h and w come from the last composite item tested, which works because all of
				// them share one size.
				if( result = (h - CompositeInstance.TextAreaHeightReal - CompositeInstance.TextYOffsetReal > ToRealH(_resize_handle)) )
				{
					for( int i = 0; i < m_elements.Count; i++ )
					{
						el = (TmplFileElement)m_elements[i];
						if( el.Type != TmplFileElement.ElTypes.CompositeItem )
							continue;
						l = el.LeftReal;
						t = el.TopReal;
						w = el.WidthReal;
						h = el.HeightReal;
						this.ResizeElement(resizeHandle, step_X, step_Y, keepProp, ref l, ref t, ref w, ref h, el.Rotate);          
						el.LeftReal = l;
						el.Left = ToPixelW( l );
						el.TopReal = t;
						el.Top = ToPixelH( t );
						el.WidthReal = w;
						el.Width = ToPixelW( w );
						el.HeightReal = h;
						el.Height = ToPixelH( h );
						this.SetElementTextOnCtl( el );
					}
					CompositeInstance.PictureHeightReal  = h - CompositeInstance.TextAreaHeightReal - 
						CompositeInstance.TextYOffsetReal;
					CompositeInstance.PictureWidthReal  = w;
					CompositeInstance.PictureHeight = ToPixelH( CompositeInstance.PictureHeightReal );
					CompositeInstance.PictureWidth = ToPixelW( CompositeInstance.PictureWidthReal );
				}
			}
			return result;
		}

        /// <summary>
        /// Sets the shared composite sizes directly: element height is picture + text area +
        /// offset. Each composite item is tested at its current position first, and any illegal one
        /// leaves everything unchanged and returns false.
        /// </summary>
        public bool ResizeCompositElements(double PictureWidthReal, double PictureHeightReal,
                        double TextAreaHeightReal, double TextYOffsetReal)
        {
            double width = PictureWidthReal;
            double height = PictureHeightReal + TextAreaHeightReal + TextYOffsetReal;
            TmplFileElement el;
            for (int i = 0; i < m_elements.Count; i++)
            {
                el = (TmplFileElement)m_elements[i];
                if (el.Type != TmplFileElement.ElTypes.CompositeItem)
                    continue;
                if (!IsLegalElementPosition(el.LeftReal, el.TopReal, width, height, el.Rotate))
                {
                    return false;
                }
            }
            CompositeInstance.PictureHeightReal = PictureHeightReal;
            CompositeInstance.PictureWidthReal = PictureWidthReal;
            CompositeInstance.TextAreaHeightReal = TextAreaHeightReal;
            CompositeInstance.TextYOffsetReal = TextYOffsetReal;
            CompositeInstance.PictureHeight = ToPixelH(CompositeInstance.PictureHeightReal);
            CompositeInstance.PictureWidth = ToPixelW(CompositeInstance.PictureWidthReal);
            CompositeInstance.TextAreaHeight = ToPixelH(CompositeInstance.TextAreaHeightReal);
            CompositeInstance.TextYOffset = ToPixelH(CompositeInstance.TextYOffsetReal);
            for (int i = 0; i < m_elements.Count; i++)
            {
                el = (TmplFileElement)m_elements[i];
                if (el.Type != TmplFileElement.ElTypes.CompositeItem)
                    continue;
                el.WidthReal = width;
                el.Width = ToPixelW(width);
                el.HeightReal = height;
                el.Height = ToPixelH(height);
                SetElementTextOnCtl(el);
            }
            return true;
        }

        /// <summary>
        /// Turns a pixel drag step into a step in the element's own frame and resizes either the
        /// composite items or every unlocked selected non-composite element by it, all or nothing.
        /// A locked base element refuses at once.
        /// </summary>
        protected bool ResizeElement(int baseItem, ResizeHandles resizeHandle, int stepX, int stepY, bool keepProp)
		{
			bool result = false;
			TmplFileElement el = (TmplFileElement)m_elements[baseItem];
			if( el.EditType == EditTypes.ReadOnly || el.EditType == EditTypes.FixedSize )
				return result;
			double xx = 0, yy = 0;
			double angle = ((double)el.Rotate % 360)*Math.PI/180.0;
			// Keeping proportions uses the larger step component as the width change; for the
			// TopRight and BottomLeft handles the vertical component is negated, since moving up
			// at those corners grows the element.
			if( keepProp )
			{
				switch (resizeHandle)
				{
					case ResizeHandles.TopLeft:
					case ResizeHandles.BottomRight:
						xx = ToRealW(Math.Abs(stepX) > Math.Abs(stepY) ? stepX : stepY );
						break;
					case ResizeHandles.TopRight:
					case ResizeHandles.BottomLeft:
						xx = ToRealW(Math.Abs(stepX) > Math.Abs(stepY) ? stepX : -stepY );
						break;
				}
				// A proportional step that rounds to zero would change nothing, so it is reported
				// as no resize.
				if( Math.Round(xx, 4) == 0 )
					return false;
			}
			else
			{
				// Rotates the screen step into the element's frame: with 90° rotation, a 5 px move
				// down gives a width step of ToRealH(5) and no height step.
				xx = ToRealW(stepX)*Math.Cos(angle) +
				ToRealH(stepY)*Math.Sin(angle);            
				yy = ToRealH(stepY)*Math.Cos(angle) -
				ToRealW(stepX)*Math.Sin(angle);
			}
			if( el.Type == TmplFileElement.ElTypes.CompositeItem )
			{
				result = this.ResizeCompositElements( resizeHandle, xx, yy, keepProp );
			}
			else
			{                
				double l = el.LeftReal, t = el.TopReal, w = el.WidthReal, h = el.HeightReal;
				int[] items = this.GetSelectedUnlockedElementIndices();	
				for( int i = 0; i < items.Length; i++ )
				{
					el = (TmplFileElement)m_elements[items[i]];
					if( el.Type == TmplFileElement.ElTypes.CompositeItem )
						continue;
					l = el.LeftReal;
					t = el.TopReal;
					w = el.WidthReal;
					h = el.HeightReal;
					if( !(result = ResizeElement(resizeHandle, xx, yy, keepProp, ref l, ref t, ref w, ref h, el.Rotate)) )
						break;
				}
				if( result )
				{
					for( int i = 0; i < items.Length; i++ )
					{
						el = (TmplFileElement)m_elements[items[i]];
						if( el.Type == TmplFileElement.ElTypes.CompositeItem )
							continue;
						l = el.LeftReal;
						t = el.TopReal;
						w = el.WidthReal;
						h = el.HeightReal;
						this.ResizeElement(resizeHandle, xx, yy, keepProp, ref l, ref t, ref w, ref h, el.Rotate);          
						el.LeftReal = l;
						el.Left = ToPixelW( l );
						el.TopReal = t;
						el.Top = ToPixelH( t );
						el.WidthReal = w;
						el.Width = ToPixelW( w );
						el.HeightReal = h;
						el.Height = ToPixelH( h );
						this.SetElementTextOnCtl( el );
					}
				}
			}
			return result;
		}


		/// <summary>
		/// Tests the unrotated pixel boxes of the selected elements only.
		/// </summary>
		protected bool IsMouseOnSelElement(int x, int y)
		{
			for( int i = 0; i < this.m_elements.Count; i ++ )
			{
				TmplFileElement el = (TmplFileElement)m_elements[i];
				if( m_listElements.Items[i].Selected )
				{
					if( x >= el.Left && x <= el.Left + el.Width && y >= el.Top && y <= el.Top + el.Height )
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Converts the point into the frame of each unlocked selected element and tests the four
		/// _resize_handle squares at its corners; when several match, the element with the highest
		/// Order wins. whichHandle is written only when a handle is found, which is why callers
		/// reset it first.
		/// </summary>
		protected int GetDraggedResizeHandle(int cX, int cY, ref ResizeHandles whichHandle)
		{
			int item = -1;
			ResizeHandles w = ResizeHandles.TopLeft;
			int max = -1;
			TmplFileElement el = null;
			int x = cX;
			int y = cY;
			int[] items = this.GetSelectedUnlockedElementIndices();	
			for( int i = 0; i < items.Length; i ++ )
			{
				el = (TmplFileElement)m_elements[items[i]];
				x = cX;
				y = cY;
				RelativePointByElement(el,  ref x, ref y);		
				if (x >= 0 && x <= _resize_handle && y >= 0 && y <= _resize_handle)
				{
					if( max < el.Order )
					{
						max = el.Order;
						w = ResizeHandles.TopLeft;
						item = items[i];
					}
				}
				else if (x >= el.Width - _resize_handle && x <= el.Width && y >= 0 && y <= _resize_handle)
				{
					if( max < el.Order )
					{
						max = el.Order;
						w = ResizeHandles.TopRight;
						item = items[i];
					}
				}
				else if (x >= el.Width - _resize_handle && x <= el.Width && y >= el.Height - _resize_handle && y <= el.Height)
				{
					if( max < el.Order )
					{
						max = el.Order;
						w = ResizeHandles.BottomRight;
						item = items[i];
					}
				}
				else if (x >= 0 && x <= _resize_handle && y >= el.Height - _resize_handle && y <= el.Height)
				{
					if( max < el.Order )
					{
						max = el.Order;
						w = ResizeHandles.BottomLeft;
						item = items[i];
					}
				}
			}
			if( item!=-1)
				whichHandle = w;
			return item;
		}

		/// <summary>
		/// Converts a preview pixel point into the element's own unrotated frame, with the origin
		/// at its rotated top-left corner. The corner offset (Right, Top) is found first; the point
		/// is moved relative to it, and the vector is then turned back by the rotation using its
		/// polar angle. Unrotated, the offsets are 0 and the result is simply x - Left, y - Top.
		/// </summary>
		public static void RelativePointByElement( TmplFileElement el, ref int x, ref int y )		
		{			
			double angle = ((double)el.Rotate % 360)*Math.PI/180.0;
			double radius = Math.Sqrt(el.Width*el.Width/4.0 + el.Height*el.Height/4.0);
			double angle_1 = 0;
			if( radius != 0 )
			{
				angle_1 = Math.Acos(el.Height/(2*radius));
				// If Acos returns NaN, the corner offset falls back to using the rotation alone.
				if( double.IsNaN(angle_1))
					angle_1 = -angle;
				else
					angle_1 -= angle;			
			}
			else
			{
				angle_1 = -angle;
			}
	
			int Right = (int)Math.Round((double)(el.Width/2.0 - radius * Math.Sin(angle_1)), 0 );
			int Top = (int)Math.Round((double)(el.Height/2.0 - radius * Math.Cos(angle_1)), 0 );
			x = x - (el.Left + Right);
			y = y - (el.Top + Top);
			if( x != 0 || y != 0 )
			{
				radius = Math.Sqrt((double)(x*x) + (double)(y*y));
				// Acos gives an angle in 0..π, so points above the origin (y < 0) take 2π minus it
				// to recover the full angle before the rotation is removed.
				if( !double.IsNaN( angle_1= Math.Acos(x/radius) ) )
				{
					if( y < 0 )
						angle_1 = 2*Math.PI - angle_1;
					angle_1 -= angle;
				}
				else
				{
					angle_1 = -angle;
				}
				x = (int)Math.Round(radius * Math.Cos(angle_1));
				y = (int)Math.Round(radius * Math.Sin(angle_1));
			}
		}

		/// <summary>
		/// Hit test in the element's frame with tolerance t, accepting x from -t to width + 2t and
		/// y likewise. Non-barcode text without auto font size is also hit inside its drawn text
		/// area (drawArea), offset by the element's Left and Top.
		/// </summary>
		public static bool ElementUnderPoint( TmplFileElement el, int x, int y, int t )
		{
			bool found = false;
			RelativePointByElement(el, ref x, ref y);

			found = x >= -t && x <= el.Width+2*t && y >= -t && y <= el.Height+2*t;
            if (!found)
            {
                if (el.Type == TmplFileElement.ElTypes.Txt)
                {
                    TxtInstance te = (TxtInstance)el;
                    if (!te.Barcode && !te.AutoFontSize)
                    {
                        if (te.drawArea != Rectangle.Empty)
                            found = x >= te.drawArea.Left - el.Left && x <= te.drawArea.Right - el.Left && y >= te.drawArea.Top - el.Top && y <= te.drawArea.Bottom - el.Top;
                    }
                }
            }
			return found;
		}

		public static bool ElementUnderPoint( TmplFileElement el, int x, int y )
		{
			return ElementUnderPoint(el, x, y, 0);
		}

		/// <summary>
		/// True when the point, in the element's frame, lies within radius pixels of the
		/// bottom-right corner, with the distance rounded to the nearest pixel.
		/// </summary>
		public static bool PointInRightLowerCornerOfElement(TmplFileElement el, int x, int y, int radius )
		{
			RelativePointByElement(el, ref x, ref y);
			return radius >= (int)( Math.Sqrt( Math.Pow(el.Width - x, 2) + Math.Pow(el.Height - y, 2)) + 0.5 );
		}

		/// <summary>
		/// Returns the list index of the topmost element (highest Order) under the point, or -1
		/// when none is hit; on equal Order the first in the list is kept.
		/// </summary>
		protected int GetElementUnderPoint(int x, int y)
		{
			TmplFileElement index = null;
			TmplFileElement el = null;
			for( int i = 0; i < m_elements.Count; i ++ )
			{
				if( ElementUnderPoint((TmplFileElement)m_elements[i], x, y) )
				{
					el = ((TmplFileElement)m_elements[i]);			
					if( index == null )
					{
						index = el;
					}
					else
					{
						if( el.Order > index.Order )
							index = el;
					}
				}
			}
			return index == null ? -1 : m_elements.IndexOf(index);
		}

		/// <summary>
		/// Shows the text dialog preset with text, then places, sizes, snaps and adds the element
		/// at the click. In template-maker mode the new text starts as a barcode and its text field
		/// is disabled. Returns the new index, or -1 on cancel or failed placement.
		/// </summary>
		public int AddTextElement(int x, int y, string text)
		{
			int index = -1;  
			AddTextDialog dialog = new AddTextDialog( m_database, 
				true,  this.m_useTemplateMakerMenu, 
				m_showSegmentDynamicMenu ? m_segment != string.Empty : false,
				m_segment,
				m_allowSegmentClassDynamicText,
				m_allowSegmentPersonDynamicText );
			dialog.EnableText = !this.m_useTemplateMakerMenu;
			dialog.m_textEl = new TxtInstance();
			dialog.m_textEl.Text = text;
			dialog.m_textEl.Font = new Font(dialog.textCtl.Font, dialog.textCtl.Font.Style);
			dialog.m_textEl.ForeColor = dialog.textCtl.ForeColor;
			dialog.m_textEl.BackColor = dialog.textCtl.BackColor;
			dialog.m_textEl.Barcode = this.m_useTemplateMakerMenu;
			if( dialog.ShowDialog() == DialogResult.OK )
			{
				TxtInstance te = dialog.m_textEl;
				te.Left = x;
				te.Top = y;
				if( this.SetElementLocation( te ) )
				{
					if( this.SnapToGrid() )
						this.SnapElToGrid(te);
					index = this.AddElement(te);
				}
			}
			return index;
		}

        public int AddTextElement(int x, int y)
		{
			return AddTextElement(x, y, string.Empty);
		}

		public void EditTextElement()
		{
			if( m_listElements.SelectedItems.Count == 1 )
			{
				if( m_elements[m_listElements.SelectedItems[0].Index] is TxtInstance )
				{
					EditTextElement(m_elements[m_listElements.SelectedItems[0].Index] as TxtInstance);
				}
			}
			
		}

		/// <summary>
		/// ReadOnly text is not editable. Barcodes always go to the text dialog; plain text is
		/// turned into an RTF element in template-maker mode and uses the text dialog otherwise.
		/// </summary>
		public void EditTextElement(TxtInstance te)
		{
			if( te.EditType == EditTypes.ReadOnly )
				return;
			if( te.Barcode )
			{
				this.EditTxtElement(te);
			}
			else
			{
				if( m_useTemplateMakerMenu )
				{
					Txt2Rtf(te);
				}
				else
				{
					this.EditTxtElement(te);
				}
			}
		}

		/// <summary>
		/// The dialog edits a copy. Its rotation is applied through RotateElement, and when that
		/// refuses, the copy is given back the old angle so the Copy below cannot bring in an
		/// illegal one.
		/// </summary>
		public void EditTxtElement(TxtInstance te)
		{
			AddTextDialog dialog = new AddTextDialog( m_database, true, 
				m_useTemplateMakerMenu, 
				m_showSegmentDynamicMenu ? m_segment != string.Empty : false,
				m_segment,
				m_allowSegmentClassDynamicText,
				m_allowSegmentPersonDynamicText);
			dialog.EnableText = !this.m_useTemplateMakerMenu;
			dialog.m_textEl = new TxtInstance();
			dialog.m_textEl.Copy(te);
			if( dialog.ShowDialog() == DialogResult.Cancel )
				return;
			if( !RotateElement( te, dialog.m_textEl.Rotate, false ) )
				dialog.m_textEl.Rotate = te.Rotate;
			te.Copy(dialog.m_textEl);
			SetElementTextOnCtl(te);
			m_previewPicture.Refresh();
		}

		private string ToVisibleText(string source)
		{
			return source.Replace(_delim, _standart_delim); 
		}

		/// <summary>
		/// Any alignment other than left, center or right maps to center.
		/// </summary>
		private HorizontalAlignment ToHorizontalAlignment(TextAlignTypes alignment)
		{
            if (alignment == TextAlignTypes.Left)
				return HorizontalAlignment.Left; 
            else if (alignment == TextAlignTypes.Center)
				return HorizontalAlignment.Center; 
            else if (alignment == TextAlignTypes.Right)
				return HorizontalAlignment.Right; 
			return HorizontalAlignment.Center; 
		}

		/// <summary>
		/// Swaps a plain text element for an RTF element with the same geometry, opacity, lock and
		/// order, before the dialog opens, so live previews draw the new element. Each Preview
		/// updates its text and clears the cached bitmap. On cancel the RTF element is removed and
		/// the original is added again at the end of the list with a fresh Order.
		/// </summary>
		public void Txt2Rtf(TxtInstance te)
		{
			TextFormatDlgEx dlgEx = CreateTextFormatDlgEx();
			dlgEx.AutoFontSize = te.AutoFontSize;
			dlgEx.SetText( ToVisibleText(te.Text), te.Font, te.ForeColor, te.BackColor, ToHorizontalAlignment(te.Alignment) );
			RTFTextInstance element = new RTFTextInstance();
			element.Text = dlgEx.RTFTextBlock_CPP;
			element.AutoFont = te.AutoFontSize;
			element.Left = te.Left;
			element.Top = te.Top;
			element.Width = te.Width;
			element.Height = te.Height;
			element.LeftReal = te.LeftReal;
			element.TopReal = te.TopReal;
			element.WidthReal = te.WidthReal;
			element.HeightReal = te.HeightReal;
			element.Opacity = te.Opacity;
			element.EditType = te.EditType;
			element.Order = te.Order;
			DeleteElement(te);
			AddElement(element);
			dlgEx.Preview +=
				m_eventHandler = 
				delegate(object sender, EventArgs e) {
					element.AutoFont = dlgEx.AutoFontSize;
					element.Text = dlgEx.RTFTextBlock_CPP;
					element.PreviweBitmap = null;
					if( TemplateChanged != null )
						OnTemplateChanged(new EventArgs());
				}
				;
			if (dlgEx.ShowDialog() == DialogResult.OK)
			{
				element.AutoFont = dlgEx.AutoFontSize;
				element.Text = dlgEx.RTFTextBlock_CPP;
				element.PreviweBitmap = null;
				m_previewPicture.Refresh();
			}
			else
			{
				DeleteElement(element);
				AddElement(te);
			}
			dlgEx.Preview -= m_eventHandler;
		}

		/// <summary>
		/// Barcode size comes from ElementPaint; other text is measured with the preview's Graphics
		/// at the current dpi and capped at the preview size. Real values are then derived from the
		/// pixel geometry, and the element is snapped if snapping is on. Returns true.
		/// </summary>
		public bool SetTxtElSize(TxtInstance element)
		{
			Size size;
			if( element.Barcode )
			{
				size = ElementPaint.GetBarcodeElementSize(element);
			}
			else
			{
				Graphics graphics = m_previewPicture.CreateGraphics();
				size = ElementPaint.CalcultateNewTexElementSize(graphics, (int)(m_dpi + 0.5), element);
				size.Width = Math.Min(size.Width, m_previewPicture.Width);
				size.Height = Math.Min(size.Height, m_previewPicture.Height);
				graphics.Dispose();
			}
			element.LeftReal = ToRealW(element.Left);
			element.TopReal = ToRealH(element.Top);
			element.Width = size.Width;
			element.WidthReal =  ToRealW(size.Width);
			element.Height = size.Height;
			element.HeightReal =  ToRealH(size.Height);
			if( SnapToGrid() )
				SnapElToGrid(element);
			return true;
		}

		/// <summary>
		/// Dynamic text options are shown only when a database is assigned; segment text
		/// additionally needs the segment menu flag and a non-blank segment.
		/// </summary>
		private TextFormatDlgEx CreateTextFormatDlgEx()
		{
			TextFormatDlgEx result = TextFormatDlgEx.CreateDialog();
			result.Database = this.m_database;
			result.SegmentName = m_segment;
			if( result.ShowDynamicText = ( m_database != null ) )
			{
				result.ShowSegmentDynamicText = (m_showSegmentDynamicMenu ? m_segment.Trim() != string.Empty : false);
				result.AllowClassContent = m_allowSegmentClassDynamicText;
				result.AllowPersonContent = m_allowSegmentPersonDynamicText;
				result.IsAlbumEnvOnly = (m_templateType == TemplateSingleTypes.AlbumPage);
			}
			return result;
		}

		/// <summary>
		/// The element starts at the press point, a third of the preview wide and a third of that
		/// high: a 600 px preview gives 200×66 px.
		/// </summary>
		private RTFTextInstance CreateNewRTFTextInstance(string rtfTextBlock, bool autoFontSize)
		{
			RTFTextInstance result = new RTFTextInstance();
			result.Left = m_mouseDownPoint.X;
			result.LeftReal = ToRealW(m_mouseDownPoint.X);
			result.Top = m_mouseDownPoint.Y;
			result.TopReal = ToRealH(m_mouseDownPoint.Y);
			result.Width = m_previewPicture.Width/3;
			result.WidthReal =  ToRealW(result.Width);
			result.Height = result.Width/3;
			result.HeightReal =  ToRealH(result.Height);
			result.AutoFont = autoFontSize;
			result.Text = rtfTextBlock;
			if( SnapToGrid() )
				SnapElToGrid(result);
			return result;
		}

        /// <summary>
        /// Screen pixels to inches at the screen dpi, rounded to 4 places: 192 px at 96 dpi gives
        /// 2.0.
        /// </summary>
        private static double ScreenPixelXToInch(int x)
        {
            return (double)Math.Round((float)x/ElementPaint.ScreenDpiX, 4);
        }
        
        private static double ScreenPixelYToInch(int y)
        {
            return (double)Math.Round((float)y/ElementPaint.ScreenDpiY, 4);
        }

        private static SizeF ScreenPixelToInch(Size size)
        {
            return new SizeF((float)ScreenPixelXToInch(size.Width), (float)ScreenPixelYToInch(size.Height));
        }

		private static SizeF ScreenPixelToCm(Size size)
		{
			return new SizeF((float)MeasureUnit.InchToCm(ScreenPixelXToInch(size.Width)), (float)MeasureUnit.InchToCm(ScreenPixelYToInch(size.Height)));
		}

		/// <summary>
		/// The element is created before the dialog but enters m_elements only on the first Preview
		/// or on OK, and the index captured by the handler is what is returned. Size comes from the
		/// dialog's text area converted to the current unit, with height scaled by 1.2: 192×48 px
		/// at 96 dpi in inches gives 2.0 × 0.6. On cancel an element already added by a preview is
		/// deleted and -1 is returned.
		/// </summary>
		public int AddRTFTextElement(int x, int y, string text)
		{
			int index = -1;  
			TextFormatDlgEx dlgEx = CreateTextFormatDlgEx();
			dlgEx.SetText(text, new Font("Arial", 12), Color.Black, Color.Empty, HorizontalAlignment.Center);
			RTFTextInstance element = CreateNewRTFTextInstance(dlgEx.RTFTextBlock_CPP, false);
			dlgEx.Preview +=
				m_eventHandler = 
				delegate(object sender, EventArgs e) {
					element.Text = dlgEx.RTFTextBlock_CPP;
					element.AutoFont = dlgEx.AutoFontSize;
                    SizeF size = m_unit == UnitTypes.Cm ? ScreenPixelToCm(dlgEx.TextAreaPixelSize) : ScreenPixelToInch(dlgEx.TextAreaPixelSize);
                    element.WidthReal = size.Width;
                    element.Width = ToPixelW(size.Width);
                    element.HeightReal = 1.2*size.Height;
                    element.Height = ToPixelH(1.2*size.Height);
                    if( m_elements.IndexOf(element) < 0 )
                    {
                        index = this.AddElement(element);
                    }
                    else
                    {
                        element.PreviweBitmap = null;
                    }
                    if( TemplateChanged != null )
                        OnTemplateChanged(new EventArgs());
                }
				;
			if (dlgEx.ShowDialog() == DialogResult.OK)
			{
				element.Text = dlgEx.RTFTextBlock_CPP;
				element.AutoFont = dlgEx.AutoFontSize;
                SizeF size = m_unit == UnitTypes.Cm ? ScreenPixelToCm(dlgEx.TextAreaPixelSize) : ScreenPixelToInch(dlgEx.TextAreaPixelSize);
                element.WidthReal = size.Width;
                element.Width = ToPixelW(size.Width);
                element.HeightReal = 1.2*size.Height;
                element.Height = ToPixelH(1.2*size.Height);
                if( this.m_elements.IndexOf(element) < 0 )
                {
                    index = this.AddElement(element);
                }
                else
                {
                    element.Selected = true;
                    this.m_previewPicture.Refresh();
                }
			}
			else
			{
				if( this.m_elements.IndexOf(element) >= 0 )
				{
					DeleteElement(element);
					index = -1;
				}
			}			
			dlgEx.Preview -= m_eventHandler;
			return index;
		}

		/// <summary>
		/// ReadOnly elements are skipped. A clone taken before the dialog lets Cancel undo the live
		/// preview changes, and the element is restored only if it actually differs from the clone.
		/// </summary>
		public void EditRTFTextElement(RTFTextInstance element)
		{
			if( element.EditType == EditTypes.ReadOnly )
				return;
			RTFTextInstance oldElement = element.Clone() as RTFTextInstance;
			TextFormatDlgEx dlgEx = CreateTextFormatDlgEx();
			dlgEx.AutoFontSize = element.AutoFont;
			dlgEx.RTFTextBlock_CPP = element.Text;
			dlgEx.Preview += 
				m_eventHandler =  delegate(object sender, EventArgs e) {
					element.AutoFont = dlgEx.AutoFontSize;
					element.Text = dlgEx.RTFTextBlock_CPP;
					element.PreviweBitmap = null;
					if( TemplateChanged != null )
						OnTemplateChanged(new EventArgs());
				}
				;
			if (dlgEx.ShowDialog() == DialogResult.OK)
			{
				element.AutoFont = dlgEx.AutoFontSize;
				element.Text = dlgEx.RTFTextBlock_CPP;
				element.PreviweBitmap = null;
				SetElementTextOnCtl(element);
				m_previewPicture.Refresh();
			}
			else
			{
				if( !oldElement.CompareTo(element) )
				{
					element.Copy(oldElement);
					m_previewPicture.Refresh();
				}
			}	
			dlgEx.Preview -= m_eventHandler;
		}
		
		protected PicInstance SetPicElementSize( PicInstance pe, int Left, int Top, int Width, int Height )
		{
			pe.Left =  Left;
			pe.LeftReal =  ToRealW(Left);
			pe.Top = Top;
			pe.TopReal = ToRealH(Top);
			pe.Width = Width;
			pe.WidthReal =  ToRealW(Width);
			pe.Height = Height;
			pe.HeightReal =  ToRealH(Height);
			return pe;
		}

		/// <summary>
		/// Real values are the source: the pixel fields are derived from them with the current
		/// scale. A null element passes through unchanged.
		/// </summary>
		protected TmplFileElement SetElementCommonPropeties(TmplFileElement element, 
			double left, double top, double width, double height, 
			int rotate, string effect )
		{
			if(element != null)
			{
				element.LeftReal= left;
				element.Left= ToPixelW( left );
				element.TopReal = top;
				element.Top = ToPixelH( top );
				element.WidthReal = width;
				element.Width = ToPixelW( width );
				element.HeightReal = height;
				element.Height = ToPixelH( height );
				element.Rotate = rotate;				
				element.Effect = effect;
			}
			return element;
		}

		protected TmplFileElement CreateElement(TmplFileElement.ElTypes elType, 
			double left, double top, double width, double height, int rotate, string effect )
		{
			return SetElementCommonPropeties(TmplFileElement.CreateElement(elType), 
				left, top, width, height, rotate, effect);
		}

		/// <summary>
		/// Opens the properties dialog preset with the click point in paper units; effects and
		/// frames are off for Frame templates. The picture is created unrotated with the chosen
		/// size, mask and frame settings, then placed by SetElementLocation, which may clamp it to
		/// the preview. An illegal position shows an error and returns -1.
		/// </summary>
		public int AddPicElement(int x, int y)
		{
			int index = -1;
			ElementCommonPropertiesDlg dlg = new ElementCommonPropertiesDlg();
			dlg.m_unit = this.m_unit;
			dlg.m_CX = ToRealW( x );
			dlg.m_CY = ToRealH( y );
			dlg.EnableEffect = !(m_templateType == TemplateSingleTypes.Frame);
			dlg.EnableFrame = !(m_templateType == TemplateSingleTypes.Frame);
			if( dlg.ShowDialog() != DialogResult.OK )
				return index;
			double left = dlg.m_CX;
			double top = dlg.m_CY;
			double width = dlg.m_picW;
			double height = dlg.m_picH;
			int rotate = 0;
			string effect = dlg.m_effect;
			if( IsLegalElementPosition(left, top, width, height, rotate))
			{
				PicInstance el = (PicInstance)CreateElement(TmplFileElement.ElTypes.Pic, left, top, width, height, rotate, effect );
				el.Mask = dlg.m_mask;
				if( ( el.FrameName = dlg.m_frame ) != string.Empty )
				{
					el.FrameBorder = dlg.m_frameBorder;
					el.FrameBorderColor = dlg.m_frameBorderColor;
					el.FrameBorderAutoTrim = dlg.m_frameBorderAutoTrim;
					el.FrameMethod = dlg.m_frameMethod;
					el.TransparentColor = dlg.m_frameTrasparentColor;
				}
				SetElementLocation( el );
				if( SnapToGrid() )
					SnapElToGrid(el);
				index = this.AddElement(el);
			}
			else
			{
				MessageBox.Show(ApplicationTexts.Global.Text(8031), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return index;
		}

		/// <summary>
		/// ReadOnly elements are editable only when they are Bmp or Stamp. The dialog shows the
		/// bounding box top-left, not LeftReal/TopReal, and on OK that box corner is kept while
		/// size and rotation change: for a 4×2 element at 90° with box left 1, left = 1 + 2/2 - 4/2
		/// = 0.
		/// </summary>
		public void EditElement(TmplFileElement element)
		{
			if( element.EditType == EditTypes.ReadOnly )
			{
                if (element.Type != TmplFileElement.ElTypes.Bmp && element.Type != TmplFileElement.ElTypes.Stamp)
					return;
			}
			RectangleF area = GetElementAreaReal(element);
			ElementCommonPropertiesDlg dlg = new ElementCommonPropertiesDlg();
			// Size editing is offered only to elements with Write or None edit type, and the sizes
			// list only to pictures.
			if( dlg.EnableSize = ( element.EditType == EditTypes.Write || element.EditType == EditTypes.None ) )
				dlg.m_showSizesList = (element.Type == TelbeLia.Files.TmplFileElement.ElTypes.Pic);
			dlg.Database = m_database;
			dlg.m_unit = this.m_unit;
			dlg.m_picW = element.WidthReal;
			dlg.m_picH = element.HeightReal;
			dlg.m_CX = area.Left;
			dlg.m_CY = area.Top;
			dlg.m_rotate = element.Rotate;
			dlg.NewElement = false;
			if( this.m_templateType == TemplateSingleTypes.Frame )
				dlg.EnableEffect = dlg.EnableFrame = dlg.EnableMask = false;
			else if( this.m_templateType == TemplateSingleTypes.Special )
			{					
				if( element.Type == TmplFileElement.ElTypes.Pic )
					dlg.EnableEffect = dlg.EnableFrame = dlg.EnableMask = !m_bBgIsFrame;
				else
				{
                    dlg.EnableFrame = (element.Type == TmplFileElement.ElTypes.Pic);
					dlg.EnableEffect = dlg.EnableMask = !(element.Type == TmplFileElement.ElTypes.Template);
				}
			}
			else
			{
				if( element.Type == TmplFileElement.ElTypes.Pic )
					dlg.EnableEffect = dlg.EnableFrame = dlg.EnableMask = true;
				else if( element.Type == TmplFileElement.ElTypes.Bmp || 
					element.Type == TmplFileElement.ElTypes.Stamp )
				{
					dlg.EnableFrame = false;
					dlg.EnableMask = dlg.EnableEffect = 
					element.EditType != EditTypes.ReadOnly && 
						!(element.EditType == EditTypes.FixedSize);
				}
				else
					dlg.EnableEffect = dlg.EnableFrame = dlg.EnableMask = false;
			}
			if( dlg.EnableMask )
			{
				dlg.m_mask = element.Mask;
			}
			if( dlg.EnableEffect )
				dlg.m_effect = element.Effect;
			if( dlg.EnableFrame )
			{
				// Every branch above turns EnableFrame on only for Pic elements, so this cast
				// meets only pictures.
				PicInstance el = (PicInstance)element;
				if( ( dlg.m_frame = el.FrameName ) != string.Empty )
				{
					dlg.m_frameBorder = el.FrameBorder;
					dlg.m_frameBorderColor = el.FrameBorderColor;
					dlg.m_frameBorderAutoTrim = el.FrameBorderAutoTrim;
					dlg.m_frameMethod = el.FrameMethod;
					dlg.m_frameTrasparentColor = el.TransparentColor;
				}
			}
			if( dlg.ShowDialog() == DialogResult.OK )
			{
				string effect = dlg.EnableEffect ? dlg.m_effect : string.Empty;
				if( dlg.AllowResize )
				{
					area = GetElementAreaReal(new TmplFileElement(){LeftReal=0, TopReal=0, WidthReal=dlg.m_picW, HeightReal=dlg.m_picH, Rotate=element.Rotate});
					double left = dlg.m_CX + area.Width/2.0 - dlg.m_picW/2.0;
					double top = dlg.m_CY + area.Height/2.0 - dlg.m_picH/2.0;
					double width = dlg.m_picW;
					double height = dlg.m_picH;
					if(!IsLegalElementPosition(left, top, width, height, element.Rotate ))
					{
						MessageBox.Show(ApplicationTexts.Global.Text(8031), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					SetElementCommonPropeties(element, left, top, width, height, element.Rotate, effect );
				}
				else
				{
					// Without resizing, only the rotation and effect are applied; a refused
					// rotation shows the error and leaves the element unchanged.
					if( !RotateElement( element, dlg.m_rotate, false ) ) 
					{
						MessageBox.Show(ApplicationTexts.Global.Text(8031), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					element.Effect = effect;
				}
				if( dlg.EnableFrame )
				{
					PicInstance el = (PicInstance)element;
					if( ( el.FrameName = dlg.m_frame ) != string.Empty )
					{
						el.FrameBorder = dlg.m_frameBorder;
						el.FrameBorderColor = dlg.m_frameBorderColor;
						el.FrameBorderAutoTrim = dlg.m_frameBorderAutoTrim;
						el.FrameMethod = dlg.m_frameMethod;
						el.TransparentColor = dlg.m_frameTrasparentColor;
					}
				}
				if( dlg.EnableMask )
				{
					element.Mask = dlg.m_mask;
				}
				if( SnapToGrid() )
					SnapElToGrid(element);
				SetElementTextOnCtl(element);
			}
			// The preview is repainted on cancel too.
			m_previewPicture.Refresh();
		}

		/// <summary>
		/// Swaps width and height while keeping the bounding box top-left: an unrotated 4×2 element
		/// at (1,1) becomes 2×4 at (1,1). An illegal result is ignored.
		/// </summary>
		public void SwitchElementOrientation(TmplFileElement element)
		{
			RectangleF area = GetElementAreaReal(element);
			double x1 = area.Left;
			double y1 = area.Top;
			area = GetElementAreaReal(new TmplFileElement(){LeftReal=0, TopReal=0, WidthReal=element.HeightReal, HeightReal=element.WidthReal, Rotate=element.Rotate});
			double width = element.HeightReal;
			double height = element.WidthReal;
			double left = x1 + area.Width/2.0 - width/2.0;
			double top = y1 + area.Height/2.0 - height/2.0;
			if( IsLegalElementPosition(left, top, width, height, element.Rotate ) )
			{
				SetElementCommonPropeties(element, left , top, width, height, element.Rotate, element.Effect );
				m_previewPicture.Refresh();
			}
		}

		public int AddBmpElement(int x, int y)
		{
			return AddGeneralBmpElement(x, y, new BmpInstance());
		}

		public int AddStampElement(int x, int y)
		{
			return AddGeneralBmpElement(x, y, new StampInstance());
		}

		/// <summary>
		/// Shows the open dialog until a file other than the sample image is chosen, and returns
		/// its path, or "" on cancel.
		/// </summary>
		public string PresetSelectPictureDlg(bool jpgAsDefault)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = m_clipartFolder;
			dlg.RestoreDirectory = true;
			if( jpgAsDefault )
			{
				dlg.DefaultExt = ".jpg";
				dlg.FileName = "*.jpg";
				dlg.Filter = ApplicationTexts.Global.Text(931) + "|*.jpg;*.jpeg|" + ApplicationTexts.Global.Text(933) + "|*.*";
			}
			else
			{
				dlg.DefaultExt = ".bmp";
				dlg.FileName = "*.bmp";
				dlg.Filter = ApplicationTexts.Global.Text(938) + "|*.bmp|" + ApplicationTexts.Global.Text(933) + "|*.*";
			}
			dlg.FilterIndex = 1;
			while (true)
			{
				if( dlg.ShowDialog() == DialogResult.Cancel )
					return "";
				if( Path.GetFileName(dlg.FileName) == SAMPLE_IMAGE_NAME )
					MessageBox.Show(ApplicationTexts.Global.Text(8013), ApplicationTexts.Global.Text(2));
				else
					return dlg.FileName;
			}
		}

		/// <summary>
		/// Asks for a bitmap file; on a choice the element is placed freely at the click, sized
		/// from the image, snapped and added. Returns its index or -1.
		/// </summary>
		public int AddGeneralBmpElement(int x, int y, BmpInstance el)
		{
			int index = -1;
			el.Path = this.PresetSelectPictureDlg(false);
			if( el.Path != string.Empty)
			{
				el.AutoX = LocationTypes.Free;
				el.AutoY = LocationTypes.Free;
				el.Left = x;
				el.Top = y;
				if( this.SetElementLocation(el) )
				{
					if( SnapToGrid() )
						this.SnapElToGrid(el);
					index = this.AddElement(el);
				}
			}
			return index;
		}

		/// <summary>
		/// Loads the image from bytes read into memory, so the Image does not keep the file open.
		/// The longer side gets a quarter of the paper width, e.g. 20 cm paper and an 800×400 image
		/// give 5 × 2.5, a 400×800 image 2.5 × 5. Any failure shows a message and returns false;
		/// the wait cursor is reset on both paths.
		/// </summary>
		protected bool SetBmpLocation(BmpInstance el)
		{
			m_form.Cursor = Cursors.WaitCursor;
			bool result = true;
			try
			{
				MemoryStream stream = new MemoryStream(File.ReadAllBytes(el.Path));
				el.Image = Image.FromStream(stream);

				if( el.Transparent )
					(el.Image as Bitmap).MakeTransparent(el.TransparentColor);
				System.GC.Collect();
				double aspectRatio = (double)(el.Image.Width)/((double)el.Image.Height);
				if( aspectRatio > 1 )
				{
					el.WidthReal = (double)m_paperWCtl.Value/4.0;
					el.HeightReal =	el.WidthReal/aspectRatio;
				}
				else
				{
					el.HeightReal = (double)m_paperWCtl.Value/4.0;
					el.WidthReal = el.HeightReal*aspectRatio;
				}
				el.Width = ToPixelW( el.WidthReal );
				el.Height = ToPixelW( el.HeightReal );
				el.AutoW = ImageSizeTypes.Original;
				el.AutoH = ImageSizeTypes.Original;
			}
			catch( Exception error )
			{
				Debug.WriteLine(error.Message);
				MessageBox.Show(ApplicationTexts.Global.Text(8016), ApplicationTexts.Global.Text(2));
				m_form.Cursor = Cursors.Default;
				return false;
			}
			m_form.Cursor = Cursors.Default;
			return result;
		}

		/// <summary>
		/// A new block is a fifth of the preview in each dimension, placed at the click.
		/// </summary>
		public int AddBlockElement(int x, int y)
		{
			BlockInstance el = new BlockInstance();
			el.Left = x;
			el.Top = y;
			el.Width = (int)(m_previewPicture.Width/5.0);
			el.Height = (int)(m_previewPicture.Height/5.0);
			this.SetElementLocation( el );
			if( SnapToGrid() )
				SnapElToGrid(el);
			return this.AddElement(el);
		}

		/// <summary>
		/// A new enlarge area starts at the page corner with a fifth of the preview size.
		/// </summary>
		public int AddEnlargeElement()
		{
			LargeInstance el = new LargeInstance();
			el.Left = 0;
			el.Top = 0;
			el.Width = (int)(m_previewPicture.Width/5.0);
			el.Height = (int)(m_previewPicture.Height/5.0);
			this.SetElementLocation( el );
			if( SnapToGrid() )
				SnapElToGrid(el);
			return this.AddElement(el);
		}

		/// <summary>
		/// Text elements are sized by SetTxtElSize. Other elements are positioned in pixels:
		/// bitmaps load their image first, AutoY and Max sizing are applied, and the box is clamped
		/// into the preview. Real values are derived from the result. Returns false only when a
		/// bitmap fails to load.
		/// </summary>
		public bool SetElementLocation(TmplFileElement te)
		{
			if( te.Type == TmplFileElement.ElTypes.Txt )
			{
				return this.SetTxtElSize((TxtInstance)te);
			}
			else
			{
				if(  te.Type == TmplFileElement.ElTypes.Bmp || te.Type == TmplFileElement.ElTypes.Stamp )
				{
					if( !this.SetBmpLocation((BmpInstance)te) )
						return false;
				}
				double left = 0;
				double w = m_previewPicture.Width;
				if( m_elements.Count > 0)
				{
					TmplFileElement grid = (TmplFileElement)m_elements[0];
					if( grid.Type == TmplFileElement.ElTypes.Grid )
					{
						left = grid.Left;
						w = grid.Left + grid.Width;
					}
				}
				if( te.AutoY == LocationTypes.TopLeft )
				{
					if( te.Type == TmplFileElement.ElTypes.Txt )
						te.Top = 1;
					else
						te.Top = 0;
				}
				else if( te.AutoY == LocationTypes.Middle )
				{
					// Middle placement centers the element vertically in the preview.
					te.Top = (m_previewPicture.Height - te.Height ) /2;
				}
				else if( te.AutoY == LocationTypes.BottomRight )
				{
					if( te.Type == TmplFileElement.ElTypes.Txt )
						te.Top = m_previewPicture.Height - te.Height - 1;
					else
						te.Top = m_previewPicture.Height - te.Height;
				}
				if( te.Type == TmplFileElement.ElTypes.Bmp )
				{
					if( te.AutoW == ImageSizeTypes.Max )
					{
						te.Left = 0;
						te.Width = m_previewPicture.Width;
					}
					if( te.AutoH == ImageSizeTypes.Max )
					{
						te.Top = 0;
						te.Height = m_previewPicture.Height;
					}
				}
                // An element running past the right edge is shifted left; one that then starts
                // before 0 (wider than the preview) is put at 0 and made exactly as wide as the
                // preview. With a 400 px preview, a 100 px element at Left 350 moves to 300. The
                // same applies vertically.
                if (te.Left + te.Width > m_previewPicture.Width)
                    te.Left = m_previewPicture.Width - te.Width;
                if (te.Left < 0)
                {
                    te.Left = 0;
                    te.Width = m_previewPicture.Width;
                }
                if (te.Top + te.Height > m_previewPicture.Height)
                    te.Top = m_previewPicture.Height - te.Height;
                if (te.Top < 0)
                {
                    te.Top = 0;
                    te.Height = m_previewPicture.Height;
                }
				te.LeftReal = ToRealW( te.Left );
				te.WidthReal =  ToRealW( te.Width );
				te.TopReal =  ToRealH( te.Top );
				te.HeightReal =  ToRealH( te.Height );
				return true;
			}
		}

		/// <summary>
		/// Formats with up to two decimals, e.g. [1.5x2.25].
		/// </summary>
		public string GetElementLocationAsString( TmplFileElement el )
		{
			return	String.Format("[{0:0.##}x{1:0.##}]", el.LeftReal, el.TopReal );
		}

		public string GetElementSizesAsString( TmplFileElement el )
		{
			return	String.Format("[{0:0.##}x{1:0.##}]", el.WidthReal, el.HeightReal );
		}

		public string GetPicElementText( PicInstance el )
		{
			string result = GetElementSizesAsString( el );
			if( el.Effect != string.Empty )
				result += " , " + el.Effect;
			if( el.FrameName != string.Empty )
				result += " , " + el.FrameName;
			return result;
		}

		public string GetTemplateElementText( TemplateInstance el )
		{
			string result = GetElementSizesAsString( el ) + " , " + el.Name;
			if( el.Effect != string.Empty )
				result += " , " + el.Effect;
			return result;
		}

		public string GetGeneralBmpElementText( BmpInstance el )
		{
			string result = System.IO.Path.GetFileName(el.Path);
			if( el.Effect != string.Empty )
				result += " , " + el.Effect;
			return result;
		}

		/// <summary>
		/// Shared RichTextBox used only to turn RTF into plain text for the list's detail column;
		/// it is shared by all editor instances.
		/// </summary>
		private static RichTextBox m_richTextBox = new RichTextBox();

		/// <summary>
		/// Fills the ListView row at the element's list index: column 0 names the type, column 1
		/// shows details. The element must already be in m_elements with a matching row. For
		/// composite items every composite row is refreshed, since they share one size, and the
		/// index of the last one is returned.
		/// </summary>
		public int SetElementTextOnCtl( TmplFileElement el )
		{
			ListViewItem sItem = this.m_listElements.Items[m_elements.IndexOf(el)];
				if( el.Type == TmplFileElement.ElTypes.Grid )
				{
					sItem.Text = ApplicationTexts.Global.Text(8517);
					sItem.SubItems[1].Text  = this.GetElementSizesAsString( el );
				}
				else if( el.Type == TmplFileElement.ElTypes.Txt )
				{
					TxtInstance te = (TxtInstance)el;
					sItem.Text = te.Barcode ? ApplicationTexts.Global.Text(8519) : ApplicationTexts.Global.Text(8518);
					sItem.SubItems[1].Text = te.Text;
				}
				else if( el.Type == TmplFileElement.ElTypes.RTFItem )
				{
					m_richTextBox.Rtf = ((RTFTextInstance)el).Text;
					sItem.Text = ApplicationTexts.Global.Text(8518);
					sItem.SubItems[1].Text = m_richTextBox.Text;
				}
				else if( el.Type == TmplFileElement.ElTypes.Bmp )
				{
					sItem.Text = ApplicationTexts.Global.Text(8520);
					sItem.SubItems[1].Text = GetGeneralBmpElementText( (BmpInstance)el );
				}
				else if( el.Type == TmplFileElement.ElTypes.Stamp )
				{
					sItem.Text = ApplicationTexts.Global.Text(8521);
					sItem.SubItems[1].Text = GetGeneralBmpElementText( (BmpInstance)el );
				}
				else if( el.Type == TmplFileElement.ElTypes.Enlarge )
				{
					sItem.Text = ApplicationTexts.Global.Text(8522);
					sItem.SubItems[1].Text = GetElementSizesAsString( el );
				}
				else if( el.Type == TmplFileElement.ElTypes.Pic )
				{
					sItem.Text = ApplicationTexts.Global.Text(8523);
					sItem.SubItems[1].Text = this.GetPicElementText( (PicInstance)el ); 
				}
				else if( el.Type == TmplFileElement.ElTypes.Template )
				{
					sItem.Text = ApplicationTexts.Global.Text(8524);
					sItem.SubItems[1].Text = 
						this.GetTemplateElementText( (TemplateInstance)el ); 
				}
				else if( el.Type == TmplFileElement.ElTypes.CompositeItem )
				{
					for( int k = 0; k < m_elements.Count; k ++ )
					{
						if( ((TmplFileElement)m_elements[k]).Type == TmplFileElement.ElTypes.CompositeItem )
						{
							sItem = this.m_listElements.Items[k];
							sItem.Text = ApplicationTexts.Global.Text(8525);
							sItem.SubItems[1].Text = GetElementSizesAsString( (TmplFileElement)m_elements[k] ); 
						}
					}
				}
			return sItem.Index;
		}

		public int SetElementTextOnCtl( int index )
		{
			return SetElementTextOnCtl( (TmplFileElement)m_elements[index] );
		}

		public int AddElementToCtl(int index)
		{
			return InsertElementToCtl( (TmplFileElement)m_elements[index] );
		}

        
        public int AddElementToCtl(TmplFileElement el)
        {
            return InsertElementToCtl(el);
        }


		public int InsertElementToCtl(int index)
		{
			return InsertElementToCtl( (TmplFileElement)m_elements[index] );
		}

        /// <summary>
        /// Gives the element the next Number and inserts a blank row at its list index, then fills
        /// it; the element must already be in m_elements.
        /// </summary>
        public int InsertElementToCtl(TmplFileElement el)
        {
            el.Number = m_lastElNumber++;
            int index = m_elements.IndexOf(el);
            m_listElements.Items.Insert(index, new ListViewItem(new string[] { string.Empty, string.Empty }));
            SetElementTextOnCtl(el);
            return index;
        }


		public void ClearElements()
		{
			m_elements.Clear();
			this.m_listElements.Items.Clear();
			m_lastElNumber = 1;
		}


        /// <summary>
        /// Removes only the first Enlarge element found.
        /// </summary>
        public void DeleteEnlargeElement()
        {
            for (int i = 0; i < m_elements.Count; i++)
            {
                TmplFileElement el = (TmplFileElement)m_elements[i];
                if (el.Type == TmplFileElement.ElTypes.Enlarge)
                {
                    DeleteElement(i);
                    return;
                }
            }
        }


        /// <summary>
        /// Closes the gap in the Order sequence by lowering every higher Order by one (0,1,2 with 1
        /// deleted becomes 0,1), then removes the element and its row at the same index. Composite
        /// items need AllowDeleteCompositeItem. An index out of range returns false.
        /// </summary>
        public bool DeleteElement(int index)
		{
			bool result = false;
			if( result = (index >= 0 && index < m_elements.Count ) )
			{
				if( ((TmplFileElement)m_elements[index]).Type == TmplFileElement.ElTypes.CompositeItem )
				{
					if( !AllowDeleteCompositeItem )
						return false;
				}
			    int order = ((TmplFileElement)m_elements[index]).Order;
			    for (int i = 0; i < m_elements.Count; i++)
			    {
				    if (((TmplFileElement)m_elements[i]).Order > order) ((TmplFileElement)m_elements[i]).Order -= 1; 
			    }
				m_elements.RemoveAt(index);
				this.m_listElements.Items.RemoveAt(index);
				if( index == this.m_firstSelectionIndex )
				{
					m_firstSelectionIndex = -1;
				}
			}
			return result;
		}

		public bool DeleteElement(TmplFileElement el)
		{
			return this.DeleteElement(this.m_elements.IndexOf(el));
		}

		public int AddElement(TmplFileElement el)
		{
			return AddElement(el, true, false);
		}

		public int AddElement(TmplFileElement el, bool select)
		{
			return AddElement(el, select, false);
		}

		/// <summary>
		/// Appends the element at the top of the stack (Order = index), adds its row and sets
		/// selection, then raises the locked elements back above it with SendToFront.
		/// </summary>
		public int AddElement(TmplFileElement el, bool selected, bool keepSelection)
		{
			int index = m_elements.Add(el);
		    el.Order = index;
			this.AddElementToCtl(el);
            if (!keepSelection)
				this.m_listElements.SelectedItems.Clear();
			this.m_listElements.Items[index].Selected = selected;
			SendToFront(GetReadonlyElementIndices());
			return index;
		}

		/// <summary>
		/// Adds an element and its row without touching Order or the selection, as used when
		/// filling the editor from existing data.
		/// </summary>
		public int AddElementToEditor(TmplFileElement el)
		{
			int index = m_elements.Add(el);
			AddElementToCtl(el);
			return index;
		}


		public void SelectAllElements( bool select )
		{
            foreach (ListViewItem item in m_listElements.Items)
                item.Selected = select;
		}

		/// <summary>
		/// Deletes the unlocked selected elements after confirmation; Frame templates allow no
		/// deletion. A Special template must keep at least one picture or one background template,
		/// so deletion stops with a warning before removing the last one: with 1 photo and 0
		/// templates, deleting the photo warns and stops. Numbers are then renumbered and composite
		/// indices refreshed if needed.
		/// </summary>
		protected void SingleFileTemplateElemetsDelete()
		{
			int[] items = this.GetSelectedUnlockedElementIndices();
			if( m_templateType == TemplateSingleTypes.Frame )
				return;
			if( items.Length == 0 )
				return;
			bool delCompositeItem = false;
			int photosCount = 0, backgCount = 0;
			// Check on number of photos for special
			for( int k = 0; k < m_elements.Count; k ++ )
			{
				if( ((TmplFileElement)m_elements[k]).Type == TmplFileElement.ElTypes.Pic )
					photosCount ++;
				else if( ((TmplFileElement)m_elements[k]).Type == TmplFileElement.ElTypes.Template )
					backgCount ++;
			}
			if( MessageBox.Show( ApplicationTexts.Global.Text(8045), ApplicationTexts.Global.Text(9),
				MessageBoxButtons.YesNo ) == DialogResult.No )
				return;
			// Walks the selection from its last entry, so each removal shifts only rows already
			// handled, given that ListView reports selected indices in ascending order.
			for( int k = items.Length - 1; k >= 0; k -- )
			{
				int index = items[k];
				if( m_templateType == TemplateSingleTypes.Special )
				{
					if( ((TmplFileElement)m_elements[index]).Type == TmplFileElement.ElTypes.Pic )
					{
						if( --photosCount == 0 && backgCount == 0 )
						{
							MessageBox.Show(ApplicationTexts.Global.Text(8046), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;
						}
					}
					else if( ((TmplFileElement)m_elements[index]).Type == TmplFileElement.ElTypes.Template )
					{
						if( --backgCount == 0 && photosCount == 0 )
						{
							MessageBox.Show(ApplicationTexts.Global.Text(8047), ApplicationTexts.Global.Text(2), MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;
						}
					}
				}
				if( ((TmplFileElement)m_elements[index]).Type == TmplFileElement.ElTypes.CompositeItem )
					delCompositeItem = true;
				this.DeleteElement( index );
			}
			this.RefreshElementsEnumeration();
			if( m_elements.Count == 0 )
			{
				m_lastElNumber = 1;
			}
			if( delCompositeItem )
				this.RefreshCompositeItemsIndex();
			if(TemplateChanged!=null)
			OnTemplateChanged(new EventArgs());
			else m_previewPicture.Refresh();
		}

		/// <summary>
		/// Same confirmation and back-to-front deletion for multi-file templates, except that the
		/// Grid element is kept.
		/// </summary>
		protected void MultipleFileTemplateElemetsDelete()
		{
			int[] items = this.GetSelectedUnlockedElementIndices();
			if( items.Length == 0 )
				return;
			if( MessageBox.Show( ApplicationTexts.Global.Text(8045), ApplicationTexts.Global.Text(9),
				MessageBoxButtons.YesNo ) == DialogResult.No )
				return;
			for( int k = items.Length - 1; k >= 0; k -- )
			{
				int index = items[k];
				if( ((TmplFileElement)m_elements[index]).Type != TmplFileElement.ElTypes.Grid )
					this.DeleteElement( index );
			}
			if( m_elements.Count == 0 )
			{
				m_lastElNumber = 1;
			}
			if(TemplateChanged!=null)
				OnTemplateChanged(new EventArgs());
			else m_previewPicture.Refresh();
		}

		public void AddBitmap( string clipartFolder )
		{
			this.m_clipartFolder = clipartFolder;
			AddElClick(TmplFileElement.ElTypes.Bmp, "Bg.cur");
		}

		public void AddStamp( string clipartFolder )
		{
			this.m_clipartFolder = clipartFolder;
			AddElClick(TmplFileElement.ElTypes.Stamp, "Stamp.cur");
		}

		public void AddBitmap()
		{
			this.m_clipartFolder = string.Empty;
			AddElClick(TmplFileElement.ElTypes.Bmp, "Bg.cur");
		}

		public void AddStamp()
		{
			this.m_clipartFolder = string.Empty;
			AddElClick(TmplFileElement.ElTypes.Stamp, "Stamp.cur");
		}

		protected void addPicBtn_Click(object sender, System.EventArgs e)
		{
			AddElClick(TmplFileElement.ElTypes.Pic, "Pic.cur");
		}

		protected void addTxtBtn_Click(object sender, System.EventArgs e)
		{
			AddElClick(TmplFileElement.ElTypes.Txt, "Text.cur" );
		}

        protected void rtfTextButton_Click(object sender, System.EventArgs e)
		{
			AddElClick(TmplFileElement.ElTypes.RTFItem, "Text.cur" );
		}

		protected void addBitmapBtn_Click(object sender, System.EventArgs e)
		{
			AddBitmap();
		}

		protected void addStampBtn_Click(object sender, System.EventArgs e)
		{
			AddStamp();
		}

		protected void addBlockBtn_Click(object sender, System.EventArgs e)
		{
			AddElClick(TmplFileElement.ElTypes.Block, "Bg.cur");
		}

		public void addTemplateBtn_Click(object sender, System.EventArgs e)
		{
			if( this.m_templateElType != TemplateElementType.None )
				AddElClick(TmplFileElement.ElTypes.Template, "Template.cur");
			else
				m_state = TmplFileElement.ElTypes.None;
		}

		protected void selBtn_Click(object sender, System.EventArgs e)
		{
			m_state = TmplFileElement.ElTypes.None;
			m_form.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Arms the next left press to place an element of the given type and shows that type's
		/// cursor.
		/// </summary>
		protected void AddElClick(TmplFileElement.ElTypes state, string cursorName)
		{
			m_state = state;		
			m_form.Cursor = GetCursor( m_state );
		}

		/// <summary>
		/// Text shows the barcode cursor in template-maker mode; Enlarge shares the picture cursor;
		/// any other state gets the default cursor.
		/// </summary>
		private Cursor GetCursor( TelbeLia.Files.TmplFileElement.ElTypes state )
		{
			Cursor cursor = null;
			if( state == TelbeLia.Files.TmplFileElement.ElTypes.RTFItem )
				cursor = _text_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Txt )
				cursor = m_useTemplateMakerMenu ? _barcode_cursor : _text_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Bmp )
				cursor = _bg_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Pic )
				cursor = _pic_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Stamp )
				cursor = _stamp_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Enlarge )
				cursor = _pic_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Block )
				cursor = _block_cursor;
			else if( state == TelbeLia.Files.TmplFileElement.ElTypes.Template )
				cursor = _template_cursor;
			else 
				cursor = Cursors.Default;
			return cursor;
		}


		/// <summary>
		/// For the host's key processing: Delete deletes only when the preview, the list or one of
		/// the arrow-related buttons has focus; other keys go to ProcessArrowKeys. Returns whether
		/// the key was handled.
		/// </summary>
		public bool ProcessDialogKey(Keys keyData)
		{
			bool result = false;
			if( result = ( keyData == Keys.Delete ))
			{
				if( result = this.m_previewPicture.Focused || this.m_listElements.Focused || this.ArrowKeysOn())
					delBtn_Click(null, null);
			}
			else
			{
				result = ProcessArrowKeys(keyData);
			}
			return result;
		}

		protected void elementsCtl_KeyDown(object sender, KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Delete )
				delBtn_Click(null, null);
		}

		/// <summary>
		/// Shift+arrow resizes each unlocked selected element by 1 px from its bottom-right handle
		/// (Shift+Ctrl keeps proportions); a plain arrow moves the selection by 1 px. It needs a
		/// selection or focus on an arrow-related control.
		/// </summary>
		protected bool ProcessArrowKeys(Keys keyData)
		{
			if (!this.ArrowKeysOn() && m_listElements.SelectedItems.Count == 0 )
				return false;
			int stepX = 1, stepY = 1;
			int stepXsize = 0, stepYsize = 0;
			bool keepProportions = false;
			if( keyData == (Keys.Right|Keys.Shift) )
			{
				stepXsize = stepX;
				keepProportions = false;
			}
			else if( keyData == (Keys.Right|Keys.Shift|Keys.Control) )
			{
				stepXsize = stepX;
				keepProportions = true;
			}
			else if( keyData == (Keys.Left|Keys.Shift) )
			{
				stepXsize = stepX * -1;
				keepProportions = false;
			}
			else if( keyData == (Keys.Left|Keys.Shift|Keys.Control) )
			{
				stepXsize = stepX * -1;
				keepProportions = true;
			}
			else if ( keyData == (Keys.Down|Keys.Shift) )
			{
				stepYsize = stepY;
				keepProportions = false;
			}
			else if ( keyData == (Keys.Down|Keys.Shift|Keys.Control) )
			{
				stepYsize = stepY;
				keepProportions = true;
			}
			else if ( keyData == (Keys.Up|Keys.Shift) )
			{
				stepYsize = stepY * -1;
				keepProportions = false;
			}
			else if ( keyData == (Keys.Up|Keys.Shift|Keys.Control) )
			{
				stepYsize = stepY * -1;
				keepProportions = true;
			}
			if( stepXsize != 0 || stepYsize != 0 )
			{
				int[] items = this.GetSelectedUnlockedElementIndices();		
				int index = 0;
				for( int i = 0; i < items.Length; i ++ )
				{
					if( this.ResizeElement(index = items[i], ResizeHandles.BottomRight, stepXsize, stepYsize, keepProportions ) )
						SetElementTextOnCtl((TmplFileElement)m_elements[index]);
				}
				this.m_listElements.Refresh();
				this.m_previewPicture.Refresh();
				return true;
			}
			else
			{
				stepXsize = stepYsize = 0;
				if( keyData == Keys.Left )
					stepXsize = stepX * -1;
				else if( keyData == Keys.Right )
					stepXsize = stepX;
				else if( keyData == Keys.Up )
					stepYsize = stepY * -1;
				else if( keyData == Keys.Down )
					stepYsize = stepY;
				bool refresh = false;
				// refresh becomes true only when an arrow was pressed and MoveSelElements then
				// succeeded.
				if( refresh = stepXsize != 0 || stepYsize != 0 ) 
				{
					if( (refresh = MoveSelElements(stepXsize, stepYsize )) )
					{
						if( TemplateChanged != null )
						{
							OnTemplateChanged( new EventArgs() );
						}
					}
				}
				return refresh;
			}
		}

		/// <summary>
		/// The fill buttons count only when all four are assigned.
		/// </summary>
		protected bool ArrowKeysOn()
		{
			if( m_selButton != null )
				if( m_selButton.Focused )
					return true;
			if( m_delButton != null )
				if( m_delButton.Focused )
					return true;
			if( this.m_fillBottomBtn != null && this.m_fillTopBtn != null && this.m_fillLeftBtn != null && this.m_fillRightBtn != null )
				return m_fillBottomBtn.Focused || m_fillTopBtn.Focused || m_fillLeftBtn.Focused || m_fillRightBtn.Focused;
			else
				return false;
		}

		/// <summary>
		/// Clears the selection when focus leaves the selection or delete button for something
		/// other than the list or another arrow-related control.
		/// </summary>
		protected void FocusLeaveArrowCtls()
		{
			if( !ArrowKeysOn() && !m_listElements.Focused )
				SelectAllElements(false);
		}

		public void selBtn_Leave(object sender, System.EventArgs e)
		{
			FocusLeaveArrowCtls();
		}

		public void delBtn_Leave(object sender, System.EventArgs e)
		{
			FocusLeaveArrowCtls();
		}

		protected void delBtn_Click(object sender, System.EventArgs e)
		{
			if( m_singleFileTemplate )
				SingleFileTemplateElemetsDelete();
			else
				MultipleFileTemplateElemetsDelete();
		}

		protected void backPreviewPicture_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( m_state == TmplFileElement.ElTypes.None )
				m_form.Cursor = Cursors.Default;
		}

		protected void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( m_state == TmplFileElement.ElTypes.None )
				m_form.Cursor = Cursors.Default;
		}

		private string GetOutputSetDisplayText( OutputSetData output_set )
		{
			return m_unit == UnitTypes.Cm ? output_set.CmDisplay : output_set.InchDisplay;
		}

		/// <summary>
		/// Reloads output sets from the database; the list is cleared first, and errors are only
		/// written to debug output.
		/// </summary>
		public void ReadOutputSets()
		{
			m_outputSets.Clear();
			try
			{
				DBOutputSet dbOutputSet = new DBOutputSet( m_database.Handle );
				dbOutputSet.ReadOutputSets(m_outputSets);
			}
			catch( Exception ex )
			{
				Debug.WriteLine( ex.Message );
			}
		}

		/// <summary>
		/// Reloads the output sets on every press and lists the picture ones: a left press sets the
		/// paper as given, a right press sets it in portrait with width and height swapped.
		/// </summary>
		protected void outputSetsCtl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{			
			Point		mPt = new Point( e.X, e.Y );
			MouseButtons button = e.Button;
			this.ReadOutputSets();
			ContextMenu menu = new ContextMenu();
			for( int i = 0; i < this.m_outputSets.Count; i ++ )
			{
				OutputSetData os = (OutputSetData)m_outputSets[i];
				if( os.OutputType != OutputTypes.Pictures )
					continue;
				if( button == MouseButtons.Left )
					menu.MenuItems.Add(new MenuItem(GetOutputSetDisplayText(os), new EventHandler(Outputset_OnClick)));
				else if( button == MouseButtons.Right )
					menu.MenuItems.Add(new MenuItem(GetOutputSetDisplayText(os), new EventHandler(Outputset_OnClickPortrait)));
			}
			menu.Show( m_form, new Point( this.m_outputSetsCtl.Left, this.m_outputSetsCtl.Bottom) );
		}

		protected void Outputset_OnClick(object sender, System.EventArgs e)
		{
			this.Outputset_OnClick(sender, false);
		}

		protected void Outputset_OnClickPortrait(object sender, System.EventArgs e)
		{
			this.Outputset_OnClick(sender, true);
		}

		/// <summary>
		/// Finds the set by its menu text, the first match being used, sets both paper sizes
		/// converted from cm, and rescales once, raising TemplateChanged once instead of for each
		/// control.
		/// </summary>
		protected void Outputset_OnClick(object sender, bool portrait)
		{
			for( int i = 0; i < this.m_outputSets.Count; i ++ )
			{
				OutputSetData os = (OutputSetData)this.m_outputSets[i];
				if( ((MenuItem)sender).Text == GetOutputSetDisplayText(os) )
				{
					bool raiseTemplateChangedEvent = m_raiseTemplateChangedEvent;
					m_raiseTemplateChangedEvent = false;
					if( !portrait )
					{
						m_paperWCtl.Value = (decimal)(this.CmToCurrentUnit(os.Width));
						m_paperHCtl.Value = (decimal)(this.CmToCurrentUnit(os.Height));
					}
					else
					{
						m_paperHCtl.Value = (decimal)(this.CmToCurrentUnit(os.Width));
						m_paperWCtl.Value = (decimal)(this.CmToCurrentUnit(os.Height));
					}
					this.PaperChanged();
					if( m_raiseTemplateChangedEvent = raiseTemplateChangedEvent )
					{
                        if(TemplateChanged != null)
						this.OnTemplateChanged( new EventArgs() );
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// Anchor of the current selection: the row selected first, kept while it stays selected;
		/// Align and MakeSameSize use it as their reference.
		/// </summary>
		protected int m_firstSelectionIndex = -1;

		protected void elementsCtl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if( this.m_listElements.SelectedIndices.Count == 0 )
			{
				m_firstSelectionIndex = -1;
			}
			else
			{
				// A missing anchor, or one past the end of the list, is replaced by the first
				// selected index.
				if( m_firstSelectionIndex == -1 || m_firstSelectionIndex >= m_listElements.Items.Count )
				{
					this.m_firstSelectionIndex = this.m_listElements.SelectedIndices[0];
				}
				else
				{
					if( !this.m_listElements.SelectedIndices.Contains(m_firstSelectionIndex) )
						this.m_firstSelectionIndex = this.m_listElements.SelectedIndices[0];
				}
			}
			// Repainting is skipped during a rubber band, since MouseUp repaints once when the
			// band ends.
			if( !this.m_bSelectMode )
                if(m_previewPicture != null)
			    this.m_previewPicture.Refresh();
		}

		/// <summary>
		/// Stretches the back panel to the form, less RESIZE_HANDLE on the right and 55 px at the
		/// bottom, fits the preview, and rebuilds every element's pixel geometry from its real
		/// values, which stay the source.
		/// </summary>
		protected void MainForm_SizeChanged(object sender, EventArgs e)
		{
			if( this.m_backPreviewPicture != null )
			{
				this.m_backPreviewPicture.Width = m_form.Width - this.m_backPreviewPicture.Left - RESIZE_HANDLE;
				this.m_backPreviewPicture.Height = m_form.Height - this.m_backPreviewPicture.Top - 55;
				this.ResizePreview();
				if( this.m_previewPicture.Width > 0 && this.m_previewPicture.Height > 0 )
				{
					for( int i = 0; i < m_elements.Count; i ++ )
					{
						TmplFileElement el = (TmplFileElement)m_elements[i];
						el.Left = this.ToPixelW(el.LeftReal);
						el.Top = this.ToPixelH(el.TopReal);
						el.Width = this.ToPixelW(el.WidthReal);
						el.Height = this.ToPixelH(el.HeightReal);
					}
				}
				m_previewPicture.Refresh();
			}
		}

		protected void gridWCtl_ValueChanged(object sender, System.EventArgs e)
		{
			if( this.m_previewPicture != null )
				this.m_previewPicture.Refresh();
		}

		protected void gridHCtl_ValueChanged(object sender, System.EventArgs e)
		{
			if( this.m_previewPicture != null )
				this.m_previewPicture.Refresh();
		}
		
		protected void paperWCtl_ValueChanged(object sender, System.EventArgs e)
		{
			this.PaperChanged();
            if (m_raiseTemplateChangedEvent)
                if (TemplateChanged != null)
                    this.OnTemplateChanged(new EventArgs());
		}

		protected void paperHCtl_ValueChanged(object sender, System.EventArgs e)
		{
			this.PaperChanged();
            if (m_raiseTemplateChangedEvent)
                if (TemplateChanged != null)
				    this.OnTemplateChanged( new EventArgs() );
		}

		/// <summary>
		/// Shows the paper at true size for the screen dpi when it fits the back panel less 10 px;
		/// otherwise it scales it down to fit while keeping the aspect ratio, and m_dpi becomes the
		/// scaled dpi. A4 in cm at 96 dpi is 794×1123 px; in a 610×810 panel it becomes 565×800
		/// with dpi (int)(96 / (1122.5 / 800)) = 68. The paper values are parsed from the controls'
		/// Text.
		/// </summary>
		public void ResizePreview()
		{
			if( m_backPreviewPicture.Width == 0 || m_backPreviewPicture.Height == 0 )
				return;
			double pw = Convert.ToDouble( m_paperWCtl.Text );
			double ph = Convert.ToDouble( m_paperHCtl.Text );
			if( pw == 0 || ph == 0 )
				return;
			double unitsPerX = (m_backPreviewPicture.Width - 10);
			double unitsPerY = (m_backPreviewPicture.Height - 10);
			Graphics graphics = this.m_previewPicture.CreateGraphics();
			m_dpi = graphics.DpiX;
			int dpi = (int)graphics.DpiX;
			graphics.Dispose();
			double dqp = pw;
			double dhp = ph;
			if( m_unit == UnitTypes.Cm )
			{
				dqp = dqp/2.54;
				dhp = dhp/2.54;
			}
			dqp = dqp*dpi;
			dhp = dhp*dpi;
			if(dhp < unitsPerY && dqp < unitsPerX )
			{
				m_previewPicture.Height = (int)dhp;
				m_previewPicture.Width = (int)dqp;
			}
			else
			{
				double xx = unitsPerX;
				double yy = unitsPerX * (ph/pw);
				if( yy > unitsPerY )
				{
					yy = unitsPerY;
					xx = unitsPerY/(ph/pw);
				}
				m_previewPicture.Width = (int)xx;
				m_previewPicture.Height = (int)yy;
				dpi = (int)(m_dpi/(dhp/m_previewPicture.Height));
			}
			m_dpi = dpi;
			// A preview narrower than the panel is centered horizontally 5 px from the top;
			// otherwise it sits 5 px from the left and is centered vertically.
			if( m_previewPicture.Width < m_backPreviewPicture.Width )
			{
				m_previewPicture.Left = m_backPreviewPicture.Left + (m_backPreviewPicture.Width - m_previewPicture.Width)/2;
				m_previewPicture.Top = m_backPreviewPicture.Top + 5;
			}
			else
			{
				m_previewPicture.Left = m_backPreviewPicture.Left + 5;
				m_previewPicture.Top = m_backPreviewPicture.Top + (m_backPreviewPicture.Height - m_previewPicture.Height)/2;
			}
		}

		/// <summary>
		/// Rescales each element's pixel geometry in proportion to the preview's size change and
		/// then derives real values from the pixels, so elements keep their relative place on the
		/// new paper. Composite items also scale their shared picture, text area and offset by the
		/// ratio of the new height to the old total.
		/// </summary>
		public void PaperChanged()
		{
			if( !this.m_calc )
				return;
			long oldWidth = m_previewPicture.Width;
			long oldHeight = m_previewPicture.Height;
			this.ResizePreview();
			if( m_previewPicture.Width > 0 && m_previewPicture.Height > 0 )
			{
				for( int i = 0; i < m_elements.Count; i ++ )
				{
					TmplFileElement el = (TmplFileElement)m_elements[i];
					el.Left = (int)(((double)el.Left/(double)oldWidth*m_previewPicture.Width) + 0.5);
					el.Top = (int)(((double)el.Top/(double)oldHeight*m_previewPicture.Height) + 0.5);
					el.Width = (int)(((double)el.Width/(double)oldWidth*m_previewPicture.Width) + 0.5);
					el.Height = (int)(((double)el.Height/(double)oldHeight*m_previewPicture.Height) + 0.5);
					el.LeftReal = ToRealW(el.Left);
					el.TopReal = ToRealH(el.Top);
					el.WidthReal = ToRealW(el.Width);
					el.HeightReal = ToRealH(el.Height);
					if( el.Type == TmplFileElement.ElTypes.CompositeItem )
					{
						double height = CompositeInstance.PictureHeightReal + 
							CompositeInstance.TextAreaHeightReal + 
							CompositeInstance.TextYOffsetReal;
						double ratio = el.HeightReal/height;
						CompositeInstance.PictureHeightReal  *= ratio;
						CompositeInstance.TextAreaHeightReal  *= ratio;
						CompositeInstance.TextYOffsetReal  *= ratio;
						CompositeInstance.PictureWidthReal = el.WidthReal;
						CompositeInstance.PictureHeight = ToPixelH( CompositeInstance.PictureHeightReal );
						CompositeInstance.TextAreaHeight = ToPixelH( CompositeInstance.TextAreaHeightReal );
						CompositeInstance.TextYOffset = ToPixelH( CompositeInstance.TextYOffsetReal );
						CompositeInstance.PictureWidth = ToPixelW( CompositeInstance.PictureWidthReal );
					}
				}
			}
		}

		/// <summary>
		/// Pixels to paper units along the width: 50 px on a 400 px preview of 20 cm paper is 2.5
		/// cm.
		/// </summary>
		public double ToRealW(int pixelW)
		{
			double pw = (double)m_paperWCtl.Value;
			return pw * ((double)pixelW/(double)m_previewPicture.Width );
		}

		public double ToRealH(int pixelH)
		{
			double ph = (double)m_paperHCtl.Value;
			return ph * ((double)pixelH/(double)m_previewPicture.Height );
		}

		/// <summary>
		/// Paper units to pixels, rounded to the nearest pixel: 2.5 cm on 20 cm paper shown 400 px
		/// wide is 50 px.
		/// </summary>
		public int ToPixelW(double realW)
		{
			double pw = (double)m_paperWCtl.Value;
			return (int)(m_previewPicture.Width*(realW/pw) + 0.5);
		}

		public int ToPixelH(double realH)
		{
			double ph = (double)m_paperHCtl.Value;
			return (int)(m_previewPicture.Height*(realH/ph) + 0.5);
		}

		public void ToPixelEl(TmplFileElement el)
		{
			el.Left = ToPixelW(el.LeftReal);
			el.Top = ToPixelH(el.TopReal);
			el.Width = ToPixelW(el.WidthReal);
			el.Height = ToPixelH(el.HeightReal);
		}

		/// <summary>
		/// Converts the real geometry and picture frame borders from the current unit to cm; pixel
		/// fields are left as they are.
		/// </summary>
		public void TemplateToCm()
		{
			for( int k = 0; k < m_elements.Count; k ++ )
			{
				TmplFileElement element = (TmplFileElement)m_elements[k];
				element.LeftReal = CurrentUnitToCm(element.LeftReal);
				element.WidthReal = CurrentUnitToCm(element.WidthReal);
				element.TopReal = CurrentUnitToCm(element.TopReal);
				element.HeightReal = CurrentUnitToCm(element.HeightReal);
				if( element is PicInstance )
				{
					((PicInstance)element).FrameBorder = CurrentUnitToCm(((PicInstance)element).FrameBorder);
				}
			}
        }

		/// <summary>
		/// Converts the real geometry and frame borders from cm back to the current unit.
		/// </summary>
		public void TemplateFromCm()
		{
			for( int k = 0; k < m_elements.Count; k ++ )
			{
				TmplFileElement element = (TmplFileElement)m_elements[k];
				element.LeftReal = CmToCurrentUnit(element.LeftReal);
				element.WidthReal = CmToCurrentUnit(element.WidthReal);
				element.TopReal = CmToCurrentUnit(element.TopReal);
				element.HeightReal = CmToCurrentUnit(element.HeightReal);
				if( element is PicInstance )
				{
					((PicInstance)element).FrameBorder = CmToCurrentUnit(((PicInstance)element).FrameBorder);
				}
			}
		}

		public double CurrentUnitToCm(double x)
		{
			return m_unit == UnitTypes.Inch ? MeasureUnit.InchToCm(x) : x;
		}

		public double CmToCurrentUnit(double x)
		{
			return m_unit == UnitTypes.Inch ? MeasureUnit.CmToInch(x) : x;
		}

        public bool IsItemFirstSel(int item)
        {
			return ( m_firstSelectionIndex == item );
		}

		public int GetFirstSelIndex()
		{
			return m_firstSelectionIndex;
		}

		/// <summary>
		/// Reads the alignment line from the element's rotated bounding box; Center and Middle are
		/// the box midlines.
		/// </summary>
		protected double GetAlgmentPosition(TmplFileElement element, AlignDirection direction)
		{
			double position = - 1;
			RectangleF r = GetElementAreaReal(element);
			switch (direction)
			{
                case AlignDirection.Left:
					position = r.Left;
					break;
				case AlignDirection.Center:
					position = (double)(r.Left + 0.5 * r.Width);
					break;
				case AlignDirection.Right:
					position = r.Right;
					break;
				case AlignDirection.Top:
					position = r.Top;
					break;
				case AlignDirection.Middle:
					position = (double)(r.Top + 0.5 * r.Height);
					break;
				case AlignDirection.Bottom:
					position = r.Bottom;
					break;
			}
			return position;
		}

		/// <summary>
		/// Computes the bounding box top-left that puts the chosen box edge or midline on position,
		/// keeps the other axis, and lets MoveElement do the move.
		/// </summary>
		protected bool AlignElement(TmplFileElement element, AlignDirection direction, double position)
		{
			RectangleF r = GetElementAreaReal(element);
			double diffY = r.Top;
			double diffX = r.Left;
			switch (direction)
			{
				case AlignDirection.Left:
					diffX = position;
					break;
				case AlignDirection.Center:
					diffX = position - 0.5*r.Width;
					break;
				case AlignDirection.Right:
					diffX = position - r.Width;
					break;
				case AlignDirection.Top:
					diffY = position;
					break;
				case AlignDirection.Middle:
					diffY = position - 0.5*r.Height;
					break;
				case AlignDirection.Bottom:
					diffY = position - r.Height;
					break;
			}
			return MoveElement(element, diffX, diffY);
		}

		public enum Side {None, Width, Height, Both};
		public enum ConcatenateDirection {Horizontal, Vertical};
		public enum FillDirection {Left, Right, Top, Bottom};

		/// <summary>
		/// Converts a pixel gap to paper units along the chosen axis.
		/// </summary>
		public void Concatenate(ConcatenateDirection direction, int space)
		{
			this.Concatenate( direction, direction == ConcatenateDirection.Horizontal ? ToRealW(space) : ToRealH(space) );
		}

		/// <summary>
		/// Sorts the unlocked selected elements by bounding box left or top (ties by Number), keeps
		/// the first in place and lays the rest after it with the given gap. The predicted place of
		/// the last one is tested first and an illegal one cancels everything: first right edge 3,
		/// further widths 2 and 1, gap 0.5 give an end at 7.
		/// </summary>
		public void Concatenate(ConcatenateDirection direction, double space)
		{
			TmplFileElement el = null;
			int[] items = this.GetSelectedUnlockedElementIndices();
			if( items.Length >= 2 )
			{
				int[] sortedIndeces = new int[items.Length];
				items.CopyTo(sortedIndeces, 0);
				Array.Sort(sortedIndeces, new ElementLocationComparer(m_elements, direction));
				RectangleF r = RectangleF.Empty;
				double position = 0;
				el = (TmplFileElement)m_elements[sortedIndeces[0]];
				r = GetElementAreaReal(el);
				position =  ( direction == ConcatenateDirection.Horizontal ? r.Right : r.Bottom );
				for( int i = 1; i < sortedIndeces.Length; i ++ )
				{
					el = (TmplFileElement)m_elements[sortedIndeces[i]];
					r = GetElementAreaReal(el);
					position += direction == ConcatenateDirection.Horizontal ? r.Width : r.Height;
				}
				position += (sortedIndeces.Length - 1) * space;
				el = (TmplFileElement)m_elements[sortedIndeces[sortedIndeces.Length - 1]];
				double left = 0;
				double top = 0;
				if( direction == ConcatenateDirection.Horizontal )
				{
					left = position - el.WidthReal;
					top = el.TopReal;
				}
				else
				{
					left = el.LeftReal;
					top = position - el.HeightReal;
				}
				if( !this.IsLegalElementPosition(left, top, el.WidthReal, el.HeightReal, el.Rotate ) )
					return;
				el = (TmplFileElement)m_elements[sortedIndeces[0]];
				r = GetElementAreaReal(el);
				position =  ( direction == ConcatenateDirection.Horizontal ? r.Right : r.Bottom ) + (double)space;
				// Each later move is still checked by MoveElement, which leaves an element where
				// it is when its target is not legal.
				for( int i = 1; i < sortedIndeces.Length; i ++ )
				{
					el = (TmplFileElement)m_elements[sortedIndeces[i]];
					r = GetElementAreaReal(el);
					if( direction == ConcatenateDirection.Horizontal )
					{
						MoveElement(el, position, r.Top);
						position += r.Width + space;
					}
					else
					{
						MoveElement(el, r.Left, position);
						position += r.Height + space;
					}
				}
				m_previewPicture.Refresh();
			}
		}

		/// <summary>
		/// Rounds the real top-left to _decimals and derives the pixel position from it.
		/// </summary>
		protected void SetElementTopLeft(TmplFileElement element, double left, double top)
		{
			element.LeftReal = Math.Round(left, _decimals);
			element.Left = ToPixelW( element.LeftReal );
			element.TopReal = Math.Round(top, _decimals);
			element.Top = ToPixelH( element.TopReal );
		}

		/// <summary>
		/// left and top are the wanted bounding box top-left; the unrotated top-left is shifted by
		/// the same amount. Nothing changes when the result is illegal.
		/// </summary>
		protected bool MoveElement(TmplFileElement element, double left, double top )
		{
			bool result = false;
			RectangleF curr = GetElementAreaReal(element);
			if (result = this.IsLegalElementPosition(element.LeftReal + left - curr.Left, element.TopReal + top - curr.Top, element.WidthReal, element.HeightReal, element.Rotate))
			{
				this.SetElementTopLeft( element, element.LeftReal + left - curr.Left, element.TopReal + top - curr.Top);
				SetElementTextOnCtl(element);
			}
			return result;
		}

		/// <summary>
		/// Finds the bounding box of the unlocked selection (width and height hold its minimum left
		/// and top) and shifts it so its midline lies on guideLine along one axis, all or nothing.
		/// A selection spanning 2..6 with guide 10 gets deltaX -6 and moves to 8..12.
		/// </summary>
		public bool CenterLine(ConcatenateDirection direction, double guideLine )
		{
			double width = WidthReal;
			double height = HeightReal;
			double right = 0;
			double bottom = 0;
			int[] items = this.GetSelectedUnlockedElementIndices();	
			RectangleF r;
			for( int i = 0; i < items.Length; i ++ )
			{				
				r = GetElementAreaReal((TmplFileElement)m_elements[items[i]]);
				width = Math.Round(Math.Min(width, r.Left), _decimals);
				height = Math.Round(Math.Min(height, r.Top), _decimals);
				right = Math.Round(Math.Max(right, r.Right), _decimals);
				bottom = Math.Round(Math.Max(bottom, r.Bottom), _decimals);
			}
			double deltaX = direction == ConcatenateDirection.Horizontal ? Math.Round(0.5*(width + right) - guideLine, _decimals) : 0;
			double deltaY = direction == ConcatenateDirection.Vertical ? Math.Round(0.5*(height + bottom) - guideLine, _decimals) : 0;
			bool result = false;
			for( int i = 0; i < items.Length; i ++ )
			{		
				TmplFileElement el = (TmplFileElement)m_elements[items[i]];
				if( !(result = IsLegalElementPosition(el.LeftReal - deltaX, el.TopReal - deltaY, el.WidthReal, el.HeightReal, el.Rotate)))
				{
					break;
				}
			}
            if (result)
            {
                for( int i = 0; i < items.Length; i ++ )
                {
				    r = GetElementAreaReal(m_elements[items[i]] as TmplFileElement);
				    MoveElement(m_elements[items[i]] as TmplFileElement, r.Left - deltaX, r.Top - deltaY );
			    }
			    m_previewPicture.Refresh();			}
			return result;
		}

		/// <summary>
		/// When the selection's midpoint lies right of the page centre (left + right exceeds the
		/// page width), it is centered on three quarters of the width, otherwise on one quarter:
		/// spanning 12..16 on a 20-wide page centers it at 15.
		/// </summary>
		public bool HCenterCurrentSpread()
		{
			int[] items = this.GetSelectedUnlockedElementIndices();	
			double width = WidthReal;
			double right = 0;
			RectangleF r;
			for( int i = 0; i < items.Length; i ++ )
			{				
				r = GetElementAreaReal((TmplFileElement)m_elements[items[i]]);
				width = Math.Round(Math.Min(width, r.Left), _decimals);
				right = Math.Round(Math.Max(right, r.Right), _decimals);
			}
			double guideLine = 0;
			if( (int)(Math.Pow(10, _decimals)*(width + right - WidthReal)) > 0 )
				guideLine = Math.Round(3*WidthReal/4.0, _decimals);
			else
				guideLine = Math.Round(WidthReal/4.0, _decimals);
			return CenterLine(ConcatenateDirection.Horizontal, guideLine);
		}

		public bool HCenterPage()
		{
			return CenterLine(ConcatenateDirection.Horizontal, WidthReal/2.0);
		}

		public bool VCenterPage()
		{
			return CenterLine(ConcatenateDirection.Vertical, HeightReal/2.0);
		}

		public enum AlignDirection {Left, Right, Center, Top, Middle, Bottom};
		/// <summary>
		/// Aligns every selected element to the anchor's edge or midline; needs two selections and
		/// a valid anchor, and locked elements are skipped.
		/// </summary>
		public void Align(AlignDirection direction)
		{
			int count = m_listElements.SelectedIndices.Count;
			int first = this.m_firstSelectionIndex;
			if( count >= 2 && first >= 0 && first < this.m_listElements.Items.Count )
			{
				double alignPosition = this.GetAlgmentPosition((TmplFileElement)m_elements[first], direction);
				TmplFileElement el = null;
				for( int i = 0; i < count; i ++ )
				{
					el = (TmplFileElement)m_elements[m_listElements.SelectedIndices[i]];
					if( el.EditType == EditTypes.ReadOnly || el.EditType == EditTypes.FixedSize )
						continue;
					AlignElement(el, direction, alignPosition);
				}
				m_previewPicture.Refresh();
			}
		}

        /// <summary>
        /// Gives top-left points for a rows × columns grid of composite cells spread between the
        /// corners: the gap is (span - count × cell) / (count - 1). A width of 10, 3 columns and
        /// cell width 2 give gaps of 2 and x at 0, 4 and 8. A single row or column gets no gap, and
        /// negative offsets are held at 0.
        /// </summary>
        public ArrayList ToGridPoints(int columns, int rows, PointF top_left, PointF right_bottom)
        {
            ArrayList result = new ArrayList();
            float width = right_bottom.X - top_left.X;
            float height = right_bottom.Y - top_left.Y;
            float picture_width = (float)CompositeInstance.PictureWidthReal;
            float picture_height = (float)(CompositeInstance.PictureHeightReal + CompositeInstance.TextAreaHeightReal + CompositeInstance.TextYOffsetReal);
            float dx = columns > 1 ? (width - columns * picture_width) / (columns - 1) : 0;
            float dy = rows > 1 ? (height - rows * picture_height) / (rows - 1) : 0;
            float Y = 0;
            for (int i = 0; i < rows; i++)
            {
                Y = top_left.Y + Math.Max(i * (picture_height + dy), 0);
                for (int j = 0; j < columns; j++)
                    result.Add(new PointF(top_left.X + Math.Max(j * (picture_width + dx), 0), Y));
            }
            return result;
        }

        /// <summary>
        /// Sets the corners to the bounds of the unlocked selected composite items, then builds the
        /// grid; with no unlocked selection it returns null.
        /// </summary>
        public ArrayList ToGridPoints(int columns, int rows, ref PointF top_left, ref PointF right_bottom)
        {
            int[] elements = this.GetSelectedUnlockedElementIndices();
            ArrayList result = null;
            if (elements.Length > 0)
            {
                top_left.X = float.MaxValue;
                top_left.Y = float.MaxValue;
                right_bottom.X = float.MinValue;
                right_bottom.Y = float.MinValue;
                TmplFileElement element = null;
                for (int i = 0; i < elements.Length; i++)
                {
                    element = (TmplFileElement)m_elements[elements[i]];
                    if (element is CompositeInstance)
                    {
                        top_left.X = Math.Min(top_left.X, (float)element.LeftReal);
                        top_left.Y = Math.Min(top_left.Y, (float)element.TopReal);
                        right_bottom.X = Math.Max(right_bottom.X, (float)(element.LeftReal + element.WidthReal));
                        right_bottom.Y = Math.Max(right_bottom.Y, (float)(element.TopReal + element.HeightReal));
                    }
                }
                result = ToGridPoints(columns, rows, top_left, right_bottom);
            }
            return result;
        }

        /// <summary>
        /// Arranges the selected composite items on a rows × columns grid within their current
        /// bounds. It needs at least two and enough grid points; items are ordered by Number, or
        /// with order_by_distance each grid point in turn takes the nearest remaining item. Every
        /// target must fit inside the preview before any item moves; only positions change, with no
        /// list text update or repaint.
        /// </summary>
        public bool SnapToGrid(int columns, int rows, bool order_by_distance)
        {
            int[] elements = this.GetSelectedUnlockedElementIndices();
            bool result = false;
            if (result = (columns > 0 && rows > 0 && elements.Length > 0))
            {
                PointF top_left = new PointF();
                PointF right_bottom = new PointF();
                ArrayList all_positions = ToGridPoints(columns, rows, ref top_left, ref right_bottom);
                ArrayList source = new ArrayList();
                TmplFileElement element = null;
                for (int i = 0; i < elements.Length; i++)
                {
                    if ((element = (TmplFileElement)m_elements[elements[i]]) is CompositeInstance)
                        source.Add(element);
                }
                if (result = (all_positions.Count >= source.Count && source.Count >= 2))
                {
                    ArrayList source_tosave = new ArrayList();
                    source.Sort(new ElementNumberComparer());
                    if (order_by_distance)
                    {
                        element = null;
                        TmplFileElement candidate = null;
                        float init_dist = 0;
                        float dist = 0;
                        for (int i = 0, count = Math.Min(all_positions.Count, source.Count); i < count; i++)
                        {
                            PointF point = (PointF)all_positions[i];
                            element = (TmplFileElement)source[0];
                            init_dist = (float)Math.Sqrt(Math.Pow(point.X - element.LeftReal, 2) + Math.Pow(point.Y - element.TopReal, 2));
                            for (int j = 1; j < source.Count; j++)
                            {
                                candidate = (TmplFileElement)source[j];
                                if (init_dist > (dist = (float)Math.Sqrt(Math.Pow(point.X - candidate.LeftReal, 2) + Math.Pow(point.Y - candidate.TopReal, 2))))
                                {
                                    init_dist = dist;
                                    element = candidate;
                                }
                            }
                            source_tosave.Add(element);
                            source.Remove(element);
                            if (source.Count == 0) break;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < source.Count; i++)
                        {
                            source_tosave.Add(source[i]);
                        }
                    }
                    for (int i = 0; i < Math.Min(source_tosave.Count, all_positions.Count); i++)
                    {
                        element = (TmplFileElement)source_tosave[i];
                        PointF point = (PointF)all_positions[i];
                        if (!(result = ToPixelW(point.X + element.WidthReal) <= m_previewPicture.Width && ToPixelH(point.Y + element.HeightReal) <= m_previewPicture.Height))
                            break;
                    }
                    if (result)
                    {
                        for (int i = 0; i < Math.Min(source_tosave.Count, all_positions.Count); i++)
                        {
                            element = (TmplFileElement)source_tosave[i];
                            PointF point = (PointF)all_positions[i];
                            element.LeftReal = point.X;
                            element.Left = ToPixelW(point.X);
                            element.TopReal = point.Y;
                            element.Top = ToPixelH(point.Y);
                        }
                    }
                }
            }
            return result;
        }

		/// <summary>
		/// The element's bounding box moved one box width or height in the chosen direction, with
		/// that axis snapped to the grid when snapping is on.
		/// </summary>
		private RectangleF GetNewElementAreaReal(TmplFileElement element, FillDirection direction)
		{
			RectangleF r = GetElementAreaReal(element);
			double left = 0;
			double top = 0;
			switch (direction)
			{
			    case FillDirection.Left:
			    	left = r.X - r.Width;
                    if (SnapToGrid())
                        left = (int)(left / GrigRealW + 0.5) * GrigRealW;
			    	top = r.Y;
			    	break;
			    case FillDirection.Right:
			    	left = r.X + r.Width;
                    if (SnapToGrid())
                        left = (int)(left / GrigRealW + 0.5) * GrigRealW;
			    	top = r.Y;
			    	break;
			    case FillDirection.Top:
			    	left = r.X;
			    	top = r.Y - r.Height;
                    if (SnapToGrid())
                        top = (int)(top / GrigRealH + 0.5) * GrigRealH;
			    	break;
			    case FillDirection.Bottom:
			    	left = r.X;
			    	top = r.Y + r.Height;
                    if (SnapToGrid())
                        top = (int)(top / GrigRealH + 0.5) * GrigRealH;
			    	break;
			}
			r.Location = new PointF((float)left, (float)top);
			return r;
		}

		/// <summary>
		/// Clones the element and shifts the clone by the same amount its bounding box moves.
		/// </summary>
		private TmplFileElement GetNewElement(TmplFileElement element, FillDirection direction)
		{
			RectangleF r = GetElementAreaReal(element);
			RectangleF nr = GetNewElementAreaReal(element, direction);
			TmplFileElement newElement = element.Clone();
			SetElementTopLeft(newElement, element.LeftReal + nr.Left - r.Left, element.TopReal + nr.Top - r.Top);
			return newElement;
		}

		/// <summary>
		/// Adds a copy next to the element. The original is snapped first when snapping is on, and
		/// a failed snap refuses. An illegal copy refuses, and if an element of the same type
		/// already fills that exact box (to _decimals) it is selected instead. The copy is stacked
		/// directly above the original, with higher Orders moved up one.
		/// </summary>
		public bool Fill(TmplFileElement element, FillDirection direction, bool select)
		{
			if( SnapToGrid() )
				if( !SnapElToGrid(element) )
					return false;
			TmplFileElement newElement = GetNewElement(element, direction);
			if (!IsLegalElementPosition(newElement.LeftReal, newElement.TopReal, newElement.WidthReal, newElement.HeightReal, newElement.Rotate))
				return false;
			RectangleF r = GetElementAreaReal(newElement);
			RectangleF rArt;
			TmplFileElement existElement = null;
			for (int i = 0; i < m_elements.Count; i ++)
			{
				if( (existElement = (TmplFileElement)m_elements[i]) != element )
				{
					if( existElement.Type == element.Type )
					{
						rArt = GetElementAreaReal(existElement);
						if( Math.Round((double)(r.Left - rArt.Left), _decimals) == 0 &&
							Math.Round((double)(r.Top - rArt.Top), _decimals) == 0 &&
							Math.Round((double)(r.Width - rArt.Width), _decimals) == 0 &&
							Math.Round((double)(r.Height - rArt.Height), _decimals) == 0 )
						{
							this.m_listElements.Items[i].Selected = true;
							return false;
						}
					}
				}
			}
			int elIndex = this.AddElement(newElement, select, true);
		    for (int i = 0; i < m_elements.Count; i ++)
		    {
		        if (((TmplFileElement)m_elements[i]).Order > element.Order) ((TmplFileElement)m_elements[i]).Order += 1; 
		    }
		    ((TmplFileElement)m_elements[elIndex]).Order = element.Order+1;
			return true;
		}

		/// <summary>
		/// Copies width, height or both from the anchor to the other unlocked non-composite
		/// selected elements, and with whith_rotation also its angle. Left and top are kept, and an
		/// element whose box crosses the paper edge is pushed back inside: a right edge at 22 on
		/// 20-wide paper moves it left by 2.
		/// </summary>
		public void MakeSameSize(Side side, bool whith_rotation)
		{
			int[] indices = this.GetSelectedUnlockedElementIndices();	
			int length = indices.Length;
			if( length >= 2 && m_firstSelectionIndex >= 0 && m_firstSelectionIndex < this.m_listElements.Items.Count )
			{
				TmplFileElement selectedItem = (TmplFileElement)m_elements[m_firstSelectionIndex];
				TmplFileElement el = null;
                double left, top, width, height;
                RectangleF r;
				for( int i = 0; i < length; i ++ )
				{
					el = (TmplFileElement)m_elements[indices[i]];
					if( el.EditType == EditTypes.ReadOnly || el.EditType == EditTypes.FixedSize )
						continue;
					if( el.Type == TmplFileElement.ElTypes.CompositeItem )
						continue;
					if( side == Side.Both )
					{
						width = selectedItem.WidthReal;
						height = selectedItem.HeightReal;
					}
					else if( side == Side.Width )
					{
						width = selectedItem.WidthReal; 
						height = el.HeightReal;
					}
					else if( side == Side.Height )
					{
						width = el.WidthReal; 
						height = selectedItem.HeightReal;
					}
					else
					{
						width = el.WidthReal;
						height = el.HeightReal;
					}
					this.SetElementCommonPropeties(el, el.LeftReal, el.TopReal, width, height, 
						whith_rotation ? selectedItem.Rotate : el.Rotate, el.Effect );
					r = GetElementAreaReal(el);
					if( r.Left < 0 || r.Top < 0 || r.Right > this.WidthReal || r.Bottom > HeightReal )
					{
                        if (r.Left < 0) left = el.LeftReal - r.Left;
                        else if (r.Right > WidthReal) left = el.LeftReal - (r.Right - WidthReal);
                        else left = el.LeftReal;
                        if (r.Top < 0) top = el.TopReal - r.Top;
                        else if (r.Bottom > HeightReal) top = el.TopReal - (r.Bottom - HeightReal);
                        else top = el.TopReal;
						this.SetElementTopLeft(el, left, top);
					}
					this.SetElementTextOnCtl(el);
				}
				this.m_previewPicture.Refresh();
			}
		}
		#region Resize markers drawing
		/// <summary>
		/// Values start at 1, so default(ResizeHandles), which callers use as a reset value, is 0
		/// and matches none of the named corners.
		/// </summary>
		protected enum ResizeHandles { TopLeft = 1, TopRight, BottomRight, BottomLeft };
		#endregion

		#region Sort elements by drawing order methods

        /// <summary>
        /// Sorts elements by ascending Order, bottom of the stack first.
        /// </summary>
        internal class OrderComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return ((TelbeLia.Files.TmplFileElement)x).Order.CompareTo(((TelbeLia.Files.TmplFileElement)y).Order);
            }
        }
        #endregion



        /// <summary>
        /// A list whose first element has Order -1 carries no stacking order yet; an empty list
        /// returns false.
        /// </summary>
        public bool IsOldElementOrderStyleTempalate(ArrayList elements)
        {
            return elements.Count == 0 ? false : ((TmplFileElement)elements[0]).Order == -1;
        }

        /// <summary>
        /// Numbers elements by type priority, walking m_elementTypeOrder from its last entry so
        /// Template elements get the lowest numbers; elements of one type are numbered in list
        /// order.
        /// </summary>
        public void SetElementOrder(ArrayList elements)
		{
            int order = 0;
			for( int j = this.m_elementTypeOrder.Count - 1; j >= 0 ; j-- )
			{
                for (int i = 0; i < elements.Count; i++)
                {
                    TmplFileElement.ElTypes elType = ((TmplFileElement)elements[i]).Type;
                    if (elType == TmplFileElement.ElTypes.Bmp && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Pic && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Template && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Txt && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Bmp && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Stamp && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Grid && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Block && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.CompositeItem && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                    else if (elType == TmplFileElement.ElTypes.Enlarge && elType == (TmplFileElement.ElTypes)this.m_elementTypeOrder[j])
                    {
                        ((TmplFileElement)elements[i]).Order = order++;
                    }
                }
			}
		}

        /// <summary>
        /// Order-sorted snapshot used by GetNextElementByOrder between calls.
        /// </summary>
        protected ArrayList m_orderSortedElements = null;
        /// <summary>
        /// With null, takes a new sorted snapshot and returns its bottom element; otherwise returns
        /// the element after prevElement in that snapshot, or null at the end or when prevElement
        /// is not in it. List changes after the snapshot are not seen until the walk starts again.
        /// </summary>
        public TmplFileElement GetNextElementByOrder(TmplFileElement prevElement)
        {
            TmplFileElement result = null;
            if (m_elements.Count > 0)
            {

                if (prevElement == null)
                {
                    m_orderSortedElements = (ArrayList)m_elements.Clone();
                    m_orderSortedElements.Sort(new OrderComparer());
                    result = (TmplFileElement)m_orderSortedElements[0];
                }
                else
                {
                    int currentInd = m_orderSortedElements.IndexOf(prevElement);
                    if (currentInd != -1)
                        if (currentInd != m_orderSortedElements.Count - 1)
                            result = (TmplFileElement)m_orderSortedElements[currentInd + 1];
                }
            }
            return result;
        }
		#region Drag up down routine

        /// <summary>
        /// Swaps Order with the element exactly one above; the topmost element stays as it is.
        /// </summary>
        public static void MoveForward(ArrayList elements, TmplFileElement element)
        {
            foreach (TmplFileElement el in elements)
            {
                if (el.Order - element.Order == 1)
                {
                    el.Order -= 1;
                    element.Order += 1;
                    break;
                }
            }
        }

        public static void MoveForward(ArrayList elements, int index)
        {
            TmplFileElement element = (TmplFileElement)elements[index];
            TemplateVisualEditor.MoveForward(elements, element);
        }

        /// <summary>
        /// Swaps Order with the element exactly one below; the bottom element stays as it is.
        /// </summary>
        public static void MoveBackward(ArrayList elements, TmplFileElement element)
        {
            foreach (TmplFileElement el in elements)
            {
                if (element.Order - el.Order == 1)
                {
                    el.Order += 1;
                    element.Order -= 1;
                    break;
                }
            }
        }

        public static void MoveBackward(ArrayList elements, int index)
        {
            TmplFileElement element = (TmplFileElement)elements[index];
            TemplateVisualEditor.MoveBackward(elements, element);
        }

        /// <summary>
        /// Raises every lower Order by one and puts the element at 0: with A0 B1 C2, sending C back
        /// gives A1 B2 C0. The Orders are taken to run 0..Count-1 without gaps.
        /// </summary>
        public static void SendToBack(ArrayList elements, TmplFileElement element)
        {
            if (element.Order != 0)
            {
                foreach (TmplFileElement el in elements)
                {
                    if (el.Order < element.Order)
                    {
                        el.Order += 1;
                    }
                }
                element.Order = 0;
            }
        }

        /// <summary>
        /// Processes the indices from last to first.
        /// </summary>
        public static void SendToBack(ArrayList elements, int[] indices) 
        {
            int i = indices.Length - 1;
            while (i >= 0) TemplateVisualEditor.SendToBack(elements, (TmplFileElement)elements[indices[i--]]);
        }

        /// <summary>
        /// Lowers every higher Order by one and puts the element at Count-1: with A0 B1 C2, sending
        /// A to the front gives B0 C1 A2.
        /// </summary>
        public static void SendToFront(ArrayList elements, TmplFileElement element)
        {
            if (element.Order != elements.Count - 1)
            {
                foreach (TmplFileElement el in elements)
                {
                    if (el.Order > element.Order)
                    {
                        el.Order -= 1;
                    }
                }
                element.Order = elements.Count - 1;
            }
        }

        /// <summary>
        /// Processing from the last index means that, for indices sorted by descending Order, the
        /// element listed first ends up topmost and their relative order is kept.
        /// </summary>
        public static void SendToFront(ArrayList elements, int[] indices)
        {
            int i = indices.Length - 1;
            while (i >= 0) TemplateVisualEditor.SendToFront(elements, (TmplFileElement)elements[indices[i--]]);
        }

        public void SendToBack(int[] indices)
        {
            TemplateVisualEditor.SendToBack(this.m_elements, indices);
            this.m_previewPicture.Refresh();
        }

        public void SendToFront(int[] indices)
        {
            TemplateVisualEditor.SendToFront(this.m_elements, indices);
            this.m_previewPicture.Refresh();
        }
        
        public void MoveBackward(int index)
        {
            TemplateVisualEditor.MoveBackward(this.m_elements, index);
            this.m_previewPicture.Refresh();
		}

		public void MoveForward(int index)
		{
            TemplateVisualEditor.MoveForward(this.m_elements, index);
			this.m_previewPicture.Refresh();
        }

        #endregion


		/// <summary>
		/// None is stored as Write. Pictures take FixedSize when ReadOnly is asked, and bitmaps and
		/// stamps take ReadOnly when FixedSize is asked. Locked elements are then raised to the top
		/// of the stack.
		/// </summary>
		public void LockSelectedElements(EditTypes eLock)
		{
			if( eLock == EditTypes.None )
				eLock = EditTypes.Write;
			TmplFileElement el = null;
			ArrayList notLockedIndexes = new ArrayList();
			for( int i = 0; i < this.m_listElements.SelectedIndices.Count; i ++ )
			{
				el = (TmplFileElement)m_elements[m_listElements.SelectedIndices[i]];
				if( el is PicInstance )
				{
					if( eLock == EditTypes.ReadOnly )
					{
						el.EditType = EditTypes.FixedSize;
					}
					else
					{
						el.EditType = eLock;
					}
				}
				else if( el is BmpInstance || el is StampInstance )
				{
					if( eLock == EditTypes.FixedSize )
					{
						el.EditType = EditTypes.ReadOnly;
					}
					else
					{
						el.EditType = eLock;
					}
				}
				else
				{
					el.EditType = eLock;
				}
			}
			this.SendToFront(this.GetReadonlyElementIndices());
			m_previewPicture.Refresh();
		}

		/// <summary>
		/// Lock as reported to the caller: FixedSize on pictures, bitmaps and stamps is reported as
		/// ReadOnly, and None as Write.
		/// </summary>
		private EditTypes GetElementLock(int index)
		{
			EditTypes eLock = EditTypes.Write;
			TmplFileElement el = (TmplFileElement)m_elements[index];
			if( el is PicInstance )
			{
				if( el.EditType == EditTypes.FixedSize )
				{
					eLock = EditTypes.ReadOnly;
				}
				else
				{
					eLock = el.EditType;
				}
			}
			else if( el is BmpInstance || el is StampInstance )
			{
				if( el.EditType == EditTypes.FixedSize )
				{
					eLock = EditTypes.ReadOnly;
				}
				else
				{
					eLock = el.EditType;
				}
			}
			else
			{
				eLock = el.EditType;
			}
			return eLock == EditTypes.None ? EditTypes.Write : eLock;
		}

		/// <summary>
		/// Returns true and sets eLock when all selected elements report the same lock; with no
		/// selection or mixed locks it returns false and eLock is left unchanged.
		/// </summary>
		public bool GetLockForSelectedElements( ref EditTypes eLock )
		{
			bool result = true;
			if( result = this.m_listElements.SelectedIndices.Count > 0 )
			{
				EditTypes first = GetElementLock(m_listElements.SelectedIndices[0]);
				for( int i = 0; i < this.m_listElements.SelectedIndices.Count; i ++ )
				{
					if( !(result = (GetElementLock(m_listElements.SelectedIndices[i]) == first)) )
					{
						break;
					}
				}
				if( result )
					eLock = first;
			}
			return result;
		}

        public int[] GetSelectedElementIndices()
        {
            int[] result = new int[this.m_listElements.SelectedIndices.Count];
            this.m_listElements.SelectedIndices.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Lists the locked elements from the highest Order down, with a bitmap named
        /// NonPrintableArea.jpg (case-insensitive), locked or not, appended last. Passed to
        /// SendToFront, the locked ones keep their relative order on top, and that bitmap ends
        /// directly below them.
        /// </summary>
        public static int[] GetReadonlyElementIndices(ArrayList elements)
        {
            List<int> result = new List<int>();
            int nonPrintableIndex = -1;
            foreach (TmplFileElement element in elements)
            {
                if (element is BmpInstance)
                {
                    if (string.Compare(Path.GetFileName(((BmpInstance)element).Path), "NonPrintableArea.jpg", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        nonPrintableIndex = elements.IndexOf(element);
                        continue;
                    }
                }
                if (element.EditType == EditTypes.ReadOnly || element.EditType == EditTypes.FixedSize)
                    result.Add(elements.IndexOf(element));
            }
            result.Sort(delegate(int a, int b) { return ((TmplFileElement)elements[b]).Order.CompareTo(((TmplFileElement)elements[a]).Order); });
            if (nonPrintableIndex != -1)
                result.Add(nonPrintableIndex);
            return result.ToArray();
        }

		public int[] GetReadonlyElementIndices()
		{
            return GetReadonlyElementIndices(m_elements);
		}
        
        /// <summary>
        /// Unlocked means neither ReadOnly nor FixedSize; indices follow the selection order.
        /// </summary>
        public int[] GetSelectedUnlockedElementIndices()
		{
			ArrayList indices = new ArrayList();
			TmplFileElement el = null;
			for( int i = 0; i < this.m_listElements.SelectedIndices.Count; i ++ )
			{
				el = (TmplFileElement)m_elements[m_listElements.SelectedIndices[i]];
				if( el.EditType != EditTypes.ReadOnly && 
					!(el.EditType == EditTypes.FixedSize)	)
				{
					indices.Add(this.m_listElements.SelectedIndices[i]);
				}
			}
			return (int[])indices.ToArray(typeof(int));
		}

		/// <summary>
		/// Unlike the unlocked list, FixedSize elements are kept here; only ReadOnly ones are left
		/// out.
		/// </summary>
		public int[] GetSelectedEditabelElementIndices()
		{
			ArrayList indices = new ArrayList();
			TmplFileElement el = null;
			for( int i = 0; i < this.m_listElements.SelectedIndices.Count; i ++ )
			{
				el = (TmplFileElement)m_elements[m_listElements.SelectedIndices[i]];
				if( !(el.EditType == EditTypes.ReadOnly))
				{
					indices.Add(this.m_listElements.SelectedIndices[i]);
				}
			}
			return (int[])indices.ToArray(typeof(int));
		}

		#region For Multiple Backgrounds

		/// <summary>
		/// Returns null for an empty path, a missing file or a file that fails to load; bytes are
		/// read first so the file is not held open.
		/// </summary>
		private static Image LoadImage( string imagePath ) 
		{
			Image result = null;
			if( !string.IsNullOrEmpty( imagePath ) )
			{
				if( File.Exists( imagePath ) )
				{
					try
					{						
						result = Image.FromStream( new MemoryStream( File.ReadAllBytes( imagePath ) ) );
					}
					catch
					{
						result = null;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a background that is not yet multiple into the multiple Center layout; a
		/// non-null template file returns true.
		/// </summary>
		public static bool VerifyTemplateBackgrond(TemplateFileSingle templateFileSingle)
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( !(templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple) )
				{
					result = SetMultipleBgCenterLayout( templateFileSingle );
				}
			}
			return result;
		}

		/// <summary>
		/// Moves the background to the multiple Center layout. From LeftRight, the centre takes the
		/// left slot's color and a clone of its template. From a single background, a picture
		/// becomes a PicInstance with the same file and opacity, and a missing or transparent color
		/// becomes white. The centre finally gets full relative width.
		/// </summary>
		public static bool SetMultipleBgCenterLayout( TemplateFileSingle templateFileSingle )
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple )
				{
					if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.Center )
					{//Nothing to do
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight )
					{
						templateFileSingle.BgElement.Center.BackColor = templateFileSingle.BgElement.Left.BackColor;
						if( templateFileSingle.BgElement.Left.Template != null )
						{
							templateFileSingle.BgElement.Center.Template = templateFileSingle.BgElement.Left.Template.Clone();
						}
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftCenterRight )
					{
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight )
					{
					}
				}
				else
				{
					if( templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture )
					{
						templateFileSingle.BgElement.Center.Template = new PicInstance();
						((PicInstance)templateFileSingle.BgElement.Center.Template).FileName = 
							templateFileSingle.BgElement.BgPicture;
						((PicInstance)templateFileSingle.BgElement.Center.Template).Opacity = 
							templateFileSingle.BgElement.Opacity;
					}
					else
					{
						templateFileSingle.BgElement.Center.Template = null;
					}
					if( templateFileSingle.BgElement.BgColor == Color.Empty || templateFileSingle.BgElement.BgColor == Color.Transparent )
						templateFileSingle.BgElement.Center.BackColor = Color.White;
					else
						templateFileSingle.BgElement.Center.BackColor = templateFileSingle.BgElement.BgColor;	
				}
				templateFileSingle.BgElement.Type = BgFileElement.BgType.Multiple;
				templateFileSingle.BgElement.Center.RelativeWidth = 1.0;
				templateFileSingle.BgElement.Layout = BgFileElement.MultipleBgLayout.Center;
			}
			return result;
		}

		/// <summary>
		/// Moves the background to the multiple LeftRight layout with each half at 0.5 width. From
		/// Center, both sides take the centre color and their own clones of its template. From a
		/// single background, both get PicInstances of the background picture, and an empty or
		/// transparent color becomes white.
		/// </summary>
		public static bool SetMultipleBgLeftRightLayout( TemplateFileSingle templateFileSingle )
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple )
				{
					if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.Center )
					{
						templateFileSingle.BgElement.Right.BackColor = templateFileSingle.BgElement.Left.BackColor = 
							templateFileSingle.BgElement.Center.BackColor;
						if( templateFileSingle.BgElement.Center.Template == null )
						{
							templateFileSingle.BgElement.Right.Template = templateFileSingle.BgElement.Left.Template = null;
						}
						else
						{
							TmplFileElement template = templateFileSingle.BgElement.Center.Template.Clone();
							templateFileSingle.BgElement.Left.Template = template;
							templateFileSingle.BgElement.Right.Template = template.Clone();
						}
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight )
					{//Nothing to do
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftCenterRight )
					{//Nothing to do
					}
					else if( templateFileSingle.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftLeftCenterRightRight)
					{//Nothing to do
					}
				}
				else
				{
					if( templateFileSingle.BgElement.Type == BgFileElement.BgType.Picture )
					{
						templateFileSingle.BgElement.Right.Template = new PicInstance();
						templateFileSingle.BgElement.Left.Template = new PicInstance();
						((PicInstance)templateFileSingle.BgElement.Right.Template).FileName =
						((PicInstance)templateFileSingle.BgElement.Left.Template).FileName = 
							templateFileSingle.BgElement.BgPicture;
						((PicInstance)templateFileSingle.BgElement.Right.Template).Opacity = 
						((PicInstance)templateFileSingle.BgElement.Left.Template).Opacity = 
							templateFileSingle.BgElement.Opacity;
					}
					else
					{
						templateFileSingle.BgElement.Right.Template = templateFileSingle.BgElement.Left.Template = null;
					}
					if( templateFileSingle.BgElement.BackColor != Color.Empty && templateFileSingle.BgElement.BackColor != Color.Transparent )
						templateFileSingle.BgElement.Right.BackColor = templateFileSingle.BgElement.Left.BackColor = 
							templateFileSingle.BgElement.BackColor;
					else
						templateFileSingle.BgElement.Right.BackColor = templateFileSingle.BgElement.Left.BackColor = 
							Color.White;
				}
				templateFileSingle.BgElement.Right.RelativeWidth = templateFileSingle.BgElement.Left.RelativeWidth = 0.5;
				templateFileSingle.BgElement.Type = BgFileElement.BgType.Multiple;
				templateFileSingle.BgElement.Layout = BgFileElement.MultipleBgLayout.LeftRight;
			}
			return result;
		}


        /// <summary>
        /// left/top/right/bottom are crop fractions already applied to the image. The code finds
        /// the largest part of the remaining image with the slot's aspect (template width ×
        /// RelativeWidth by height) and adds the excess to the crop: left-side slots crop right and
        /// bottom, the centre crops evenly on both sides, right-side slots crop left and bottom. An
        /// uncropped 1000×500 image in a square slot keeps 500×500, giving centre crops of 0.25
        /// left and right, or right 0.5 for a left slot. Values are rounded to 4 places.
        /// </summary>
        public static bool CalculateBackgroundCropParam(TemplateFileSingle templateFileSingle, BgFileElement.MultipleBgItem item, Image image, 
            ref double left, ref double top, ref double right, ref double bottom)
        {
            SizeF pictSize = new SizeF((float)(templateFileSingle.SizeX * item.RelativeWidth), (float)templateFileSingle.SizeY);
            float aspectRatio = pictSize.Width / pictSize.Height;
            int realW = (int)(image.Width * (float)(1.0 - (double)left - (double)right) + 0.5f), realH = (int)(image.Height * (float)(1.0 - (double)top - (double)bottom) + 0.5f);
            int cW = 0, cH = 0;
            cH = (int)((double)(cW = realW) / (double)aspectRatio + 0.5);
            if (cH > realH)
                cW = (int)((double)(cH = realH) * (double)aspectRatio + 0.5);
            if (object.ReferenceEquals(item, templateFileSingle.BgElement.LeftLeft))
            {
                right = Math.Round(right + (double)(realW - cW) / (double)image.Width, 4);
                bottom = Math.Round(bottom + (double)(realH - cH) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Left))
            {
                right = Math.Round(right + (double)(realW - cW) / (double)image.Width, 4);
                bottom = Math.Round(bottom + (double)(realH - cH) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Center))
            {
                left = Math.Round(left + (double)(realW - cW) / (double)image.Width / 2.0, 4);
                top = Math.Round(top + (double)(realH - cH) / (double)image.Height / 2.0, 4);
                right = Math.Round(right + (double)(realW - cW) / (double)image.Width / 2.0, 4);
                bottom = Math.Round(bottom + (double)(realH - cH) / (double)image.Height / 2.0, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.Right))
            {
                left = Math.Round(left + (double)(realW - cW) / (double)image.Width, 4);
                bottom = Math.Round(bottom + (double)(realH - cH) / (double)image.Height, 4);
            }
            else if (object.ReferenceEquals(item, templateFileSingle.BgElement.RightRight))
            {
                left = Math.Round(left + (double)(realW - cW) / (double)image.Width, 4);
                bottom = Math.Round(bottom + (double)(realH - cH) / (double)image.Height, 4);
            }
            return true;
        }

        /// <summary>
        /// Adds a manual crop in percent with two decimals at the front of the template's actions,
        /// but only when some edge crops more than 1% of the image; the slot's template must be a
        /// PicInstance.
        /// </summary>
        public static bool AddDefaultCropAction(TemplateFileSingle templateFileSingle, BgFileElement.MultipleBgItem item, Image image)
        {
            double left = 0, right = 0, top = 0, bottom = 0;
            if (CalculateBackgroundCropParam(templateFileSingle, item, image, ref left, ref top, ref right, ref bottom))
            {
                if (Math.Abs(left) > 0.01 || Math.Abs(top) > 0.01 || Math.Abs(right) > 0.01 || Math.Abs(bottom) > 0.01)
                {
                    ((item.Template as PicInstance).Actions).Insert(0, ImageAction.GetManualCropStr(Math.Round(100 * left, 2), Math.Round(100 * top, 2), Math.Round(100 * right, 2), Math.Round(100 * bottom, 2)));
                }
            }
            return true;
        }

		/// <summary>
		/// Points each slot at the image file name, without the folder: an existing PicInstance
		/// loses the first crop action found, and any other slot gets a new PicInstance. A default
		/// crop for the slot's aspect is then added from the full image when the image loads.
		/// Returns false for a null template, a non-multiple background or null items.
		/// </summary>
		public static bool SetMultipleBgImage(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, string imagePath)
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( result = ( templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple ) )
				{
					if( result = !( items == null ) )
					{
                        PicInstance current = null;
						for( int i = 0; i < items.Length; i ++ )
						{
							if( items[i].Template != null && items[i].Template is PicInstance )
							{
								current = (PicInstance)items[i].Template;
 								double left = 0, right = 0, top = 0, bottom = 0;
                                for (int j = 0; j < current.Actions.Count; j++)
                                {
                                    if (ImageAction.GetCropParams(current.Actions[j], ref left, ref top, ref right, ref bottom))
                                    {
                                        current.Actions.RemoveAt(j);
                                        break;
                                    }
                                }
							}
							else
							{
								items[i].Template = current = new PicInstance();
							}
							current.FileName = Path.GetFileName(imagePath);
							current.BackColor = items[i].BackColor;
                            Image image = TemplateVisualEditor.LoadImage(imagePath);
                            if (image != null)
                            {
                                AddDefaultCropAction(templateFileSingle, items[i], image);
                                image.Dispose();
                            }
                        }
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the color of each slot and, with clearBackground, removes its template; returns
		/// false for a null template, a non-multiple background or null items.
		/// </summary>
		public static bool SetMultipleBgColor(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, Color color, bool clearBackground )
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( result = ( templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple ) )
				{
					if( result = !( items == null ) )
					{
						for( int i = 0; i < items.Length; i ++ )
						{
							items[i].BackColor = color;
							if( clearBackground )
								items[i].Template = null;
						}
					}
				}
			}
			return result;
		}

		public static bool SetMultipleBgColor(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, Color color)
		{
			return SetMultipleBgColor(items, templateFileSingle, color, true);
		}

		/// <summary>
		/// Sets a public property named propertyName by reflection on each slot's template; null
		/// slots, null templates and templates without that property are skipped, and an exception
		/// is shown through OnException. The result reflects only the template, background type and
		/// items checks.
		/// </summary>
		private static bool SetMultipleBgItemPoperty(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, string propertyName, 
			object propertyValue )
		{
			bool result = false;
			if( result = !( templateFileSingle == null ) )
			{
				if( result = ( templateFileSingle.BgElement.Type == BgFileElement.BgType.Multiple ) )
				{
					if( result = !( items == null ) )
					{
						for( int i = 0; i < items.Length; i ++ )
						{
							if( items[i] != null )
							{
								if( items[i].Template != null ) 
								{
									PropertyInfo propertyInfo = null;
									try
									{
										if( ( propertyInfo = items[i].Template.GetType().GetProperty( propertyName ) ) != null )
										{
											propertyInfo.SetValue( items[i].Template, propertyValue, null );
										}
									}
									catch( Exception exception )
									{
										OnException( exception );
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		public static bool SetMultipleBgEffect(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, string effect)
		{
			return SetMultipleBgItemPoperty(items, templateFileSingle, "Effect", effect);
		}

		public static bool SetMultipleBgMask(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, string mask)
		{
			return SetMultipleBgItemPoperty(items, templateFileSingle, "Mask", mask);
		}

		public static bool SetMultipleBgOpacity(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, int opacity)
		{
			return SetMultipleBgItemPoperty(items, templateFileSingle, "Opacity", opacity);
		}

		/// <summary>
		/// Sets the BackColor property of each slot's template to color.
		/// </summary>
		public static bool ChangeMultipleBgOpacity(BgFileElement.MultipleBgItem[] items, TemplateFileSingle templateFileSingle, Color color)
		{
  			return SetMultipleBgItemPoperty(items, templateFileSingle, "BackColor", color);
		}

		#endregion
		#region IComarer implementing classes
		/// <summary>
		/// Compares list indices (boxed ints) by the bounding box left or top of their elements. A
		/// value that is not an int or is out of range compares as 0; ties fall back to the element
		/// Number, so the sort is deterministic.
		/// </summary>
		protected class ElementLocationComparer : IComparer
		{
			private TemplateVisualEditor.ConcatenateDirection _direction;
            private ArrayList _elements;
			public ElementLocationComparer(ArrayList elements, TemplateVisualEditor.ConcatenateDirection direction)
			{
				_direction = direction;
                _elements = elements;
            }
			private double GetComparebleValue(object x)
			{
				double result = 0;
				if( x is int )
				{
					int index = (int)x;
                    if (_elements.Count > index)
					{
						if( _elements[index] is TmplFileElement )
						{
							RectangleF r = TemplateVisualEditor.GetElementAreaReal( (TmplFileElement)_elements[index] );
							switch (_direction)
							{
								case ConcatenateDirection.Horizontal:
									result = r.Left;
									break;
								case ConcatenateDirection.Vertical:
									result = r.Top;
									break;
							}
						}
					}
				}
				return result;
			}
			public int Compare(object x, object y)
			{
				int result = 
                    GetComparebleValue(x).CompareTo(GetComparebleValue(y));
				if( result == 0 )
				{
					result = ((TmplFileElement)_elements[(int)x]).Number.CompareTo(((TmplFileElement)_elements[(int)y]).Number);
				}
				return result;
			}
		}

		/// <summary>
		/// Sorts elements by ascending Number.
		/// </summary>
		protected class ElementNumberComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((TmplFileElement)x).Number.CompareTo(((TmplFileElement)y).Number);
			}

		}
		#endregion
		/// <summary>
		/// Shows the exception's message and stack trace in an error box.
		/// </summary>
		public static void OnException(Exception e)
		{
			MessageBox.Show(
				"Message:\n" + e.Message + 
				"\n\nStackTrace:\n" + e.StackTrace, 
				"Exception", 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Error);
		}
	}

	/// <summary>
	/// A menu item of the editor's element menus (frame, special and package items).
	/// </summary>
	public class MenuItemEx : System.Windows.Forms.MenuItem
	{
	}
}
