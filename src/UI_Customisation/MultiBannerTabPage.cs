/*
 * Wraps the banner editing controls in a user control that exposes the picture panel, duration,
 * banner URL and link URL as properties. The constructor hooks each editable control to
 * OnValueChanged, so any edit raises ControlChanged with the edited control as sender. SetLanguage
 * copies caption text from another instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelbeLia.Controls;
using TelbeLia.Utilities;
using System.Windows.Forms;

namespace UI_Customisation
{
    partial class MultiBannerTabPage : UserControl
    {
        public MultiBannerTabPage()
        {
            InitializeComponent();

            FormUtil.RecursiveAdjustLanguageControl(this);

            m_PictureBox.BackgroundImageChanged += OnValueChanged;
            m_BannerLinkUrlTxt.TextChanged += OnValueChanged;
            m_BannerUrlTxt.TextChanged += OnValueChanged;
            m_SecondsToShowNum.ValueChanged += OnValueChanged;
            // Lowers the designer's minimum of 2 to 1; the designer's starting value of 2 stays
            // within range.
            m_SecondsToShowNum.Minimum = 1;
            m_SecondsToShowNum.Maximum = 3600;
        }

        public ImageSelectPanel BannerPictureBox
        {
            get { return m_PictureBox; }
        }

        public GroupBox BannerPictureGBox
        {
            get { return m_PictureGroupBox; }
        }

        public Int32 BannerNumOfSeconds
        {
            get { return (Int32)m_SecondsToShowNum.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for values outside
            // Minimum..Maximum, here 1 to 3600.
            set { m_SecondsToShowNum.Value = value; }
        }

        public String BannerURLText
        {
            get { return m_BannerUrlTxt.Text; }
            set { m_BannerUrlTxt.Text = value; }
        }

        public String BannerLinkURLText
        {
            get { return m_BannerLinkUrlTxt.Text; }
            set { m_BannerLinkUrlTxt.Text = value; }
        }

        /// <summary>
        /// Copies only captions from the template, leaving this page's entered URLs, duration and
        /// picture unchanged.
        /// </summary>
        public void SetLanguage(MultiBannerTabPage template)
        {
            this.m_BannerLinkUrlLabel.Text = template.m_BannerLinkUrlLabel.Text;
            this.m_BannerUrlLabel.Text = template.m_BannerUrlLabel.Text;
            this.m_InformLabel.Text = template.m_InformLabel.Text;
            this.m_PictureGroupBox.Text = template.m_PictureGroupBox.Text;
            this.m_SecondsToShowLabel.Text = template.m_SecondsToShowLabel.Text;
        }

        private ControlChangedEventHandler m_ControlChanged;
        public delegate void ControlChangedEventHandler(object sender, EventArgs e);

        public event ControlChangedEventHandler ControlChanged
        {
            // Synchronized locks on this instance, so concurrent subscribes and unsubscribes
            // cannot lose a delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ControlChanged = (ControlChangedEventHandler)Delegate.Combine(m_ControlChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ControlChanged = (ControlChangedEventHandler)Delegate.Remove(m_ControlChanged, value);
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler is removed in between.
            var handler = this.m_ControlChanged;
            if ((handler != null))
            {
                handler(sender, e);
            }
        }
    }
}
