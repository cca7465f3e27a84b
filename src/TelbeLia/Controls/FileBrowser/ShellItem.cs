/*
 * One folder of the folder tree, read from the file system. The tree starts at a special folder
 * (the desktop), whose children are the user's documents and pictures folders, the ready drives
 * and then the desktop's own folders; every other item's children are the folders inside it,
 * without hidden and system ones. Children are read when first asked for and kept until
 * RefreshSubFolders. Items sort with the special folders first, then the drives, then the other
 * folders by name.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;

namespace TelbeLia.Controls.FileBrowser
{
    public class ShellItem : IComparable
    {
        #region Fields
        internal const int IMAGE_FOLDER = 0;
        internal const int IMAGE_FOLDER_OPEN = 1;
        internal const int IMAGE_DRIVE = 2;
        internal const int IMAGE_DESKTOP = 3;

        private const int GROUP_SPECIAL = 0;
        private const int GROUP_DRIVE = 1;
        private const int GROUP_FOLDER = 2;

        private static long s_lastId = 0;

        private ShellItem m_parent;
        private string m_path;
        private string m_text;
        private int m_imageIndex;
        private int m_group;
        private IntPtr m_pidlRel;
        private bool m_isRoot = false;
        private ShellItemCollection m_subFolders = null;
        #endregion

        #region Constructors
        private ShellItem(ShellItem parent, string path, string text, int imageIndex, int group)
        {
            m_parent = parent;
            m_path = path;
            m_text = text;
            m_imageIndex = imageIndex;
            m_group = group;
            // Each item gets its own id, which plays the part of the shell's relative item id.
            m_pidlRel = new IntPtr(Interlocked.Increment(ref s_lastId));
        }

        /// <summary>
        /// The item a tree starts at.
        /// </summary>
        internal static ShellItem CreateRoot(SpecialFolders folder)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            ShellItem root = new ShellItem(null, NormalizePath(path), "Desktop", IMAGE_DESKTOP, GROUP_SPECIAL);
            root.m_isRoot = true;
            return root;
        }
        #endregion

        #region Properties
        public ShellItem ParentItem
        {
            get { return m_parent; }
        }

        /// <summary>
        /// Full file-system path of the folder.
        /// </summary>
        public string Path
        {
            get { return m_path; }
        }

        public string Text
        {
            get { return m_text; }
        }

        /// <summary>
        /// Index of the item's picture in ShellImageList.
        /// </summary>
        public int ImageIndex
        {
            get { return m_imageIndex; }
        }

        /// <summary>
        /// The item's own id, unique among all items.
        /// </summary>
        public IntPtr PIDLRel
        {
            get { return m_pidlRel; }
        }

        internal ShellItemCollection SubFolders
        {
            get
            {
                if (m_subFolders == null)
                    m_subFolders = ReadSubFolders();
                return m_subFolders;
            }
        }

        /// <summary>
        /// True when the folder holds at least one folder to show; reads no more than that.
        /// </summary>
        internal bool HasSubFolders
        {
            get
            {
                if (m_isRoot || m_subFolders != null)
                    return m_isRoot || m_subFolders.Count > 0;
                try
                {
                    foreach (string dir in Directory.EnumerateDirectories(m_path))
                        if (IsShown(dir))
                            return true;
                }
                catch (Exception)
                {
                }
                return false;
            }
        }
        #endregion

        #region Methods
        internal void RefreshSubFolders()
        {
            m_subFolders = null;
        }

        private ShellItemCollection ReadSubFolders()
        {
            ShellItemCollection items = new ShellItemCollection(this);

            if (m_isRoot)
            {
                AddSpecialFolder(items, Environment.SpecialFolder.Personal);
                AddSpecialFolder(items, Environment.SpecialFolder.MyPictures);
                AddDrives(items);
            }

            try
            {
                foreach (string dir in Directory.GetDirectories(m_path))
                {
                    if (!IsShown(dir))
                        continue;
                    // A special folder already listed at the top is not listed twice.
                    ShellItem item = new ShellItem(this, NormalizePath(dir), System.IO.Path.GetFileName(dir), IMAGE_FOLDER, GROUP_FOLDER);
                    if (!items.Contains(item))
                        items.Add(item);
                }
            }
            catch (Exception)
            {
                // A folder that cannot be read shows no children.
            }

            items.Sort();
            return items;
        }

        private void AddSpecialFolder(ShellItemCollection items, Environment.SpecialFolder folder)
        {
            string path = Environment.GetFolderPath(folder);
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return;

            path = NormalizePath(path);
            ShellItem item = new ShellItem(this, path, System.IO.Path.GetFileName(path), IMAGE_FOLDER, GROUP_SPECIAL);
            // The start folder itself, or a folder already listed, is not listed again.
            if (!IsSamePath(path, m_path) && !items.Contains(item))
                items.Add(item);
        }

        private void AddDrives(ShellItemCollection items)
        {
            ArrayList roots = new ArrayList();
            try
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.DriveType != DriveType.Fixed && drive.DriveType != DriveType.Removable &&
                        drive.DriveType != DriveType.Network && drive.DriveType != DriveType.CDRom)
                        continue;
                    if (drive.IsReady)
                        roots.Add(drive.RootDirectory.FullName);
                }
            }
            catch (Exception)
            {
            }

            // The drive that holds the start folder is always there, so every folder can be reached.
            string ownRoot = System.IO.Path.GetPathRoot(m_path);
            if (!string.IsNullOrEmpty(ownRoot) && !roots.Contains(ownRoot))
                roots.Insert(0, ownRoot);

            foreach (string root in roots)
            {
                string text = root.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                if (text.Length == 0)
                    text = root;
                items.Add(new ShellItem(this, root, text, IMAGE_DRIVE, GROUP_DRIVE));
            }
        }

        private static bool IsShown(string dir)
        {
            try
            {
                if (System.IO.Path.GetFileName(dir).StartsWith("."))
                    return false;
                FileAttributes attributes = File.GetAttributes(dir);
                return (attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A full path without a trailing separator, except for a drive's root.
        /// </summary>
        internal static string NormalizePath(string path)
        {
            string full = System.IO.Path.GetFullPath(path);
            string root = System.IO.Path.GetPathRoot(full);
            if (full.Length > root.Length)
                full = full.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            return full;
        }

        internal static StringComparison PathComparison
        {
            get
            {
                return (System.IO.Path.DirectorySeparatorChar == '\\') ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            }
        }

        internal static bool IsSamePath(string path1, string path2)
        {
            return string.Equals(path1, path2, PathComparison);
        }

        /// <summary>
        /// True when path is this folder or lies inside it.
        /// </summary>
        internal bool Holds(string path)
        {
            if (IsSamePath(path, m_path))
                return true;
            string prefix = m_path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? m_path : m_path + System.IO.Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, PathComparison);
        }

        public int CompareTo(object obj)
        {
            ShellItem other = obj as ShellItem;
            if (other == null)
                return 1;
            if (m_group != other.m_group)
                return m_group.CompareTo(other.m_group);
            return string.Compare(m_text, other.m_text, StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            ShellItem other = obj as ShellItem;
            return other != null && other.m_isRoot == m_isRoot && IsSamePath(other.m_path, m_path);
        }

        public override int GetHashCode()
        {
            return (PathComparison == StringComparison.OrdinalIgnoreCase) ? m_path.ToUpperInvariant().GetHashCode() : m_path.GetHashCode();
        }
        #endregion
    }
}
