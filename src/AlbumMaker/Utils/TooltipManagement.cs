/*
 * Loads a fixed range of localized strings once and assigns them as tooltips to the main window's
 * buttons through one shared ToolTip. Navigation buttons get their texts in exchanged pairs when
 * the language reads right to left. A few picture buttons read their texts directly because those
 * ids lie outside the cached range.
 */
using System.Collections;
using System.Windows.Forms;
using TelbeLia.Utilities;
using TelbeLia;

namespace AlbumMaker.Utils
{
    public class TooltipManagement
    {
       
        /// <summary>
        /// The id range is inclusive: 10400 through 10437 gives 38 cached strings.
        /// </summary>
        protected int m_startIndex    = 10400;
        protected int m_endIndex      = 10437;
        protected ArrayList m_mainFormTooltips = new ArrayList();
        private ToolTip m_toolTip = null;

        public TooltipManagement()
        {
            m_toolTip = new ToolTip();
            // Times in milliseconds: the wait before the first tooltip appears and the wait before
            // another one appears when the pointer moves to another control.
            m_toolTip.InitialDelay = 400; // setting delays manually
            m_toolTip.ReshowDelay = 200;

            // ApplicationTexts.Global must be ready when this object is constructed, since the
            // texts are read only here.
            ReadTooltipsFromLanguageFile();
        }


        protected void ReadTooltipsFromLanguageFile()
        {
            for(int i=m_startIndex; i <= m_endIndex; i++)
            {
                m_mainFormTooltips.Add(ApplicationTexts.Global.Text(i));
            }
        }


        protected void SetTooltip(Control c, int tpIndex)
        {
            // Maps a text id to its cached position, so 10422 reads entry 22; ids outside
            // 10400–10437 make the ArrayList throw.
            m_toolTip.SetToolTip(c, (string)m_mainFormTooltips[tpIndex - m_startIndex]) ;
        }


        public void InitRightToLeftTooltips(MainForm form)
        {
            bool rightToLeft = ApplicationTexts.Global.RightToLeft ;
            // Left-to-right languages use each id as written; the else branch swaps the
            // first/last, previous/next and forward/backward texts between the paired buttons.
            if (!rightToLeft )
            {
                SetTooltip(form.btnGoToFirst,10422) ; // "Go to first picture" 

                SetTooltip(form.btnGoToLast,10425) ; // "Go to last picture" 
                SetTooltip(form.btnGoToPrev,10423) ; // "Go to previous pictures" 
                SetTooltip(form.btnGoToNext,10424) ; // "Go to next pictures" 

                SetTooltip(form.btnPageForward,10406) ; //  "Page forward" 
                SetTooltip(form.btnPageBackward,10407) ; //  "Page backward" 
            }
            else
            {
                SetTooltip(form.btnGoToFirst,10425) ; // "Go to first picture" 

                SetTooltip(form.btnGoToLast,10422) ; // "Go to last picture" 
                SetTooltip(form.btnGoToPrev,10424) ; // "Go to previous pictures" 
                SetTooltip(form.btnGoToNext,10423) ; // "Go to next pictures" 

                SetTooltip(form.btnPageForward,10407) ; //  "Page forward" 
                SetTooltip(form.btnPageBackward,10406) ; //  "Page backward" 

            }

        }
        
        public void InitMainFormTooltip(MainForm form)
        {

            SetTooltip(form.btnPageAdd,10420) ; // " Add pages " 
            SetTooltip(form.btnPageRemove,10421) ; // " Remove pages " 
            SetTooltip(form.btnPageDup,10419) ; // " Duplicate page " 
            
            SetTooltip(form.btnZoomIn,10402) ; // "Zoom in",           
            SetTooltip(form.btnZoomOut,10403) ; // "Zoom out", 

            SetTooltip(form.btnImgFit,10427) ; // "Fit Picture",
            SetTooltip(form.btnImgFill,10426) ; // "Fill Page with picture", 


            SetTooltip(form.btnElemLeftRotate,10400) ; // "Rotate -90", 
            SetTooltip(form.btnElemRightRotate,10401) ; // "Rotate 90",


            SetTooltip(form.btnAddTextElement,10428) ; // Add text element

            SetTooltip(form.btnAdvanced,10430) ; // Advanced
            
            // The direction-dependent navigation tooltips go through the same method that can also
            // be called on its own.
            InitRightToLeftTooltips(form);

        }
        
        public void InitMainAlbumPicturesTooltip(MainForm form)
        {
            // These ids lie outside the cached range, so they are fetched directly rather than
            // through SetTooltip.
            m_toolTip.SetToolTip(form.btnImgAdd, ApplicationTexts.Global.Text(20519));//"Add picture",
            m_toolTip.SetToolTip(form.btnImgRemove, ApplicationTexts.Global.Text(20520)); //"Remove picture",
            m_toolTip.SetToolTip(form.btnImgRRight, ApplicationTexts.Global.Text(10620)); //"Right Image Rotate 90",
            m_toolTip.SetToolTip(form.btnImgRLeft, ApplicationTexts.Global.Text(10621)); //"Left Image Rotate 90",
            m_toolTip.SetToolTip(form.btnImgRedEye, ApplicationTexts.Global.Text(53001)); //"Remove Redeye",
        }
    }
}
