/*
 * A panel that keeps a list of durations in seconds and draws each one as a flat button whose
 * width is proportional to its share of the total. Every change to the list or to the selected
 * index rebuilds all the buttons through UpdateUI. Clicking a button raises TimeSelected with that
 * button's position. Selecting a button does not change SelectedTimeLine; the caller must set it
 * to move the highlight.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace UI_Customisation
{
    class TimeLinePanel : Panel
    {
        /// <summary>
        /// index is the zero-based position of the clicked segment in the list.
        /// </summary>
        public delegate void TimeSelectedHandler(object sender, int index);

        /// <summary>
        /// -1 highlights nothing, and so does any value that is not a valid list index.
        /// </summary>
        private int m_SelectedTimeLine = -1;
        public int SelectedTimeLine
        {
            get { return m_SelectedTimeLine; }
            set { m_SelectedTimeLine = value; UpdateUI(); }
        }

        public event TimeSelectedHandler TimeSelected;

        private List<int> m_TimeLineList = new List<int>();

        private System.ComponentModel.IContainer components = null;

        public int TotalSeconds
        {
            get
            {
                int total = 0;
                foreach (int tl in m_TimeLineList)
                    total += tl;
                return total;
            }
        }

        public int[] TimeLines { get { return m_TimeLineList.ToArray(); } }

        public int TimeLineElements { get { return m_TimeLineList.Count; } }

        public TimeLinePanel()
        {
            InitializeComponent();
        }

        // validate the index and return the index that will be used in the 
        // list of timelines
        private int ValidateIndex(int index, bool overCount)
        {
            // With overCount, the list length itself is allowed, which means append. For example,
            // with a count of 3, index 5 becomes 3 with overCount and 2 without, and -1 becomes 0.
            // On an empty list without overCount, -1 is clamped to 0, so callers check Count
            // first.
            if (overCount)
            {
                if (index > m_TimeLineList.Count)
                    index = m_TimeLineList.Count;
            }
            else
            {
                if (index > m_TimeLineList.Count - 1)
                    index = m_TimeLineList.Count - 1;
            }
            if (index < 0)
                index = 0;
            return index;
        }

        public void ClearTimeLines()
        {
            m_TimeLineList.Clear();
            UpdateUI();
        }

        public void InsertTimeLine(int time)
        {
            InsertTimeLine(time, m_TimeLineList.Count);
        }

        public void InsertTimeLine(int time, int index)
        {
            index = ValidateIndex(index, true);
            m_TimeLineList.Insert(index, time);
            UpdateUI();
        }

        public void RemoveTimeLine(int index)
        {
            if (m_TimeLineList.Count == 0)
                return;
            // An index outside the valid range is ignored rather than clamped, because clamping
            // would remove the wrong entry.
            if (index != ValidateIndex(index, false))
                return;
            m_TimeLineList.RemoveAt(index);
            UpdateUI();
        }

        public void SetTimeLine(int time, int index)
        {
            if (m_TimeLineList.Count == 0)
                return;
            if (index != ValidateIndex(index, false))
                return;

            if (m_TimeLineList[index] == time)
                return;

            m_TimeLineList[index] = time;

            UpdateUI();
        }

        private void UpdateUI()
        {
            int totalSeconds = TotalSeconds;
            // Disposing a child control removes it from Controls, so the loop walks backwards to
            // keep the remaining indices valid.
            for (int c = Controls.Count - 1; c >= 0; c--)
                Controls[c].Dispose();
            Controls.Clear();

            // An empty or zero total, or a panel with no size, leaves the panel with no buttons
            // and avoids dividing by zero.
            if (totalSeconds == 0 || Width == 0 || Height == 0)
                return;
            // Pixels per second. For example, Width 300 and durations [10, 20, 30] give 5 pixels
            // per second, producing widths 50, 100 and 150 at left positions 0, 50 and 150.
            float result = (float)Width / (float)totalSeconds;

            int left = 0;
            for (int i = 0; i < m_TimeLineList.Count; i++)
            {
                Button btn = new Button();

                btn.Location = new Point(left, 0);
                // The width is truncated: Width 100 with [1, 1, 1] gives three buttons 33 pixels
                // wide, leaving the last pixel uncovered.
                Size size = new Size((int)(result * m_TimeLineList[i]), Height);
                btn.Size = size;
                btn.FlatStyle = FlatStyle.Flat;

                btn.Click += new EventHandler(OnTimeClicked);
                Controls.Add(btn);
                if (i == m_SelectedTimeLine)
                    btn.BackColor = Color.BlueViolet;

                left += size.Width;
            }
        }

        void OnTimeClicked(object sender, System.EventArgs e)
        {
            // Buttons are added in list order and the panel holds nothing else, so the control
            // index equals the timeline index.
            int index = Controls.IndexOf((Control)sender);
            if (index == -1)
                return;
            if (TimeSelected != null)
                TimeSelected(this, index);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container created in InitializeComponent along with the panel.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
