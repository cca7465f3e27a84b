/*
 * Defines data holders for image-correction presets, output sets and a Fuji machine, plus a list
 * that keeps presets on disk. PresetDataList loads every *.prs file of an effect folder and a
 * macro folder into a PresetData, with one correction per "TYPE PARAM" line. It then applies
 * numeric keys by preset name from a PresetKeys file in the macro folder. A new preset is
 * assembled in CurPreset through UpdateCurPreset and committed with AddCurPreset. Renames and
 * removals delete files at once, while Save rewrites every .prs file and the keys file.
 * OutputSetData and MachineDataFuji carry settings with Copy methods for field-by-field transfer.
 */
using System;
using System.IO;
using System.Collections;

using CrossPlatform;

#region namespace TelbeLia.Objects

namespace TelbeLia.Objects
{
    #region public class PresetData

    /// <summary>
    /// One preset: a name, a key where 0 means none, an Effect flag that selects which base folder
    /// its files use, and an ordered list of corrections.
    /// </summary>
    public class PresetData
    {
        private string              m_name;
        private int                 m_key;
        private bool                m_effect = false;
        private FileCorrectionList  m_operations = new FileCorrectionList();

        public PresetData()
        {
            m_name = "";
            m_key = 0;
            m_effect = false;
        }

        #region property declaration

        public string Name 
        { 
            get { return m_name; }
            set { m_name = value; }
        }

        public int Key 
        { 
            get { return m_key; }
            set { m_key = value; }
        }

        public bool Effect 
        { 
            get { return m_effect; }
            set { m_effect = value; }
        }

        /// <summary>
        /// Read-only: the list object stays fixed for the life of the preset, and callers add to it
        /// in place.
        /// </summary>
        public FileCorrectionList FileCorrections 
        { 
            get { return m_operations; }
        }

        #endregion
    }

    #endregion

    #region public class PresetDataList

    /// <summary>
    /// Keeps presets in load order in an ArrayList; the typed indexer and the private Add wrap the
    /// base members.
    /// </summary>
    public class PresetDataList : System.Collections.ArrayList
    {
        public const string PRESET_SAMPLE = "PresetSample.jpg";
        public const string PRESET_NEW =    "Last";
        public const string PRESET_BNW =    "BlackAndWhite";
        public const string PRESET_SEPIA =  "Sepia";
        public const string PRESET_HOLD =   "Hold";

        public const string PRESET_KEY_FILENAME = "PresetKeys";
        public const int    PRESET_HOLD_ID      = 4;
        
        private string m_macroBaseFolder;
        private string m_effectBaseFolder;
        private PresetData  m_curPreset = new PresetData();

        /// <summary>
        /// Only stores the folders; nothing is loaded until Read is called.
        /// </summary>
        public PresetDataList(string macroBaseFolder, string effectBaseFolder)
        {
            m_macroBaseFolder = macroBaseFolder;
            m_effectBaseFolder = effectBaseFolder;
        }

        /// <summary>
        /// Loads effect presets first without keys, then macro presets followed by the keys file.
        /// Items already in the list are kept, and the loaded presets are appended after them.
        /// </summary>
        public bool Read()
        {
            if (false == Read(m_effectBaseFolder, false, true))
                return false;

            if (false == Read(m_macroBaseFolder, true, false))
                return false;

            return true;
        }

        public bool Read(string folder, bool readKeys, bool effect)
        {
            // Only *.prs files are picked up; each preset's name is its file name without
            // extension, which ReadPreset turns back into the path.
            string[] files = Directory.GetFiles(folder, "*.prs");

            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];
                string name = Path.GetFileNameWithoutExtension(file);
                PresetData preset = new PresetData();
                preset.Name = name;
                preset.Effect = effect;

                // The first preset that fails to load stops the loop, and the presets added before
                // it stay in the list.
                if (false == ReadPreset(preset, folder))
                    return false;

                Add(preset);
            }

            if (readKeys)
            {
                if (false == ReadPresetKeys())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the .prs file and the matching .jpg from the folder chosen by Effect, clearing
        /// attributes first so a read-only file can still be deleted. Every exception is swallowed,
        /// and because both deletions share one try, a failure on the .prs file skips the .jpg.
        /// </summary>
        protected void DeletePresetFile(PresetData preset)
        {
            string name = preset.Name;
            string dir = preset.Effect ? m_effectBaseFolder : m_macroBaseFolder;

            try
            {
                string file = dir + OsUtils.DirSepStr + name + ".prs";
                System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(file);

                file = dir + OsUtils.DirSepStr + name + ".jpg";
                System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(file);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes each preset to its .prs file, stopping at the first failure, and then rewrites
        /// the keys file. Files of earlier presets are already written when a later one fails.
        /// </summary>
        public bool Save()
        {
            for (int i = 0; i < Count; i++)
            {
                PresetData preset = (PresetData)this[i];
                if (false == SavePreset(preset))
                    return false;
            }

            if (false == SavePresetKeys())
                return false;

            return true;
        }

        #region property declaration
     
        /// <summary>
        /// Hides ArrayList's object indexer and casts each item to PresetData.
        /// </summary>
        public PresetData this[int index] 
        { 
            get { return (PresetData) base[index]; }
             set { base[index] = value; } 
        }

        public string MacroBaseFolder 
        { 
            get { return m_macroBaseFolder; }
            set { m_macroBaseFolder = value; }
        }

        public string EffectBaseFolder 
        { 
            get { return m_effectBaseFolder; }
            set { m_effectBaseFolder = value; }
        }

        public PresetData CurPreset { get { return m_curPreset; } }

        #endregion
  
        #region public function declaration

        public void CleanCurPreset()
        {
            m_curPreset = new PresetData();
        }

        /// <summary>
        /// Appends one correction to the preset under construction; calls accumulate in order until
        /// AddCurPreset commits them.
        /// </summary>
        public void UpdateCurPreset(FileCorrectTypes type, string param)
        {
            FileCorrection operation = new FileCorrection();
            operation.Type = type;
            operation.Param = param;
            m_curPreset.FileCorrections.Add(operation);
        }

        /// <summary>
        /// Commits CurPreset under the given name and key, replacing any earlier preset of that
        /// name and putting the new one at the end. CurPreset is then swapped for a new empty
        /// object, so later UpdateCurPreset calls cannot change the stored preset. Nothing reaches
        /// disk until Save, and the method always returns true.
        /// </summary>
        public bool AddCurPreset(string name, int key)
        {
            int index = FindPreset(name);
            if (index != -1)
                RemoveAt(index);

            m_curPreset.Name = name;
            m_curPreset.Key = key;
            Add(m_curPreset);

            CleanCurPreset();

            return true;
        }

        /// <summary>
        /// Renames or moves an existing preset. Its files are deleted under the old name and folder
        /// first, because Save writes only the new .prs path and would otherwise leave the old
        /// files behind. The .jpg removed here is not written by Save. Returns false for an index
        /// outside 0..Count-1.
        /// </summary>
        public bool UpdatePreset(int index, string name, int key, bool effect)
        {
            if ((index < 0) || (index >= Count))
                return false;

            PresetData preset = (PresetData)this[index];
            
            DeletePresetFile(preset);

            preset.Name = name;
            preset.Key = key;
            preset.Effect = effect;

            return true;
        }

        /// <summary>
        /// Key 0 means no key and never matches, in line with SavePresetKeys skipping key 0.
        /// Otherwise returns the index of the first preset with that key, or -1.
        /// </summary>
        public int FindPreset(int key)
        {
            if (key == 0)
                return -1;

            for(int i = 0; i < Count; i++)
            {
                PresetData preset = (PresetData)this[i];
                if (preset.Key == key)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Exact, case-sensitive match that returns the index of the first preset with this name,
        /// or -1.
        /// </summary>
        public int FindPreset(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                PresetData preset = (PresetData)this[i];
                if (preset.Name == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Deletes the preset's files and then drops it from the list; an out-of-range index does
        /// nothing.
        /// </summary>
        public void RemovePreset(int index)
        {
            if ((index < 0) || (index >= Count))
                return;

            PresetData preset = (PresetData)this[index];
            DeletePresetFile(preset);

            RemoveAt(index);
        }

        #endregion

        #region private function declaration

        /// <summary>
        /// Typed Add used inside the class in place of ArrayList.Add(object).
        /// </summary>
        private int Add(PresetData data)
        {
            return base.Add(data);
        }

        /// <summary>
        /// Writes name.prs in the folder chosen by Effect, overwriting any existing file after
        /// clearing its attributes. Each correction becomes one line: its type text, a space, then
        /// the parameter. A correction with type text T and parameter 1.5 becomes "T 1.5". Any
        /// exception closes the writer and returns false.
        /// </summary>
        private bool SavePreset(PresetData data)
        {
            System.IO.StreamWriter file = null;

            try
            {
                string folder = data.Effect ? m_effectBaseFolder : m_macroBaseFolder;
                folder += OsUtils.DirSepStr + data.Name + ".prs";

                if (System.IO.File.Exists(folder))
                    System.IO.File.SetAttributes(folder, System.IO.FileAttributes.Normal);

                file = new System.IO.StreamWriter(folder, false);

                for(int i = 0; i < data.FileCorrections.Count; i++)
                {
                    FileCorrection operation = data.FileCorrections[i];
                    string line = string.Format("{0} {1}",
                        FileCorrection.TypeIntToStr(operation.Type), 
                        operation.Param
                        );
                    file.WriteLine(line);
                }
                file.Close();
            }
            catch
            {
                if (file != null)
                    file.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the keys file in the macro folder with one "key=name" line per preset whose key
        /// is non-zero; key 3 and name Sepia give "3=Sepia". Presets with key 0 leave no line, so
        /// they have no key after the next Read.
        /// </summary>
        private bool SavePresetKeys()
        {
            System.IO.StreamWriter file = null;

            string sep = string.Empty + '=';

            string keysFile = m_macroBaseFolder + OsUtils.DirSepStr + PRESET_KEY_FILENAME;
            try
            {
                if (System.IO.File.Exists(keysFile))
                    System.IO.File.SetAttributes(keysFile, System.IO.FileAttributes.Normal);

                file = new System.IO.StreamWriter(m_macroBaseFolder + OsUtils.DirSepStr + PRESET_KEY_FILENAME, false);

                for (int i = 0 ; i < Count ; i++)
                {
                    PresetData preset = (PresetData)this[i];

                    if (preset.Key == 0)
                        continue;

                    string line = string.Format("{0}{1}{2}", preset.Key.ToString(), sep, preset.Name);

                    file.WriteLine(line);
                }
                file.Close();
            }
            catch
            {
                if (file != null)
                    file.Close();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads name.prs from the given folder, skipping empty lines and lines without a space.
        /// Each line is split at the first space only, so "T a b" yields type "T" and parameter "a
        /// b", both trimmed. Corrections are appended to the preset's existing list. Any exception,
        /// such as a missing file, is written to debug output and returns false.
        /// </summary>
        private bool ReadPreset(PresetData data, string folder)
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(folder + OsUtils.DirSepStr + data.Name + ".prs");

                while (true)
                {
                    string line = file.ReadLine();

                    if (line == null)
                    {
                        break;
                    }
                    if (line == "")
                    {
                        continue;
                    }

                    int index = line.IndexOf(" ");
                    if (index == -1)
                    {
                        continue;
                    }

                    string type = line.Substring(0, index);
                    string param = line.Substring(index + 1, line.Length - index - 1);

                    type = type.Trim();
                    param = param.Trim();

                    FileCorrection operation = new FileCorrection();
                    operation.Type = FileCorrection.TypeStrToInt(type);
                    operation.Param = param;

                    data.FileCorrections.Add(operation);
                }

                file.Close();

            }
            catch (System.Exception exception)
            {
                if (file != null)
                    file.Close();
                System.Diagnostics.Debug.WriteLine(exception.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Splits each line at the first '=' and gives the key to the first preset in the whole
        /// list with that name. Effect presets are loaded first, so a name found in both folders
        /// gives the key to the effect preset. Names without a preset are ignored. A missing file,
        /// or a key that Convert.ToInt32 cannot parse, throws into the catch. That returns false
        /// and makes Read fail, with keys from earlier lines already applied.
        /// </summary>
        private bool ReadPresetKeys()
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(m_macroBaseFolder + OsUtils.DirSepStr + PRESET_KEY_FILENAME);

                while (true)
                {
                    string line = file.ReadLine();

                    if (line == null)
                    {
                        break;
                    }
                    if (line == "")
                    {
                        continue;
                    }

                    int index = line.IndexOf("=");
                    if (index == -1)
                    {
                        continue;
                    }

                    string key = line.Substring(0, index);
                    string name = line.Substring(index+1, line.Length - index - 1);

                    key = key.Trim();
                    name = name.Trim();

                    int intKey = Convert.ToInt32(key);
                    for (int i = 0; i < Count; i++)
                    {
                        PresetData preset = (PresetData)this[i];
                        if (preset.Name == name)
                        {
                            preset.Key = intKey;
                            break;
                        }
                    }
                }

                file.Close();

            }
            catch (System.Exception exception)
            {
                if (file != null)
                    file.Close();
                System.Diagnostics.Debug.WriteLine(exception.Message);
                return false;
            }

            return true;
        }

        #endregion
    }

    #endregion

    #region public class OutputSetData

    /// <summary>
    /// Holds one output set's size, display texts, output type, template and separate-sheet flag.
    /// </summary>
    public class OutputSetData
    {
        // Data members
        protected long m_id;
        protected long m_ordering;
        protected double m_width;
        protected double m_height;
        protected string m_cmDisplay;
        protected string m_inchDisplay;
        protected OutputTypes m_outputType;
        protected long m_templateID;
        protected bool m_sepSheet;
        
        public OutputSetData()
        {
            m_id = 0;
            m_ordering = 0;
            m_width = 0.0;
            m_height = 0.0;
            m_cmDisplay = "";
            m_inchDisplay = "";
            m_outputType = OutputTypes.Pictures;
            m_templateID = 0;
            m_sepSheet = false;
        }

        /// <summary>
        /// Copies all nine values from the given set through the properties; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void Copy(OutputSetData outputSet)
        {
            ID = outputSet.ID;
            Ordering = outputSet.Ordering;
            Width = outputSet.Width;
            Height = outputSet.Height;
            CmDisplay = outputSet.CmDisplay;
            InchDisplay = outputSet.InchDisplay;
            OutputType = outputSet.OutputType;
            TemplateId = outputSet.TemplateId;
            CreateSepSheet = outputSet.CreateSepSheet;
        }
        #region property declaration

        public long ID 
        { 
            get { return m_id; }
            set { m_id = value; }
        }
        
        public long Ordering 
        { 
            get { return m_ordering; }
            set { m_ordering = value; }
        }
        
        public double Width 
        { 
            get { return m_width; }
            set { m_width = value; }
        }
        
        public double Height 
        { 
            get { return m_height; }
            set { m_height = value; }
        }
        
        public string CmDisplay 
        { 
            get { return m_cmDisplay; }
            set { m_cmDisplay = value; }
        }
        
        public string InchDisplay 
        { 
            get { return m_inchDisplay; }
            set { m_inchDisplay = value; }
        }
        
        public OutputTypes OutputType 
        { 
            get { return m_outputType; }
            set { m_outputType = value; }
        }
        
        public long TemplateId 
        { 
            get { return m_templateID; }
            set { m_templateID = value; }
        }
        
        public bool CreateSepSheet 
        { 
            get { return m_sepSheet; }
            set { m_sepSheet = value; }
        }
        
        #endregion
    }

    #endregion

    #region public class MachineDataFuji : MachineData

    /// <summary>
    /// Fuji-specific machine settings layered on MachineData; Clean marks the driver type as FUJI.
    /// </summary>
    public class MachineDataFuji : MachineData
    {
        protected string m_deviceFolder;
        protected string m_hotFolder;
        protected string m_device;
        protected string m_diginFolder;
        protected string m_mergeFolder;
        protected short m_DSC;
        protected ComTypes m_comType;
        protected bool  m_createCmdFile;
        protected bool m_subFolders;
        
        public enum ComTypes
        {
            Bad,
            Fc8,
            Pic,
            PicPro
        }

        public MachineDataFuji()
        {
            Clean();
        }

        /// <summary>
        /// base.Copy calls the MachineData implementation directly, skipping the override, so only
        /// the base fields are copied and the Fuji values stay at their Clean defaults.
        /// </summary>
        public MachineDataFuji(MachineData source)
        {
            Clean();
            base.Copy(source);
        }

        /// <summary>
        /// Resolves to Copy(MachineDataFuji), which assigns every Fuji field itself, so Clean is
        /// not called first.
        /// </summary>
        public MachineDataFuji(MachineDataFuji source)
        {
            Copy(source);
        }
        /// <summary>
        /// Resets the base fields through base.Clean and then the Fuji fields. m_DSC is not reset
        /// here, so it keeps its current value, which is 0 in a new object.
        /// </summary>
        public override void Clean()
        {
            base.Clean();
            m_deviceFolder = "";
            m_hotFolder = "";
            m_diginFolder = "";
            m_device = "";
            m_comType = ComTypes.Bad;
            DriverType = MachineDrivers.FUJI;
            m_createCmdFile = true;
            m_mergeFolder = "";
            m_subFolders = true;
        }

        /// <summary>
        /// Chosen over the override when the argument's static type is MachineDataFuji. base.Copy
        /// handles the base part, then each Fuji value is set through its property, DriverType
        /// included.
        /// </summary>
        public void Copy(MachineDataFuji source)
        {
            base.Copy(source);
            DeviceFolder = source.DeviceFolder;
            Device = source.Device;
            HotFolder = source.HotFolder;
            DiginFolder = source.DiginFolder;
            MergeFolder = source.MergeFolder;
            DSC = source.DSC;
            DriverType = source.DriverType;
            ComType = source.ComType;
            CreateCmdFile = source.CreateCmdFile;
            SubFolders = source.SubFolders;
        }
        #region property declaration

        public ComTypes ComType 
        { 
            get { return m_comType; }
            set { m_comType = value; }
        }

        public string DeviceFolder 
        { 
            get { return m_deviceFolder; }
            set { m_deviceFolder = value; }
        }
        
        public string MergeFolder 
        { 
            get { return m_mergeFolder; }
            set { m_mergeFolder = value; }
        }
        
        public string HotFolder 
        { 
            get { return m_hotFolder; }
            set { m_hotFolder = value; }
        }

        public string DiginFolder 
        { 
            get { return m_diginFolder; }
            set { m_diginFolder = value; }
        }

        public string Device 
        { 
            get { return m_device; }
            set { m_device = value; }
        }
        
        public short DSC 
        { 
            get { return m_DSC; }
            set { m_DSC = value; }
        }
        
        public bool CreateCmdFile 
        { 
            get { return m_createCmdFile; }
            set { m_createCmdFile = value; }
        }
        
        public bool SubFolders 
        { 
            get { return m_subFolders; }
            set { m_subFolders = value; }
        }

        /// <summary>
        /// Used when the argument is typed as MachineData. For a source of another machine type the
        /// cast throws, and the empty catch leaves the base fields copied and the Fuji fields
        /// unchanged.
        /// </summary>
        public override void Copy(MachineData source)
        {
            try
            {
                base.Copy(source);
                MachineDataFuji data = (MachineDataFuji) source;
                m_deviceFolder = data.m_deviceFolder;
                m_hotFolder = data.m_hotFolder;
                m_diginFolder = data.m_diginFolder;
                m_mergeFolder = data.m_mergeFolder;
                m_device = data.m_device;
                m_DSC = data.m_DSC;
                m_comType = data.m_comType;
                m_createCmdFile = data.m_createCmdFile;
                m_subFolders = data.m_subFolders;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Because this is statically a MachineDataFuji, machine.Copy(this) binds to
        /// Copy(MachineDataFuji); the result is a separate object with equal values.
        /// </summary>
        public override MachineData CloneConcreteMachine()
        {
            MachineDataFuji machine = new MachineDataFuji();

            machine.Copy(this);

            return machine;
        }

        #endregion
    }

    #endregion
}

#endregion
