/*
 * Wraps native graphics, zip and login-item libraries behind static methods that marshal .NET
 * strings into unmanaged buffers, call the native function, free the buffers, and turn exceptions
 * into recorded errors with a fallback return value. Strings go to the graphics library as
 * NUL-terminated UTF-32 and to the zip and login-item libraries as NUL-terminated UTF-8, and text
 * coming back from the graphics library is decoded from UTF-32. LoadPage returns a page handle and
 * records it, with its path, in two parallel static lists until ClosePage removes both entries;
 * most other graphics calls take that handle. On Windows most graphics calls skip the native
 * library and return fixed values, zipping goes through ZipCreator, and the shell-command variants
 * return true without running anything. Elsewhere those variants start the zip, unzip or 7za
 * programs and poll until they exit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TelbeLia.Utilities;

namespace ObdeVan
{
    public class XCode
    {
        /// <summary>
        /// Library name used by the graphics, notification and Stub_ imports; the login-item and
        /// zip imports name their own libraries instead.
        /// </summary>
        const string PackageMP = "MPQTGraphicLib";

        /// <summary>
        /// Login-item imports. The wrappers below call them on every platform, since none of them
        /// checks for Windows, and they pass bundle paths as NUL-terminated UTF-8 buffers built by
        /// StrToU8Ptr.
        /// </summary>
        [DllImport("MPStartupItems")]
        private static extern void MP_AddCurrentBundleToLoginItems();
        [DllImport("MPStartupItems")]
        private static extern void MP_RemoveCurrentBundleFromLoginItems();

        [DllImport("MPStartupItems")]
        private static extern void MP_AddToLoginItems(System.IntPtr bundlePath);

        [DllImport("MPStartupItems")]
        private static extern void MP_RemoveFromLoginItems(System.IntPtr bundlePath);



        /// <summary>
        /// Init does not call this import; it passes its six paths to Stub_Init, whose parameters
        /// come in the same order.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern void MPGL_Init(System.IntPtr pwzBitmapsFolder, System.IntPtr  pwzBackgroundsFolder, System.IntPtr  pwzFramesFolder, System.IntPtr  pwzEffectsFolder, System.IntPtr  pwzMasksFolder, System.IntPtr pwzPlaceholderImagePath);

        [DllImport(PackageMP)]
        private static extern void MPGL_LoadAlbum(System.IntPtr inAlbumPicturesFolder);
        [DllImport(PackageMP)]
        private static extern void MPGL_UnloadAlbum();
        [DllImport(PackageMP)]
        private static extern bool MPGL_SavePage(System.IntPtr inAlbumPage, System.IntPtr inPckFilePath);
        /// <summary>
        /// Returns an opaque native page handle. LoadPage records non-zero results in the open-page
        /// lists, and the page-level wrappers below pass that handle back unchanged.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern System.IntPtr MPGL_LoadPage(System.IntPtr pwzPckPath);

        [DllImport(PackageMP)]
        private static extern void MPGL_ClosePage(System.IntPtr page);
        [DllImport(PackageMP)]
        private static extern bool MPGL_WasPageChanged(System.IntPtr page);
        [DllImport(PackageMP)]
        private static extern void MPGL_CreatePageThumbnail(System.IntPtr page, System.IntPtr pwzSampleImagePath);
        [DllImport(PackageMP)]
        private static extern bool MPGL_CreateSampleImage(System.IntPtr page, System.IntPtr pwzSampleImagePath , int maxSize);
        [DllImport(PackageMP)]
        private static extern void MPGL_CreateSampleImageFromPck(System.IntPtr page, System.IntPtr pwzPckFilePath, System.IntPtr pwzSampleImagePath);

        [DllImport(PackageMP)]
        private static extern int MPGL_GetNumOfElements(System.IntPtr page);
        /// <summary>
        /// Takes a managed string and lets the default marshaller convert it, so, unlike the other
        /// string imports, no buffer is allocated here or freed with ClosePtr.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern void MPN_PageSampleImageCreated(string inFilePath);
        /// <summary>
        /// The wrapper passes the shared XBuffer and XBufferSize, then decodes bufferLen four-byte
        /// UTF-32 characters from it, so bufferLen is treated as a character count, not a byte
        /// count.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern void MPGL_GetAllPicturesNamesInPage(System.IntPtr inPage, System.IntPtr namesBuffer, int bufferLen);

        [DllImport(PackageMP)]
        private static extern void MPGL_ClearPicturesInPage(System.IntPtr inPage);


        /// <summary>
        /// All results come back through ref parameters. The wrapper presets elementType to -1 and
        /// treats -1 after the call as "no element". pwzFileName receives a pointer to UTF-32 text,
        /// and pwzFileNameTSize receives its length in characters.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern void MPGL_GetElementInfo(System.IntPtr page, int elementIndex, ref int elementType, ref System.IntPtr pwzFileName, ref int pwzFileNameTSize, ref double PosX, ref double PosY, ref double width, ref double heigth);

        [DllImport(PackageMP)]
        private static extern bool MPGL_PageUsesImage(System.IntPtr inPage, System.IntPtr pwzImageFileName);
        [DllImport(PackageMP)]
        private static extern void MPN_ProgressBarInit(int start, int end, int step);
        [DllImport(PackageMP)]
        private static extern void MPN_ProgressBarNext();
        [DllImport(PackageMP)]
        private static extern void MPN_ProgressBarStep(int step);
        [DllImport(PackageMP)]
        private static extern void MPN_EndProgressBar();
        [DllImport(PackageMP)]
        private static extern void MPN_FinishedThread();
        [DllImport(PackageMP)]
        private static extern void MPN_ThreadProcFinished();
        [DllImport(PackageMP)]
        private static extern void MPN_PageChanged(int pageIndex);

        /// <summary>
        /// InsertImageToPageElement passes the negation of its own fillTrim argument as inTrimFill.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern bool MPGL_InsertImageToPageElement(System.IntPtr inPage, int inElementIndex, System.IntPtr inFilename, bool inTrimFill);

        /// <summary>
        /// AllocateMemory uses this off Windows, and FreeMemory releases such blocks through
        /// MPGL_FreeMemory. Memory from StrToPtr comes from AllocHGlobal instead and goes to
        /// ClosePtr.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern System.IntPtr MPGL_AllocateMemory(int bufferSize);
        [DllImport(PackageMP)]
        private static extern System.IntPtr MPGL_FreeMemory(System.IntPtr buffer);

        [DllImport(PackageMP)]
        private static extern bool MPGL_CopyElements(System.IntPtr sourcePage, System.IntPtr destinationPage);
        [DllImport(PackageMP)]
        private static extern bool MPGL_RemoveImage(System.IntPtr page, System.IntPtr pwzImageFileName);

        [DllImport(PackageMP)]
        private static extern void MPQTGraphicLib_SetString(System.IntPtr pwzFilePath);
        [DllImport(PackageMP)]
        private static extern void MPQTGraphicLib_GetString(ref System.IntPtr text, ref int textSize);

        [DllImport(PackageMP)]
        private static extern void Stub_CreateAlubmPageImage(System.IntPtr pwzFilePath, System.IntPtr pwzAlbumPicturesFolder, System.IntPtr pwzBitmapsFolder, System.IntPtr pwzBackgroundsFolder, System.IntPtr pwzFramesFolder, System.IntPtr pwzEffectsFolder, System.IntPtr pwzMasksFolder, System.IntPtr pwzImagePath);
        /// <summary>
        /// Init calls this with six UTF-32 buffers and frees them as soon as it returns.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern void Stub_Init(System.IntPtr pwzBitmapsFolder, System.IntPtr pwzBackgroundsFolder, System.IntPtr pwzFramesFolder, System.IntPtr pwzEffectsFolder, System.IntPtr pwzMasksFolder, System.IntPtr pwzStubImagePath);

        [DllImport(PackageMP)]
        private static extern int MPGL_GetNumOfImageElements(System.IntPtr page);

        [DllImport(PackageMP)]
        private static extern int MPGL_GetNumOfPictureElements(System.IntPtr page);


        [DllImport(PackageMP)]
        private static extern bool MPGL_SetBackgroundColor(System.IntPtr page, int r, int g, int b);

        [DllImport(PackageMP)]
        private static extern bool MPGL_SetBackgroundImage(System.IntPtr page, System.IntPtr fileName);
        [DllImport(PackageMP)]
        private static extern void MPGL_MakeDynamicAlbumCover(System.IntPtr pAlbumPageCover, double dbCoverBaseWidth, double dbCoverBaseHeight, int iAlbumPagesCount, double dbPageThickness, double dbCoverThickness, double dbMinSpineWidth, bool bSpineText, int iSpineTextRotate, double dbTopMargin, double dbBottomMargin);


        /// <summary>
        /// Zip imports take NUL-terminated UTF-8 path and password buffers from StrToU8Ptr. PackZip
        /// and UnpackZip call them only when not running on Windows.
        /// </summary>
        [DllImport("MPZipUtils")]
        private static extern bool MPZip_PackZip(System.IntPtr inSourceDirectory, System.IntPtr inDestinationFileName);
        [DllImport("MPZipUtils")]
        private static extern bool MPZip_UnpackZip(System.IntPtr inSourceFileName, System.IntPtr inDestinationDirectory);
        [DllImport("MPZipUtils")]
        private static extern bool MPZip_PackZipWithPassw(System.IntPtr inSourceDirectory, System.IntPtr inDestinationFileName, System.IntPtr inPassw);
        [DllImport("MPZipUtils")]
        private static extern bool MPZip_UnpackZipWithPassw(System.IntPtr inSourceFileName, System.IntPtr inDestinationDirectory, System.IntPtr inPassw);

        [DllImport(PackageMP)]
        private static extern void MPGL_ResizeElement(System.IntPtr page, int elementIndex, double elemLeft, double elemTop, double elemWidth, double elemHeight);
        [DllImport(PackageMP)]
        private static extern void MPGL_RemoveSpineTextIfExists(System.IntPtr page);
        [DllImport(PackageMP)]
        private static extern void MPGL_SetPageSize(System.IntPtr page, double width, double height);

        /// <summary>
        /// Returns an int that ShowXMessageBox maps, for the yes/no message type only: 1 becomes
        /// Yes and 2 becomes No.
        /// </summary>
        [DllImport(PackageMP)]
        private static extern int MPGL_ShowMessageBox(System.IntPtr title, System.IntPtr message, System.IntPtr defaultButtonLabel, System.IntPtr alternateButtonLabel, System.IntPtr otherButtonLabel);

        [DllImport(PackageMP)]
        private static extern void MPGL_ClearElements(System.IntPtr pageMem);
        [DllImport(PackageMP)]
        private static extern bool MPGL_CopyTemplate(System.IntPtr inPage, System.IntPtr templatePckPath);
        [DllImport(PackageMP)]
        private static extern void MPGL_ClearPageCroppings(System.IntPtr pageMem);

        /// <summary>
        /// Uses UTF-32, four bytes per character, for every string passed to the graphics library.
        /// </summary>
        private static System.IntPtr StrToU32Ptr(string str)
        {
            return StrToPtr(str, System.Text.UTF32Encoding.UTF32);
        }

        /// <summary>
        /// Uses UTF-8 for zip paths and passwords and for login-item bundle paths.
        /// </summary>
        private static System.IntPtr StrToU8Ptr(string str)
        {
            return StrToPtr(str, System.Text.UTF8Encoding.UTF8);
        }

        /// <summary>
        /// Returns a newly allocated HGlobal block holding the encoded, NUL-terminated text, which
        /// the caller must release with ClosePtr. Example: "ab" becomes "ab\0", which is 12 bytes
        /// under UTF-32 and 3 bytes under UTF-8.
        /// </summary>
        private static System.IntPtr StrToPtr(string str, System.Text.Encoding enc)
        {
            try
            {
                // Null is treated as empty, so native code still gets a valid pointer to just a
                // terminator: 4 bytes under UTF-32, 1 byte under UTF-8.
                if (str == null)
                    str = string.Empty;
                // Only a pointer is passed to native code, never a length, so the terminator is
                // how the callee finds the end of the text.
                str = str + "\0";
                byte[] convertedBuffer = enc.GetBytes(str);
                System.IntPtr ptr = Marshal.AllocHGlobal(convertedBuffer.Length);
                Marshal.Copy(convertedBuffer, 0, ptr, convertedBuffer.Length);
                return ptr;
            }
            catch (Exception ex)
            {
                // On failure the error is recorded and Zero is returned; ClosePtr ignores Zero, so
                // callers can free the result without checking it.
                CrossPlatform.Tracer.SetLastError("StringToPtr(" + str + "): " + ex.ToString());
                return System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Decodes textLength UTF-32 characters starting at ptr and cuts the result at the first
        /// NUL. Example: textLength 5 copies 20 bytes, and if the third character is NUL the result
        /// is the first two characters. A length of 0 returns empty without reading ptr, so a Zero
        /// pointer with length 0 is accepted.
        /// </summary>
        private static string PtrToStr(System.IntPtr ptr, int textLength)
        {
            try
            {
                if (textLength == 0)
                    return string.Empty;

                // Four bytes per UTF-32 character. The memory at ptr must hold at least textLength
                // * 4 bytes, since Marshal.Copy reads exactly that many.
                byte[] convertedBuffer = new byte[textLength * 4];
                Marshal.Copy(ptr, convertedBuffer, 0, convertedBuffer.Length);

                string text = UTF32Encoding.UTF32.GetString(convertedBuffer);
                // Native buffers can be longer than the text they hold, so everything from the
                // first NUL onward is dropped; with no NUL the full decoded length is kept.
                int zeroPos = text.IndexOf('\0');
                if (zeroPos != -1)
                    text = text.Substring(0, zeroPos);

                return text;
            }
            catch (Exception ex)
            {
                // Any exception is recorded and yields an empty string, the same result as a zero
                // length.
                CrossPlatform.Tracer.SetLastError("PtrToStr(" + ptr.ToString() + "," + textLength.ToString() + "): " + ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Releases a block from StrToPtr. Zero is ignored, so a failed conversion needs no special
        /// case, and any exception from FreeHGlobal is swallowed.
        /// </summary>
        private static void ClosePtr(System.IntPtr ptr)
        {
            if (ptr == System.IntPtr.Zero)
                return;

            try
            {
                Marshal.FreeHGlobal(ptr);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }

        /// <summary>
        /// Puts a backslash before each double quote so the value can sit inside the double-quoted
        /// arguments built by the shell-command methods. Example: a"b becomes a\"b. Null is
        /// returned unchanged.
        /// </summary>
        private static string EscapeShellArgument(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\"", "\\\"");
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WCharTArrayStruct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public System.String charArray;
        };


        /// <summary>
        /// Parallel to m_openPagesPaths: index i in both lists describes the same open page.
        /// LoadPage appends to both, and ClosePage removes the same index from both, which keeps
        /// them aligned.
        /// </summary>
        static List<System.IntPtr> m_openPages = new List<IntPtr>();
        /// <summary>
        /// Holds the pck path each tracked handle was loaded from, at the same index as the handle
        /// in m_openPages.
        /// </summary>
        static List<string> m_openPagesPaths = new List<string>();

        /// <summary>
        /// On Windows returns true without calling native code. Otherwise it converts the six paths
        /// to UTF-32 buffers, hands them to Stub_Init (the cliparts folder goes into the
        /// bitmaps-folder slot) and frees them. It returns false only when an exception escapes
        /// marshalling or the native call.
        /// </summary>
        public static bool Init(string pwzClipartsFolder, string pwzBackgroundsFolder, string pwzFramesFolder, string pwzEffectsFolder, string pwzMasksFolder, string pwzPlaceholderImagePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "Init(" + pwzClipartsFolder + "\r\n" + pwzBackgroundsFolder + "\r\n" + pwzFramesFolder + "\r\n" + pwzEffectsFolder + "\r\n" + pwzMasksFolder + "\r\n" + pwzPlaceholderImagePath, 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            try
            {
                System.IntPtr pwzClipartsFolderPtr = StrToU32Ptr(pwzClipartsFolder);
                System.IntPtr pwzBackgroundsFolderPtr = StrToU32Ptr(pwzBackgroundsFolder);
                System.IntPtr pwzFramesFolderPtr = StrToU32Ptr(pwzFramesFolder);
                System.IntPtr pwzEffectsFolderPtr = StrToU32Ptr(pwzEffectsFolder);
                System.IntPtr pwzMasksFolderPtr = StrToU32Ptr(pwzMasksFolder);
                System.IntPtr pwzPlaceholderImagePathPtr = StrToU32Ptr(pwzPlaceholderImagePath);
                Stub_Init(pwzClipartsFolderPtr, pwzBackgroundsFolderPtr, pwzFramesFolderPtr, pwzEffectsFolderPtr, pwzMasksFolderPtr, pwzPlaceholderImagePathPtr);
                // The buffers are freed right after Stub_Init returns, so the native side cannot
                // rely on these pointers after the call.
                ClosePtr(pwzClipartsFolderPtr);
                ClosePtr(pwzBackgroundsFolderPtr);
                ClosePtr(pwzFramesFolderPtr);
                ClosePtr(pwzEffectsFolderPtr);
                ClosePtr(pwzMasksFolderPtr);
                ClosePtr(pwzPlaceholderImagePathPtr);

                return true;
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.Init: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Passes the album pictures folder to native code as UTF-32 and frees the buffer
        /// afterwards. Exceptions are recorded through the Tracer, and nothing is returned, so
        /// callers get no success flag.
        /// </summary>
        public static void LoadAlbum(string inAlbumPicturesFolder)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "LoadAlbum(" + inAlbumPicturesFolder.ToString(), 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;

            try
            {
                
                System.IntPtr inAlbumPicturesFolderPtr = StrToU32Ptr(inAlbumPicturesFolder);
                MPGL_LoadAlbum(inAlbumPicturesFolderPtr);
                ClosePtr(inAlbumPicturesFolderPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.LoadAlbum: " + ex.ToString());
            }
        }



        /// <summary>
        /// Off Windows calls the native unload; any exception is discarded without being recorded.
        /// </summary>
        public static void UnloadAlbum()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "UnloadAlbum()", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_UnloadAlbum();
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
        }

        /// <summary>
        /// Returns true on Windows without writing anything. Elsewhere it returns the native save
        /// result, or false if an exception is thrown, and that exception is discarded without
        /// being recorded.
        /// </summary>
        public static bool SavePage(System.IntPtr inAlbumPage, string inPckFilePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "SavePage(" + inAlbumPage.ToString() + ", " + inPckFilePath + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            bool ret = false;
            try
            {
                System.IntPtr inPckFilePathPtr = StrToU32Ptr(inPckFilePath);
                ret = MPGL_SavePage(inAlbumPage, inPckFilePathPtr);
                ClosePtr(inPckFilePathPtr);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Returns the live static list, not a copy. Changing it changes what ClosePage finds and
        /// can break the index pairing with OpenPagesPaths.
        /// </summary>
        static public List<System.IntPtr> OpenPages
        { get { return m_openPages; } }

        /// <summary>
        /// Returns the live path list, paired by index with OpenPages.
        /// </summary>
        static public List<string> OpenPagesPaths
        { get { return m_openPagesPaths; } }

        /// <summary>
        /// Off Windows the handle comes from the native loader. On Windows a fresh 4-byte HGlobal
        /// block serves as the handle, so callers still get distinct non-zero values. Non-zero
        /// handles are recorded with their path. The method returns Zero when an exception occurs.
        /// </summary>
        public static System.IntPtr LoadPage(string pwzPckPath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "LoadPage(" + pwzPckPath.ToString() + ")", 1);
            System.IntPtr page = System.IntPtr.Zero;
            try
            {
                System.IntPtr pwzPck = StrToU32Ptr(pwzPckPath);
                // The UTF-32 path buffer is built on every platform, even on Windows where it goes
                // unused, and is freed below.
                if (CrossPlatform.OsUtils.IsWin)
                    page = Marshal.AllocHGlobal(4);
                else
                    page = MPGL_LoadPage(pwzPck);
                TelbeLia.Files.LogWriter.WriteLog("Memory_Trace", "LoadPage(" + pwzPckPath + ") returned " + page.ToInt64(), 1);
                // Only non-zero handles are tracked, so a failed load leaves both lists unchanged.
                if (page != System.IntPtr.Zero)
                {
                    m_openPages.Add(page);
                    m_openPagesPaths.Add(pwzPckPath);
                }

                ClosePtr(pwzPck);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.LoadPage: " + ex.ToString());
                return System.IntPtr.Zero;
            }
            return page;
        }

        /// <summary>
        /// Looks for the first tracked entry equal to the handle. An unknown handle, or one already
        /// closed, returns early without reaching native code, so closing the same handle twice
        /// calls the native close only once.
        /// </summary>
        public static void ClosePage(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ClosePage(" + page.ToString() + ")", 1);
            try
            {
                int pageIndex = -1;

                for (int i = 0; i < m_openPages.Count; i++)
                {
                    if (m_openPages[i] == page)
                    {
                        pageIndex = i;
                        break;
                    }
                }

                if (pageIndex < 0)
                    return;

                // Removing the same index from both lists keeps handles and paths paired for later
                // lookups.
                m_openPages.RemoveAt(pageIndex);
                m_openPagesPaths.RemoveAt(pageIndex);

                // The entry is dropped from tracking before the native close, and the native close
                // runs only off Windows.
                if (!CrossPlatform.OsUtils.IsWin)
                    MPGL_ClosePage(page);
                TelbeLia.Files.LogWriter.WriteLog("Memory_Trace", "ClosePage(" + page.ToString(), 1);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                CrossPlatform.Tracer.SetLastError("ClosePage: " + ex.ToString());
            }
        }

        /// <summary>
        /// Defaults to true: on Windows, and when the native call throws, the page is reported as
        /// changed.
        /// </summary>
        public static bool WasPageChanged(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "WasPageChanged(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            bool ret = true;
            try
            {
                ret = MPGL_WasPageChanged(page);
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Makes the same native call as CreateSampleImage, with maxSize 0, and ignores its boolean
        /// result. Nothing happens on Windows, and exceptions are recorded.
        /// </summary>
        public static void CreateThumbnailImage(System.IntPtr page, string pwzSampleImagePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "CreateThumbnailImage(" + page.ToString() + ", " + pwzSampleImagePath + ")", 1);

            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                System.IntPtr pwzSampleImagePathPtr = StrToU32Ptr(pwzSampleImagePath);
                MPGL_CreateSampleImage(page, pwzSampleImagePathPtr, 0);
                ClosePtr(pwzSampleImagePathPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.CreateThumbnailImage: " + ex.ToString());
            }
        }

        /// <summary>
        /// Renders the page to the given image path through the native call with maxSize 0. The
        /// native boolean result is ignored, so callers cannot detect failure.
        /// </summary>
        public static void CreateSampleImage(System.IntPtr page, string pwzSampleImagePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "CreateSampleImage(" + page.ToString() + ", " + pwzSampleImagePath + ")", 1);

            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                System.IntPtr pwzSampleImagePathPtr = StrToU32Ptr(pwzSampleImagePath);
                MPGL_CreateSampleImage(page, pwzSampleImagePathPtr, 0);
                ClosePtr(pwzSampleImagePathPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.CreateSampleImage: " + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the page handle together with a pck path and an output image path as two UTF-32
        /// buffers, and frees both after the call. Nothing happens on Windows.
        /// </summary>
        public static void CreateSampleImageFromPck(System.IntPtr page, string pwzPckFilePath, string pwzSampleImagePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "CreateSampleImageFromPck(" + page.ToString() + ", " + pwzPckFilePath + ", " + pwzSampleImagePath + ")", 1);

            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                System.IntPtr pwzPckFilePathPtr = StrToU32Ptr(pwzPckFilePath);
                System.IntPtr pwzSampleImagePathPtr = StrToU32Ptr(pwzSampleImagePath);
                MPGL_CreateSampleImageFromPck(page, pwzPckFilePathPtr, pwzSampleImagePathPtr);
                ClosePtr(pwzPckFilePathPtr);
                ClosePtr(pwzSampleImagePathPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.CreateSampleImageFromPck: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns 2 on Windows, the native element count elsewhere, and -1 if the native call
        /// throws.
        /// </summary>
        public static int GetNumOfElements(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetNumOfElements(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return 2;
            int ret = -1;
            try
            {
                ret = MPGL_GetNumOfElements(page);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.GetNumOfElements: " + ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// Holds one element's data, filled by GetElementInfo. Until set, ElementIndex is -1,
        /// ElementType is None, FileName is empty and all sizes and positions are 0.
        /// </summary>
        public class XCodeElementInfo
        {
            System.IntPtr m_parentPage = System.IntPtr.Zero;
            public System.IntPtr ParentPage
            {
                get { return m_parentPage; }
                set { m_parentPage = value; }
            }

            int m_elementIndex = -1;
            public int ElementIndex
            {
                get { return m_elementIndex; }
                set { m_elementIndex = value; }
            }

            TelbeLia.Files.TmplFileElement.ElTypes m_elementType = TelbeLia.Files.TmplFileElement.ElTypes.None;

            public TelbeLia.Files.TmplFileElement.ElTypes ElementType
            {
                get { return m_elementType; }
                set { m_elementType = value; }
            }

            string m_fileName = string.Empty;

            public string FileName
            {
                get { return m_fileName; }
                set { m_fileName = value; }
            }

            double m_posX = 0d;

            public double PosX
            {
                get { return m_posX; }
                set { m_posX = value; }
            }

            double m_posY = 0d;

            public double PosY
            {
                get { return m_posY; }
                set { m_posY = value; }
            }
            double m_width = 0d;

            public double Width
            {
                get { return m_width; }
                set { m_width = value; }
            }

            double m_heigth = 0d;

            public double Height
            {
                get { return m_heigth; }
                set { m_heigth = value; }
            }

            /// <summary>
            /// Copies every field. The parent page handle is copied by value, so the clone refers
            /// to the same native page, not to a new one.
            /// </summary>
            internal XCodeElementInfo Clone()
            {
                return new XCodeElementInfo() { ElementIndex = this.m_elementIndex, m_elementType = this.m_elementType , m_fileName = this.m_fileName , 
                m_heigth = this.m_heigth, m_parentPage = new System.IntPtr(this.m_parentPage.ToInt64()), m_posX = this.m_posX, m_posY = this.m_posY, m_width = this.m_width };
            }

            /// <summary>
            /// Builds a multi-line description; GetElementInfo writes it to the trace log.
            /// </summary>
            public override string ToString()
            {
                string ret = "XCodeElementInfo Properties:\r\n=====================";
                ret += "\r\nParent Page Pointer Id: " + m_parentPage.ToString();
                ret += "\r\nIndex: " + m_elementIndex.ToString();
                ret += "\r\nType: " + m_elementType.ToString();
                ret += "\r\nFileName: " + m_fileName;
                ret += "\r\nWidth: " + m_width;
                ret += "\r\nHeight: " + m_heigth;
                ret += "\r\nPosX: " + m_posX;
                ret += "\r\nPosY: " + m_posY;
                return ret;
            }
        }

        /// <summary>
        /// Returns null when the native call leaves the type at -1 or when an exception occurs.
        /// Otherwise it returns a filled XCodeElementInfo. Either the result or the reason for null
        /// is logged.
        /// </summary>
        public static XCodeElementInfo GetElementInfo(System.IntPtr page, int elementIndex)
        {
            XCodeElementInfo ret = null;
            string reason = string.Empty;
            if (CrossPlatform.OsUtils.IsWin)
            {
                // On Windows every index yields the same picture element at (12, 12), 25 wide and
                // 20 high.
                ret = new XCodeElementInfo() { ElementIndex = elementIndex, ParentPage = page, PosX = 12, PosY = 12, Height = 20, Width = 25, ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Pic };
            }
            else
            {
                try
                {
                    int elementType = -1;
                    // The block is passed by ref, so after the call fileName holds whatever
                    // pointer the native side writes, and that pointer is decoded below.
                    System.IntPtr fileName = Marshal.AllocHGlobal(4);
                    int fileNameTxtLen = 0;
                    double posX = 0;
                    double posY = 0;
                    double width = 0;
                    double height = 0;

                    MPGL_GetElementInfo(page, elementIndex, ref elementType, ref fileName, ref fileNameTxtLen, ref posX, ref posY, ref width, ref height);
                    // -1 is the preset value, so an unchanged type means the native side supplied
                    // no element.
                    if (elementType == -1)
                        reason = "element Type is -1. aborting";
                    else
                    {
                        ret = new XCodeElementInfo();
                        ret.ParentPage = page;
                        ret.ElementIndex = elementIndex;
                        // Native types 0 and 3 map to Pic, 1 and 4 map to Bmp, and 2 maps to Txt.
                        // Any other value besides -1 leaves ElementType as None while still
                        // filling the rest. Example: native type 4 gives Bmp.
                        if (elementType == 0)
                            ret.ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Pic;
                        else if (elementType == 1)
                            ret.ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Bmp;
                        else if (elementType == 2)
                            ret.ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Txt;
                        else if (elementType == 3)
                            ret.ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Pic;
                        else if (elementType == 4)
                            ret.ElementType = TelbeLia.Files.TmplFileElement.ElTypes.Bmp;
                        // Reads fileNameTxtLen * 4 bytes from the returned pointer; a length of 0
                        // gives an empty name without reading it.
                        ret.FileName = PtrToStr(fileName, fileNameTxtLen);
                        ret.PosX = posX;
                        ret.PosY = posY;
                        ret.Width = width;
                        ret.Height = height;
                    }

                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetLastError("XCode.GetElementInfo: " + ex.ToString());
                }
            }

            if (ret != null)
                TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetElementInfo(" + page.ToString() + ", " + elementIndex.ToString() + "):\r\n" + ret.ToString(), 1);
            else
                TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetElementInfo(" + page.ToString() + ", " + elementIndex.ToString() + "):\r\n" + reason, 1);

            return ret;
        }

        /// <summary>
        /// Has no Windows check, so it calls the native library on every platform. It returns false
        /// when an exception occurs.
        /// </summary>
        public static bool PageUsesImage(System.IntPtr inPage, string ImageFileName)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PageUsesImage(" + inPage.ToString() + ", " + ImageFileName + ")", 1);
            try
            {
                System.IntPtr imageFileNamePtr = StrToU32Ptr(ImageFileName);
                bool ret = MPGL_PageUsesImage(inPage, imageFileNamePtr);
                ClosePtr(imageFileNamePtr);
                return ret;
            }
            catch(Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.PageUsesImage:(" + inPage.ToString() + "," + ImageFileName + "): " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true on Windows without copying. Elsewhere it returns the native result, or
        /// false when the native call throws.
        /// </summary>
        public static bool CopyElements(System.IntPtr sourcePage, System.IntPtr destinationPage)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "CopyElements(" + sourcePage.ToString() + ", " + destinationPage.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            bool ret = false;
            try
            {
                ret = MPGL_CopyElements(sourcePage, destinationPage);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.CopyElements: " + ex.ToString());
                return false;
            }
            return ret;
        }


        public static bool RemoveImage(System.IntPtr page, string pwzImageFileName)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "RemoveImage(" + page.ToString() + ", "+pwzImageFileName.ToString()+ ")", 1);
            return false;
        }

        /// <summary>
        /// Returns true on Windows. Elsewhere it passes the file name as UTF-32 and returns the
        /// native result, or false if an exception occurs.
        /// </summary>
        public static bool InsertImageToPageElement(System.IntPtr page, int elementIndex, string fileName, bool fillTrim)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "InsertImageToPageElement(" + page.ToString() + ", "+ elementIndex.ToString() +  ", " + fileName + ", "+ fillTrim.ToString() +")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            bool ret = true;

            try
            {
                System.IntPtr fileNamePtr = StrToU32Ptr(fileName);
                // The flag is inverted here: fillTrim true sends false as inTrimFill, and fillTrim
                // false sends true.
                ret = MPGL_InsertImageToPageElement(page, elementIndex, fileNamePtr, !fillTrim);
                ClosePtr(fileNamePtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.InsertImageToPageElement(fill): " + ex.ToString());
                return false;
            }

            return ret;
        }

        /// <summary>
        /// Has no Windows check. The path goes through default string marshalling rather than a
        /// StrToPtr buffer.
        /// </summary>
        public static void PageSampleImageCreated(string inFilePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PageSampleImageCreated(" + inFilePath.ToString() + ")", 1);
            try
            {
                MPN_PageSampleImageCreated(inFilePath);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MPN_PageSampleImageCreated: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows forwards the start, end and step values unchanged to the native progress
        /// bar; on Windows it returns without calling it.
        /// </summary>
        public static void PrgoressBarInit(int start, int end, int step)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PrgoressBarInit(" + start.ToString() + ", "+ end.ToString()+", " + step.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPN_ProgressBarInit(start, end, step);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MPN_PrgoressBarInit: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows advances the native progress bar by one call; exceptions are recorded.
        /// </summary>
        public static void ProgressBarNext()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ProgressBarNext()", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPN_ProgressBarNext();
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MPN_ProgressBarNext: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows forwards the step to the native progress bar without validating it.
        /// </summary>
        public static void ProgressBarStep(int step)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ProgressBarStep(" + step.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPN_ProgressBarStep(step);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("ProgressBarStep: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows ends the native progress bar started by PrgoressBarInit.
        /// </summary>
        public static void EndProgressBar()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "EndProgressBar()", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;

            try
            {
                MPN_EndProgressBar();
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MPN_EndProgressBar: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows notifies the native side through MPN_ThreadProcFinished; exceptions are
        /// recorded.
        /// </summary>
        public static void ThreadProcFinished()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ThreadProcFinished()", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;

            try
            {
                MPN_ThreadProcFinished();
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("ThreadProcFinished: " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows forwards the page index unchanged to the native side.
        /// </summary>
        public static void PageChanged(int pageIndex)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PageChanged(" + pageIndex+")" , 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;

            try
            {
                MPN_PageChanged(pageIndex);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MPN_PageChanged: " + ex.ToString());
            }
        }





        /// <summary>
        /// Caches picture-element counts by pck path. Only the first count recorded for a path is
        /// kept, and nothing in this class removes entries.
        /// </summary>
        static SortedList<string, int> m_numOfPictureElements = new SortedList<string, int>();
        /// <summary>
        /// Tries four cases in order. An empty or missing path gives a direct count from the page.
        /// An existing path with a Zero page returns the cached value, or -1 if there is none. An
        /// existing path with a page counts it and caches the count. Example: (p, "a.pck") counts 4
        /// and caches it; then (Zero, "a.pck") returns 4 without a native call, and (Zero, "b.pck")
        /// returns -1.
        /// </summary>
        public static int GetNumOfPictureElementsEx(System.IntPtr page, string pckPath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetNumOfPictureElementsEx(" + page + ", " + pckPath + ")", 1); 
            bool getFullNumOfElements = false;
            // Exceptions from File.Exists are swallowed, which leaves the direct-count path.
            try
            {
                if (!string.IsNullOrEmpty(pckPath))
                {
                    if (File.Exists(pckPath))
                    {
                        getFullNumOfElements = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.ToString();
            }
            if (!getFullNumOfElements)
            {
                // Used whenever the path is empty or does not exist; the page is counted even if
                // it is Zero.
                return GetNumOfPictureElements(page);
            }
            bool usePage = false;
            if (page != System.IntPtr.Zero)
            {
                usePage = true;
            }
            if (!usePage)
            {
                int getIndex = m_numOfPictureElements.IndexOfKey(pckPath);
                if (getIndex == -1)
                    return -1;
                return m_numOfPictureElements.Values[getIndex];
            }
            int pictureElementCount = GetNumOfPictureElements(page);
            // GetNumOfPictureElements returns 0 on an exception and 3 on Windows. Both pass this
            // check, so those values can be cached too.
            if (pictureElementCount > -1)
            {
                // The ContainsKey check avoids the duplicate-key exception from SortedList.Add,
                // and it means a later count for the same path does not replace the first one.
                if (!m_numOfPictureElements.ContainsKey(pckPath))
                {
                    m_numOfPictureElements.Add(pckPath, pictureElementCount);
                }
            }
            return pictureElementCount;
        }

        /// <summary>
        /// Returns 3 on Windows, the native count elsewhere, and 0 if the native call throws.
        /// </summary>
        public static int GetNumOfPictureElements(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetNumOfPictureElements(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
            {
                return 3;
            }
            try
            {
                return MPGL_GetNumOfPictureElements(page);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("GetNumOfPictureElements: " + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Returns 2 on Windows, the native count elsewhere, and 0 if the native call throws.
        /// </summary>
        public static int GetNumOfImageElements(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetNumOfImageElements(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
            {
                return 2;
            }
            try
            {
                return MPGL_GetNumOfImageElements(page);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("GetNumOfImageElements: " + ex.ToString());
                return 0;
            }
        }


        /// <summary>
        /// Returns true on Windows. Elsewhere it returns the native result for the UTF-32 file
        /// name, or false when an exception occurs.
        /// </summary>
        internal static bool SetBackgroundImage(System.IntPtr page, string fileName)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "SetBackgroundImage(" + page.ToString() + ", " + fileName + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            try
            {
                bool setRes = false;
                System.IntPtr fileNamePtr = StrToU32Ptr(fileName);
                setRes = MPGL_SetBackgroundImage(page, fileNamePtr);
                ClosePtr(fileNamePtr);
                return setRes;
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("SetBackgroundImage: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Forwards every cover measurement and option to native code unchanged. Nothing is
        /// returned, and exceptions are only recorded.
        /// </summary>
        public static void MakeDynamicAlbumCover(System.IntPtr pAlbumPageCover, double dbCoverBaseWidth, double dbCoverBaseHeight, int iAlbumPagesCount, double dbPageThickness, double dbCoverThickness, double dbMinSpineWidth, bool bSpineText, int iSpineTextRotate, double dbTopMargin, double dbBottomMargin)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "MakeDynamicAlbumCover(" + pAlbumPageCover + "\r\n" + dbCoverBaseWidth + "\r\n" + dbCoverBaseHeight + "\r\n" + iAlbumPagesCount + "\r\n" + dbPageThickness + "\r\n" + dbCoverThickness + "\r\n" + dbMinSpineWidth + "\r\n" + bSpineText + "\r\n" + iSpineTextRotate + "\r\n" + dbTopMargin + "\r\n" + dbBottomMargin + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_MakeDynamicAlbumCover(pAlbumPageCover, dbCoverBaseWidth, dbCoverBaseHeight, iAlbumPagesCount, dbPageThickness, dbCoverThickness, dbMinSpineWidth, bSpineText, iSpineTextRotate, dbTopMargin, dbBottomMargin);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("MakeDynamicAlbumCover: " + ex.ToString());
            }
        }

        /// <summary>
        /// Forwards r, g and b without any range check. It returns true on Windows, and false when
        /// the native call throws.
        /// </summary>
        internal static bool SetBackgroundColor(System.IntPtr page, int r, int g, int b)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "SetBackgroundColor(, " + page.ToString() + ", " + r.ToString() + ", " + g.ToString() + ", " + b.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return true;
            try
            {
                return MPGL_SetBackgroundColor(page, r, g, b);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("SetBackgroundColor: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// On Windows delegates to Pc_PackZip. Elsewhere it passes UTF-8 paths to the native packer
        /// and returns its result, or false on an exception.
        /// </summary>
        public static bool PackZip(string sourceDirectory, string destinationFileName)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PackZip(" + sourceDirectory.ToString() + ", " + destinationFileName.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return Pc_PackZip(sourceDirectory, destinationFileName);

            bool ret = true;
            try
            {
                System.IntPtr sourceDirectoryPtr = StrToU8Ptr(sourceDirectory);
                System.IntPtr destinationFileNamePtr = StrToU8Ptr(destinationFileName);
                ret = MPZip_PackZip(sourceDirectoryPtr, destinationFileNamePtr);

                ClosePtr(sourceDirectoryPtr);
                ClosePtr(destinationFileNamePtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.PackZip: " + ex.ToString());
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Deletes any existing destination first, so ZipCreator writes a fresh archive instead of
        /// meeting an old file.
        /// </summary>
        private static bool Pc_PackZip(string sourceDirectory, string destinationFileName)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PackZip(" + sourceDirectory.ToString() + ", " + destinationFileName.ToString() + ")", 1);
            try
            {
                if (File.Exists(destinationFileName))
                    File.Delete(destinationFileName);

                // The folder's files and sub-folders are packed into the zip.
                return new ZipCreator().CreateZip(destinationFileName, sourceDirectory);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("PC_PackZip(" + sourceDirectory + ", " + destinationFileName + "): " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// On Windows delegates to PC_UnpackZip. Elsewhere it passes UTF-8 paths to the native
        /// unpacker and returns its result, or false on an exception.
        /// </summary>
        public static bool UnpackZip(string sourceFileName, string destinationDirectory)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "UnpackZip(" + sourceFileName.ToString() + ", " + destinationDirectory.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return PC_UnpackZip(sourceFileName, destinationDirectory);

            bool ret = true;
            try
            {
                System.IntPtr sourceFileNamePtr = StrToU8Ptr(sourceFileName);
                System.IntPtr destinationDirectoryPtr = StrToU8Ptr(destinationDirectory);
                ret = MPZip_UnpackZip(sourceFileNamePtr, destinationDirectoryPtr);
                ClosePtr(sourceFileNamePtr);
                ClosePtr(destinationDirectoryPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.UnpackZip: " + ex.ToString());
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Passes true as ZipCreator.UnZip's third argument and returns its result; any exception
        /// is recorded and gives false.
        /// </summary>
        private static bool PC_UnpackZip(string sourceFileName, string destinationDirectory)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PC_UnpackZip(" + sourceFileName.ToString() + ", " + destinationDirectory.ToString() + ")", 1);
            try
            {
                return new ZipCreator().UnZip(sourceFileName, destinationDirectory, true);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("PC_UnpackZip( " + sourceFileName + ", " + destinationDirectory + "): " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The trace log shows the password only as asterisks of the same length. On Windows
        /// ZipCreator's password overload is used, and elsewhere the native packer with a UTF-8
        /// password buffer.
        /// </summary>
        public static bool PackZip(string sourceDirectory, string destinationFileName, string password)
        {
            string passwordStr = string.Empty;
            // Example: "secret" is logged as "******"; a null or empty password logs as an empty
            // string.
            if (!string.IsNullOrEmpty(password))
                passwordStr = string.Empty.PadLeft(password.Length, '*');
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PackZip(" + sourceDirectory.ToString() + ", " + destinationFileName.ToString() + ", " + passwordStr + ")", 1);

            if (CrossPlatform.OsUtils.IsWin)
                return new ZipCreator().CreateZip(destinationFileName, sourceDirectory, password, false, string.Empty, false);
            bool ret = true;
            try
            {
                System.IntPtr sourceDirectoryPtr = StrToU8Ptr(sourceDirectory);
                System.IntPtr destinationFileNamePtr = StrToU8Ptr(destinationFileName);
                // A null password becomes a buffer holding only the terminator, because StrToPtr
                // treats null as empty.
                System.IntPtr passwordPtr = StrToU8Ptr(password);
                ret = MPZip_PackZipWithPassw(sourceDirectoryPtr, destinationFileNamePtr, passwordPtr);

                ClosePtr(sourceDirectoryPtr);
                ClosePtr(destinationFileNamePtr);
                ClosePtr(passwordPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.PackZipWithPassw: " + ex.ToString());
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Mirrors the password PackZip: the password is masked in the log, ZipCreator is used on
        /// Windows, and the native unpacker with UTF-8 buffers is used elsewhere.
        /// </summary>
        public static bool UnpackZip(string sourceFileName, string destinationDirectory, string password)
        {
            string passwordStr = string.Empty;
            if (!string.IsNullOrEmpty(password))
                passwordStr = string.Empty.PadLeft(password.Length, '*');
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "UnpackZip(" + sourceFileName.ToString() + ", " + destinationDirectory.ToString() + ", " + passwordStr + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return new ZipCreator().UnZip(sourceFileName, password, destinationDirectory, true, false, string.Empty, false);
            bool ret = true;
            try
            {
                System.IntPtr sourceFileNamePtr = StrToU8Ptr(sourceFileName);
                System.IntPtr destinationDirectoryPtr = StrToU8Ptr(destinationDirectory);
                System.IntPtr passwordPtr = StrToU8Ptr(password);

                ret = MPZip_UnpackZipWithPassw(sourceFileNamePtr, destinationDirectoryPtr, passwordPtr);

                ClosePtr(sourceFileNamePtr);
                ClosePtr(destinationDirectoryPtr);
                ClosePtr(passwordPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.UnpackZipWithPassw: " + ex.ToString());
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Returns true on Windows without unpacking. Elsewhere it creates the destination folder
        /// if needed, then runs unzip with -o to overwrite files and -d to set the output folder,
        /// and waits for it to exit.
        /// </summary>
        public static bool UnpackZipShellCommand(string sourceFileName, string destinationDirectory)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "UnpackZipShellCommand(" + sourceFileName.ToString() + ", " + destinationDirectory.ToString() + ")", 1);
            try
            {
                if (CrossPlatform.OsUtils.IsWin)
                    return true;
                try
                {
                    // A failure to create the folder is logged but does not stop the method; unzip
                    // is still started and its exit code decides the result.
                    if (!Directory.Exists(destinationDirectory))
                        Directory.CreateDirectory(destinationDirectory);
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetErrorLog("UnpackZipShellCommand: Cannot create directory " + destinationDirectory, CrossPlatform.Tracer.ErrorSeverity.Error);
                }
                string command = @"unzip";
                // Example: source /a/b.zip and destination /tmp/x produce the arguments -o
                // "/a/b.zip" -d "/tmp/x".
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(command, " -o \"" + EscapeShellArgument(sourceFileName) + "\" -d \"" + EscapeShellArgument(destinationDirectory) + "\"") { CreateNoWindow = true, ErrorDialog = false, UseShellExecute = true });

                if (process != null)
                {
                    // Polls every 500 ms instead of waiting on the process, so the calling thread
                    // stays blocked until unzip exits.
                    while (!process.HasExited)
                        Thread.Sleep(500);
                }

                // Succeeds when no Process object came back or when the exit code is 0.
                return process == null || process.ExitCode == 0;
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("UnpackZipShellCommand: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true on Windows. Elsewhere it deletes any old destination, runs zip -q -r with
        /// the destination and source, waits for it to exit, and judges success only by whether the
        /// destination file exists.
        /// </summary>
        public static bool PackZipShellCommand(string sourceDirectory, string destinationFile)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PackZipShellCommand(" + sourceDirectory.ToString() + ", " + destinationFile.ToString() + ")", 1);
            try
            {
                if (CrossPlatform.OsUtils.IsWin)
                    return true;
                try
                {
                    // Deleting first means the existence check at the end reflects this run, not
                    // an archive left from an earlier one.
                    if (File.Exists(destinationFile))
                        File.Delete(destinationFile);
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetErrorLog("PackZipShellCommand: Cannot delete existing file " + destinationFile, CrossPlatform.Tracer.ErrorSeverity.Error);
                }
                string command = @"zip";
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(command, " -q -r \"" + EscapeShellArgument(destinationFile) + "\" \"" + EscapeShellArgument(sourceDirectory) + "\"") { CreateNoWindow = true, ErrorDialog = false, UseShellExecute = true });

                if (process != null)
                {
                    while (!process.HasExited)
                        Thread.Sleep(500);
                }

                // The exit code is not inspected; only the presence of the output file counts as
                // success.
                return File.Exists(destinationFile);

            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("UnpackZipShellCommand: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same as the two-argument version, but it passes the password with -P inside quotes on
        /// zip's command line, and it masks the password only in the trace log.
        /// </summary>
        public static bool PackZipShellCommand(string sourceDirectory, string destinationFile, string password)
        {
            string passwordStr = string.Empty;
            if (!string.IsNullOrEmpty(password))
                passwordStr = string.Empty.PadLeft(password.Length, '*');
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "PackZipShellCommand(" + sourceDirectory.ToString() + ", " + destinationFile.ToString() + passwordStr + ")", 1);
            try
            {
                if (CrossPlatform.OsUtils.IsWin)
                    return true;
                try
                {
                    if (File.Exists(destinationFile))
                        File.Delete(destinationFile);
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetErrorLog("PackZipShellCommand: Cannot delete existing file " + destinationFile, CrossPlatform.Tracer.ErrorSeverity.Error);
                }
                string command = @"zip";
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(command, " -q -r -P \"" + EscapeShellArgument(password) + "\" \"" + EscapeShellArgument(destinationFile) + "\" \"" + EscapeShellArgument(sourceDirectory) + "\"") { CreateNoWindow = true, ErrorDialog = false, UseShellExecute = true });

                if (process != null)
                {
                    while (!process.HasExited)
                        Thread.Sleep(500);
                }

                // As in the version without a password, success means the destination file exists
                // after zip exits.
                return File.Exists(destinationFile);

            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("UnpackZipShellCommand: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true on Windows. Elsewhere it builds 7za arguments for an x command, adds -p
        /// only when a password is given, and writes -o directly followed by the quoted folder. The
        /// result, masked arguments, elapsed time and any error are logged once at the end.
        /// </summary>
        public static bool P7zUnpackZipShellCommand(string sourceFileName, string destinationDirectory, string password)
        {
            bool ret = false;
            string passwordStr = string.Empty;
            if (!string.IsNullOrEmpty(password))
                passwordStr = string.Empty.PadLeft(password.Length, '*');
            string msg = "P7zUnpackZipShellCommand(" + sourceFileName.ToString() + ", " + destinationDirectory.ToString() + ", " + passwordStr + ")\r\n";
            try
            {
                if (CrossPlatform.OsUtils.IsWin)
                    return true;
                string arguments = " x ";
                if (!string.IsNullOrEmpty(password))
                    arguments += "-p\"" + EscapeShellArgument(password) + "\" ";
                arguments += "\"" + EscapeShellArgument(sourceFileName) + "\" ";
                arguments += "-o\"" + EscapeShellArgument(destinationDirectory)  + "\" ";
                // The logged copy replaces the escaped password with asterisks; the real arguments
                // keep it.
                msg += "Shell command arguments: " + (string.IsNullOrEmpty(password) ? arguments : arguments.Replace(EscapeShellArgument(password), passwordStr));

                System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo("7za", arguments);
                processStartInfo.CreateNoWindow = true;
                processStartInfo.ErrorDialog = false;
                processStartInfo.UseShellExecute = true;

                // Measured around the start and polling, so the logged time covers the whole run
                // of the process.
                DateTime runStart = DateTime.Now;

                System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo);

                if (process != null)
                {
                    while (!process.HasExited)
                        Thread.Sleep(500);
                }
                
                msg += "\r\nTime that process ran: " + (DateTime.Now - runStart).ToString();

                // Needs either no Process object or exit code 0, and the destination folder must
                // exist afterwards.
                ret = (process == null || process.ExitCode == 0) && Directory.Exists(destinationDirectory);
            }
            catch (Exception ex)
            {
                msg += "\r\nError: " + ex.ToString();
                CrossPlatform.Tracer.SetLastError("P7zUnpackZipShellCommand: " + ex.ToString());
                ret = false;
            }
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
            return ret;
        }

        /// <summary>
        /// Returns true on Windows. Elsewhere it builds 7za arguments for an a command in zip
        /// format, with -p only when a password is given, deletes any old destination, runs the
        /// process, and judges success by whether the destination file exists.
        /// </summary>
        public static bool P7zPackZipShellCommand(string sourceDirectory, string destinationFile, string password)
        {
            bool ret = false;
            string passwordStr = string.Empty;
            if (!string.IsNullOrEmpty(password))
                passwordStr = string.Empty.PadLeft(password.Length, '*');
            string msg = "P7zPackZipShellCommand(" + sourceDirectory.ToString() + ", " + destinationFile.ToString() + ", " + passwordStr + ")\r\n";
            try
            {
                if (CrossPlatform.OsUtils.IsWin)
                    return true;
                string arguments = " a -tzip ";
                if (!string.IsNullOrEmpty(password))
                    arguments += "-p\"" + EscapeShellArgument(password) + "\" ";
                arguments += "\"" + EscapeShellArgument(destinationFile)  + "\" ";
                arguments += "\"" + EscapeShellArgument(sourceDirectory) + "\" ";
                
                msg += "Shell command arguments: " + (string.IsNullOrEmpty(password) ? arguments : arguments.Replace(EscapeShellArgument(password), passwordStr));

                try
                {
                    // Deleting before the run means the existence check below reflects this run; a
                    // failed delete is logged and the run still goes ahead.
                    if (File.Exists(destinationFile))
                        File.Delete(destinationFile);
                }
                catch (Exception ex)
                {
                    CrossPlatform.Tracer.SetErrorLog("P7zPackZipShellCommand: Cannot delete existing file " + destinationFile, CrossPlatform.Tracer.ErrorSeverity.Error);
                }
                System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo("7za", arguments);
                processStartInfo.CreateNoWindow = true;
                processStartInfo.ErrorDialog = false;
                processStartInfo.UseShellExecute = true;

                DateTime runStart = DateTime.Now;

                System.Diagnostics.Process process = System.Diagnostics.Process.Start(processStartInfo);

                if (process != null)
                {
                    while (!process.HasExited)
                        Thread.Sleep(500);
                }

                msg += "\r\nTime that process ran: " + (DateTime.Now - runStart).ToString();

                // The exit code is ignored here, unlike in P7zUnpackZipShellCommand.
                ret = File.Exists(destinationFile);
            }
            catch (Exception ex)
            {
                msg += "\r\nError: " + ex.ToString();
                CrossPlatform.Tracer.SetLastError("P7zPackZipShellCommand: " + ex.ToString());
                ret = false;
            }
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
            return ret;
        }

        /// <summary>
        /// Has no Windows check; exceptions from the native call are recorded.
        /// </summary>
        public static void AddCurrentBundleToLoginItems()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "AddCurrentBundleToLoginItems()", 1);
            try
            {
                MP_AddCurrentBundleToLoginItems();
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.AddCurrentBundleToLoginItems: " + ex.ToString());
            }
        }

        /// <summary>
        /// Has no Windows check; exceptions from the native call are recorded.
        /// </summary>
        public static void RemoveCurrentBundleFromLoginItems()
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "RemoveCurrentBundleFromLoginItems()", 1);
            try
            {
                MP_RemoveCurrentBundleFromLoginItems();
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.RemoveCurrentBundleFromLoginItems: " + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the bundle path as a UTF-8 buffer on every platform and frees it after the call.
        /// </summary>
        public static void AddToLoginItems(string bundlePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "AddToLoginItems(" + bundlePath + ")", 1);
            try
            {
                System.IntPtr bundlePathPtr = StrToU8Ptr(bundlePath);
                MP_AddToLoginItems(bundlePathPtr);
                ClosePtr(bundlePathPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.AddToLoginItems: " + ex.ToString());
            }
        }

        /// <summary>
        /// Passes the bundle path as a UTF-8 buffer on every platform and frees it after the call.
        /// </summary>
        public static void RemoveFromLoginItems(string bundlePath)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "RemoveFromLoginItems(" + bundlePath + ")", 1);
            try
            {
                System.IntPtr bundlePathPtr = StrToU8Ptr(bundlePath);
                MP_RemoveFromLoginItems(bundlePathPtr);
                ClosePtr(bundlePathPtr);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.RemoveFromLoginItems: " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns an empty list on Windows and null on an exception. Otherwise the native call
        /// fills the shared XBuffer with names separated by CRLF or LF, and empty entries are
        /// dropped. Example: "a.jpg\r\nb.jpg\n" yields two names.
        /// </summary>
        public static List<string> GetAllPicturesNamesInPage(System.IntPtr page)
        {
            if (CrossPlatform.OsUtils.IsWin)
                return new List<string>();
            try
            {
                // Every caller gets the same shared buffer, so its contents are overwritten by
                // each call.
                System.IntPtr namesBuffer = XBuffer;
                int bufferLen = XBufferSize;

                MPGL_GetAllPicturesNamesInPage(page, namesBuffer, bufferLen);
                // Reads XBufferSize * 4 = 8192 bytes, exactly the size of XBuffer. The text is cut
                // at the first NUL and then trimmed.
                string records = PtrToStr(namesBuffer, bufferLen).Trim();
                List<string> retLst = new List<string>(records.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
                TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "GetAllPicturesNamesInPage(" + page.ToString() + ") [buffLen " + bufferLen +  "]\r\n[buffer: " + records + "]", 1);
                return retLst;
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.GetAllPicturesNamesInPage: " + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Off Windows asks native code to clear the page's pictures; exceptions are recorded along
        /// with the page handle.
        /// </summary>
        public static void ClearPicturesInPage(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ClearPicturesInPage(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_ClearPicturesInPage(page);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.ClearPicturesInPage(" + page.ToString() + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows forwards the new left, top, width and height for the element at elementIndex
        /// without validating them.
        /// </summary>
        public static void ResizeElement(System.IntPtr page, int elementIndex, double elemLeft, double elemTop, double elemWidth, double elemHeight)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "ResizeElement(" + page.ToString() + ", " + elementIndex.ToString() +", " + elemTop.ToString() +", " + elemWidth.ToString() +", " + elemHeight.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_ResizeElement(page, elementIndex, elemLeft, elemTop, elemWidth, elemHeight);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.ResizeElement(" + page.ToString() + ", " + elementIndex.ToString() + ", " + elemTop.ToString() + ", " + elemWidth.ToString() + ", " + elemHeight.ToString() + "): " + ex.ToString());
            }
        }


        /// <summary>
        /// Off Windows asks native code to remove spine text from the page; the method's name says
        /// this is done only if such text exists, and nothing is returned.
        /// </summary>
        public static void RemoveSpineTextIfExists(System.IntPtr page)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "RemoveSpineTextIfExists(" + page.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_RemoveSpineTextIfExists(page);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.RemoveSpineTextIfExists(" + page.ToString() + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Off Windows forwards the width and height unchanged to native code; exceptions are
        /// recorded with the requested size.
        /// </summary>
        internal static void SetPageSize(System.IntPtr page, double width, double height)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "SetPageSize(" + page.ToString() + ", " + width.ToString() + ", " + height.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_SetPageSize(page, width, height);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.SetPageSize(" + page.ToString() + ", " + width + ", " + height+ "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Backs XBuffer; it stays Zero until the first access allocates it.
        /// </summary>
        static System.IntPtr m_XMemory = System.IntPtr.Zero;

        /// <summary>
        /// Size in characters; the allocated block is four bytes per character, 8192 bytes in
        /// total.
        /// </summary>
        public static int XBufferSize
        { get { return 2048; } }

        /// <summary>
        /// The first access allocates 2048 * 4 = 8192 bytes through AllocateMemory, and later
        /// accesses return the same pointer. If allocation yields Zero, the next access tries
        /// again.
        /// </summary>
        public static System.IntPtr XBuffer
        {
            get
            {
                if (m_XMemory == System.IntPtr.Zero)
                {
                    m_XMemory = AllocateMemory(XBufferSize * 4);
                }
                return m_XMemory;
            }
        }

        /// <summary>
        /// On Windows the memory comes from AllocHGlobal, elsewhere from the native allocator,
        /// which returns Zero if it throws.
        /// </summary>
        public static System.IntPtr AllocateMemory(int bufferSize)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "AllocateMemory(" + bufferSize.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return Marshal.AllocHGlobal(bufferSize);
            try
            {
                return MPGL_AllocateMemory(bufferSize);
            }
            catch (Exception)
            {
                return System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Does nothing on Windows. Elsewhere it hands the block to the native free call.
        /// </summary>
        public static void FreeMemory(System.IntPtr buffer)
        {
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", "FreeMemory(" + buffer.ToString() + ")", 1);
            if (CrossPlatform.OsUtils.IsWin)
                return;
            try
            {
                MPGL_FreeMemory(buffer);
            }
            catch (Exception ex)
            {
                CrossPlatform.Tracer.SetLastError("XCode.FreeMemory(" + buffer.ToString() + "): " + ex.ToString());
            }
        }


        /// <summary>
        /// Returns None on Windows. Elsewhere it shows a native box with up to three button labels
        /// and maps the native result to a DialogResult, defaulting to OK.
        /// </summary>
        public static DialogResult ShowXMessageBox(string title, string message, int messageType)
        {
            int res = 0;
            DialogResult ret = DialogResult.OK;
            string msg = "ShowXMessageBox(" + title + "," + message + "," + messageType + ",)";
            if (CrossPlatform.OsUtils.IsWin)
                return DialogResult.None;
            try
            {
                string label1 = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)TelbeLia.Utilities.ApplicationTexts.TextCode.OK);
                string label2 = string.Empty;
                string label3 = string.Empty;
                // Type 1 gets localised Yes and No labels; every other type keeps a single
                // localised OK label. The third label is always empty.
                if (messageType == 1)
                {
                    label1 = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)TelbeLia.Utilities.ApplicationTexts.TextCode.XCoreMessageBoxButton_YES);
                    label2 = TelbeLia.Utilities.ApplicationTexts.Global.Text((int)TelbeLia.Utilities.ApplicationTexts.TextCode.XCoreMessageBoxButton_NO);
                }


                System.IntPtr titlePtr = StrToU32Ptr(title);
                System.IntPtr messagePtr = StrToU32Ptr(message);
                System.IntPtr label1Ptr = StrToU32Ptr(label1);
                System.IntPtr label2Ptr = StrToU32Ptr(label2);
                System.IntPtr label3Ptr = StrToU32Ptr(label3);


                res = MPGL_ShowMessageBox(titlePtr, messagePtr, label1Ptr, label2Ptr, label3Ptr);

                // Only type 1 interprets the result: 1 gives Yes, 2 gives No, and any other value
                // leaves OK. For other types the result is ignored and OK is returned.
                if (messageType == 1)
                {
                    if (res == 1)
                        ret = DialogResult.Yes;
                    if (res == 2)
                        ret = DialogResult.No;
                }
                // The five label and text buffers are freed only after the native box returns,
                // since it reads them while showing.
                ClosePtr(titlePtr);
                ClosePtr(messagePtr);
                ClosePtr(label1Ptr);
                ClosePtr(label2Ptr);
                ClosePtr(label3Ptr);
            }
            catch (Exception ex)
            {
                msg = msg + "- error:" + ex.ToString();
                CrossPlatform.Tracer.SetLastError(msg);
            }
            msg = msg + " (result: " + res + ")";
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
            return ret;
        }

        /// <summary>
        /// Has no Windows check. Any exception text is appended to the trace message instead of
        /// being recorded through the Tracer.
        /// </summary>
        internal static void ClearElements(System.IntPtr pagePtr)
        {
            string msg = "ClearElements(" + pagePtr + ")";
            try
            {
                MPGL_ClearElements(pagePtr);
            }
            catch (Exception ex)
            {
                msg += ex.ToString();
            }
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
        }

        /// <summary>
        /// Passes destinationPckPath to native code as the template pck path in UTF-32. It returns
        /// the native result, or false if an exception occurs, and logs either outcome.
        /// </summary>
        internal static bool CopyTemplate(System.IntPtr page, string destinationPckPath)
        {
            string msg = "CopyTemplate(" + page + ", " + destinationPckPath + "):\r\n";
            bool ret = false;
            try
            {
                System.IntPtr templatePckPath = StrToU32Ptr(destinationPckPath);
                ret = MPGL_CopyTemplate(page, templatePckPath);
                ClosePtr(templatePckPath);

                msg += "Method returned " + ret;
            }
            catch (Exception ex)
            {
                msg += ex.ToString();
            }

            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
            return ret;
            
        }

        /// <summary>
        /// Has no Windows check. Any exception text is appended to the trace message, which is
        /// written to the log either way.
        /// </summary>
        internal static void ClearPageCroppings(System.IntPtr pagePtr)
        {
            string msg = "ClearPageCroppings(" + pagePtr + ")";
            try
            {
                MPGL_ClearPageCroppings(pagePtr);
            }
            catch (Exception ex)
            {
                msg += ex.ToString();
            }
            TelbeLia.Files.LogWriter.WriteLog("XCode_Trace", msg, 1);
        }
    }
}
