/*
 * Declares album preview types, the activate/deactivate pair a wizard step implements, and a
 * selection-changed handler type.
 */
namespace TelbeLia.Controls
{
    public enum AlbumPreviewAlbumType
    {
        book = 0,
        calendar = 1,
        poster = 2,
        screws = 3
    }

    public interface IWizardStep
    {
        void ActivateStep();
        void DeactivateStep();
    }

    public delegate void SelChangedEventHandler(object server, SelChangedEventArgs e);
}
