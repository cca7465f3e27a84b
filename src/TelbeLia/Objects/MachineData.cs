/*
 * Holds the settings shared by every output machine type: identity, driver, auto trim and
 * resolution. It also has static helpers that map a driver type to an image file name and load
 * that image from the assembly's embedded resources. Subclasses add fields for their driver and
 * supply Clean, Copy and CloneConcreteMachine; Clone relies on CloneConcreteMachine to create the
 * right concrete type and then fills in the base fields itself. AutoCorrect requires the object's
 * real type to match DriverType, because it casts this to the subclass for that driver.
 */
using System;

namespace TelbeLia.Objects
{
    /// <summary>
    /// a base class for printer data
    /// move common part of machine cfg file from MachineCfgFileParser to be shared by both MIC and BridgeCtrl
    ///                                                                              Aug 17, 2010
    /// </summary>
    public class MachineData : ICloneable
    {
        protected long m_id;
        protected string m_name;
        protected long m_driverId;
        protected MachineDrivers m_driverType;
        protected AutoTrimTypes m_autoTrim;
        protected bool m_inheritRes;
        protected ResolutionTypes m_resType;
        protected ResolutionMethods m_resMethod;
        protected long m_res;
        protected UnitResTypes m_resUnit;

        /// <summary>
        /// Defaults come from the virtual Clean, so a subclass override of Clean runs here, before
        /// the subclass constructor body.
        /// </summary>
        public MachineData()
        {
            Clean();
        }

        /// <summary>
        /// Copy alone sets the fields; nothing is reset beforehand.
        /// </summary>
        public MachineData(MachineData source)
        {
            Copy(source);
        }

        /// <summary>
        /// Clean   
        /// </summary>
        public virtual void Clean()
        {
            // Resets every field except m_inheritRes, which starts as false on a new object.
            m_id = 0;
            m_name = "";
            m_driverId = 0;
            m_driverType = MachineDrivers.None;
            m_autoTrim = AutoTrimTypes.Leave;
            m_resType = ResolutionTypes.DontCare;
            m_resMethod = ResolutionMethods.BiCubic;
            m_res = 0;
            m_resUnit = UnitResTypes.None;
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="source"></param>
        public virtual void Copy(MachineData source)
        {
            // Copies every base field; subclasses copy their own fields in their Copy overloads.
            ID = source.ID;
            Name = source.Name;
            DriverID = source.DriverID;
            DriverType = source.DriverType;

            AutoTrim = source.AutoTrim;

            m_inheritRes = source.m_inheritRes;
            m_resType = source.m_resType;
            m_resMethod = source.m_resMethod;
            m_res = source.m_res;
            m_resUnit = source.m_resUnit;
        }

        public long ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// REquired field
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public long DriverID
        {
            get { return m_driverId; }
            set { m_driverId = value; }
        }

        public MachineDrivers DriverType
        {
            get { return m_driverType; }
            set { m_driverType = value; }
        }

        /// <summary>
        /// Auto trim
        /// </summary>
        public AutoTrimTypes AutoTrim
        {
            get { return m_autoTrim; }
            set { m_autoTrim = value; }
        }

        /// <summary>
        /// frist bit : inherit printer res
        /// </summary>
        public bool InheritRes
        {
            get { return m_inheritRes; }
            set { m_inheritRes = value; }
        }

        public ResolutionTypes ResType
        {
            get { return m_resType; }
            set { m_resType = value; }
        }

        public ResolutionMethods ResMethod
        {
            get { return m_resMethod; }
            set { m_resMethod = value; }
        }

        public long Res
        {
            get { return m_res; }
            set { m_res = value; }
        }

        public UnitResTypes ResUnit
        {
            get { return m_resUnit; }
            set { m_resUnit = value; }
        }

        public bool AutoCorrectSupport
        {
            get
            {
                // True only for these six driver types; every other driver gives false.
                if (DriverType == MachineDrivers.ADW ||
                    DriverType == MachineDrivers.FUJI ||
                    DriverType == MachineDrivers.NHF ||
                    DriverType == MachineDrivers.KM ||
                    DriverType == MachineDrivers.SMI ||
                    DriverType == MachineDrivers.Cyra)
                {
                    return true;
                }
                return false;
            }
        }

        public bool AutoCorrect
        {
            get
            {
                // Reads the setting of the subclass that matches DriverType by casting this to it;
                // if the object's type does not match, the cast throws InvalidCastException. ADW
                // returns the inverse of ReproMode, FUJI needs DSC equal to 1, and NHF, KM and SMI
                // read ColorCorrect. Driver types without a branch give false.
                if (DriverType == MachineDrivers.ADW)
                {
                    MachineDataADW msd = (MachineDataADW)this;
                    return (!msd.ReproMode);
                }
                else if (DriverType == MachineDrivers.FUJI)
                {
                    MachineDataFuji msd = (MachineDataFuji)this;
                    return (msd.DSC == 1);
                }
                else if (DriverType == MachineDrivers.NHF)
                {
                    MachineDataNHF msd = (MachineDataNHF)this;
                    return msd.ColorCorrect;
                }
                else if (DriverType == MachineDrivers.KM)
                {
                    MachineDataKM msd = (MachineDataKM)this;
                    return msd.ColorCorrect;
                }
                else if (DriverType == MachineDrivers.SMI)
                {
                    MachineDataSMI msd = (MachineDataSMI)this;
                    return msd.ColorCorrect;
                }

                return false;
            }
        }


        public static System.Drawing.Bitmap GetMachineImage(MachineDrivers driverType)
        {
            System.Drawing.Bitmap machineImage = null;
            string machineImageName = string.Empty;
            // An unmapped driver gives an empty name, which skips the lookup and returns null.
            if (String.IsNullOrEmpty(machineImageName = GetMachineImageName(driverType)) == false)
            {
                string resourceName = string.Empty;
                System.Reflection.Assembly a =System.Reflection.Assembly.GetExecutingAssembly();
                // Find the matching resource
                string[] resNames =  a.GetManifestResourceNames();
                // Manifest resource names carry a prefix in front of the file name, so the first
                // name ending with it, compared case-insensitively, is chosen.
                foreach (string strResName in resNames)
                {
                    if (strResName.EndsWith(machineImageName, true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        resourceName = strResName;
                        break;
                    }
                }
                if (!String.IsNullOrEmpty(resourceName))
                {
                    // Found the matching resource, we can load it.
                    try
                    {
                        // Any failure to build the bitmap, such as missing or unreadable data,
                        // yields null instead of an exception.
                        machineImage = new System.Drawing.Bitmap(a.GetManifestResourceStream(resourceName));
                    }
                    catch
                    {
                        machineImage = null;
                    }
                }
            }
            return machineImage;
        }

        public static string GetMachineImageName(MachineDrivers driverType)
        {
            // Drivers not listed below map to an empty string.
            string machineImageName = string.Empty;
            if (driverType == MachineDrivers.ADW)
                machineImageName = "Agfa.bmp";
            else if (driverType == MachineDrivers.FUJI)
                machineImageName = "Fuji.bmp";
            else if (driverType == MachineDrivers.MUL)
                machineImageName = "Mul.bmp";
            else if (driverType == MachineDrivers.NHF)
                machineImageName = "Noritsu.bmp";
            else if (driverType == MachineDrivers.None)
                machineImageName = "NoMachine.bmp";
            else if (driverType == MachineDrivers.WIN)
                machineImageName = "WINPrinter.bmp";
            else if (driverType == MachineDrivers.KM)
                machineImageName = "KonicaMinolta.bmp";
            else if (driverType == MachineDrivers.DKS)
                machineImageName = "Dks.bmp";
            else if (driverType == MachineDrivers.MLC)
                machineImageName = "Mlc.bmp";
            else if (driverType == MachineDrivers.CHR)
                machineImageName = "Chr.bmp";
            else if (driverType == MachineDrivers.ZETA)
                machineImageName = "Zeta.bmp";
            else if (driverType == MachineDrivers.THETA)
                machineImageName = "Theta.bmp";
            else if (driverType == MachineDrivers.FUJIMOTO)
                machineImageName = "FujiMoto.bmp";
            else if (driverType == MachineDrivers.XEROX_DP)
                machineImageName = "Pdf.bmp";
            else if (driverType == MachineDrivers.SMI)
                machineImageName = "SMI.bmp";
            else if (driverType == MachineDrivers.XNSM)
                machineImageName = "XNSM.bmp";
            else if (driverType == MachineDrivers.Cyra)
                machineImageName = "Cyra.bmp";
            return machineImageName;
        }

        /// <summary>
        /// GetMachineBmpName
        /// </summary>
        /// <param name="driverType"></param>
        /// <param name="baseFolder"></param>
        /// <returns></returns>
        public static string GetMachineBmpName(MachineDrivers driverType, string baseFolder)
        {
            string bmpName = GetMachineImageName(driverType);

            // An empty folder gives the bare file name; otherwise the platform's separator joins
            // folder and name. An unmapped driver therefore gives the folder followed by the
            // separator alone.
            if (baseFolder != "")
                return baseFolder + CrossPlatform.OsUtils.DirSepStr + bmpName;
            return bmpName;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The virtual call creates the right subclass with its own fields already copied; the
            // base fields are set below.
            MachineData clonedMachine = CloneConcreteMachine();
            //Since his is clone, this properties will always be empty.
            clonedMachine.m_id = 0;
            clonedMachine.m_name = String.Empty;
            // Every other base field is copied from this object.
            clonedMachine.m_driverId = this.m_driverId;
            clonedMachine.m_driverType = this.m_driverType;
            clonedMachine.m_autoTrim = this.m_autoTrim;
            clonedMachine.m_inheritRes = this.m_inheritRes;
            clonedMachine.m_resType = this.m_resType;
            clonedMachine.m_resMethod = this.m_resMethod;
            clonedMachine.m_res = this.m_res;
            clonedMachine.m_resUnit = this.m_resUnit;

            return clonedMachine;
        }

        /// <summary>
        /// Subclasses return a copy of their own type. The base class returns a new default object,
        /// and Clone then fills in its base fields.
        /// </summary>
        public virtual MachineData CloneConcreteMachine()
        {
            return new MachineData();
        }

        /// <summary>
        /// Per-width output settings with unsharp mask values. The constructor sets only the output
        /// set id and the width; the other fields start at false and 0.
        /// </summary>
        public class MachineWidth
        {
            protected long m_outputSetId;
            protected string m_width;
            protected bool m_inheritUSM;
            protected bool m_applyUSM;
            protected double m_USMRadius;
            protected double m_USMAmount;
            protected double m_USMThreshold;

            public MachineWidth()
            {
                m_outputSetId = 0;
                m_width = "";
            }

            public long OutputSetId
            {
                get { return m_outputSetId; }
                set { m_outputSetId = value; }
            }

            public string Width
            {
                get { return m_width; }
                set { m_width = value; }
            }

            public bool InheritUnsharpMask
            {
                get { return m_inheritUSM; }
                set { m_inheritUSM = value; }
            }

            public bool AutoUnsharpMask
            {
                get { return m_applyUSM; }
                set { m_applyUSM = value; }
            }

            public double UnsharpMaskRadius
            {
                get { return m_USMRadius; }
                set { m_USMRadius = value; }
            }

            public double UnsharpMaskAmount
            {
                get { return m_USMAmount; }
                set { m_USMAmount = value; }
            }

            public double UnsharpMaskThreshold
            {
                get { return m_USMThreshold; }
                set { m_USMThreshold = value; }
            }
        }

        /// <summary>
        /// ICC profile choice for a paper surface. The constructor picks Matt, and ColorIntent
        /// starts at the enum's zero value.
        /// </summary>
        public class MachineICC
        {
            protected long m_ICCId;
            protected PaperSurfaces m_paperSurface;
            protected ColorIntents m_colorIntent;

            public MachineICC()
            {
                m_ICCId = 0;
                m_paperSurface = PaperSurfaces.Matt;
            }

            public long ICCId
            {
                get { return m_ICCId; }
                set { m_ICCId = value; }
            }

            public PaperSurfaces PaperSurface
            {
                get { return m_paperSurface; }
                set { m_paperSurface = value; }
            }

            public ColorIntents ColorIntent
            {
                get { return m_colorIntent; }
                set { m_colorIntent = value; }
            }
        }
    }
}
