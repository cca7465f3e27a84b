/*
 * Declares the outcomes of a Facebook login and the kinds of folder browsed.
 */
namespace FacebookGraphApiWrapper
{
    public enum FacebookLoginResult
    {
        Success,
        Canceled,
        Failed
    }

    public enum FacebookFolderType
    {
        Unknown,
        User,
        Album
    }
}
