/*
 * Keeps a list of file paths in memory. Paths typed in or picked with the browse button are
 * checked and appended by Add, and selected rows are removed after a confirmation. The list view
 * is never edited directly; it is always rebuilt from the private list. Callers fill and read the
 * list through Attachments. The list is not rolled back on Cancel, so the caller must check the
 * dialog result. Right-to-left layout follows Global.RightToLeft.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;

namespace AlbumMaker
{
    public partial class MailAttachmentsDlg : Form
    {
        #region variables

        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;
        
        #endregion

        #region constructors

        /// <summary>
        /// Only builds the controls: no texts, no right-to-left mode, no closing handler and no
        /// column width are set, and the argument is not read.
        /// </summary>
        public MailAttachmentsDlg( bool forText )
        {
            InitializeComponent();
        }

        public MailAttachmentsDlg()
        {
            InitializeComponent();

            Global.SetDialogTexts( (Form)this );

            SetRightToLeft();
            this.FormClosing += new FormClosingEventHandler(OnFormClosing);

            // only expand the "file" column of the list view
            if (m_AttachmentsList.Columns.Count > 0)
            {
                // Stretches the single header-less column across the list, e.g. a list 472 wide
                // gives a 467-wide column.
                m_AttachmentsList.Columns[0].Width = m_AttachmentsList.Width - 5;
            }
        }
        #endregion

        #region RightToLeft text handling

        // Set right to left mode of all controls
        private void SetRightToLeft()
        {
            // Only direct children of the form are set; the controls inside the group boxes
            // inherit the ambient RightToLeft value from them.
            for( int idx = 0; idx < Controls.Count; idx++ )
            {
                Control ctl = Controls[ idx ];
                if( Global.RightToLeft ) ctl.RightToLeft = RightToLeft.Yes;
            }
        }

        
        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created, so Global.RightToLeft must hold its
                // final value before the dialog is shown.
                CreateParams cp = base.CreateParams;
                if (!this.DesignMode)
                {
                    if (Global.RightToLeft) cp.ExStyle |= WS_EX_LAYOUTRTL;
                    if (Global.RightToLeft) cp.ExStyle |= WS_EX_NOINHERITLAYOUT;
                }
                return cp;
            }
        }
        #endregion
        
        #region public propeties

        public String[] Attachments
        {
            get { return m_Attachments.ToArray(); }
            set
            {
                // A null value leaves an empty list. Any other array is copied, so later edits
                // never touch the caller's array, and the copy is shown in the list view.
                if (value == null)
                {
                    m_Attachments = new List<String>();
                    RefreshAttachments();
                }
                else
                {
                    m_Attachments = new List<String>(value);
                    RefreshAttachments();
                }
            }
        }
        #endregion



        #region private functions

        //---------------------------------------------------------------------
        // make the list view contain the m_Attachments items.
        //
        private void RefreshAttachments()
        {
            
            // Clearing first keeps the view an exact image of m_Attachments, in the same order.
            m_AttachmentsList.Items.Clear();
            foreach (string attachment in m_Attachments)
            {
                m_AttachmentsList.Items.Add(attachment);
            }
        }
        #endregion

        #region controls event handlers

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            RefreshAttachments();
        }


        private void m_OKButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // DialogResult is still unset here, so ShowDialog reports Cancel.
            Close();
        }

        private void m_AddButton_Click(object sender, EventArgs e)
        {
            if (m_FilePathText.Text == string.Empty)
            {
                MessageBox.Show("Please enter a file in the file box");
                m_FilePathText.Focus();
                return;
            }

            // The duplicate test is an exact, case-sensitive string match, so C:\a.jpg and
            // c:\A.JPG are both accepted.
            if (m_Attachments.IndexOf(m_FilePathText.Text) != -1)
            {
                MessageBox.Show("File allready exists in the list");
                m_FilePathText.Focus();
                return;
            }

            // Only the form of the name is checked, not whether the file exists: report.pdf
            // passes, C:\docs\report is refused.
            if (!Path.HasExtension(m_FilePathText.Text))
            {
                MessageBox.Show("Invalid file name");
                m_FilePathText.Focus();
                return;
            }

            m_Attachments.Add(m_FilePathText.Text);
            RefreshAttachments();
        }

        private void m_RemoveButton_Click(object sender, EventArgs e)
        {
            if (m_AttachmentsList.SelectedItems.Count == 0)
            {
                MessageBox.Show("Please select an item from the list");
                return;
            }
            if (MessageBox.Show("Are you sure you want to remove selected items from the list ?", "Are you sure ?", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            // Entries are removed from the backing list by their text, first match only. The view
            // is rebuilt afterwards, so its selection is not changed while it is being enumerated.
            foreach (ListViewItem i in m_AttachmentsList.SelectedItems)
                m_Attachments.Remove(i.Text);

            RefreshAttachments();
        }

        private List<String> m_Attachments = new List<String>();


        private void m_BrowseButton_Click(object sender, EventArgs e)
        {
            // Displays an OpenFileDialog so the user can select a file.
            OpenFileDialog MyDialog = new OpenFileDialog();
            MyDialog.RestoreDirectory = true;
            MyDialog.CheckPathExists = true;
            DialogResult dr = MyDialog.ShowDialog();

            if (!(dr == DialogResult.OK))
                return;

            FileSupport.ResolveWorkingDir();
            // Browsing only fills the text box; the path is added only when the user presses Add
            // and the path passes its checks.
            m_FilePathText.Text = MyDialog.FileName;
        }
        #endregion
    }
}
