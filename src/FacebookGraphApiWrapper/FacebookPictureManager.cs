/*
 * The user's Facebook session, through which pictures are imported.
 * Facebook sign-in is an outside service this build has no Facebook application for: Login is a plain
 * stand-in that never signs in, so no folders or pictures are read.
 */
namespace FacebookGraphApiWrapper
{
    public class FacebookPictureManager
    {
        private FacebookLoginResult m_LoginResult = FacebookLoginResult.Failed;

        public FacebookLoginResult LoginResult { get { return m_LoginResult; } }

        public FacebookLoginResult Login()
        {
            m_LoginResult = FacebookLoginResult.Failed;
            TelbeLia.Files.LogWriter.WriteLog("Facebook", "Login: no Facebook sign-in is available", 1);
            return m_LoginResult;
        }
    }
}
