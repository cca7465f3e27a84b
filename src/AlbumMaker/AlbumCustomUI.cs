/*
 * Defines nested enums that name the customizable parts of the application's screens: the
 * top-level dialogs, the areas within each dialog, and the elements within each area, such as
 * buttons, colors and backgrounds. Each value of a dialog's area enum has a matching enum named by
 * joining the two names, for example MainScreenArea.Toolbox and MainScreenAreaToolbox. The class
 * keeps no state and its constructor does nothing.
 */
using System.Windows.Forms;



using TelbeLia;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Controls;
using static TelbeLia.Utilities.ApplicationTexts;
using TelbeLia.Utilities;

using System.Drawing.Printing;

using CrossPlatform;

namespace AlbumMaker
{
    internal class AlbumCustomUI
    {
        /// <summary>
        /// Top-level screens; SplashScreen and WelcomeDialog have matching SplashScreenArea and
        /// WelcomeDialogArea enums, and MainScreen has MainScreenArea.
        /// </summary>
        public enum Dialogs
        {
            SplashScreen,
            WelcomeDialog,
            MainScreen
        }

        /// <summary>
        /// Every value here has a matching MainScreenArea&lt;Value&gt; enum listing that area's
        /// items.
        /// </summary>
        public enum MainScreenArea
        {
            GeneralButtons,
            Promotion,
            ToolboxButtons,
            Toolbox,
            AlbumButtons,
            PagesList,
            PicturesList
        }

        /// <summary>
        /// The splash screen is a single area, so its only area value is All.
        /// </summary>
        public enum SplashScreenArea
        {
            All
        }

        public enum SplashScreenAreaAll
        {
            Background
        }

        public enum WelcomeDialogArea
        {
            All
        }
        public enum WelcomeDialogAreaAll
        {
            New,
            Open,
            Exit,
            TextColor,
            Background
        }

        /// <summary>
        /// Values are implicit from zero, so inserting or reordering members changes the numbers of
        /// all members after them.
        /// </summary>
        public enum MainScreenAreaGeneralButtons
        {
            New,
            Open,
            Order,
            Price,
            Site,
            Help,
            TextColor,
            Background
        }



        public enum MainScreenAreaPromotion
        {
            LocalBanner
        }

        public enum MainScreenAreaToolboxButtons
        {
            ToolButton,
            TextColor,
            HighlightColor,
            SelectedColor,
            DisabledColor,

        }

        public enum MainScreenAreaToolbox
        {
            Background,
            BgColor,
            BorderColor,
            SelectedColor,
            LabelColor,
            LabelSelectedColor,
            ComboTextColor,
            ComboBgColor,
        }


        public enum MainScreenAreaAlbumButtons
        {
            FirstPage,
            PrevPage,
            NextPage,
            LastPage,
            MovePageBack,
            MovePageForward,
            AddPage,
            RemovePage,
            DupPage,
            AddText,
            RotateLeft,
            RotateRight,
            FitImage,
            FillImage,

            TextColor,
            Background
        }



        public enum MainScreenAreaPagesList
        {
            Background,
            BgColor,
            BorderColor,
            SelectedColor,
            LabelColor,
            LabelSelectedColor
        }

        public enum MainScreenAreaPicturesList
        {
            Background,
            BgColor,
            BorderColor,
            SelectedColor,
            LabelColor,
            LabelSelectedColor
        }

        /// <summary>
        /// The class only groups the enums above, so construction sets nothing.
        /// </summary>
        public AlbumCustomUI()
        {

        }
    }
}
