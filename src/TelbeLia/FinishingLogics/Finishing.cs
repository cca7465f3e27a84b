using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Linq;
using TelbeLia.Objects;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using CrossPlatform;

namespace TelbeLia.FinishingLogics
{
	
	#region Special types
	public class Pair<TKey, TValue>
	{
		#region Props
		[XmlElement]
		public TKey Key { get; set; }
		[XmlElement]
		public TValue Value { get; set; }
		#endregion
		#region Constructor
		public Pair(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}
		public Pair()
		{
		}
		#endregion
	}
		
	[XmlInclude(typeof(PrintableCoverFinising))]
	[XmlInclude(typeof(ExternalCoverFinising))]
	[XmlInclude(typeof(AlbumFinising))]
	[XmlInclude(typeof(AlbumPageFinising))]
	public abstract class Finishing : FinishingItem
	{
		#region Class MethodCollection
		public class MethodCollection : Collection<FinishingMethod>
		{
			private Finishing m_owner = null;

			internal MethodCollection(Finishing owner)
			{
				m_owner = owner;
			}
			internal MethodCollection()
			{
				m_owner = null;
			}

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
			protected override void ClearItems()
			{
				for (int i = 0; i < this.Count; i++)
					this[i].Owner = null;
				base.ClearItems();
			}

		}
		#endregion
		private MethodCollection m_methods = null;
		[XmlArray]
		public MethodCollection Methods
		{ get { return m_methods; } }


		private string m_description = string.Empty;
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

		private Selection m_selection = Selection.Single;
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

		public Finishing()
		{
			m_methods = new MethodCollection(this);
		}
		public Finishing(Finishing finishing)
		{
			m_guid = finishing.m_guid;
			m_name = finishing.m_name;
			m_description = finishing.m_description;
			m_selection = finishing.m_selection;
			m_methods = new MethodCollection(this);
			foreach (var m in finishing.Methods)
			{
				m_methods.Add(new FinishingMethod(m));
			}
		}

		public abstract bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData);

		public abstract double CalculateMethodPrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, FinishingMethod finishingMethod);
		public virtual double CalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
		{
			double fr = 0;
			if (CanCalculatePrice(albumOrderData, albumTypeData))
			{
				foreach (var m in m_methods)
				{
					if (m.Selected)
					{
						if (!m.FreeOfCharge)
						{
							fr += CalculateMethodPrice(albumOrderData, albumTypeData, m);
						}
					}
				}
			}
			return fr;
		}

	}
	#endregion
	#region Factory
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class FinishingFactoryAttribute : Attribute
	{
		#region Prop
		public Type Finishing { get; set; }
		public int NameStringId { get; set; }
		public string DefaultName { get; set; }
		public int DescriptionStringId { get; set; }
		public string DefaultDescription { get; set; }
		#endregion
		
		#region Constructor
		public FinishingFactoryAttribute(
			Type finishing,
			int nameStringId,
			string defaultName,
			int descriptionStringId, 
			string defaultDescriptionString
					)
		{
			if (!finishing.IsSubclassOf(typeof(Finishing)))
			{
				throw new ArgumentException("Wrong type of finishing" + "\r\n" + finishing.ToString());
			}
            Finishing = finishing;
			NameStringId = nameStringId;
			DefaultName = defaultName;
			DescriptionStringId = descriptionStringId;
			DefaultDescription = defaultDescriptionString;
		}
		#endregion
	}

	public class FinishingFactoryItem
	{
		#region Props
		public Type Finishing{ get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		#endregion
		
		#region Methods
		public Finishing CreateFinishing()
		{
            Finishing fr = (Finishing)Activator.CreateInstance(Finishing);
			fr.Guid=Guid.NewGuid();
			return fr;
		}
		#endregion
		
		#region Constructor
		public FinishingFactoryItem(Type finishing, string name, string description)
		{
            Finishing = finishing;
			Name = name;
			Description = description;
		}
		#endregion
	}

	public class FinishingFactory
	{
		#region Methods & Props
		public static FinishingFactoryItem[] Items
		{
			get { return m_factory.Values.ToArray(); }
		}
		private static FinishingFactoryItem GetItem(string typeName)
		{
			FinishingFactoryItem item = null;
			if (m_factory.ContainsKey(typeName))
				item = m_factory[typeName];
			return item;
		}
		public static FinishingFactoryItem GetItem(Finishing finishing)
		{
			return GetItem(finishing.GetType().ToString());
		}
		#endregion

		private static Dictionary<string, FinishingFactoryItem> m_factory;
		static FinishingFactory()
		{
			m_factory = new Dictionary<string, FinishingFactoryItem>();
			Assembly assembly = Assembly.GetAssembly(typeof(Finishing));
			var finishings = assembly.GetTypes().Where(type => type.GetCustomAttributes(typeof(FinishingFactoryAttribute), false).Length>0);
			foreach (Type type in finishings)
			{
				object[] obs = type.GetCustomAttributes(typeof(FinishingFactoryAttribute), false);
				if (obs.Length > 0)
				{
					FinishingFactoryAttribute atr = (FinishingFactoryAttribute)obs[0];
					Type finishing = atr.Finishing;
					int nameStringId = atr.NameStringId;
					string name = string.Empty;
					if (nameStringId != -1)
					{
						name = TelbeLia.Utilities.ApplicationTexts.Global.Text(nameStringId);
						if (string.IsNullOrEmpty(name))
						{
							name = atr.DefaultName;
						}
					}
					else
					{
						name = atr.DefaultName;
					}
					int descriptionStringId = atr.DescriptionStringId;
					string description = string.Empty;
					if (descriptionStringId != -1)
					{
						description = TelbeLia.Utilities.ApplicationTexts.Global.Text(descriptionStringId);
						if (string.IsNullOrEmpty(description))
						{
							description = atr.DefaultDescription;
						}
					}
					else
					{
						description = atr.DefaultDescription;
					}
					m_factory.Add(type.ToString(), new FinishingFactoryItem(finishing, name, description));
				}
			}
		}
	}
	#endregion

	#region AlbumPageFinising
	[FinishingFactory(typeof(AlbumPageFinising),
		61522,
		"Album pages finishing",
		61523,
		"The finishing apply on album pages")]
	public class AlbumPageFinising : Finishing
	{
		#region Inherited members
		public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
		{
			return true;
		}
		public override double CalculateMethodPrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, FinishingMethod finishingMethod)
		{
			double fr = 0;
			if (!finishingMethod.FreeOfCharge)
			{
                fr = finishingMethod.Price * AlbumOrderData.CalcMiddlePagesNumber(albumOrderData, albumTypeData);
			}
			return fr;
		}
		#endregion
	}
	#endregion
	#region PrintableCoverFinising
	[FinishingFactory(typeof(PrintableCoverFinising),
		61524,
		"Printable cover finishing",
		61525,
		"The finishing apply on printable cover")]
		
	public class PrintableCoverFinising : Finishing
	{
		#region Inherited members
		public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
		{
			bool fr = false;
			if (albumTypeData.EditableCover)
			{
				if (AlbumOrderData.FindExternalAlbumCoverData(albumOrderData, albumTypeData) == null)
				{
					fr = true;
				}
			}
			return fr;
		}
		public override double CalculateMethodPrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, FinishingMethod finishingMethod)
		{
			double fr = 0;
			if (!finishingMethod.FreeOfCharge)
			{
				fr = finishingMethod.Price;
			}
			return fr;
		}
		#endregion
	}
	#endregion
	#region ExternalCoverFinising
	[FinishingFactory(typeof(ExternalCoverFinising),
		61526,
		"External(non printabel) cover finishing",
		61527,
		"The finishing apply on external(non printabel) cove")]
	 
	public class ExternalCoverFinising : Finishing
	{
		#region Inherited members
		public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
		{
			return !(AlbumOrderData.FindExternalAlbumCoverData(albumOrderData, albumTypeData) == null);
		}
		public override double CalculateMethodPrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, FinishingMethod finishingMethod)
		{
			double fr = 0;
			if (!finishingMethod.FreeOfCharge)
			{
				fr = finishingMethod.Price;
			}
			return fr;
		}
		#endregion
	}
	#endregion
	#region AlbumFinising
	[FinishingFactory(typeof(AlbumFinising),
		61528,
		"Album finishing",
		61529,
		"The finishing apply on album")]
	public class AlbumFinising : Finishing
	{
		#region Inherited members
		public override bool CanCalculatePrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData)
		{
			return true;
		}
		public override double CalculateMethodPrice(AlbumOrderData albumOrderData, AlbumTypeData albumTypeData, FinishingMethod finishingMethod)
		{
			double fr = 0;
			if (!finishingMethod.FreeOfCharge)
			{
				fr = finishingMethod.Price;
			}
			return fr;
		}
		#endregion
	}
	#endregion


	#region CrpSerializer
	internal class CrpSerializer<T>
	{
		internal static StreamWriter CreateStreamWriter(string path, byte[] key, byte[] IV)
		{
			FileStream fs = new FileStream(path, System.IO.FileMode.Create);
			Rijndael rijndael = Rijndael.Create();
			ICryptoTransform transform = rijndael.CreateEncryptor(key, IV);
			CryptoStream cs = new CryptoStream(fs, transform, CryptoStreamMode.Write);
			StreamWriter sw = new StreamWriter(cs);
			return sw;
		}
		internal static StreamReader CreateStreamReader(string path, byte[] key, byte[] IV)
		{
			FileStream fs = new FileStream(path, FileMode.Open);
			Rijndael rijndael = Rijndael.Create();
			ICryptoTransform transform = rijndael.CreateDecryptor(key, IV);
			CryptoStream cs = new CryptoStream(fs, transform, CryptoStreamMode.Read);
			StreamReader reader = new StreamReader(cs, System.Text.Encoding.UTF8);
			return reader;
		}
		internal static bool Save<TType>(StreamWriter writer, TType t)
		{
			bool fr = true;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(TType));
				serializer.Serialize(writer, t);
			}
			catch (Exception ex)
			{
				if (!OsUtils.IsMac) MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				fr = false;
			}
			return fr;
		}
        internal static bool Load<TType>(StreamReader reader, ref TType t)
        {
            bool fr = true;
            try
            {
                var decryptedXml = reader.ReadToEnd();
                StringReader strReader = new StringReader(decryptedXml);
                XmlSerializer serializer = new XmlSerializer(typeof(TType));
                CrossPlatform.Tracer.Trace("Finishing XML:\r\n=============\r\n" + decryptedXml);
                if (OsUtils.IsMac)
                    t = (TType)MacDeSirialize(decryptedXml);
                else
                    t = (TType)serializer.Deserialize(strReader);
            }
            catch (Exception ex)
            {
                if (!OsUtils.IsMac) MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                CrossPlatform.Tracer.Trace("Finishing Error:\r\n" + ex.ToString());
                fr = false;
            }
            return fr;
        }
        private static object MacDeSirialize(string unencryptedStr)
        {
            string paramLog = "XmlDocument Log:\r\n================\r\n";
            FinishingEngine.EngineStorage storage = new FinishingEngine.EngineStorage();
            try
            {
                System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();

                docXml.LoadXml(unencryptedStr);

                foreach (System.Xml.XmlNode xmlNode in docXml.ChildNodes)
                {
                    paramLog += "Found main element '" + xmlNode.Name + "\r\n";
                    if (xmlNode.Name == "EngineStorage")
                    {
                        paramLog += "[EngineStorage]>>\r\n";
                        foreach (System.Xml.XmlNode list in xmlNode.ChildNodes)
                        {
                            paramLog += "Found list element '" + list.Name + "\r\n";
                            if (list.Name =="Finishings")
                            {
                                paramLog += "[Finishings]>>>>>>>\r\n";
                                foreach (System.Xml.XmlNode fin in list.ChildNodes)
                                {
                                    paramLog += "[Finishing]>>>>>>>>>>>>>>\r\n";
                                    Finishing f = null;
                                    string kind = string.Empty;
                                    for (int n = 0; n < fin.Attributes.Count; n++)
                                    {
                                        if (fin.Attributes[n].LocalName.ToLower() == "type")
                                        {
                                            kind = fin.Attributes[n].Value;
                                            break;
                                        }
                                    }
                                    if (kind == "AlbumPageFinising")
                                        f = new AlbumPageFinising();
                                    else if (kind == "PrintableCoverFinising")
                                        f = new PrintableCoverFinising();
                                    else if (kind == "ExternalCoverFinising")
                                        f = new ExternalCoverFinising();
                                    else
                                        f = new AlbumFinising();
                                    foreach (System.Xml.XmlNode fprops in fin.ChildNodes)
                                    {
                                        if (fprops.Name == "Methods")
                                        {
                                            paramLog += "[Methods]>>>>>>>>>>>>>>>>>>>>>>>>>\r\n";
                                            foreach (System.Xml.XmlNode m in fprops.ChildNodes)
                                            {
                                                FinishingMethod fm = new FinishingMethod();
                                                foreach (System.Xml.XmlNode mProps in m)
                                                {
                                                    paramLog += "[" + mProps.Name + "]: " + mProps.InnerText + "\r\n";
                                                    if (mProps.Name == "Guid")
                                                        fm.Guid = new Guid(mProps.InnerText);
                                                    else if (mProps.Name == "Name")
                                                        fm.Name = mProps.InnerText;
                                                    else if (mProps.Name == "Selected")
                                                        fm.Selected = mProps.InnerText.ToLower() == bool.TrueString.ToLower();
                                                    else if (mProps.Name == "Price")
                                                    {
                                                        double dd = 0;
                                                        double.TryParse(mProps.InnerText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dd);
                                                        fm.Price = dd;
                                                    }
                                                    else if (mProps.Name == "FreeOfCharge")
                                                        fm.FreeOfCharge = mProps.InnerText.ToLower() == bool.TrueString.ToLower();
                                                    else if (mProps.Name == "Tag")
                                                        fm.Tag = mProps.InnerText;
                                                }
                                                f.Methods.Add(fm);
                                            }
                                            paramLog += "[Methods]<<<<<<<<<<<<<<<<<<<<<<<\r\n";
                                        }
                                        else
                                        {
                                            paramLog += "[" + fprops.Name + "]: " + fprops.InnerText + "\r\n";
                                            if (fprops.Name == "Name")
                                                f.Name = fprops.InnerText;
                                            else if (fprops.Name == "Description")
                                                f.Description = fprops.InnerText;
                                            else if (fprops.Name == "Guid")
                                                f.Guid = new Guid(fprops.InnerText);
                                            else if (fprops.Name == "Selection")
                                                f.Selection = fprops.InnerText=="Single"?Selection.Single:Selection.Multiple;
                                        }
                                    }
                                    storage.Finishings.Add(f);
                                    paramLog += "[Finishing]<<<<<<<<<<<<<<<\r\n";
                                }
                                paramLog += "[Finishings]<<<<<<<<<<\r\n";
                            }
                            else if (list.Name == "AlbumTypesReferences")
                            {
                                paramLog += "[AlbumTypesReferences]>>>>>>>\r\n";
                                foreach (System.Xml.XmlNode attr in list.ChildNodes)
                                {
                                    paramLog += "[" + attr.Name + "]>>>>>>>>>>>>>>\r\n";
                                    Pair<string, List<string>> pairAttr = new Pair<string, List<string>>();
                                    pairAttr.Value = new List<string>();
                                    foreach (System.Xml.XmlNode attrProp in attr.ChildNodes)
                                    {
                                        paramLog += "[" + attrProp.Name + "]: " + attrProp.InnerText + "\r\n";
                                        if (attrProp.Name == "Key")
                                            pairAttr.Key = attrProp.InnerText;
                                        else if (attrProp.Name == "Value")
                                            pairAttr.Value.Add(attrProp.InnerText);
                                    }
                                    storage.AlbumTypesReferences.Add(pairAttr);
                                    paramLog += "[" + attr.Name + "]<<<<<<<<<<<<<<<\r\n";
                                }
                                paramLog += "[AlbumTypesReferences]<<<<<<<<<<\r\n";
                            }
                        }
                        paramLog += "[EngineStorage]<<\r\n";
                    }
                }
                paramLog += "\r\nEnd Of Report:\r\n==============\r\nRead " + storage.Finishings.Count + " finishings"
                    + "\r\nRead " + storage.AlbumTypesReferences.Count + " Album Type Refferences";
                CrossPlatform.Tracer.Trace(paramLog);
                return storage;
            }
            catch ( Exception ex)
            {
                CrossPlatform.Tracer.Trace("Finishings: Error running MacDeSerialize:\r\n" + paramLog +"\r\n===================\r\n"  + ex.ToString());
                throw;
            }
        }

        internal static bool Save<TType>(string path, byte[] key, byte[] IV, TType t)
		{
			bool fr = true;
			try
			{
				using (StreamWriter sw = CreateStreamWriter(path, key, IV))
				{
					fr = Save<TType>(sw, t);
				}
			}
			catch (Exception ex)
			{
				if (!OsUtils.IsMac) MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				fr = false;
			}
			return fr;
		}
		internal static bool Load<TType>(string path, byte[] key, byte[] IV, ref TType t)
		{
			bool fr = true;
			try
			{
				using (StreamReader sr = CreateStreamReader(path, key, IV))
				{
					fr = Load<TType>(sr, ref t);
				}
			}
			catch (Exception ex)
			{
				if (!OsUtils.IsMac) MessageBox.Show(ex.ToString(), "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				fr = false;
			}
			return fr;
		}
	}
	#endregion
}
