/*
 * Turns a click on this panel into a pick of a color from anywhere on the screen. The click shows
 * the embedded PaintPanel, starts its update timer and swaps the cursor. It then opens a nearly
 * transparent MousePickerFolower as a modal dialog, so the click handler blocks until the user
 * confirms or cancels. When that dialog returns, the color is read back from the PaintPanel and
 * reported through ColorSelected or AbortedColorSelect, and the panel, cursor and timer are reset.
 * The PaintPanel's own ColorSelecting notifications are forwarded as well, and each forwarding
 * method writes SelectedColor before it fires.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    public class ColorMousePicker : Panel
    {
        #region Variables

        /// <summary>
        /// Owned child that holds the colors read back as LastSelectedColor and PixelColor; it is
        /// hidden except while a pick runs, and most display properties below only forward to it.
        /// </summary>
        private PaintPanel m_PaintPanel = new PaintPanel();
        /// <summary>
        /// Overwritten with this control's own Cursor at the start of every pick and restored from
        /// here when the pick ends, so the value set here is only a starting value.
        /// </summary>
        Cursor _OriginalCursor = Cursor.Current;

        MousePickerFolower _MouseFolower = null;

        private Cursor _ColorPickCursor = Cursors.Cross;

        #endregion

        #region Properties

        /// <summary>
        /// Stays Transparent until the first ColorSelecting, ColorSelected or AbortedColorSelect is
        /// raised, since only the Send methods write it.
        /// </summary>
        private Color m_SelectedColor = Color.Transparent;

        /// <summary>
        /// Forwards to the interval of the paint panel's UpdateTimer, which only runs between
        /// StartColorPick and EndColorPick.
        /// </summary>
        [Description("Get/set How fast should the screen update around the mouse")]
        public Int32 ScreenRefreshTime
        {
            set
            {
                this.m_PaintPanel.UpdateTimer.Interval = value;
            }
            get
            {
                return this.m_PaintPanel.UpdateTimer.Interval;
            }
        }

        public Color SelectedColor
        {
            get
            {
                return this.m_SelectedColor;
            }
        }

        [Description("Get/set if the active pixel should be shown")]
        public Boolean ShowPixel
        {
            set
            {
                this.m_PaintPanel.ShowPixel = value;
            }
            get
            {
                return this.m_PaintPanel.ShowPixel;
            }
        }

        [Description("Get/set if the current cursor position should be shown")]
        public Boolean ShowPosition
        {
            set
            {
                this.m_PaintPanel.ShowPosition = value;
            }
            get
            {
                return this.m_PaintPanel.ShowPosition;
            }
        }

        [Description("Get/set the a" + "lign of the position (choose everything, but not the middle")]
        public ContentAlignment PosAlign
        {
            set
            {
                this.m_PaintPanel.PosAlign = value;
            }
            get
            {
                return this.m_PaintPanel.PosAlign;
            }
        }

        [Description("Get/set the position display string format (you have to use #x and #y for the corrdinates values)")]
        public String PosFormat
        {
            set
            {
                this.m_PaintPanel.PosFormat = value;
            }
            get
            {
                return this.m_PaintPanel.PosFormat;
            }
        }


        /// <summary>
        /// The setter discards the value, but this hides Control.Size rather than overriding it, so
        /// code holding the control as a Control or Panel still reaches the base setter.
        /// </summary>
        [Browsable(false)]
        [Description("Get the control size (settings will be ignored)")]
        public new Size Size
        {
            set
            {
            }
            get
            {
                return base.Size;
            }
        }

        [Description("Magnifying ratio (calculate PixelRange*PixelSize*2+PixelSize for the final control size, min. 3)")]
        public Int32 PixelSize
        {
            set
            {
                this.m_PaintPanel.PixelSize = value;

                this.SyncPaintPanelSize();
            }
            get
            {
                return this.m_PaintPanel.PixelSize;
            }
        }

        [Description("Get/set the pixel range (calculate PixelRange*PixelSize*2+PixelSize for the final control size, min. 1)")]
        public Int32 PixelRange
        {
            set
            {
                this.m_PaintPanel.PixelRange = value;

                this.SyncPaintPanelSize();
            }
            get
            {
                return this.m_PaintPanel.PixelRange;
            }
        }

        /// <summary>
        /// Handed to the follower form and set on this control when a pick starts, so a change
        /// takes effect from the next pick.
        /// </summary>
        [Description( "Cursor shown when the user drags the mouse to pick the color" )]
        public Cursor ColorPickCursor
        {
            set
            {
                _ColorPickCursor = value;
            }
            get
            {
                return _ColorPickCursor;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Shared by the three color events; the color passed is the value just written to
        /// SelectedColor.
        /// </summary>
        public delegate void ColorSelectHandler( Object sender, Color selectedColor );
        private ColorSelectHandler m_ColorSelected;
        /// <summary>
        /// Explicit add and remove store handlers in a private delegate field so the Send methods
        /// can test it for null and invoke it directly.
        /// </summary>
        public event ColorSelectHandler ColorSelected
        {
            add
            {
                m_ColorSelected += value;
            }
            remove
            {
                m_ColorSelected -= value;
            }
        }

        private ColorSelectHandler m_ColorSelecting;
        public event ColorSelectHandler ColorSelecting
        {
            add
            {
                m_ColorSelecting += value;
            }
            remove
            {
                m_ColorSelecting -= value;
            }
        }

        private ColorSelectHandler m_AbortedColorSelect;
        public event ColorSelectHandler AbortedColorSelect
        {
            add
            {
                this.m_AbortedColorSelect += value;
            }
            remove
            {
                this.m_AbortedColorSelect -= value;
            }
        }

        private EventHandler m_StartedColorSelect;
        public event EventHandler StartedColorSelect
        {
            add
            {
                this.m_StartedColorSelect += value;
            }
            remove
            {
                this.m_StartedColorSelect -= value;
            }
        }

        #endregion

        // Methods
        public ColorMousePicker()
        {
            this.m_PaintPanel.Visible = false;

            this.Invalidated += new InvalidateEventHandler( ColorMousePicker_Invalidated );
            this.m_PaintPanel.SizeChanged += new EventHandler( m_PaintPanel_SizeChanged );
            // The color argument of the paint panel's notification is ignored;
            // SendSelectingColorEvent reads LastSelectedColor instead.
            this.m_PaintPanel.ColorSelecting += new ColorSelectHandler( m_PaintPanel_ColorSelecting );
            
            this.Controls.Add(this.m_PaintPanel);

            this.MouseClick += new MouseEventHandler(this.ColorMousePicker_MouseClick);
        }

        private void m_PaintPanel_ColorSelecting( object sender, Color selectedColor )
        {
            this.SendSelectingColorEvent();
        }

        private void ColorMousePicker_Invalidated( Object sender, InvalidateEventArgs e )
        {
            this.SyncPaintPanelSize();
        }

        private void SyncPaintPanelSize()
        {
        }

        private void m_PaintPanel_SizeChanged(Object sender, EventArgs e)
        {
            this.SyncPaintPanelSize();
        }

        private void SendStartedSelectingEvent()
        {
            if (this.m_StartedColorSelect != null)
                this.m_StartedColorSelect(this, new EventArgs());
        }

        private void SendSelectingColorEvent()
        {
            // SelectedColor is written before handlers run, so a handler reading the property sees
            // the same color it was passed.
            this.m_SelectedColor = this.m_PaintPanel.LastSelectedColor;

            if (this.m_ColorSelecting != null)
            {
                this.m_ColorSelecting( this, this.m_SelectedColor );
            }
        }

        private void SendColorSelectedEvent()
        {
            this.m_SelectedColor = this.m_PaintPanel.LastSelectedColor;

            if (this.m_ColorSelected != null)
                this.m_ColorSelected(this, this.m_SelectedColor);
        }

        private void SendAbortedSelectingEvent()
        {
            // On cancel SelectedColor is still overwritten, with PixelColor rather than
            // LastSelectedColor, so it does not keep the color of an earlier pick.
            this.m_SelectedColor = this.m_PaintPanel.PixelColor;

            if (this.m_AbortedColorSelect != null)
                this.m_AbortedColorSelect(this, this.m_PaintPanel.PixelColor);
        }

        /// <summary>
        /// StartColorPick does not return until the follower dialog closes, so EndColorPick only
        /// runs after the selected or aborted event has fired.
        /// </summary>
        private void ColorMousePicker_MouseClick(object sender, MouseEventArgs e)
        {
            this.StartColorPick();
            this.EndColorPick();
        }

        private void StartColorPick()
        {
            this.m_PaintPanel.BringToFront();
            this.m_PaintPanel.Visible = true;

            // TopLevel is only changed when the direct parent is a Form; a control nested in
            // another container skips this.
            if ( this.Parent != null )
            {
                if ( this.Parent is Form )
                {
                    ( this.Parent as Form).TopLevel = true;
                }
            }

            this.SendStartedSelectingEvent();

            // The current cursor is saved just before the swap so that EndColorPick can put it
            // back.
            _OriginalCursor = Cursor;
            this.Cursor = _ColorPickCursor;

            this.m_PaintPanel.UpdateTimer.Start();

            // A follower left over from an earlier pick is closed and disposed first; any
            // exception from that is swallowed so the new pick still starts.
            if ( _MouseFolower != null )
            {
                try
                {
                    _MouseFolower.Close();
                    _MouseFolower.Dispose();

                    _MouseFolower = null;
                }
                catch
                {
                }

            }

            _MouseFolower = new MousePickerFolower();
            // The follower's constructor sets a 40x40 MinimumSize, so this 20x20 request ends up
            // as 40x40.
            _MouseFolower.Size = new Size(20, 20);
            _MouseFolower.ColorPickingCursor = _ColorPickCursor;
            // Blocks in the follower's modal loop. Only a left-button release on the follower
            // returns OK; a right click, Escape or any other close gives a different result and
            // counts as aborted.
            DialogResult result = _MouseFolower.StartFolowing();

            if (result == DialogResult.OK)
                this.SendColorSelectedEvent();
            else
                this.SendAbortedSelectingEvent();

            // Disposed only after the events so that handlers run while the follower still exists;
            // exceptions here are swallowed.
            try
            {
                _MouseFolower.Dispose();
                _MouseFolower = null;
            }
            catch
            {
            }
        }

        private void EndColorPick()
        {
            this.m_PaintPanel.Visible = false;
            this.m_PaintPanel.Hide();

            // Puts back the cursor saved in StartColorPick and stops the timer, so the paint panel
            // stops refreshing between picks.
            this.Cursor = _OriginalCursor;
            this.m_PaintPanel.UpdateTimer.Stop();
        }
    }
}
