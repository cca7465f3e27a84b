/*
 * Builds, backs up and restores the lab's configuration as files on disk. Database reader objects
 * bound to one DBDatabase handle supply settings, contacts, output sets, combos and templates,
 * which are written as UTF-16 sections of key=value lines plus a prices file. Frame, effect,
 * package, special-photo, background and album assets are copied into a staging folder, with many
 * image files shrunk on the way, and the folder is zipped. Whole asset folder trees are also moved
 * between a staging or backup folder and the live folders named by CommonConfigData, and
 * SampleImage.jpg previews are rendered for frames and template sets. Many methods report failures
 * in a message box and return false instead of throwing, while the per-item copy helpers store the
 * error text in m_lastError for the calling loops to show.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Management;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Controls;
using TelbeLia.Files;
using CrossPlatform;
using IO = System.Windows.Forms;
namespace TelbeLia.Utilities
{
	/// <summary>
	/// State shared across calls: m_database supplies the handle every DB reader is built on,
	/// m_maxImgSide is fixed in the constructor and later used by CopyBackground, m_lastError
	/// carries the last per-item failure text, and m_buildThreadPool collects threads started to
	/// display sample-image failures.
	/// </summary>
	public class ConfigurationBuilder
	{
        #region Constants

        /// <summary>
        /// Target long side, in pixels, passed to ImageManipulation.CreateLowResFile when frame,
        /// template and template-set images are shrunk in place after copying; it is also the
        /// starting value of m_maxImgSide.
        /// </summary>
        public const int LOW_RES_LONG_SIDE = 600;
        /// <summary>
        /// Name of the lab profile written by MakeLabConfigProfile and read by
        /// ReadLabConfigProfile; CreateConfigurationUnderFolder places it at the root of the
        /// staging folder.
        /// </summary>
        public const string PROFILE_FILENAME = "LabConfig.ini";
        /// <summary>
        /// Name of the combos file that CreateCombosFile writes into the staging folder.
        /// </summary>
        public const string COMBOS_FILENAME = "Combos.ini";
        /// <summary>
        /// The prices file is rebuilt under this name in the common data folder, copied into the
        /// staging folder, and also used as the stem and extension of the time-stamped name from
        /// GetNewPriceFileName.
        /// </summary>
        public const string PRICES_FILENAME = "Prices.dat";
        /// <summary>
        /// IComparer that orders mixed collections by output set id, so PrintPriceData items,
        /// OutputSetData items and bare long keys can be sorted or searched against each other in
        /// one ArrayList.
        /// </summary>
        protected class OutputSetIdComparer : IComparer
        {
            /// <summary>
            /// Maps each supported object to its id: a boxed long is used as is, PrintPriceData
            /// gives OutputsetId and OutputSetData gives ID.
            /// </summary>
            private long GetId(object x)
            {
                if (x is long) return (long)x;
                if (x is PrintPriceData) return ((PrintPriceData)x).OutputsetId;
                if (x is OutputSetData) return ((OutputSetData)x).ID;
                // Any other type, including null, yields 0, so such objects compare equal to each
                // other and to an item whose id is 0.
                return 0;
            }
            /// <summary>
            /// Ordering is plain numeric comparison of the two ids; for example an OutputSetData
            /// with ID 7 sorts before a boxed long 9.
            /// </summary>
            public int Compare(Object x, Object y) { return GetId(x).CompareTo(GetId(y)); }
        }
        #endregion

        #region Exception Handling
        /// <summary>
        /// Stores the formatted error in m_lastError through SetLastError and then shows it;
        /// ServiceNotification lets the box appear even when the call comes from a context with no
        /// active form.
        /// </summary>
        public void OnException(Exception e)
        {
            MessageBox.Show(SetLastError(e), "Exception",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand,
                            MessageBoxDefaultButton.Button1,
                            MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// Formats the exception once, keeps the text in m_lastError for the copy loops that build
        /// their own messages, and returns the same text to the caller.
        /// </summary>
        public string SetLastError(Exception e)
        {
            return m_lastError = GetErrorString(e);
        }

        /// <summary>
        /// Joins the exception's message, source and stack trace into one multi-line string; it is
        /// static so the static helpers in this class can report errors without an instance.
        /// </summary>
        public static string GetErrorString(Exception e)
        {
            return "Message:\n" + e.Message + "\n\nSourcee.Source\n:" + e.Source + "\n\nStackTrace:\n" + e.StackTrace;
        }

        /// <summary>
        /// Cleared before each copy loop, set by SetLastError inside the per-item helpers, and read
        /// right after a helper returns false, so the message shows that item's error or is empty
        /// when the helper failed without an exception.
        /// </summary>
        string m_lastError = string.Empty;
        #endregion

        /// <summary>
        /// Parameterless callback that the bulk copy and sample-image methods invoke once per item,
        /// before the item is processed, to advance a progress display.
        /// </summary>
        public delegate void ProgressCallback();
        /// <summary>
        /// Filter for CopyDirectoryRecursive; it receives the full path of a subdirectory and
        /// returning false skips that whole subtree while the copy still counts as successful.
        /// </summary>
        private delegate bool AllowCopyDirectory(string directoryName);
        /// <summary>
        /// Filter for CopyDirectoryRecursive; it receives the full path of a file and returning
        /// false skips that file without affecting the result.
        /// </summary>
        private delegate bool AllowCopyFile(string fullName);

        /// <summary>
        /// Always returns the constant profile file name, whatever the instance state.
        /// </summary>
        public string ProfileName
        {
            get { return PROFILE_FILENAME; }
        }

        /// <summary>
        /// Bound to m_database.Handle in the database constructor; left null by the parameterless
        /// constructor, and WriteCommonCofigData checks for that case.
        /// </summary>
        public TelbeLia.Database.DBCommonConfig m_commonConfigDataReader = null;
        public TelbeLia.Database.DBContact m_contactDataReader = null;
        public TelbeLia.Database.DBOutputSet m_outputSetsDataReader = null;
        public TelbeLia.Database.DBFrame m_framesDataReader = null;

        /// <summary>
        /// Longest side used when backgrounds are shrunk by CopyBackground; it stays at
        /// LOW_RES_LONG_SIDE unless the constructor loads a common config that supplies
        /// MaxThumbnailSide.
        /// </summary>
        protected int m_maxImgSide = LOW_RES_LONG_SIDE;
        /// <summary>
        /// Source of the handle for the readers built here and for the extra DB objects created on
        /// demand by the combo, template and price methods.
        /// </summary>
        protected DBDatabase m_database = null;

        /// <summary>
        /// Receives every thread started to show a sample-image failure message; threads are added
        /// and started but never removed here.
        /// </summary>
        private List<Thread> m_buildThreadPool = new List<Thread>();
        /// <summary>
        /// Bounding box, in pixels, for generated frame and template-set sample images;
        /// CreateFrameSampleImage fits the background's aspect ratio inside it.
        /// </summary>
        private int m_sampleMaxWidth = 200;
        private int m_sampleMaxHeight = 200;

        /// <summary>
        /// Creates all four readers on the same handle, then tries to take the thumbnail size from
        /// the common config; any failure along that path simply keeps the default m_maxImgSide.
        /// </summary>
        public ConfigurationBuilder(DBDatabase database)
        {
            m_database = database;
            m_commonConfigDataReader = new DBCommonConfig(m_database.Handle);
            m_contactDataReader = new DBContact(m_database.Handle);
            m_outputSetsDataReader = new DBOutputSet(m_database.Handle);
            m_framesDataReader = new DBFrame(m_database.Handle);

            // try to load the low res size from Albummaker\AlbumMakerCommonConfig.ini
            //  if it does not exist, just leave the default value
            CommonConfigData configData = new CommonConfigData();
            // ReadConfig reports success as a bool; when it fails no folders are available, so the
            // config file lookup is skipped entirely.
            if (m_commonConfigDataReader.ReadConfig(configData))
            {

                // Folder settings may be stored relative to the application; resolving them
                // against the startup folder first makes CommonConfigFolder usable in the
                // Path.Combine below.
                configData.RelativeToAbsoluteFolders(OsUtils.ApplicationStartup);

                if (AlbumMakerCommonConfig.LoadConfig(Path.Combine(configData.CommonConfigFolder, "AlbumMakerCommonConfig.ini")))
                {

                    // Only reached when LoadConfig succeeded, so a missing or unreadable file
                    // leaves the default long side in place.
                    m_maxImgSide = AlbumMakerCommonConfig.MaxThumbnailSide;
                }
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: the database and all readers null and
        /// m_maxImgSide at LOW_RES_LONG_SIDE, so only members that never touch them can be used on
        /// such an instance.
        /// </summary>
        public ConfigurationBuilder()
        {

        }

        /// <summary>
        /// Creates a fresh, empty directory with a unique name in the system temp area and returns
        /// its path, or an empty string after showing the error.
        /// </summary>
        public static string GetTempFolder()
        {
            string tempFolder;

            try
            {
                do
                {
                    // Path.GetTempFileName creates an empty file with a unique name; deleting it
                    // frees that name so it can be reused for a directory.
                    File.Delete(tempFolder = Path.GetTempFileName());
                }
                while (Directory.Exists(tempFolder));

                Directory.CreateDirectory(tempFolder);
            }
            catch (Exception e)
            {
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
                // An empty result is the failure signal; CreateConfigurationUnderFolder tests for
                // it and returns false.
                tempFolder = string.Empty;
            }

            return tempFolder;
        }

        #region LabConfig Profile

        /// <summary>
        /// Fills up to three targets from a profile file: configData from [COMMON], photolab from
        /// [PHOTO_LAB], and outputsets with outputsetPapers from [OUTPUT_SETS]. A null target skips
        /// its section. The file is reopened for each section, so sections may appear in any order.
        /// Once ret is false, later sections are not read. When outputsetPapers is given,
        /// outputsets must be non-null as well.
        /// </summary>
        public static bool ReadLabConfigProfile(string fileName, PhotoLabData photolab, CommonConfigData configData, ArrayList outputsets, Hashtable outputsetPapers)
        {
            bool ret = false;

            // A missing file or empty name makes ret false, so no section is read and the method
            // returns false without a message.
            try { ret = (!String.IsNullOrEmpty(fileName) && File.Exists(fileName)); }
            catch (Exception e)
            {
                ret = false;
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
            }

            // Read only when configData is supplied; keys not listed below are ignored, including
            // MAIN_LAB_NAME, which WriteCommonCofigData writes.
            if (null != configData)
            {
                if (ret == true)
                {
                    string line = String.Empty;
                    string varName = String.Empty;
                    string varValue = String.Empty;

                    StreamReader reader = null;
                    try
                    {
                        // Encoding.Unicode (UTF-16 little endian) matches the encoding used by
                        // MakeLabConfigProfile and UpdateLabConfigProfile when they write the
                        // file.
                        if (null != (reader = new StreamReader(fileName, Encoding.Unicode)))
                        {
                            // Skips lines until a case-insensitive match for the section header or
                            // until the stream has no more characters.
                            do 
                            {
                                line = reader.ReadLine();
                            } while (0 != string.Compare(line, "[COMMON]", true, CultureInfo.InvariantCulture) && (-1 != reader.Peek()));

                            // The scan can also stop at end of file, so the header is checked
                            // again before the section body is parsed.
                            if (0 == string.Compare(line, "[COMMON]", true, CultureInfo.InvariantCulture))
                            {
                                // Reads key=value lines until the end marker; the header and end
                                // marker are matched ignoring case.
                                while ((0 != string.Compare(line = reader.ReadLine(), "[END_COMMON]", true, CultureInfo.InvariantCulture)) && (-1 != reader.Peek()))
                                {
                                    // Lines that ParseLine rejects, such as blank lines, are
                                    // skipped; accepted lines are matched by key name ignoring
                                    // case.
                                    if (FileSupport.ParseLine(line, ref varName, ref varValue))
                                    {
                                        if (0 == string.Compare(varName, "UNIT", true, CultureInfo.InvariantCulture))
                                        {
                                            // Only the value CM, in any case, selects centimetres;
                                            // every other value, including an empty one, selects
                                            // inches.
                                            if (0 == string.Compare(varValue, "CM", true, CultureInfo.InvariantCulture)) configData.Unit = UnitTypes.Cm; else configData.Unit = UnitTypes.Inch;
                                        }
                                        else if (0 == string.Compare(varName, "CURRENCY", true, CultureInfo.InvariantCulture)) configData.Currency = varValue;
                                        else if (0 == string.Compare(varName, "SHIPMENT", true, CultureInfo.InvariantCulture)) configData.SupportShipment = (0 == string.Compare(varValue, "True", true, CultureInfo.InvariantCulture));
                                        else if (0 == string.Compare(varName, "DEFAULT_PAPER_SURFACE", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // The value is stored as the enum's integer; text
                                                // that does not parse falls back to Matt, while an
                                                // integer outside the enum's defined values is cast
                                                // unchanged.
                                                configData.DefaultPaperSurface = (PaperSurfaces)Convert.ToInt32(varValue);
                                            } catch {
                                                configData.DefaultPaperSurface = PaperSurfaces.Matt;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "FTP_ADDRESS", true, CultureInfo.InvariantCulture)) configData.FtpAddress = varValue;
                                        else if (0 == string.Compare(varName, "FTP_PORT", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // Non-numeric text falls back to port 21.
                                                configData.FtpPort = Convert.ToInt32(varValue);
                                            } catch {
                                                configData.FtpPort = 21;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "FTP_USER", true, CultureInfo.InvariantCulture)) configData.FtpUser = varValue;
                                        else if (0 == string.Compare(varName, "FTP_PWD", true, CultureInfo.InvariantCulture)) configData.FtpPwd = HandleProtectedPwd(varValue, false);
                                        else if (0 == string.Compare(varName, "FTP_ORDERS_DIR", true, CultureInfo.InvariantCulture)) configData.FtpOrdersDir = varValue;
                                        else if (0 == string.Compare(varName, "FTP_ALBUM_ORDERS_DIR", true, CultureInfo.InvariantCulture)) configData.FtpAlbumOrdersDir = varValue;
                                        else if (0 == string.Compare(varName, "FTP_CONFIG_DIR", true, CultureInfo.InvariantCulture)) configData.FtpConfigDir = varValue;
                                        else if (0 == string.Compare(varName, "FTP_USE_RELATIVE_PATH", true, CultureInfo.InvariantCulture)) configData.FtpUseRelativePath = (varValue == "1" ? true : false);
                                        else if (0 == string.Compare(varName, "SENT_PIC_DPI", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // Non-numeric text falls back to 300.
                                                configData.SentPicDPI = Convert.ToInt32(varValue);
                                            } catch {
                                                configData.SentPicDPI = 300;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "SENT_LOW_PIC_DPI", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // Non-numeric text falls back to 150.
                                                configData.LowDPI = Convert.ToInt32(varValue);
                                            } catch {
                                                configData.LowDPI = 150;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "SENT_MEDIUM_PIC_DPI", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // Non-numeric text falls back to 150, the same
                                                // default as the low DPI.
                                                configData.MediumDPI = Convert.ToInt32(varValue);
                                            } catch {
                                                configData.MediumDPI = 150;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "SENT_PIC_JPG_COMP", true, CultureInfo.InvariantCulture))
                                        {
                                            try {
                                                // Non-numeric text falls back to 95.
                                                configData.SentPicJpgCompression = Convert.ToInt32(varValue);
                                            } catch {
                                                configData.SentPicJpgCompression = 95;
                                            }
                                        }
                                        else if (0 == string.Compare(varName, "ZIP_PASSWORD", true, CultureInfo.InvariantCulture))
                                        {
                                            // Stored shifted in the file like the FTP password and
                                            // reversed the same way.
                                            configData.ZipPassword = HandleProtectedPwd(varValue, false);
                                        }
                                    }
                                }
                            }
                        }
                    } 
                    catch (Exception e)
                    {
                        ret = false;
                        MessageBox.Show(GetErrorString(e), "Exception",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1,
                                        MessageBoxOptions.ServiceNotification);
                    } 
                    finally
                    {
                        try 
                        {
                            // Close runs in finally, so the file handle is released even after a
                            // parsing exception.
                            if (null != reader) reader.Close();
                        } 
                        catch 
                        { 
                        }
                    }
                }
            }
            // Read only when a photolab target is given and every earlier requested section
            // succeeded.
            if (null != photolab)
            {
                if (ret == true)
                {
                    string line = String.Empty;
                    string varName = String.Empty;
                    string varValue = String.Empty;

                    StreamReader reader = null;
                    try
                    {
                        if (null != (reader = new StreamReader(fileName, Encoding.Unicode)))
                        {
                            do 
                            {
                                line = reader.ReadLine();
                            } while (0 != string.Compare(line, "[PHOTO_LAB]", true, CultureInfo.InvariantCulture) && (-1 != reader.Peek()));

                            if (0 == string.Compare(line, "[PHOTO_LAB]", true, CultureInfo.InvariantCulture))
                            {
                                // ContactDetailsFile reads the contact fields from the reader,
                                // which is positioned just after the header line.
                                ContactDetailsFile.ReadContactData(reader, photolab, false);
                            }

                            reader.Close();
                        }
                    } 
                    catch (Exception e)
                    {
                        ret = false;
                        MessageBox.Show(GetErrorString(e), "Exception",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1,
                                        MessageBoxOptions.ServiceNotification);
                    } 
                    finally
                    {
                        try 
                        {
                            if (null != reader) reader.Close();
                        } 
                        catch 
                        { 
                        }
                    }
                }
            }
            // Read only when a papers table is given; each output set keyed by CmDisplay receives
            // a list of four surface flags.
            if (null != outputsetPapers)
            {
                if (ret == true)
                {
                    string line = String.Empty;
                    string varName = String.Empty;
                    string varValue = String.Empty;

                    StreamReader reader = null;
                    try
                    {
                        if (null != (reader = new StreamReader(fileName, Encoding.Unicode)))
                        {
                            do 
                            {
                                line = reader.ReadLine();
                            } while (0 != string.Compare(line, "[OUTPUT_SETS]", true, CultureInfo.InvariantCulture) && (-1 != reader.Peek()));

                            if (0 == string.Compare(line, "[OUTPUT_SETS]", true, CultureInfo.InvariantCulture))
                            {

                                // Each WIDTH line starts one output set block; lines with other
                                // keys outside a block are ignored.
                                while ((0 != string.Compare(line = reader.ReadLine(), "[END_OUTPUT_SETS]", true, CultureInfo.InvariantCulture)) && (-1 != reader.Peek()))
                                {
                                    if (FileSupport.ParseLine(line, ref varName, ref varValue))
                                    {
                                        // After WIDTH, the next four lines are read by position as
                                        // height, paper type, centimetre label and inch label;
                                        // their key names are not checked, so WriteOutputset must
                                        // keep this line order.
                                        if (0 == string.Compare(varName, "WIDTH", true, CultureInfo.InvariantCulture))
                                        {
                                            OutputSetData outputset = new OutputSetData();
                                            outputset.Width = CultureSupport.ToDouble(varValue);

                                            FileSupport.ReadAndParseLine(reader, ref varName, ref varValue);
                                            outputset.Height = CultureSupport.ToDouble(varValue);

                                            FileSupport.ReadAndParseLine(reader, ref varName, ref varValue);
                                            // A paper type that is not a number throws here, which
                                            // the catch below turns into a message box and a false
                                            // result.
                                            PaperSurfaces papersurface = (PaperSurfaces)Convert.ToInt32(varValue);

                                            FileSupport.ReadAndParseLine(reader, ref varName, ref varValue);
                                            outputset.CmDisplay = varValue;

                                            FileSupport.ReadAndParseLine(reader, ref varName, ref varValue);
                                            outputset.InchDisplay = varValue;

                                            bool add = true;
                                            // Consecutive blocks with the same CmDisplay are
                                            // merged into one output set. For example, 10x15
                                            // written once for surface 1 and once for surface 2
                                            // gives one set whose flags read false, true, true,
                                            // false. Only the last added set is compared.
                                            if (outputsets.Count > 0 && outputset.CmDisplay == ((OutputSetData)outputsets[outputsets.Count - 1]).CmDisplay)
                                                add = false;

                                            if (add)
                                            {
                                                // Four flags, one per PaperSurfaces value 0 to 3,
                                                // all false until a block marks its surface.
                                                ArrayList papers = new ArrayList();
                                                papers.Add(false);
                                                papers.Add(false);
                                                papers.Add(false);
                                                papers.Add(false);

                                                // Hashtable.Add throws on a duplicate key, so a
                                                // CmDisplay that repeats after another label ends in
                                                // the catch below with false.
                                                outputsetPapers.Add(outputset.CmDisplay, papers);
                                                outputsets.Add(outputset);
                                            }

                                            ((ArrayList)outputsetPapers[outputset.CmDisplay])[(int)papersurface] = true;
                                        }
                                    }
                                }
                            }
                            reader.Close();
                        }
                    } 
                    catch (Exception e)
                    {
                        ret = false;
                        MessageBox.Show(GetErrorString(e), "Exception",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand,
                                        MessageBoxDefaultButton.Button1,
                                        MessageBoxOptions.ServiceNotification);
                    } 
                    finally
                    {
                        try 
                        {
                            if (null != reader) reader.Close();
                        } 
                        catch 
                        { 
                        }
                    }
                }
            }

            // True only when the file existed and every requested section was read without an
            // exception.
            return ret;
        }

        /// <summary>
        /// Rewrites the profile with a new [PHOTO_LAB] section, keeping the lines of [COMMON] and
        /// [OUTPUT_SETS] exactly as found. Any other section in the file is not carried over. The
        /// new content goes to a temp file, which is copied over the original only if it was
        /// written completely.
        /// </summary>
        public static bool UpdateLabConfigProfile(string fileName, ContactData photolab)
        {
            bool ret = false;

            // A missing file makes ret false, so the method returns false without writing.
            try { ret = (!String.IsNullOrEmpty(fileName) && File.Exists(fileName)); }
            catch (Exception e)
            {
                ret = false;
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
            }
            // Raw lines between each header and its end marker, kept unparsed so values are
            // written back byte for byte.
            List<string> oldCommonLines = new List<string>();
            List<string> oldOutputSetLines = new List<string>();
            if (ret == true)
            {

                string line = String.Empty;
                StreamReader reader = null;
                try
                {
                    if (null != (reader = new StreamReader(fileName, Encoding.Unicode)))
                    {
                        do
                        {
                            line = reader.ReadLine();
                        } while (0 != string.Compare(line, "[COMMON]", true, CultureInfo.InvariantCulture) && (-1 != reader.Peek()));
                        if (0 == string.Compare(line, "[COMMON]", true, CultureInfo.InvariantCulture))
                        {
                            // Collects every line of [COMMON] verbatim, including blank lines and
                            // keys the reader does not know.
                            while ((0 != string.Compare(line = reader.ReadLine(), "[END_COMMON]", true, CultureInfo.InvariantCulture)) && (-1 != reader.Peek()))
                            {
                                oldCommonLines.Add(line);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ret = false;
                    MessageBox.Show(GetErrorString(e), "Exception",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.ServiceNotification);
                }
                finally
                {
                    try
                    {
                        if (null != reader) reader.Close();
                    }
                    catch
                    {
                    }
                }
            }
            // A second pass with a fresh reader, so [OUTPUT_SETS] is found wherever it sits
            // relative to [COMMON].
            if (ret == true)
            {
                string line = String.Empty;
                StreamReader reader = null;
                try
                {
                    if (null != (reader = new StreamReader(fileName, Encoding.Unicode)))
                    {
                        do
                        {
                            line = reader.ReadLine();
                        } while (0 != string.Compare(line, "[OUTPUT_SETS]", true, CultureInfo.InvariantCulture) && (-1 != reader.Peek()));

                        if (0 == string.Compare(line, "[OUTPUT_SETS]", true, CultureInfo.InvariantCulture))
                        {

                            // Collects every line of [OUTPUT_SETS] verbatim.
                            while ((0 != string.Compare(line = reader.ReadLine(), "[END_OUTPUT_SETS]", true, CultureInfo.InvariantCulture)) && (-1 != reader.Peek()))
                            {

                                oldOutputSetLines.Add(line);
                            }
                        }
                        reader.Close();
                    }

                }
                catch (Exception e)
                {
                    ret = false;
                    MessageBox.Show(GetErrorString(e), "Exception",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.ServiceNotification);
                }
                finally
                {
                    try
                    {
                        if (null != reader) reader.Close();
                    }
                    catch
                    {
                    }
                }
            }
            // Written only when both sections were read; the temp file keeps a failed write from
            // leaving the original half-written.
            if (ret == true)
            {
                string tmpFileName = Path.GetTempFileName();
                StreamWriter writer = null;
                try
                {
                    if (null != (writer = new StreamWriter(tmpFileName, false, Encoding.Unicode)))
                    {
                        // Sections are written in the same order and encoding as
                        // MakeLabConfigProfile uses: common, photo lab, output sets, each followed
                        // by a blank line.
                        writer.WriteLine("[COMMON]");
                        int i = 0;
                        while (i < oldCommonLines.Count)
                            writer.WriteLine(oldCommonLines[i++]);

                        writer.WriteLine("[END_COMMON]");
                        writer.WriteLine(string.Empty);

                        writer.WriteLine("[PHOTO_LAB]");
                        // The photolab data passed in replaces whatever contact details the file
                        // held.
                        ContactDetailsFile.WriteContactData(writer, photolab, false, false);
                        writer.WriteLine("[END_PHOTO_LAB]");
                        writer.WriteLine(string.Empty);

                        writer.WriteLine("[OUTPUT_SETS]");
                        i = 0;

                        while (i < oldOutputSetLines.Count)
                            writer.WriteLine(oldOutputSetLines[i++]);
                        writer.WriteLine("[END_OUTPUT_SETS]");
                        writer.WriteLine(string.Empty);
                    }
                }
                catch (Exception e)
                {
                    ret = false;
                    MessageBox.Show(GetErrorString(e), "Exception",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1,
                                    MessageBoxOptions.ServiceNotification);
                }
                finally
                {
                    try
                    {
                        if (null != writer) writer.Close();
                    }
                    catch
                    {
                    }
                }
                // The original is replaced only after the temp file was written and closed without
                // an exception.
                if (ret == true)
                {
                    try
                    {
                        try
                        {
                            // Overwrites the original profile in place.
                            File.Copy(tmpFileName, fileName, true);
                        }
                        catch (Exception e)
                        {
                            ret = false;
                            MessageBox.Show(GetErrorString(e), "Exception",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Hand,
                                            MessageBoxDefaultButton.Button1,
                                            MessageBoxOptions.ServiceNotification);
                        }
                    }
                     finally
                     {
                         try
                         {
                             // The temp file is deleted whether or not the copy succeeded; failure
                             // to delete is ignored.
                             File.Delete(tmpFileName);
                         }
                         catch { }
                     }
                }

            }


            return ret;
        }
        #endregion

        /// <summary>
        /// Full export: builds every configuration file and asset folder in a fresh temp folder,
        /// zips that folder into configFileName, then deletes it.
        /// </summary>
        public bool CreateConfiguration(string configFileName)
        {
            CommonConfigData configData = new CommonConfigData();
            m_commonConfigDataReader.ReadConfig(configData);
            configData.RelativeToAbsoluteFolders(OsUtils.ApplicationStartup);

            // An empty string from GetTempFolder makes the next call return false.
            string tempFolder = GetTempFolder();
            if (false == CreateConfigurationUnderFolder(tempFolder)) return false;
            // The archive is built from the folder's contents by ZipCreator.
            if (false == MakeArchive(tempFolder, configFileName)) return false;
            // Runs only after both steps succeeded; its own result is not used, so a failed
            // cleanup still returns true.
            DeleteDirTree(tempFolder);
            return true;
        }

        /// <summary>
        /// Fills baseFolder with the prices file, lab profile, combos file and the Frames, Effects,
        /// Packages and Special folders, in that order. The first failing step returns false and
        /// leaves whatever was already written.
        /// </summary>
        public bool CreateConfigurationUnderFolder(string baseFolder)
        {
            CommonConfigData configData = new CommonConfigData();
            m_commonConfigDataReader.ReadConfig(configData);
            configData.RelativeToAbsoluteFolders(OsUtils.ApplicationStartup);

            // Both paths depend on RelativeToAbsoluteFolders having run, so they point into
            // absolute config and data folders.
            string shipmentConfigFile = Path.Combine(configData.CommonConfigFolder, "ShipmentMethodFile.ini");
            string pricefile = Path.Combine(configData.CommonDataFolder, PRICES_FILENAME);

            string tempFolder = baseFolder;
            // Guards against the empty string GetTempFolder returns on failure.
            if (tempFolder == "") return false;

            // The prices file is rebuilt in the common data folder itself and then copied, so the
            // live copy is updated as a side effect.
            if (CreatePricesFile(pricefile, shipmentConfigFile)) File.Copy(pricefile, Path.Combine(tempFolder, Path.GetFileName(pricefile)), true);
            else return false;

            if (false == MakeLabConfigProfile(Path.Combine(tempFolder, PROFILE_FILENAME))) return false;
            if (false == CreateCombosFile(Path.Combine(tempFolder, COMBOS_FILENAME))) return false;
            // Frames come from the database list, while effects come from every .prs file in the
            // effects folder.
            if (false == CopyFrames(Path.Combine(tempFolder, "Frames"))) return false;
            if (false == CopyEffects(Path.Combine(tempFolder, "Effects"), configData.EffectFolder)) return false;
            // Packages and special photos copy only templates whose SegmentID is 0; see
            // CopyTemplates.
            if (false == CopyPackages(Path.Combine(tempFolder, "Packages"), configData.PackageFolder)) return false;
            if (false == CopySpecialPhotos(Path.Combine(tempFolder, "Special"), configData.SpecialFolder)) return false;

            return true;
        }

        /// <summary>
        /// Copies the named album-editor assets into fixed subfolders of tempFolder in this order:
        /// backgrounds, cliparts, masks, effects, frames, albums, template sets, sample albums. The
        /// first item that fails shows a message and stops every later section. Each list is
        /// enumerated, so a null list ends in the catch block with false.
        /// </summary>
        public bool CreateAlbumMakerConfiguration(string tempFolder, CommonConfigData configData, ArrayList albumNames, ArrayList templateSetNames, ArrayList frameNames, ArrayList effectNames, ArrayList maskNames, ArrayList bgNames, ArrayList clipartNames, ArrayList sampleAlbumPathNames, bool showProgress)
        {
            bool ret = false;
            // tempFolder must already exist; it is not created here.
            if (!String.IsNullOrEmpty(tempFolder) && Directory.Exists(tempFolder)) ret = true;
            if (true == ret)
            {
                ProgressManager progressManager = null;
                if (showProgress)
                {
                    int totalCount = 0;
                    // One progress step per item across all eight lists, counting null lists as
                    // empty, which matches the one UpdateProgress call per item below.
                    totalCount += (bgNames == null ? 0 : bgNames.Count) + (clipartNames == null ? 0 : clipartNames.Count) + (maskNames == null ? 0 : maskNames.Count) + (effectNames == null ? 0 : effectNames.Count) + (frameNames == null ? 0 : frameNames.Count) + (albumNames == null ? 0 : albumNames.Count) + (templateSetNames == null ? 0 : templateSetNames.Count) + (sampleAlbumPathNames == null ? 0 : sampleAlbumPathNames.Count);
                    if (totalCount > 0)
                    {
                        progressManager = new ProgressManager();
                        // The progress text comes from the application text table; the last
                        // argument is the inverse of the right-to-left setting.
                        progressManager.InitProgressDisplay(0, totalCount, 1, ApplicationTexts.Global.Text(20636), !ApplicationTexts.Global.RightToLeft);
                    }
                }

                try
                {
                    string destFolderPath = string.Empty;
                    #region If everthing is Okay, create sub folders

                    if (true == ret)
                    {
                        // CreateDirectory returns the folder whether it was created now or already
                        // existed, so Exists is true in both cases and false only in unusual
                        // cases.
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Backgrounds"))).Exists))
                        {
                            // Cleared so the message below shows only the error of the item that
                            // failed.
                            m_lastError = string.Empty;
                            foreach (string background in bgNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Background names are full paths under BackgroundFolder;
                                // CopyBackground mirrors their subfolders below the destination
                                // and shrinks each image.
                                if (!(ret = CopyBackground(destFolderPath, background, configData)))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), background, m_lastError), ApplicationTexts.Global.Text(2) + " (Backgrounds)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    // ret stays false after the break, so every later section is
                                    // skipped.
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Cliparts"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string clipart in clipartNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Clipart names are full paths under ClipartFolder; files are
                                // copied without resizing.
                                if (!(ret = CopyClipart(destFolderPath, clipart, configData)))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), clipart, m_lastError), ApplicationTexts.Global.Text(2) + " (Cliparts)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Masks"))).Exists))
                        {
                            foreach (string mask in maskNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                try
                                {
                                    // Mask names are relative to MaskFolder. FileInfo.CopyTo
                                    // without overwrite throws if the target exists, and setting
                                    // Normal attributes clears flags such as read-only on the
                                    // copy.
                                    new FileInfo(Path.Combine(configData.MaskFolder, mask)).CopyTo(Path.Combine(destFolderPath, mask)).Attributes = FileAttributes.Normal;
                                }
                                catch (Exception e)
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), mask, SetLastError(e)), ApplicationTexts.Global.Text(2) + " (Masks)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    ret = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Effects"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string effect in effectNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Effect names carry no extension; CopyEffect needs both the .prs
                                // and the .jpg file, and a missing one fails with no exception
                                // text in m_lastError.
                                if (!(ret = CopyEffect(effect, configData.EffectFolder, destFolderPath)))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), effect, m_lastError), ApplicationTexts.Global.Text(2) + " (Effects)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Frames"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string frame in frameNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Frame names are folder names under FrameFolder.
                                if (!(ret = CopyFrame(frame, configData.FrameFolder, destFolderPath)))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), frame, m_lastError), ApplicationTexts.Global.Text(2) + " (Frames)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "Albums"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string album in albumNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Each album name is a folder under AlbumFolder, copied whole.
                                if (!(ret = CopyDirectoryRecursive(Path.Combine(configData.AlbumFolder, album), Path.Combine(destFolderPath, album))))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), album, m_lastError), ApplicationTexts.Global.Text(2) + " (Albums)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "TemplateSets"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string templateSet in templateSetNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // The filter runs at every depth of the tree, so every file named
                                // SampleImage.jpg is left out, in any case.
                                if (!(ret = CopyDirectoryRecursive(Path.Combine(configData.TemplateSetFolder, templateSet),
                                                              Path.Combine(destFolderPath, templateSet),
                                                              null,
                                                              delegate(string fileName) { return !(0 == string.Compare(Path.GetFileName(fileName), "SampleImage.jpg", true, CultureInfo.InvariantCulture)); }
                                    )))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), templateSet, m_lastError), ApplicationTexts.Global.Text(2) + " (TemplateSets)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }
                            }
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.CreateDirectory((destFolderPath = Path.Combine(tempFolder, "MPR500_Albums"))).Exists))
                        {
                            m_lastError = string.Empty;
                            foreach (string sampleAlbumPathName in sampleAlbumPathNames)
                            {
                                if (progressManager != null) progressManager.UpdateProgress();

                                // Sample album entries are full folder paths; every subfolder
                                // named Pictures, at any depth, is left out.
                                if (!(ret = CopyDirectoryRecursive(sampleAlbumPathName,
                                                              Path.Combine(destFolderPath, Path.GetFileName(sampleAlbumPathName)),
                                                              delegate(string directoryName) { return !(0 == string.Compare(Path.GetFileName(directoryName), "Pictures", true, CultureInfo.InvariantCulture)); },
                                                              null)))
                                {
                                    MessageBox.Show(string.Format("{0} \"{1}\" \n{2}", ApplicationTexts.Global.Text(1080), sampleAlbumPathName, m_lastError), ApplicationTexts.Global.Text(2) + " (sample albums)",
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Hand,
                                                    MessageBoxDefaultButton.Button1,
                                                    MessageBoxOptions.ServiceNotification);
                                    break;
                                }

                            }
                        }
                    }
                    #endregion
                }
                catch (Exception e)
                {
                    // Unexpected exceptions, such as a null list, are shown and turned into false.
                    OnException(e);
                    ret = false;
                }
                finally
                {
                    // The progress display is removed in finally, so it closes on success, on a
                    // break and on an exception.
                    if (progressManager != null) progressManager.CleanProgressDisplay();
                }

            }
            return ret;
        }

        /// <summary>
        /// Reverse of CreateAlbumMakerConfiguration: copies each known subfolder of tempFolder into
        /// the live folder from configData, in the same order. Every subfolder except the sample
        /// albums one must exist; a missing one stops the process with false and no message.
        /// </summary>
        public bool CopyAlbumMakerConfiguration(string tempFolder, CommonConfigData configData, bool clearOldContent)
        {
            bool ret = false;
            // CreateDirectory creates tempFolder if needed, so only a missing subfolder below, not
            // the folder itself, ends the process.
            if (!String.IsNullOrEmpty(tempFolder) && Directory.CreateDirectory(tempFolder).Exists) ret = true;
            if (true == ret)
            {

                try
                {
                    string sourceFolderPath = string.Empty;
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Backgrounds"))))
                        {
                            // With clearOldContent the live folder is deleted first, so it ends up
                            // holding only the copied content instead of a merge.
                            if (clearOldContent && Directory.Exists(configData.BackgroundFolder)) Directory.Delete(configData.BackgroundFolder, true);
                            // m_lastError receives the displayed message text rather than
                            // exception details.
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.BackgroundFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.BackgroundFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.BackgroundFolder), ApplicationTexts.Global.Text(2) + " (Backgrounds)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Cliparts"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.ClipartFolder)) Directory.Delete(configData.ClipartFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.ClipartFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.ClipartFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.ClipartFolder), ApplicationTexts.Global.Text(2) + " (Cliparts)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Masks"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.MaskFolder)) Directory.Delete(configData.MaskFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.MaskFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.MaskFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.MaskFolder), ApplicationTexts.Global.Text(2) + " (Mask)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Effects"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.EffectFolder)) Directory.Delete(configData.EffectFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.EffectFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.EffectFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.EffectFolder), ApplicationTexts.Global.Text(2) + " (Effects)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Frames"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.FrameFolder)) Directory.Delete(configData.FrameFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.FrameFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.FrameFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.FrameFolder), ApplicationTexts.Global.Text(2) + " (Frames)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "Albums"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.AlbumFolder)) Directory.Delete(configData.AlbumFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.AlbumFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.AlbumFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.AlbumFolder), ApplicationTexts.Global.Text(2) + " (Albums)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "TemplateSets"))))
                        {
                            if (clearOldContent && Directory.Exists(configData.TemplateSetFolder)) Directory.Delete(configData.TemplateSetFolder, true);
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.TemplateSetFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.TemplateSetFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.TemplateSetFolder), ApplicationTexts.Global.Text(2) + " (TemplateSets)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                    if (true == ret)
                    {
                        m_lastError = string.Empty;
                        // Sample albums are merged into AlbumBaseFolder; this step never clears
                        // that folder, even when clearOldContent is set.
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(tempFolder, "MPR500_Albums"))))
                        {
                            if (!(ret = CopyDirectoryRecursive(sourceFolderPath, configData.AlbumBaseFolder))) { m_lastError = String.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.AlbumBaseFolder); MessageBox.Show(string.Format("{0} \"{1}\"", ApplicationTexts.Global.Text(1080), configData.AlbumBaseFolder), ApplicationTexts.Global.Text(2) + " (sample albums)", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); }
                        }
                    }
                }
                catch (Exception e)
                {
                    OnException(e);
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates a backup of the current albummaker configuration data: sample thumbnails, backgrounds, masks, cliparts, effects, frames, gallery albums, templates, mpr500.albums
        /// </summary>
        public bool BackupAlbumMakerConfiguration(ref string backupFolder, string applicationFolder, CommonConfigData configData)
        {
            // Picks an unused folder name under applicationFolder: ConfigurationBackup, then
            // ConfigurationBackup (1), ConfigurationBackup (2) and so on, returned through
            // backupFolder.
            try
            {
                string backupName = Path.Combine(applicationFolder, "ConfigurationBackup");
                int i = 0;
                backupFolder = backupName;
                while (Directory.Exists(backupFolder)) backupFolder = String.Format("{0} ({1})", backupName, ++i);
            }
            catch (Exception e)
            {
                // On failure the caller gets an empty backup path along with false.
                backupFolder = string.Empty;
                OnException(e);
                return false;
            }
            bool ret = false;

            // True because the loop above stopped on a free name; the check keeps the method from
            // writing into a folder that appeared in the meantime.
            if (ret = !Directory.Exists(backupFolder))
            {
                if ((ret = Directory.CreateDirectory(backupFolder).Exists))
                {
                    try
                    {
                        string destFolder = string.Empty;

                        if (true == ret)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Backgrounds"))).Exists))
                            {
                                // Copy results are not checked here; ret tracks only whether each
                                // destination subfolder exists, and CopyDirectoryRecursive shows
                                // its own message box on an exception.
                                CopyDirectoryRecursive(configData.BackgroundFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Cliparts"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.ClipartFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Masks"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.MaskFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Effects"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.EffectFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Frames"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.FrameFolder, destFolder);

                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "Albums"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.AlbumFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "TemplateSets"))).Exists))
                            {
                                CopyDirectoryRecursive(configData.TemplateSetFolder, destFolder);
                            }
                        }
                        if (ret == true)
                        {
                            if (true == (ret = Directory.CreateDirectory((destFolder = Path.Combine(backupFolder, "MPR500_Albums"))).Exists))
                            {
                                // Sample albums are taken from the application's startup folder,
                                // not from a folder in configData.
                                string sourceFolder = Path.Combine(OsUtils.ApplicationStartup, "MPR500_Albums");
                                CopyDirectoryRecursive(sourceFolder, destFolder);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        OnException(e);
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Restores a backup of the current albummaker configuration data: sample thumbnails, backgrounds, masks, cliparts, effects, frames, gallery albums, templates, mpr500.albums
        /// </summary>
        public bool RestoreAlbumMakerConfiguration(string backupFolder, CommonConfigData configData)
        {
            // Restores each live folder from the matching subfolder of backupFolder, in the same
            // order as the backup. The first missing subfolder or failed copy stops the process
            // and returns false, leaving earlier folders already replaced.
            bool ret = false;
            if (!String.IsNullOrEmpty(backupFolder) && Directory.Exists(backupFolder)) ret = true;
            if (true == ret)
            {
                try
                {
                    string sourceFolderPath = string.Empty;
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Backgrounds"))))
                        {
                            // Each live folder is deleted before copying, so it becomes an exact
                            // copy of the backup and nothing that was not in the backup remains.
                            if (Directory.Exists(configData.BackgroundFolder)) Directory.Delete(configData.BackgroundFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.BackgroundFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Cliparts"))))
                        {
                            if (Directory.Exists(configData.ClipartFolder)) Directory.Delete(configData.ClipartFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.ClipartFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Masks"))))
                        {
                            if (Directory.Exists(configData.MaskFolder)) Directory.Delete(configData.MaskFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.MaskFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Effects"))))
                        {
                            if (Directory.Exists(configData.EffectFolder)) Directory.Delete(configData.EffectFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.EffectFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Frames"))))
                        {
                            if (Directory.Exists(configData.FrameFolder)) Directory.Delete(configData.FrameFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.FrameFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "Albums"))))
                        {
                            if (Directory.Exists(configData.AlbumFolder)) Directory.Delete(configData.AlbumFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.AlbumFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "TemplateSets"))))
                        {
                            if (Directory.Exists(configData.TemplateSetFolder)) Directory.Delete(configData.TemplateSetFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, configData.TemplateSetFolder);
                        }
                    }
                    if (true == ret)
                    {
                        if (true == (ret = Directory.Exists(sourceFolderPath = Path.Combine(backupFolder, "MPR500_Albums"))))
                        {
                            // The destination is the sample-albums folder under the startup
                            // folder, the same place BackupAlbumMakerConfiguration reads it from.
                            string detinationFolder = Path.Combine(OsUtils.ApplicationStartup, "MPR500_Albums");
                            if (Directory.Exists(detinationFolder)) Directory.Delete(detinationFolder, true);
                            ret = CopyDirectoryRecursive(sourceFolderPath, detinationFolder);
                        }
                    }
                }
                catch (Exception e)
                {
                    OnException(e);
                    ret = false;
                }
            }
            return ret;
        }
        #region Lab_Config
        /// <summary>
        /// Copy a singe background file from the common data directory to destFolder as a low resolution file
        /// </summary>
        /// <param name="destFolder">the name of the destination folder</param>
        /// <param name="background">the bacground file's name</param>
        /// <param name="configData">CommonConfigData class containing the path to the source data</param>
        protected bool CopyBackground(string destFolder, string background, CommonConfigData configData)
        {
            // Fails without setting m_lastError when the destination folder or the source file is
            // missing; only exceptions record error text.
            bool ret = false;

            try
            {
                if (ret = (!String.IsNullOrEmpty(destFolder) && Directory.Exists(destFolder)))
                {
                    if (ret = (!String.IsNullOrEmpty(background) && File.Exists(background)))
                    {
                        // Maps the source path into the destination by text replacement. For
                        // example D:\bg\sea\a.jpg with BackgroundFolder D:\bg and destFolder
                        // T\Backgrounds gives T\Backgrounds\sea\a.jpg, keeping the subfolder.
                        string newFilePath = background.Replace(configData.BackgroundFolder, destFolder);
                        if ((ret = Directory.CreateDirectory(Path.GetDirectoryName(newFilePath)).Exists) == true)
                        {
                            // Writes a shrunk copy whose long side is at most m_maxImgSide, at
                            // JPEG quality 95.
                            ImageManipulation.CreateLowResFile(background, newFilePath, m_maxImgSide, 95);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SetLastError(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Copy backgrounds from the common data directory to destFolder as low resolution files
        /// </summary>
        /// <param name="destFolder">the name of the destination folder</param>
        /// <param name="backgrounds">an ArrayList of background names</param>
        /// <param name="configData">CommonConfigData class containing the path to the source data</param>
        protected bool CopyBackgrounds(string destFolder, ArrayList backgrounds, CommonConfigData configData, ProgressCallback progressCallback)
        {
            // Invokes the callback before each item and stops at the first failure; an empty list
            // returns true once destFolder exists.
            bool ret = false;
            try
            {
                if ((ret = (!String.IsNullOrEmpty(destFolder) && Directory.Exists(destFolder))) == true)
                {
                    for (int i = 0; i < backgrounds.Count; i++)
                    {
                        if (progressCallback != null)
                        {
                            progressCallback();
                        }
                        if ((ret = CopyBackground(destFolder, (string)backgrounds[i], configData)) == false) break;
                    }
                }
            }
            catch (Exception e)
            {

                OnException(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Copy a clipart file from the common data directory to destFolder
        /// </summary>
        /// <param name="destFolder">the name of the destination folder</param>
        /// <param name="clipart">the clipart file's name</param>
        /// <param name="configData">CommonConfigData class containing the path to the source data</param>
        protected bool CopyClipart(string destFolder, string clipart, CommonConfigData configData)
        {
            // Same path mapping as CopyBackground, but the file is copied unchanged and overwrites
            // an existing copy.
            bool ret = false;

            try 
            {
                if (ret = (!String.IsNullOrEmpty(destFolder) && Directory.Exists(destFolder)))
                {
                    if (ret = (!String.IsNullOrEmpty(clipart) && File.Exists(clipart)))
                    {
                        string newFilePath = clipart.Replace(configData.ClipartFolder, destFolder);
                        if ((ret = Directory.CreateDirectory(Path.GetDirectoryName(newFilePath)).Exists) == true)
                        {
                            File.Copy(clipart, newFilePath, true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SetLastError(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Copy cliparts from the common data directory to destFolder
        /// </summary>
        /// <param name="destFolder">the name of the destination folder</param>
        /// <param name="cliparts">an ArrayList of clipart names</param>
        /// <param name="configData">CommonConfigData class containing the path to the source data</param>
        protected bool CopyCliparts(string destFolder, ArrayList cliparts, CommonConfigData configData, ProgressCallback progressCallback)
        {

            // Same loop as CopyBackgrounds using CopyClipart; the first failure ends the loop with
            // false.
            bool ret = false;
            try
            {
                if ((ret = ((!String.IsNullOrEmpty(destFolder)) && Directory.Exists(destFolder))) == true)
                {

                    for (int i = 0; i < cliparts.Count; i++)
                    {
                        if (progressCallback != null)
                        {
                            progressCallback();
                        }
                        if ((ret = CopyClipart(destFolder, (string)cliparts[i], configData)) == false) break;
                    }
                }
            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// For each sample album, reads its album order from sampleAlbumsFolderPath and deletes
        /// SampleImage.jpg from the folder of every page except the first; an unreadable order
        /// shows a message and the album is skipped.
        /// </summary>
        protected void RemoveSampleImagesFromSampleAlbums(string sampleAlbumsFolderPath, ArrayList sampleAlbumPathNames)
        {
            for (int i = 0; i < sampleAlbumPathNames.Count; i++)
            {
                string sampleAlbumPath = (string)sampleAlbumPathNames[i];

                FileAlbumOrder fileAlbumOrder = new FileAlbumOrder();
                if (false == fileAlbumOrder.ReadAlbumOrder(sampleAlbumsFolderPath, Path.GetFileName(sampleAlbumPath), ""))
                {
                    MessageBox.Show(ApplicationTexts.Global.Text(942) + ": " + sampleAlbumPath, ApplicationTexts.Global.Text(2));
                    continue;
                }

                // Starts at index 1, so the page at index 0 keeps its sample image.
                for (int j = 1; j < fileAlbumOrder.AlbumOrder.Pages.Count; j++)
                {
                    AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)fileAlbumOrder.AlbumOrder.Pages[j];
                    string sampleImagePath = sampleAlbumsFolderPath + OsUtils.DirSepStr + Path.GetFileName(sampleAlbumPath) + OsUtils.DirSepStr + page.Name + OsUtils.DirSepStr + "SampleImage.jpg";
                    // File.Delete does not throw when the file is absent, so pages without a
                    // sample image are fine.
                    File.Delete(sampleImagePath);
                }
            }
        }

        /// <summary>
        /// Creates baseTo when needed and copies each listed album folder into it under the album's
        /// own folder name; the first failed copy returns false.
        /// </summary>
        protected bool CopySampleAlbums(string baseTo, ArrayList sampleAlbumPathNames)
        {
            if (false == Directory.Exists(baseTo))
                Directory.CreateDirectory(baseTo);

            // copy the sample managed albums from other directory
            for (int i = 0; i < sampleAlbumPathNames.Count; i++)
            {
                string from = (string)sampleAlbumPathNames[i];
                string to = baseTo + OsUtils.DirSepStr + Path.GetFileName((string)sampleAlbumPathNames[i]);

                if (false == FileSupport.CopyDirectory(from, to))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds sample images for frames, then packages, then special photos, updating the dialog
        /// title before each group; any group that returns false ends the process at once, and the
        /// dialog is closed in every path.
        /// </summary>
        public bool CreateSampleImages(string sampleImagePath, 
                                       string framesFolder, string packagesFolder,
                                       string specialsFolder, string effectsFolder, bool showProgress)
        {
            ProgressDlg dlg = null;
            if (showProgress)
            {
                dlg = new ProgressDlg();
                dlg.Show();
            }

            if (showProgress) dlg.Text = ApplicationTexts.Global.Text(1510);
            // Frames are both the templates processed and the frames base folder, hence
            // framesFolder twice.
            if (false == CreateTemplateSampleImages(sampleImagePath, framesFolder, framesFolder, effectsFolder, TemplateSingleTypes.Frame, dlg))
                return FinishCreateSampleImages(dlg, false);

            if (showProgress) dlg.Text = ApplicationTexts.Global.Text(414);
            if (false == CreateTemplateSampleImages(sampleImagePath, packagesFolder, framesFolder, effectsFolder, TemplateSingleTypes.Package, dlg))
                return FinishCreateSampleImages(dlg, false);

            if (showProgress) dlg.Text = ApplicationTexts.Global.Text(415);
            if (false == CreateTemplateSampleImages(sampleImagePath, specialsFolder, framesFolder, effectsFolder, TemplateSingleTypes.Special, dlg))
                return FinishCreateSampleImages(dlg, false);

            return FinishCreateSampleImages(dlg, true);
        }

        /// <summary>
        /// Wraps the callback overload with a progress display and a wait cursor. Exceptions are
        /// shown, not thrown, and the method returns true in every case, so failures appear only as
        /// message boxes.
        /// </summary>
        public bool CreateAlbumSampleImages(string sampleImagePath, string templateSetSamplePath,
                                            string framesFolder, string effectsFolder, string templateSetsFolder, string bacgroundsFolder, string masksFolder, string clipartsFolder,
                                            bool showProgress)
        {
            Application.UseWaitCursor = true;
            ProgressManager progressManager = null;
            try
            {
                if (showProgress)
                {
                    int progressCount = 0;
                    // The count is the frame folders plus every template folder two levels below
                    // templateSetsFolder, matching the one callback per folder in the other
                    // overload.
                    if (!String.IsNullOrEmpty(framesFolder) && Directory.Exists(framesFolder)) progressCount += Directory.GetDirectories(framesFolder).Length;
                    if (!String.IsNullOrEmpty(templateSetsFolder) && Directory.Exists(templateSetsFolder))
                    {
                        string[] groupFolderPaths = Directory.GetDirectories(templateSetsFolder);
                        for (int i = 0; i < groupFolderPaths.Length; i++)
                        {
                            progressCount += Directory.GetDirectories(groupFolderPaths[i]).Length;
                        }
                    }
                    if (progressCount > 0)
                    {
                        string progressText = string.Empty;
                        // Falls back to a fixed English text when the text table is not available.
                        try { progressText = ApplicationTexts.Global.Text(965); }
                        catch { progressText = "Initializing configuration (this process may take a few minutes to complete)..."; }
                        bool rightToLeft = false;
                        try { rightToLeft = ApplicationTexts.Global.RightToLeft; }
                        catch { rightToLeft = false; }
                        progressManager = new ProgressManager();
                        progressManager.InitProgressDisplay(0, progressCount, 1, progressText, !rightToLeft);
                    }
                }
                // The delegate captures progressManager, which stays null when the count is zero;
                // in that case there are no folders to visit, so no callback runs and the null is
                // never reached.
                ProgressCallback progress = null; if (showProgress) { if (null == progress) progress = delegate() { progressManager.UpdateProgress(); }; }
                CreateAlbumSampleImages(sampleImagePath, templateSetSamplePath,
                                        framesFolder, effectsFolder, templateSetsFolder,
                                        bacgroundsFolder, masksFolder, clipartsFolder,
                                        (showProgress) ? progress : null);
            }
            catch (Exception e) { OnException(e); }
            finally
            {
                if (progressManager != null) progressManager.CleanProgressDisplay();
            }
            Application.UseWaitCursor = false;
            return true;
        }

        /// <summary>
        /// Renders a missing SampleImage.jpg for every frame folder and every template folder two
        /// levels below templateSetsFolder; existing samples are kept. A failed item gets a message
        /// on its own background thread, so the loop continues without waiting for the user.
        /// Returns true even when items fail.
        /// </summary>
        public bool CreateAlbumSampleImages(string sampleImagePath, string templateSetSamplePath,
                                            string framesFolder, string effectsFolder, string templateSetsFolder, string bacgroundsFolder, string masksFolder, string clipartsFolder,
                                            ProgressCallback progressCallback)
        {
            Application.UseWaitCursor = true;

            try
            {
                // One ImageManipulation is reused for every image, each call replacing its current
                // image.
                ImageManipulation imageManipulation = new ImageManipulation();

                if (!String.IsNullOrEmpty(framesFolder) && Directory.Exists(framesFolder))
                {
                    string[] framesPath = Directory.GetDirectories(framesFolder);
                    for (int i = 0; i < framesPath.Length; i++)
                    {
                        if (progressCallback != null) progressCallback();
                        string imageFilePath = Path.Combine(framesPath[i], "SampleImage.jpg");
                        // A sample that already exists is never regenerated, so deleting
                        // SampleImage.jpg is how a maintainer forces a rebuild.
                        if (!File.Exists(imageFilePath))
                        {
                            if (!CreateFrameSampleImage(imageManipulation, framesPath[i], sampleImagePath))
                            {
                                string albumTemplate = framesPath[i];
                                // The message box runs on its own thread so the loop keeps
                                // rendering while it is open; albumTemplate is a fresh local per
                                // failure, so each thread shows its own path.
                                Thread thread = new Thread(delegate()
                                {
                                    MessageBox.Show(String.Format("{0}\r\n{1}", ApplicationTexts.Global.Text(53606), albumTemplate), ApplicationTexts.Global.Text(53605),
                                                                  MessageBoxButtons.OK,
                                                                  MessageBoxIcon.Hand,
                                                                  MessageBoxDefaultButton.Button1,
                                                                  MessageBoxOptions.ServiceNotification);
                                }
                                );
                                // Background threads do not keep the process alive after the main
                                // thread exits.
                                thread.IsBackground = true;
                                m_buildThreadPool.Add(thread);
                                thread.Start();
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(templateSetsFolder) && Directory.Exists(templateSetsFolder))
                {
                    System.Drawing.Bitmap sampleImage = null;
                    // The same sample picture is loaded once for all template sets; if it cannot
                    // be loaded, the whole template-set pass is skipped.
                    if (null != (sampleImage = LoadImage(templateSetSamplePath)))
                    {
                        if (imageManipulation.SetImage(sampleImage))
                        {
                            string[] groupFolderPaths = Directory.GetDirectories(templateSetsFolder);
                            for (int i = 0; i < groupFolderPaths.Length; i++)
                            {
                                string[] templateFolderPaths = Directory.GetDirectories(groupFolderPaths[i]);
                                for (int j = 0; j < templateFolderPaths.Length; j++)
                                {
                                    if (progressCallback != null) progressCallback();
                                    string imageFilePath = Path.Combine(templateFolderPaths[j], "SampleImage.jpg");
                                    if (!File.Exists(imageFilePath))
                                    {
                                        // CreateTemplateSetSampleImage applies the template to
                                        // templateSetSamplePath and saves the result into the
                                        // template folder.
                                        if (!CreateTemplateSetSampleImage(imageManipulation, templateFolderPaths[j], templateSetSamplePath, framesFolder, effectsFolder, bacgroundsFolder, masksFolder, clipartsFolder))
                                        {
                                            string albumTemplate = templateFolderPaths[j];
                                            Thread thread = new Thread(delegate()
                                                     {
                                                         MessageBox.Show(String.Format("{0}\r\n{1}", ApplicationTexts.Global.Text(53606), albumTemplate), ApplicationTexts.Global.Text(53605),
                                                                         MessageBoxButtons.OK,
                                                                         MessageBoxIcon.Hand,
                                                                         MessageBoxDefaultButton.Button1,
                                                                         MessageBoxOptions.ServiceNotification);
                                                     }
                                            );
                                            thread.IsBackground = true;
                                            m_buildThreadPool.Add(thread);
                                            thread.Start();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Disposal happens only on the normal path; an exception jumps to the catch and
                // skips it.
                imageManipulation.Dispose();
            }
            catch (Exception e) { OnException(e); }

            Application.UseWaitCursor = false;
            return true;
        }

        /// <summary>
        /// Returns a Bitmap copy of the file or null when the file is missing or cannot be decoded,
        /// showing the error in the second case.
        /// </summary>
        private Bitmap LoadImage(string imagePath)
        {
            Bitmap ret = null;
            try
            {
                if (File.Exists(imagePath))
                {
                    System.IO.FileStream fs = null;
                    if (null != (fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read)))
                    {
                        try
                        {
                            // Image.FromStream needs its stream open for the image's lifetime, so
                            // the decoded image is copied into a new Bitmap, which allows the
                            // stream to be closed right after.
                            using (Image decoded = Image.FromStream(fs))
                                ret = new Bitmap(decoded);
                        }
                        finally
                        {
                            fs.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ret = null;
                OnException(e);
            }

            return ret;
        }

        /// <summary>
        /// Renders a frame's preview: loads the frame's own background sample named in its .pck
        /// file, fits it inside the sample bounds, applies the frame and saves SampleImage.jpg in
        /// the frame folder. Any failure or exception returns false without a message.
        /// </summary>
        private bool CreateFrameSampleImage(ImageManipulation imageManipulation, string framePath, string sampleImagePath)
        {
            bool retVal = false;
            try
            {
                if (retVal = (!String.IsNullOrEmpty(framePath) && Directory.Exists(framePath)))
                {
                    int maxWidth = m_sampleMaxWidth;
                    int maxHeight = m_sampleMaxHeight;

                    System.Drawing.Bitmap bgImage = null;
                    // The border frame, matched ignoring case, is skipped, and the method still
                    // returns true from the folder check.
                    if (0 != string.Compare(Path.GetFileName(framePath), FrameData.BORDER_FRAME_NAME, true, CultureInfo.InvariantCulture))
                    {
                        // Each frame folder holds a template named after the folder, so folder
                        // Gold gives Gold\Gold.pck.
                        string pckFilePath = Path.Combine(framePath, Path.ChangeExtension(Path.GetFileName(framePath), ".pck"));
                        if (retVal = File.Exists(pckFilePath))
                        {
                            TemplateFileSingle template = new TemplateFileSingle();
                            if (retVal = template.ReadTemplate(pckFilePath))
                            {
                                if (retVal = (null != (bgImage = LoadImage(Path.Combine(framePath, template.BgElement.SampleFilename)))))
                                {
                                    // Fits the image in the bounds while keeping its shape. A
                                    // 300x200 image gives ratio 1.5 and size 200x133. A 200x300
                                    // image first gives height 300, which is over 200, so height
                                    // becomes 200 and width int(133.83) = 133.
                                    double aspectRatio = bgImage.Width / (double)bgImage.Height;
                                    maxWidth = m_sampleMaxWidth;
                                    if ((maxHeight = (int)(maxWidth / aspectRatio + .5)) > m_sampleMaxHeight)
                                        maxWidth = (int)Math.Min((int)((maxHeight = m_sampleMaxHeight) * aspectRatio + .5), m_sampleMaxWidth);
                                    if (retVal = imageManipulation.SetImage(bgImage))
                                    {
                                        // The frame is looked up by folder name inside its parent
                                        // folder, with 0 and false as fixed extra arguments.
                                        if (retVal = imageManipulation.ApplyFrame(maxWidth, maxHeight, Path.GetFileName(framePath), Path.GetDirectoryName(framePath), 0, false))
                                        {
                                            retVal = imageManipulation.SaveImage(Path.Combine(framePath, "SampleImage.jpg"), 95);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Renders one template set's preview by applying its .pck to the sample picture within the
        /// sample bounds, passing all asset folders so the template can find its resources, then
        /// saves SampleImage.jpg at quality 95.
        /// </summary>
        private bool CreateTemplateSetSampleImage(ImageManipulation imageManipulation, string templateSetPath, string sampleImagePath,
                                                  string framesFolder, string effectsFolder, string backgroundsFolder, string maskFolder, string clipartFolder)
        {
            bool retVal = false;
            try
            {
                if (retVal = (!String.IsNullOrEmpty(templateSetPath) && Directory.Exists(templateSetPath)))
                {

                    // As with frames, the template file takes the folder's name with a .pck
                    // extension.
                    string pckFilePath = Path.Combine(templateSetPath, Path.ChangeExtension(Path.GetFileName(templateSetPath), ".pck"));
                    if (retVal = File.Exists(pckFilePath))
                    {
                        
                        if (retVal = imageManipulation.ApplyTemplate(m_sampleMaxWidth, m_sampleMaxHeight, pckFilePath, sampleImagePath, "", "", framesFolder, effectsFolder, backgroundsFolder, maskFolder, clipartFolder, 4))
                        {
                            retVal = imageManipulation.SaveImage(Path.Combine(templateSetPath, "SampleImage.jpg"), 95);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                retVal = false;
                // Unlike CreateFrameSampleImage, exceptions here are shown before returning false.
                OnException(e);
            }
            return retVal;
        }

        /// <summary>
        /// Hides and disposes the dialog when there is one and passes ret through, so callers can
        /// end with a single return statement.
        /// </summary>
        public bool FinishCreateSampleImages(ProgressDlg dlg, bool ret)
        {
            if (dlg != null)
            {
                dlg.Hide();
                dlg.Dispose();
            }
            return ret;
        }
        
        /// <summary>
        /// Renders SampleImage.jpg for every subfolder of baseFolder: frames use the background
        /// sample from their .pck, while packages and specials apply their template to
        /// sampleImagePath. A template that cannot be read or loaded is skipped, while an exception
        /// from applying it returns false at once.
        /// </summary>
        public bool CreateTemplateSampleImages(string sampleImagePath, string baseFolder, string framesBaseFolder, string effectsBaseFolder, TemplateSingleTypes templateType, ProgressDlg dlg)
        {
            ImageManipulation im = new ImageManipulation();
            string[] folders = Directory.GetDirectories(baseFolder);

            if(dlg!=null)
            {
                // The bar maximum is one more than the folder count, and each folder sets the
                // value to its position plus one.
                dlg.progressBar.Maximum=folders.Length+1;
                dlg.Text=ApplicationTexts.Global.Text(965);
            }

            for (int i = 0; i < folders.Length; i++)
            {
                if (dlg != null)
                    dlg.progressBar.Value=i+1;

                string folderPath = Path.GetFileName(folders[i]);
                // Template path built from the folder name, for example Pkg1\Pkg1.pck.
                string pckFile = folders[i] + OsUtils.DirSepStr + folderPath + ".pck";
                string sampleImageFile = sampleImagePath;
                int maxWidth = 200;
                int maxHeight = 200;

                if (templateType == TemplateSingleTypes.Frame)
                {
                    // The border frame is skipped, ignoring case.
                    if (0 == string.Compare(folderPath, FrameData.BORDER_FRAME_NAME, true, CultureInfo.InvariantCulture)) 
                        continue;

                    TemplateFileSingle tf = new TemplateFileSingle();
                    if (false == tf.ReadTemplate(pckFile))
                    {
                        MessageBox.Show(ApplicationTexts.Global.Text(942) + ": " + pckFile, ApplicationTexts.Global.Text(2));
                        continue;
                    }

                    Bitmap sampleImage = null;
                    try
                    {
                        // For frames, the sample picture comes from the template's own background
                        // file, replacing the shared sample.
                        sampleImageFile = folders[i] + OsUtils.DirSepStr + tf.BgElement.SampleFilename;
                        using (FileStream fs = new FileStream(sampleImageFile, FileMode.Open, FileAccess.Read))
                        using (Image decoded = Image.FromStream(fs))
                            sampleImage = new Bitmap(decoded);
                    }
                    catch (Exception e)
                    {
                        OnException(e);
                        continue;
                    }

                    // Width stays at 200 and height follows the picture's shape; a 400 wide, 600
                    // high picture gives 600 / 400 * 200 = 300.
                    maxHeight = (int)((double)sampleImage.Height / (double)sampleImage.Width * maxWidth);
                    im.SetImage(sampleImage);
                }
                else
                {
                    // Packages and specials start with no image, since the template supplies the
                    // picture through the sample file passed below.
                    im.SetImage(null);
                }
                try
                {

                    if (templateType == TemplateSingleTypes.Frame)
                    {
                        im.ApplyFrame(maxWidth, maxHeight, folderPath, baseFolder, 0, false);
                    }
                    else
                    {
                        // Packages pass 3 and specials pass 4 as the last argument; background,
                        // mask and clipart folders are passed empty.
                        im.ApplyTemplate(
                            maxWidth, maxHeight,
                            pckFile,
                            sampleImageFile,
                            "", "",
                            framesBaseFolder,
                            effectsBaseFolder,
                            string.Empty,
                            string.Empty,
                            string.Empty, 
                            templateType == TemplateSingleTypes.Package ? 3 : 4);
                    }
                }
                catch (Exception)
                {
                    // An exception from applying a template ends the whole run with false, leaving
                    // later folders unprocessed.
                    return false;
                }

                // Saved at quality 100, unlike the quality 95 used by the other sample methods; a
                // failed save only shows a message.
                if (false == im.SaveImage(folders[i] + @"\SampleImage.jpg", 100))
                {
                    MessageBox.Show(ApplicationTexts.Global.Text(943) + ": " + folders[i] + @"\SampleImage.jpg",ApplicationTexts.Global.Text(2));
                }
                im.Dispose();

            }
            return true;
        }

        /// <summary>
        /// Convenience overload that writes the [COMMON] section with no customer version
        /// overrides.
        /// </summary>
        private bool WriteCommonCofigData(StreamWriter writer)
        {
            return WriteCommonCofigData(writer, null);
        }

        /// <summary>
        /// Writes the [COMMON] section from the stored config. A customerVersionConfig can replace
        /// the currency, drops SHIPMENT and DEFAULT_PAPER_SURFACE, and may supply FTP settings from
        /// that configuration's update manager file. Any exception, including a null password,
        /// returns false.
        /// </summary>
        private bool WriteCommonCofigData(StreamWriter writer, CustomerVersionConfig customerVersionConfig)
        {
            bool ret;
            try 
            {
                if (ret = (m_commonConfigDataReader != null))
                {

                    CommonConfigData configData = new CommonConfigData();
                    if (ret = m_commonConfigDataReader.ReadConfig(configData))
                    {
                        FTPSettings settings = null;
                        if (customerVersionConfig != null)
                        {
                            // Locates the customer configuration's folder so its UpdateManager.ini
                            // can provide the FTP settings; if that file cannot be read, settings
                            // stays null and the stored FTP values are used.
                            ConfigurationConfig configuration = ConfigurationConfig.LoadConfiguration(customerVersionConfig.Config, configData);
                            TelbeLia.Files.UpdateManagerConfig config = new TelbeLia.Files.UpdateManagerConfig(System.IO.Path.Combine(configuration.ConfigurationFolder, "UpdateManager.ini"));
                            if (config.ReadLocalConfig())
                            {
                                settings = config.GetFTPSettings();
                            }
                        }

                        writer.WriteLine("[COMMON]");
                        writer.WriteLine("UNIT=" + (configData.Unit == UnitTypes.Cm ? "Cm" : "Inch"));
                        // The customer currency is used only when it is not empty.
                        if ((customerVersionConfig == null) || (string.IsNullOrEmpty(customerVersionConfig.Currency)))
                        {
                            writer.WriteLine("CURRENCY = " + configData.Currency);
                        }
                        else
                        {
                            writer.WriteLine("CURRENCY =" + customerVersionConfig.Currency);
                        }
                        // For customer versions these two keys are left out, so a reader of the
                        // file keeps whatever values its CommonConfigData already had.
                        if (customerVersionConfig == null)
                        {
                            writer.WriteLine("SHIPMENT=" + (configData.SupportShipment ? "True" : "False"));
                            writer.WriteLine("DEFAULT_PAPER_SURFACE=" + (int)configData.DefaultPaperSurface);
                        }
                        if (settings == null)
                        {
                            writer.WriteLine("FTP_ADDRESS=" + configData.FtpAddress);
                            writer.WriteLine("FTP_PORT=" + configData.FtpPort);
                            writer.WriteLine("FTP_USER=" + configData.FtpUser);
                            // Passwords are shifted by HandleProtectedPwd before writing;
                            // ReadLabConfigProfile reverses the shift.
                            writer.WriteLine("FTP_PWD=" + HandleProtectedPwd(configData.FtpPwd, true));
                            writer.WriteLine("FTP_ORDERS_DIR=" + configData.FtpOrdersDir);
                            writer.WriteLine("FTP_ALBUM_ORDERS_DIR=" + configData.FtpAlbumOrdersDir);
                            writer.WriteLine("FTP_CONFIG_DIR=" + configData.FtpConfigDir);
                            writer.WriteLine("FTP_USE_RELATIVE_PATH=" + (configData.FtpUseRelativePath ? "1" : "0"));
                        }
                        else
                        {
                            writer.WriteLine("FTP_ADDRESS=" + settings.FTPHost);
                            writer.WriteLine("FTP_PORT=" + settings.FTPPort);
                            writer.WriteLine("FTP_USER=" + settings.FTPUserName);
                            writer.WriteLine("FTP_PWD=" + HandleProtectedPwd(settings.FTPPassword, true));
                            // The order directories are written empty when the FTP settings come
                            // from the update manager config.
                            writer.WriteLine("FTP_ORDERS_DIR=");
                            writer.WriteLine("FTP_ALBUM_ORDERS_DIR=");
                            writer.WriteLine("FTP_CONFIG_DIR=" + settings.FTPWorkDir);
                            writer.WriteLine("FTP_USE_RELATIVE_PATH=" + (settings.FTPUseRelativePath ? "1" : "0"));

                        }
                        writer.WriteLine("SENT_PIC_DPI=" + configData.SentPicDPI);
                        writer.WriteLine("SENT_LOW_PIC_DPI=" + configData.LowDPI);
                        writer.WriteLine("SENT_MEDIUM_PIC_DPI=" + configData.MediumDPI);
                        writer.WriteLine("SENT_PIC_JPG_COMP=" + configData.SentPicJpgCompression);
                        // The zip password is shifted the same way as the FTP password.
                        writer.WriteLine("ZIP_PASSWORD=" + HandleProtectedPwd(configData.ZipPassword, true));
                        PhotoLabData photolab = new PhotoLabData();

                        m_contactDataReader.ReadPhotoLab(photolab);
                        // ReadLabConfigProfile has no branch for this key, so it is ignored when
                        // the profile is read back.
                        writer.WriteLine("MAIN_LAB_NAME="+photolab.Company);
                        writer.WriteLine("[END_COMMON]");
                        writer.WriteLine("");
                    }
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Shifts each character by its index plus 10, up when protecting and down when restoring,
        /// so the two calls invert each other. For example ab protected becomes km: 97 + 0 + 10 =
        /// 107 and 98 + 1 + 10 = 109. A null input throws.
        /// </summary>
        public static string HandleProtectedPwd(string originalPwd, bool protectPwd)
        {
            string pwd = "";
            for (int i = 0; i < originalPwd.Length; i++)
            {
                char c = originalPwd[i];
                int newCharValue = (int)c;
                if (protectPwd)
                    newCharValue = newCharValue + i + 10;
                else
                    newCharValue = newCharValue - i - 10;
                // The cast runs unchecked, so values outside the char range wrap modulo 65536; the
                // wrap is the same in both directions, so a protect followed by a restore still
                // gives the original text.
                c = (char)newCharValue;
                pwd = pwd + c;
            }
            return pwd;
        }

        /// <summary>
        /// Writes the [PHOTO_LAB] section from the database lab contact, replaced by the customer's
        /// owner details when the version is custom and an owner exists.
        /// </summary>
        private bool WritePhotoLabData(StreamWriter writer, CustomerVersionConfig customerVersionConfig)
        {
            bool ret;
            try 
            {
                if (ret = (m_contactDataReader != null))
                {
                    PhotoLabData photoLabData = new PhotoLabData();
                    // When the lab contact cannot be read, nothing is written and ret stays true,
                    // so the profile continues without this section.
                    if (m_contactDataReader.ReadPhotoLab(photoLabData))
                    {
                        if (customerVersionConfig != null)
                        {
                            if (customerVersionConfig.Ownership == CustomerVersionConfig.VersionOwnership.Custom)
                            {
                                if (customerVersionConfig.Owner != null)
                                {
                                    // CopyTo overwrites the lab data with the custom owner's
                                    // details before they are written.
                                    customerVersionConfig.Owner.CopyTo(photoLabData);
                                }
                            }
                        }
                        writer.WriteLine("[PHOTO_LAB]");
                        ContactDetailsFile.WriteContactData(writer, photoLabData, false, false);
                        writer.WriteLine("[END_PHOTO_LAB]");
                        writer.WriteLine("");
                    }
                }
            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }
            
        /// <summary>
        /// Writes one output set block. The line order must stay WIDTH, HEIGHT, PAPER_TYPE,
        /// CM_DISPLAY, INCH_DISPLAY, because ReadLabConfigProfile reads the four lines after WIDTH
        /// by position. CultureSupport formats the sizes.
        /// </summary>
        private void WriteOutputset(StreamWriter writer, OutputSetData outputSet, PaperSurfaces surface)
        {
            writer.WriteLine("WIDTH=" + CultureSupport.FromDouble(outputSet.Width));
            writer.WriteLine("HEIGHT=" + CultureSupport.FromDouble(outputSet.Height));
            writer.WriteLine("PAPER_TYPE=" + ((int)surface).ToString());
            writer.WriteLine("CM_DISPLAY=" + outputSet.CmDisplay);
            writer.WriteLine("INCH_DISPLAY=" + outputSet.InchDisplay);
            writer.WriteLine(string.Empty);
        }

        /// <summary>
        /// Writes [OUTPUT_SETS] with one block per supported paper surface of each non-package
        /// output set. The blocks of one set are written next to each other, which lets the reader
        /// merge them back into one set with several surface flags.
        /// </summary>
        private bool WritePricesData(StreamWriter writer)
        {
            bool ret = false;
            try
            {
                // The header and end marker are written even when the reader is null, so the
                // section is always present, though it may be empty.
                writer.WriteLine("[OUTPUT_SETS]");
                if (ret = (m_outputSetsDataReader != null))
                {
                    ArrayList outputsets = new ArrayList();
                    ArrayList papers_null = new ArrayList();

                    m_outputSetsDataReader.ReadOutputSets(outputsets);
                    int i = 0;
                    while (i < outputsets.Count)
                    {
                        OutputSetData outputset = (OutputSetData)outputsets[i];

                        // Package output sets are left out of the profile.
                        if (outputset.OutputType == OutputTypes.Package) 
                        { 
                            i++; 
                            continue; 
                        }
                        
                        papers_null.Clear();
                        // The list holds one flag per surface, indexed by PaperSurfaces value, and
                        // is cleared before each set so flags do not carry over.
                        m_outputSetsDataReader.ReadOutputSetPapers(outputset.ID, papers_null);
                        for (int j = 0; j < papers_null.Count; j++)
                        {
                            if ((bool)papers_null[j] == true)
                                WriteOutputset(writer, outputset, (PaperSurfaces)j);
                        }
                        i++;
                    }
                }
                writer.WriteLine("[END_OUTPUT_SETS]");

            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Creates or overwrites fileName in UTF-16 and writes the enabled sections in order:
        /// common, photo lab, output sets. A disabled section counts as success; the first enabled
        /// section that fails stops the later ones and makes the result false.
        /// </summary>
        public bool MakeLabConfigProfile(string fileName, CustomerVersionConfig customerVersionConfig, bool writeCommonCofigData, bool writePhotoLabData, bool writePricesData)
        {
            bool ret =false;
            try
            {
                StreamWriter writer = new StreamWriter(fileName, false, Encoding.Unicode);
                // The nested assignments run each writer only when everything before it succeeded.
                if (ret = ((false == writeCommonCofigData) || (WriteCommonCofigData(writer, customerVersionConfig))))
                    if (ret = ((false == writePhotoLabData) || (WritePhotoLabData(writer, customerVersionConfig))))
                        ret = ((false == writePricesData) || (WritePricesData(writer)));

                writer.Close();

            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Writes all three sections with the given customer overrides; configFtpFolder is not
        /// passed on.
        /// </summary>
        public bool MakeLabConfigProfile(string fileName, string configFtpFolder, CustomerVersionConfig customerVersionConfig)
        {
            return (MakeLabConfigProfile(fileName, customerVersionConfig, true, true, true));
        }

        public bool MakeLabConfigProfile(string fileName, string configFtpFolder)
        {
            return (MakeLabConfigProfile(fileName, null, true, true, true));
        }

        /// <summary>
        /// Writes all three sections with no customer overrides.
        /// </summary>
        public bool MakeLabConfigProfile(string fileName)
        {
            return (MakeLabConfigProfile(fileName, null, true, true, true));
        }


        /// <summary>
        /// Gathers all combos into one list and saves them: first the general combos with an empty
        /// customer number, then each customer's own combos tagged with that customer's number.
        /// Each combo item is given a display name: the output set's centimetre label for pictures,
        /// or the template name for packages and special photos.
        /// </summary>
        protected bool CreateCombosFile(string fileName)
        {
            DBSegment segment = new DBSegment(m_database.Handle);
            DBOutputSet outputset = new DBOutputSet(m_database.Handle);
            OutputSetData outputsetData = new OutputSetData();
            TemplateData templateData = new TemplateData();
            ArrayList combos = new ArrayList();

            DBContact contactDb = new DBContact(m_database.Handle);
            ArrayList customers = new ArrayList();
            contactDb.ReadCustomers(customers);

            // Runs one pass more than the customer count; pass 0 reads the combos not tied to a
            // customer, using group id 0.
            for (int i = 0; i < customers.Count + 1; ++i)
            {
                CustomerData customer = null;
                long customerGroupId = 0;
                if (i > 0)
                {
                    customer = (CustomerData)customers[i - 1];
                    customerGroupId = customer.ID;
                }

                ArrayList customerCombos = new ArrayList();
                // Reads combos for segment 0 and the given customer id, appending them to
                // customerCombos.
                segment.ReadCombos(0, customerGroupId, customerCombos);

                for (int j = 0; j < customerCombos.Count; j++)
                {
                    SegmentComboData combo = (SegmentComboData)customerCombos[j];
                    combos.Add(combo);

                    if (i > 0) 
                        combo.CustomerNumber = customer.Number;
                    else
                        combo.CustomerNumber = "";

                    segment.ReadComboItems(combo.ID, combo.Items);

                    for (int k = 0; k < combo.Items.Count; k++)
                    {
                        SegmentComboItemData comboItem = (SegmentComboItemData)combo.Items[k];
                        if (comboItem.PrintType == OutputTypes.Pictures)
                        {
                            // One OutputSetData is reused for every lookup; only its string label
                            // is copied to the item, so reuse does not link items together.
                            outputsetData.ID = comboItem.DetailsId;
                            outputset.ReadOutputSet(outputsetData);
                            comboItem.CmDisplay = outputsetData.CmDisplay;
                        }
                        else if (comboItem.PrintType == OutputTypes.Package || comboItem.PrintType == OutputTypes.Special)
                        {
                            DBTemplate template = null;
                            // The DB class is chosen by item type; both give TemplateData with the
                            // template's name.
                            if (comboItem.PrintType == OutputTypes.Package)
                                template = new DBPackage(m_database.Handle);
                            else
                                template = new DBSpecialPhoto(m_database.Handle);

                            templateData.ID = comboItem.DetailsId;
                            template.ReadTemplate(templateData);
                            comboItem.TemplateName = templateData.Name;
                        }
                    }

                }
            }
            return (SegmentComboFile.SaveCombosToFile(fileName, combos));
        }

        /// <summary>
        /// Copies every frame listed in the database from the configured frames folder into
        /// destFolder, creating it if needed. CopyFrame's result is not checked, so ret reflects
        /// only whether destFolder exists.
        /// </summary>
        private bool CopyFrames(string destFolder)
        {
            bool ret = false;
            if (ret = (m_commonConfigDataReader != null && m_framesDataReader != null && m_commonConfigDataReader != null))
            {
                try
                {
                    if (false == (ret = Directory.Exists(destFolder)))
                        ret = Directory.CreateDirectory(destFolder).Exists;
                    if (ret == true)
                    {
                        CommonConfigData configData = new CommonConfigData();
                        if (m_commonConfigDataReader.ReadConfig(configData))
                        {
                            ArrayList frames = new ArrayList();
                            m_framesDataReader.ReadFrames(frames);
                            foreach (TemplateSingleData frame in frames)
                                CopyFrame(frame.Name, configData.FrameFolder, destFolder);
                        }
                    }
                }
                catch (Exception e)
                {
                    OnException(e);
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies every subfolder of framesFolder as a frame; the first frame that fails returns
        /// false.
        /// </summary>
        private bool CopyFrames(string destFolder, string framesFolder)
        {
            string[] framesPath = Directory.GetDirectories(framesFolder);
            for (int i = 0; i < framesPath.Length; i++)
            {
                string folder = Path.GetFileNameWithoutExtension(framesPath[i]);
                if (false == CopyFrame(folder, framesFolder, destFolder)) return false;
            }
            return true;
        }

        /// <summary>
        /// Copies package templates listed in the database; see CopyTemplates for the filter and
        /// image shrinking.
        /// </summary>
        private bool CopyPackages(string destFolder, string templatesFolder)
        {
            ArrayList templates = new ArrayList();
            DBPackage dbPackages = new DBPackage(m_database.Handle);
            dbPackages.ReadTemplates(templates);

            return CopyTemplates(destFolder, templatesFolder, templates);
        }

        /// <summary>
        /// Same as CopyPackages but for special-photo templates.
        /// </summary>
        private bool CopySpecialPhotos(string destFolder, string templatesFolder)
        {
            ArrayList templates = new ArrayList();
            DBSpecialPhoto dbSpecials = new DBSpecialPhoto(m_database.Handle);
            dbSpecials.ReadTemplates(templates);

            return CopyTemplates(destFolder, templatesFolder, templates);
        }

        /// <summary>
        /// Copies each template set folder, deletes every SampleImage.jpg that
        /// FileSupport.GetDirectoryFiles returns for it, then shrinks the JPEG, TIFF and PNG files
        /// at the top of the copied folder in place. A failed folder copy returns false; delete
        /// errors are shown but do not stop the loop.
        /// </summary>
        private bool CopyTemplateSets(string destFolder, string templateSetsFolder)
        {
            string[] templatesPath = Directory.GetDirectories(templateSetsFolder);
            for (int i = 0; i < templatesPath.Length; i++)
            {
                string folder = Path.GetFileNameWithoutExtension(templatesPath[i]);
                if (false == FileSupport.CopyDirectory(templateSetsFolder + OsUtils.DirSepStr + folder, destFolder + OsUtils.DirSepStr + folder, true))
                    return false;

                ArrayList sampleImages = FileSupport.GetDirectoryFiles(destFolder + OsUtils.DirSepStr + folder, "SampleImage.jpg", true);
                int j = 0;
                while (j < sampleImages.Count)
                {
                    try 
                    {
                        if (File.Exists((string)sampleImages[j]))
                            File.Delete((string)sampleImages[j]);
                    }
                    catch (Exception e)
                    {
                        OnException(e);
                    }
                    j++;
                }

                // Only files directly in the copied folder are shrunk; files in its subfolders
                // keep their size.
                string[] files = Directory.GetFiles(destFolder + OsUtils.DirSepStr + folder);
                for (j = 0; j < files.Length; j++)
                {
                    string filePath = files[j];
                    string fileExt = Path.GetExtension(filePath);
                    if (0 == string.Compare(fileExt, ".jpg", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".jpeg", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".tif", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".tiff", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".png", true, CultureInfo.InvariantCulture))
                    {
                        // Source and target are the same path, so the image is replaced by its
                        // shrunk version, long side at most LOW_RES_LONG_SIDE at quality 95.
                        ImageManipulation.CreateLowResFile(filePath, filePath, LOW_RES_LONG_SIDE, 95);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method copies a directory and its containing files recursively to another directory
        /// </summary>
        /// <param name="srcDir">The source directory full path</param>
        /// <param name="dstDir">The destination directory full path</param>
        private static bool CopyDirectoryRecursive(string srcDir, string dstDir, AllowCopyDirectory allowCopyDirectory, AllowCopyFile allowCopyFile)
        {
            // Copies srcDir into dstDir, creating dstDir when missing and overwriting existing
            // files. Null filters allow everything; a rejected directory or file is skipped
            // without counting as failure. The first failed item stops the copy with false. An
            // empty path or a missing srcDir returns false with no message, while exceptions are
            // shown.
            bool ret = false;
            try
            {
                if (ret = (!String.IsNullOrEmpty(srcDir) && !String.IsNullOrEmpty(dstDir)))
                {
                    if ((ret = Directory.Exists(srcDir)) == true)
                    {

                        // The existence check comes first, so CreateDirectory runs only when
                        // dstDir is missing.
                        if ((ret = Directory.Exists(dstDir) || Directory.CreateDirectory(dstDir).Exists) == true)
                        {
                            DirectoryInfo parent = new DirectoryInfo(srcDir);
                            FileSystemInfo[] items = parent.GetFileSystemInfos();
                            for (int i = 0; i < items.Length; i++)
                            {

                                if (items[i] is DirectoryInfo)
                                {
                                    // The filter is tested before the recursive call, and the same
                                    // filters are passed down, so they apply at every depth.
                                    if (((allowCopyDirectory == null) || allowCopyDirectory(items[i].FullName)) && (ret = CopyDirectoryRecursive(items[i].FullName, Path.Combine(dstDir, items[i].Name), allowCopyDirectory, allowCopyFile)) == false) break;
                                }
                                else if (items[i] is FileInfo)
                                {
                                    FileInfo fileInfo = items[i] as FileInfo;
                                    // The copy overwrites an existing file; its Exists result
                                    // becomes ret, and false stops the loop.
                                    if (((allowCopyFile == null) || allowCopyFile(fileInfo.FullName)) && (ret = (fileInfo.CopyTo(Path.Combine(dstDir, fileInfo.Name), true)).Exists) == false) break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ret = false;
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);

            }
            return ret;
        }

        private static bool CopyDirectoryRecursive(string srcDir, string dstDir)
        {
            // Unfiltered copy of the whole tree.
            return CopyDirectoryRecursive(srcDir, dstDir, null, null);
        }

        /// <summary>
        /// Copies each template folder whose SegmentID is 0, deletes its SampleImage.jpg and
        /// shrinks its top-level JPEG and TIFF files in place. Templates with another SegmentID are
        /// skipped; a failed folder copy returns false.
        /// </summary>
        private bool CopyTemplates(string destFolder, string templatesFolder, ArrayList templates)
        {
            for (int i = 0; i < templates.Count; ++i)
            {
                TemplateData template = (TemplateData)templates[i];

                // Only templates with SegmentID 0 are exported.
                if (0 != template.SegmentID) continue;
                if (!FileSupport.CopyDirectory(templatesFolder + OsUtils.DirSepStr + template.Name, destFolder + OsUtils.DirSepStr + template.Name, true))
                    return false;

                // Only the sample image directly in the template folder is removed; a delete error
                // is shown and the loop goes on.
                string sampleImage = destFolder + OsUtils.DirSepStr + template.Name + @"\SampleImage.jpg";
                try
                {
                    if (File.Exists(sampleImage))
                        File.Delete(sampleImage);
                }
                catch (Exception e)
                {
                    OnException(e);
                }

                string[] files = Directory.GetFiles(destFolder + OsUtils.DirSepStr + template.Name);
                for (int j = 0; j < files.Length; j++)
                {
                    string filePath = files[j];
                    string fileExt = Path.GetExtension(filePath);
                    // PNG files are not in this list, unlike in CopyTemplateSets, so they are
                    // copied at full size.
                    if (0 == string.Compare(fileExt, ".jpg", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".jpeg", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".tif", true, CultureInfo.InvariantCulture) ||
                        0 == string.Compare(fileExt, ".tiff", true, CultureInfo.InvariantCulture))
                    {
                        ImageManipulation.CreateLowResFile(filePath, filePath, LOW_RES_LONG_SIDE, 95);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the effect's .prs and .jpg files from source to dest, overwriting existing
        /// copies. Both files must exist; otherwise false is returned with no message. An empty
        /// name returns false without touching the disk.
        /// </summary>
        private bool CopyEffect(string effect, string source, string dest)
        {
            bool ret = false;
            if (ret = (!String.IsNullOrEmpty(effect)))
            {
                string prsPath = Path.Combine(source, effect + ".prs");
                string jpgPath = Path.Combine(source, effect + ".jpg");
                
                string prsPathDest = string.Empty;
                string jpgPathDest = string.Empty;
                
                try 
                {
                    if (ret = (File.Exists(prsPath) && (File.Exists(jpgPath))))
                    {
                        prsPathDest = Path.Combine(dest, Path.GetFileName(prsPath));
                        jpgPathDest = Path.Combine(dest, Path.GetFileName(jpgPath));

                        // The .prs file is copied first, so an exception on the .jpg can leave
                        // only the .prs in dest.
                        File.Copy(prsPath, prsPathDest, true);
                        File.Copy(jpgPath, jpgPathDest, true);
                    }
                }
                catch (Exception e)
                {
                    ret = false;
                    OnException(e);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the effect list from every .prs file in effectsFolder, creating that folder when
        /// missing, and copies each effect into destFolder.
        /// </summary>
        private bool CopyEffects(string destFolder, string effectsFolder)
        {
            bool ret = false;
            if (false == (ret = Directory.Exists(effectsFolder)))
                ret = Directory.CreateDirectory(effectsFolder).Exists;
            if (ret == true)
            {
                ArrayList effects = new ArrayList();
                string[] effectsPath = Directory.GetFiles(effectsFolder, "*.prs");
                for (int i = 0; i < effectsPath.Length; i++)
                {
                    // Names are stored without extension because CopyEffect adds .prs and .jpg
                    // itself.
                    effects.Add(Path.GetFileNameWithoutExtension(effectsPath[i]));
                }
                ret = CopyEffects(destFolder, effectsFolder, effects, null);
            }

            return ret;
        }

        /// <summary>
        /// Creates destFolder when needed, then copies each named effect, calling the progress
        /// callback before each one and stopping at the first failure. An empty list returns the
        /// result of the folder step.
        /// </summary>
        private bool CopyEffects(string destFolder, string effectsFolder, ArrayList effects, ProgressCallback progressCallback)
        {
            bool ret = false;
            if (false == (ret = Directory.Exists(destFolder)))
                ret = Directory.CreateDirectory(destFolder).Exists;

            for (int i = 0; i < effects.Count; i++)
            {
                if (progressCallback != null)
                {
                    progressCallback();
                }
                if (false == (ret = CopyEffect((string)effects[i], effectsFolder, destFolder))) break;
             }
            return ret;
        }

        /// <summary>
        /// Copies one frame folder. The border frame needs only its .pck and SampleImage.jpg. Other
        /// frames copy the .pck, the background's sample, mask and frame files and the first
        /// element's mask, then shrink those images in place. Exceptions are stored in m_lastError
        /// and return false.
        /// </summary>
        private bool CopyFrame(string frameName, string source, string dest)
        {
            bool ret = false;

            string destFrame = Path.Combine(dest, frameName);
            string sourceFrame = Path.Combine(source, frameName);
            string pckFileName = frameName + ".pck";

            try
            {
                // Compared with case-sensitive string equality, while the sample-image methods
                // compare the border name ignoring case.
                if (frameName == FrameData.BORDER_FRAME_NAME)
                {
                    if (ret = (Directory.CreateDirectory(destFrame).Exists))
                    {
                        File.Copy(Path.Combine(sourceFrame, pckFileName), Path.Combine(destFrame, pckFileName), true);
                        File.Copy(Path.Combine(sourceFrame, "SampleImage.jpg"), Path.Combine(destFrame, "SampleImage.jpg"), true);
                    }
                }
                else
                {
                    TemplateFileSingle templateFile = new TemplateFileSingle();
                    // The source .pck is read first because it names the image files to copy; an
                    // unreadable template returns false with no error text.
                    if (ret = templateFile.ReadTemplate(Path.Combine(sourceFrame, pckFileName)))
                    {
                        if (ret = (Directory.CreateDirectory(destFrame).Exists))
                        {
                            File.Copy(Path.Combine(sourceFrame, pckFileName), Path.Combine(destFrame, pckFileName), true);
                            File.Copy(Path.Combine(sourceFrame, templateFile.BgElement.SampleFilename),Path.Combine(destFrame, templateFile.BgElement.SampleFilename), true);
                            File.Copy(Path.Combine(sourceFrame, templateFile.BgElement.MaskFilename), Path.Combine(destFrame, templateFile.BgElement.MaskFilename), true);
                            File.Copy(Path.Combine(sourceFrame, templateFile.BgElement.FrameFilename), Path.Combine(destFrame, templateFile.BgElement.FrameFilename), true);
                            // Only the first element is looked at, and it is cast to PicInstance;
                            // an empty mask name means there is no mask file to copy.
                            if (templateFile.Elements.Count > 0)
                            {
                                PicInstance picElement = (PicInstance)templateFile.Elements[0];
                                if (picElement.Mask != "")
                                {
                                    File.Copy(Path.Combine(sourceFrame, picElement.Mask), Path.Combine(destFrame, picElement.Mask), true);
                                    ImageManipulation.CreateLowResFile(Path.Combine(destFrame, picElement.Mask), Path.Combine(destFrame, picElement.Mask), LOW_RES_LONG_SIDE, 95);
                                }
                            }

                            // The copies are shrunk after copying, so the source frame folder
                            // keeps its full-size images.
                            ImageManipulation.CreateLowResFile(Path.Combine(destFrame, templateFile.BgElement.SampleFilename), Path.Combine(destFrame, templateFile.BgElement.SampleFilename), LOW_RES_LONG_SIDE, 95);
                            ImageManipulation.CreateLowResFile(Path.Combine(destFrame, templateFile.BgElement.FrameFilename), Path.Combine(destFrame, templateFile.BgElement.FrameFilename), LOW_RES_LONG_SIDE, 95);
                            ImageManipulation.CreateLowResFile(Path.Combine(destFrame, templateFile.BgElement.MaskFilename), Path.Combine(destFrame, templateFile.BgElement.MaskFilename), LOW_RES_LONG_SIDE, 95);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Records the exception text for the calling loop's message, without showing it
                // here.
                SetLastError(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Public static, settable file names of helper executables.
        /// </summary>
        public static string Zip = "Zip.exe";
        public static string LowResMaker = "LowResUtility.exe";

        /// <summary>
        /// ZipCreator builds archive_name from the contents of source_folder; its result is passed
        /// through.
        /// </summary>
        private bool MakeArchive(string source_folder, string archive_name)
        {
            ZipCreator zip = new ZipCreator();
            bool ret=false;

            ret=zip.CreateZip(archive_name,source_folder);
            return ret;
        }

        /// <summary>
        /// Deletes the directory tree at the given path; exceptions, including ones from building
        /// the DirectoryInfo, are shown and give false.
        /// </summary>
        private bool DeleteDirTree(string directroy)
        {
            bool ret = false;
            try
            {
                ret = DeleteDirTree(new DirectoryInfo(directroy));
            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// A directory that does not exist counts as success without any delete; otherwise the tree
        /// is deleted recursively.
        /// </summary>
        private bool DeleteDirTree(DirectoryInfo dirInfo)
        {
            bool ret = false;
            try
            {
                if (false == (ret = (!dirInfo.Exists)))
                {
                    dirInfo.Delete(true);
                    ret = !dirInfo.Exists;
                }
            }
            catch (Exception e)
            {
                OnException(e);
                ret = false;
            }
            return ret;
        }

        #region New configuration files (interim)

        /// <summary>
        /// Rebuilds the prices file at path: reads the existing prices, removes entries whose
        /// database item, album type or shipment method is gone, adds entries for every current
        /// item, then rewrites the file. Pruning comes before adding, so new entries come only from
        /// the current database and folders.
        /// </summary>
        public bool CreatePricesFile(string path, string shipmentConfigFile)
        {
            PricesFile pricesFile = new PricesFile();

            pricesFile.ReadPrices(path);
            RemoveOldPriceItems(pricesFile, shipmentConfigFile);
            ReadPriceItems(pricesFile, shipmentConfigFile);

            // The old file is deleted before writing, so a failed write leaves no prices file at
            // path.
            if (File.Exists(path))
                File.Delete(path);

            return (pricesFile.WritePrices(path));
        }

        /// <summary>
        /// Prunes stale entries from every price group, removing groups whose name has no matching
        /// contact group, and finally removes shipment prices for methods no longer configured. All
        /// lists are walked from the end so RemoveAt does not shift entries not yet visited.
        /// </summary>
        public void RemoveOldPriceItems(PricesFile file, string shipmentConfigFile)
        {
            DBContact contactDb = new DBContact(m_database.Handle);
            DBOutputSet outputsetDb = new DBOutputSet(m_database.Handle);
            DBPackage packageDb = new DBPackage(m_database.Handle);
            DBSpecialPhoto specialDb = new DBSpecialPhoto(m_database.Handle);
            DBSegment segmentDb = new DBSegment(m_database.Handle);
            DBCommonConfig commonConfigDb = new DBCommonConfig(m_database.Handle);

            CommonConfigData commonConfigData = new CommonConfigData();
            commonConfigDb.ReadConfig(commonConfigData);

            // Walks groups backwards so removing a group does not skip the one after it.
            for (int i = file.Groups.Count - 1; i >= 0; --i)
            {
                PriceGroup group = (PriceGroup)file.Groups[i];
                long groupId = 0;

                // The first group is never looked up and keeps groupId 0, so it is never removed;
                // every other group needs a contact group with its name.
                if (i != 0)
                {
                    if (0 == (groupId = contactDb.ReadContactGroupId(group.GroupName)))
                    {
                        file.Groups.RemoveAt(i);
                        continue;
                    }
                }

                // The customer list is reset here and filled again by ReadCustomers during
                // ReadPriceItems.
                group.Customers  = new ArrayList();

                for (int j = group.PicturePrices.Count - 1; j >= 0; --j)
                {
                    PicturePriceData price = (PicturePriceData)group.PicturePrices[j];
                    if (price.OutputType == OutputTypes.Pictures)
                    {
                        // Picture prices are matched to output sets by name; id 0 means no such
                        // set exists.
                        long outputsetId = outputsetDb.ReadOutputSetID(price.Name);
                        if (0 == outputsetId)
                        {
                            group.PicturePrices.RemoveAt(j);
                        }
                        else
                        {
                            ArrayList paper = new ArrayList();
                            outputsetDb.ReadOutputSetPapers(outputsetId, paper);

                            // Removed when the set no longer offers this paper surface; the flags
                            // list is indexed by surface value.
                            if (false == (bool)paper[(int)price.PaperSurface])
                                group.PicturePrices.RemoveAt(j);
                        }
                    }
                    else if (price.OutputType == OutputTypes.Package || price.OutputType == OutputTypes.Special)
                    {
                        // Special photos are assumed, and packages switch the DB object, since
                        // both are read through the DBTemplate interface.
                        DBTemplate templateDB = specialDb;
                        if (price.OutputType == OutputTypes.Package)
                            templateDB = packageDb;
                        TemplateData templateData = new TemplateData();
                        templateData.ID = templateDB.ReadTemplateID(price.Name);
                        templateDB.ReadTemplate(templateData);

                        bool removeTemplate = true;
                        // A template is kept only when it exists, has SegmentID 0, an output set
                        // is found for its width and height with .5 passed to ReadOutputSet, and
                        // that set offers the price's paper surface.
                        if (templateData.ID > 0)
                        {
                            // check if the image size of the template exists as an output set with a paper surface
                            OutputSetData outputSet = new OutputSetData();
                            ArrayList paper = new ArrayList();
                            if (0 == templateData.SegmentID
                                && outputsetDb.ReadOutputSet(templateData.Width, templateData.Height, .5, outputSet))
                            {
                                outputsetDb.ReadOutputSetPapers(outputSet.ID, paper);
                                if ((bool)paper[(int)price.PaperSurface])
                                    removeTemplate = false;
                            }
                        }

                        if (removeTemplate)
                            group.PicturePrices.RemoveAt(j);

                    }
                    else if (price.OutputType == OutputTypes.Combo)
                    {
                        // Combo prices survive only while a combo with that name exists for
                        // segment 0 and this group's id.
                        if (0 == (segmentDb.ReadComboId(0, price.Name, groupId)))
                        {
                            group.PicturePrices.RemoveAt(j);
                        }
                    }

                }

                // Album prices are checked against the album folder on disk rather than the
                // database.
                for (int j = group.AlbumPrices.Count - 1; j >= 0; --j)
                {
                    AlbumPriceData albumPrice = (AlbumPriceData)group.AlbumPrices[j];
                    // The album type file sits at AlbumFolder\name\name.albm, for example
                    // AlbumFolder\Classic\Classic.albm.
                    string templateSetFile = commonConfigData.AlbumFolder + OsUtils.DirSepStr + albumPrice.Name + OsUtils.DirSepStr + albumPrice.Name + ".albm";
                    if (false == File.Exists(templateSetFile))
                    {
                        group.AlbumPrices.RemoveAt(j);
                        continue;
                    }

                    TemplateFileAlbumType templateSet = new TemplateFileAlbumType(commonConfigData.AlbumFolder);
                    if (false == templateSet.ReadPhysicalAlbum(albumPrice.Name))
                    {
                        group.AlbumPrices.RemoveAt(j);
                        continue;
                    }

                    bool removeItem = false;

                    //Removing the price of covers that are not in the current album type or the price of the blank cover (if exists)
                    for (int y = albumPrice.Covers.Count - 1; y >= 0; --y)
                    {
                        // A match sets removeItem to true, which keeps the cover; only covers with
                        // no matching material and colour, both compared ignoring case, are
                        // removed.
                        removeItem = false;
                        AlbumCoverPriceData cover = (AlbumCoverPriceData)albumPrice.Covers[y];
                        // The blank cover, with empty colour and material, can only be at index 0
                        // and is reached last by the backward loop; it is kept only when the album
                        // type has an editable cover, and the loop ends there.
                        if (y == 0 && cover.Color == "" && cover.Material == "")
                        {
                            if (false == templateSet.AlbumTypeData.EditableCover)
                                albumPrice.Covers.RemoveAt(y);
                            break;
                        }

                        for (int z = 0; z < templateSet.AlbumTypeData.AlbumCovers.Count; ++z)
                        {
                            AlbumCoverData templateCover = (AlbumCoverData)templateSet.AlbumTypeData.AlbumCovers[z];
                            if (0 == string.Compare(templateCover.Material, cover.Material, true, CultureInfo.InvariantCulture) &&
                                0 == string.Compare(templateCover.Color, cover.Color, true, CultureInfo.InvariantCulture))
                            {
                                removeItem = true;
                                break;
                            }
                        }
                        if (false == removeItem)
                            albumPrice.Covers.RemoveAt(y);
                    }

                    //Removing the price of finishing methods that are not in the current album type
                    for (int y = albumPrice.FinishingMethods.Count - 1; y >= 0; --y)
                    {
                        // Same rule for finishing methods: a case-insensitive name match keeps the
                        // price, otherwise it is removed.
                        removeItem = false;
                        AlbumFinishingPriceData finishingMethod = albumPrice.FinishingMethods[y];

                        for (int z = 0; z < templateSet.AlbumTypeData.FinishingMethods.Count; ++z)
                        {
                            AlbumFinishingData templateFinishinMethod = templateSet.AlbumTypeData.FinishingMethods[z];
                            if (0 == string.Compare(templateFinishinMethod.Name, finishingMethod.Name, true, CultureInfo.InvariantCulture))
                            {
                                removeItem = true;
                                break;
                            }
                        }
                        if (false == removeItem)
                            albumPrice.FinishingMethods.RemoveAt(y);
                    }

                }
            }

            // Shipment prices are pruned once per file, after all groups.
            RemoveOldShipmentItems(file, shipmentConfigFile);
        }

        /// <summary>
        /// Removes shipment prices whose method, compared ignoring case, is no longer listed in the
        /// shipment config file.
        /// </summary>
        public void RemoveOldShipmentItems(PricesFile file, string shipmentConfigFile)
        {
            StringCollection shipmentMethods = ShipmentMethodFile.ReadShipmentMethods(shipmentConfigFile);
            for (int i = file.ShipmentPrices.Count - 1; i >= 0; --i)
            {
                ShipmentPriceData price = (ShipmentPriceData)file.ShipmentPrices[i];

                bool removeItem = true;
                for (int j = 0; j < shipmentMethods.Count; ++j)
                {
                    if (0 == string.Compare(price.Method, shipmentMethods[j], true, CultureInfo.InvariantCulture))
                    {
                        removeItem = false;
                        break;
                    }
                }

                if (removeItem)
                    file.ShipmentPrices.RemoveAt(i);
            }
        }

        /// <summary>
        /// Adds an empty price group for every contact group that has no group of the same name,
        /// ignoring case, in the file. An extra entry with an empty name is added to the list
        /// first, so a group with an empty name is always present.
        /// </summary>
        protected void ReadPriceGroups(PricesFile pricesFile)
        {
            NameIDList customerGroups = new NameIDList();
            DBContact contactDb = new DBContact(m_database.Handle);
            contactDb.ReadContactGroups(customerGroups);

            // Inserts an entry with id 0 and an empty name at position 0, so the list always
            // includes the unnamed group.
            customerGroups.InsertItem(0, 0, string.Empty);

            System.Collections.Generic.List<string> groups;
            groups = new System.Collections.Generic.List<string>();

            // Missing names are collected first and appended after the scan, so the file's group
            // list is not changed while being enumerated.
            for (int i = 0; i < customerGroups.Count; ++i)
            {
                bool found = false;
                foreach (object ch in pricesFile.Groups)
                {
                    PriceGroup priceGroup = (PriceGroup)ch;
                    if (found = (0 == string.Compare(customerGroups.Name(i), priceGroup.GroupName, true, CultureInfo.InvariantCulture)))
                    {
                        break;
                    }
                }

                if (false == found)
                {
                    groups.Add(customerGroups.Name(i));
                }
            }

            for (int i = 0; i < groups.Count; i++)
            {
                PriceGroup priceGroup = new PriceGroup();
                priceGroup.GroupName = groups[i];
                pricesFile.Groups.Add(priceGroup);
            }
        }

        /// <summary>
        /// Adds each customer's number to every price group whose contact group id equals the
        /// customer's GroupId; the group id is looked up by name for each customer and group pair.
        /// </summary>
        protected void ReadCustomers(PricesFile pricesFile)
        {
            DBContact dbCustomers = new DBContact(m_database.Handle);
            ArrayList customers = new ArrayList();
            dbCustomers.ReadCustomers(customers);

            foreach (CustomerData customer in customers)
            {
                foreach (PriceGroup priceGroup in pricesFile.Groups)
                {
                    long groupId = dbCustomers.ReadContactGroupId(priceGroup.GroupName);
                    if (customer.GroupId == groupId)
                    {
                        priceGroup.Customers.Add(customer.Number);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a price entry for one item and copies its price from the file-level picture
        /// price with the same output type, paper surface and name, ignoring case; without such an
        /// entry the new price keeps its default value.
        /// </summary>
        private PicturePriceData CreateNewPicturePrice(PricesFile pricesFile, string cmDisplay, string inchDisplay, PaperSurfaces paperSurface, OutputTypes outputType)
        {
            PicturePriceData price = new PicturePriceData();
            price.OutputType = outputType;
            price.Name = cmDisplay;
            price.InchName = inchDisplay;
            price.PaperSurface = paperSurface;

            foreach (PicturePriceData existingPrice in pricesFile.PicturePrices)
            {
                if (false == (existingPrice.OutputType == price.OutputType))
                    continue;
                if (existingPrice.PaperSurface != price.PaperSurface)
                    continue;
                if (0 == string.Compare(existingPrice.Name, price.Name, true, CultureInfo.InvariantCulture))
                {
                    price.Price = existingPrice.Price;
                    break;
                }
            }
            return price;
        }

        /// <summary>
        /// For each paper surface from 1 to 3 that the output set supports, adds a price entry to
        /// every group that lacks one with the same output type, name and surface. Surface 0 is
        /// never priced here.
        /// </summary>
        protected void ReadPicturePrices(PricesFile pricesFile, OutputSetData outputSet, string name, string inchName, OutputTypes outputType)
        {
            // read the supported paper types for the current outputset
            ArrayList papers = new ArrayList();
            DBOutputSet dbPapers = new DBOutputSet(m_database.Handle);
            if (dbPapers.ReadOutputSetPapers(outputSet.ID, papers))
            {
                // Starts at 1, so index 0 of the flags list is never used.
                for (int k = 1; k <= 3; k++)
                {
                    if (false == (bool)papers[k])
                        continue;

                    foreach (PriceGroup priceGroup in pricesFile.Groups)
                    {
                        bool found = false;
                        foreach (PicturePriceData price in priceGroup.PicturePrices)
                        {
                            // The nested checks leave found true only when type, name and surface
                            // all match; the break keeps that true value, otherwise the last
                            // failed check leaves it false.
                            if (found = (price.OutputType == outputType))
                            {
                                if (found = (0 == string.Compare(name, price.Name, true, CultureInfo.InvariantCulture)))
                                {
                                    if (found = ((int)price.PaperSurface == k))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // A missing entry is created with the file-level price when one exists;
                        // see CreateNewPicturePrice.
                        if (!found)
                            priceGroup.PicturePrices.Add(CreateNewPicturePrice(pricesFile, name, inchName, (PaperSurfaces)k, outputType));
                    }
                }
            }
        }

        /// <summary>
        /// Passes on only the output sets whose type equals outputType.
        /// </summary>
        protected void ReadPicturePrices(PricesFile pricesFile, ArrayList outputSets, OutputTypes outputType)
        {

            // read the outputsets
            foreach (OutputSetData outputSet in outputSets)
            {
                if (outputType == outputSet.OutputType)
                {
                    ReadPicturePrices(pricesFile, outputSet, outputSet.CmDisplay, outputSet.InchDisplay, outputType);
                }            
            }
        }

        /// <summary>
        /// Adds picture prices for every output set of type Pictures.
        /// </summary>
        protected void ReadPicturePrices(PricesFile pricesFile)
        {
            ArrayList outputSets = new ArrayList();
            DBOutputSet dbOutputsets = new DBOutputSet(m_database.Handle);
            dbOutputsets.ReadOutputSets(outputSets);
            ReadPicturePrices(pricesFile, outputSets, OutputTypes.Pictures);
        }

        /// <summary>
        /// Adds prices for each package with SegmentID 0, keyed by the package name, on the
        /// surfaces of the output set found for its size; packages with no output set of that size
        /// get no prices.
        /// </summary>
        protected void ReadPackagePrices(PricesFile pricesFile)
        {
            ArrayList packages = new ArrayList();
            DBPackage pkg = new DBPackage(m_database.Handle);
            pkg.ReadPackages(packages);

            DBOutputSet outputSetDB = new DBOutputSet(m_database.Handle);
            foreach (TemplateData package in packages)
            {
                if (package.SegmentID != 0) continue;

                OutputSetData outputSet = new OutputSetData();
                // The .5 passed with the size is the same value RemoveOldPriceItems uses, so
                // adding and pruning find the same output set.
                if (outputSetDB.ReadOutputSet(package.Width, package.Height, .5, outputSet))
                {
                    ReadPicturePrices(pricesFile, outputSet, package.Name, package.Name, OutputTypes.Package);
                }
            }
        }

        /// <summary>
        /// Same as ReadPackagePrices but for special photos.
        /// </summary>
        protected void ReadSpecialPrices(PricesFile pricesFile)
        {
            ArrayList specials = new ArrayList();
            DBSpecialPhoto specialPhotos = new DBSpecialPhoto(m_database.Handle);
            specialPhotos.ReadSpecialPhotos(specials);

            DBOutputSet outputSetDB = new DBOutputSet(m_database.Handle);
            foreach (TemplateData special in specials)
            {
                if (special.SegmentID != 0) continue;

                OutputSetData outputSet = new OutputSetData();
                if (outputSetDB.ReadOutputSet(special.Width, special.Height, .5, outputSet))
                {
                    ReadPicturePrices(pricesFile, outputSet, special.Name, special.Name, OutputTypes.Special);
                }

            }
        }

        /// <summary>
        /// Adds a combo price to each group for every combo it lacks, using the general combos and
        /// that group's own combos. For a group whose id is 0 the general combos are read twice,
        /// but the name check makes the second copy find the first, so no duplicate is added.
        /// </summary>
        protected void ReadComboPrices(PricesFile pricesFile)
        {
            foreach (PriceGroup priceGroup in pricesFile.Groups)
            {
                DBSegment dbSegment = new DBSegment(m_database.Handle);
                DBContact dbContacts = new DBContact(m_database.Handle);
                long groupId = dbContacts.ReadContactGroupId(priceGroup.GroupName);

                ArrayList combos = new ArrayList();
                // Both reads append to the same list: general combos first, then the group's own.
                dbSegment.ReadCombos(0, 0, combos);
                dbSegment.ReadCombos(0, groupId, combos);

                foreach(SegmentComboData combo in combos)
                {
                    bool found = false;
                    foreach (PicturePriceData comboData in priceGroup.PicturePrices)
                    {
                        if (false == (comboData.OutputType == OutputTypes.Combo)) continue;
                        if (found = (0 == string.Compare(combo.Name, comboData.Name, true, CultureInfo.InvariantCulture)))
                            break;
                    }
                    if (false == found)
                    {
                        // Combos have no paper surface, so None is used, and the name is used for
                        // both labels.
                        priceGroup.PicturePrices.Add(CreateNewPicturePrice(pricesFile, combo.Name, combo.Name, PaperSurfaces.None, OutputTypes.Combo));
                    }
                }
            }
        }

        /// <summary>
        /// Treats every subfolder of the album folder as an album type and returns those that
        /// ReadPhysicalAlbum can load; the others are skipped without a message.
        /// </summary>
        protected TemplateFileAlbumType[] ReadAlbumTypes()
        {
            List<TemplateFileAlbumType> albumTypes = new List<TemplateFileAlbumType>();

            DBCommonConfig commonConfigDB = new DBCommonConfig(m_database.Handle);
            CommonConfigData configData = new CommonConfigData();
            commonConfigDB.ReadConfig(configData);

            // build a list of all album types
            string[] groupFolderPaths = Directory.GetDirectories(configData.AlbumFolder);
            for (int i = 0; i < groupFolderPaths.Length; i++)
            {
                TemplateFileAlbumType template = new TemplateFileAlbumType(configData.AlbumFolder);
                if (template.ReadPhysicalAlbum(Path.GetFileName(groupFolderPaths[i])))
                {
                    albumTypes.Add(template);
                }
            }
            return albumTypes.ToArray();
        }

        /// <summary>
        /// Copies every public property value from source to dest when both have exactly the same
        /// runtime type; with different types dest is returned unchanged. Values are assigned
        /// directly, so reference-type properties end up shared between the two objects.
        /// </summary>
        private object Clone(object source, object dest)
        {
            Type sourceType = source.GetType();
            if (sourceType == dest.GetType())
            {
                PropertyInfo[] prop = sourceType.GetProperties();
                for (int i = 0; i < prop.Length; i++)
                {
                    prop[i].SetValue(dest, prop[i].GetValue(source, null), null);
                }
            }
            return dest;
        }

        /// <summary>
        /// Makes sure priceGroup has an album price for albumType with a price for every cover, the
        /// blank cover when editable, and every finishing method. Missing entries copy their values
        /// from the file-level album price of the same name when there is one.
        /// </summary>
        protected void ReadAlbumPrices(PricesFile pricesFile, PriceGroup priceGroup, TemplateFileAlbumType albumType)
        {
            // read from the global price file the albumprice which refers to the current album group 
            AlbumPriceData prices = null;
            // The file-level album price for this type, if any, supplies values for every entry
            // created below.
            foreach (object ch in pricesFile.AlbumPrices)
            {
                AlbumPriceData albumPrice = (AlbumPriceData)ch;
                if (0 == string.Compare(albumPrice.Name, albumType.AlbumTypeData.Name, true, CultureInfo.InvariantCulture))
                {
                    prices = albumPrice;
                    break;
                }
            }

            // find the group album prices
            AlbumPriceData albumPriceInGroup = null;
            foreach (object ch in priceGroup.AlbumPrices)
            {
                AlbumPriceData albumPrice = (AlbumPriceData)ch;
                if (0 == string.Compare(albumPrice.Name, albumType.AlbumTypeData.Name, true, CultureInfo.InvariantCulture))
                {
                    albumPriceInGroup = albumPrice;
                    break;
                }
            }

            // if the group album price doesn't exists, create one
            if (albumPriceInGroup == null)
            {
                // A new group entry copies the file-level values, then gets fresh lists so the
                // group does not share cover and finishing lists with the file-level entry; the
                // loops below fill them.
                albumPriceInGroup = new AlbumPriceData();
                albumPriceInGroup.Name = albumType.AlbumTypeData.Name;
                if (prices != null)
                {
                    Clone(prices, albumPriceInGroup);
                    albumPriceInGroup.Covers = new ArrayList();
                    albumPriceInGroup.FinishingMethods = new List<AlbumFinishingPriceData>();
                }
                priceGroup.AlbumPrices.Add(albumPriceInGroup);
            }

            // add the blank cover if needed and does not exist yet
            if (albumType.AlbumTypeData.EditableCover)
            {
                // The blank cover must be at index 0, which is where RemoveOldPriceItems looks for
                // it.
                bool hasBlankCover = false;
                if (albumPriceInGroup.Covers.Count > 0)
                {
                    AlbumCoverPriceData cover = (AlbumCoverPriceData)albumPriceInGroup.Covers[0];
                    hasBlankCover = (string.IsNullOrEmpty(cover.Color) && string.IsNullOrEmpty(cover.Material));
                }

                if (!hasBlankCover)
                {
                    // A new blank cover copies the price of the file-level blank cover when that
                    // one exists, then is inserted at index 0.
                    AlbumCoverPriceData newCoverPrice = new AlbumCoverPriceData();
                    newCoverPrice.Color = newCoverPrice.Material = string.Empty;

                    // if there is an un-named cover price in the un-grouped price struct, use its price
                    if (prices != null)
                    {
                        if (prices.Covers.Count > 0)
                        {
                            AlbumCoverPriceData cover = (AlbumCoverPriceData)prices.Covers[0];
                            if (string.IsNullOrEmpty(cover.Color) && string.IsNullOrEmpty(cover.Material))
                            {
                                Clone(cover, newCoverPrice);
                            }
                        }
                    }

                    // add the new blank cover price to the covers list
                    albumPriceInGroup.Covers.Insert(0, newCoverPrice);
                }
            }

            // for all the album covers, search if the price list doesn't exists, create one
            foreach (AlbumCoverData cover in albumType.AlbumTypeData.AlbumCovers)
            {
                // A cover counts as priced when material and colour both match, ignoring case.
                bool exists = false;
                foreach (object ch in albumPriceInGroup.Covers)
                {
                    AlbumCoverPriceData coverPrice = (AlbumCoverPriceData)ch;
                    if (exists = (0 == string.Compare(cover.Material, coverPrice.Material, true, CultureInfo.InvariantCulture) &&
                                (0 == string.Compare(cover.Color, coverPrice.Color, true, CultureInfo.InvariantCulture))))
                    {
                        break;
                    }
                }
                if (false == exists)
                {
                    // A new cover price copies the values of the file-level cover with the same
                    // material and colour when one exists, and is added at the end.
                    AlbumCoverPriceData newCoverPrice = new AlbumCoverPriceData();
                    newCoverPrice.Material = cover.Material;
                    newCoverPrice.Color = cover.Color;

                    // if there is an album cover price that matches the new cover's material and color in the un-grouped price struct, use its price
                    if (prices != null)
                    {
                        foreach (object ch in prices.Covers)
                        {
                            AlbumCoverPriceData coverPrice = (AlbumCoverPriceData)ch;
                            if (exists = (0 == string.Compare(coverPrice.Material, newCoverPrice.Material, true, CultureInfo.InvariantCulture) &&
                                        (0 == string.Compare(coverPrice.Color, newCoverPrice.Color, true, CultureInfo.InvariantCulture))))
                            {
                                Clone(coverPrice, newCoverPrice);
                                break;
                            }
                        }
                    }

                    // add the new cover price to the covers list
                    albumPriceInGroup.Covers.Add(newCoverPrice);
                }
            }

            // add missing finishing methods prices accordingly to the album type
            for (int i = 0; i < albumType.AlbumTypeData.FinishingMethods.Count; i++)
            {
                // Finishing methods are matched by name, ignoring case; a missing one is created
                // and, when possible, copies the file-level values for that name.
                bool found = false;
                foreach (object ch in albumPriceInGroup.FinishingMethods)
                {
                    AlbumFinishingPriceData priceData = (AlbumFinishingPriceData)ch;
                    if (found = (0 == string.Compare(albumType.AlbumTypeData.FinishingMethods[i].Name, priceData.Name, true, CultureInfo.InvariantCulture)))
                    {
                        break;
                    }
                }
                if (!found)
                {
                    AlbumFinishingPriceData priceData = new AlbumFinishingPriceData();
                    priceData.Name = albumType.AlbumTypeData.FinishingMethods[i].Name;
                    if (prices != null)
                    {

                        // if there is an album finishing price that matches the finishing method name in the un-grouped price struct, use its values
                        foreach (object ch in prices.FinishingMethods)
                        {
                            AlbumFinishingPriceData priceDataFromList = (AlbumFinishingPriceData)ch;
                            if (0 == string.Compare(albumType.AlbumTypeData.FinishingMethods[i].Name, priceDataFromList.Name, true, CultureInfo.InvariantCulture))
                            {
                                Clone(priceDataFromList, priceData);
                                break;
                            }
                        }
                    }
                    albumPriceInGroup.FinishingMethods.Add(priceData);
                }
            }

        }

        /// <summary>
        /// Applies one album type to every price group in the file.
        /// </summary>
        protected void ReadAlbumPrices(PricesFile pricesFile, TemplateFileAlbumType albumType)
        {
            foreach (PriceGroup priceGroup in pricesFile.Groups)
            {
                ReadAlbumPrices(pricesFile, priceGroup, albumType);
            }
        }

        /// <summary>
        /// Loads all album types from disk and fills album prices for each of them in every group.
        /// </summary>
        protected void ReadAlbumPrices(PricesFile file)
        {
            // Open the template set config file and load the album types & covers
            TemplateFileAlbumType[] albumTypes = ReadAlbumTypes();
            for (int i = 0; i < albumTypes.Length; i++)
            {
                ReadAlbumPrices(file, albumTypes[i]);
            }
        }

        /// <summary>
        /// Adds an empty shipment price for each configured method that has none yet, comparing
        /// names ignoring case; existing entries are left as they are.
        /// </summary>
        public void AddNewShipmentPrices(PricesFile file, string shipmentConfigFile)
        {
            StringCollection shipmentMethods = ShipmentMethodFile.ReadShipmentMethods(shipmentConfigFile);
            for (int i = 0; i < shipmentMethods.Count; ++i)
            {
                bool found = false;
                for (int j = 0; j < file.ShipmentPrices.Count; j++)
                {
                    ShipmentPriceData priceData = (ShipmentPriceData)file.ShipmentPrices[j];
                    if (found = (0 == string.Compare(priceData.Method, shipmentMethods[i], true, CultureInfo.InvariantCulture)))
                    {
                        break;
                    }
                }
                if (!found)
                {
                    ShipmentPriceData priceData = new ShipmentPriceData();
                    priceData.Method = shipmentMethods[i];
                    file.ShipmentPrices.Add(priceData);
                }
            }
        }

        /// <summary>
        /// Seeds the three non-printable items only when the list is empty, with names from the
        /// application text table; a list that already has any entry is left unchanged.
        /// </summary>
        public void AddNewNonPrintablePrices(PricesFile file)
        {
            if (file.NonPrintablePrices.Count == 0)
            {
                NonPrintablePriceData priceData = new NonPrintablePriceData();
                priceData.ItemType = NonPrintablePriceData.NonPrintableTypes.AutoColorCorrect;

                priceData.Name = ApplicationTexts.Global.Text(491);// "Auto Color Correction"
                file.NonPrintablePrices.Add(priceData);

                priceData = new NonPrintablePriceData();
                priceData.ItemType = NonPrintablePriceData.NonPrintableTypes.ProColorCorrect;
                priceData.Name = ApplicationTexts.Global.Text(492);// "Pro Color Correction"
                file.NonPrintablePrices.Add(priceData);

                priceData = new NonPrintablePriceData();
                priceData.ItemType = NonPrintablePriceData.NonPrintableTypes.CDOutput;
                priceData.Name = ApplicationTexts.Global.Text(5107);// "CD Output"
                file.NonPrintablePrices.Add(priceData);
            }
        }

        /// <summary>
        /// Order matters: groups are added first so every later step covers all groups, and
        /// customers are attached after the group list is complete.
        /// </summary>
        protected void ReadPriceItems(PricesFile pricesFile, string shipmentConfigFile)
        {
            ReadPriceGroups(pricesFile);
            ReadCustomers(pricesFile);
            ReadPicturePrices(pricesFile);
            ReadPackagePrices(pricesFile);
            ReadSpecialPrices(pricesFile);
            ReadComboPrices(pricesFile);
            ReadAlbumPrices(pricesFile);
            AddNewShipmentPrices(pricesFile, shipmentConfigFile);
            AddNewNonPrintablePrices(pricesFile);
        }

        #endregion

        /// <summary>
        /// Builds Prices_ plus twelve digits plus .dat, the digits being day, month, two-digit
        /// year, hour, minute and second of the local time, each two digits wide.
        /// </summary>
        public string GetNewPriceFileName()
        {
            string curDateString = DateTime.Now.Day.ToString("00") + DateTime.Now.Month.ToString("00") + DateTime.Now.Year.ToString("00").Substring(2) + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
            string newFile = Path.GetFileNameWithoutExtension(PRICES_FILENAME) + "_" + curDateString + Path.GetExtension(PRICES_FILENAME);
            return newFile;
        }

        #region last config file handling

        /// <summary>
        /// Same twelve-digit layout as GetNewPriceFileName; both parse and format use the invariant
        /// culture so the text does not depend on regional settings.
        /// </summary>
        protected static string TIME_STRING_FORMAT = "ddMMyyHHmmss";

        protected static string GetTimeString(DateTime dateTime)
        {
            return dateTime.ToString(TIME_STRING_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ParseExact throws when the text does not match the format exactly;
        /// ParseLastConfigFileName catches that.
        /// </summary>
        protected static DateTime ParseTimeString(string dateTimeStrig)
        {
            return DateTime.ParseExact(dateTimeStrig, TIME_STRING_FORMAT, System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);
        }

        /// <summary>
        /// Builds a name in the folder of fileToRename from prefix, sepA, the current time, sepB,
        /// the file's current length in bytes and extension. For prefix LabConfig, extension .ini
        /// and a 2048-byte file it is LabConfig, sepA, the time, sepB, 2048.ini. The file must
        /// exist to read its length.
        /// </summary>
        public static string GetLastConfigFileName(string fileToRename, string prefix, string extension, char sepA, char sepB)
        {
            string fileName = string.Empty;
            try
            {
                fileName = Path.Combine(Path.GetDirectoryName(fileToRename), prefix + sepA + GetTimeString(DateTime.Now) + sepB + new System.IO.FileInfo(fileToRename).Length.ToString() + extension);
            }
            catch (Exception e)
            {
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
                // An empty string signals failure after the message has been shown.
                fileName = string.Empty;
            }
            return fileName;
        }

        /// <summary>
        /// Reads back the time stamped by GetLastConfigFileName: the text between the first sepA
        /// and the first sepB is parsed with the fixed format. Any failure, including a missing
        /// separator, returns DateTime.MinValue.
        /// </summary>
        public static DateTime ParseLastConfigFileName(string fileToRename, char sepA, char sepB)
        {
            DateTime value = DateTime.MaxValue;
            try
            {
                // The length is the distance between the two separators minus one, so only the
                // time part is parsed and the byte count after sepB is ignored.
                value = ParseTimeString(fileToRename.Substring(fileToRename.IndexOf(sepA) + 1, fileToRename.IndexOf(sepB) - fileToRename.IndexOf(sepA) - 1));
            }
            catch
            {
                value = DateTime.MinValue;
            }
            return value;
        }

        /// <summary>
        /// Uses the separators defined by UpdateManagerAgent, matching the names built by the
        /// three-argument GetLastConfigFileName.
        /// </summary>
        public static DateTime ParseLastConfigFileName(string fileToRename)
        {
            return ParseLastConfigFileName(fileToRename, UpdateManagerAgent.FTP_SEPARATOR_A, UpdateManagerAgent.FTP_SEPARATOR_B);
        }

        public static string GetLastConfigFileName(string fileToRename, string prefix, string extension)
        {
            return GetLastConfigFileName(fileToRename, prefix, extension, UpdateManagerAgent.FTP_SEPARATOR_A, UpdateManagerAgent.FTP_SEPARATOR_B);
        }
        /// <summary>
        /// Renames the file to its time-stamped name and returns that name, or an empty string
        /// after showing an error.
        /// </summary>
        public static string RenameLastConfigFile(string fileToRename, string prefix, string extension)
        {
            try
            {
                string newFileName = GetLastConfigFileName(fileToRename, prefix, extension);
                // An existing file with the target name is deleted first, because File.Move throws
                // when the destination exists.
                if (File.Exists(newFileName))
                    File.Delete(newFileName);
                File.Move(fileToRename, newFileName);
                return newFileName;
            }
            catch (Exception e)
            {
                MessageBox.Show(GetErrorString(e), "Exception",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1,
                                MessageBoxOptions.ServiceNotification);
                return "";
            }
        }
        /// <summary>
        /// Uses the file's own name and extension as prefix and extension, so Prices.dat becomes
        /// Prices, sepA, time, sepB, length, .dat.
        /// </summary>
        public static string RenameLastConfigFile(string fileToRename)
        {
            return RenameLastConfigFile(fileToRename, Path.GetFileNameWithoutExtension(fileToRename), Path.GetExtension(fileToRename));
        }

        #endregion
    }
}
