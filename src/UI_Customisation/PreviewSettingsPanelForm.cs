using System.Windows.Forms;

namespace UI_Customisation
{
    /// <summary>
    /// Empty form with only a parameterless constructor; ConfigPanel finds it by the panel's name
    /// + "Form" and wraps PreviewSettingsPanel in it for the dialog texts.
    /// </summary>
    internal class PreviewSettingsPanelForm : Form
    {
        public PreviewSettingsPanelForm()
        {
        }
    }
}
