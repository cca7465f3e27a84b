/*
 * Shows a ColorSet as a grid of buttons, one per slot, with a slightly larger black panel placed
 * behind the selected button as a frame. CreatePanels rebuilds every button from the current set
 * and layout fields. Every layout setter and SetColorSet calls it, so changing any of them
 * discards and recreates the controls. Clicking a button selects it through SelectItem, which
 * moves the frame and raises SelectionChanged with the index, color and blank flag. Edits made
 * through the indexer or DeleteItem go to the shared ColorSet and repaint the matching button.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;

namespace TelbeLia.Controls
{
    public class ColorSetPanel : Panel
    {
        #region Class Members
        private Button[] m_ColorPanelList = null;
        private Panel m_SelectionShowPanel = null;

        /// <summary>
        /// Set while SelectItem clears the old selection, so UnselectItem does not raise its own
        /// event in between.
        /// </summary>
        private bool m_IsUpdating = false;
        private ColorSet m_ColorSet = null;
        private int m_SelectedIndex = -1;
        /// <summary>
        /// Size of the blank ColorSet created when no set is supplied. It is read from
        /// ColorSet.DefaultListSize once, when the panel is constructed.
        /// </summary>
        private int m_DefaultColorSetListSize = ColorSet.DefaultListSize;
        private byte m_ColorPanelWidth = 16;
        private byte m_ColorPanelHeight = 16;
        private byte m_ColorPanelDistanceX = 2;
        private byte m_ColorPanelDistanceY = 2;
        private byte m_ColorPanelBorderX = 5;
        private byte m_ColorPanelBorderY = 5;
        private byte m_ColorPanelHighlightSize = 3;
        private byte m_ColorPanelNumOfItemsPerRow = 4;
        #endregion // Class Members

        #region Public Properties
        /// <summary>
        /// Color access (read/write)
        /// </summary>
        public Color this[int index]
        {
            get { return m_ColorSet[index]; }
            set
            {
                // Out-of-range writes are dropped. Reads go to the ColorSet, which returns its
                // DefaultColor for them.
                if (index < 0 || index >= m_ColorSet.Length)
                    // Not exist
                    return;

                m_ColorSet[index] = value;
                m_ColorPanelList[index].BackColor = m_ColorSet[index]; // Preview
            }
        }

        /// <summary>
        /// Color list (write only)
        /// </summary>
        public ColorSet ColorList
        {
            // Write-only alias for SetColorSet; GetColorSet reads the set back.
            set { SetColorSet(value); }
        }

        /// <summary>
        /// SelectedIndex
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set { SelectItem(value); }
        }

        /// <summary>
        /// Default color list size
        /// </summary>
        public int DefaultColorSetListSize
        {
            get { return m_DefaultColorSetListSize; }
            set
            {
                // No SelectionChanged event is raised for the selection dropped here.
                m_DefaultColorSetListSize = value;

                // Override current color set with an empty color set of this size
                m_SelectedIndex = -1;
                m_ColorSet = null;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel width
        /// </summary>
        public byte ColorPanelWidth
        {
            get { return m_ColorPanelWidth; }
            // Like every layout setter below, this rebuilds all buttons at once. The new frame
            // starts hidden, so the selection is not shown again until SelectItem is called.
            set
            {
                m_ColorPanelWidth = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel height
        /// </summary>
        public byte ColorPanelHeight
        {
            get { return m_ColorPanelHeight; }
            set
            {
                m_ColorPanelHeight = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel distance (X)
        /// </summary>
        public byte ColorPanelDistanceX
        {
            get { return m_ColorPanelDistanceX; }
            set
            {
                m_ColorPanelDistanceX = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel distance (Y)
        /// </summary>
        public byte ColorPanelDistanceY
        {
            get { return m_ColorPanelDistanceY; }
            set
            {
                m_ColorPanelDistanceY = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel border (X)
        /// </summary>
        public byte ColorPanelBorderX
        {
            get { return m_ColorPanelBorderX; }
            set
            {
                m_ColorPanelBorderX = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel border (Y)
        /// </summary>
        public byte ColorPanelBorderY
        {
            get { return m_ColorPanelBorderY; }
            set
            {
                m_ColorPanelBorderY = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel highlight size
        /// </summary>
        public byte ColorPanelHighlightSize
        {
            get { return m_ColorPanelHighlightSize; }
            set
            {
                m_ColorPanelHighlightSize = value;
                CreatePanels();
            }
        }

        /// <summary>
        /// Color panel item per row
        /// </summary>
        public byte ColorPanelNumOfItemsPerRow
        {
            get { return m_ColorPanelNumOfItemsPerRow; }
            set
            {
                m_ColorPanelNumOfItemsPerRow = value;
                CreatePanels();
            }
        }
        #endregion // Public Properties

        #region Public Events
        public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);
        public event SelectionChangedHandler SelectionChanged;
        #endregion // Public Events

        #region Constructor/Destructor

        public ColorSetPanel()
        {
            SetColorSet(null);
        }

        public ColorSetPanel(ColorSet colorSet)
        {
            SetColorSet(colorSet);
        }


        #endregion // Constructor/Destructor

        #region Public Methods
        /// <summary>
        /// Stores the given set by reference, so edits made through the panel change the caller's
        /// object. Null gets a new blank set of DefaultColorSetListSize slots. The selection is
        /// cleared without raising SelectionChanged.
        /// </summary>
        public void SetColorSet(ColorSet colorSet)
        {
            m_SelectedIndex = -1;
            m_ColorSet = colorSet;
            CreatePanels();
        }

        public ColorSet GetColorSet()
        {
            return m_ColorSet;
        }
        #endregion // Public Methods

        #region Protected Methods
        /// <summary>
        /// Lays the buttons out row by row from the border: x advances by width plus DistanceX and
        /// wraps after NumOfItemsPerRow items. With the defaults (16 px buttons, 2 px gaps, 5 px
        /// border, 4 per row), items 0-3 sit at x 5, 23, 41 and 59 on y 5, and item 4 starts the
        /// next row at (5, 23).
        /// </summary>
        private void CreatePanels()
        {
            // Destroy any existing panels
            DestroyPanels();

            if( m_ColorSet == null )
                m_ColorSet = new ColorSet( m_DefaultColorSetListSize );

            int x = m_ColorPanelBorderX;
            int y = m_ColorPanelBorderY;

            // Build the panels array
            m_ColorPanelList = new Button[m_ColorSet.Length];

            m_SelectionShowPanel = new Panel();
            m_SelectionShowPanel.BackColor = Color.Black;
            // The frame extends HighlightSize beyond the button on each side, giving 16 + 3 * 2 =
            // 22 px with the defaults.
            m_SelectionShowPanel.Height = m_ColorPanelHeight + m_ColorPanelHighlightSize * 2;
            m_SelectionShowPanel.Width  = m_ColorPanelWidth  + m_ColorPanelHighlightSize * 2;
            m_SelectionShowPanel.Visible     = false;
            
            // Counts the items placed in the current row, starting at 1 for the first.
            int counter = 1; //reset counter
            for (int i = 0; i < m_ColorSet.Length; i++)
            {
                // Check that the panel list is big enough
                if (i >= m_ColorPanelList.Length)
                    break;
                    
                m_ColorPanelList[i] = new Button();
                m_ColorPanelList[i].Height   = (int)m_ColorPanelHeight; 
                m_ColorPanelList[i].Width    = (int)m_ColorPanelWidth;
                m_ColorPanelList[i].Location = new Point( x, y );
                m_ColorPanelList[i].FlatStyle = FlatStyle.Standard;
                Controls.Add( m_ColorPanelList[i] );

                // Reposition the cursor
                if( counter < m_ColorPanelNumOfItemsPerRow )
                {
                    counter++;
                    x += m_ColorPanelWidth + m_ColorPanelDistanceX;
                }
                else
                {
                    counter = 1;
                    x = m_ColorPanelBorderX;
                    y += m_ColorPanelHeight + m_ColorPanelDistanceY;
                }

                // Create the color
                m_ColorPanelList[i].BackColor = m_ColorSet[i];

                // Add mouse event
                m_ColorPanelList[i].Click += new EventHandler(OnMouseUpPanel);
            }

            // Add color controls
            Controls.Add(m_SelectionShowPanel);
        }

        /// <summary>
        /// Removes each button from whatever parent currently holds it, ignoring failures, and
        /// disposes it, then removes and disposes the frame. Before any buttons exist, it returns
        /// at once.
        /// </summary>
        private void DestroyPanels()
        {
            if (m_ColorPanelList == null)
                return;

            foreach (Button cp in m_ColorPanelList)
            {
                if (cp == null)
                    continue;

                try
                {
                    // Note: we do this because the controls might have been replaced after we previously created them
                    cp.Parent.Controls.Remove(cp);
                }
                catch { }
                cp.Dispose();
            }


            m_ColorPanelList = null;

            // Remove highlight
            Controls.Remove( m_SelectionShowPanel );
            m_SelectionShowPanel.Dispose();
            m_SelectionShowPanel = null;
        }

        /// <summary>
        /// Clears the old selection quietly, then records the new index. Any out-of-range index,
        /// including -1, leaves nothing selected and raises no event. For a valid index, the frame
        /// is moved HighlightSize up and left of the button, for example to (20, 2) for a button at
        /// (23, 5), and the button is brought in front of it.
        /// </summary>
        public void SelectItem(int index)
        {
            // Pre-update
            m_IsUpdating = true;
            UnselectItem();
            m_IsUpdating = false;

            // Sanity check
            if (index < 0 || index >= m_ColorPanelList.Length)
            {
                m_SelectedIndex = -1;
            }
            else
            {
                // Update...
                m_SelectedIndex = index;
                m_SelectionShowPanel.Location = new Point( m_ColorPanelList[m_SelectedIndex].Location.X - m_ColorPanelHighlightSize, m_ColorPanelList[m_SelectedIndex].Location.Y - m_ColorPanelHighlightSize );
                m_SelectionShowPanel.Visible     = true;
                m_ColorPanelList[m_SelectedIndex].BringToFront();

                // Step 2: Update other objects
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(m_SelectedIndex, this[m_SelectedIndex], IsBlank(m_SelectedIndex)));
            }
        }

        /// <summary>
        /// When called directly with a selection, raises SelectionChanged after the index is reset.
        /// The event therefore carries index -1, ColorSet's DefaultColor and a blank flag of true,
        /// since the set treats -1 as out of range.
        /// </summary>
        public void UnselectItem()
        {
            if (m_SelectedIndex == -1)
                // Nothing to do here
                return;

            // Un-highlight
            m_ColorPanelList[m_SelectedIndex].FlatStyle = FlatStyle.Standard;
            // Hide highlight
            m_SelectionShowPanel.Visible     = false;

            // Update
            m_SelectedIndex = -1;

            if( !m_IsUpdating && SelectionChanged != null )
                // Update other objects
                SelectionChanged( this, new SelectionChangedEventArgs( m_SelectedIndex, this[m_SelectedIndex], IsBlank( m_SelectedIndex ) ) );
        }

        public bool IsBlank(int index)
        {
            return m_ColorSet.IsBlank(index);
        }

        /// <summary>
        /// Blanks the slot in the shared set and repaints its button with the DefaultColor the slot
        /// now holds. A selection on that item stays, and no event is raised.
        /// </summary>
        public void DeleteItem(int index)
        {
            if (index < 0 || index >= m_ColorSet.Length)
                return;

            // Remove the item
            m_ColorSet.DeleteColor(index);

            // Update the item's ColorPanel representation
            if (index < 0 || index >= m_ColorPanelList.Length)
                return;

            m_ColorPanelList[index].BackColor = m_ColorSet[index];
        }

        /// <summary>
        /// Delegates to ColorSet.FindNextBlankItem, so the search wraps around and returns -1 when
        /// no slot is blank.
        /// </summary>
        public int NextBlankItem(int index)
        {
            return m_ColorSet.FindNextBlankItem(index);
        }
        #endregion // Protected Methods

        #region Event Handling
        /// <summary>
        /// Handles each button's Click by finding the sender's position in the button array and
        /// selecting it. A button not in the array gives -1, which clears the selection.
        /// </summary>
        private void OnMouseUpPanel(object sender, EventArgs e)
        {
            int index = new List<Button>(m_ColorPanelList).IndexOf((Button)sender);
            SelectItem(index);
        }
        #endregion // Event Handling
    }
}
