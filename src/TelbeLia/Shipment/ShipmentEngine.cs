/*
 * Keeps shipment groups in an encrypted XML file and supplies the group helpers the shipment UI
 * uses. Loading goes path → decrypting stream → XmlSerializer → List<ShipmentGroup>, and saving
 * runs the same chain in reverse. Every load and save layer catches its own exceptions, shows them
 * in a message box except on Mac, and reports failure as null or false. One group is marked
 * "common" by a reserved name. AddListViewGroup keeps that group's list-view header after the
 * other groups. ShowDialog ties it together: it loads the file, edits it in ShipmentDlg, and
 * writes it back through a temporary file.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Security.Cryptography;

using System.Linq;

using TelbeLia.Database;
using TelbeLia.Objects;
using TelbeLia.Utilities;
using TelbeLia.Files;

namespace TelbeLia.Shipment
{
	public class ShipmentEngine
	{
		/// <summary>
		/// Header used for the common group inside a ListView in place of the reserved group name;
		/// AddListViewGroup and FindListViewGroup match headers against it.
		/// </summary>
		internal static string LIST_VIEW_COMMON_GROUP_NAME = string.Empty;
		private static bool m_displayShipmentPrice = true;
		private static string m_currencySymbol = "€";

		/// <summary>
		/// Reserved name that marks a ShipmentGroup as the common group; IsCommonShipmentGroupName
		/// compares against it ignoring case.
		/// </summary>
		public static string COMMON_SHIMPMENT_GROUP_NAME = "__COMMON__";
		public static string ShipmentFileName
		{
			get
			{
				return ("sdata.dat");
			} // get
		} // ShipmentFileName

		public static bool DisplayShipmentPrice
		{
			get
			{
				return (m_displayShipmentPrice);
			} // get
			set
			{
				m_displayShipmentPrice = value;
			} // set
		} // DisplayShipmentPrice
		public static string CurrencySymbol
		{
			get
			{
				return (m_currencySymbol);
			} // get
			set
			{
				m_currencySymbol = value;
			} // set
		} // CurrencySymbol
		/// <summary>
		/// Case-insensitive, culture-invariant match, so "__common__" also counts; a null name
		/// never matches.
		/// </summary>
		public static bool IsCommonShipmentGroupName(string groupName)
		{
			return(string.Compare(COMMON_SHIMPMENT_GROUP_NAME, groupName, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
		} // IsCommonShipmentGroupName
		public static bool IsCommonShipmentGroup(ShipmentGroup shipmentGroup)
		{
			return (IsCommonShipmentGroupName(shipmentGroup.GroupName));
		} // IsCommonShipmentGroup

		/// <summary>
		/// Returns the common group only when exactly one group carries the reserved name; none, or
		/// two or more duplicates, give null.
		/// </summary>
		public static ShipmentGroup GetCommonShipmentGroup(List<ShipmentGroup> shipmentGroups)
		{
			ShipmentGroup shipmentGroup = null;
			var query = from g in shipmentGroups where IsCommonShipmentGroup(g) == true select g;
			if (query != null)
			{
				if (query.Count() == 1)
				{
					shipmentGroup = query.ElementAt<ShipmentGroup>(0);
				} // if
			} // if
			return (shipmentGroup);
		} // GetCommonShipmentGroup

		public static ShipmentGroup CreateCommonShipmentGroup()
		{
			return(new ShipmentGroup()
				{
					GroupName = COMMON_SHIMPMENT_GROUP_NAME
					, GroupDescription = string.Empty
				}
			);
		} // CreateCommonShipmentGroup

		public static ShipmentGroup CreateRegularShipmentGroup(string groupName)
		{
			return(new ShipmentGroup()
				{
					GroupName = groupName
					, GroupDescription = string.Empty
				}
			);
		} // CreateRegularShipmentGroup

		/// <summary>
		/// Returns every group whose name is not the reserved one, keeping the input order.
		/// </summary>
		public static List<ShipmentGroup> GetRegularShipmentGroups(List<ShipmentGroup> shipmentGroups)
		{
			List<ShipmentGroup> regularGroups = null;
			var query = from g in shipmentGroups where IsCommonShipmentGroup(g) == false select g;
			if (query != null)
			{
				regularGroups = query.ToList<ShipmentGroup>();
			} // if
			return (regularGroups);
		} // GetRegularShipmentGroups

		/// <summary>
		/// Matches on the group's Header, not its Name, ignoring case; returns the first hit or
		/// null.
		/// </summary>
		internal static System.Windows.Forms.ListViewGroup FindListViewGroup(System.Windows.Forms.ListView listView, string groupName)
		{
			System.Windows.Forms.ListViewGroup foundListViewGroup = null;
			foreach (ListViewGroup listViewGroup in listView.Groups)
			{
				if (string.Compare(groupName, listViewGroup.Header, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					foundListViewGroup = listViewGroup;
					break;
				} // if
			} // foreach
			return (foundListViewGroup);
		} // FindListViewGroup

		/// <summary>
		/// Returns the existing group with this header or creates it; a common name is first mapped
		/// to LIST_VIEW_COMMON_GROUP_NAME so both spellings land on one header.
		/// </summary>
		public static System.Windows.Forms.ListViewGroup AddListViewGroup(System.Windows.Forms.ListView listView, string groupName)
		{
			System.Windows.Forms.ListViewGroup listViewGroup = null;
			bool bIsCommon = IsCommonShipmentGroupName(groupName);
			if (bIsCommon)
			{
				groupName = LIST_VIEW_COMMON_GROUP_NAME;
			}
			listViewGroup = FindListViewGroup(listView, groupName);
			if (listViewGroup == null)
			{
				if (!bIsCommon) // not common
				{
					// The first regular group switches the view to grouped mode, so the common
					// group is created first and every existing item is moved into it.
					if (listView.Groups.Count == 0)
					{
						// All existing items should be put into the common group first
						ListViewGroup commonListViewGroup = new System.Windows.Forms.ListViewGroup(LIST_VIEW_COMMON_GROUP_NAME);
						listView.Groups.Add(commonListViewGroup);
						foreach(ListViewItem listViewItem in  listView.Items)
						{
							listViewItem.Group = commonListViewGroup;
						} // foreach
					} // if
					// Create the new group
					listViewGroup = new System.Windows.Forms.ListViewGroup(groupName);
					// With one group the new one goes to index 0, ahead of it; with three groups
					// it goes to index 1 when the last group's Name matches the common header,
					// otherwise to index 2.
					int iInsertPosition = 0;
					if (listView.Groups.Count > 1)
					{
						if (string.Compare(listView.Groups[listView.Groups.Count - 1].Name, LIST_VIEW_COMMON_GROUP_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							iInsertPosition = listView.Groups.Count - 2;
						}
						else
						{
							iInsertPosition = listView.Groups.Count - 1;
						}
					} // if
					listView.Groups.Insert(iInsertPosition, listViewGroup);
				}
				else // is common
				{
					// While the view has no groups, the common group is not created and null is
					// returned, so items added then stay ungrouped.
					if (listView.Groups.Count == 0)
					{
						listViewGroup = null;
					}
					else
					{
						listViewGroup = new System.Windows.Forms.ListViewGroup(groupName);
						listView.Groups.Add(listViewGroup);
					} // if
				} // if
			} // if
			return (listViewGroup);
		} // AddListViewGroup

		/// <summary>
		/// Deserializes the whole stream as one List&lt;ShipmentGroup&gt;; any read, decrypt or XML
		/// error yields null after the error is shown.
		/// </summary>
		internal static List<ShipmentGroup> InnerLoadShipments(System.IO.StreamReader reader)
		{
			List<ShipmentGroup> shipments = null;
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<ShipmentGroup>));
				shipments = (List<ShipmentGroup>)xmlSerializer.Deserialize(reader);
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				shipments = null;
			} // try-catch
			return (shipments);
		} // InnerLoadShipments

		/// <summary>
		/// Serializes the full list to the writer; returns false if serialization throws.
		/// </summary>
		internal static bool InnerSaveShipments(System.IO.StreamWriter writer, List<ShipmentGroup> shipment)
		{
			bool retVal = true;
			try
			{
				XmlSerializer xmlShipmentGroup = new XmlSerializer(typeof(List<ShipmentGroup>));
				xmlShipmentGroup.Serialize(writer, shipment);
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				retVal = false;
			} // try-catch
			return (retVal);
		} // InnerSaveShipments

		internal static List<ShipmentGroup> LoadShipments(System.IO.StreamReader reader)
		{
			List<ShipmentGroup> shipments = null;
			try
			{
				shipments = InnerLoadShipments(reader);
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				shipments = null;
			} // try-catch
			return (shipments);
		} // LoadShipments

		internal static bool SaveShipments(System.IO.StreamWriter writer, List<ShipmentGroup> shipment)
		{
			bool retVal = true;
			try
			{
				if (retVal = InnerSaveShipments(writer, shipment))
				{
				} // if
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				retVal = false;
			} // try-catch
			return (retVal);
		} // SaveShipments

		/// <summary>
		/// Key and IV used by the path-only stream overloads; 32 and 16 bytes give Rijndael a
		/// 256-bit key and an IV that matches its default 128-bit block.
		/// </summary>
		private static byte[] m_key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		private static byte[] m_IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
		/// <summary>
		/// Chain is FileStream → encrypting CryptoStream → StreamWriter; FileMode.Create truncates
		/// an existing file. The caller must dispose the writer, because disposing the CryptoStream
		/// flushes the final padded block.
		/// </summary>
		public static System.IO.StreamWriter CreateStreamWriter(string path, byte[] key, byte[] IV)
		{
			System.IO.FileStream fileStream = new FileStream(path, System.IO.FileMode.Create);
			Rijndael mCrypt = Rijndael.Create();
			mCrypt.Key = key;
			mCrypt.IV = IV;

			ICryptoTransform encryptor = mCrypt.CreateEncryptor();
			CryptoStream csEncrypt = new CryptoStream(fileStream, encryptor,
			CryptoStreamMode.Write);
			System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(csEncrypt);
			return(streamWriter);
		} // CreateStreamWriter

		private static System.IO.StreamReader CreateStreamReader(string path, byte[] key, byte[] IV)
		{
			// OpenOrCreate would create an empty file for a missing path, so LoadShipments(string)
			// checks File.Exists before calling this.
			System.IO.FileStream fileStream = new FileStream(path, System.IO.FileMode.OpenOrCreate);
			Rijndael mCrypt = Rijndael.Create();
			mCrypt.Key = key;
			mCrypt.IV = IV;

			ICryptoTransform decryptor = mCrypt.CreateDecryptor();
			CryptoStream csDecrypt = new CryptoStream(fileStream, decryptor, CryptoStreamMode.Read);
			System.IO.StreamReader streamReader = new System.IO.StreamReader(csDecrypt);
			return (streamReader);
		} // CreateStreamReader

		private static System.IO.StreamReader CreateStreamReader(string path)
		{
			return (CreateStreamReader(path, m_key, m_IV));
		} // CreateStreamReader

		private static System.IO.StreamWriter CreateStreamWriter(string path)
		{
			return (CreateStreamWriter(path, m_key, m_IV));
		} // CreateStreamWriter

		/// <summary>
		/// Returns null for a null or empty path, a missing file, or any decrypt or deserialize
		/// failure.
		/// </summary>
		public static List<ShipmentGroup> LoadShipments(string path)
		{
			List<ShipmentGroup> shipment = null;
			try
			{
				if (!string.IsNullOrEmpty(path))
				{
					if (System.IO.File.Exists(path))
					{
						using (System.IO.StreamReader reader = CreateStreamReader(path))
						{
							shipment = LoadShipments(reader);
						} // using
					} // if
				} // if
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				shipment = null;
			} // try-catch
			return (shipment);
		} // LoadShipments

		/// <summary>
		/// A null or empty path returns false without touching the disk; otherwise the encrypted
		/// XML replaces the file.
		/// </summary>
		internal static bool SaveShipments(string path, List<ShipmentGroup> shipmentGroups)
		{
			bool retVal = true;
			try
			{
				if (retVal = !string.IsNullOrEmpty(path))
				{
					if(shipmentGroups.Count >= 0)
					{
						using (System.IO.StreamWriter writer = CreateStreamWriter(path))
						{
							retVal = SaveShipments(writer, shipmentGroups);
						} // using
					} // if
					else
					{
						if (System.IO.File.Exists(path))
						{
							System.IO.File.Delete(path);
						} // if
					} // if
				} // if
			}
			catch (System.Exception ex)
			{
				if (!CrossPlatform.OsUtils.IsMac) System.Windows.Forms.MessageBox.Show(ex.ToString(), "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				retVal = false;
			} // try-catch
			return (retVal);
		} // SaveShipments

		/// <summary>
		/// Never returns null: a failed or empty load gives an empty list. A group is kept whole,
		/// with all its items, if at least one of its shipments has the product key in its
		/// Products.
		/// </summary>
		public static List<ShipmentGroup> LoadShipments(string path, string product)
		{
			List<ShipmentGroup> shipmentGroups = new List<ShipmentGroup>();
			List<ShipmentGroup> loadedShipmentGroups = LoadShipments(path);
			if (loadedShipmentGroups != null)
			{
				if (loadedShipmentGroups.Count > 0)
				{
					loadedShipmentGroups.ForEach // just add the groups holding "related" shipments
					(
						shipmentGroup =>
						{
							var query = from shipment in shipmentGroup.Items where TelbeLia.Utilities.Utilities.HasProcuctKey(shipment.Products, product) select shipment;
							if (query != null)
							{
								if (query.Count() > 0)
								{
									var commonShipments = shipmentGroup.Items.Intersect(query);
									shipmentGroups.Add(shipmentGroup);
								} // if
							} // if
						} // shipmentGroup
					);
				} // if
			} // if
			return (shipmentGroups);
		} // LoadShipments

		/// <summary>
		/// Converts the album type to its product key and filters as in LoadShipments(string,
		/// string).
		/// </summary>
		public static List<ShipmentGroup> LoadShipments(string path, AlbumTypeData albumTypeData)
		{
			return (LoadShipments(path, TelbeLia.Utilities.Utilities.GetProcuctKey(albumTypeData)));
		} // LoadShipments

		public static List<ShipmentGroup> LoadShipments(string path, TemplateFileAlbumType templateFileAlbumType)
		{
			return (LoadShipments(path, TelbeLia.Utilities.Utilities.GetProcuctKey(templateFileAlbumType)));
		} // LoadShipments

		/// <summary>
		/// Returns true on cancel or when nothing needs saving; false only when the save or copy
		/// failed, after telling the user.
		/// </summary>
		public static bool ShowDialog(string filePath, DBDatabase connection, TelbeLia.Objects.CommonConfigData commonData)
		{
			bool retVal = true;
			List<AlbumTypeTagData> albumTypes = Utilities.Utilities.CollectAlbumTypes(commonData.AlbumFolder, commonData.TemplateSetFolder
                                , 
                                delegate (TemplateFileAlbumType templateFileAlbumType)
				                {
					                // Preview is the first listed picture that exists under
					                // AlbumFolder/<album type name>; if none exists, or the album
					                // type has no preview list, an empty string is returned.
					                string previewFile = string.Empty;
					                if (templateFileAlbumType.AlbumTypeData.PreviewPictures != null)
					                {
						                string AlbumTypeFolder = commonData.AlbumFolder + Path.DirectorySeparatorChar + templateFileAlbumType.AlbumTypeData.Name;
						                foreach (PreviewPictureData previewPicture in templateFileAlbumType.AlbumTypeData.PreviewPictures)
						                {
							                string testPath = AlbumTypeFolder + Path.DirectorySeparatorChar + previewPicture.PictureFileName;
							                if (File.Exists(testPath))
							                {
								                previewFile = testPath;
								                break;
							                } // if
						                } // foreach
					                } // if
					                return (previewFile);
				                } // delegate
				            );
			List<ShipmentGroup> shipmentGroups = null;
			if (!string.IsNullOrEmpty(filePath))
			{
				if (System.IO.File.Exists(filePath))
				{
					shipmentGroups = LoadShipments(filePath);
				} // if
			} // if
			ShipmentDlg aShipmentDlg = new ShipmentDlg();
			aShipmentDlg.CurrencySymbol = commonData.Currency;
			aShipmentDlg.AlbumTypes = albumTypes;
			// Null is passed when the path is empty or the file is missing, so the dialog opens
			// with no groups.
			aShipmentDlg.Shipments = shipmentGroups;
			if (aShipmentDlg.ShowDialog() == DialogResult.OK)
			{
				if (!string.IsNullOrEmpty(filePath))
				{
					// Saving to a temp file first and then copying over the target keeps the
					// existing shipment file intact if serialization fails.
					string tmpFilePath = Path.GetTempFileName();
					if (retVal = SaveShipments(tmpFilePath, aShipmentDlg.Shipments))
					{
						try
						{
							File.Copy(tmpFilePath, filePath, true);
							File.Delete(tmpFilePath);
						}
						catch
						{
							retVal = false;
						} // try-catch
					} // if
					if (!retVal)
					{
						System.Windows.Forms.MessageBox.Show("Error saving shipment file.", "Shipments", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					} // if
				} // if
			} // if
			return (retVal);
		} // ShowDialog
	} // class ShipmentEngine
} // namespace TelbeLia.Shipment
