/*
 * Shows a borderless start dialog where the user picks a new, open, load, continue or exit action.
 * Each choice stores a WelcomScreenDialogResult, sets DialogResult to OK and closes the form, so
 * callers read Result after ShowDialog to learn what was chosen. The two-argument constructor
 * applies localized texts, themed button images and label colour, drops the load controls when
 * loading is not allowed, and mirrors the layout for right-to-left. The view-demo action opens a
 * URL and leaves the dialog open. OnShown may run the main form's update check first, and it reads
 * m_mainForm, which only the two-argument constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelbeLia.Controls;
using static TelbeLia.Utilities.ApplicationTexts;
using static TelbeLia.Utilities.Win32Api;
using AlbumMaker.Utils;

namespace AlbumMaker
{
    public partial class WelcomeScreenDlg : Form
    {
        public enum WelcomScreenDialogResult
        {
            New,
            Open,
            Load,
            Close,
            Exit
        };

        /// <summary>
        /// Starts as Exit, so a dialog closed without pressing any button reports Exit. Every
        /// button path sets DialogResult to OK, so Result is the only way to tell the choices
        /// apart.
        /// </summary>
        private WelcomScreenDialogResult m_result = WelcomScreenDialogResult.Exit;
        protected string m_demoURL = "";
        protected string m_welcomeURL = "";
        protected MainForm m_mainForm = null;

        public WelcomScreenDialogResult Result
        {
            get { return m_result; }
        }

        public string DemoURL
        {
            set { m_demoURL = value; }
        }

        public string WelcomeURL
        {
            set { m_welcomeURL = value; }
        }

        /// <summary>
        /// Holds the view-demo label's resting colour, which MouseLeave restores after the hover
        /// highlight.
        /// </summary>
        private Color m_colorNormal = Color.Empty;
        /// <summary>
        /// Constructor
        /// </summary>
        public WelcomeScreenDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WelcomeScreenDlg(bool allowLoadAlbum, MainForm mainForm)
        {
            m_mainForm = mainForm;

            InitializeComponent();

            Global.SetDialogTexts(this);

            if (Global.RightToLeft) lblViewDemo.TextAlignment = ContentAlignment.MiddleLeft;

            AlbumMakerRuntimeEnvironment.SetButtonImages(btnNew, "WelcomeDialog.All.New");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnOpen, "WelcomeDialog.All.Open");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnLoad, "WelcomeDialog.All.Load");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnClose, "WelcomeDialog.All.Close");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnExit, "WelcomeDialog.All.Exit");
            AlbumMakerRuntimeEnvironment.SetButtonImages(btnViewDemo, "WelcomeDialog.All.Demo");

            Color color = Color.Empty;
            // Only a non-empty colour from the theme lookup recolours the labels. Otherwise the
            // label colours set in InitializeComponent stay.
            if ((color = AlbumMakerRuntimeEnvironment.GetElementColor("WelcomeDialog.All.TextColor")) !=
                Color.Empty)
            {
                foreach (object c in Controls)
                {
                    Control control = (Control) c;
                    if (control is ImageLabelCtrl)
                    {
                        ((ImageLabelCtrl) control).ColorNormal = color;
                    }
                }
            }

            // Read after the recolouring loop so the hover restore returns to the themed colour
            // instead of the colour set in InitializeComponent.
            m_colorNormal = lblViewDemo.ColorNormal;

            if (!DesignMode)
            {
                if (!allowLoadAlbum)
                {
                    // The load button and label are removed from the form, not hidden. Because
                    // this happens before the right-to-left loop below, that loop never
                    // repositions them.
                    btnLoad.Parent.Controls.Remove(btnLoad);
                    lblLoad.Parent.Controls.Remove(lblLoad);
                }
            
                if (Global != null && Global.RightToLeft)
                {
                    foreach (object c in Controls)
                    {
                        Control control = (Control) c;
                        FlipControlX(control);
                    }

                    // Only the demo button's images are mirrored; the other buttons keep their
                    // images as loaded. RotateFlip changes each Image object in place.
                    if (btnViewDemo.ImageNormal != null) btnViewDemo.ImageNormal.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (btnViewDemo.ImageActive != null) btnViewDemo.ImageActive.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (btnViewDemo.ImageInactive != null) btnViewDemo.ImageInactive.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    if (btnViewDemo.ImagePushed != null) btnViewDemo.ImagePushed.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
            }
        }

        private void FlipControlX(Control control)
        {
            // Mirrors the gap to the right edge onto the left edge. For example, in the
            // 553-pixel-wide client area, btnViewDemo at X 501 with width 22 has Right 523, so its
            // new X is 553 - 523 = 30.
            control.Location = new Point(control.Parent.ClientRectangle.Width - control.Right, control.Location.Y);
        }

        private void OnNew()
        {
            m_result = WelcomScreenDialogResult.New;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnOpen()
        {
            m_result = WelcomScreenDialogResult.Open;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnLoad()
        {
            m_result = WelcomScreenDialogResult.Load;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnViewDemo()
        {
            // With no demo URL set, the click does nothing and the dialog stays open.
            if (!string.IsNullOrEmpty(m_demoURL))
                Shell.ShellExecute(IntPtr.Zero, "open", m_demoURL, null, null, Shell.SW_SHOWNORMAL);
        }

        private void OnClose()
        {
            m_result = WelcomScreenDialogResult.Close;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            m_result = WelcomScreenDialogResult.Exit;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            OnNew();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            OnOpen();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            OnClose();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            OnLoad();
        }

        private void btnViewDemo_Click(object sender, EventArgs e)
        {
            OnViewDemo();
        }

        private void lblViewDemo_Click(object sender, EventArgs e)
        {
            OnViewDemo();
        }

        private void lblViewDemo_MouseEnter(object sender, EventArgs e)
        {
            // Highlights the link-like label while the mouse is over it. MouseLeave then restores
            // m_colorNormal.
            lblViewDemo.ColorNormal = SystemColors.Highlight;
        }

        private void lblViewDemo_MouseLeave(object sender, EventArgs e)
        {
            lblViewDemo.ColorNormal = m_colorNormal;
        }

        protected override void OnShown(EventArgs e)
        {
            // Lab users skip the update check entirely.
            if (!m_mainForm.CommonData.IsLabUser)
            {
                try
                {
                    if (m_mainForm.CommonData.LocalConfig.AutoCheckFtp)
                    {
                        // Both windows are repainted before TryToUpdate runs. Any exception from
                        // the check is passed to GeneralUtils.OnException, and the dialog still
                        // finishes showing.
                        this.Refresh();
                        m_mainForm.Refresh();
                        m_mainForm.TryToUpdate();
                    }
                }
                catch (Exception exc)
                {
                    GeneralUtils.OnException(exc);
                }
            }

            base.OnShown(e);
            // Runs after base.OnShown. The dialog then activates and focuses itself so it sits in
            // front, ready for input.
            m_mainForm.TopLevel = true;
            Activate();
            Focus();
        }
    }
}
