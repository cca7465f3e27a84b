namespace UI_Customisation
{
    internal partial class ConfigPanel : System.Windows.Forms.UserControl
    {
        
        
    }
}
