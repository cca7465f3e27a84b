/*
 * Wraps a loosely typed key/value dictionary from the web side and gives typed, default-tolerant
 * reads and writes over it. PhotoShare_Object holds the dictionary and, when it holds a nested
 * dictionary under "InfoList", wraps that as well. The V2 folder and image classes read their
 * properties by fixed key names through its getters. The plain V1 folder and image classes keep
 * fields directly, and each V2 class's FromV1 copies a V1 object's fields into a new dictionary
 * under the key names the V2 getters read, so a converted object answers the same properties.
 */
using System;
using System.Collections.Generic;

namespace PhotoShareSDK
{
    public class PhotoShare_Object
    {
        /// <summary>
        /// Key whose value, if it is a dictionary, is wrapped as the nested InfoList object when
        /// this object is built.
        /// </summary>
        public const string InfoListKeyName = "InfoList";
        
        /// <summary>
        /// Backing store for every getter and setter below; the constructor makes sure it is not
        /// null afterwards.
        /// </summary>
        protected Dictionary<string, object> m_WebData = null;

        public Dictionary<string, object> WebData
        {
            get{ return m_WebData;}
        }
       
        /// <summary>
        /// Stays null unless the constructor finds a dictionary under InfoListKeyName; a value of
        /// any other type under that key is ignored.
        /// </summary>
        private PhotoShare_Object m_InfoList = null;
       
        public PhotoShare_Object InfoList
        {
            get{ return m_InfoList;}
        }
        
        /// <summary>
        /// The given dictionary is kept by reference, so later SetWebDataObjectByName calls also
        /// change the caller's dictionary. A null argument becomes an empty dictionary. InfoList is
        /// built recursively, so an InfoList that itself holds an InfoList gives a chain of
        /// wrappers over the nested dictionaries.
        /// </summary>
        public PhotoShare_Object(Dictionary<string, object> webData)
        {
            m_WebData = webData;

            if(m_WebData == null)
                m_WebData = new Dictionary<string, object>();

            if (m_WebData.ContainsKey(InfoListKeyName))
            {
                if (m_WebData[InfoListKeyName] is Dictionary<string, object>)
                {
                  m_InfoList = new PhotoShare_Object((Dictionary<string, object>)m_WebData[InfoListKeyName]);
                }

            }
        }
        
        /// <summary>
        /// Inserts or overwrites: an existing key gets its value replaced and a new key is added,
        /// so a repeated key does not throw.
        /// </summary>
        public void SetWebDataObjectByName(string key, object value)
        {
            if (m_WebData.ContainsKey(key))
            {
                m_WebData[key] = value;
            }
            else
            {
                m_WebData.Add(key, value);
            }

        }

        /// <summary>
        /// Returns default(T) when the key is missing or the stored value cannot be cast to T,
        /// because the cast exception is caught here. Unboxing needs the exact boxed type, so a
        /// boxed long read as int gives 0, not the number.
        /// </summary>
        public T GetWebDataObjectByName<T>(string key)
        {
            T retValue = default(T);

            if (m_WebData.ContainsKey(key))
            {
                try
                {
                    retValue = (T) m_WebData[key];
                }
                catch (Exception exc)
                {
                    String strExc = exc.ToString();
                };
            }

            return retValue;
        }


        /// <summary>
        /// Turns both a missing key and a non-string value into string.Empty, so callers never get
        /// null. For example, a stored 42 reads as empty, not "42".
        /// </summary>
        public string GetWebDataObjectByName_String(string key)
        {
            String retVal = GetWebDataObjectByName<String>(key);

            if (retVal == null)
                retVal = string.Empty;

            return retVal;

        }

        /// <summary>
        /// Checks only whether the key is present; a key mapped to null still counts as existing.
        /// </summary>
        public bool DoesWebDataObjectExists(string key)
        {
            return m_WebData.ContainsKey(key);
        }




    }

    public class PhotoShare_Folder_V2 : PhotoShare_Object 
    {
        public  PhotoShare_Folder_V2(Dictionary<string, object> webData) : base(webData)
        {
        }

        /// <summary>
        /// Copies only Id and Label, so FolderIconUri on the result reads as empty. A null folderV1
        /// throws a NullReferenceException.
        /// </summary>
        public static PhotoShare_Folder_V2 FromV1(PhotoShare_Folder folderV1)
        {
            return new PhotoShare_Folder_V2(new Dictionary<string, object>() 
            { {"Id", folderV1.Id},
            { "Label", folderV1.Label}
            });
        }


        public string Id { get { return GetWebDataObjectByName_String("Id"); } }
       
        public string Label { get { return GetWebDataObjectByName_String("Label"); } }
        
        public string FolderIconUri { get { return GetWebDataObjectByName_String("FolderIconUri"); } }
    }


    /// <summary>
    /// Internal representation of group in PhotoShare, used for conversion of user's settings V1 to V2
    /// </summary>
    public class PhotoShare_Folder
    {
        private string m_id;
        private string m_label;

        /// <summary>
        /// constructs new instance
        /// </summary>
        public PhotoShare_Folder()
        {
        }

        public PhotoShare_Folder(string id, string label)
        {
            this.m_label = label;
            this.m_id = id;
        }

        public string Label
        {
            get { return this.m_label; }
            set { this.m_label = value; }
        }

        public string Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        public override string ToString()
        {
            // Returns the label as stored, which is null for an instance made with the
            // parameterless constructor.
            return m_label;
        }
    }

    public class PhotoShare_Image
    {
        private string m_id;
        private string m_label;
        private int m_width;
        private int m_height;
        private string m_thumbnailUri;
        private string m_imageUri;
        private string m_fileName;

        public PhotoShare_Image()
        {
        }

        public PhotoShare_Image(string id, string label, int width, int height)
        {
            this.m_id = id;
            this.m_label = label;
            this.m_width = width;
            this.m_height = height;
        }

        public PhotoShare_Image(string id, string label, int width, int height, string imageUri, string thumbnailUri)
        {
            this.m_id = id;
            this.m_label = label;
            this.m_width = width;
            this.m_height = height;
            this.m_thumbnailUri = thumbnailUri;
            this.m_imageUri = imageUri;
        }

        public string Label
        {
            get { return this.m_label; }
            set { this.m_label = value; }
        }

        public string Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        public int ImageWidth
        {
            get { return this.m_width; }
            set { this.m_width = value; }
        }

        public int ImageHeight
        {
            get { return this.m_height; }
            set { this.m_height = value; }
        }

        public string ThumbnailUri
        {
            get { return this.m_thumbnailUri; }
            set { this.m_thumbnailUri = value; }
        }

        public string ImageUri
        {
            get { return this.m_imageUri; }
            set { this.m_imageUri = value; }
        }

        public string FileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        public override string ToString()
        {
            return this.m_label;
        }
    }


    public class PhotoShare_Image_V2 : PhotoShare_Object 
    {
        /// <summary>
        /// Copies the seven V1 fields under the keys the getters below read. Price is not copied,
        /// so it reads as 0. Width and height are stored as boxed ints, which matches the int
        /// reads.
        /// </summary>
        public static PhotoShare_Image_V2 FromV1(PhotoShare_Image imageV1)
        {
            return new PhotoShare_Image_V2(
                new Dictionary<string, object>() {
                { "Id", imageV1.Id},
                { "Label", imageV1.Label},
                { "ImageHeight", imageV1.ImageHeight},
                { "ImageWidth", imageV1.ImageWidth},
                { "ImageUri", imageV1.ImageUri},
                { "ThumbnailUri", imageV1.ThumbnailUri},
                { "FileName", imageV1.FileName}
            });
        }


        public PhotoShare_Image_V2(Dictionary<string, object> webData) : base(webData)
        {
        }

        public string Id { get { return GetWebDataObjectByName_String("Id"); } }

        public string Label{ get{return GetWebDataObjectByName_String("Label");} }

        /// <summary>
        /// Reads through the generic getter, so a missing key or a value boxed as another numeric
        /// type gives 0.
        /// </summary>
        public int ImageHeight { get { return GetWebDataObjectByName<int>("ImageHeight"); } }

        public int ImageWidth { get { return GetWebDataObjectByName<int>("ImageWidth"); } }

        public string ImageUri { get { return GetWebDataObjectByName_String("ImageUri"); } }

        public string ThumbnailUri { get { return GetWebDataObjectByName_String("ThumbnailUri"); } }


        /// <summary>
        /// FromV1 never fills this in; it has a value only when the web dictionary supplied a boxed
        /// double under "Price".
        /// </summary>
        public double Price { get { return GetWebDataObjectByName<double>("Price"); } }

        /// <summary>
        /// Unlike the other string properties, this reads through the generic getter, so a missing
        /// key returns null instead of empty. The setter writes into the dictionary shared with the
        /// caller.
        /// </summary>
        public string FileName { get { return GetWebDataObjectByName<String>("FileName"); }
            set { SetWebDataObjectByName("FileName", value); }
        }



    }

}
