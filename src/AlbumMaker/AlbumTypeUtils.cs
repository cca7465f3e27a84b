/*
 * Loads album types from the subfolders of the configured album folder, repairs albums whose
 * template set name differs from the album name, and fills in missing spread cover page sizes in
 * template sets. Every method takes its folder paths from the shared CommonData in m_commonData.
 * CheckPhysAlbums stages renamed copies of template sets in a temporary folder under the
 * application startup folder, prunes the template set folder, then moves the copies in and
 * rewrites each repaired album to point at its own set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using TelbeLia.Utilities;
using static TelbeLia.Utilities.ApplicationTexts;
using static TelbeLia.Objects.TemplateSetData;
using TelbeLia.Files;
using TelbeLia.Objects;
using AlbumMaker.Utils;
using System.IO;
using System.Windows.Forms;
using CrossPlatform;
namespace AlbumMaker
{
    public class AlbumTypeUtils
    {
        /// <summary>
        /// Shared data that supplies the configured album and template set folders and the
        /// PhysAlbums list.
        /// </summary>
        protected CommonData m_commonData = null;
        public AlbumTypeUtils(CommonData commonData)
        {
            m_commonData = commonData;
        }

        /// <summary>
        /// Fills m_commonData.PhysAlbums and shows a message and returns false if the album folder
        /// is missing.
        /// </summary>
        public bool ReadPhysicalAlbumsData() {
            return ReadPhysicalAlbumsData(m_commonData.ConfigData.AlbumFolder, m_commonData.PhysAlbums, true);
        }
        public bool ReadPhysicalAlbumsData(string albumsFolder, ArrayList physAlbums, bool failIfNotExist) {
            Tracer.Trace("1");
            // The list is cleared first, so it ends up empty even on an early return.
            physAlbums.Clear();
            string AlbumDir = albumsFolder;
            Tracer.Trace("befor directory " + AlbumDir);
            if (!(Directory.Exists(AlbumDir))) {
                // With failIfNotExist false, a missing folder counts as success with an empty
                // list.
                if (!failIfNotExist) return true;
                CultureSupport.ShowMessageBox(Global.Text(10170));
                return false;
            }
            Tracer.Trace("befor directory 2");
            string[] AlbumDirs = Directory.GetDirectories(AlbumDir, "*");
            // The invariant culture comparer gives the same album order whatever the user's
            // culture is.
            Array.Sort(AlbumDirs, new System.Collections.Comparer(System.Globalization.CultureInfo.InvariantCulture));
            Tracer.Trace("befor directory3");
            for (int i = 0; i < AlbumDirs.Length; i++) {
                Tracer.Trace("befor directory[i]");
                TemplateFileAlbumType albumType = new TemplateFileAlbumType(albumsFolder);
                string albumDir = AlbumDirs[i];
                string s_Album = Path.GetFileName(albumDir);
                // Subfolders that fail to read are skipped silently, so the list can hold fewer
                // entries than there are folders.
                if (!albumType.ReadPhysicalAlbum(s_Album)) continue;
                physAlbums.Add(albumType);
            }
            return true;
        }

        public void CheckPhysAlbums(ArrayList physAlbums)
        {
            try
            {
                string templateSetsDir = ShareCollection.UncToPathEx(m_commonData.ConfigData.TemplateSetFolder, true);
                bool tempDirCreated = false;
                string tempDir = OsUtils.ApplicationStartup + OsUtils.DirSepStr + "Temp_TemplateSets";

                for (int i = 0; i < physAlbums.Count; i++)
                {
                    TemplateFileAlbumType albType = (TemplateFileAlbumType)physAlbums[i];

                    // Albums that already use a set named after themselves need no repair.
                    if (albType.AlbumTypeData.Name == albType.AlbumTypeData.TemplateSetName)
                        continue;

                    // The temp folder is wiped and created lazily, once, and only if some album
                    // needs repair.
                    if (!tempDirCreated)
                    {
                        if (Directory.Exists(tempDir)) FileSupport.DeleteDirectory(tempDir);
                        Directory.CreateDirectory(tempDir);
                        tempDirCreated = true;
                    }

                    FileSupport.CopyDirectory(templateSetsDir + OsUtils.DirSepStr + albType.AlbumTypeData.TemplateSetName, tempDir + OsUtils.DirSepStr + albType.AlbumTypeData.Name);
                    // The copied set keeps the old set's .albmc file. For album Wedding using set
                    // Classic, Temp_TemplateSets/Wedding/Classic.albmc becomes
                    // Temp_TemplateSets/Wedding/Wedding.albmc.
                    string oldFile = tempDir + OsUtils.DirSepStr + albType.AlbumTypeData.Name + OsUtils.DirSepStr + albType.AlbumTypeData.TemplateSetName + ".albmc";
                    string newFile = tempDir + OsUtils.DirSepStr + albType.AlbumTypeData.Name + OsUtils.DirSepStr + albType.AlbumTypeData.Name + ".albmc";
                    File.Move(oldFile, newFile);

                    FileTemplateSet tempSet = new FileTemplateSet();
                    tempSet.ReadTemplateSet(tempDir, albType.AlbumTypeData.Name);
                    // The name stored inside the set data is changed to match the new folder and
                    // file name.
                    tempSet.TemplateSet.Name = albType.AlbumTypeData.Name;
                    tempSet.WriteTemplateSet(tempDir, albType.AlbumTypeData.Name);

                }

                // Deletes every template set folder without an album folder of the same name. This
                // runs even when nothing was staged. The staged copies already sit in the temp
                // folder, so they are not affected.
                string[] tempSetDirs = Directory.GetDirectories(templateSetsDir, "*");
                for (int i = 0; i < tempSetDirs.Length; i++)
                {
                    if(!Directory.Exists( m_commonData.ConfigData.AlbumFolder +OsUtils.DirSepStr+System.IO.Path.GetFileName(tempSetDirs[i])))FileSupport.DeleteDirectory(tempSetDirs[i]);
                }

                // Nothing was staged, so there is nothing to move in.
                if (!tempDirCreated) return;

                for (int i = 0; i < physAlbums.Count; i++)
                {
                    TemplateFileAlbumType albType = (TemplateFileAlbumType)physAlbums[i];

                    if (albType.AlbumTypeData.Name == albType.AlbumTypeData.TemplateSetName)
                        continue;
                    string albumPathNew = templateSetsDir + OsUtils.DirSepStr + albType.AlbumTypeData.Name;
                    // An existing set folder with the album's name is replaced by the staged copy.
                    if (Directory.Exists(albumPathNew))
                        FileSupport.DeleteDirectory(albumPathNew);

                    Directory.Move(tempDir + OsUtils.DirSepStr + albType.AlbumTypeData.Name, albumPathNew);

                    // The album now references its own set and is saved under its name.
                    albType.AlbumTypeData.TemplateSetName = albType.AlbumTypeData.Name;
                    albType.WritePhysicalAlbum(albType.AlbumTypeData.Name);

                }

            }
            catch (Exception e)
            {
                // Any exception stops the remaining steps, and moves already done are not undone.
                MessageBox.Show(e.Message);
                return;
            }
            MessageBox.Show("The albums where successfully fixed");

        }

        /// <summary>
        /// Gives each SpreadCover page with a zero width or height the size read from its template
        /// file, which GetPckPath locates. Every set is written back, even when no page changed.
        /// </summary>
        public bool ReadTemplateSets(ref string err)
        {
            try
            {
                string[] tempSetDirs = Directory.GetDirectories(m_commonData.ConfigData.TemplateSetFolder);

                for (int l = 0; l < tempSetDirs.Length; l++)
                {
                    string templateSetName = Path.GetFileName(tempSetDirs[l]);

                    FileTemplateSet tempSet = new FileTemplateSet();
                    tempSet.ReadTemplateSet(m_commonData.ConfigData.TemplateSetFolder, templateSetName);
                    for (int i = 0; i < tempSet.TemplateSet.Pages.Count; i++)
                    {
                        Page pg = (Page)tempSet.TemplateSet.Pages[i];
                        if ((pg.SizeX == 0 || pg.SizeY == 0) && pg.PageType == AlbumPageType.SpreadCover)
                        {
                            string pckPath = Utils.GeneralUtils.GetPckPath(tempSet.TemplateSet, m_commonData, i);
                            TemplateFileSingle ts = new TemplateFileSingle();
                            ts.ReadTemplate(pckPath);
                            pg.SizeX = ts.SizeX;
                            pg.SizeY = ts.SizeY;
                        }

                    }
                    tempSet.WriteTemplateSet(m_commonData.ConfigData.TemplateSetFolder, templateSetName);
                }
            }
            catch (Exception e)
            {
                // Only the first exception's message is returned, and sets written before it keep
                // their changes.
                err = e.Message;
                return false;
            }
            return true;
        }
    }
}
