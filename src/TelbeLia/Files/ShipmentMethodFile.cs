/*
 * Loads and saves a list of shipment method names in an INI file through the Win32Api wrappers for
 * GetPrivateProfileString and WritePrivateProfileString. Section "Shipment" has a "count" key and
 * keys "1" to count, one name each.
 */
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using System.Text;


using TelbeLia.Utilities;
using CrossPlatform;

namespace TelbeLia.Files
{
	public class ShipmentMethodFile
	{
		protected const string _shipmen  = "Shipment";
		protected const string _count = "count";

		public const string ShipmentMethodFileName = "ShipmentMethodFile.ini";
	
		public ShipmentMethodFile()
		{

		}

		/// <summary>
		/// Read the order delivery methods from the config file 
		/// </summary>
		/// <param name="shipmentMethodConfigFile"></param>
		/// <returns></returns>
		public static StringCollection ReadShipmentMethods( string shipmentMethodConfigFile )
		{
            StringCollection shipmentMethods = new StringCollection();
			StringBuilder value = new StringBuilder(1024);
            // A missing file or key copies the default "0", so the result is 1 and count parses to
            // 0, giving an empty collection rather than null. A non-numeric count makes int.Parse
            // throw to the caller. Values longer than the 1024-character buffer are cut short.
            int totalCount = Win32Api.GetPrivateProfileString("Shipment", "count", "0", value, value.Capacity, shipmentMethodConfigFile);

            if (totalCount > 0)
			{
				int count = int.Parse( value.ToString() );
                if( count > 0 )
				{
                    shipmentMethods = new StringCollection();

					for( int i = 0; i < count; i++ )
					{
						// A missing or empty entry adds an empty string, so each position still
						// matches its key number; e.g. count 3 with key "2" missing gives "a", "",
						// "c".
						if( 0 < Win32Api.GetPrivateProfileString( _shipmen, (i+1).ToString(), string.Empty, value, value.Capacity, shipmentMethodConfigFile ) )
							shipmentMethods.Add( value.ToString() );
						else
							shipmentMethods.Add( string.Empty );
						
					}
				}
			}

			return shipmentMethods;
		}

		/// <summary>
		/// Save the shipment methods to a file  
		/// </summary>
		/// <param name="shipmentMethodConfigFile"></param>
		/// <param name="methods"></param>
		/// <returns></returns>
		public static bool SaveShipmentMethods( string shipmentMethodConfigFile , StringCollection methods )
		{
			// Deletes the whole file first, so the file keeps only this section and its keys.
			// Returns true when the count write reports success; the result of each entry write is
			// not checked. Any exception gives false.
			bool ret = false;
			try
			{
				if (File.Exists(shipmentMethodConfigFile))
					File.Delete(shipmentMethodConfigFile);

				if( ret = Win32Api.WritePrivateProfileString( _shipmen, _count, methods.Count.ToString(),shipmentMethodConfigFile ) > 0 )
				{
					for( int i = 0; i < methods.Count; i++ )
					{
						Win32Api.WritePrivateProfileString( _shipmen, (i+1).ToString(), methods[i], shipmentMethodConfigFile );
					}
				}
			}
			catch
			{
				ret = false;
			}
			

			return ret;
		}
	}
}
