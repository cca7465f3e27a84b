/*
 * Provides process-wide static helpers for platform detection, application, bundle, temp and
 * working-directory paths, recursive directory copying and number parsing, plus one shared
 * ThreadProcData instance. Most values are computed on first read and cached in static fields, so
 * the first caller fixes them for the rest of the process. Path getters return the live system
 * value until a setter stores an override. GetTempPath and BundleDirectory build on
 * ApplicationStartup, so an override moves them too. CopyDirectory reports failures through
 * Tracer's last-error state instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace CrossPlatform
{
    public class OsUtils
    {
        #region Members

        /// <summary>
        /// Stays null until InitOs reads Environment.OSVersion, so CurrentOs reads null until
        /// IsMac, IsWin or the debug setter has run.
        /// </summary>
        private static OperatingSystem m_currentOs = null;
        /// <summary>
        /// A single instance shared by all callers for the life of the process.
        /// ObdeVanShared.ThreadProc is a separate instance.
        /// </summary>
        private static ThreadProcData m_threadProc = new ThreadProcData();

        private static AssemblyName m_AssemblyName = null;
        private static string m_AssemblyVersionString = string.Empty;

        #endregion

        #region Properties

        public static OperatingSystem CurrentOs { get { return m_currentOs; } }

        public static ThreadProcData ThreadProc { get { return m_threadProc; } }

        public static AssemblyName AssemblyName
        {
            get
            {
                if (m_AssemblyName == null)
                {
                    // Assembly.GetCallingAssembly names the assembly of the method that invoked
                    // this getter, so whichever caller reads first fixes the cached name and
                    // version for every later read. The version string is filled at the same time,
                    // and AssemblyVersionString relies on that.
                    m_AssemblyName = Assembly.GetCallingAssembly().GetName();
                    m_AssemblyVersionString = m_AssemblyName.Version.ToString();
                }
                return m_AssemblyName;
            }
        }

        public static string AssemblyVersionString { 
            get {
                if (string.IsNullOrEmpty(m_AssemblyVersionString))
                {
                    // AssemblyName is read only for its side effect: the first read fills
                    // m_AssemblyVersionString. The local variable is not used.
                    string temp = AssemblyName.Name;
                }
                return m_AssemblyVersionString; 
            } 
        }

        #endregion

        #region OS Access Methods

        private static bool m_isMac = false;
        private static bool m_isWin = false;

        private static void InitOs()
        {
            // Detection runs once per process. If OSVersion comes back null, the next call tries
            // again and both flags stay false until then.
            if (m_currentOs != null)
                return;

            m_currentOs = Environment.OSVersion;
            if (m_currentOs == null)
                return;

            // Mono reports Unix on a Mac and on Linux alike; Linux runs the Windows branches
            bool isOsx = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX);
            // Platform IDs other than the ones tested here, such as Win32Windows, leave both flags
            // false, so IsWin and IsMac can both read false.
            if (m_currentOs.Platform == PlatformID.Win32NT || (m_currentOs.Platform == PlatformID.Unix && !isOsx))
                m_isWin = true;

            if (m_currentOs.Platform == PlatformID.MacOSX || (m_currentOs.Platform == PlatformID.Unix && isOsx))
                m_isMac = true;
        }

        public static bool IsMac { get { InitOs(); return m_isMac; } }
        public static bool IsWin { get { InitOs(); return m_isWin; } }

        private static bool m_IsOriginalApplicationStartupPath = true;

        public static bool IsOriginalApplicationStartupPath { get { return m_IsOriginalApplicationStartupPath; } }

        private static string m_applicationStartup = string.Empty;
        /// <summary>
        /// A null or empty override falls back to Application.StartupPath. Setting this property,
        /// even to empty, clears IsOriginalApplicationStartupPath permanently.
        /// ActualApplicationStartup's setter writes the same override without touching that flag.
        /// </summary>
        public static string ApplicationStartup { get { if (string.IsNullOrEmpty(m_applicationStartup)) return Application.StartupPath; else return m_applicationStartup; } set { m_IsOriginalApplicationStartupPath = false; m_applicationStartup = value; } }
        /// <summary>
        /// The getter ignores any override and returns Application.StartupPath.
        /// </summary>
        public static string ActualApplicationStartup { get { return Application.StartupPath; } set { m_applicationStartup = value; } }

        private static string m_bundleDirectory = string.Empty;
        /// <summary>
        /// By default this is a fixed subfolder of ApplicationStartup. Setting it to empty restores
        /// that default.
        /// </summary>
        public static string BundleDirectory { get { if (string.IsNullOrEmpty(m_bundleDirectory)) return Path.Combine(OsUtils.ApplicationStartup, "AlbumMaker.App"); else return m_bundleDirectory; } set { m_bundleDirectory = value; } }

        private static string m_currentDirectory = string.Empty;
        /// <summary>
        /// The setter first changes the process working directory, which throws for a missing
        /// directory and then leaves the cache unchanged. It then caches the resolved path, so a
        /// relative value is stored as an absolute one. Once cached, later changes made directly
        /// through Directory.SetCurrentDirectory are not reflected here.
        /// </summary>
        public static string CurrentDirectory { get { if (m_currentDirectory == string.Empty) return Directory.GetCurrentDirectory(); else return m_currentDirectory; } set { Directory.SetCurrentDirectory(value); m_currentDirectory = Directory.GetCurrentDirectory(); } }

        private static char m_dirSepChr = '\0';
        /// <summary>
        /// '\0' marks "not read yet". The first access caches Path.DirectorySeparatorChar, which is
        /// '\\' on Windows and '/' on Unix-like systems.
        /// </summary>
        public static char DirSepChr { get { if (m_dirSepChr == '\0') { m_dirSepChr = Path.DirectorySeparatorChar; } return m_dirSepChr; } }

        private static string m_dirSepStr = string.Empty;
        public static string DirSepStr { get { if (m_dirSepStr == string.Empty) { m_dirSepStr = string.Empty + DirSepChr; } return m_dirSepStr; } }

        public static string GetTempPath()
        {
            // The path is resolved against ApplicationStartup on each call, so it follows any
            // override. The folder is created if it is missing, and any exception from creating it
            // reaches the caller.
            string strTempPath = Path.Combine(OsUtils.ApplicationStartup, "Temp");
            if (!Directory.Exists(strTempPath)) Directory.CreateDirectory(strTempPath);
            return strTempPath;
        }

        /// <summary>
        /// Copies a complete directory and it's sub directories
        /// </summary>
        /// <param name="source">Source folder</param>
        /// <param name="destination">Destination folder</param>
        /// <returns>True on success else false and last error is set to the exception</returns>
        public static bool CopyDirectory(string source, string destination)
        {
            string[] files = null;
            try
            {
                // All files beneath source are listed up front, so a missing or unreadable source
                // fails here before anything is copied. Only files are listed, so empty subfolders
                // are not recreated.
                files = Directory.GetFiles(source, "*.*", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                Tracer.SetLastError("AddContentControl.CopyDirectory(" + source + ", " + destination + "): " + ex.ToString());
                return false;
            }
            
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                try
                {
                    // Example: source "C:\src" and file "C:\src\a\b.jpg". Replace gives
                    // "\a\b.jpg", and Trim drops the leading separator to give "a\b.jpg". Combined
                    // with destination "D:\dst", this becomes "D:\dst\a\b.jpg". The trim matters
                    // because Path.Combine returns a rooted second argument unchanged.
                    string fileRelative = file.Replace(source, string.Empty).Trim(new char[] { OsUtils.DirSepChr });
                    string fileDest = Path.Combine(destination, fileRelative);

                    string fileDestDirectory = Path.GetDirectoryName(fileDest);
                    if (!Directory.Exists(fileDestDirectory)) Directory.CreateDirectory(fileDestDirectory);
                    // Existing destination files are overwritten. The first file that fails stops
                    // the copy, and files already copied stay in place.
                    File.Copy(file, fileDest, true);
                }
                catch (Exception ex)
                {
                    Tracer.SetLastError("CopyDirectory(\r\n" + source + "\r\n" + destination + "\r\n" + file + "\r\n): " + ex.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Used by caches, temp folders in the cross platform code
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationPath()
        {
            // Returns GetTempPath, so it also creates the Temp folder under ApplicationStartup if
            // it is missing.
            return GetTempPath();
        }

        #endregion

        #region Cross Platform

        public static bool TryParse(string str, out long result)
        {
            return long.TryParse(str, out result);
        }

        /// <summary>
        /// These overloads use the framework defaults, so float parsing follows the current
        /// culture's decimal and group separators. On failure the result is 0 and false is
        /// returned.
        /// </summary>
        public static bool TryParse(string str, out float result)
        {
            return float.TryParse(str, out result);
        }

        public static bool TryParse(string str, out int result)
        {
            return int.TryParse(str, out result);
        }

        public static bool TryParse(string str, out uint result)
        {
            return uint.TryParse(str, out result);
        }

        public static void SetIsMacForDebugOnly_DontIncludeThisInYourCode()
        {
            InitOs();
            // InitOs runs first so that its one-time detection cannot later overwrite this flag.
            // m_isWin keeps its detected value, so on Windows both IsWin and IsMac then read true.
            m_isMac = true;
        }

        #endregion
    }
}
