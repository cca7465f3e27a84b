/*
 * The splash screen shown while the album editor starts: a frameless window in the middle of the
 * screen holding the skin's SplashScreen picture. The start routine shows it before the main
 * window is built and hides it when the main window first shows, or before a dialog at start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlbumMaker
{
    public class SplashScreenCtrl : Form
    {
        private static SplashScreenCtrl m_splashScreen = null;

        private SplashScreenCtrl(Bitmap image)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            BackgroundImage = image;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = image.Size;
        }

        /// <summary>
        /// Shows the picture as the splash screen, in place of one already shown.
        /// </summary>
        public static void ShowSplashScreenCtrl(Bitmap image)
        {
            HideSplashScreenCtrl();
            if (image == null)
                return;
            m_splashScreen = new SplashScreenCtrl(image);
            m_splashScreen.Show();
            m_splashScreen.Refresh();
        }

        /// <summary>
        /// Closes the splash screen, if one is shown.
        /// </summary>
        public static void HideSplashScreenCtrl()
        {
            if (m_splashScreen != null)
            {
                SplashScreenCtrl splashScreen = m_splashScreen;
                m_splashScreen = null;
                splashScreen.Close();
                splashScreen.Dispose();
            }
        }
    }
}
