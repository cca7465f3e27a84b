/*
 * Defines the finishing options that can be added to an album order, prices them and stores them.
 * A Finishing owns a MethodCollection of FinishingMethod entries, and that collection keeps each
 * method's Owner pointing back at the finishing. CalculatePrice first asks the subclass whether it
 * applies to the given order and album type. If it does, it sums CalculateMethodPrice over the
 * methods that are selected and not free of charge. FinishingFactory scans this assembly once for
 * classes marked with FinishingFactoryAttribute, resolves a name and description for each, and
 * creates new instances with fresh Guids. CrpSerializer writes and reads objects as XML through a
 * Rijndael-encrypted file, shows errors in a message box and returns a bool.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.FinishingLogics;

namespace TelbeLia.OrderingAddedFeatures
{
    /// <summary>
    /// Base of both methods and finishings: a Guid identity, a name and an unserialized Tag, each
    /// setter raising changing and changed events. The XmlInclude attributes let XmlSerializer
    /// handle FinishingMethod and Finishing objects reached through a FinishingItem reference;
    /// XmlSerializer rejects derived types it was not told about.
    /// </summary>
    [XmlInclude(typeof(FinishingMethod))]
    [XmlInclude(typeof(Finishing))]
    public class FinishingItem : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Raised before the field is written, so handlers still read the old value;
        /// NotifyPropertyChanged follows after the write. Both fire on every set, even when the new
        /// value equals the old one.
        /// </summary>
        protected void NotifyPropertyChanging(string propertyName)
        {
            if (null != PropertyChanging)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Protected so that derived copy constructors can read another instance's values directly,
        /// without raising any change events.
        /// </summary>
        protected Guid m_guid;
        protected string m_name;
        protected object m_tag;

        [XmlElement]
        public Guid Guid
        {
            get { return m_guid; }
            set
            {
                NotifyPropertyChanging("Guid");
                m_guid = value;
                NotifyPropertyChanged("Guid");

            }
        }
        [XmlElement]
        public string Name
        {
            get { return m_name; }
            set
            {
                NotifyPropertyChanging("Name");
                m_name = value;
                NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Not written to XML, so after a load Tag is null until the program sets it.
        /// </summary>
        [XmlIgnore]
        public object Tag
        {
            get { return m_tag; }
            set
            {
                NotifyPropertyChanging("Tag");
                m_tag = value;
                NotifyPropertyChanged("Tag");
            }
        }

        /// <summary>
        /// Parameterless constructor, as XmlSerializer and Activator need; starts with Guid.Empty
        /// and an empty name, and FinishingFactoryItem.CreateFinishing replaces the Guid with a new
        /// one.
        /// </summary>
        public FinishingItem()
        {
            m_guid = Guid.Empty;
            m_name = string.Empty;
        }

        public FinishingItem(Guid guid)
        {
            m_guid = guid;
            m_name = string.Empty;
        }
        public FinishingItem(Guid guid, string name)
        {
            m_guid = guid;
            m_name = name;
        }

        /// <summary>
        /// Returns the name, so any string formatting of an item shows its name, which is empty for
        /// a default-constructed item.
        /// </summary>
        public override string ToString()
        {
            return m_name;
        }
    }
    /// <summary>
    /// One selectable, separately priced option of a Finishing; Owner links back to the finishing
    /// whose Methods collection holds it.
    /// </summary>
    public class FinishingMethod : FinishingItem
    {
        private Finishing m_owner = null;

        [XmlElement]
        public bool Selected
        {
            get { return m_selected; }
            set
            {
                NotifyPropertyChanging("Selected");
                m_selected = value;
                NotifyPropertyChanged("Selected");

            }
        }

        protected bool m_selected = false;

        [XmlElement]
        public double Price
        {
            get { return m_price; }
            set
            {
                NotifyPropertyChanging("Price");
                m_price = value;
                NotifyPropertyChanged("Price");
            }
        }

        protected double m_price = 0.0;

        /// <summary>
        /// Unlike the other properties, its setter raises no change events, and nothing here
        /// derives it from Price.
        /// </summary>
        public string PriceDisplay
        {
            get
            {
                return m_PriceDisplay;
            }
            set
            {
                m_PriceDisplay = value;
            }
        }
        protected string m_PriceDisplay = string.Empty;


        [XmlElement]
        public bool FreeOfCharge
        {
            get { return m_freeOfCharge; }
            set
            {
                NotifyPropertyChanging("FreeOfCharge");
                m_freeOfCharge = value;
                NotifyPropertyChanged("FreeOfCharge");
            }
        }

        protected bool m_freeOfCharge = false;


        /// <summary>
        /// XmlIgnore, so Owner is never read from XML. After deserialization it is restored when
        /// the serializer adds the method to Methods, because MethodCollection.InsertItem sets it.
        /// </summary>
        [XmlIgnore]
        public Finishing Owner
        {
            get { return m_owner; }
            set
            {
                NotifyPropertyChanging("Owner");
                m_owner = value;
                NotifyPropertyChanged("Owner");

            }
        }

        public FinishingMethod()
        {
            m_selected = false;
        }

        /// <summary>
        /// Copy constructor. Owner is not copied; the copy gets it when it is added to a
        /// MethodCollection. Free of charge forces the price to zero, so a pattern with Price 12.5
        /// and FreeOfCharge true gives a copy with Price 0.0.
        /// </summary>
        public FinishingMethod(FinishingMethod pattern)
            :
            base(pattern.m_guid, pattern.m_name)
        {
            m_selected = pattern.m_selected;
            m_freeOfCharge = pattern.m_freeOfCharge;
            if (!m_freeOfCharge)
            {
                m_price = pattern.m_price;
            }
            else
            {
                m_price = 0.0;
            }
        }
        /// <summary>
        /// Same rule as the copy constructor: when freeOfCharge is true the price argument is
        /// dropped and 0.0 is stored. The Price setter can still store a nonzero price later, but
        /// CalculatePrice skips free methods either way.
        /// </summary>
        public FinishingMethod(Guid guid, string name, bool freeOfCharge, double price, bool selected)
            :
            base(guid, name)
        {
            m_selected = selected;
            m_freeOfCharge = freeOfCharge;
            if (!m_freeOfCharge)
            {
                m_price = price;
            }
            else
            {
                m_price = 0.0;
            }
        }
    }
    /// <summary>
    /// Abstract base of every finishing kind. The XmlInclude list names the four concrete kinds so
    /// that a Finishing reference can be written and read as any of them.
    /// </summary>
    [XmlInclude(typeof(AlbumFinising))]
    [XmlInclude(typeof(PrintableCoverFinising))]
    [XmlInclude(typeof(ExternalCoverFinising))]
    [XmlInclude(typeof(AlbumPageFinising))]
    public abstract class Finishing : FinishingItem
    {
        #region Nested Classes

        /// <summary>
        /// Keeps each method's Owner equal to the finishing that owns this collection: set on
        /// insert and replace, reset to null on remove and clear. A method added to a second
        /// finishing's collection takes that finishing as its owner.
        /// </summary>
        public class MethodCollection : System.Collections.ObjectModel.Collection<FinishingMethod>
        {
            protected override void InsertItem(int index, FinishingMethod item)
            {
                item.Owner = m_owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, FinishingMethod item)
            {
                item.Owner = m_owner;
                base.SetItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Owner = null;
                base.RemoveItem(index);
            }

            /// <summary>
            /// Owners are reset before base.ClearItems empties the list, because afterwards the
            /// items can no longer be reached through the collection.
            /// </summary>
            protected override void ClearItems()
            {
                for (int i = 0; i < Count; i++)
                    this[i].Owner = null;
                base.ClearItems();
            }
            private Finishing m_owner = null;

            internal MethodCollection(Finishing owner)
            {
                m_owner = owner;
            }
            /// <summary>
            /// With this constructor the owner is null, so every inserted method gets Owner null.
            /// </summary>
            internal MethodCollection()
            {
                m_owner = null;
            }
        }
        #endregion

        /// <summary>
        /// Created in each constructor and never replaced. Methods exposes it get-only, and
        /// XmlSerializer fills a get-only collection by adding to the existing instance, so loaded
        /// methods pass through InsertItem.
        /// </summary>
        private MethodCollection m_methods = null;
        private string m_description = string.Empty;
        private Selection m_selection = Selection.Single;


        /// <summary>
        /// Used by Activator.CreateInstance in FinishingFactoryItem and by XmlSerializer when they
        /// create the concrete subclasses.
        /// </summary>
        public Finishing()
        {
            m_methods = new MethodCollection(this);
        }
        /// <summary>
        /// Deep copy. Fields are set directly, so no change events fire. Each method is copied with
        /// the FinishingMethod copy constructor and added to a new collection, so the copies get
        /// this as Owner while the source methods keep theirs. Tag is not copied.
        /// </summary>
        public Finishing(Finishing finishing)
        {
            m_guid = finishing.m_guid;
            m_name = finishing.m_name;
            m_description = finishing.m_description;
            m_selection = finishing.m_selection;
            m_methods = new MethodCollection(this);

            foreach (FinishingMethod method in finishing.Methods)
            {
                m_methods.Add(new FinishingMethod(method));
            }
        }


        public abstract bool CanCalculatePrice(AlbumOrderData albumOrderData
                                                    , AlbumTypeData albumTypeData);

        /// <summary>
        /// Returns 0.0 when CanCalculatePrice is false, whatever is selected. Example for
        /// AlbumFinising: A is selected at 2.0, B is selected but free, and C is unselected at 5.0.
        /// Only A counts, so the total is 2.0.
        /// </summary>
        public virtual double CalculatePrice(AlbumOrderData albumOrderData
                                                    , AlbumTypeData albumTypeData)
        {
            double price = 0.0;

            if (CanCalculatePrice(albumOrderData, albumTypeData))
            {
                foreach (FinishingMethod finishingMethod in m_methods)
                {
                    if (finishingMethod.Selected && !finishingMethod.FreeOfCharge)
                    {
                        price += CalculateMethodPrice(albumOrderData, albumTypeData, finishingMethod);
                    }
                }
            }


            return price;
        }

        /// <summary>
        /// Hook for the price of one method. CalculatePrice calls it only for selected, non-free
        /// methods, though each implementation here still returns 0.0 for a free method.
        /// </summary>
        public abstract double CalculateMethodPrice(AlbumOrderData albumOrderData
                                                    , AlbumTypeData albumTypeData
                                                    , FinishingMethod finishingMethod);

        [XmlArray]
        public MethodCollection Methods
        {
            get { return m_methods; }
        }

        [XmlElement]
        public string Description
        {
            get { return m_description; }
            set
            {
                NotifyPropertyChanging("Description");
                m_description = value;
                NotifyPropertyChanged("Description");

            }
        }

        /// <summary>
        /// Only stored and notified. CalculatePrice does not read it, and nothing in this class
        /// limits how many methods are Selected when it is Single.
        /// </summary>
        [XmlElement]
        public Selection Selection
        {
            get { return m_selection; }
            set
            {
                NotifyPropertyChanging("Selection");
                m_selection = value;
                NotifyPropertyChanged("Selection");

            }
        }
    }

    /// <summary>
    /// Marks a finishing class for FinishingFactory. AllowMultiple is true, but the factory reads
    /// only the first instance on a class. A string id of -1 means the default text is used without
    /// a lookup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FinishingFactoryAttribute : Attribute
    {
        private System.Type _Finishing;
        private int _NameStringId;
        private string _DefaultName;
        private int _DescriptionStringId;
        private string _DefaultDescription;

        public FinishingFactoryAttribute(Type finishing
                                       , int nameStringId
                                       , string defaultName
                                       , int descriptionStringId
                                       , string defaultDescriptionString
                                        )
        {
            // Runs when the attribute is instantiated, which happens when GetCustomAttributes is
            // called in FinishingFactory's static constructor. A non-Finishing type there throws
            // ArgumentException, which reaches callers as a TypeInitializationException on first
            // use of FinishingFactory.
            if (!(finishing.IsSubclassOf(typeof(Finishing))))
            {
                throw new ArgumentException("Wrong type of finishing\r\n" + finishing.ToString());
            }
            Finishing = finishing;
            NameStringId = nameStringId;
            DefaultName = defaultName;
            DescriptionStringId = descriptionStringId;
            DefaultDescription = defaultDescriptionString;
        }

        public Type Finishing
        {
            get { return _Finishing; }
            set { _Finishing = value; }
        }

        public int NameStringId
        {
            get { return _NameStringId; }
            set { _NameStringId = value; }
        }

        public string DefaultName
        {
            get { return _DefaultName; }
            set { _DefaultName = value; }
        }

        public int DescriptionStringId
        {
            get { return _DescriptionStringId; }
            set { _DescriptionStringId = value; }
        }

        public string DefaultDescription
        {
            get { return _DefaultDescription; }
            set { _DefaultDescription = value; }
        }

    }
    /// <summary>
    /// One catalog entry: the type to create, plus the name and description already resolved by
    /// FinishingFactory.
    /// </summary>
    public class FinishingFactoryItem
    {
        private Type _Finishing;
        private string _Name;
        private string _Description;

        public Type Finishing
        {
            get { return _Finishing; }
            set { _Finishing = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Activator needs a concrete type with a public parameterless constructor, or it throws.
        /// Each call assigns a fresh Guid, so two finishings of the same kind never share one.
        /// </summary>
        public Finishing CreateFinishing()
        {
            Finishing newFinishing = (Finishing)Activator.CreateInstance(Finishing);
            newFinishing.Guid = Guid.NewGuid();
            return newFinishing;
        }

        public FinishingFactoryItem(Type finishing, string name, string description)
        {
            Finishing = finishing;
            Name = name;
            Description = description;
        }


    }
    public class FinishingFactory
    {
        /// <summary>
        /// Keyed by Type.ToString of the marked class, which for these non-generic classes is the
        /// full name, e.g. "TelbeLia.OrderingAddedFeatures.AlbumFinising".
        /// </summary>
        private static System.Collections.Generic.Dictionary<String, FinishingFactoryItem> m_factory;

        /// <summary>
        /// Runs once, before the first use of Items or GetItem. Only the assembly of Finishing is
        /// scanned, and attributes are looked up with inherit false, so a subclass of a marked
        /// class is registered only if it carries the attribute itself.
        /// </summary>
        static FinishingFactory()
        {
            m_factory = new Dictionary<string, FinishingFactoryItem>();

            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetAssembly(typeof(Finishing));
            var finishingTypes = from type in assembly.GetTypes()
                                 where type.GetCustomAttributes(typeof(FinishingFactoryAttribute), false).Length > 0
                                 select type;


            foreach (Type type in finishingTypes)
            {
                object[] attributeArray = type.GetCustomAttributes(typeof(FinishingFactoryAttribute), false);
                if (attributeArray.Length > 0)
                {
                    FinishingFactoryAttribute attribute = (FinishingFactoryAttribute)attributeArray[0];
                    System.Type finishing = attribute.Finishing;
                    int NameStringId = attribute.NameStringId;
                    string name = string.Empty;
                    // With any id other than -1, the localized text from ApplicationTexts is used,
                    // and a null or empty result falls back to DefaultName. An id of -1 skips the
                    // lookup. The description below follows the same rule.
                    if (NameStringId != -1)
                    {
                        name = ApplicationTexts.Global.Text(NameStringId);
                        if (string.IsNullOrEmpty(name))
                            name = attribute.DefaultName;
                    }
                    else
                    {
                        name = attribute.DefaultName;
                    }

                    int DescriptionStringId = attribute.DescriptionStringId;
                    string description = string.Empty;
                    if (DescriptionStringId != -1)
                    {
                        description = ApplicationTexts.Global.Text(DescriptionStringId);
                        if (string.IsNullOrEmpty(description))
                            description = attribute.DefaultDescription;
                    }
                    else
                    {
                        description = attribute.DefaultDescription;
                    }
                    // The key is the marked class, while the value holds attribute.Finishing,
                    // which CreateFinishing instantiates; for the four classes below both are the
                    // same type. Dictionary.Add throws on a duplicate key.
                    m_factory.Add(type.ToString(), new FinishingFactoryItem(finishing, name, description));
                }
            }
        }

        public FinishingFactory()
        {

        }

        /// <summary>
        /// Builds a new array on each call, in the dictionary's enumeration order, which is not
        /// guaranteed.
        /// </summary>
        public static FinishingFactoryItem[] Items
        {
            get
            {
                return m_factory.Values.ToArray();
            }
        }

        /// <summary>
        /// Returns null for an unregistered type name rather than throwing.
        /// </summary>
        private static FinishingFactoryItem GetItem(string typeName)
        {
            FinishingFactoryItem finishingFactoryItem = null;
            if (m_factory.ContainsKey(typeName))
            {
                finishingFactoryItem = m_factory[typeName];
            }

            return finishingFactoryItem;
        }

        /// <summary>
        /// Looks up the runtime type of finishing, so a subclass is found only under its own name;
        /// a null argument throws NullReferenceException.
        /// </summary>
        public static FinishingFactoryItem GetItem(FinishingLogics.Finishing finishing)
        {
            return GetItem(finishing.GetType().ToString());
        }
    }



    /// <summary>
    /// Always applies and is priced per middle page of the order.
    /// </summary>
    [FinishingFactoryAttribute(typeof(AlbumPageFinising), 61522, "Album pages finishing", 61523, "The finishing apply on album pages")]
    public class AlbumPageFinising : Finishing
    {
        public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            bool yesIcan = false;

            yesIcan = true;

            return yesIcan;
        }
        /// <summary>
        /// Example: Price 0.5 with MiddlePageCount 20 gives 10.0.
        /// </summary>
        public override double CalculateMethodPrice(AlbumOrderData albumOrderData,
                                                    AlbumTypeData albumTypeData,
                                                    FinishingMethod finishingMethod)
        {
            double price = 0.0;

            if (!finishingMethod.FreeOfCharge)
                price = finishingMethod.Price * albumOrderData.MiddlePageCount;

            return price;
        }
    }

    [FinishingFactoryAttribute(typeof(PrintableCoverFinising), 61524, "Printable cover finishing", 61525, "The finishing apply on printable cover")]
    public class PrintableCoverFinising : Finishing
    {

        /// <summary>
        /// Applies only when the album type has an editable cover and no external cover data is
        /// found. ExternalCoverFinising applies exactly when that same lookup is non-null, so the
        /// two never both charge for one order and album type.
        /// </summary>
        public override bool CanCalculatePrice(AlbumOrderData albumOrderData,
                                               AlbumTypeData albumTypeData)
        {
            bool yesIcan = false;

            if (albumTypeData.EditableCover)
            {
                if (AlbumOrderData.FindExternalAlbumCoverData(albumOrderData, albumTypeData) == null)
                {
                    yesIcan = true;
                }
            }
            return yesIcan;
        }

        /// <summary>
        /// Flat price per selected method, not scaled by page count.
        /// </summary>
        public override double CalculateMethodPrice(AlbumOrderData albumOrderData,
                                                    AlbumTypeData albumTypeData,
                                                    FinishingMethod finishingMethod)
        {
            double price = 0.0;

            if (!finishingMethod.FreeOfCharge)
                price = finishingMethod.Price;

            return price;
        }
    }

    [FinishingFactoryAttribute(typeof(ExternalCoverFinising), 61526, "External(non printabel) cover finishing", 61527, "The finishing apply on external(non printabel) cove")]
    public class ExternalCoverFinising : Finishing
    {
        public override bool CanCalculatePrice(AlbumOrderData albumOrderData,
                                               AlbumTypeData albumTypeData)
        {
            bool yesIcan = false;

            yesIcan = (AlbumOrderData.FindExternalAlbumCoverData(albumOrderData, albumTypeData) != null);

            return yesIcan;
        }

        public override double CalculateMethodPrice(AlbumOrderData albumOrderData,
                                                    AlbumTypeData albumTypeData,
                                                    FinishingMethod finishingMethod)
        {
            double price = 0.0;

            if (!finishingMethod.FreeOfCharge)
                price = finishingMethod.Price;

            return price;
        }
    }


    [FinishingFactoryAttribute(typeof(AlbumFinising), 61528, "Album finishing", 61529, "The finishing apply on album")]
    public class AlbumFinising : Finishing
    {
        /// <summary>
        /// Always applies, with a flat price per selected method.
        /// </summary>
        public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
        {
            bool yesIcan = false;

            yesIcan = true;

            return yesIcan;
        }
        public override double CalculateMethodPrice(AlbumOrderData albumOrderData,
                                                    AlbumTypeData albumTypeData,
                                                    FinishingMethod finishingMethod)
        {
            double price = 0.0;

            if (!finishingMethod.FreeOfCharge)
                price = finishingMethod.Price;

            return price;
        }
    }


    /// <summary>
    /// XML persistence through a Rijndael-encrypted file; Load can read a file only with the same
    /// key and IV that Save used.
    /// </summary>
    class CrpSerializer<T>
    {
        #region Class internal routines

        /// <summary>
        /// FileMode.Create truncates an existing file. Disposing the returned writer closes the
        /// CryptoStream, which writes the final padded block; a writer that is never disposed
        /// leaves the file incomplete.
        /// </summary>
        internal static System.IO.StreamWriter CreateStreamWriter(string path, byte[] key, byte[] IV)
        {
            System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create);

            System.Security.Cryptography.Rijndael decliptor = System.Security.Cryptography.Rijndael.Create();
            System.Security.Cryptography.ICryptoTransform cryptoTransform = decliptor.CreateEncryptor(key, IV);

            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(fileStream
                                                                                                                   , cryptoTransform
                                                                                                                   , System.Security.Cryptography.CryptoStreamMode.Write);
            System.IO.StreamWriter reader = new System.IO.StreamWriter(cryptoStream);
            return reader;
        }
        /// <summary>
        /// OpenOrCreate turns a missing path into a new empty file; deserializing it then fails,
        /// and Load returns false.
        /// </summary>
        internal static System.IO.StreamReader CreateStreamReader(string path, byte[] key, byte[] IV)
        {
            System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate);

            System.Security.Cryptography.Rijndael decliptor = System.Security.Cryptography.Rijndael.Create();
            System.Security.Cryptography.ICryptoTransform cryptoTransform = decliptor.CreateDecryptor(key, IV);

            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(fileStream
                                                                                                                   , cryptoTransform
                                                                                                                   , System.Security.Cryptography.CryptoStreamMode.Read);
            System.IO.StreamReader reader = new System.IO.StreamReader(cryptoStream);
            return reader;
        }

        #endregion




        /// <summary>
        /// The serializer is built for the static type TType, so derived types must be declared
        /// through XmlInclude on it. An error is shown in a message box and returned as false;
        /// nothing is rethrown.
        /// </summary>
        internal static bool Save<TType>(System.IO.StreamWriter writer, TType t)
        {
            bool success = true;

            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TType));
                serializer.Serialize(writer, t);
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show(Ex.ToString()
                                                    , "Exception"
                                                    , System.Windows.Forms.MessageBoxButtons.OK
                                                    , System.Windows.Forms.MessageBoxIcon.Error
                                                    );

                success = false;
            }

            return success;
        }


        /// <summary>
        /// t is replaced only when Deserialize returns, so callers must check the bool before using
        /// it.
        /// </summary>
        internal static bool Load<TType>(System.IO.StreamReader reader, ref TType t)
        {


            bool success = true;

            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TType));
                t = (TType)serializer.Deserialize(reader);

                // Traces how many finishings and album-type references the loaded storage holds.
                FinishingEngine.EngineStorage engineStorage = t as FinishingEngine.EngineStorage;
                CrossPlatform.Tracer.Trace("Finishing: (At Load<TType>) t has " + engineStorage.Finishings.Count + " finishing and " + engineStorage.AlbumTypesReferences.Count + " refferences");

            }
            catch (Exception Ex)
            {
                CrossPlatform.Tracer.Trace("Finishing: [Error]\r\n" + Ex.ToString());
                System.Windows.Forms.MessageBox.Show(Ex.ToString()
                                                    , "Exception"
                                                    , System.Windows.Forms.MessageBoxButtons.OK
                                                    , System.Windows.Forms.MessageBoxIcon.Error
                                                    );

                success = false;
            }
            return success;
        }


        /// <summary>
        /// The outer catch covers errors from opening the file and setting up the cipher.
        /// Serialization errors are handled inside Save(writer), which shows its own message and
        /// returns false.
        /// </summary>
        internal static bool Save<TType>(string path, byte[] key, byte[] IV, TType t)
        {
            bool success = true;

            try
            {
                using (System.IO.StreamWriter writer =
                              CreateStreamWriter(path
                                                , key
                                                , IV
                                                )
                      )
                {
                    success = Save(writer, t);
                }
            }
            catch (Exception Ex)
            {
                System.Windows.Forms.MessageBox.Show(Ex.ToString()
                                                    , "Exception"
                                                    , System.Windows.Forms.MessageBoxButtons.OK
                                                    , System.Windows.Forms.MessageBoxIcon.Error
                                                    );

                success = false;
            }

            return success;
        }

        /// <summary>
        /// Same split as Save: file and cipher errors are caught here, and XML errors inside
        /// Load(reader). Both paths trace the error before showing it.
        /// </summary>
        internal static bool Load<TType>(string path, byte[] key, byte[] IV, ref TType t)
        {
            bool success = true;
            try
            {
                using (System.IO.StreamReader reader =
                              CreateStreamReader(path
                                                , key
                                                , IV
                                                )
                      )
                {
                    success = Load(reader, ref t);
                }
            }
            catch (Exception Ex)
            {
                CrossPlatform.Tracer.Trace("Finishing: [Error]\r\n" + Ex.ToString());

                System.Windows.Forms.MessageBox.Show(Ex.ToString()
                                                    , "Exception"
                                                    , System.Windows.Forms.MessageBoxButtons.OK
                                                    , System.Windows.Forms.MessageBoxIcon.Error
                                                    );

                success = false;
            }

            return success;
        }
    }
}
