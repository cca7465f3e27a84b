/*
 * The Windows shell and OLE structures and flag sets named by the shell, storage, data object,
 * drag-and-drop and context menu interfaces declared in this folder, with their native layouts
 * and values. They only describe data; the folder tree itself (FolderBrowser, ShellItem) reads the
 * file system directly.
 */
using System;
using System.Runtime.InteropServices;

namespace TelbeLia.Controls.FileBrowser
{
    public static class ShellAPI
    {
        #region Structures
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE
        {
            public int cx;
            public int cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FILETIME
        {
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct STATSTG
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwcsName;
            public int type;
            public long cbSize;
            public FILETIME mtime;
            public FILETIME ctime;
            public FILETIME atime;
            public STGM grfMode;
            public int grfLocksSupported;
            public Guid clsid;
            public int grfStateBits;
            public int reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FORMATETC
        {
            public short cfFormat;
            public IntPtr ptd;
            public int dwAspect;
            public int lindex;
            public int tymed;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct STGMEDIUM
        {
            public int tymed;
            public IntPtr hGlobal;
            public IntPtr pUnkForRelease;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SHDRAGIMAGE
        {
            public SIZE sizeDragImage;
            public POINT ptOffset;
            public IntPtr hbmpDragImage;
            public int crColorKey;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CMINVOKECOMMANDINFOEX
        {
            public int cbSize;
            public int fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpDirectory;
            public int nShow;
            public int dwHotKey;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpTitle;
            public IntPtr lpVerbW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpParametersW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDirectoryW;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpTitleW;
            public POINT ptInvoke;
        }
        #endregion

        #region Flags
        /// <summary>
        /// Advise flags of a data object connection.
        /// </summary>
        [Flags]
        public enum ADVF
        {
            ADVF_NODATA = 1,
            ADVF_PRIMEFIRST = 2,
            ADVF_ONLYONCE = 4,
            ADVFCACHE_NOHANDLER = 8,
            ADVFCACHE_FORCEBUILTIN = 16,
            ADVFCACHE_ONSAVE = 32,
            ADVF_DATAONSTOP = 64
        }

        /// <summary>
        /// Mouse buttons and modifier keys held during a drag.
        /// </summary>
        [Flags]
        public enum MK
        {
            NONE = 0x00,
            LBUTTON = 0x01,
            RBUTTON = 0x02,
            SHIFT = 0x04,
            CONTROL = 0x08,
            MBUTTON = 0x10,
            ALT = 0x20
        }

        /// <summary>
        /// How a context menu handler may fill a menu.
        /// </summary>
        [Flags]
        public enum CMF : uint
        {
            NORMAL = 0x00000000,
            DEFAULTONLY = 0x00000001,
            VERBSONLY = 0x00000002,
            EXPLORE = 0x00000004,
            NOVERBS = 0x00000008,
            CANRENAME = 0x00000010,
            NODEFAULT = 0x00000020,
            INCLUDESTATIC = 0x00000040,
            EXTENDEDVERBS = 0x00000100,
            RESERVED = 0xffff0000
        }

        /// <summary>
        /// Which string GetCommandString returns.
        /// </summary>
        [Flags]
        public enum GCS : uint
        {
            VERBA = 0,
            HELPTEXTA = 1,
            VALIDATEA = 2,
            UNICODE = 4,
            VERBW = 4,
            HELPTEXTW = 5,
            VALIDATEW = 6
        }

        /// <summary>
        /// Info tip options.
        /// </summary>
        [Flags]
        public enum QITIPF
        {
            DEFAULT = 0x00,
            USENAME = 0x01,
            LINKNOTARGET = 0x02,
            LINKUSETARGET = 0x04,
            USESLOWTIP = 0x08
        }

        /// <summary>
        /// Attributes of shell items.
        /// </summary>
        [Flags]
        public enum SFGAO : uint
        {
            CANCOPY = 0x00000001,
            CANMOVE = 0x00000002,
            CANLINK = 0x00000004,
            STORAGE = 0x00000008,
            CANRENAME = 0x00000010,
            CANDELETE = 0x00000020,
            HASPROPSHEET = 0x00000040,
            DROPTARGET = 0x00000100,
            ENCRYPTED = 0x00002000,
            ISSLOW = 0x00004000,
            GHOSTED = 0x00008000,
            LINK = 0x00010000,
            SHARE = 0x00020000,
            READONLY = 0x00040000,
            HIDDEN = 0x00080000,
            REMOVABLE = 0x02000000,
            COMPRESSED = 0x04000000,
            BROWSABLE = 0x08000000,
            FILESYSANCESTOR = 0x10000000,
            FOLDER = 0x20000000,
            FILESYSTEM = 0x40000000,
            HASSUBFOLDER = 0x80000000
        }

        /// <summary>
        /// Which children a folder enumeration returns.
        /// </summary>
        [Flags]
        public enum SHCONTF
        {
            FOLDERS = 0x0020,
            NONFOLDERS = 0x0040,
            INCLUDEHIDDEN = 0x0080,
            INIT_ON_FIRST_NEXT = 0x0100,
            NETPRINTERSRCH = 0x0200,
            SHAREABLE = 0x0400,
            STORAGE = 0x0800
        }

        /// <summary>
        /// Which display name of an item is asked for.
        /// </summary>
        [Flags]
        public enum SHGNO
        {
            NORMAL = 0x0000,
            INFOLDER = 0x0001,
            FOREDITING = 0x1000,
            FORADDRESSBAR = 0x4000,
            FORPARSING = 0x8000
        }

        /// <summary>
        /// Access and sharing modes of storages and streams.
        /// </summary>
        [Flags]
        public enum STGM
        {
            READ = 0x00000000,
            WRITE = 0x00000001,
            READWRITE = 0x00000002,
            SHARE_EXCLUSIVE = 0x00000010,
            SHARE_DENY_WRITE = 0x00000020,
            SHARE_DENY_READ = 0x00000030,
            SHARE_DENY_NONE = 0x00000040,
            CREATE = 0x00001000,
            TRANSACTED = 0x00010000,
            CONVERT = 0x00020000,
            PRIORITY = 0x00040000,
            NOSCRATCH = 0x00100000,
            NOSNAPSHOT = 0x00200000,
            DIRECT_SWMR = 0x00400000,
            DELETEONRELEASE = 0x04000000,
            SIMPLE = 0x08000000
        }

        /// <summary>
        /// Whether MoveElementTo moves or copies.
        /// </summary>
        public enum STGMOVE
        {
            MOVE = 0,
            COPY = 1,
            SHALLOWCOPY = 2
        }

        /// <summary>
        /// How changes are committed.
        /// </summary>
        [Flags]
        public enum STGC
        {
            DEFAULT = 0,
            OVERWRITE = 1,
            ONLYIFCURRENT = 2,
            DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
            CONSOLIDATE = 8
        }

        /// <summary>
        /// What Stat leaves out.
        /// </summary>
        public enum STATFLAG
        {
            DEFAULT = 0,
            NONAME = 1,
            NOOPEN = 2
        }

        /// <summary>
        /// Kinds of byte range locks.
        /// </summary>
        [Flags]
        public enum LOCKTYPE
        {
            WRITE = 1,
            EXCLUSIVE = 2,
            ONLYONCE = 4
        }
        #endregion
    }
}
