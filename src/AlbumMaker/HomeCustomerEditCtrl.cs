/*
 * Adds a title picker and an optional birth date to the inherited customer edit form. The
 * birth-date checkbox controls whether the date picker is enabled, through its CheckedChanged
 * handler, and BirthDate reads that state, using DateTime.MinValue to mean no date. Titles fills
 * the combo box, and OnLoad shows the combo only if it has items at that moment, so Titles must be
 * set before the control loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlbumMaker
{
    public partial class HomeCustomerEditCtrl : CustomerEditCtrl
    {
        private string[] m_titles = null;
        public bool m_allowBirthDate = true;

        public HomeCustomerEditCtrl()
        {
            InitializeComponent();

            // Brings the checkbox in line with the picker; the CheckedChanged handler then copies
            // Checked back to the picker's Enabled.
            cboxBirthDate.Checked = dtpBirthDate.Enabled;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Visibility is decided only here, so titles set after loading neither show nor hide
            // the combo.
            cmbTitle.Visible = cmbTitle.Items.Count > 0;

            if (!DesignMode)
            {
                // The caption is replaced by the text with id 63023 only at run time, so the
                // designer keeps the literal caption.
                if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
                {
                    cboxBirthDate.Text = TelbeLia.Utilities.ApplicationTexts.Global.Text(63023);
                }
            }
        }

        public string[] Titles
        {
            get { return m_titles; }
            set
            {
                m_titles = value;
                cmbTitle.Items.Clear();
                if (m_titles != null)
                {
                    if (m_titles.Length > 0)
                    {
                        cmbTitle.Items.AddRange(m_titles);
                    }
                }
            }
        }

        public string Title
        {
            get { return cmbTitle.Text; }
            set { cmbTitle.Text = value; }
        }

        public bool AllowBirthDate
        {
            get { return m_allowBirthDate; }
            set 
            { 
                m_allowBirthDate = value;
                // Hides or shows both controls but leaves the picker's Enabled alone, so BirthDate
                // still returns a date while they are hidden if the box was checked.
                cboxBirthDate.Visible = dtpBirthDate.Visible = m_allowBirthDate;
            }
        }

        public DateTime BirthDate
        {
            get
            {
                if (this.dtpBirthDate.Enabled)
                {
                    return this.dtpBirthDate.Value;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            set
            {
                // MinValue clears the checkbox, which disables the picker; the picker keeps its
                // old value, but the getter returns MinValue while the picker is disabled.
                this.cboxBirthDate.Checked = value != DateTime.MinValue;
                if (value != DateTime.MinValue)
                {
                    this.dtpBirthDate.Value = value;
                }
            }
        }

        private void cboxBirthDate_CheckedChanged(object sender, EventArgs e)
        {
            this.dtpBirthDate.Enabled = cboxBirthDate.Checked;
        }
    }
}
