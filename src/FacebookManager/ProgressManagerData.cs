/*
 * Holds progress bounds and position only in name: each getter returns 0 and each setter discards
 * its value.
 */
namespace FacebookManager
{
    public class ProgressManagerData
    {
        public int MaxProgress
        {
            get { return 0; }
            set { }
        }

        public int MinProgress
        {
            get { return 0; }
            set { }
        }

        public int CurrentProgress
        {
            get { return 0; }
            set { }
        }
    }
}
