/*
 * When a MultiBannerPanel is the form's first child, the form finds that panel's TabControl named
 * m_BannerTabs and places a new MultiBannerTabPage in its first tab, exposing it through
 * BannerTabPage.
 */
namespace UI_Customisation
{
    using System.Windows.Forms;

    internal class MultiBannerPanelForm : System.Windows.Forms.Form
    {
        public MultiBannerTabPage BannerTabPage
        {
            get { return m_BannerTabPage; }
        }

        private System.Windows.Forms.TabControl m_BannerTabs = null;
        private MultiBannerTabPage m_BannerTabPage = null;

        public MultiBannerPanelForm()
        {
            // Setup waits for ControlAdded because the panel is added after construction.
            this.ControlAdded += new System.Windows.Forms.ControlEventHandler(MultiBannerPanelForm_ControlAdded);
        }

        private void MultiBannerPanelForm_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            if (this.Controls.Count == 0) return;
            if (!(this.Controls[0] is MultiBannerPanel)) return;
            // Looks the child up by name; when no child has that name, the handler stops without
            // creating a page.
            m_BannerTabs = (System.Windows.Forms.TabControl)this.Controls[0].Controls["m_BannerTabs"];
            if (m_BannerTabs == null) return;

            m_BannerTabPage = new MultiBannerTabPage();
            m_BannerTabs.TabPages.Add(new System.Windows.Forms.TabPage());
            m_BannerTabs.TabPages[0].Controls.Add(m_BannerTabPage);
        }
    }
}
