/*
 * Builds one column header inside a given panel from a list view's column: a left-docked filler
 * panel, a splitter and a fill-docked button showing the column text. The button's width is
 * written back to the list view column whenever it changes, so dragging the splitter resizes the
 * column. Index -1 builds a filler header sized to the total width of all columns, with no link
 * back to any column.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelbeLia.Controls
{
    /// <summary>
    /// ColumnElement have header, spliter and subpanel.
    /// Each column is controled by header and panel.
    /// subpanel is filler panel.
    /// </summary>
    public class ColumnElement
    {
        /// <summary>
        /// Filler to the left of the splitter; its width decides how much of the panel is left for
        /// the button.
        /// </summary>
        private Panel m_SubPanel;
        private Button m_Btn;
        private Splitter m_Splitter;
        private Panel m_Panel;
        /// <summary>
        /// Stays null for a filler header, which is why the size handler is attached only for real
        /// columns.
        /// </summary>
        private ColumnHeader m_Col;

        /// <summary>
        /// Create column header
        /// </summary>
        /// <param name="panel">Header panel</param>
        /// <param name="cols">Header column</param>
        /// <param name="index">Column index, or -1 for a filler header</param>
        /// <param name="splitterWidth">Splitter width</param>
        /// <param name="editIndex">NOT USED</param>
        public ColumnElement(Panel panel, ListView.ColumnHeaderCollection cols, int index, int splitterWidth, int editIndex)
        {
            m_Btn = new Button();
            m_Splitter = new Splitter();
            m_SubPanel = new Panel();

            m_Panel = panel;

            if (index != -1)
            {
                m_Col = cols[index];
                // Leaves the column's width for the splitter and button: a 300 wide panel and a
                // 100 wide column give a 200 wide filler.
                m_SubPanel.Size = new System.Drawing.Size(panel.Width - m_Col.Width, 10);
            }
            else
            {
                // Filler header: columns of 100 and 50 give a 150 wide filler, so the empty button
                // covers only the space past the last column.
                int wid = 0;
                for (int i = 0;i<cols.Count;i++)
                    wid += cols[i].Width;
                m_SubPanel.Size = new System.Drawing.Size(wid, 10);
            }
            m_SubPanel.Dock = DockStyle.Left;
            m_SubPanel.BackColor = SystemColors.Control;
            m_SubPanel.Location = new System.Drawing.Point(0, 0);
            m_SubPanel.TabStop = false;

            m_Splitter.Dock = DockStyle.Left;
            m_Splitter.BackColor = SystemColors.Control;
            m_Splitter.Location = new System.Drawing.Point(0, 0);
            m_Splitter.Size = new System.Drawing.Size(splitterWidth, 10);
            m_Splitter.TabStop = false;

            m_Btn.Dock = DockStyle.Fill;
            if (index != -1)
                m_Btn.Text = m_Col.Text;
            else
                m_Btn.Text = "";

            m_Btn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_Btn.BackColor = SystemColors.Control;
            m_Btn.Location = new System.Drawing.Point(0, 0);
            m_Btn.Size = new System.Drawing.Size(10, 10);
            m_Btn.TabStop = false;

            // Windows Forms docks the last-added control first, so this order puts the filler at
            // the left edge, the splitter against it and the button over the rest.
            m_Panel.Controls.Add(m_Btn);
            // With a zero-width filler, for example a column as wide as the panel, the splitter is
            // left out and this header has no drag handle.
            if (m_SubPanel.Width != 0)
                m_Panel.Controls.Add(m_Splitter);
            m_Panel.Controls.Add(m_SubPanel);

            if (index != -1)
            {
                // Dragging the splitter resizes the filler beside it, the fill-docked button takes
                // up the difference, and the handler copies the button's new width to the column.
                m_Btn.SizeChanged += new EventHandler(Btn_SizeChanged);
            }
        }
        /// <summary>
        /// splitter width.
        /// </summary>
        public int SplitterWidth
        {
            get { return m_Splitter.Width; }
            set { m_Splitter.Width = value; }
        }
        /// <summary>
        /// filler panel width.
        /// </summary>
        public int SubPanelWidth
        {
            get { return m_SubPanel.Width; }
            // Changing this moves the button's edge and so, for a real column, also changes the
            // column's width.
            set { m_SubPanel.Width = value; }
        }
        /// <summary>
        /// column button text.
        /// </summary>
        public string ButtonText
        {
            get { return m_Btn.Text; }
            set { m_Btn.Text = value; }
        }
        /// <summary>
        /// column button.
        /// </summary>
        public Button Button
        {
            get { return m_Btn; }
        }
        /// <summary>
        /// splitter.
        /// </summary>
        public Splitter Splitter
        {
            get { return m_Splitter; }
        }
        /// <summary>
        /// filler panel.
        /// </summary>
        public Panel SubPanel
        {
            get { return m_SubPanel; }
        }
        /// <summary>
        /// header panel
        /// </summary>
        public Panel Panel
        {
            get { return m_Panel; }
        }

        private void Btn_SizeChanged(object sender, EventArgs e)
        {
            m_Col.Width = m_Btn.Width;
        }
    }
}
