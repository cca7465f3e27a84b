/*
 * Flattens one shipment into a plain record that carries its group, name, description, kind and a
 * computed price. It also reads and writes that record as a text block of "KEY = value" lines
 * framed by SHIPMENT_BLOCK BEGIN/END. CreateShipment builds the record from a ShipmentGroup and a
 * Shipment. WriteShipment emits one block, and ReadShipment fills an existing instance from the
 * next block. Prices go through one fixed number format, so text written under one culture parses
 * back under another.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Windows.Forms;
using System.Media;
using CrossPlatform;

namespace TelbeLia.Shipment
{
	public class ShipmentEx
	{
		private const string SHIPMENT_BLOCK = "SHIPMENT_BLOCK";
		private const string SHIPMENT_GROUPNAME = "SHIPMENT_GROUPNAME";
		private const string SHIPMENT_NAME = "SHIPMENT_NAME";
		private const string SHIPMENT_DESCRIPTION = "SHIPMENT_DESCRIPTION";
		private const string SHIPMENT_KIND = "SHIPMENT_KIND";
		private const string SHIPMENT_PRICE = "SHIPMENT_PRICE";

		/// <summary>
		/// Built once by the static initializer and shared by PriceToString and PriceFromString.
		/// </summary>
		private static System.Globalization.NumberFormatInfo m_numberFormatInfo = SetNumberFormatInfo();
		public static System.Globalization.NumberFormatInfo NumberFormatInfo
		{
			get
			{
				return (m_numberFormatInfo);
			}
		}
		/// <summary>
		/// Uses "." as the decimal separator and an empty group separator, independent of the
		/// user's culture.
		/// </summary>
		private static System.Globalization.NumberFormatInfo SetNumberFormatInfo()
		{
			System.Globalization.NumberFormatInfo numberFormatInfo = null;
			try
			{
				numberFormatInfo = new System.Globalization.NumberFormatInfo();
				numberFormatInfo.NumberDecimalSeparator = ".";
				numberFormatInfo.NumberGroupSeparator = string.Empty;
				numberFormatInfo.CurrencyDecimalSeparator = ".";
				numberFormatInfo.CurrencyGroupSeparator = string.Empty;
			}
			catch (System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Message:\n" + ex.Message + "\n\n" + "Source:\n" + ex.Source + "\n\n" + "StackTrace:\n" + ex.StackTrace, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
			} // try-catch
			return (numberFormatInfo);
		} // SetNumberFormatInfo

		/// <summary>
		/// Guid and Tag are not part of the text block; WriteShipment and ReadShipment ignore them.
		/// </summary>
		private System.Guid m_guid;
		public System.Guid Guid
		{
			get => m_guid;
			set => m_guid = value;
		}

		private string m_groupName;
		public string GroupName
		{
			get => m_groupName;
			set => m_groupName = value;
		}

		private string m_name;
		public string Name
		{
			get => m_name;
			set => m_name = value;
		}

		private string m_description;
		public string Description
		{
			get => m_description;
			set => m_description = value;
		}

		private string m_kind;
		public string Kind
		{
			get => m_kind;
			set => m_kind = value;
		}

		private float m_price;
		public float Price
		{
			get => m_price;
			set => m_price = value;
		}

		private object m_tag;
		public object Tag
		{
			get => m_tag;
			set => m_tag = value;
		}

		public ShipmentEx()
		{
		} // ShipmentEx

		public ShipmentEx(System.Guid guid, string groupName, string name, string description, string kind, float price)
		{
			this.Guid = guid;
			this.GroupName = groupName;
			this.Name = name;
			this.Description = description;
			this.Kind = kind;
			this.Price = price;
		} // ShipmentEx

		/// <summary>
		/// Copy constructor; copies every field except Tag.
		/// </summary>
		public ShipmentEx(TelbeLia.Shipment.ShipmentEx shipment)
		{
			this.Guid = shipment.Guid;
			this.GroupName = shipment.GroupName;
			this.Name = shipment.Name;
			this.Description = shipment.Description;
			this.Kind = shipment.Kind;
			this.Price = shipment.Price;
		} // ShipmentEx

		/// <summary>
		/// Returns null when shipment is null or building fails. Group name stays empty for a null
		/// or common group, so only regular groups show a name. Price is for the given quantity,
		/// from Shipment.CalculateShipmentPrice.
		/// </summary>
		public static ShipmentEx CreateShipment(TelbeLia.Shipment.ShipmentGroup group, TelbeLia.Shipment.Shipment shipment, System.UInt16 quantity)
		{
			ShipmentEx shipmentEx = null;
			if (shipment != null)
			{
				try
				{
					string gname = string.Empty;
					if (group != null)
					{
						if (!ShipmentEngine.IsCommonShipmentGroup(group))
						{
							gname = group.GroupName;
						}
					}
					shipmentEx = new ShipmentEx(shipment.Guid, gname, shipment.Name, shipment.Description, ShipmentFactory.GetItem(shipment).Text, shipment.CalculateShipmentPrice(quantity));
				}
				catch (System.Exception ex)
				{
					System.Windows.Forms.MessageBox.Show("Message:\n" + ex.Message + "\n\n" + "Source:\n" + ex.Source + "\n\n" + "StackTrace:\n" + ex.StackTrace, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.ServiceNotification);
				} // try-catch
			} // if
			return (shipmentEx);
		} // CreateShipment

		internal static string PriceToString(float fPice)
		{
			// "0.00##" gives at least two and at most four decimals: 12.5 → "12.50", 3.14159 →
			// "3.1416".
			return fPice.ToString("0.00##", m_numberFormatInfo);
		} // PriceToString

		/// <summary>
		/// Unparsable or null text gives 0 instead of an exception.
		/// </summary>
		internal static float PriceFromString(string sPrice)
		{
			float fPice = 0;
			try
			{
				fPice = float.Parse(sPrice, m_numberFormatInfo);
			}
			catch
			{
				fPice = 0;
			}
			return (fPice);
		} // PriceFromString

		/// <summary>
		/// Skips blank lines and returns the next non-empty one; at end of stream it returns an
		/// empty string, which ReadShipment treats as the end.
		/// </summary>
		internal static string ReadLine(System.IO.StreamReader streamReader)
		{
			string line = string.Empty;
			while (!streamReader.EndOfStream)
			{
				line = streamReader.ReadLine();
				if (!string.IsNullOrEmpty(line))
				{
					break;
				}
			} // while
			return (line);
		} // ReadLine

		/// <summary>
		/// Splits at the first separator only, so "SHIPMENT_NAME = A = B" gives key "SHIPMENT_NAME"
		/// and value "A = B"; both sides are trimmed. Returns false, leaving key and value
		/// unchanged, for an empty line or a line with no separator.
		/// </summary>
		internal static bool ParseLine(string line, string separator, ref string key, ref string value)
		{
			bool retVal = false;
			if (retVal = !string.IsNullOrEmpty(line))
			{
				int index = -1;
				if (retVal = ((index = line.IndexOf(separator)) != -1))
				{
					try
					{
						key = line.Substring(0, index).Trim();
						value = line.Substring(index + separator.Length).Trim();
					}
					catch
					{
						retVal = false;
					} // try-catch
				} // if
			} // if
			return (retVal);
		} // ParseLine

		public static void WriteShipment(System.IO.StreamWriter streamWriter, ShipmentEx shipment)
		{
			streamWriter.WriteLine(SHIPMENT_BLOCK + " = " + "BEGIN");
			streamWriter.WriteLine(SHIPMENT_GROUPNAME + " = " + shipment.GroupName);
			streamWriter.WriteLine(SHIPMENT_NAME + " = " + shipment.Name);
			// Line breaks become spaces because each field must fit on one line for ReadShipment.
			streamWriter.WriteLine(SHIPMENT_DESCRIPTION + " = " + (shipment.Description ?? string.Empty).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' '));
			streamWriter.WriteLine(SHIPMENT_KIND + " = " + shipment.Kind);
			streamWriter.WriteLine(SHIPMENT_PRICE + " = " + PriceToString(shipment.Price));
			streamWriter.WriteLine(SHIPMENT_BLOCK + " = " + "END");
		} // WriteShipment

		/// <summary>
		/// Reads lines until the END marker, end of stream, or a line with no "="; unknown keys are
		/// skipped, and fields missing from the block keep their prior values. BEGIN is ignored, so
		/// it may be read here or already consumed by the caller. Returns false for an empty stream
		/// or a line without "=".
		/// </summary>
		public static bool ReadShipment(System.IO.StreamReader streamReader, ShipmentEx shipment)
		{
			bool retVal = false;
			string line = string.Empty;
			while (!string.IsNullOrEmpty(line = ReadLine(streamReader)))
			{
				string key = string.Empty;
				string value = string.Empty;
				if (retVal = ParseLine(line, "=", ref key, ref value))
				{
					if (string.Compare(key, SHIPMENT_BLOCK, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						if (string.Compare(value, "BEGIN", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							// Do nothing as we have atready read the "BEGIN" line
						}
						else if (string.Compare(value, "END", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							break;
						}
					}
					else if (string.Compare(key, SHIPMENT_GROUPNAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						shipment.GroupName = value;
					}
					else if (string.Compare(key, SHIPMENT_NAME, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						shipment.Name = value;
					}
					else if (string.Compare(key, SHIPMENT_DESCRIPTION, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						shipment.Description = value;
					}
					else if (string.Compare(key, SHIPMENT_KIND, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						shipment.Kind = value;
					}
					else if (string.Compare(key, SHIPMENT_PRICE, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{
						shipment.Price = PriceFromString(value);
					}
				} // if
				if (!retVal)
				{
					break;
				} // if
			} // while
			return (retVal);
		} // ReadShipment
	} // class ShipmentEx
} // namespace TelbeLia.Shipment
