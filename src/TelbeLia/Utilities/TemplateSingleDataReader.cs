/*
 * Loads template descriptions from ".pck" text files, one per template subfolder, and turns them
 * into TemplateSingleData objects. ReadAllTemplates walks the subfolders, and for Special and
 * Composite templates it first fills the in-memory name-to-ID caches from the database.
 * ReadTemplateData then reads the key=value lines and resolves the segment, sub-segment and
 * special type names through those caches. An unknown sub-segment or special type name can be
 * added to the database after asking the user, and the answer can be remembered for the rest of
 * the batch. The database connection opens in the constructor and is closed by Dispose.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using TelbeLia.Database;
using TelbeLia.Objects;

namespace TelbeLia.Utilities
{
	public class TemplateSingleDataReader : IDisposable
	{
        /// <summary>
        /// Typed wrapper over the Hashtable behind DictionaryBase, mapping a name to a database ID.
        /// The hooks check exact runtime types, so a boxed Int32 value would be rejected; Add and
        /// the setter take long, which makes int arguments box as Int64 and pass. Adding a
        /// duplicate name throws from the underlying Hashtable.
        /// </summary>
        protected class StringIntDictionary : DictionaryBase
        {
            public void Add(string key , long value)
            {
                Dictionary.Add(key , value);
            }
            public void Remove(string key)
            {
                Dictionary.Remove(key);
            }
            public bool Contains(string key)
            {
                return Dictionary.Contains(key);
            }

            protected override void OnInsert(Object key, Object value)
            {
                // Exact type comparison, so a subclass of the expected type would also be refused.
                if (key.GetType() != Type.GetType("System.String"))
                    throw new ArgumentException("key must be of type System.Strign.", "key");

                if (value.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("value must be of type String.", "value");
            }
            protected override void OnRemove(Object key, Object value)
            {
                if (key.GetType() != Type.GetType("System.String"))
                    throw new ArgumentException("key must be of type String.", "key");
            }
            protected override void OnSet(Object key, Object oldValue, Object newValue)
            {
                if (key.GetType() != Type.GetType("System.String"))
                    throw new ArgumentException("key must be of type String.", "key");
                
                // Assigning through the indexer goes through this check as well, with the same
                // exact-type rule as insertion.
                if (newValue.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("newValue must be of type System.Int64.", "newValue");
            }
            protected override void OnValidate(Object key, Object value)
            {
                if (key.GetType() != Type.GetType("System.String"))
                    throw new ArgumentException("key must be of type System.String.", "key");
                
                if (value.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("value must be of type System.Int64.", "value");
            }
            public long this[string key]
            {
                get
                {
                    // The Hashtable returns null for a missing key, and unboxing null throws, so
                    // check with Contains before reading.
                    return (long)Dictionary[key];
                }
                set
                {
                    Dictionary[key] = value;
                }
            }
            public ICollection Keys
            {
                get
                {
                    return (Dictionary.Keys);
                }
            }
            public ICollection Values
            {
                get
                {
                    return (Dictionary.Values);
                }
            }
        }
        /// <summary>
        /// Maps a segment ID to the StringIntDictionary of that segment's sub-segments. Only the
        /// key type is checked; values are not validated.
        /// </summary>
        protected class StringDictionaryDictionary : DictionaryBase
		{
            public void Add(long key , StringIntDictionary value)
            {
                Dictionary.Add(key , value);
            }
            public void Remove(long key)
            {
                Dictionary.Remove(key);
            }
            public bool Contains(long key)
            {
                return Dictionary.Contains(key);
            }

            protected override void OnInsert(Object key, Object value)
            {
                if (key.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("key must be of type System.Int64.", "key");
            }
            protected override void OnRemove(Object key, Object value)
            {
                if (key.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("key must be of type System.Int64 .", "key");
            }
            protected override void OnSet(Object key, Object oldValue, Object newValue)
            {
                if (key.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("key must be of type System.Int64 .", "key");
            }
            protected override void OnValidate(Object key, Object value)
            {
                if (key.GetType() != Type.GetType("System.Int64"))
                    throw new ArgumentException("key must be of type System.Int64 .", "key");
            }
            public StringIntDictionary this[long key]
            {
                get
                {
                    // Returns null for a segment ID that has no loaded entry, for example when
                    // ReadSpecialPhotoCommonData has not run.
                    return (StringIntDictionary)Dictionary[key];
                }
                set
                {
                    Dictionary[key] = value;
                }
            }
            public ICollection Keys
            {
                get
                {
                    return (Dictionary.Keys);
                }
            }
            public ICollection Values
            {
                get
                {
                    return (Dictionary.Values);
                }
            }
        }
        
        /// <summary>
        /// Raw string values taken from one template file before any conversion. Every field starts
        /// empty, so a key missing from the file stays empty.
        /// </summary>
        protected class TemplateSingleTextData
        {
            public string name = string.Empty;
            public string width = string.Empty;
            public string height = string.Empty;
            public string segment = string.Empty;
            public string sub_segment = string.Empty;
            public string special_photo_type = string.Empty;
            public string composite_content = string.Empty;
        }
        
        /// <summary>
        /// Special photo type name to ID, reloaded by ReadSpecialPhotoCommonData and extended when
        /// the user accepts a new type.
        /// </summary>
        private StringIntDictionary _special_photo_type = new StringIntDictionary();
        /// <summary>
        /// Fixed segment names, filled in the constructor only when the database opens.
        /// </summary>
        private StringIntDictionary _segment = new StringIntDictionary();
        /// <summary>
        /// Sub-segments per segment ID, rebuilt on each ReadSpecialPhotoCommonData call.
        /// </summary>
        private StringDictionaryDictionary _sub_segment = new StringDictionaryDictionary();
        private DBDatabase _database = new DBDatabase();
        private DBSpecialPhoto _special_photo_provider = null;
        private DBSegment _segment_provider = null;
        /// <summary>
        /// Last answer to the new sub-segment prompt; it persists across templates for this reader
        /// instance.
        /// </summary>
        private AskResult _ask_result_sub_segment = AskResult.No;
        private AskResult _ask_result_special_photo_type = AskResult.No;
        /// <summary>
        /// Format strings for the confirmation prompts. The offered name is inserted as argument
        /// {0}.
        /// </summary>
        private static string _new_sub_segment_msg = ApplicationTexts.Global.Text(4268);
        private static string _new_special_photo_type_msg = ApplicationTexts.Global.Text(4269);
      
        /// <summary>
        /// Template file extension and the key prefixes recognised in template files. Keys are
        /// matched case-insensitively as line prefixes.
        /// </summary>
        public static string FILE_EXT = ".pck";
        public static string SIZE_X = "SIZE_X";
        public static string SIZE_Y = "SIZE_Y";
        public static string SEGMENT = "SEGMENT";
        public static string SUB_SEGMENT = "SUB_SEGMENT";
        public static string SPECIAL_PHOTO_TYPE = "SPECIAL_TYPE";
        public static string COMPOSITE_CONTENT = "COMPOSITE_CONTENT";
		public TemplateSingleDataReader()
        {
            // If the database fails to open, both providers stay null and no segments are
            // registered. In that case later lookups return "not found" results.
            if (_database.Open())
            {
                _special_photo_provider = new DBSpecialPhoto(_database.Handle);
                _segment_provider = new DBSegment(_database.Handle);
                _segment.Add(SegmentData.SCHOOL_SEGMENT_STR, 1L);
                _segment.Add(SegmentData.SPORTS_SEGMENT_STR, 2L);
            }
        }
        /// <summary>
        /// Closes the connection opened by the constructor; once this has run, new sub-segments or
        /// types can no longer be created.
        /// </summary>
        public void Dispose()
        {
            _database.Close();
        }
        /// <summary>
        /// Rebuilds both lookup caches from the database and returns false without loading anything
        /// when a provider is missing. Both caches are cleared first, so a failed reload leaves
        /// them empty rather than stale.
        /// </summary>
        private bool ReadSpecialPhotoCommonData()
        {
            bool _ok = false;
            _special_photo_type.Clear();
            _sub_segment.Clear();
            if (_ok = (_special_photo_provider != null && _segment_provider != null))
            {
                NameIDList name_id_list = new NameIDList();
                _special_photo_provider.ReadSpecialPhotosTypes(name_id_list);
                int i;
                for (i = 0; i < name_id_list.Count; i++)
                    _special_photo_type.Add(name_id_list.Name(i), name_id_list.ID(i));

                long _segment_id = 0;
                // Enumerating a DictionaryBase yields DictionaryEntry items, so each one is cast
                // to reach the segment ID stored as its value.
                foreach (object de in _segment)
                {
                    //read all sub-segments for each segment
                    if (!(de == null))
                    {
                        StringIntDictionary _sub_subs = new StringIntDictionary();
                        _segment_id = (long)((DictionaryEntry)de).Value;
                        // The same list is reused, so it is cleared before each segment's read to
                        // keep sub-segments of different segments apart.
                        name_id_list.Clear();
                        _segment_provider.ReadSubSegments(_segment_id , name_id_list);
                        for (i = 0; i < name_id_list.Count; i++)
                            _sub_subs.Add(name_id_list.Name(i), name_id_list.ID(i));

                        _sub_segment.Add(_segment_id , _sub_subs);
                    }
                }
            }
            return _ok;
        }
        /// <summary>
        /// Returns 0 for an unknown or empty segment name, so callers comparing against -1 will
        /// accept it.
        /// </summary>
        private long GetSegmentId(string segment_name)
        {
            long _id = 0;
            if (_segment.Contains(segment_name))
                _id = _segment[segment_name];

            return _id;
        }

        /// <summary>
        /// Shows the dialog only while the stored answer is No or Yes. Any other result, such as
        /// YesForAll, is kept and answers every later call without prompting again. Returns true
        /// for Yes or YesForAll.
        /// </summary>
        private bool AskForAddNewSubSubSegment(string sub_segment)
        {
            if (_ask_result_sub_segment == AskResult.No || 
                _ask_result_sub_segment == AskResult.Yes)
                _ask_result_sub_segment = 
                    AskBox.Show(string.Format(_new_sub_segment_msg,sub_segment), sub_segment );
            
            return (_ask_result_sub_segment == AskResult.YesForAll || 
                    _ask_result_sub_segment == AskResult.Yes);
        }
        /// <summary>
        /// Resolves a sub-segment name to its ID, with -1 meaning failure. A known name returns its
        /// cached ID, and an empty name under a known segment gives 0. An unknown name is created
        /// in the database only if the user agrees and the new ID is non-zero, and it is then
        /// cached. For a segment the reader does not know, an empty segment name gives 0 and any
        /// other name gives -1.
        /// </summary>
        private int GetSubSegmentId(string segment_name, string sub_segment_name)
        {
            int _id = -1;
            if (_segment.Contains(segment_name))
            {
                long _segment_id = _segment[segment_name];
                // Needs ReadSpecialPhotoCommonData to have loaded this segment's sub-segments
                // first; otherwise the indexer returns null.
                if (_sub_segment[_segment_id].Contains(sub_segment_name))
                {
                    _id = (int)_sub_segment[_segment_id][sub_segment_name];
                }
                else
                {
                    if (sub_segment_name != string.Empty)
                    {
                        if (AskForAddNewSubSubSegment(sub_segment_name))
                        {
                            if (_segment_provider != null )
                                if ((_id = (int)_segment_provider.NewSubSegment(_segment_id,sub_segment_name))!=0)
                                    _sub_segment[_segment_id].Add(sub_segment_name, _id);
                                else
                                    _id = -1;
                        }
                    }
                    else
                    {
                        _id = 0;
                    }
                }
            }
            else
            {
                _id = (segment_name == string.Empty)?0:-1;
            }
            return _id;
        }

        /// <summary>
        /// Same remember-the-answer logic as AskForAddNewSubSubSegment, but it keeps its own stored
        /// answer, so YesForAll for sub-segments does not carry over to types.
        /// </summary>
        private bool AskForAddNewSpecialPhotoType(string special_phtoto_type)
        {
            if (_ask_result_special_photo_type == AskResult.No || 
                _ask_result_special_photo_type == AskResult.Yes)
                _ask_result_special_photo_type = 
                    AskBox.Show(string.Format(_new_special_photo_type_msg,special_phtoto_type), special_phtoto_type );
            
            return (_ask_result_special_photo_type == AskResult.YesForAll || 
                _ask_result_special_photo_type == AskResult.Yes);
        }
        /// <summary>
        /// Resolves a special photo type name, with -1 meaning failure. Unlike sub-segments, an
        /// empty name also gives -1. An unknown name is created only after the user confirms, and a
        /// returned ID of 0 is treated as failure.
        /// </summary>
        private int GetSpecialType(string special_photo_type_name)
        {
            int _id = -1;
            if (_special_photo_type.Contains(special_photo_type_name))
            {
                _id = (int)_special_photo_type[special_photo_type_name];
            }
            else
            {
                if (special_photo_type_name != string.Empty)
                {
                    if (AskForAddNewSpecialPhotoType(special_photo_type_name))
                    {
                        if (_special_photo_provider != null)
                        {
                            if ((_id = (int)_special_photo_provider.NewSpecialPhotoType(special_photo_type_name))!=0)
                                _special_photo_type.Add(special_photo_type_name,_id);
                            else
                                _id = -1;
                        }
                    }
                }

            }
            return _id;
        }

        /// <summary>
        /// Returns the trimmed text between the first and second '=' signs, or empty if there is no
        /// '='. For example, "SIZE_X = 12.5" gives "12.5", and "a=b=c" gives "b".
        /// </summary>
        private static string GetParamValue(string line)
        {
            string _value = string.Empty;
            string[] _strs = line.Split('=');
            if (_strs.Length>=2)
                _value = _strs[1].Trim();
            return _value;
        }
        /// <summary>
        /// Collects the recognised keys from one file into a TemplateSingleTextData, using the file
        /// name without extension as the template name. Any I/O error returns null. When a key
        /// appears twice, the later line wins.
        /// </summary>
        private TemplateSingleTextData ReadTemplateSingleTextData(string file)
        {
            TemplateSingleTextData _ret = new TemplateSingleTextData();
            try
            {
                _ret.name = Path.GetFileNameWithoutExtension(file);
                string _text = string.Empty;
                StreamReader _sr = new StreamReader(file);
                while ((_text = _sr.ReadLine()) != null)
                {
                    _text = _text.Trim();
                    // A prefix compare limited to the key's length, ignoring case. "size_x=10"
                    // matches SIZE_X, but so would any line that merely starts with the key.
                    if (string.Compare(_text,0,SIZE_X,0,SIZE_X.Length,true)==0)
                        _ret.width = GetParamValue(_text);
                    else if (string.Compare(_text,0,SIZE_Y,0,SIZE_Y.Length,true)==0)
                        _ret.height = GetParamValue(_text);
                    else if (string.Compare(_text, 0, SEGMENT, 0, SEGMENT.Length, true) == 0)
                        _ret.segment = GetParamValue(_text);
                    else if (string.Compare(_text, 0, SUB_SEGMENT, 0, SUB_SEGMENT.Length, true) == 0)
                        _ret.sub_segment = GetParamValue(_text);
                    else if (string.Compare(_text, 0, SPECIAL_PHOTO_TYPE, 0, SPECIAL_PHOTO_TYPE.Length, true) == 0)
                        _ret.special_photo_type = GetParamValue(_text);
                    else if (string.Compare(_text, 0, COMPOSITE_CONTENT, 0, COMPOSITE_CONTENT.Length, true) == 0)
                        _ret.composite_content = GetParamValue(_text);
                }

                _sr.Close();
            }
            catch
            {
                return null;
            }
            return _ret;
        }
        /// <summary>
        /// Converts the raw strings into a TemplateSingleData, or null if any step fails. Special
        /// templates need a segment, sub-segment and special type. Composite templates need a
        /// segment and sub-segment and derive the special type from composite_content. Other types
        /// skip the lookups. Every type must end up with a positive width and height.
        /// </summary>
        private TemplateSingleData ParseTemplateSingleTextData(TemplateSingleTextData template_text_data, TemplateSingleTypes template_type)
        {
            bool _ok = false;
            TemplateSingleData _ret = null;
            if (_ok = (template_text_data != null))
            {
                _ret = new TemplateSingleData();
                _ret.TemplateType = template_type;
                _ret.Name = template_text_data.name;

                if (_ret.TemplateType == TemplateSingleTypes.Special)
                {
                    long _id = 0;
                    if (_ok = ((_id = GetSegmentId(template_text_data.segment)) != -1))
                    {
                        _ret.SegmentID = _id;
                        if (_ok = ((_id =
                                    GetSubSegmentId(
                                    template_text_data.segment,
                                    template_text_data.sub_segment)) != -1))
                        {
                            _ret.SubSegmentID = _id;
                            // SpecialType is assigned even when the lookup returned -1; the object
                            // is then discarded because _ok is false.
                            _ok = ((_id = GetSpecialType(template_text_data.special_photo_type)) != -1);
                            _ret.SpecialType = _id;
                        }
                    }
                }
                else if (_ret.TemplateType == TemplateSingleTypes.Composite)
                {
                    long _id = 0;
                    if (_ok = ((_id = GetSegmentId(template_text_data.segment)) != -1))
                    {
                        _ret.SegmentID = _id;
                        if (_ok = ((_id =
                                    GetSubSegmentId(
                                    template_text_data.segment,
                                    template_text_data.sub_segment)) != -1))
                        {
                            _ret.SubSegmentID = _id;
                            Composite_Content _comp_content;
                            try
                            {
                                // Any non-numeric or out-of-range text makes Convert throw, which
                                // falls back to Composite_Content.Class.
                                _comp_content = (Composite_Content)Convert.ToInt32(template_text_data.composite_content);
                            }
                            catch
                            {
                                _comp_content = Composite_Content.Class;
                            }
                            // A numeric value of 0 maps to the class special type, and any other
                            // value maps to the school special type. For example, "1" yields
                            // CompositeData.SPECIAL_TYPE_SCHOOL.
                            _ret.SpecialType = ((int)_comp_content == 0) ?
                                                CompositeData.SPECIAL_TYPE_CLASS :
                                                CompositeData.SPECIAL_TYPE_SCHOOL;
                        }
                    }
                }
                else
                {
                    _ok = true;
                }
                if (_ok)
                {
                    // A missing size counts as 0, so the check below rejects templates that lack
                    // SIZE_X or SIZE_Y.
                    _ret.Width = (template_text_data.width == string.Empty) ? 0 : CultureSupport.ToDouble(template_text_data.width);
                    _ret.Height = (template_text_data.height == string.Empty) ? 0 : CultureSupport.ToDouble(template_text_data.height);
                    _ok = (_ret.Width > 0 && _ret.Height > 0);
                }
            }
            return (_ok) ? _ret : null;
        }
        
		public TemplateSingleData ReadTemplateData(string folder, TemplateSingleTypes template_type)
        {
            TemplateSingleData _ret = null;
            // The file must be named after its folder. For example, folder "T\Foo" is read from
            // "T\Foo\Foo.pck", and a folder path ending in a separator gives just ".pck".
            string _file = Path.Combine(folder, Path.GetFileName(folder) + FILE_EXT);
            if (File.Exists(_file))
            {
                _ret = ParseTemplateSingleTextData(ReadTemplateSingleTextData(_file), template_type);
            }
            return _ret;
        }
        /// <summary>
        /// Returns an ArrayList of TemplateSingleData, one per immediate subfolder that parses
        /// successfully. Subfolders that fail are skipped silently, and a missing folder yields an
        /// empty list.
        /// </summary>
        public ArrayList ReadAllTemplates(string folder, TemplateSingleTypes template_type)
        {
            ArrayList _ret = new ArrayList();
            if (Directory.Exists(folder))
            {
                // The caches must be loaded before parsing, because GetSubSegmentId and
                // GetSpecialType read them.
                if (template_type == TemplateSingleTypes.Special ||
                    template_type == TemplateSingleTypes.Composite)
                    ReadSpecialPhotoCommonData();

                DirectoryInfo dir_info = new DirectoryInfo(folder);
                DirectoryInfo[] dirs = dir_info.GetDirectories();
                TemplateSingleData template_data = null;
                for (int i = 0; i < dirs.Length; i++)
                {
                    if ((template_data = ReadTemplateData(dirs[i].FullName, template_type)) != null)
                        _ret.Add(template_data);
                }
            }
            
            return _ret;
        }
    }
}
