/*
 * Handles the Finish and margin-text buttons of the album-type dialog and writes the album's
 * folders and template set to disk. On Finish, btnFinish_Click validates and saves the form data.
 * It then renames the album when its name changed, copies the preview and cover pictures, builds a
 * new template set or updates the existing one, and writes the album file. The template-set
 * helpers share m_templatesetData as the page list they edit: pages are pruned or added, resized,
 * and then written as the .albmc file. Each step returns false on failure, so Finish stops there
 * and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using CrossPlatform;
using TelbeLia.Files;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using AlbumMaker.Utils;

namespace AlbumMaker.Config
{
    public partial class DefineAlbumTypeDLG
    {
        private void btnTextSettings_Click(object sender, EventArgs e)
        {
            // A zero page width means the print size has not been entered yet, so the margin text
            // dialog is refused with a message.
            if (m_albumData.PrintData.PageWidth == 0d)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10025), ApplicationTexts.Global.Text(2));
                return;
            }

            // m_coverMode is set before the dialog opens so it matches the false/true cover flag
            // passed to MarginTextDlg.
            m_coverMode = false;
            MarginTextDlg dlg = new MarginTextDlg(this, m_commonData, m_albumData, false);
            dlg.ShowDialog();
        }

        private void coverMarginTextBtn_Click(object sender, EventArgs e)
        {
            // Cover margin text needs a non-zero cover left margin, just as page margin text needs
            // a page width.
            if (m_albumData.PrintData.CoverLeftMargin == 0d)
            {
                CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10321), ApplicationTexts.Global.Text(2));
                return;
            }

            m_coverMode = true;
            MarginTextDlg dlg = new MarginTextDlg(this, m_commonData, m_albumData, true);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Moves the album folder and its template-set folder from the old name to the new one.
        /// m_albumData.TemplateSetName must still hold the old set name when this is called,
        /// because it is used as the source path and only replaced at the end.
        /// </summary>
        private bool RenameAlbum()
        {
            string albumFolder = ShareCollection.UncToPathEx(m_commonData.ConfigData.AlbumFolder, true);
            string templateSetFolder = ShareCollection.UncToPathEx(m_commonData.ConfigData.TemplateSetFolder, true);
            string oldAlbumPath = albumFolder + OsUtils.DirSepStr + m_originalAlbumData.Name;
            string newAlbumPath = albumFolder + OsUtils.DirSepStr + m_albumData.Name;

            try
            {
                // Directory.Move throws if the target folder already exists, so a name that is
                // already in use stops the rename here and returns false.
                Directory.Move(oldAlbumPath, newAlbumPath);
            }
            catch (Exception ex)
            {
                CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                this.Cursor = Cursors.Default;
                return false;
            }

            string oldAlbmFile = albumFolder + OsUtils.DirSepStr + albumNameCtl.Text + OsUtils.DirSepStr + m_originalAlbumData.Name + ".albm";
            try
            {
                File.Delete(oldAlbmFile);
            }
            catch (Exception ex)
            {
                CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                this.Cursor = Cursors.Default;
                return false;
            }

            // Any failure in this block is shown in a message box, but the method still returns
            // true and Finish goes on.
            try
            {
                string oldTemplatePath = templateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName;
                string newTemplatePath = templateSetFolder + OsUtils.DirSepStr + m_albumData.Name;
                Directory.Move(oldTemplatePath, newTemplatePath);

                // The folder has already been moved, so the old .albmc file is looked up inside
                // the new folder and then renamed to match it.
                string oldAlbmcFile = templateSetFolder + OsUtils.DirSepStr + m_albumData.Name + OsUtils.DirSepStr + m_albumData.TemplateSetName + ".albmc";
                string newAlbmcFile = templateSetFolder + OsUtils.DirSepStr + m_albumData.Name + OsUtils.DirSepStr + m_albumData.Name + ".albmc";
                File.Move(oldAlbmcFile, newAlbmcFile);

                FileTemplateSet fileTemplateSet = new FileTemplateSet();
                // The set is read and written back so that the name stored inside the file matches
                // the new folder and file name.
                fileTemplateSet.ReadTemplateSet(templateSetFolder, m_albumData.Name);
                fileTemplateSet.TemplateSet.Name = m_albumData.Name;
                fileTemplateSet.WriteTemplateSet(templateSetFolder, m_albumData.Name);
                m_albumData.TemplateSetName = m_albumData.Name;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Only a new album built from an existing template needs a source selection. In every
        /// other case the check passes.
        /// </summary>
        private bool CheckTemplateSet()
        {
            if (m_newAlbum && createTemplateFromYNCtl.Checked)
            {
                string selectedTemplate = (string)selectTemplateFrom.SelectedItem;
                if (string.IsNullOrEmpty(selectedTemplate))
                {
                    CultureSupport.ShowMessageBox(ApplicationTexts.Global.Text(10126), ApplicationTexts.Global.Text(2));
                    this.Cursor = Cursors.Default;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Makes the album folder hold exactly the pictures the album uses. Pictures given with a
        /// full path are copied in and kept by file name only. Then every other file except .albm
        /// files is deleted from the folder.
        /// </summary>
        private bool CopyAlbumPreviewPictures()
        {
            string albumPath = Path.Combine(m_commonData.ConfigData.AlbumFolder, albumNameCtl.Text);
            if (m_newAlbum)
            {
                try
                {
                    // Only a new album creates its folder here. For an existing album the folder
                    // is assumed to exist, and Directory.GetFiles below would throw if it did not.
                    Directory.CreateDirectory(albumPath);
                }
                catch (Exception ex)
                {
                    GeneralUtils.OnException(ex);
                    albumNameCtl.Focus();
                    return false;
                }
            }

            List<string> usedFiles = new List<string>();
            foreach (PreviewPictureData preview in m_albumData.PreviewPictures)
            {
                if (Path.IsPathRooted(preview.PictureFileName))
                {
                    // After the copy the stored name becomes relative, so a later Finish skips the
                    // copy for this picture.
                    FileUtils.CopyFileIfNeeds(preview.PictureFileName, Path.Combine(albumPath, Path.GetFileName(preview.PictureFileName)));
                    preview.PictureFileName = Path.GetFileName(preview.PictureFileName);
                }
                // Names are kept in lower case because the folder listing below is lowered too,
                // which makes the match case-insensitive.
                usedFiles.Add(preview.PictureFileName.ToLower());
            }
            foreach (AlbumCoverData cover in m_albumData.AlbumCovers)
            {
                if (Path.IsPathRooted(cover.PictureFileName))
                {
                    FileUtils.CopyFileIfNeeds(cover.PictureFileName, Path.Combine(albumPath, Path.GetFileName(cover.PictureFileName)));
                    cover.PictureFileName = Path.GetFileName(cover.PictureFileName);
                }
                usedFiles.Add(cover.PictureFileName.ToLower());
            }

            string[] files = Directory.GetFiles(albumPath);
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = Path.GetFileName(files[i]).ToLower();
                // The .albm album file is never deleted, even though it is not one of the
                // pictures.
                if (string.Compare(Path.GetExtension(fileName), ".albm", true, CultureInfo.InvariantCulture) == 0 || usedFiles.Contains(fileName))
                    continue;

                try
                {
                    // Setting the attributes to Archive alone clears ReadOnly, which would
                    // otherwise make File.Delete fail.
                    File.SetAttributes(files[i], FileAttributes.Archive);
                    File.Delete(files[i]);
                }
                catch (Exception ex)
                {
                    // A file that cannot be deleted is only reported; the loop goes on and the
                    // method still returns true.
                    GeneralUtils.OnException(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// The order matters: data is checked and saved first, then folders are renamed, pictures
        /// copied, the template set created or updated, and the .albm written. Only when every step
        /// succeeds are output sets added and the dialog closed with OK.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            if (!CheckData())
            {
                this.Cursor = Cursors.Default;
                return;
            }

            SaveData();
            // The names are compared case-insensitively, so a rename that only changes letter case
            // does not move any folders.
            if (!m_newAlbum && string.Compare(m_originalAlbumData.Name, m_albumData.Name, true, CultureInfo.InvariantCulture) != 0)
            {
                if (!RenameAlbum())
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
            }

            // Each failing step only restores the cursor and leaves DialogResult unset, so the
            // dialog stays open for the user to correct.
            if (!CopyAlbumPreviewPictures())
            {
                this.Cursor = Cursors.Default;
            }
            else if (m_newAlbum && !NewTemplateSet())
            {
                this.Cursor = Cursors.Default;
            }
            else if (!m_newAlbum && !UpdateTemplate())
            {
                this.Cursor = Cursors.Default;
            }
            else if (!SaveAlbm())
            {
                this.Cursor = Cursors.Default;
            }
            else
            {
                AddMissingOutputsets();
                this.Cursor = Cursors.Default;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Loads the album's template set from disk. It removes and adds pages to fit the current
        /// binding and cover options, without adding a middle page, then saves it. It resizes the
        /// pages when the album size changed.
        /// </summary>
        private bool UpdateTemplate()
        {
            FileTemplateSet fileTemplateSet = new FileTemplateSet();
            fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, m_albumData.TemplateSetName);
            m_templatesetData = fileTemplateSet.TemplateSet;

            if (!RemoveNonRelevantTSPages())
                return false;
            if (!AddMissingTSPages(false))
                return false;

            m_templatesetData.BindingMethod = m_albumData.BindingMethod;
            if (!SaveAlbmc())
                return false;

            // A difference above 0.01 in either dimension counts as a size change; smaller
            // differences are treated as rounding.
            if (Math.Abs(m_originalAlbumData.Width - m_albumData.Width) > 0.01 || Math.Abs(m_originalAlbumData.Height - m_albumData.Height) > 0.01)
            {
                // A small change keeps the element sizes and centres them, while a large one
                // stretches them. For example, a width change from 20 to 21.5 (difference 1.5) and
                // an unchanged height selects centring, and a change from 20 to 30 selects
                // stretching.
                if (Math.Abs(m_originalAlbumData.Width - m_albumData.Width) < 3d && Math.Abs(m_originalAlbumData.Height - m_albumData.Height) < 3d)
                    placePictureInTheMiddleYNCtl.Checked = true;
                else
                    strechYNCtl.Checked = true;
                ResizeTemplate(false);
                SaveAlbmc();
            }
            return true;
        }

        /// <summary>
        /// Builds the template set for a new album, named after the album, either from empty pages
        /// or by copying the template set selected in the dialog.
        /// </summary>
        private bool NewTemplateSet()
        {
            m_templatesetData = new TemplateSetData();
            m_templatesetData.SizeX = m_albumData.Width;
            m_templatesetData.SizeY = m_albumData.Height;
            m_templatesetData.Name = m_albumData.Name;
            // Both single-page radio options, with or without back, give SinglePage binding;
            // anything else is Spread.
            if (singlePageWithBack.Checked || singlePageWithoutBack.Checked)
                m_templatesetData.BindingMethod = BindingMethodTypes.SinglePage;
            else
                m_templatesetData.BindingMethod = BindingMethodTypes.Spread;

            if (newTemplateYNCtl.Checked)
            {
                m_albumData.TemplateSetName = m_albumData.Name;
                // A fresh set is the only case where a middle page is added, so it starts with at
                // least one content page.
                if (!AddMissingTSPages(true))
                    return false;
                if (!SaveAlbmc())
                    return false;
            }
            else if (createTemplateFromYNCtl.Checked)
            {
                string selectedTemplate = (string)selectTemplateFrom.SelectedItem;
                m_albumData.TemplateSetName = m_albumData.Name;
                // The source set's folder tree is copied under the new name before the pages are
                // pruned, so the page folders exist for deletion and resizing.
                DuplicateTSFolderTree(selectedTemplate);

                FileTemplateSet fileTemplateSet = new FileTemplateSet();
                fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, selectedTemplate);
                m_templatesetData = fileTemplateSet.TemplateSet;
                m_templatesetData.Name = m_albumData.Name;
                fileTemplateSet.TemplateSet.BindingMethod = m_albumData.BindingMethod;

                if (!RemoveNonRelevantTSPages())
                    return false;
                if (!AddMissingTSPages(false))
                    return false;
                if (!SaveAlbmc())
                    return false;

                // If any physical album type uses the source template, the first match decides
                // whether the copied layout must be mirrored. This happens when its right-to-left
                // setting differs from the new album's. If none matches, nothing is mirrored.
                bool reverse = false;
                for (int i = 0; i < m_commonData.PhysAlbums.Count; i++)
                {
                    TemplateFileAlbumType albumType = (TemplateFileAlbumType)m_commonData.PhysAlbums[i];
                    if (string.Compare(albumType.AlbumTypeData.TemplateSetName, selectedTemplate, true, CultureInfo.InvariantCulture) == 0)
                    {
                        reverse = albumType.AlbumTypeData.RightToLeft != m_albumData.RightToLeft;
                        break;
                    }
                }
                ResizeTemplate(reverse);
            }
            return true;
        }

        /// <summary>
        /// Rescales every page's .pck template to the album size, or to the printed cover size for
        /// a spread cover. It then writes each page and regenerates its sample image. The mode
        /// checkboxes choose how elements move, and reverse mirrors them horizontally.
        /// </summary>
        private void ResizeTemplate(bool reverse)
        {
            TemplateSetData templateSet = m_templatesetData;
            for (int pageIndex = 0; pageIndex < templateSet.Pages.Count; pageIndex++)
            {
                TemplateSetData.Page page = (TemplateSetData.Page)m_templatesetData.Pages[pageIndex];
                TemplateFileSingle template = new TemplateFileSingle();
                template.ReadTemplate(m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName + OsUtils.DirSepStr + page.Name + OsUtils.DirSepStr + page.Name + ".pck");

                double newWidth;
                double newHeight;
                // A spread cover uses the printed cover size only when one is set; with a zero
                // cover width it falls back to the album size.
                if (page.PageType == AlbumPageType.SpreadCover && m_albumData.PrintedCoverSizeX != 0d)
                {
                    newWidth = m_albumData.PrintedCoverSizeX;
                    newHeight = m_albumData.PrintedCoverSizeY;
                }
                else
                {
                    newWidth = m_albumData.Width;
                    newHeight = m_albumData.Height;
                }

                // Scale factors come from the page's own stored size. For example, a page 20 wide
                // resized to 30 gives scaleX 1.5, so an element at left 4 moves to 6 when
                // stretched.
                double scaleX = newWidth / template.SizeX;
                double scaleY = newHeight / template.SizeY;
                template.SizeX = newWidth;
                page.SizeX = newWidth;
                template.SizeY = newHeight;
                page.SizeY = newHeight;

                for (int i = 0; i < template.Elements.Count; i++)
                {
                    if (template.Elements[i] == null)
                        continue;

                    TmplFileElement element = (TmplFileElement)template.Elements[i];
                    element.Width = 0;
                    element.Height = 0;
                    element.Top = 0;
                    element.Left = 0;

                    // The non-printable area bitmap is not scaled. It is rebuilt as a full-height
                    // half of the page. Reverse moves it to the opposite half: on a page 30 wide,
                    // an element at left 0 moves to 15.
                    if (element.Type == TmplFileElement.ElTypes.Bmp
                        && string.Compare(((BmpInstance)element).Path, "NonPrintableArea.jpg", true, CultureInfo.InvariantCulture) == 0)
                    {
                        element.WidthReal = newWidth / 2d;
                        element.HeightReal = newHeight;
                        element.TopReal = 0d;
                        bool atLeft = Math.Abs(element.LeftReal) <= 0.01;
                        if (reverse)
                            element.LeftReal = atLeft ? newWidth / 2d : 0d;
                        else
                            element.LeftReal = atLeft ? 0d : newWidth / 2d;
                        continue;
                    }

                    if (strechYNCtl.Checked)
                    {
                        element.WidthReal *= scaleX;
                        element.HeightReal *= scaleY;
                        element.TopReal *= scaleY;
                        element.LeftReal *= scaleX;
                    }
                    // The width is scaled by scaleX and the height by the same ratio, so the
                    // element keeps its aspect ratio while its position still follows both scales.
                    if (keepProportionsSameYNCtl.Checked)
                    {
                        double oldElementWidth = element.WidthReal;
                        element.WidthReal *= scaleX;
                        double ratio = element.WidthReal / oldElementWidth;
                        element.HeightReal *= ratio;
                        element.TopReal *= scaleY;
                        element.LeftReal *= scaleX;
                    }
                    // The offset uses m_templatesetData.SizeX and SizeY, which still hold the old
                    // set size because the set size is only updated after the loop. Growing from
                    // 20 to 21.5 therefore shifts elements 0.75 to the right.
                    if (placePictureInTheMiddleYNCtl.Checked)
                    {
                        double offsetX = (newWidth - m_templatesetData.SizeX) / 2d;
                        double offsetY = (newHeight - m_templatesetData.SizeY) / 2d;
                        element.LeftReal = element.LeftReal + offsetX;
                        element.TopReal = element.TopReal + offsetY;
                    }
                    // Mirroring is applied after scaling. On a page 30 wide, an element at left 6
                    // with width 10 ends at left 14.
                    if (reverse)
                    {
                        element.LeftReal = newWidth - element.LeftReal - element.WidthReal;
                    }
                }

                string pageFolder = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName + OsUtils.DirSepStr + page.Name;
                template.SaveTemplate(pageFolder + OsUtils.DirSepStr + page.Name + ".pck", m_commonData.ConfigData.ClipartFolder);
                CreateSampleImage(page.Name, pageFolder);
            }

            // The set size is updated only now, after every page has used the old size for
            // centring.
            templateSet.SizeX = m_albumData.Width;
            templateSet.SizeY = m_albumData.Height;
            FileTemplateSet fileTemplateSet = new FileTemplateSet();
            fileTemplateSet.TemplateSet = m_templatesetData;
            fileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr, m_albumData.TemplateSetName);
        }

        /// <summary>
        /// Copies the selected template set's folder to the new set name and writes the set file
        /// under that name. The copied .albmc file still carries the source name and is then
        /// deleted.
        /// </summary>
        private bool DuplicateTSFolderTree(string selectedTemplate)
        {
            string sourcePath = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + selectedTemplate;
            string targetPath = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName;
            FileSupport.CopyDirectory(sourcePath, targetPath, true, true, (ProgressDlg)null);

            FileTemplateSet fileTemplateSet = new FileTemplateSet();
            fileTemplateSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, selectedTemplate);
            fileTemplateSet.TemplateSet.Name = m_albumData.TemplateSetName;
            fileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, m_albumData.TemplateSetName);

            try
            {
                File.Delete(targetPath + OsUtils.DirSepStr + selectedTemplate + ".albmc");
            }
            catch (Exception ex)
            {
                CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes m_templatesetData as the .albmc file under the set's own Name, so that Name must
        /// already be set to the target set.
        /// </summary>
        private bool SaveAlbmc()
        {
            FileTemplateSet fileTemplateSet = new FileTemplateSet();
            fileTemplateSet.TemplateSet = m_templatesetData;
            if (!fileTemplateSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, m_templatesetData.Name))
            {
                MessageBox.Show(ApplicationTexts.Global.Text(943), ApplicationTexts.Global.Text(2));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Renders the page's .pck with the bundled AlbumSample.jpg through TemplateBulder and
        /// stores the result as SampleImage.jpg in the page folder. The native template handle is
        /// released right after the render.
        /// </summary>
        private void CreateSampleImage(string name, string pageFolder)
        {
            long templateHandle = TemplateBulder.DllInitTemplate2(
                m_commonData.ConfigData.FrameFolder,
                m_commonData.ConfigData.PackageFolder,
                m_commonData.ConfigData.SpecialFolder,
                m_commonData.ConfigData.CompositeBaseFolder,
                m_commonData.ConfigData.EffectFolder,
                m_commonData.ConfigData.MaskFolder,
                m_commonData.ConfigData.ClipartFolder,
                m_commonData.ConfigData.BackgroundFolder,
                ApplicationTexts.Global.Text(963));
            string sampleImage = Path.Combine(m_commonData.ResourcesFolder, "AlbumSample.jpg");
            TemplateBulder.DllCreateAlbumPage(templateHandle, sampleImage, pageFolder, pageFolder + OsUtils.DirSepStr + name + ".pck", 96, 200, false);
            TemplateBulder.DllReleaseTemplate(templateHandle);

            string targetFile = pageFolder + OsUtils.DirSepStr + "SampleImage.jpg";
            // The renderer writes its output as AlbumSample_.jpg in the page folder, which is
            // copied over SampleImage.jpg and then removed.
            string createdFile = pageFolder + OsUtils.DirSepStr + "AlbumSample_.jpg";
            try
            {
                if (File.Exists(targetFile))
                    File.SetAttributes(targetFile, FileAttributes.Archive);
                File.Copy(createdFile, targetFile, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            File.Delete(createdFile);
        }

        /// <summary>
        /// Deletes the folders of pages that no longer fit the album's options and removes them
        /// from the set. Middle pages are always kept. Any page type not handled below is removed.
        /// </summary>
        private bool RemoveNonRelevantTSPages()
        {
            FileTemplateSet fileTemplateSet = new FileTemplateSet();
            fileTemplateSet.TemplateSet = m_templatesetData;

            // The loop runs backwards so that RemoveAt does not shift pages that have not been
            // checked yet.
            for (int i = fileTemplateSet.TemplateSet.Pages.Count - 1; i >= 0; i--)
            {
                TemplateSetData.Page page = (TemplateSetData.Page)fileTemplateSet.TemplateSet.Pages[i];
                if (page.PageType == AlbumPageType.Middle)
                    continue;

                bool remove = false;
                if (page.PageType == AlbumPageType.SpreadCover)
                {
                    // A spread cover stays only when the cover is editable and its size is within
                    // 0.01 of the printed cover size. Otherwise AddMissingTSPages creates it again
                    // at the new size.
                    if (!m_albumData.EditableCover)
                        remove = true;
                    else
                        remove = Math.Abs(page.SizeX - m_albumData.PrintedCoverSizeX) > 0.01 || Math.Abs(page.SizeY - m_albumData.PrintedCoverSizeY) > 0.01;
                }
                else if (page.PageType == AlbumPageType.FirstPageBack || page.PageType == AlbumPageType.LastPageBack)
                {
                    if (m_albumData.BindingMethod == BindingMethodTypes.Spread)
                        remove = true;
                    else if (!m_albumData.EditableInsideCover)
                        remove = true;
                }
                else if (page.PageType == AlbumPageType.SpreadFirst || page.PageType == AlbumPageType.SpreadLast)
                {
                    if (m_albumData.BindingMethod == BindingMethodTypes.SinglePage)
                        remove = true;
                    else if (!m_albumData.EditableInsideCover)
                        remove = true;
                }
                else if (page.PageType == AlbumPageType.SingleFirst)
                {
                    // A single first page is kept only for a single-page book.
                    if (m_albumData.BindingMethod != BindingMethodTypes.SinglePage || m_albumData.AlbumProductType != AlbumProductTypes.Book)
                        remove = true;
                }
                else
                {
                    remove = true;
                }

                if (!remove)
                    continue;

                string pageFolder = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName + OsUtils.DirSepStr + page.Name;
                // A failed folder delete stops the pruning, and the page stays in the list so the
                // set still matches the disk.
                if (!FileSupport.DeleteDirectory(pageFolder))
                {
                    MessageBox.Show(FileSupport.LastError + ": " + pageFolder, ApplicationTexts.Global.Text(2));
                    return false;
                }
                fileTemplateSet.TemplateSet.Pages.RemoveAt(i);
            }
            return true;
        }

        /// <summary>
        /// Adds, in album order, each page type the current binding and options require. Cover
        /// pages come first and middle pages are added only when addMiddlePage is true. AddTSPage
        /// skips types that already exist, so calling this on an existing set fills only the gaps.
        /// </summary>
        private bool AddMissingTSPages(bool addMiddlePage)
        {
            string templateSetPath = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName;
            try
            {
                if (!Directory.Exists(templateSetPath))
                    Directory.CreateDirectory(templateSetPath);
            }
            catch (Exception ex)
            {
                albumNameCtl.Focus();
                MessageBox.Show(ex.Message);
                return false;
            }

            if (m_albumData.BindingMethod == BindingMethodTypes.SinglePage)
            {
                if (m_albumData.EditableCover && !AddTSPage(AlbumPageType.SpreadCover))
                    return false;
                if (m_albumData.EditableInsideCover && !AddTSPage(AlbumPageType.FirstPageBack))
                    return false;
                if (m_albumData.AlbumProductType == AlbumProductTypes.Book && !AddTSPage(AlbumPageType.SingleFirst))
                    return false;
                if (addMiddlePage && !AddTSPage(AlbumPageType.Middle))
                    return false;
                if (m_albumData.EditableInsideCover && !AddTSPage(AlbumPageType.LastPageBack))
                    return false;
            }
            else
            {
                if (m_albumData.EditableCover && !AddTSPage(AlbumPageType.SpreadCover))
                    return false;
                if (m_albumData.EditableInsideCover && !AddTSPage(AlbumPageType.SpreadFirst))
                    return false;
                if (addMiddlePage && !AddTSPage(AlbumPageType.Middle))
                    return false;
                if (m_albumData.EditableInsideCover && !AddTSPage(AlbumPageType.SpreadLast))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one page of the given type unless one already exists. It creates the page folder, a
        /// .pck and a sample image for it, and returns false only if the folder cannot be created.
        /// </summary>
        private bool AddTSPage(AlbumPageType pageType)
        {
            bool insertAfterCoverOnly = pageType == AlbumPageType.SpreadFirst
                || pageType == AlbumPageType.SingleFirst
                || pageType == AlbumPageType.FirstPageBack;

            // Where the page goes: a spread cover at index 0, first-page types right after a
            // spread cover (or at 0 if there is none), and other types after the last page. For
            // example, with [cover, middle], a spread first page goes to 1 and a spread last page
            // to 2.
            int insertIndex = 0;
            for (int i = 0; i < m_templatesetData.Pages.Count; i++)
            {
                TemplateSetData.Page existing = (TemplateSetData.Page)m_templatesetData.Pages[i];
                if (existing.PageType == pageType)
                    return true;

                if (pageType == AlbumPageType.SpreadCover)
                    insertIndex = 0;
                else if (!insertAfterCoverOnly)
                    insertIndex = i + 1;
                else if (existing.PageType == AlbumPageType.SpreadCover)
                    insertIndex = i + 1;
            }

            // New pages are always named with the _1 suffix, because each type is added at most
            // once.
            string pageName = GeneralUtils.PageFolderName(pageType) + "_1";
            TemplateSetData.Page page = new TemplateSetData.Page();
            page.PageType = pageType;
            page.Name = pageName;
            if (pageType == AlbumPageType.SpreadCover || pageType == AlbumPageType.SpiralCover)
            {
                // A cover is skipped without error when no printed cover size is set, and true is
                // returned so the callers go on.
                if (m_albumData.PrintedCoverSizeX == 0d || m_albumData.PrintedCoverSizeY == 0d)
                    return true;
                page.SizeX = m_albumData.PrintedCoverSizeX;
                page.SizeY = m_albumData.PrintedCoverSizeY;
            }
            else
            {
                page.SizeX = m_albumData.Width;
                page.SizeY = m_albumData.Height;
            }

            string pageFolder = m_commonData.ConfigData.TemplateSetFolder + OsUtils.DirSepStr + m_albumData.TemplateSetName + OsUtils.DirSepStr + pageName;
            try
            {
                Directory.CreateDirectory(pageFolder);
            }
            catch (Exception ex)
            {
                CultureSupport.ShowMessageBox(ex.Message, ApplicationTexts.Global.Text(2));
                return false;
            }

            // The page is inserted only after its folder exists, so a failed create leaves the
            // list unchanged.
            m_templatesetData.Pages.Insert(insertIndex, page);
            CreatePck(page, pageFolder);
            CreateSampleImage(page.Name, pageFolder);
            return true;
        }
    }
}
