/*
 * Stores one output driver's settings: file type, JPEG quality, layout, unsharp mask, resolution,
 * output folders, completion action and back-print text. It also provides static tables of which
 * MachineDrivers support serial output and paper settings. The constructor sets defaults for most
 * fields. Clone copies the settings into a new object with a zero ID and an empty name.
 */
using System;

namespace TelbeLia.Objects
{
    //////////////////////////////////////////////////////////////////////
    // MachineDriver class
    //
    public class MachineDriverData : ICloneable
    {
        public enum OutFileTypes
        {
            Unchanged = 1,
            AlwaysJPG = 2,
            AlwaysTIFF = 3,
            AlwaysBMP = 4
        };
        public enum OutputFolderTypes
        {
            Ready = 1,
            In = 2,
            UnderBase = 3,
            Remain = 4,
            HighLow = 5,
            UnderBasePerOrderID = 6,
            UnderBasePerCustomerID = 7,
        };
        public enum OnCompletionTypes
        {
            Stay = 1,
            Delete = 2,
            Move = 3,
            MoveToOrig = 4
        };
        /// <summary>
        /// The trailing comment on LimitedPaper names the drivers GetPaperSupportTypes puts in that
        /// group.
        /// </summary>
        public enum PaperSupportTypes
        {
            LimitedPaper = 1,//FUJI, MUL
            Paper = 2,
            NoPaper = 3
        };

        protected long m_id;
        protected MachineDrivers m_type;
        protected string m_name;
        protected OutFileTypes m_fileType;
        protected long m_jpgQuality;
        protected PaperLayouts m_layout;
        protected short m_autoUnsharpMask;
        protected double m_unsharpMaskRadius;
        protected double m_unsharpMaskAmount;
        protected double m_unsharpMaskThreshold;
        protected ResolutionTypes m_resType;
        protected ResolutionMethods m_resMethod;
        protected long m_res;
        protected UnitResTypes m_resUnit;
        protected OutputFolderTypes m_outputFolderType;
        protected string m_outputFolderReady;
        protected string m_outputFolderIn;
        protected string m_outputFolderBase;
        protected string m_outputFolderHighLow;
        protected OnCompletionTypes m_onCompletion;
        protected string m_onCompletionMove;
        protected string m_filenameConfig;
        protected short m_removeTempFolder;
        protected string m_backPrint1;
        protected string m_backPrint2;
        protected bool m_dupPerCopies;

        /// <summary>
        /// m_removeTempFolder, m_backPrint1 and m_backPrint2 are not set here, so they keep their
        /// type defaults: 0 and null.
        /// </summary>
        public MachineDriverData()
        {
            m_id = 0;
            m_type = MachineDrivers.None;
            m_name = "";
            m_fileType = OutFileTypes.Unchanged;
            m_jpgQuality = 0;
            m_layout = PaperLayouts.None;
            m_autoUnsharpMask = 0;
            m_unsharpMaskRadius = 0;
            m_unsharpMaskAmount = 0;
            m_unsharpMaskThreshold = 0;
            m_resType = ResolutionTypes.DontCare;
            m_resMethod = ResolutionMethods.BiCubic;
            m_res = 0;
            m_resUnit = UnitResTypes.None;
            m_outputFolderType = OutputFolderTypes.Ready;
            m_outputFolderReady = "Ready";
            m_outputFolderIn = "";
            m_outputFolderBase = "";
            m_outputFolderHighLow = "";
            m_onCompletion = OnCompletionTypes.Stay;
            m_onCompletionMove = "";
            m_filenameConfig = "";
            m_dupPerCopies = false;
        }

        public long ID { get { return m_id; } set { m_id = value; } }
        public MachineDrivers Type { get { return m_type; } set { m_type = value; } }
        public string Name { get { return m_name; } set { m_name = value; } }
        public OutFileTypes FileType { get { return m_fileType; } set { m_fileType = value; } }
        public PaperLayouts Layout { get { return m_layout; } set { m_layout = value; } }
        public long JpgQuality { get { return m_jpgQuality; } set { m_jpgQuality = value; } }
        public short AutoUnsharpMask { get { return m_autoUnsharpMask; } set { m_autoUnsharpMask = value; } }
        public double UnsharpMaskRadius { get { return m_unsharpMaskRadius; } set { m_unsharpMaskRadius = value; } }
        public double UnsharpMaskAmount { get { return m_unsharpMaskAmount; } set { m_unsharpMaskAmount = value; } }
        public double UnsharpMaskThreshold { get { return m_unsharpMaskThreshold; } set { m_unsharpMaskThreshold = value; } }
        public ResolutionTypes ResType { get { return m_resType; } set { m_resType = value; } }
        public ResolutionMethods ResMethod { get { return m_resMethod; } set { m_resMethod = value; } }
        public long Res { get { return m_res; } set { m_res = value; } }
        public UnitResTypes ResUnit { get { return m_resUnit; } set { m_resUnit = value; } }
        public OutputFolderTypes OutputFolderType { get { return m_outputFolderType; } set { m_outputFolderType = value; } }
        public string OutputFolderReady { get { return m_outputFolderReady; } set { m_outputFolderReady = value; } }
        public string OutputFolderIn { get { return m_outputFolderIn; } set { m_outputFolderIn = value; } }
        public string OutputFolderBase { get { return m_outputFolderBase; } set { m_outputFolderBase = value; } }
        public string OutputFolderHighLow { get { return m_outputFolderHighLow; } set { m_outputFolderHighLow = value; } }
        public OnCompletionTypes OnCompletion { get { return m_onCompletion; } set { m_onCompletion = value; } }
        public string OnCompletionMove { get { return m_onCompletionMove; } set { m_onCompletionMove = value; } }
        public string FilenameConfig { get { return m_filenameConfig; } set { m_filenameConfig = value; } }
        public short RemoveTempFolder { get { return m_removeTempFolder; } set { m_removeTempFolder = value; } }
        public string BackPrint1 { get { return m_backPrint1; } set { m_backPrint1 = value; } }
        public string BackPrint2 { get { return m_backPrint2; } set { m_backPrint2 = value; } }
        public bool DupPerCopies { get { return m_dupPerCopies; } set { m_dupPerCopies = value; } }

        /// <summary>
        /// Lists the drivers treated as supporting serial output, including None. Every driver that
        /// TrueSerial accepts is also listed here.
        /// </summary>
        public static bool SupportSerial(MachineDrivers driver)
        {
            return (driver == MachineDrivers.ADW || driver == MachineDrivers.NHF ||
                driver == MachineDrivers.KM || driver == MachineDrivers.DKS ||
                driver == MachineDrivers.ZETA || driver == MachineDrivers.THETA ||
                driver == MachineDrivers.FUJIMOTO || driver == MachineDrivers.MLC ||
                driver == MachineDrivers.WIN || driver == MachineDrivers.Cyra ||
                driver == MachineDrivers.None || driver == MachineDrivers.CHR) ?
                true : false;
        }
        /// <summary>
        /// A narrower set than SupportSerial: only NHF, ZETA, THETA, FUJIMOTO and Cyra.
        /// </summary>
        public static bool TrueSerial(MachineDrivers driver)
        {
            return (driver == MachineDrivers.NHF || driver == MachineDrivers.ZETA ||
                driver == MachineDrivers.THETA || driver == MachineDrivers.FUJIMOTO ||
                driver == MachineDrivers.Cyra) ? true : false;
        }
        /// <summary>
        /// This list includes FUJI but not Cyra or MUL, so it does not match GetPaperSupportTypes
        /// exactly.
        /// </summary>
        public static bool SupportPaperSetting(MachineDrivers driver)
        {
            return (driver == MachineDrivers.ADW || driver == MachineDrivers.NHF ||
                driver == MachineDrivers.KM || driver == MachineDrivers.DKS ||
                driver == MachineDrivers.FUJI || driver == MachineDrivers.ZETA ||
                driver == MachineDrivers.THETA || driver == MachineDrivers.FUJIMOTO) ?
                true : false;
        }
        /// <summary>
        /// Drivers in the first list get Paper, FUJI and MUL get LimitedPaper, and every other
        /// driver, None included, gets NoPaper.
        /// </summary>
        public static PaperSupportTypes GetPaperSupportTypes(MachineDrivers driver)
        {
            return ((driver == MachineDrivers.ADW || driver == MachineDrivers.NHF || 
                driver == MachineDrivers.KM || driver == MachineDrivers.DKS ||
                driver == MachineDrivers.ZETA || driver == MachineDrivers.THETA || 
                driver == MachineDrivers.FUJIMOTO || driver == MachineDrivers.Cyra))
                ? PaperSupportTypes.Paper : ((driver == MachineDrivers.FUJI ||
                driver == MachineDrivers.MUL)? PaperSupportTypes.LimitedPaper
                : PaperSupportTypes.NoPaper);
        }
        /// <summary>
        /// Returns an empty string for NoPaper drivers, ".0" for ADW and DKS, and ".00" for the
        /// rest. For example, FUJI yields ".00" and MUL yields ".00".
        /// </summary>
        public static string GetPaperWidthFormatStr(MachineDrivers driver)
        {
            return (GetPaperSupportTypes(driver) == PaperSupportTypes.NoPaper) ? ""
                : ((driver == MachineDrivers.ADW || driver == MachineDrivers.DKS) ? ".0" : ".00");
        }

        /// <summary>
        /// Produces a copy that can be saved as a new record: the ID is reset to 0 and the name to
        /// empty, and every other field is copied from this object.
        /// </summary>
        public object Clone()
        {
            MachineDriverData clone = new MachineDriverData();
            clone.m_id = 0;
            clone.m_type = m_type;
            clone.m_name = string.Empty;
            clone.m_fileType = m_fileType;
            clone.m_jpgQuality = m_jpgQuality;
            clone.m_layout = m_layout;
            clone.m_autoUnsharpMask = m_autoUnsharpMask;
            clone.m_unsharpMaskRadius = m_unsharpMaskRadius;
            clone.m_unsharpMaskAmount = m_unsharpMaskAmount;
            clone.m_unsharpMaskThreshold = m_unsharpMaskThreshold;
            clone.m_resType = m_resType;
            clone.m_resMethod = m_resMethod;
            clone.m_res = m_res;
            clone.m_resUnit = m_resUnit;
            clone.m_outputFolderType = m_outputFolderType;
            clone.m_outputFolderReady = m_outputFolderReady;
            clone.m_outputFolderIn = m_outputFolderIn;
            clone.m_outputFolderBase = m_outputFolderBase;
            clone.m_outputFolderHighLow = m_outputFolderHighLow;
            clone.m_onCompletion = m_onCompletion;
            clone.m_onCompletionMove = m_onCompletionMove;
            clone.m_filenameConfig = m_filenameConfig;
            clone.m_removeTempFolder = m_removeTempFolder;
            clone.m_backPrint1 = m_backPrint1;
            clone.m_backPrint2 = m_backPrint2;
            clone.m_dupPerCopies = m_dupPerCopies;
            return clone;
        }
    }
}
