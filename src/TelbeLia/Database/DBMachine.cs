/*
 * Stores machine definitions in an ODBC database and reads them back as objects of the
 * driver-specific class their DriverType names. A machine is spread over several tables: one
 * Machine row with name, driver type, driver id and auto-trim; key/value rows in Machine_Param,
 * written and read by the nested DBMachineParam; and rows in Machine_Width, Machine_ICC and
 * Default_Machine. Creating goes NewMachine, then NewBaseMachine (insert, then id found by name),
 * then UpdateMachine, which rewrites the row and saves the shared resolution keys before the
 * driver keys. Reading goes ReadMachine or ReadMachines, then ReadMachineByType, which swaps in a
 * typed object. Many methods log errors to the console and return false, 0, -1 or "";
 * ExecuteReader calls sit outside their try blocks, so errors there reach the caller.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Data.Odbc;
using System.Text;
using System.Windows.Forms;

using TelbeLia.Objects;

#endregion


namespace TelbeLia.Database
{
    /// <summary>
    /// Every method works on the inherited m_connection, so it must be open before any call. SQL
    /// text is built with string.Format: ids and enum values are inserted as numbers, and names
    /// pass through ProtectWordForDB inside an N'' Unicode literal. Each statement runs on its own,
    /// with no transaction, so a multi-step save or delete that stops partway leaves its earlier
    /// steps in the database.
    /// </summary>
    public class DBMachine : DBTable
    {
        /// <summary>
        /// Keeps per-machine settings as string values in Machine_Param, one key per setting,
        /// paired with the machine id. Each driver kind has a Save/Read pair that turns its typed
        /// properties into strings on save and parses them back on read. SaveBaseMachine and
        /// ReadBaseMachine handle the resolution keys that every machine gets, whatever its driver.
        /// </summary>
        protected class DBMachineParam : DBParamTable
        {
            /// <summary>
            /// These five keys hold the resolution settings shared by all driver types. Enum values
            /// are stored as their numeric strings, so renumbering ResolutionTypes,
            /// ResolutionMethods or UnitResTypes would change what existing rows mean.
            /// </summary>
            protected const string INHERIT_RESOLUTION = "INHERIT_RESOLUTION";
            protected const string OUTPUT_SIZE_RES_TYPE = "OUTPUT_SIZE_RES_TYPE";
            protected const string OUTPUT_SIZE_RES_METHOD = "OUTPUT_SIZE_RES_METHOD";
            protected const string OUTPUT_SIZE_RES_NUM = "OUTPUT_SIZE_RES_NUM";
            protected const string OUTPUT_SIZE_RES_UNIT = "OUTPUT_SIZE_RES_UNIT";

            //MUL
            protected const string MUL_MACHINE_TYPE = "MACHINE_TYPE";
            /// <summary>
            /// Key strings repeat across driver kinds: HOT_FOLDER for most of them, and
            /// MACHINE_TYPE and COLOR_CORRECT for a few. Each key is always saved with a machine
            /// id, and UpdateMachine sends a machine through one driver's Save method only, so
            /// within one machine's rows the repeats do not clash.
            /// </summary>
            protected const string MUL_HOT_FOLDER = "HOT_FOLDER";

            // NHF
            protected const string NHF_HOT_FOLDER = "HOT_FOLDER";
            protected const string NHF_RESPONSE_FOLDER = "RESPONSE_FOLDER";
            /// <summary>
            /// The three paper finish codes are stored as numeric strings and parsed back with
            /// Convert.ToInt32.
            /// </summary>
            protected const string NHF_MATT = "MATT";
            protected const string NHF_SEMIMATT = "SEMIMATT";
            protected const string NHF_GLOSSY = "GLOSSY";
            /// <summary>
            /// Boolean flags in this table are written as "1" or "0". On read, only the number 1
            /// becomes true, any other number becomes false, and a non-numeric string makes the
            /// whole read fail.
            /// </summary>
            protected const string NHF_COLOR_CORRECT = "COLOR_CORRECT";
            
            // FUJI
            protected const string FUJI_COM_TYPE = "COM_TYPE";
            /// <summary>
            /// Fuji has the most keys: a communication type enum, four folder paths, a device name,
            /// a DSC number and two 1/0 flags.
            /// </summary>
            protected const string FUJI_DEVICE_FOLDER = "DEVICE_FOLDER";
            protected const string FUJI_DIGIIN_FOLDER = "DIGIIN_FOLDER";
            protected const string FUJI_MERGE_FOLDER = "MERGE_FOLDER";
            protected const string FUJI_HOT_FOLDER = "HOT_FOLDER";
            protected const string FUJI_DEVICE = "DEVICE";
            protected const string FUJI_DSC = "DSC";
            protected const string FUJI_CREATE_CMD_FILE = "CREATE_CMD_FILE";
            protected const string FUJI_SUB_FOLDERS = "SUB_FOLDERS";

            // ADW               
            protected const string ADW_LAB_ID = "LAB_ID";
            /// <summary>
            /// LAB_ID and PORT are parsed with Convert.ToInt32 on read; LAB_TYPE is cast to
            /// MachineDataADW.LabTypes.
            /// </summary>
            protected const string ADW_LAB_TYPE = "LAB_TYPE";
            protected const string ADW_DB_FOLDER = "DB_FOLDER";
            protected const string ADW_IP = "IP";
            protected const string ADW_PORT = "PORT";
            protected const string ADW_REPRO_MODE = "REPRO_MODE";

            // WIN
            protected const string WIN_PRINTER_NAME = "PRINTER_NAME";

            // KM               
            protected const string KM_HOT_FOLDER = "HOT_FOLDER";
            protected const string KM_PIC_FOLDER_NAME = "PIC_FOLDER_NAME";
            /// <summary>
            /// KM keeps two paths and a folder name as plain strings, plus a machine type enum and
            /// a color flag.
            /// </summary>
            protected const string KM_SIZES_FILE_PATH = "SIZES_FILE_PATH";
            protected const string KM_MACHINE_TYPE = "MACHINE_TYPE";
            protected const string KM_COLOR_CORRECT = "COLOR_CORRECT";

            // DKS
            protected const string DKS_HOT_FOLDER = "HOT_FOLDER";

            // ZETA
            protected const string ZETA_HOT_FOLDER = "HOT_FOLDER";

            // THETA
            protected const string THETA_HOT_FOLDER = "HOT_FOLDER";

            // FUJIMOTO
            protected const string FUJIMOTO_HOT_FOLDER = "HOT_FOLDER";

            // XEROX
            protected const string XEROX_HOT_FOLDER = "HOT_FOLDER";

            // SMI
            protected const string SMI_HOT_FOLDER = "HOT_FOLDER";
            /// <summary>
            /// SMI stores a hot folder and a 1/0 color correction flag.
            /// </summary>
            protected const string SMI_COLOR_CORRECT = "COLOR_CORRECT";

            // XNSM
            protected const string XNSM_HOT_FOLDER = "HOT_FOLDER";

            // CYRA
            protected const string CYRA_HOT_FOLDER = "HOT_FOLDER";
            /// <summary>
            /// For Cyra this key holds the machine's Enhance property, not a property named
            /// ColorCorrect.
            /// </summary>
            protected const string CYRA_COLOR_CORRECT = "COLOR_CORRECT";




            /// <summary>
            /// A new helper is made on each use; it shares the caller's connection.
            /// </summary>
            public DBMachineParam(OdbcConnection MyConnection)
                : base(MyConnection)
            {
                // Points this helper at the Machine_Param table keyed by Machine_Id; RemoveMachine
                // deletes the same rows directly by that column.
                m_TABLE_NAME = "Machine_Param";
                m_ID_COL_NAME = "Machine_Id";

            }

            /// <summary>
            /// Writes the five resolution keys in order and stops at the first SaveParam failure,
            /// leaving keys written before it in place. Example: a machine with InheritRes true and
            /// Res 300 stores INHERIT_RESOLUTION as the string of BoolToShort(true) and
            /// OUTPUT_SIZE_RES_NUM as "300".
            /// </summary>
            public bool SaveBaseMachine(MachineData machine)
            {
                long machineId = machine.ID;

                // An ID of 0 means the machine has no Machine row yet. NewMachine sets the real id
                // before it calls UpdateMachine, so the check passes on that path.
                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, INHERIT_RESOLUTION, Convert.ToString(BoolToShort(machine.InheritRes))))
                    return false;
                if (!SaveParam(machineId, OUTPUT_SIZE_RES_TYPE, Convert.ToString((long)machine.ResType)))
                    return false;
                if (!SaveParam(machineId, OUTPUT_SIZE_RES_METHOD, Convert.ToString((long)machine.ResMethod)))
                    return false;
                if (!SaveParam(machineId, OUTPUT_SIZE_RES_NUM, Convert.ToString(machine.Res)))
                    return false;
                if (!SaveParam(machineId, OUTPUT_SIZE_RES_UNIT, Convert.ToString((long)machine.ResUnit)))
                    return false;

                return true;
            }
            /// <summary>
            /// Reads the same five keys back. value is reused for every key, so each ReadParam must
            /// succeed before its conversion runs; a false return leaves the fields read so far
            /// already set on machine. Unlike the save, there is no check for ID 0.
            /// </summary>
            public bool ReadBaseMachine(MachineData machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, INHERIT_RESOLUTION, ref value))
                        return false;
                    // Convert.ToInt16 followed by ShortToBool reverses the BoolToShort used when
                    // saving.
                    machine.InheritRes = ShortToBool(Convert.ToInt16(value)); 
                    if (!ReadParam(machineId, OUTPUT_SIZE_RES_TYPE, ref value))
                        return false;
                    // An enum cast accepts any integer, so a stored number with no matching member
                    // still gives a value instead of an error.
                    machine.ResType = (ResolutionTypes)Convert.ToInt32(value);
                    if (!ReadParam(machineId, OUTPUT_SIZE_RES_METHOD, ref value))
                        return false;
                    machine.ResMethod = (ResolutionMethods)Convert.ToInt32(value);
                    if (!ReadParam(machineId, OUTPUT_SIZE_RES_NUM, ref value))
                        return false;
                    // An empty or non-numeric string throws FormatException here; the catch below
                    // turns it into false.
                    machine.Res = Convert.ToInt32(value);
                    if (!ReadParam(machineId, OUTPUT_SIZE_RES_UNIT, ref value))
                        return false;
                    machine.ResUnit = (UnitResTypes)Convert.ToInt32(value);

                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// A machine with driver type None has no driver keys, so saving it is just the shared
            /// resolution keys.
            /// </summary>
            public bool SaveNoMachine(MachineData machine)
            {
                return this.SaveBaseMachine(machine);
            }

            /// <summary>
            /// Reading a None machine is likewise just the shared resolution keys.
            /// </summary>
            public bool ReadNoMachine(MachineData machine)
            {
                return this.ReadBaseMachine(machine);
            }

            /// <summary>
            /// Stores the NHF folders, three paper codes and the color flag. It doesn't write the
            /// shared resolution keys; UpdateMachine calls SaveBaseMachine before it.
            /// </summary>
            public bool SaveNHFMachine(MachineDataNHF machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, NHF_HOT_FOLDER, machine.HotFolder))
                    return false;
                if (!SaveParam(machineId, NHF_RESPONSE_FOLDER, machine.ResponseFolder))
                    return false;
                if (!SaveParam(machineId, NHF_MATT, Convert.ToString(machine.MattCode)))
                    return false;
                if (!SaveParam(machineId, NHF_SEMIMATT, Convert.ToString(machine.SemiMattCode)))
                    return false;
                if (!SaveParam(machineId, NHF_GLOSSY, Convert.ToString(machine.GlossyCode)))
                    return false;
                if (!SaveParam(machineId, NHF_COLOR_CORRECT, machine.ColorCorrect ? "1" : "0"))
                    return false;
                return true;
            }
            /// <summary>
            /// All six keys must exist; a missing key returns false with the fields read before it
            /// already set.
            /// </summary>
            public bool ReadNHFMachine(MachineDataNHF machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, NHF_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                    if (!ReadParam(machineId, NHF_RESPONSE_FOLDER, ref value))
                        return false;
                    machine.ResponseFolder = value;
                    if (!ReadParam(machineId, NHF_MATT, ref value))
                        return false;
                    machine.MattCode = Convert.ToInt32(value);
                    if (!ReadParam(machineId, NHF_SEMIMATT, ref value))
                        return false;
                    machine.SemiMattCode = Convert.ToInt32(value);
                    if (!ReadParam(machineId, NHF_GLOSSY, ref value))
                        return false;
                    machine.GlossyCode = Convert.ToInt32(value);
                    if (!ReadParam(machineId, NHF_COLOR_CORRECT, ref value))
                        return false;
                    // Example: a stored "1" gives true, "0" or "2" give false, and "" throws, so
                    // the method returns false.
                    machine.ColorCorrect = ((Convert.ToInt32(value) == 1) ? true : false);

                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// DKS, like ZETA, THETA, FUJIMOTO, XEROX and XNSM, keeps only a HOT_FOLDER path,
            /// stored and read as the plain string with no conversion.
            /// </summary>
            public bool SaveDKSMachine(MachineDataDKS machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, DKS_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// A missing HOT_FOLDER key returns false and leaves HotFolder unchanged.
            /// </summary>
            public bool ReadDKSMachine(MachineDataDKS machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, DKS_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The MUL machine type is written as the string of its long value, then the hot folder
            /// path.
            /// </summary>
            public bool SaveMULMachine(MachineDataMUL machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, MUL_MACHINE_TYPE, Convert.ToString((long)machine.MachineType)))
                    return false;
                if (!SaveParam(machineId, MUL_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// Reads the machine type first; if it fails to parse, the hot folder is not read.
            /// </summary>
            public bool ReadMULMachine(MachineDataMUL machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, MUL_MACHINE_TYPE, ref value))
                        return false;
                    // The value was written from a long but is parsed as Int32, so only numbers
                    // within Int32 range read back.
                    machine.MachineType = (MachineDataMUL.MachineTypes)Convert.ToInt32(value);
                    if (!ReadParam(machineId, MUL_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// LabType is written as an int, and ReproMode as 1 or 0 through Convert.ToString,
            /// giving the same "1"/"0" strings the other flags use.
            /// </summary>
            public bool SaveADWMachine(MachineDataADW machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, ADW_LAB_ID, Convert.ToString(machine.LabID)))
                    return false;
                if (!SaveParam(machineId, ADW_LAB_TYPE, Convert.ToString((int)machine.LabType)))
                    return false;
                if (!SaveParam(machineId, ADW_DB_FOLDER, machine.DBFolder))
                    return false;
                if (!SaveParam(machineId, ADW_IP, machine.IP))
                    return false;
                if (!SaveParam(machineId, ADW_PORT, Convert.ToString(machine.Port)))
                    return false;
                if (!SaveParam(machineId, ADW_REPRO_MODE, Convert.ToString(machine.ReproMode ? 1 : 0)))
                    return false;
                return true;
            }
            /// <summary>
            /// Six keys are read in the order they are saved; each conversion can throw and turn
            /// the whole read into false.
            /// </summary>
            public bool ReadADWMachine(MachineDataADW machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, ADW_LAB_ID, ref value))
                        return false;
                    machine.LabID = Convert.ToInt32(value);
                    if (!ReadParam(machineId, ADW_LAB_TYPE, ref value))
                        return false;
                    machine.LabType = (MachineDataADW.LabTypes)Convert.ToInt32(value);
                    if (!ReadParam(machineId, ADW_DB_FOLDER, ref value))
                        return false;
                    machine.DBFolder = value;
                    if (!ReadParam(machineId, ADW_IP, ref value))
                        return false;
                    machine.IP = value;
                    if (!ReadParam(machineId, ADW_PORT, ref value))
                        return false;
                    machine.Port = Convert.ToInt32(value);
                    if (!ReadParam(machineId, ADW_REPRO_MODE, ref value))
                        return false;
                    machine.ReproMode = ((Convert.ToInt32(value) == 1) ? true : false);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The keys are written in a different order from the one ReadFujiMachine reads them
            /// in. Each key is looked up by name, so the order only decides which keys already
            /// exist when a save stops early.
            /// </summary>
            public bool SaveFujiMachine(MachineDataFuji machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, FUJI_COM_TYPE, Convert.ToString((int)machine.ComType)))
                    return false;
                if (!SaveParam(machineId, FUJI_DIGIIN_FOLDER, machine.DiginFolder))
                    return false;
                if (!SaveParam(machineId, FUJI_MERGE_FOLDER, machine.MergeFolder))
                    return false;
                if (!SaveParam(machineId, FUJI_DEVICE_FOLDER, machine.DeviceFolder))
                    return false;
                if (!SaveParam(machineId, FUJI_HOT_FOLDER, machine.HotFolder))
                    return false;
                if (!SaveParam(machineId, FUJI_DEVICE, machine.Device))
                    return false;
                if (!SaveParam(machineId, FUJI_DSC, Convert.ToString(machine.DSC)))
                    return false;
                // Both flags are stored as "1" or "0" and read back with Convert.ToInt16.
                if (!SaveParam(machineId, FUJI_CREATE_CMD_FILE, (machine.CreateCmdFile ? "1" : "0")))
                    return false;
                if (!SaveParam(machineId, FUJI_SUB_FOLDERS, (machine.SubFolders ? "1" : "0")))
                    return false;
                return true;
            }

            /// <summary>
            /// DSC and both flags are parsed with Convert.ToInt16, so a stored value outside
            /// -32768..32767 or a non-numeric one throws and the read returns false.
            /// </summary>
            public bool ReadFujiMachine(MachineDataFuji machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, FUJI_COM_TYPE, ref value))
                        return false;
                    machine.ComType = (MachineDataFuji.ComTypes) Convert.ToInt32(value);
                    if (!ReadParam(machineId, FUJI_DEVICE_FOLDER, ref value))
                        return false;
                    machine.DeviceFolder = value;
                    if (!ReadParam(machineId, FUJI_DIGIIN_FOLDER, ref value))
                        return false;
                    machine.DiginFolder = value;
                    if (!ReadParam(machineId, FUJI_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                    if (!ReadParam(machineId, FUJI_MERGE_FOLDER, ref value))
                        return false;
                    machine.MergeFolder = value;
                    if (!ReadParam(machineId, FUJI_DEVICE, ref value))
                        return false;
                    machine.Device = value;
                    if (!ReadParam(machineId, FUJI_DSC, ref value))
                        return false;
                    machine.DSC = Convert.ToInt16(value);
                    if (!ReadParam(machineId, FUJI_CREATE_CMD_FILE, ref value))
                        return false;
                    // Only the value 1 gives true; any other number gives false.
                    machine.CreateCmdFile = (Convert.ToInt16(value) == 1);
                    if (!ReadParam(machineId, FUJI_SUB_FOLDERS, ref value))
                        return false;
                    machine.SubFolders = (Convert.ToInt16(value) == 1);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// WIN stores just the printer name as given.
            /// </summary>
            public bool SaveWINMachine(MachineDataWIN machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, WIN_PRINTER_NAME, machine.PrinterName))
                    return false;
                return true;
            }
            /// <summary>
            /// The printer name is read back as stored.
            /// </summary>
            public bool ReadWINMachine(MachineDataWIN machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, WIN_PRINTER_NAME, ref value))
                        return false;
                    machine.PrinterName = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// MachineType is written as its int value; the hot folder, picture folder name and
            /// sizes file path are stored as given.
            /// </summary>
            public bool SaveKMMachine(MachineDataKM machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, KM_HOT_FOLDER, machine.HotFolder))
                    return false;
                if (!SaveParam(machineId, KM_PIC_FOLDER_NAME, machine.PicFolderName))
                    return false;
                if (!SaveParam(machineId, KM_SIZES_FILE_PATH, machine.SizesFilePath))
                    return false;
                if (!SaveParam(machineId, KM_MACHINE_TYPE, ((int)machine.MachineType).ToString()))
                    return false;
                if (!SaveParam(machineId, KM_COLOR_CORRECT, machine.ColorCorrect ? "1" : "0"))
                    return false;
                return true;
            }
            /// <summary>
            /// Five keys must all exist; the machine type is cast to MachineDataKM.MachineTypes,
            /// and the color flag is true only for 1.
            /// </summary>
            public bool ReadKMMachine(MachineDataKM machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, KM_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                    if (!ReadParam(machineId, KM_PIC_FOLDER_NAME, ref value))
                        return false;
                    machine.PicFolderName = value;
                    if (!ReadParam(machineId, KM_SIZES_FILE_PATH, ref value))
                        return false;
                    machine.SizesFilePath = value;
                    if (!ReadParam(machineId, KM_MACHINE_TYPE, ref value))
                        return false;
                    machine.MachineType = (MachineDataKM.MachineTypes)Convert.ToInt32(value);
                    if (!ReadParam(machineId, KM_COLOR_CORRECT, ref value))
                        return false;
                    machine.ColorCorrect = ((Convert.ToInt32(value) == 1) ? true : false);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// MLC stores no driver keys: both methods return true without touching the database,
            /// so such a machine keeps only the shared resolution keys.
            /// </summary>
            public bool SaveMLCMachine(MachineDataMLC machine)
            {
                return true;
            }
            public bool ReadMLCMachine(MachineDataMLC machine)
            {
                return true;
            }

            /// <summary>
            /// CHR works the same way: no driver keys, and both methods return true.
            /// </summary>
            public bool SaveCHRMachine(MachineDataCHR machine)
            {
                return true;
            }
            public bool ReadCHRMachine(MachineDataCHR machine)
            {
                return true;
            }

            /// <summary>
            /// ZETA keeps only its hot folder path.
            /// </summary>
            public bool SaveZETAMachine(MachineDataZeta machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, ZETA_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// The hot folder is read back as stored.
            /// </summary>
            public bool ReadZETAMachine(MachineDataZeta machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, ZETA_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// THETA keeps only its hot folder path.
            /// </summary>
            public bool SaveTHETAMachine(MachineDataTheta machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, THETA_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// The hot folder is read back as stored.
            /// </summary>
            public bool ReadTHETAMachine(MachineDataTheta machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, THETA_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// FUJIMOTO keeps only its hot folder path.
            /// </summary>
            public bool SaveFujiMotoMachine(MachineDataFujiMoto machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, FUJIMOTO_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// The hot folder is read back as stored.
            /// </summary>
            public bool ReadFujiMotoMachine(MachineDataFujiMoto machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, FUJIMOTO_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// XEROX keeps only its hot folder path.
            /// </summary>
            public bool SaveXeroxMachine(MachineDataXerox machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, XEROX_HOT_FOLDER, machine.HotFolder))
                    return false;
                return true;
            }
            /// <summary>
            /// The hot folder is read back as stored.
            /// </summary>
            public bool ReadXeroxMachine(MachineDataXerox machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, XEROX_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// XNSM keeps only its hot folder path.
            /// </summary>
            public bool SaveXNSMMachine(MachineDataXNSM machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, XNSM_HOT_FOLDER, machine.HotFolder))
                    return false;

                return true;
            }
            /// <summary>
            /// The hot folder is read back as stored.
            /// </summary>
            public bool ReadXNSMMachine(MachineDataXNSM machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, XNSM_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// SMI writes its folder first, then the color flag as "1" or "0".
            /// </summary>
            public bool SaveSMIMachine(MachineDataSMI machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, SMI_HOT_FOLDER, machine.HotFolder))
                    return false;
                if (!SaveParam(machineId, SMI_COLOR_CORRECT, machine.ColorCorrect ? "1" : "0"))
                    return false;

                return true;
            }
            /// <summary>
            /// The color flag is true only for the number 1.
            /// </summary>
            public bool ReadSMIMachine(MachineDataSMI machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, SMI_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                    if (!ReadParam(machineId, SMI_COLOR_CORRECT, ref value))
                        return false;
                    machine.ColorCorrect = ((Convert.ToInt32(value) == 1) ? true : false);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The Enhance flag goes under the COLOR_CORRECT key as "1" or "0".
            /// </summary>
            public bool SaveCyraMachine(MachineDataCyra machine)
            {
                long machineId = machine.ID;

                if (machineId == 0)
                    return false;

                if (!SaveParam(machineId, CYRA_HOT_FOLDER, machine.HotFolder))
                    return false;
                if (!SaveParam(machineId, CYRA_COLOR_CORRECT, machine.Enhance ? "1" : "0"))
                    return false;

                return true;
            }
            /// <summary>
            /// COLOR_CORRECT is read back into Enhance; only 1 gives true.
            /// </summary>
            public bool ReadCyraMachine(MachineDataCyra machine)
            {
                long machineId = machine.ID;
                try
                {
                    string value = "";
                    if (!ReadParam(machineId, CYRA_HOT_FOLDER, ref value))
                        return false;
                    machine.HotFolder = value;
                    if (!ReadParam(machineId, CYRA_COLOR_CORRECT, ref value))
                        return false;
                    machine.Enhance = ((Convert.ToInt32(value) == 1) ? true : false);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// These methods return true without any database access.
            /// </summary>
            public bool SaveJdfDPMachine(MachineDataJdfDigitalPrinter machine)
            {
                return true;
            }
            public bool ReadJdfDPMachine(MachineDataJdfDigitalPrinter machine)
            {
                return true;
            }
        }
        #region Public Methods

        /// <summary>
        /// Passes the connection to DBTable; all queries in this class run on it.
        /// </summary>
        public DBMachine(OdbcConnection MyConnection) : base(MyConnection)
        {
        }

        /// <summary>
        /// Delegates to the inherited ObjectExists with the machine table and its machine_id
        /// column.
        /// </summary>
        public bool MachineExists(long id)
        {
            return ObjectExists("machine", "machine_id", id);
        }

        /// <summary>
        /// Creates a machine in two steps: NewBaseMachine inserts the Machine row and finds its id
        /// by name, then UpdateMachine rewrites that row and saves all parameters. Returns the new
        /// id, or 0 if either step fails; when the second step fails, the inserted row stays in the
        /// table. On success machine.ID holds the new id.
        /// </summary>
        public long NewMachine(MachineData machine)
        {
            long machineId = NewBaseMachine(machine);
            if (machineId == 0)
                return 0;

            // UpdateMachine and every Save method refuse ID 0, so the id must be on the object
            // before the parameters are written.
            machine.ID = machineId;
            bool result = UpdateMachine(machine);
            if (result == false)
                return 0;
            
            machine.ID = machineId;
            return machineId;
        }
        /// <summary>
        /// Updates the Machine row, then the shared resolution keys, then the keys for the
        /// machine's driver type, stopping at the first failure. A failure partway leaves the
        /// earlier writes in the database.
        /// </summary>
        public bool UpdateMachine(MachineData machine)
        {
            long machineId = machine.ID;
            if (machineId == 0)
                return false;

            if (!UpdateBaseMachine(machine))
                return false;

            // The parameter helper shares this object's connection.
            DBMachineParam dbParam = new DBMachineParam(m_connection);

            if (!dbParam.SaveBaseMachine(machine))
                return false;

            bool result = false;

            // for each machine - save parameters
            switch(machine.DriverType)
            {
                // Each cast throws InvalidCastException if machine's runtime type doesn't match
                // its DriverType, and nothing here catches it. A DriverType with no case leaves
                // result false, so the update reports failure even though the Machine row and
                // resolution keys were already written.
                case MachineDrivers.NHF:
                    result = dbParam.SaveNHFMachine((MachineDataNHF)machine);
                    break;
                case MachineDrivers.ADW:
                    result = dbParam.SaveADWMachine((MachineDataADW)machine);
                    break;
                case MachineDrivers.FUJI:
                    result = dbParam.SaveFujiMachine((MachineDataFuji)machine);
                    break;
                case MachineDrivers.MUL:
                    result = dbParam.SaveMULMachine((MachineDataMUL)machine);
                    break;
                case MachineDrivers.WIN:
                    result = dbParam.SaveWINMachine((MachineDataWIN)machine);
                    break;
                case MachineDrivers.KM:
                    result = dbParam.SaveKMMachine((MachineDataKM)machine);
                    break;
                case MachineDrivers.DKS:
                    result = dbParam.SaveDKSMachine((MachineDataDKS)machine);
                    break;
                case MachineDrivers.MLC:
                    result = dbParam.SaveMLCMachine((MachineDataMLC)machine);
                    break;
                case MachineDrivers.CHR:
                    result = dbParam.SaveCHRMachine((MachineDataCHR)machine);
                    break;
                case MachineDrivers.ZETA:
                    result = dbParam.SaveZETAMachine((MachineDataZeta)machine);
                    break;
                case MachineDrivers.THETA:
                    result = dbParam.SaveTHETAMachine((MachineDataTheta)machine);
                    break;
                case MachineDrivers.FUJIMOTO:
                    result = dbParam.SaveFujiMotoMachine((MachineDataFujiMoto)machine);
                    break;
                case MachineDrivers.XEROX_DP:
                    result = dbParam.SaveXeroxMachine((MachineDataXerox)machine);
                    break;
                case MachineDrivers.SMI:
                    result = dbParam.SaveSMIMachine((MachineDataSMI)machine);
                    break;
                case MachineDrivers.XNSM:
                    result = dbParam.SaveXNSMMachine((MachineDataXNSM)machine);
                    break;
                case MachineDrivers.Cyra:
                    result = dbParam.SaveCyraMachine((MachineDataCyra)machine);
                    break;
                // A None machine has only the shared keys, already saved above.
                case MachineDrivers.None:
                    result = true;
                    break;
            }

            if (result == false)
                return false;

            return true;
        }
        /// <summary>
        /// machine must come in with its ID set. ReadBaseMachine fills the base fields and
        /// resolution keys, and if that fails the method returns before any typed read.
        /// ReadMachineByType may then replace the caller's reference with a driver-specific object,
        /// which is why machine is passed by ref.
        /// </summary>
        public bool ReadMachine(ref MachineData machine)
        {
            if (!ReadBaseMachine(machine))
                return false;

            return ReadMachineByType(ref machine);

        }

        /// <summary>
        /// Builds a count query for jobs using this machine and leaves the decision to the
        /// inherited LinkedToObject.
        /// </summary>
        public bool LinkedToJob(long machineID)
        {
            string query = string.Format("select count(*) from job where machine_id = {0}", machineID);
            return LinkedToObject(query);
        }
        /// <summary>
        /// Same test against Default_Machine, for machines set as a default for some output set and
        /// paper surface.
        /// </summary>
        public bool LinkedToDefaults(long machineID)
        {
            string query = string.Format("select count(*) from default_machine where machine_id = {0}", machineID);
            return LinkedToObject(query);
        }

        /// <summary>
        /// Appends one MachineWidth per Machine_Width row for the machine, sorted by Ordering,
        /// which UpdateMachineWidth sets to each entry's list index. Rows already in list stay.
        /// Returns true once all rows are read, including when there are none.
        /// </summary>
        public bool ReadMachineWidth(long machineID, ArrayList list)
        {
            bool status = false;
            string query = "";

            query = string.Format("SELECT * from machine_width where Machine_Id = {0} order by Ordering", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            // ExecuteReader runs outside the try, so a query error reaches the caller instead of
            // becoming false.
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                while (reader.Read())
                {
                    MachineData.MachineWidth width = new MachineData.MachineWidth();
                    // ExecuteReader on an OdbcCommand returns an OdbcDataReader, so this cast
                    // holds; ReadMachineWidthData needs that type.
                    ReadMachineWidthData((OdbcDataReader)reader, width);
                    list.Add(width);
                }
                status = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return status;
        }
        /// <summary>
        /// Fills width from the first row whose Width equals machineWidth and returns true; returns
        /// false when no row matches or reading throws.
        /// </summary>
        public bool ReadMachineWidth(long machineID, string machineWidth, MachineData.MachineWidth width)
        {
            bool status = false;
            string query = "";

            query = string.Format("SELECT * from machine_width where Machine_Id = {0} and Width = ?", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            // ODBC binds ? placeholders by position, so the @Width name plays no part in matching;
            // a null machineWidth is sent as an empty string.
            cmd.Parameters.AddWithValue("@Width", machineWidth ?? "");
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                if (reader.Read())
                {
                    ReadMachineWidthData((OdbcDataReader)reader, width);
                    status = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return status;
        }
        /// <summary>
        /// Returns the Width of the first row for this machine and output set, or "" when none
        /// matches or reading throws.
        /// </summary>
        public string ReadMatchingWidth(long machineID, long outputSetId)
        {
            string retVal = "";
            string query = "";

            query = string.Format("SELECT Width from machine_width where Machine_Id = {0} and Output_Set_Id = {1}", machineID, outputSetId);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                if (reader.Read())
                {
                    retVal  = reader.GetString(reader.GetOrdinal("Width"));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return retVal;
        }

        /// <summary>
        /// Replaces the machine's widths: deletes all rows, then inserts the list entries with
        /// Ordering 0, 1, 2 and so on, so ReadMachineWidth returns them in list order. An empty
        /// list just clears the rows and returns true. The first failed insert returns false, with
        /// earlier entries inserted and later ones missing.
        /// </summary>
        public bool UpdateMachineWidth(long machineID, ArrayList list)
        {
            // Errors from the delete are only logged, so inserts still run after a failed delete.
            RemoveMachineWidth(machineID);

            for (int i=0; i < list.Count; i++)
            {
                MachineData.MachineWidth width = (MachineData.MachineWidth)list[i];
                if (!NewMachineWidth(machineID, (long)i, width))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Deletes every width row of the machine; an error is written to the console and not
        /// reported to the caller.
        /// </summary>
        public void RemoveMachineWidth(long machineID)
        {
            string query = string.Format("DELETE FROM Machine_Width WHERE Machine_ID = {0}", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            cmd.CommandText = query;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }           
        }

        /// <summary>
        /// Appends to widths each distinct width string the machine has for any of the jobs' output
        /// sets. Example: jobs with OutputSetId 4, 7, 4 on machine 2 build the filter
        /// "output_set_id = 4 or output_set_id = 7", and a width that exists for both sets is added
        /// once because of DISTINCT. Existing entries in widths are kept, so repeats across calls
        /// are possible.
        /// </summary>
        public void ReadJobsSharedWidths(long machineID, ArrayList jobs, ArrayList widths)
        {
            string queryWhere = "";
            for (int i = 0; i < jobs.Count; i++)
            {
                JobData job = (JobData)jobs[i];
                // skip duplicates
                bool noDups = false;
                // noDups is set when an earlier job in the list has the same output set id; that
                // id is already in the filter, so this job is skipped. Each job is compared with
                // all earlier ones, so the cost grows with the square of the job count.
                for (int j = 0; j < i; j++)
                {
                    JobData prev = (JobData)jobs[j];
                    if (job.OutputSetId == prev.OutputSetId)
                    {
                        noDups = true;
                        break;
                    }
                }
                if (noDups)
                    continue;

                if (queryWhere != "")
                    queryWhere += " or ";
                queryWhere += string.Format("output_set_id = {0}", job.OutputSetId);
            }

            // With no jobs there is no filter; the method returns without querying and widths
            // stays unchanged.
            if (queryWhere == "")
                return;

            // The parentheses keep the OR terms inside the machine_id condition, so widths of
            // other machines are not matched.
            string query = string.Format("select distinct width from machine_width where machine_id = {0} and ({1})"
                                                , machineID, queryWhere);
            
            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                while (reader.Read())
                {
                    string width = reader.GetString(reader.GetOrdinal("width"));
                    widths.Add(width);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Appends one MachineICC per Machine_ICC row, sorted by the Paper_Surface number; returns
        /// true once all rows are read, even if none.
        /// </summary>
        public bool ReadMachineICCs(long machineID, ArrayList list)
        {
            bool status = false;
            string query = "";

            query = string.Format("SELECT * from Machine_ICC where Machine_Id = {0} order by Paper_Surface", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                while (reader.Read())
                {
                    MachineData.MachineICC icc = new MachineData.MachineICC();
                    icc.ICCId = reader.GetInt32(reader.GetOrdinal("ICC_Id"));
                    icc.PaperSurface = (PaperSurfaces)reader.GetInt32(reader.GetOrdinal("Paper_Surface"));
                    icc.ColorIntent = (ColorIntents)reader.GetInt32(reader.GetOrdinal("Color_Intent"));
                    list.Add(icc);
                }
                status = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return status;
        }
        /// <summary>
        /// Looks up the profile for one paper surface. Only ICCId and ColorIntent are set on icc;
        /// its PaperSurface stays as the caller set it. The first matching row wins, and false
        /// means no row or a read error.
        /// </summary>
        public bool ReadMachineICC(long machineID, PaperSurfaces paper, MachineData.MachineICC icc)
        {
            bool status = false;
            string query = "";

            query = string.Format("SELECT * from Machine_ICC where Machine_Id = {0} and Paper_Surface = {1}", machineID, (int)paper);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                if (reader.Read())
                {
                    icc.ICCId = reader.GetInt32(reader.GetOrdinal("ICC_Id"));
                    icc.ColorIntent = (ColorIntents)reader.GetInt32(reader.GetOrdinal("Color_Intent"));
                    status = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return status;
        }

        /// <summary>
        /// Replaces the machine's ICC rows the same way UpdateMachineWidth does: delete all, insert
        /// each entry, stop with false at the first failed insert.
        /// </summary>
        public bool UpdateMachineICCs(long machineID, ArrayList list)
        {
            // Delete errors are only logged, so the inserts still run.
            RemoveMachineICCs(machineID);

            for (int i = 0; i < list.Count; i++)
            {
                MachineData.MachineICC ICC = (MachineData.MachineICC)list[i];
                if (!NewMachineICC(machineID, (long)i, ICC))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Deletes every ICC row of the machine; an error is written to the console and not
        /// reported to the caller.
        /// </summary>
        public void RemoveMachineICCs(long machineID)
        {
            string query = string.Format("DELETE FROM Machine_ICC WHERE Machine_ID = {0}", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            cmd.CommandText = query;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }


        /// <summary>
        /// Returns the machine chosen in Default_Machine for an output set and paper surface, or 0
        /// when there is no row or reading throws. Machine_Id is read with GetInt32 and widened to
        /// long.
        /// </summary>
        public long FindDefaultMachineId(long outputSetId, PaperSurfaces paper)
        {
            long machineId = 0;
            string query = "";

            query = string.Format("SELECT * from Default_Machine where Output_Set_Id = {0} and Paper_Surface = {1}", outputSetId, (int)paper);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            IDataReader reader = cmd.ExecuteReader();

            try
            {
                if (reader.Read())
                {
                    machineId = reader.GetInt32(reader.GetOrdinal("Machine_Id"));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            finally
            {
                reader.Close();
            }
            return machineId;
        }
        /// <summary>
        /// Falls back to the common default from DBCommonConfig when no per-output-set default
        /// exists; the result is 0 only if both lookups give 0.
        /// </summary>
        public long ReadDefaultMachineId(long outputSetId, PaperSurfaces paper)
        {
            long machineId = FindDefaultMachineId(outputSetId, paper);
            if (machineId == 0)
            {
                DBCommonConfig dbConfig = new DBCommonConfig(m_connection);
                machineId = dbConfig.ReadDefaultMachineId();
            }

            return machineId;
        }
        /// <summary>
        /// Inserts without checking for an existing row for the same output set and surface;
        /// FindDefaultMachineId reads only the first row it gets back. Returns the rows inserted,
        /// or -1 when the insert throws.
        /// </summary>
        public int SaveDefaultMachineId(long outputSetId, PaperSurfaces paper, long machineId)
        {
            int res = -1;
            string query = string.Format("insert into Default_Machine (output_set_id, paper_surface, machine_id) values ({0}, {1}, {2})", outputSetId, (int)paper, machineId);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            try
            {
                res = (int)cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return res;
        }
        /// <summary>
        /// Returns the number of rows deleted, 0 if there was none, or -1 when the delete throws.
        /// </summary>
        public int RemoveDefaultMachineId(long outputSetId, PaperSurfaces paper)
        {
            int res = -1;
            string query = string.Format("DELETE FROM Default_Machine WHERE Output_Set_Id = {0} AND Paper_Surface = {1}", outputSetId, (int)paper);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            try
            {
                res = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return res;
        }
        /// <summary>
        /// Removes the defaults for every paper surface of the output set; returns rows deleted or
        /// -1 on error.
        /// </summary>
        public int RemoveDefaultMachineId(long outputSetId)
        {
            int res = -1;
            string query = string.Format("DELETE from Default_Machine where Output_Set_Id = {0}", outputSetId);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            try
            {
                res = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return res;
        }

        /// <summary>
        /// Loads every Machine row sorted by name, then turns each into its driver-specific object
        /// with its parameters. The result of each typed read is ignored, so a machine whose
        /// parameters fail to read is still added. For typed drivers the list gets the new object
        /// ReadMachineByType leaves in machine, not the base one.
        /// </summary>
        public void ReadMachines(ArrayList list)
        {
            ArrayList baseMachines = new ArrayList();
            ReadBaseMachines(baseMachines);
            for (int i = 0; i < baseMachines.Count; i++)
            {
                MachineData machine = (MachineData)baseMachines[i];
                // ReadBaseMachines reads only Machine columns; the shared resolution keys are
                // filled by the last step of ReadMachineByType.
                ReadMachineByType(ref machine);
                list.Add(machine);
            }
        }

        /// <summary>
        /// Finds a machine id by exact name, returning 0 if no row matches. The name goes through
        /// ProtectWordForDB and an N'' literal, as in the insert, so the same text matches. With
        /// several rows of that name, the first row returned is used. There is no catch here;
        /// NewBaseMachine catches what this throws.
        /// </summary>
        public long ReadMachineID(string name)
        {
            long machineId = 0;
            string query = "";
            string protectedMachineName = ProtectWordForDB(name);

            query = string.Format("select Machine_Id from machine where Name = N'{0}'", protectedMachineName);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            OdbcDataReader reader = cmd.ExecuteReader();

            try
            {
                if (reader.Read())
                {
                    machineId = reader.GetInt32(reader.GetOrdinal("Machine_Id"));
                }
            }
            finally
            {
                reader.Close();
            }
            return machineId;
        }
        /// <summary>
        /// Deletes a machine's row and all rows tied to it by Machine_ID: parameters, widths and
        /// ICC profiles. Each delete logs its own error and the next one still runs.
        /// Default_Machine and job rows are not deleted here; LinkedToJob and LinkedToDefaults
        /// report them.
        /// </summary>
        public void RemoveMachine(long machineID)
        {
            string query = "";

            query = string.Format("DELETE FROM Machine WHERE Machine_ID = {0}", machineID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            query = string.Format("DELETE FROM Machine_Param WHERE Machine_ID = {0}", machineID);

            // The same command object is reused with new text for the parameter rows.
            cmd.CommandText = query;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            RemoveMachineWidth(machineID);
            RemoveMachineICCs(machineID);
        }
        /// <summary>
        /// Renames the machine. Returns true whenever the statement runs, even if no row had that
        /// id; false only when it throws.
        /// </summary>
        public bool UpdateMachineName(long machineId, string name)
        {
            string protectedMachineName = ProtectWordForDB(name);
            string query = "";

            query = string.Format("update machine set Name = N'{0}' where Machine_Id = {1}", protectedMachineName, machineId);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            return true;
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Fills machine from its Machine row, then reads the shared resolution keys. Returns false
        /// if there is no row or the key read fails, but the key read runs in both cases. Errors
        /// from the query itself reach the caller, since the try has only a finally.
        /// </summary>
        public bool ReadBaseMachine(MachineData machine)
        {
            bool retVal = false;


            string query = "";

            query = string.Format("select * from machine where Machine_Id = {0}", machine.ID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            OdbcDataReader reader = cmd.ExecuteReader();

            try
            {                
                if (reader.Read())
                {
                    ReadMachineData(reader, machine);
                    retVal = true;
                }
            }
            finally
            {
                reader.Close();
            }

            // Base fields come from the Machine row, resolution settings from Machine_Param.
            DBMachineParam dbParam = new DBMachineParam(m_connection);

            if (!dbParam.ReadBaseMachine(machine))
                retVal = false;

            return retVal;
        }
        /// <summary>
        /// Appends a plain MachineData per Machine row, sorted by name, with no parameters read.
        /// Errors reach the caller after the reader is closed.
        /// </summary>
        public void ReadBaseMachines(ArrayList list)
        {
            string query = "";

            query = string.Format("SELECT * from machine order by name");

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            OdbcDataReader reader = cmd.ExecuteReader();
            try
            {               
                while (reader.Read())
                {
                    MachineData machine = new MachineData();
                    ReadMachineData(reader, machine);
                    list.Add(machine);
                }
            }
            finally
            {
                reader.Close();
            }

        }
        /// <summary>
        /// Inserts one width row with its output set and unsharp mask settings. The two flags go in
        /// as BoolToShort values, matching the Int16 reads in ReadMachineWidthData. Returns true
        /// only when exactly one row was inserted; false on any other count or an error.
        /// </summary>
        protected bool NewMachineWidth(long machineID, long ordering, MachineData.MachineWidth width)
        {
            bool status = false;
            string query = string.Format("insert into machine_width (Machine_Id, Ordering, Width," +
                                            "Output_set_Id, Inherit_USM, Apply_USM, Radius, Amount,Threshold) values ({0}, {1}, N'{2}', {3}, {4}, {5}, {6}, {7}, {8})",
                                                    machineID, ordering, ProtectWordForDB(width.Width),
                                                    width.OutputSetId, BoolToShort(width.InheritUnsharpMask), BoolToShort(width.AutoUnsharpMask),
                                                    width.UnsharpMaskRadius, width.UnsharpMaskAmount, width.UnsharpMaskThreshold );
            try
            {
                status = (new OdbcCommand(query, m_connection).ExecuteNonQuery() == 1);                  
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return status;
        }
        /// <summary>
        /// Inserts one Machine_ICC row; the two enums are stored as numbers, matching the GetInt32
        /// casts in ReadMachineICCs. True only when exactly one row was inserted.
        /// </summary>
        protected bool NewMachineICC(long machineID, long ordering, MachineData.MachineICC icc)
        {
            bool status = false;

            string query = "";

            query = string.Format("insert into Machine_ICC (Machine_Id, ICC_Id, Paper_Surface, Color_Intent) values ({0}, {1}, {2}, {3})", machineID, icc.ICCId, (long)icc.PaperSurface, (long)icc.ColorIntent); 

            OdbcCommand cmd = new OdbcCommand(query, m_connection);

            try
            {
                status = (cmd.ExecuteNonQuery() == 1);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            return status;
        }

        /// <summary>
        /// Inserts the Machine row. Machine_Id is not in the column list, so its value comes from
        /// the database, and ReadMachineID fetches it afterwards by name. Returns 0 when the insert
        /// doesn't affect exactly one row or any step throws.
        /// </summary>
        protected long NewBaseMachine(MachineData machine)
        {
            long machineId = 0;
            string protectedMachinesWord = ProtectWordForDB(machine.Name);

            string query = "";

            query = string.Format("insert into machine ( Name, Driver_Type, Driver_Id, Auto_Trim) values (N'{0}', {1}, {2}, {3})",
                                        protectedMachinesWord, (long)machine.DriverType, machine.DriverID, (long)machine.AutoTrim);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            try
            {
                if (cmd.ExecuteNonQuery() == 1)
                {
                    machineId = ReadMachineID(machine.Name);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return 0;
            }

            return machineId;
        }
        /// <summary>
        /// Driver_Type is not in the SET list, so a machine keeps the driver type it was inserted
        /// with. True only when exactly one row was updated; an unknown id gives false.
        /// </summary>
        protected bool UpdateBaseMachine(MachineData machine)
        {
            bool status = false;
            string protectedName = ProtectWordForDB(machine.Name);

            string query = "";

            query = string.Format("update machine set Name = N'{0}', Driver_Id = {1}, Auto_Trim = {2} where Machine_Id = {3}", protectedName, machine.DriverID, (long)machine.AutoTrim, machine.ID);

            OdbcCommand cmd = new OdbcCommand(query, m_connection);
            try
            {
                status = (cmd.ExecuteNonQuery() == 1);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }
            return status;
        }
        /// <summary>
        /// Copies the five Machine columns. The integer columns are read with GetInt32, and a null
        /// Name makes GetString throw.
        /// </summary>
        protected void ReadMachineData(OdbcDataReader reader, MachineData machine)
        {
            machine.ID = reader.GetInt32(reader.GetOrdinal("Machine_Id"));
            machine.DriverID = reader.GetInt32(reader.GetOrdinal("Driver_Id"));
            machine.DriverType = (MachineDrivers)reader.GetInt32(reader.GetOrdinal("Driver_Type"));
            machine.Name = reader.GetString(reader.GetOrdinal("Name"));
            machine.AutoTrim = (AutoTrimTypes)reader.GetInt32(reader.GetOrdinal("Auto_Trim"));
        }
        /// <summary>
        /// Inherit_USM and Apply_USM are read with GetInt16, so those columns must hold 16-bit
        /// values; the other numbers are Int32, and Width is a string.
        /// </summary>
        protected void ReadMachineWidthData(OdbcDataReader reader, MachineData.MachineWidth width)
        {
            width.Width = reader.GetString(reader.GetOrdinal("Width"));
            width.OutputSetId = reader.GetInt32(reader.GetOrdinal("Output_Set_Id"));

            width.InheritUnsharpMask = ShortToBool(reader.GetInt16(reader.GetOrdinal("Inherit_USM")));
            width.AutoUnsharpMask = ShortToBool(reader.GetInt16(reader.GetOrdinal("Apply_USM")));
            width.UnsharpMaskAmount = reader.GetInt32(reader.GetOrdinal("Amount"));
            width.UnsharpMaskRadius = reader.GetInt32(reader.GetOrdinal("Radius"));
            width.UnsharpMaskThreshold = reader.GetInt32(reader.GetOrdinal("Threshold"));
        }

        /// <summary>
        /// Wraps the base machine in the subclass for its DriverType, reads that driver's keys into
        /// the new object, and writes it back through the ref parameter; for None the same object
        /// is kept. Returns the driver read's result, but false if the last read of the shared
        /// resolution keys fails.
        /// </summary>
        protected bool ReadMachineByType(ref MachineData machine)
        {
            DBMachineParam dbParam = new DBMachineParam(m_connection);
            bool retVal = false;
            MachineData readMachine = null;
            // for each machine - read parameters
            switch (machine.DriverType)
            {
                case MachineDrivers.ADW:
                    // The typed object is built from the base one, and the driver keys go into the
                    // new object, not the caller's.
                    readMachine = new MachineDataADW(machine);
                    retVal = dbParam.ReadADWMachine((MachineDataADW)readMachine);
                    break;
                case MachineDrivers.FUJI:
                    readMachine = new MachineDataFuji(machine);
                    retVal = dbParam.ReadFujiMachine((MachineDataFuji)readMachine);
                    break;
                case MachineDrivers.MUL:
                    readMachine = new MachineDataMUL(machine);
                    retVal = dbParam.ReadMULMachine((MachineDataMUL)readMachine);
                    break;
                case MachineDrivers.NHF:
                    readMachine = new MachineDataNHF(machine);
                    retVal = dbParam.ReadNHFMachine((MachineDataNHF)readMachine);
                    break;
                case MachineDrivers.WIN:
                    readMachine = new MachineDataWIN(machine);
                    retVal = dbParam.ReadWINMachine((MachineDataWIN)readMachine);
                    break;
                case MachineDrivers.KM:
                    readMachine = new MachineDataKM(machine);
                    retVal = dbParam.ReadKMMachine((MachineDataKM)readMachine);
                    break;
                case MachineDrivers.DKS:
                    readMachine = new MachineDataDKS(machine);
                    retVal = dbParam.ReadDKSMachine((MachineDataDKS)readMachine);
                    break;
                case MachineDrivers.MLC:
                    readMachine = new MachineDataMLC(machine);
                    retVal = dbParam.ReadMLCMachine((MachineDataMLC)readMachine);
                    break;
                case MachineDrivers.CHR:
                    readMachine = new MachineDataCHR(machine);
                    retVal = dbParam.ReadCHRMachine((MachineDataCHR)readMachine);
                    break;
                case MachineDrivers.ZETA:
                    readMachine = new MachineDataZeta(machine);
                    retVal = dbParam.ReadZETAMachine((MachineDataZeta)readMachine);
                    break;
                case MachineDrivers.THETA:
                    readMachine = new MachineDataTheta(machine);
                    retVal = dbParam.ReadTHETAMachine((MachineDataTheta)readMachine);
                    break;
                case MachineDrivers.FUJIMOTO:
                    readMachine = new MachineDataFujiMoto(machine);
                    retVal = dbParam.ReadFujiMotoMachine((MachineDataFujiMoto)readMachine);
                    break;
                case MachineDrivers.XEROX_DP:
                    readMachine = new MachineDataXerox(machine);
                    retVal = dbParam.ReadXeroxMachine((MachineDataXerox)readMachine);
                    break;
                case MachineDrivers.SMI:
                    readMachine = new MachineDataSMI(machine);
                    retVal = dbParam.ReadSMIMachine((MachineDataSMI)readMachine);
                    break;
                case MachineDrivers.XNSM:
                    readMachine = new MachineDataXNSM(machine);
                    retVal = dbParam.ReadXNSMMachine((MachineDataXNSM)readMachine);
                    break;
                case MachineDrivers.Cyra:
                    readMachine = new MachineDataCyra(machine);
                    retVal = dbParam.ReadCyraMachine((MachineDataCyra)readMachine);
                    break;
                case MachineDrivers.None:
                    readMachine = machine;
                    retVal = dbParam.ReadNoMachine(readMachine);
                    break;

            }
            // From here the caller's variable refers to the object chosen in the switch.
            machine = readMachine;

            // The shared resolution keys are read into the object that now stands for the machine.
            // For None this is a second read of them, after ReadNoMachine; on the ReadMachines
            // path it is the only one.
            if (!dbParam.ReadBaseMachine(machine))
                return false;

            return retVal;

        }
        #endregion

    }
}
