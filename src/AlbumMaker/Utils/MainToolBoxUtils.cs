/*
 * Drives the main window's tool panels of an album editor. It fills the template, external cover,
 * frame, mask, effect, background and clipart list views and their combo boxes from folders and
 * helper utilities, then turns the user's picks in them into calls on the form's ActionsManager.
 * All state it reads or changes goes through the shared CommonData, mostly its MainForm controls,
 * AlbumData and ConfigData. Several private lists are kept in the same order as a list view, so a
 * selected list-view index is used directly to find the matching path, folder or cover. InitTools
 * fills the static tools, while InitTemplates, BuildTemplatesPageNumberCombo and ChangePageType
 * rebuild the template tools whenever the page type or picture count changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;

using TelbeLia.Controls;
using TelbeLia.Objects;
using TelbeLia.Files;
using TelbeLia.Utilities;
using CrossPlatform;
using AlbumMaker.Dialogs;

namespace AlbumMaker.Utils
{
    /// <summary>
    /// Holds no UI of its own; every method works on controls reached through
    /// m_commonData.MainForm. m_numOfPicsInPage runs parallel to the items of cmbPicNumber, with
    /// entry 0 holding 0 for the leading "none" item. m_displayedFrames and m_displayedMasks hold
    /// what the frame and mask list views show after their first, fixed "no frame" or "no mask"
    /// entry.
    /// </summary>
    public class MainToolBoxUtils
    {
        //-----Parent references-----//
        protected CommonData                        m_commonData            = null;
        //-----Overview tools-----//
        private ArrayList                           m_numOfPicsInPage       = new ArrayList();
        /// <summary>
        /// Template folder paths in the same order as the images in listViewTemplates, so a
        /// list-view index is also an index here; ChangePageTemplate, RemoveTemplate and
        /// RefreshTemplate rely on that.
        /// </summary>
        private ArrayList                           m_displayedTemplates    = new ArrayList();
        //-----Frames tools-----//
        private ArrayList                           m_displayedFrames = new ArrayList();
        //-----Mask tools-----//
        private ArrayList                           m_displayedMasks = new ArrayList();
        //-----Effect tools-----//		
        private Hashtable                           m_effects               = new Hashtable();
        //-----Background tools-----//
        private Hashtable                           m_backgrounds           = new Hashtable();
        //-----ClipArt tools-----//
        private Hashtable                           m_cliparts              = new Hashtable();
        /// <summary>
        /// Picture count used to filter templates; -1 is the value used when no count is chosen,
        /// set both by ChangePageType on a page-type switch and by ChangePictureNumber for the
        /// combo's first item. m_pageType below starts as None, and InitTemplates only opens the
        /// page layout panel once it is something else.
        /// </summary>
        public  int                                 m_picsPerPage           = -1;

        //-----Overview tools-----//
        public  AlbumPageType                       m_pageType              = AlbumPageType.None;
        //-----White Border-----//
        private double                              m_whiteBorderWidth      = 0.5;
        /// <summary>
        /// Width and colour last confirmed in the white border dialog; ChangeFrame preloads the
        /// dialog with them, so each opening starts from the previous choice.
        /// </summary>
        private System.Drawing.Color                m_whiteBorderColor      = System.Drawing.Color.White;

        //---Background combo---//
        private bool                                m_initializeBGsCtrl     = true;
        //---Prev selected item---//
        private string m_prevItem = string.Empty;

        //---Constructor---//
        public MainToolBoxUtils(CommonData commonData)
        {
            // The CommonData reference is kept for the object's lifetime and every method
            // dereferences its MainForm, AlbumData or ConfigData directly, so it must be non-null
            // with those members set before any method runs.
            m_commonData = commonData;
        }
        
        /// <summary>
        /// Empties the frame, mask, effect, background and clipart list views only; the template
        /// and cover list views, the combo boxes and the private lists are not touched.
        /// </summary>
        public void ClearTools()
        {
            m_commonData.MainForm.listViewFrames.Clear();
            m_commonData.MainForm.listViewMasks.Clear();
            m_commonData.MainForm.listViewEffects.Clear();
            m_commonData.MainForm.listViewBG.Clear();
            m_commonData.MainForm.listViewClipart.Clear();
            m_commonData.MainForm.listViewBG.Clear();
        }

        //---Init tool pages---//
        public bool InitTools()
        {
            // Calls run in the order frames, masks, effects, cliparts, backgrounds; the result is
            // always true because the individual initialisers' return values are discarded.
            InitFrames();
            InitMasks();
            InitEffects();
            InitCliparts();
            InitBGs();
            return true;
        }

        //---Each time we add/remove a template to/from album, this function will be called---//
        public bool InitTemplatesForAlbum()
        {
            // Rebuilds the template list before the picture-count combo; the combo is rebuilt from
            // scratch, so its items are cleared and it has no selection until someone sets one.
            InitTemplates(false);
            BuildTemplatesPageNumberCombo();
            return true;
        }

        //---Each time we change the Template Set, picture amount, etc---//
        public bool InitTemplates(bool showProg)
        {
            // Emptied before the helper below is given this list to fill, so entries from the
            // previous page type or count do not stay behind.
            m_displayedTemplates.Clear();

            ProgressManager progressManager     = null;
            // progressManager is only created when showProg is true, and every later use is
            // guarded by the same flag, so it stays null otherwise; its range runs from 0 to the
            // number of pages in the template set with a step of 1.
            if (showProg)
            {
                progressManager     = new ProgressManager();
                progressManager.InitProgressDisplay(m_commonData.MainForm, 0, m_commonData.AlbumData.TemplateSetData.Pages.Count, 1, ApplicationTexts.Global.Text(10242), !ApplicationTexts.Global.RightToLeft);
            }

            //---Adding templates---//
            if (m_pageType == AlbumPageType.SpreadCover)
            {
                // Spread covers are matched with the album type data as extra input; every other
                // page type goes through FindMatchingTemplates with the page type itself.
                GeneralUtils.FindMatchingSpreadCovers(m_commonData.AlbumData.TemplateSetData, m_commonData.ConfigData.TemplateSetFolder, m_picsPerPage, m_displayedTemplates, false, m_commonData.AlbumData.AlbumTypeData);
            }
            else
            {	
                GeneralUtils.FindMatchingTemplates(m_commonData.AlbumData.TemplateSetData, m_commonData.ConfigData.TemplateSetFolder, m_picsPerPage, m_pageType, m_displayedTemplates, false, true);

                //---Bug Fixing: some TemplateSets do not have a template for Single First page---//
                if ((m_displayedTemplates.Count == 0) && (m_pageType == AlbumPageType.SingleFirst))
                {
                    // When nothing matched a single first page, the progress display is closed,
                    // the field is switched to Middle and the method restarts; the recursion goes
                    // at most one level deep because the new type is no longer SingleFirst. The
                    // switch to Middle is kept in m_pageType, so later calls also work with
                    // Middle.
                    if (showProg)
                        progressManager.CleanProgressDisplay();
                    m_pageType  = AlbumPageType.Middle;
                    return InitTemplates(showProg);
                }
            }

            // Both list views are cleared on every call, so the cover list is left empty for all
            // page types except SpreadCover.
            m_commonData.MainForm.listViewTemplates.Clear();
            m_commonData.MainForm.lstViewExternalCovers.Clear();

            if (m_displayedTemplates.Count > 0)
            {
                // Progress is advanced a single time, before the thumbnails are loaded, not once
                // per template.
                if (showProg)
                    progressManager.UpdateProgress();

                for (int i = 0; i < m_displayedTemplates.Count; i++)
                {
                    string templatePath         = (string)m_displayedTemplates[i];
                    // Each template folder is expected to hold an image named
                    // GeneralUtils.SAMPLE_FILE_NAME. When it is missing, a shared default sample
                    // from the application startup folder is shown instead, so exactly one
                    // AddImage call is made per entry and the list view stays aligned with
                    // m_displayedTemplates.
                    string imagePath            = templatePath + OsUtils.DirSepStr + GeneralUtils.SAMPLE_FILE_NAME;
                    if (!File.Exists(imagePath))
                    {
                        imagePath               = OsUtils.ApplicationStartup + OsUtils.DirSepStr + "TemplateDefaultSample.jpg";
                    }

                    m_commonData.MainForm.listViewTemplates.AddImage(imagePath, "");
                }
            }

            //---Adding covers---//
            if (m_pageType == AlbumPageType.SpreadCover)
            {
                AlbumCoverData cover = null;

                // Covers come from the album type in AlbumCovers order, so a selected index in
                // lstViewExternalCovers is also an index into AlbumCovers, which SetExternalCover
                // relies on. Each image path is AlbumFolder/<album type name>/<cover picture
                // file>, labelled with material and colour joined by a comma, e.g. "Leather,
                // Black".
                for (int i = 0; i < m_commonData.AlbumData.AlbumTypeData.AlbumCovers.Count; i++)
                {
                    cover = (AlbumCoverData)m_commonData.AlbumData.AlbumTypeData.AlbumCovers[i];

                    m_commonData.MainForm.lstViewExternalCovers.AddImage(
                        Path.Combine(Path.Combine(m_commonData.ConfigData.AlbumFolder, m_commonData.AlbumData.AlbumTypeData.Name), cover.PictureFileName), cover.Material + ", " + cover.Color);
                }
            }

            // While the page type is still None the layout panel is not shown.
            if (m_pageType != AlbumPageType.None)
                m_commonData.MainForm.OnShowPageLayoutPanel(m_pageType);

            if(showProg)
                progressManager.CleanProgressDisplay();
        
            return true;
        }

        //---Called when user chooses another template type from Overview Right tools---//
        public void ChangePageType(AlbumPageType pageType, int numPics, bool force)
        {
            // With the same type and no force, only the picture-count combo is synchronised. A
            // search runs when the requested count differs from the current one or the combo has
            // no selection, and the first entry of m_numOfPicsInPage equal to numPics is selected.
            // E.g. with entries [0, 2, 4] and numPics 4, index 2 is selected; with numPics -1
            // nothing matches and the fallback below picks index 0.
            if ((m_pageType == pageType) && (!force))
            {
                if ((m_picsPerPage != numPics) || (m_commonData.MainForm.cmbPicNumber.SelectedIndex == -1))
                {
                    for (int i = 0; i < m_numOfPicsInPage.Count; i++)
                    {
                        if ((int)m_numOfPicsInPage[i] == numPics)
                        {
                            m_commonData.MainForm.cmbPicNumber.SelectedIndex = i;
                            break;
                        }
                    }
                }

                // Once BuildTemplatesPageNumberCombo has run, the combo holds at least its "none"
                // item, so index 0 is available as the default.
                if (m_commonData.MainForm.cmbPicNumber.SelectedIndex == -1)
                    m_commonData.MainForm.cmbPicNumber.SelectedIndex = 0;
            }
            else
            {
                // A different type or a forced refresh resets the count to -1 and rebuilds the
                // templates and the count combo for the new type. The method then calls itself
                // with force off, and that call always takes the first branch because m_pageType
                // now equals the argument, so it selects numPics in the freshly built combo.
                m_pageType                                      = pageType;
                m_picsPerPage                                   = -1;
                InitTemplates(false);
                BuildTemplatesPageNumberCombo();
                ChangePageType(m_pageType, numPics, false);
            }
        }

        //---Called when user choose a new picture number amount for the page template---//
        public void ChangePictureNumber()
        {
            // Index 0 of the combo is the "none" item, which maps to -1 (no count filter) instead
            // of the 0 stored for it in m_numOfPicsInPage. Other indexes are read from that
            // parallel list, e.g. index 2 of [0, 2, 4] gives 4. Any failed lookup, such as index
            // -1 when the combo has no selection, also yields -1 through the catch.
            int pictNumTextIndex                                    = m_commonData.MainForm.cmbPicNumber.SelectedIndex;

            //---Getting the picture number---//
            int numOfPics                                           = -1;

            if (pictNumTextIndex == 0)
                numOfPics                                           = -1;
            else
            {
                try
                {
                    numOfPics                                       = (int)m_numOfPicsInPage[pictNumTextIndex];
                }
                catch
                {
                    numOfPics                                       = -1;
                }
            }

            // Nothing is rebuilt when the count is unchanged, so repeated selection events for the
            // same item leave the template list as it is.
            if (numOfPics == m_picsPerPage)
                return;

            //---Adding templates---//
            m_picsPerPage                                           = numOfPics;
            InitTemplates(false);
        }

        //---Building the template page combo---//
        public void BuildTemplatesPageNumberCombo()
        {
            // The combo items and m_numOfPicsInPage are rebuilt together and must keep the same
            // length and order, because ChangePageType and ChangePictureNumber translate between
            // them by index.
            m_commonData.MainForm.cmbPicNumber.Items.Clear();
            m_numOfPicsInPage.Clear();

            //---Adding the "none" choice first---//
            string normText                                         = ApplicationTexts.Global.Text(12000);
            m_commonData.MainForm.cmbPicNumber.Items.Add(normText);
            m_numOfPicsInPage.Add(0);

            // Every count from 0 to 99 is probed with the helper's boolean argument set to true,
            // and only counts with at least one matching page get an item. E.g. if only 2- and
            // 4-picture templates match, the combo reads none, 2, 4 and the list holds 0, 2, 4.
            for (int i = 0; i < 100; i++)
            {
                ArrayList matchingPages = new ArrayList();
                if (m_pageType == AlbumPageType.SpreadCover)
                {
                    GeneralUtils.FindMatchingSpreadCovers(m_commonData.AlbumData.TemplateSetData, m_commonData.ConfigData.TemplateSetFolder, i, matchingPages, true, m_commonData.AlbumData.AlbumTypeData);
                }
                else
                {
                    GeneralUtils.FindMatchingTemplates(m_commonData.AlbumData.TemplateSetData, m_commonData.ConfigData.TemplateSetFolder, i, m_pageType, matchingPages, true);
                }

                if (matchingPages.Count == 0)
                    continue;

                // The label is the count placed between two looked-up texts, joined with single
                // spaces.
                string text                                         = ApplicationTexts.Global.Text(12001) + " " + i.ToString() + " " + ApplicationTexts.Global.Text(12002);
                m_commonData.MainForm.cmbPicNumber.Items.Add(text);
                m_numOfPicsInPage.Add(i);
            }

            if (m_commonData.MainForm.cmbPicNumber.Items.Count == 0)
            {
                m_commonData.MainForm.listViewTemplates.Clear();
                m_commonData.MainForm.listViewTemplates.Refresh();
            }
        }

        //---Called when the user choose another template for a page---//
        public bool ChangePageTemplate()
        {
            // Returns false only when there is no order data; an empty selection is not treated as
            // an error and returns true without any change.
            if (m_commonData.AlbumOrderData == null)
                return false;

            int selectedIndex                                       = m_commonData.MainForm.listViewTemplates.GetSelectedItemIndex();
            
            if (selectedIndex < 0)
                return true;

            // The selected list-view index is used directly on m_displayedTemplates, which relies
            // on InitTemplates having filled both in the same order. The stored value is a
            // template folder, and the package file inside it is named after that folder plus
            // CommonData.PCK_EXT, e.g. .../Sets/Summer/T3 becomes .../Sets/Summer/T3/T3 followed
            // by that extension.
            string templatePath                                     = (string)m_displayedTemplates[selectedIndex];
            templatePath                                            = Path.Combine(templatePath, Path.GetFileNameWithoutExtension(templatePath) + CommonData.PCK_EXT);
            m_commonData.MainForm.ActionsManager.ChangePageTemplate(templatePath);
            return true;
        }

        //---Initializing the album covers---//
        public bool SetExternalCover()
        {
            // Each condition stores its outcome in success, so the result is true only when order
            // data exists, the current page type is SpreadCover and a cover is selected; the first
            // failing check leaves success false and skips the rest.
            bool success                                            = false;

            if (success = (m_commonData.AlbumOrderData != null))
            {
                if (success = (m_pageType == AlbumPageType.SpreadCover))
                {
                    int externalCoverIndex                                  = m_commonData.MainForm.lstViewExternalCovers.GetSelectedItemIndex();

                    if (success = (externalCoverIndex != -1))
                    {
                        // The cover index doubles as an index into AlbumCovers because
                        // InitTemplates filled lstViewExternalCovers in that order; the target is
                        // the page currently selected in listViewAlbumPages.
                        m_commonData.MainForm.ActionsManager.SetExternalCover((AlbumCoverData)m_commonData.AlbumData.AlbumTypeData.AlbumCovers[externalCoverIndex], 
                            m_commonData.MainForm.listViewAlbumPages.GetSelectedItemIndex());
                    }
                }
            }

            return success;
        }

        //---Called when user modify a template on its builder---//
        public void UpdateTemplates(ArrayList updatedTemplates, ArrayList deletedTemplates)
        {
            //---Refresh/Remove modified templates---//
            for (int i = 0; i < updatedTemplates.Count; i++)
            {
                // The sample image path of each updated template is rebuilt as
                // TemplateSetFolder/<set name>/<template name>/SAMPLE_FILE_NAME, where the
                // template name is the given file's name without extension.
                // RefreshTemplate(string) then strips the last part again to recover that name,
                // e.g. a file T3 with any extension yields .../<set>/T3/<sample>, which matches
                // the displayed folder T3.
                string             templatePath         = (string)updatedTemplates[i];
                string             templateName         = Path.GetFileNameWithoutExtension(templatePath);
                string             setPath              = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, m_commonData.AlbumData.TemplateSetData.Name);
                string             imagePath            = setPath + OsUtils.DirSepStr + templateName + OsUtils.DirSepStr + GeneralUtils.SAMPLE_FILE_NAME;
                RefreshTemplate(imagePath);
            }

            //---Remove deleted templates---//
            for (int i = 0; i < deletedTemplates.Count; i++)
            {
                // Deleted templates use the same path building, then RemoveTemplate(string) drops
                // the first displayed entry with that name from both the list and the list view.
                string             templatePath         = (string)deletedTemplates[i];
                string             templateName         = Path.GetFileNameWithoutExtension(templatePath);
                string             setPath              = Path.Combine(m_commonData.ConfigData.TemplateSetFolder, m_commonData.AlbumData.TemplateSetData.Name);
                string             imagePath            = setPath + OsUtils.DirSepStr + templateName + OsUtils.DirSepStr + GeneralUtils.SAMPLE_FILE_NAME;
                RemoveTemplate(imagePath);
            }
        }

        /// <summary>
        /// Finds a displayed template by name: the last folder name of the given path's directory
        /// is compared, case-sensitively, with each displayed folder's last part. Only the first
        /// match is removed, and nothing happens when no entry matches.
        /// </summary>
        public void RemoveTemplate(string fileName)
        {
            for (int i = 0; i < m_displayedTemplates.Count; i++)
            {
                string             displayedTemplateName    = Path.GetFileNameWithoutExtension((string)m_displayedTemplates[i]);
                string             givenTemplateName        = Path.GetFileNameWithoutExtension(Path.GetDirectoryName(fileName));

                if (displayedTemplateName == givenTemplateName)
                {
                    RemoveTemplate(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Reloads one thumbnail at the given list-view index, which equals the index in
        /// m_displayedTemplates.
        /// </summary>
        public void RefreshTemplate(int index)
        {
            m_commonData.MainForm.listViewTemplates.ReloadImage(index);
            m_commonData.MainForm.listViewTemplates.Refresh();
        }

        /// <summary>
        /// Removes the entry from m_displayedTemplates and from the list view at the same index so
        /// the two stay aligned; removing from only one would shift every later index and make
        /// ChangePageTemplate open the wrong template.
        /// </summary>
        public void RemoveTemplate(int index)
        {
            m_displayedTemplates.RemoveAt(index);
            m_commonData.MainForm.listViewTemplates.RemoveImage(index);
            m_commonData.MainForm.listViewTemplates.Refresh();
        }

        /// <summary>
        /// Same name lookup as RemoveTemplate(string), but the first matching thumbnail is reloaded
        /// instead of removed.
        /// </summary>
        public void RefreshTemplate(string fileName)
        {
            for (int i = 0; i < m_displayedTemplates.Count; i++)
            {
                string             displayedTemplateName    = Path.GetFileNameWithoutExtension((string)m_displayedTemplates[i]);
                string             givenTemplateName        = Path.GetFileNameWithoutExtension(Path.GetDirectoryName(fileName));

                if (displayedTemplateName == givenTemplateName)
                {
                    RefreshTemplate(i);
                    return;
                }
            }
        }

        //---Refresh the page tempate tools---//
        public void RefreshTemplates()
        {
            // Forces a full rebuild for the current page type. With -1 as the count, no entry of
            // m_numOfPicsInPage matches, so the combo ends on its first item, the "none" choice.
            ChangePageType(m_pageType, -1, true);
        }

        //---Getting all frames from frame folder---//
        public void CollectFramesFromDisk()
        {
            // Frame names are the folder names directly below FrameFolder, sorted with an
            // invariant-culture comparer so the order does not depend on the user's locale. The
            // border frame folder, matched ignoring case against FrameData.BORDER_FRAME_NAME, is
            // moved to the front; e.g. folders Wood, Border, Gold give Border, Gold, Wood if
            // Border were the border frame name.
            m_displayedFrames.Clear();

            string[] frames = Directory.GetDirectories(m_commonData.ConfigData.FrameFolder);
            Array.Sort(frames, new System.Collections.Comparer(CultureInfo.InvariantCulture));

            for (int i = 0; i < frames.Length; i++)
            {
                string                  frameFolder     = frames[i];

                if (string.Compare(Path.GetFileNameWithoutExtension(frameFolder), FrameData.BORDER_FRAME_NAME, true, CultureInfo.InvariantCulture) == 0)
                    m_displayedFrames.Insert(0, Path.GetFileNameWithoutExtension(frameFolder));
                else
                    m_displayedFrames.Add(Path.GetFileNameWithoutExtension(frameFolder));
            }
        }

        //---Initing the frame tools---//
        public bool InitFrames()
        {
            // Rebuilds the name list and then the list view. List-view index 0 is the "no frame"
            // entry, so the frame at position i of m_displayedFrames shows at index i + 1, and the
            // border frame, when present, sits at index 1.
            CollectFramesFromDisk();
            m_commonData.MainForm.listViewFrames.Clear();

            string                      frameFolder         = m_commonData.ConfigData.FrameFolder;
            
            m_commonData.MainForm.listViewFrames.AddImage(Path.Combine(m_commonData.ResourcesFolder, "NoFrame.jpg"), ApplicationTexts.Global.Text(10904));

            for (int i = 0; i < m_displayedFrames.Count; i++)
            {
                // Each frame folder must contain SampleImage.jpg for its thumbnail. Labels are the
                // folder names, which ChangeFrame later reads back as the frame folder; only the
                // border frame gets a translated label, which is why ChangeFrame does not use the
                // label for it.
                string                  frameName       = (string)m_displayedFrames[i];

                //---Get the frames sample thumbnails---//
                string                  imagePath       = frameFolder + OsUtils.DirSepStr + frameName + OsUtils.DirSepStr + "SampleImage.jpg";

                //---The border frame gets a translated label---//
                if (string.Compare(frameName, FrameData.BORDER_FRAME_NAME, true, CultureInfo.InvariantCulture) == 0)
                    frameName       = ApplicationTexts.Global.Text(484);

                //---Add it to listview---//
                m_commonData.MainForm.listViewFrames.AddImage(imagePath, frameName);
            }
            
            return true;
        }

        //---Called when user chooses another frame from listview---//
        public bool ChangeFrame()
        {
            //---Getting the frame index---//
            int selectedFrameIndex                                  = m_commonData.MainForm.listViewFrames.GetSelectedItemIndex();

            // Index 0 is "no frame", index 1 is the border frame slot and higher indexes are
            // ordinary frames; -1 (no selection) reaches the empty branch and changes nothing.
            // Frames are only set while the main form reports an image selected, whereas removal
            // at index 0 happens regardless.
            if (selectedFrameIndex > 0)
            {
                //---Do not let Border start if the Selection is not a picture---//
                if (m_commonData.MainForm.IsImageSelected())
                {
                    bool success                            = false;
                    string selectedFrameFolder              = string.Empty;
                    double                                  whiteBorderWidth    = 0;
                    Color                                   whiteBorderColor    = Color.White;

                    // success is false here exactly when the border slot was chosen. That case
                    // opens the white border dialog, and cancelling leaves success false so no
                    // frame is applied. A confirmed width and colour are kept in the fields for
                    // the next dialog and passed on with BORDER_FRAME_NAME as the folder.
                    if (!(success = (selectedFrameIndex != 1)))
                    {
                        WhiteBorderDlg                      dlg         = new WhiteBorderDlg(m_commonData);
                        dlg.BorderWidth                     = m_whiteBorderWidth;
                        dlg.BorderColor                     = m_whiteBorderColor;

                        if (success = (dlg.ShowDialog() == DialogResult.OK))
                        {
                            selectedFrameFolder             = FrameData.BORDER_FRAME_NAME;
                            whiteBorderWidth = m_whiteBorderWidth = dlg.BorderWidth;
                            whiteBorderColor = m_whiteBorderColor = dlg.BorderColor;
                        }
                    }
                    else
                    {
                        //---Getting the folder string---//
                        selectedFrameFolder         = m_commonData.MainForm.listViewFrames.GetLabelAt(selectedFrameIndex);
                    }

                    //---Adding the frame if all is fine---//
                    if (success)
                    {
                        // Ordinary frames pass the initial width 0 and white colour, which only
                        // the border case replaces; the final false is handed to SetFrame
                        // unchanged.
                        m_commonData.MainForm.ActionsManager.SetFrame(selectedFrameFolder, whiteBorderColor, whiteBorderWidth, false);
                    }
                }
            }
            //---Removing the frame if requested---//
            else if (selectedFrameIndex == 0)
            {
                m_commonData.MainForm.ActionsManager.RemoveFrame();
            }
            else
            {
            }

            // The result is true in every case, including a cancelled dialog, so callers cannot
            // use it to tell whether a frame changed.
            return true;
        }

        //---Called to check if a frame was already put---//
        public bool HasFrame()
        {
            // Any selection above index 0 counts as a frame, the border entry included; "no frame"
            // and no selection both give false.
            return (m_commonData.MainForm.listViewFrames.GetSelectedItemIndex() > 0);
        }

        //-----Background Tools-----//
        //---Init Background combo---//
        private int InitBGsCtrl(string baseFolder)
        {
            // The combo is built only on the first call after m_initializeBGsCtrl was set. InitBGs
            // sets the flag each time, so every InitBGs call rebuilds the hashtable and the combo,
            // while other callers get the existing state.
            if (m_initializeBGsCtrl)
            {
                m_initializeBGsCtrl = false;

                //---Reading the ini file---//
                BackgroundUtils.BuildBackgroundsComboBox(m_backgrounds = BackgroundUtils.BuildBackgroundsHashtable(m_commonData.ConfigData.BackgroundFolder), m_commonData.MainForm.cmbBackgrounds);

                // DropDown records the selection before the user opens the list, so a committed
                // action item can be undone; SelectionChangeCommitted fills the list view.
                m_commonData.MainForm.cmbBackgrounds.DropDown += new EventHandler(cmbBackgrounds_DropDown);
                m_commonData.MainForm.cmbBackgrounds.SelectionChangeCommitted += new EventHandler(cmbBGTheme_SelectionChangeCommitted);

                //---Marking to show general---//
                if (m_commonData.MainForm.cmbBackgrounds.Items.Count > 0)
                {
                    int defaultIndex = -1;

                    // The default selection is the GENERAL group if present, otherwise
                    // SOLID_COLOR, otherwise the first item. Setting SelectedIndex in code does
                    // not raise SelectionChangeCommitted, so the handler is called directly to
                    // fill listViewBG.
                    if ((defaultIndex = m_commonData.MainForm.cmbBackgrounds.Items.IndexOf(BackgroundUtils.GENERAL)) < 0)
                    {
                        if ((defaultIndex = m_commonData.MainForm.cmbBackgrounds.Items.IndexOf(BackgroundUtils.SOLID_COLOR)) < 0)
                        {
                            defaultIndex = 0;
                        }
                    }

                    m_commonData.MainForm.cmbBackgrounds.SelectedIndex = defaultIndex;
                    OnCmbBackgroundsSelectionChangeCommitted();
                    m_commonData.MainForm.cmbBackgrounds.Refresh();
                }
            }
            
            // Returns the number of combo items even when nothing was rebuilt; InitBGs turns a
            // positive count into true.
            return m_commonData.MainForm.cmbBackgrounds.Items.Count;
        }

        /// <summary>
        /// Grid shape for solid colour swatches: always 8 rows, with 1 column when listViewBG is
        /// narrower than 120 and 3 columns otherwise, e.g. width 100 gives 1 x 8 and width 200
        /// gives 3 x 8. Image backgrounds get a different shape in
        /// OnCmbBackgroundsSelectionChangeCommitted.
        /// </summary>
        private void GetViewBGSolidColorParams(ref int cols, ref int rows)
        {
            if(m_commonData.MainForm.listViewBG.Width < 120)
            {
                cols            = 1;
                rows            = 8;
            }
            else
            {
                cols            = 3;
                rows            = 8;
            }
        }

        //---Put the correct data in the list view---//
        public void OnListViewBGSizeChanged()
        {
            // Called when the list view is resized. Image groups (List<string>) leave the layout
            // to MainForm.OnListViewSizeChanged, while colour groups (List<Bitmap>) are rebuilt
            // here with a column count suited to the new width. A group name missing from
            // m_backgrounds, a non-string selection or an empty colour list changes nothing but
            // the final Refresh.
            if (m_backgrounds != null)
            {
                if (m_commonData.MainForm.cmbBackgrounds.SelectedItem is string)
                {
                    //---Get the selected item---//
                    string item = m_commonData.MainForm.cmbBackgrounds.SelectedItem as string;

                    //---Check to see if that item exist---//
                    if (m_backgrounds.ContainsKey(item))
                    {
                        //---Set the items---//
                        object backgrounds = m_backgrounds[item];

                        if (backgrounds is List<string>)
                        {
                            m_commonData.MainForm.OnListViewSizeChanged(m_commonData.MainForm.listViewBG);
                        }
                        else if (backgrounds is List<Bitmap>)
                        {
                            List<Bitmap> backs      = backgrounds as List<Bitmap>;

                            //---Put Colors into the list---//
                            if (backs.Count > 0)
                            {
                                int rows            = 0;
                                int cols            = 0;
                                GetViewBGSolidColorParams(ref cols, ref rows);
                                
                                // The rebuild order is clear, set Rows and Cols, Init, then add
                                // swatches, the same sequence the selection handler uses.
                                m_commonData.MainForm.listViewBG.Clear();
                                m_commonData.MainForm.listViewBG.Rows = rows;
                                m_commonData.MainForm.listViewBG.Cols = cols;
                                m_commonData.MainForm.listViewBG.Init();

                                for (int i = 0; i < backs.Count; i++)
                                {
                                    m_commonData.MainForm.listViewBG.AddImage(backs[i], string.Empty);
                                }
                            }
                        }
                    }
                }
                m_commonData.MainForm.listViewBG.Refresh();
            }
        }

        //---Called when a combo was opened---//
        protected void OnCmbBackgroundsDropDown()
        {
            // Remembers the selection as it was before the list opened; a non-string selection is
            // stored as empty, which later means there is nothing to restore.
            if (m_commonData.MainForm.cmbBackgrounds.SelectedItem is string)
            {
                m_prevItem = (string)(m_commonData.MainForm.cmbBackgrounds.SelectedItem);
            }
            else
            {
                m_prevItem = string.Empty;
            }
        }

        //---Called when a combo selection was changed---//
        protected void OnCmbBackgroundsSelectionChangeCommitted()
        {
            // Two kinds of combo item exist: names found in m_backgrounds, whose value is a list
            // of image paths or of colour bitmaps to show, and names not found there, which are
            // handled as a colour action on the current page.
            if (m_backgrounds != null)
            {
                if (m_commonData.MainForm.cmbBackgrounds.SelectedItem is string)
                {
                    //---Get the selected item---//
                    string item = m_commonData.MainForm.cmbBackgrounds.SelectedItem as string;

                    //---Check to see if that item exist---//
                    if (m_backgrounds.ContainsKey(item))
                    {
                        // The current grid shape is kept for any stored value that is neither list
                        // type.
                        int rows = m_commonData.MainForm.listViewBG.Rows;
                        int cols = m_commonData.MainForm.listViewBG.Cols;

                        //---Set the items---//
                        object backgrounds = m_backgrounds[item];

                        // Image backgrounds get one column with a row count computed by the main
                        // form for this list view; colour swatches use the width-dependent grid.
                        if (backgrounds is List<string>)
                        {
                            rows = m_commonData.MainForm.GetRows(m_commonData.MainForm.listViewBG);
                            cols = 1;
                        }
                        else if (backgrounds is List<Bitmap>)
                        {
                            GetViewBGSolidColorParams(ref cols, ref rows);
                        }

                        //---Refresh the items on the list view---//
                        m_commonData.MainForm.listViewBG.Clear();
                        m_commonData.MainForm.listViewBG.Rows = rows;
                        m_commonData.MainForm.listViewBG.Cols = cols;
                        m_commonData.MainForm.listViewBG.Init();

                        // Image entries are labelled with their file name, extension included.
                        if (backgrounds is List<string>)
                        {
                            List<string> backs      = backgrounds as List<string>;

                            //---Put Images into the list---//
                            for (int i = 0; i < backs.Count; i++)
                            {
                                m_commonData.MainForm.listViewBG.AddImage(backs[i], Path.GetFileName(backs[i]));
                            }
                        }
                        else if (backgrounds is List<Bitmap>)
                        {
                            // Colour swatches are added as bitmaps with no label; ChangeBG treats
                            // an entry whose image path is empty as such a swatch.
                            List<Bitmap> backs      = backgrounds as List<Bitmap>;

                            //---Put Colors into the list---//
                            for (int i = 0; i < backs.Count; i++)
                            {
                                m_commonData.MainForm.listViewBG.AddImage(backs[i], string.Empty);
                            }
                        }

                        m_commonData.MainForm.listViewBG.Refresh();
                    }
                    else
                    {
                        //---Return the selection to previouses since this is an action---//
                        if (m_prevItem != string.Empty)
                        {
                            // If nothing was remembered at DropDown time, the action item stays
                            // selected. Assigning SelectedItem here does not raise
                            // SelectionChangeCommitted, so the list view keeps its previous
                            // content.
                            m_commonData.MainForm.cmbBackgrounds.SelectedItem = m_prevItem;
                        }

                        // The colour action only applies when Page1 has a template, its background
                        // passes VerifyPageBackgrond, the background type is Multiple with Center
                        // or LeftRight layout, and GetMultipleBgItemType yields the layout and
                        // item to change; any other case ends without a message.
                        TemplateFileSingle templ = m_commonData.PageTemplate(m_commonData.Page1);

                        if (templ != null)
                        {
                            if (m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.Page1))
                            {
                                if (templ.BgElement.Type.Equals(BgFileElement.BgType.Multiple))
                                {
                                    if ((templ.BgElement.Layout == BgFileElement.MultipleBgLayout.Center) ||
                                        (templ.BgElement.Layout == BgFileElement.MultipleBgLayout.LeftRight))
                                    {
                                        BgFileElement.MultipleBgItemType itemType = BgFileElement.MultipleBgItemType.Center;
                                        BgFileElement.MultipleBgLayout itemLayout = BgFileElement.MultipleBgLayout.Center;

                                        if (m_commonData.MainForm.m_actionsManager.GetMultipleBgItemType(m_commonData.Page1, ref itemLayout, ref itemType))
                                        {
                                            // The colour variable starts as White and is passed by
                                            // reference to GeneralUtils.SelectColor. The undo
                                            // entry for Page1 is added only after a colour was
                                            // confirmed, so cancelling leaves the undo history
                                            // untouched.
                                            Color backgroundColor = Color.White;

                                            if (GeneralUtils.SelectColor(ref backgroundColor))
                                            {
                                                ((PageData)m_commonData.PagesData[m_commonData.MainForm.CommonData.Page1]).AddUndo();
                                                m_commonData.MainForm.ActionsManager.SetPageBackgroundColor(backgroundColor, m_commonData.Page1, itemLayout, itemType);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the DropDown event wired in InitBGsCtrl.
        /// </summary>
        private void cmbBackgrounds_DropDown(object sender, EventArgs e)
        {
            OnCmbBackgroundsDropDown();
        }

        /// <summary>
        /// Forwards the commit event; InitBGsCtrl and SetBackgroundTheme call the same handler
        /// directly because selections set in code do not raise it.
        /// </summary>
        private void cmbBGTheme_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnCmbBackgroundsSelectionChangeCommitted();
        }

        //---Called to initialize the tool---//
        public bool InitBGs()
        {
            // Resets the one-shot flag first, otherwise InitBGsCtrl would return the old item
            // count without rebuilding; true means at least one background group is listed.
            m_initializeBGsCtrl                     = true;
            return (InitBGsCtrl(m_commonData.ConfigData.BackgroundFolder) > 0);
        }

        /// <summary>
        /// Changes the back colour of Page1's background items only when the page has a template
        /// whose background type is Multiple, using the items already stored in MainForm.m_bgItems.
        /// In every other case it returns false and changes nothing.
        /// </summary>
        protected bool SetBackgroundColor(Color backgroundColor)
        {
            bool success                        = false;

            TemplateFileSingle pageTemplate     = m_commonData.PageTemplate(m_commonData.Page1);

            if (success = (pageTemplate != null))
            {
                if (success = pageTemplate.BgElement.Type.Equals(BgFileElement.BgType.Multiple))
                {
                    m_commonData.MainForm.m_actionsManager.ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems, m_commonData.Page1, backgroundColor, true);
                }
            }

            return success;
        }

        //---Called when user chooses another background from listview -> we do NOT remove it from previous selections!---//
        public bool ChangeBG()
        {
            // The undo entry for the current page is recorded first, ahead of every check below.
            m_commonData.PageData1.AddUndo();

            bool success                        = false;

            // success follows the checks in turn: the page background must pass
            // VerifyPageBackgrond and a list entry must be selected. An entry with an image path
            // is an image background. An entry without one is a colour swatch whose colour is read
            // from its thumbnail bitmap, and Color.Empty from that read makes the result false.
            if (success = m_commonData.MainForm.m_actionsManager.VerifyPageBackgrond(m_commonData.MainForm.CommonData.Page1))
            {
                //---Getting the background index---//
                int selectedBGIndex             = -1;
                if (success = ((selectedBGIndex = m_commonData.MainForm.listViewBG.GetSelectedItemIndex()) >= 0))
                {
                    //try to get the path
                    string path                 = string.Empty;
                    if (success = ((path = m_commonData.MainForm.listViewBG.GetImagePath(selectedBGIndex)) != string.Empty))
                    {
                        //---Adding the BG to current selection---//
                        if (m_commonData.MainForm.m_actionsManager.ChangeOnePage_SetCenterLayout(m_commonData.MainForm.CommonData.Page1))
                        {
                            // The page is switched to the centre layout first. Only if that
                            // succeeds are MainForm.m_bgItems refreshed from the template's
                            // background element and the image applied to them; a failed layout
                            // switch does not change the returned success.
                            m_commonData.MainForm.m_actionsManager.ChangeOnePageBGImage(m_commonData.MainForm.m_bgItems =
                                m_commonData.MainForm.CommonData.PageTemplate(m_commonData.MainForm.CommonData.Page1).BgElement.GetBgItems(), 
                                m_commonData.MainForm.CommonData.Page1, path, true);
                        }
                    }
                    else
                    {
                        //get the solid color;
                        Color solidBackColor        = Color.Empty;
                        if (success = ((solidBackColor = BackgroundUtils.GetSolidColor(m_commonData.MainForm.listViewBG.GetImage(selectedBGIndex))) != Color.Empty))
                        {
                            //---Adding the BG to current selection---//
                            if (m_commonData.MainForm.m_actionsManager.ChangeOnePage_SetCenterLayout(m_commonData.MainForm.CommonData.Page1))
                            {
                                // Same sequence as the image case, applying the swatch colour
                                // instead of a file.
                                m_commonData.MainForm.m_actionsManager.ChangeOnePageBGBackColor(m_commonData.MainForm.m_bgItems =
                                    m_commonData.MainForm.CommonData.PageTemplate(m_commonData.MainForm.CommonData.Page1).BgElement.GetBgItems(), 
                                    m_commonData.MainForm.CommonData.Page1, solidBackColor, true);
                            }
                        }
                    }
                }
            }

            return success;
        }

        //---Called to check if a background was already put---//
        public bool HasBackground()
        {
            // Unlike frames and masks, the background list has no "none" entry, so any selection,
            // index 0 included, counts as a background.
            return (m_commonData.MainForm.listViewBG.GetSelectedItemIndex() >= 0);
        }

        /// <summary>
        /// Selects the combo item whose text equals theme ignoring case, but only when theme is
        /// non-empty and differs from the current selection; a null or non-string selection also
        /// counts as different. The first matching item is selected and the commit handler runs
        /// directly, which refills listViewBG or, for an action item, runs that action. No match
        /// leaves the combo unchanged.
        /// </summary>
        public void SetBackgroundTheme(string theme)
        {
            if (!string.IsNullOrEmpty(theme))
            {
                bool result = false;

                if (!(result = (m_commonData.MainForm.cmbBackgrounds.SelectedItem == null)))
                {
                    if (!(result = !(m_commonData.MainForm.cmbBackgrounds.SelectedItem is string)))
                    {
                        result = !(string.Compare(((string)m_commonData.MainForm.cmbBackgrounds.SelectedItem), theme, true, CultureInfo.InvariantCulture) == 0);
                    }
                }

                if (result)
                {
                    foreach (object background in m_commonData.MainForm.cmbBackgrounds.Items)
                    {
                        if(background is string)
                        {
                            if (string.Compare(((string)background), theme, true, CultureInfo.InvariantCulture) == 0)
                            {
                                //---Trigger all---//
                                m_commonData.MainForm.cmbBackgrounds.SelectedItem = background;
                                OnCmbBackgroundsSelectionChangeCommitted();
                                return;
                            }
                        }
                    }
                }
            }
        }

        //-----Clipart Tools-----//
        //---Init Clipart combo---//
        private int InitClipartsCtrl(string baseFolder)
        {
            // Unlike the background combo, this one is rebuilt on every call: its items are
            // cleared, and the hashtable is reread from baseFolder and loaded into the combo.
            m_commonData.MainForm.cmbClipartTheme.Items.Clear();

            //---Reading the ini file---//
            ClipartUtils.BuildClipartComboBox(m_cliparts = ClipartUtils.BuildClipartHashtable(baseFolder), m_commonData.MainForm.cmbClipartTheme);

            m_commonData.MainForm.cmbClipartTheme.SelectionChangeCommitted += new EventHandler(cmbClipartTheme_SelectionChangeCommitted);

            //---Marking to show general---//
            if (m_commonData.MainForm.cmbClipartTheme.Items.Count > 0)
            {
                int defaultIndex                                    = -1;

                // The default is the GENERAL group, or the first item when there is none; the
                // handler is called directly because a selection set in code does not raise
                // SelectionChangeCommitted.
                if ((defaultIndex = m_commonData.MainForm.cmbClipartTheme.Items.IndexOf(ClipartUtils.GENERAL)) < 0)
                {
                    defaultIndex                                    = 0;
                }

                m_commonData.MainForm.cmbClipartTheme.SelectedIndex = defaultIndex;
                OnCmbClipartSelectionChangeCommitted();
                m_commonData.MainForm.cmbClipartTheme.Refresh();
            }

            // InitCliparts reports success only when this count is positive.
            return m_commonData.MainForm.cmbClipartTheme.Items.Count;
        }

        //---Called when a combo selection was changed---//
        private void OnCmbClipartSelectionChangeCommitted()
        {
            // Only groups whose value is a list of file paths are shown, each path labelled with
            // its file name, extension included. Any other value type, an unknown name or a
            // non-string selection leaves the list view as it was.
            if (m_cliparts != null)
            {
                if (m_commonData.MainForm.cmbClipartTheme.SelectedItem is string)
                {
                    //---Get the selected item---//
                    string item                             = (string)m_commonData.MainForm.cmbClipartTheme.SelectedItem;

                    //---Check to see if that item exist---//
                    if (m_cliparts.ContainsKey(item))
                    {
                        //---Set the items---//
                        object graphics                     = m_cliparts[item];

                        if (graphics is List<string>)
                        {
                            //---Refresh the items on the list view---//
                            m_commonData.MainForm.listViewClipart.Clear();

                            List<string> backs              = graphics as List<string>;

                            //---Put Images into the list---//
                            for (int i = 0; i < backs.Count; i++)
                            {
                                m_commonData.MainForm.listViewClipart.AddImage(backs[i], Path.GetFileName(backs[i]));
                            }

                            m_commonData.MainForm.listViewClipart.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches every clipart group in combo order, not only the selected one, for a file whose
        /// name with extension equals clipart ignoring case, e.g. "star.PNG" matches
        /// .../Shapes/Star.png. Returns false when the hashtable is missing or nothing matches;
        /// combo items without a hashtable entry are skipped.
        /// </summary>
        public bool ContainsClipart(string clipart)
        {
            if (m_cliparts == null) return false;

            for (int i = 0; i < m_commonData.MainForm.cmbClipartTheme.Items.Count; i++)
            {
                //---Get the selected item---//
                string item                             = (string)m_commonData.MainForm.cmbClipartTheme.Items[i];

                //---Check to see if that item exist---//
                if (!m_cliparts.ContainsKey(item))
                    continue;

                //---Set the items---//
                object graphics                     = m_cliparts[item];

                if (graphics is List<string>)
                {
                    List<string> backs  = graphics as List<string>;

                    for (int j = 0; j < backs.Count; j++)
                    {
                        if (string.Compare(Path.GetFileName(backs[j]), clipart, true, CultureInfo.InvariantCulture) == 0)
                            return true;
                    }
                }
            }

            return false;
        }

        //---Called when a combo selection was changed---//
        private void cmbClipartTheme_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnCmbClipartSelectionChangeCommitted();
        }

        //---Called to initialize the toll---//
        public bool InitCliparts()
        {
            return (InitClipartsCtrl(m_commonData.ConfigData.ClipartFolder) > 0);
        }

        //---Called when user chooses a clip art---//
        public string GetSelectedClipart()
        {
            //---Getting the template image index---//
            int selectedBGIndex         = -1;
            // Returns the image path of the selected clipart, or an empty string when nothing is
            // selected.
            string selectedClipartFile  = string.Empty;

            if (!((selectedBGIndex = m_commonData.MainForm.listViewClipart.GetSelectedItemIndex()) < 0))
            {
                //---Getting the image path---//
                selectedClipartFile     = m_commonData.MainForm.listViewClipart.GetImagePath(selectedBGIndex);
            }

            return selectedClipartFile;
        }

        //-----Mask Tools-----//
        public void CollectMasksFromDisk()
        {
            // Only files directly in MaskFolder with a .png extension, compared ignoring case, are
            // kept as full paths. No sorting is applied, so the order is whatever
            // Directory.GetFiles returns.
            m_displayedMasks.Clear();

            string[] masks  = Directory.GetFiles(m_commonData.ConfigData.MaskFolder);

            for (int i = 0; i < masks.Length; i++)
            {
                if (string.Compare(Path.GetExtension(masks[i]), ".png", true, CultureInfo.InvariantCulture) != 0)
                    continue;

                m_displayedMasks.Add(masks[i]);
            }
        }

        //---Init the mask tools---//
        public bool InitMasks()
        {
            CollectMasksFromDisk();

            m_commonData.MainForm.listViewMasks.Clear();

            // List-view index 0 is the "no mask" entry, so mask i of m_displayedMasks sits at
            // index i + 1. Each mask file serves as its own thumbnail and is labelled with its
            // file name, which ChangeMask passes to SetMask.
            m_commonData.MainForm.listViewMasks.AddImage(Path.Combine(m_commonData.ResourcesFolder, "NoMask.jpg"), ApplicationTexts.Global.Text(10905));

            for (int i = 0; i < m_displayedMasks.Count; i++)
            {
                m_commonData.MainForm.listViewMasks.AddImage((string)m_displayedMasks[i], 
                    Path.GetFileName((string)m_displayedMasks[i]));
            }

            return true;
        }

        //---Called when user chooses a mask from mask list---//
        public bool ChangeMask()
        {
            //---Getting the index of the mask in the data members---//
            int selectedMaskIndex = m_commonData.MainForm.listViewMasks.GetSelectedItemIndex();

            // Index 0 removes the mask, higher indexes set the mask named by the entry's label,
            // and -1 does nothing; the result is always true.
            if (selectedMaskIndex > 0)
                m_commonData.MainForm.ActionsManager.SetMask(m_commonData.MainForm.listViewMasks.GetLabelAt(selectedMaskIndex), false);
            else if (selectedMaskIndex == 0)
                m_commonData.MainForm.ActionsManager.RemoveMask();
            
            return true;
        }

        //---Called to check if a mask was already put---//
        public bool HasMask()
        {
            // Index 0 is the "no mask" entry, so only a real mask gives true.
            return (m_commonData.MainForm.listViewMasks.GetSelectedItemIndex() > 0);
        }

        //-----Effect Tools-----//
        //---Init Effects combo---//
        private int InitEffectsCtrl(string baseFolder)
        {
            m_commonData.MainForm.listViewEffects.Clear();

            // Red-eye correction is offered to lab users in every case and to everyone else only
            // when the local configuration allows it; the flag is passed into the effect hashtable
            // build.
            bool canUseRedEyeCorrection = false;
            if(!(canUseRedEyeCorrection = m_commonData.IsLabUser))
            {
                canUseRedEyeCorrection = m_commonData.LocalConfig.AllowRedEyeCorrection;
            }

            //---Reading the ini file---//
            EffectUtils.ResourcesFodler = m_commonData.ResourcesFolder;
            // EffectUtils.ResourcesFodler is a static setting assigned just before the hashtable
            // and combo are built from baseFolder.
            EffectUtils.BuildEffectComboBox(m_effects = EffectUtils.BuildEffectHashtable(baseFolder, canUseRedEyeCorrection), m_commonData.MainForm.cmbEffects);

            m_commonData.MainForm.cmbEffects.SelectionChangeCommitted += new EventHandler(cmbEffect_SelectionChangeCommitted);

            //---Marking to show general---//
            if (m_commonData.MainForm.cmbEffects.Items.Count > 0)
            {
                int defaultIndex    = -1;

                // The default is the GENERAL group, or the first item; because setting
                // SelectedIndex in code does not raise SelectionChangeCommitted, the handler is
                // invoked directly to fill listViewEffects.
                if ((defaultIndex = m_commonData.MainForm.cmbEffects.Items.IndexOf(EffectUtils.GENERAL)) < 0)
                {
                    defaultIndex    = 0;
                }

                m_commonData.MainForm.cmbEffects.SelectedIndex = defaultIndex;
                OnCmbEffectSelectionChangeCommitted();
                m_commonData.MainForm.cmbEffects.Refresh();
            }

            return m_commonData.MainForm.cmbEffects.Items.Count;
        }

        //---Called when a combo selection was changed---//
        private void OnCmbEffectSelectionChangeCommitted()
        {
            if (m_effects != null)
            {
                if (m_commonData.MainForm.cmbEffects.SelectedItem is string)
                {
                    //---Get the selected item---//
                    string                                      item            = (string)m_commonData.MainForm.cmbEffects.SelectedItem;

                    //---Check to see if that item exist---//
                    if (m_effects.ContainsKey(item))
                    {
                        //---Set the items---//
                        object                                  graphics        = m_effects[item];

                        if (graphics is List<string>)
                        {
                            //---Refresh the items on the list view---//
                            m_commonData.MainForm.listViewEffects.Clear();

                            List<string>                        backs           = graphics as List<string>;

                            int                                 check           = 0;
                            // The SPECIAL group holds effect names rather than files: each
                            // thumbnail is looked up in EffectUtils.SpecialEffectsImages by that
                            // name under the resources folder, and the name itself is the label.
                            if (string.Compare(item, EffectUtils.SPECIAL, true, CultureInfo.InvariantCulture) == 0)
                            {
                                //---Put Images into the list---//
                                for (int i = 0; i < backs.Count; i++)
                                {
                                    m_commonData.MainForm.listViewEffects.AddImage(
                                        Path.Combine(m_commonData.ResourcesFolder, EffectUtils.SpecialEffectsImages[backs[i]]), backs[i]);
                                }
                            }
                            else
                            {
                                //---Put the "No Effect" item first---//
                                m_commonData.MainForm.listViewEffects.AddImage(Path.Combine(m_commonData.ResourcesFolder, "NoEffect.jpg"), backs[check]);
                                // In every other group, entry 0 is shown with the shared
                                // NoEffect.jpg thumbnail but keeps its own text as label, and the
                                // loop starts at 1 to skip it. Later entries are image files
                                // labelled with their file name without extension; e.g. [x,
                                // a/Sepia.jpg, a/Mono.jpg] shows the no-effect thumbnail labelled
                                // x, then Sepia and Mono.
                                check++;

                                //---Put Images into the list---//
                                for (int i = check; i < backs.Count; i++)
                                {
                                    m_commonData.MainForm.listViewEffects.AddImage(backs[i], Path.GetFileNameWithoutExtension(backs[i]));
                                }
                            }

                            m_commonData.MainForm.listViewEffects.Refresh();
                        }
                    }
                }
            }
        }

        //---Called when a combo selection was changed---//
        private void cmbEffect_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnCmbEffectSelectionChangeCommitted();
        }

        //---Called to initialize the tool---//
        public bool InitEffects()
        {
            return (InitEffectsCtrl(m_commonData.ConfigData.EffectFolder) > 0);
        }

        //---Called when user click on the effects combo---//
        public void AddEffect()
        {
            // Applies whatever effect the main form reports as selected.
            AddEffect(m_commonData.MainForm.GetSelectedEffect());
        }

        public void AddEffect(string effect)
        {
            // Dispatches on the effect text, ignoring case: GENERAL_WITHOUT_EFFECT removes the
            // effect, SPECIAL_OPACITY opens the opacity dialog and SPECIAL_RED_EYE starts red-eye
            // correction, these two only when PageTemplate1 has selected elements. Anything else
            // is applied as a named effect, with a path like .../Sepia.jpg reduced to Sepia before
            // SetEffect.
            if (string.Compare(effect, EffectUtils.GENERAL_WITHOUT_EFFECT, true, CultureInfo.InvariantCulture) == 0)
            {
                //---Removing an image effect from all selected images---//
                m_commonData.MainForm.ActionsManager.RemoveEffect();
            }
            //---If the photo opasity was selected, then ask for opasity---//
            else if (string.Compare(effect, EffectUtils.SPECIAL_OPACITY, true, CultureInfo.InvariantCulture) == 0)
            {
                if (GeneralUtils.HasSelectedElements(m_commonData.MainForm.CommonData.PageTemplate1))
                {
                    m_commonData.MainForm.ShowElementOpacityDialog();
                }
            }
            else if (string.Compare(effect, EffectUtils.SPECIAL_RED_EYE, true, CultureInfo.InvariantCulture) == 0)
            {
                if (GeneralUtils.HasSelectedElements(m_commonData.MainForm.CommonData.PageTemplate1))
                {
                    m_commonData.MainForm.FixRedEye();
                }
            }	
            else
            {
                m_commonData.MainForm.ActionsManager.SetEffect(Path.GetFileNameWithoutExtension(effect), false);
            }
        }

        //---Called to check if a color effect was added already---//
        public bool HasColorEffect()
        {
            // True for a non-empty effect other than GENERAL_WITHOUT_EFFECT and SPECIAL_OPACITY;
            // red-eye is not excluded, so it counts as a colour effect here.
            bool result         = false;
            string effect       = m_commonData.MainForm.GetSelectedEffect();

            if (result = (effect != string.Empty))
                result = (string.Compare(effect, EffectUtils.GENERAL_WITHOUT_EFFECT, true, CultureInfo.InvariantCulture) != 0) &&
                         (string.Compare(effect, EffectUtils.SPECIAL_OPACITY, true, CultureInfo.InvariantCulture) != 0);

            return result;
        }

        /// <summary>
        /// Orders FileSystemInfo objects by Name with string.Compare, which compares
        /// case-sensitively under the current culture; any other argument type throws
        /// ArgumentException.
        /// </summary>
        internal class SortNameComparer : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                if (x is FileSystemInfo && y is FileSystemInfo)
                    return string.Compare((x as FileSystemInfo).Name, (y as FileSystemInfo).Name);
                else
                    throw new ArgumentException("value must be of type System.IO.FileSystemInfo.", "value");
            }

            public SortNameComparer()
            {
            }
        }
    }
}
