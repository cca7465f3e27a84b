/*
 * Saves and loads an album order as UTF-16 text made of "KEY = value" lines. Each order gets its
 * own file at <base>\<order number>\<order number>.aorder, and the class also builds the paths of
 * the order's folder, pictures and thumbnails. The public WriteAlbumOrder writes the whole order
 * into a temporary file through the private overloads and copies it over the target only when that
 * write succeeds. The static ReadAlbumOrder scans lines into an AlbumOrderData, passing the open
 * reader to the coupon, finishing and shipment helpers so they read their own sections. The
 * instance overload wraps it, upgrades version 551 data and fills in derived fields. Apart from
 * temp-file cleanup, caught errors are shown in a modal message box and reach callers only as a
 * false result.
 */
using System;
using System.IO;
using TelbeLia.Objects;
using TelbeLia.OrderingAddedFeatures;
using TelbeLia.Shipment;
using TelbeLia.FinishingLogics;
using TelbeLia.Utilities;
using TelbeLia.Support;

namespace TelbeLia.Files
{
	/// <summary>
	/// Holds one AlbumOrderData and moves it to and from disk; the static path helpers and the
	/// static reader can be used without an instance.
	/// </summary>
	public class FileAlbumOrder
	{
		/// <summary>
		/// The order file's name is the order number plus this extension, inside a folder that is
		/// also named by the order number.
		/// </summary>
		public const string FILE_EXT = ".aorder";

		/// <summary>
		/// Header keys. The writer emits each one as "KEY = value", and the reader matches the text
		/// left of the first '=' against them case-sensitively, so renaming a key stops existing
		/// files from reading that value.
		/// </summary>
		protected const string ORDER_NUMBER = "ORDER_NUMBER";
		protected const string SAMPLE_ALBUM = "SAMPLE_ALBUM";
		protected const string LOCK_ALBUM_PAGES = "LOCK_ALBUM_PAGES";
		protected const string ORDER_STATUS = "ORDER_STATUS";
		protected const string DESCRIPTION = "DESCRIPTION";
		protected const string COMMENT = "COMMENT";
		protected const string ORDER_TYPE = "ORDER_TYPE";
		protected const string COLOR_CORRECT = "COLOR_CORRECT";
		protected const string CUSTOMER_ID = "CUSTOMER_ID";
		protected const string END_CUSTOMER = "END_CUSTOMER";
		protected const string SHIPMENT = "SHIPMENT";
		protected const string PICKUP = "PICKUP";
		protected const string CREATED_TIME = "CREATED_TIME";
		protected const string CD_OUTPUT = "CD_OUTPUT";
		protected const string PAPER_SURFACE = "PAPER_SURFACE";
		protected const string FINISHING = "FINISHING";

		/// <summary>
		/// Album layout keys. START_PAGES, PAGE_START, PAGE_END and END_PAGES are written as bare
		/// marker lines with no '=' and no value.
		/// </summary>
		protected const string TEMPLATE_SET_NAME = "TEMPLATE_SET_NAME";
		protected const string PHYSICAL_ALBUM_NAME = "PHYSICAL_ALBUM_NAME";
		protected const string COVER_NAME = "COVER_NAME";
		protected const string COVER_MATERIAL = "COVER_MATERIAL";
		protected const string COVER_TEXTURE = "COVER_TEXTURE";
		protected const string COVER_COLOR = "COVER_COLOR";
		protected const string NUMBERING = "NUMBERING";
		protected const string NUMBERING_LOC_Y = "NUMBERING_LOC_Y";
		protected const string NUMBERING_LOC_X = "NUMBERING_LOC_X";
		protected const string START_PAGES = "START_PAGES";
		protected const string PAGE_START = "PAGE_START";
		protected const string PAGE_END = "PAGE_END";

		/// <summary>
		/// Per-page keys, written between PAGE_START and PAGE_END for each page in the pages
		/// section.
		/// </summary>
		protected const string PAGE_NAME = "PAGE_NAME";
		protected const string SIZE_X = "SIZE_X";
		protected const string SIZE_Y = "SIZE_Y";
		protected const string PAGE_TYPE = "PAGE_TYPE";
		protected const string END_PAGES = "END_PAGES";

		
		/// <summary>
		/// Background keys; both colour values go through TemplateFile's colour-string helpers in
		/// each direction.
		/// </summary>
		protected const string PAGE_BG_COLOR = "PAGE_BG_COLOR";
		protected const string PAGE_BG_IMAGE = "PAGE_BG_IMAGE";
		protected const string PAGE_BG_OPACITY = "PAGE_BG_OPACITY";
		protected const string PAGE_BG_OPACITY_COLOR = "PAGE_BG_OPACITY_COLOR";
		protected const string COPIES_NUMBER = "COPIES_NUMBER";
		
		/// <summary>
		/// Keys of each [SHIPPED_CUSTOMER] section; the reader applies them to the customer most
		/// recently added by a section header.
		/// </summary>
		protected const string SHIPMENT_FNAME = "SHIPMENT_FNAME";
		protected const string SHIPMENT_LNAME = "SHIPMENT_LNAME";
		protected const string SHIPMENT_PHONE = "SHIPMENT_PHONE";
		protected const string SHIPMENT_CELLULAR = "SHIPMENT_CELLULAR";
		protected const string SHIPMENT_STREET = "SHIPMENT_STREET";
		protected const string SHIPMENT_STREET_NUM = "SHIPMENT_STREET_NUM";
		protected const string SHIPMENT_ZIP_CODE = "SHIPMENT_ZIP_CODE";
		protected const string SHIPMENT_CITY = "SHIPMENT_CITY";
		protected const string SHIPMENT_COUNTRY = "SHIPMENT_COUNTRY";
		protected const string SHIPMENT_STATE = "SHIPMENT_STATE";
		protected const string SHIPMENT_COPIES = "SHIPMENT_COPIES";
		protected const string SHIPMENT_METHOD = "SHIPMENT_METHOD";
		protected const string SHIPMENT_COMMENT = "SHIPMENT_COMMENT";

		/// <summary>
		/// The reader also accepts these and stores them in the same shipped-customer fields as the
		/// SHIPMENT_* keys, with PICKUP_POINT_NAME going to ShipMethod. The writer here emits
		/// pickup points only as PICKUP_POINT_DATA.
		/// </summary>
		protected const string PICKUP_PHONE = "PICKUP_PHONE";
		protected const string PICKUP_CELLULAR = "PICKUP_CELLULAR";
		protected const string PICKUP_STREET = "PICKUP_STREET";
		protected const string PICKUP_STREET_NUM = "PICKUP_STREET_NUM";
		protected const string PICKUP_ZIP_CODE = "PICKUP_ZIP_CODE";
		protected const string PICKUP_CITY = "PICKUP_CITY";
		protected const string PICKUP_COUNTRY = "PICKUP_COUNTRY";
		protected const string PICKUP_STATE = "PICKUP_STATE";
		protected const string PICKUP_COPIES = "PICKUP_COPIES";
		protected const string PICKUP_POINT_NAME = "PICKUP_POINT_NAME";
		protected const string PICKUP_COMMENT = "PICKUP_COMMENT";

		/// <summary>
		/// Payment keys; both amounts are rounded to two decimals and converted with CultureSupport
		/// on write, and read back the same way.
		/// </summary>
		protected const string PAYMENT_TYPE = "PAYMENT_TYPE";
		protected const string PAYMENT_STATUS = "PAYMENT_STATUS";
		protected const string WAS_PAID = "WAS_PAID";
		protected const string PAYMENT_CONFIRM_NUMBER = "PAYMENT_CONFIRM_NUMBER";
		protected const string PAYMENT_TIME = "PAYMENT_TIME";
		protected const string PAYMENT_AMOUNT = "PAYMENT_AMOUNT";
		protected const string PAYMENT_EXTERNAL = "PAYMENT_EXTERNAL";

		protected const string UPLOAD_TO_FTP = "UPLOAD_TO_FTP";
		protected const string UPLOAD_STATUS = "UPLOAD_STATUS";
		protected const string UPLOAD_ZIP_FILE_LOCAL_PATH = "UPLOAD_ZIP_FILE_LOCAL_PATH";

		/// <summary>
		/// Written as the very first line, so the reader already knows the version when it reaches
		/// the page lines, where version 551 is handled differently.
		/// </summary>
		public const string FILE_VERSION = "FILE_VERSION";

		/// <summary>
		/// Relative folder with a trailing separator, e.g. "Pictures\" on Windows, so a path
		/// combined with it names the folder itself.
		/// </summary>
		public static string PICTURES_FOLDER 
		{
			get
			{
				return "Pictures" + System.IO.Path.DirectorySeparatorChar;
			}
		}
		/// <summary>
		/// Relative thumbnails folder, "Pictures\LowRes" on Windows; unlike PICTURES_FOLDER it has
		/// no trailing separator.
		/// </summary>
		public static string THUMBS_FOLDER
		{
			get
			{
				return System.IO.Path.Combine("Pictures", "LowRes");
			}
		}

		/// <summary>
		/// Reports a caught exception with its message, source and stack trace in a modal message
		/// box. The calling thread waits until the user clicks OK, so any error pauses the read or
		/// write in progress.
		/// </summary>
		public static void OnException(Exception e)
		{
			System.Windows.Forms.MessageBox.Show(
				"Message:\n" + e.Message +
				"\n\nSource:\n" + e.Source +
				"\n\nStackTrace:\n" + e.StackTrace,
				"Exception",
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Hand,
				System.Windows.Forms.MessageBoxDefaultButton.Button1,
				System.Windows.Forms.MessageBoxOptions.ServiceNotification);

		}
		/// <summary>
		/// Order used by WriteAlbumOrder(baseFolder), and replaced by a fresh object whenever
		/// ReadAlbumOrder finds the order file. It starts non-null, but the setter accepts null,
		/// which the public writer checks for.
		/// </summary>
		protected AlbumOrderData m_orderData = new AlbumOrderData();
		public AlbumOrderData AlbumOrder
		{
			get
			{
				return m_orderData;
			}
			set
			{
				m_orderData = value;
			}
		}

		public FileAlbumOrder()
		{
		}
		public static string GetAlbumOrderFolder(string baseFolder, string orderNumber)
		{
			return System.IO.Path.Combine(baseFolder, orderNumber);
		}
		/// <summary>
		/// Example: base "D:\Data" and order "A7" give D:\Data\A7\A7.aorder on Windows; the order
		/// number is used unchanged as both folder and file name.
		/// </summary>
		public static string GetAlbumOrderFilePath(string baseFolder, string orderNumber)
		{
			return System.IO.Path.Combine(GetAlbumOrderFolder(baseFolder, orderNumber), orderNumber + FILE_EXT);
		}
		public static string GetAlbumPicturesFolder(string baseFolder, string orderNumber)
		{
			return System.IO.Path.Combine(GetAlbumOrderFolder(baseFolder, orderNumber), PICTURES_FOLDER);
		}
		public static string GetAlbumThumbsFolder(string baseFolder, string orderNumber)
		{
			return System.IO.Path.Combine(GetAlbumOrderFolder(baseFolder, orderNumber), THUMBS_FOLDER);
		}
		/// <summary>
		/// When reading, only the first occurrence of this character splits a line, so values may
		/// contain '=' but keys may not.
		/// </summary>
		private static string SEPARATOR = "=";

		/// <summary>
		/// Produces lines like "ORDER_NUMBER = 1234". A null value becomes an empty string, and
		/// Parse trims the spaces around '=' again.
		/// </summary>
		private static string FORMAT = "{0} " + SEPARATOR + " {1}";

		/// <summary>
		/// Writes the header fields that follow FILE_VERSION. Booleans go out as "1"/"0" and enums
		/// as their integer values. The creation time goes through CultureSupport so that
		/// CultureSupport.ToDateTime can read it back.
		/// </summary>
		private void WriteOrderData(StreamWriter file, AlbumOrderData orderData)
		{
			file.WriteLine(string.Format(FORMAT, ORDER_NUMBER, orderData.OrderData.Number));
			file.WriteLine(string.Format(FORMAT, ORDER_STATUS, (long)orderData.OrderData.Status));
			file.WriteLine(string.Format(FORMAT, SAMPLE_ALBUM, orderData.SampleAlbum ? "1" : "0"));
			file.WriteLine(string.Format(FORMAT, LOCK_ALBUM_PAGES, orderData.LockAlbumPages ? "1" : "0"));
			file.WriteLine(string.Format(FORMAT, DESCRIPTION, orderData.OrderData.Description));
			file.WriteLine(string.Format(FORMAT, COMMENT, orderData.OrderData.Comment));
			file.WriteLine(string.Format(FORMAT, CUSTOMER_ID, orderData.OrderData.CustomerId));
			file.WriteLine(string.Format(FORMAT, END_CUSTOMER, orderData.OrderData.EndCustomerId));
			file.WriteLine(string.Format(FORMAT, COLOR_CORRECT, (int)orderData.OrderData.RequestColorCorrect));
			file.WriteLine(string.Format(FORMAT, SHIPMENT, orderData.Shipment ? "1" : "0"));
			file.WriteLine(string.Format(FORMAT, PICKUP, orderData.Pickup ? "1" : "0"));
			file.WriteLine(string.Format(FORMAT, CREATED_TIME, TelbeLia.Utilities.CultureSupport.FromDateTime(orderData.OrderData.CreatedTime)));
			file.WriteLine(string.Format(FORMAT, CD_OUTPUT, orderData.OrderData.CDOutput));
			// LAB_NAME uses a literal key, matched by the same literal in the reader.
			file.WriteLine(string.Format(FORMAT, "LAB_NAME", orderData.PhotoLabName));
		}
		/// <summary>
		/// Write album order
		/// </summary>
		/// <param name="file">Output writer</param>
		/// <param name="orderData">use this param if no properties</param>
		private bool WriteAlbumOrder(StreamWriter file, AlbumOrderData orderData)
		{
			// A null order writes nothing and returns false; otherwise retVal starts true and is
			// cleared only if an exception is caught.
			bool retVal = false;
			if ((retVal = orderData != null) == true)
			{
				try
				{
					// Fixes CRLF line endings regardless of the platform default.
					file.NewLine = "\r\n";
					file.WriteLine(string.Format(FORMAT, FILE_VERSION, (long)orderData.FileVersion));
					WriteOrderData(file, orderData);

					file.WriteLine(string.Format(FORMAT, ORDER_TYPE, (long)orderData.OrderType));
					file.WriteLine(string.Format(FORMAT, PAPER_SURFACE, (long)orderData.PaperSurface));

					// A non-empty Finishings list is written as a block between "ALBUM_FINISHING =
					// BEGIN" and "END" lines and replaces the single FINISHING value. With a null
					// or empty list, FINISHING is written only if it has text.
					if (orderData.Finishings != null ? orderData.Finishings.Count > 0 : false)
					{
						file.WriteLine("ALBUM_FINISHING = BEGIN");
						FinishingEx.WriteFinishingCollection(file, orderData.Finishings);
						file.WriteLine("ALBUM_FINISHING = END");
					}
					else
					{
						if (!string.IsNullOrEmpty(orderData.Finishing))
						{
							file.WriteLine(string.Format(FORMAT, FINISHING, orderData.Finishing));
						}
					}
					file.WriteLine(string.Format(FORMAT, TEMPLATE_SET_NAME, orderData.TemplateSetName));
					file.WriteLine(string.Format(FORMAT, PHYSICAL_ALBUM_NAME, orderData.PhysicalAlbumName));
					file.WriteLine(string.Format(FORMAT, COVER_NAME, orderData.CoverName));
					file.WriteLine(string.Format(FORMAT, COVER_MATERIAL, orderData.CoverMaterial));
					file.WriteLine(string.Format(FORMAT, COVER_TEXTURE, orderData.CoverTexture));
					file.WriteLine(string.Format(FORMAT, COVER_COLOR, orderData.CoverColor));
					file.WriteLine(string.Format(FORMAT, NUMBERING, orderData.Numbering ? "1" : "0"));
					file.WriteLine(string.Format(FORMAT, NUMBERING_LOC_Y, (long)orderData.NumberLocX));
					file.WriteLine(string.Format(FORMAT, NUMBERING_LOC_X, (long)orderData.NumberLocY));
					file.WriteLine(string.Format(FORMAT, PAGE_BG_COLOR, TemplateFile.GetColorStr(orderData.BGColor)));
					file.WriteLine(string.Format(FORMAT, PAGE_BG_IMAGE, orderData.BGImage));
					file.WriteLine(string.Format(FORMAT, PAGE_BG_OPACITY, (long)orderData.BGOpacity));
					file.WriteLine(string.Format(FORMAT, PAGE_BG_OPACITY_COLOR, TemplateFile.GetColorStr(orderData.BGOpacityColor)));
					file.WriteLine(string.Format(FORMAT, COPIES_NUMBER, orderData.OrderData.Copies.ToString()));
					// Blank lines only separate sections; the reader skips empty lines.
					file.WriteLine("");


					// The coupon section starts with a bare bracketed header; as soon as the
					// reader sees it, it hands its stream to CouponEx.ReadCoupon.
					if (orderData.Coupon != null)
					{
						file.WriteLine("[ORDER_DISCOUNT]");
						CouponEx.WriteCoupon(file, orderData.Coupon);
						file.WriteLine("");
					}

					#region SHIPMENT
					// Shipped customers are written only when the Shipment flag is set. A customer
					// with zero or negative copies is skipped, so the reader may see fewer
					// customers than were in the list.
					if (orderData.Shipment == true)
					{
						for (int i = 0; i < orderData.ShippedCustomers.Count; ++i)
						{
							AlbumShippedCustomer shippedCustomer = orderData.ShippedCustomers[i];
							if (shippedCustomer.Copies <= 0) continue;

							file.WriteLine("[SHIPPED_CUSTOMER]");
							// An extended shipment writes the SHIPMENT_TYPE marker followed by
							// ShipmentEx's own lines. On reading, any SHIPMENT_TYPE line passes
							// the stream to ShipmentEx.ReadShipment, so this marker must come
							// before those lines.
							if (shippedCustomer.Shipment != null)
							{
								file.WriteLine(string.Format(FORMAT, "SHIPMENT_TYPE", "EXTENDED"));
								ShipmentEx.WriteShipment(file, shippedCustomer.Shipment);
							}
							else
							{
								// Without an extended shipment, only the plain method string is
								// kept.
								file.WriteLine(string.Format(FORMAT, SHIPMENT_METHOD, shippedCustomer.ShipMethod));
							}
							file.WriteLine(string.Format(FORMAT, SHIPMENT_FNAME, shippedCustomer.FirstName));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_LNAME, shippedCustomer.LastName));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_PHONE, shippedCustomer.Phone));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_CELLULAR, shippedCustomer.Cellular));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_STREET, shippedCustomer.Street));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_STREET_NUM, shippedCustomer.StreetNumber));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_ZIP_CODE, shippedCustomer.ZipCode));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_COUNTRY, shippedCustomer.Country));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_CITY, shippedCustomer.City));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_STATE, shippedCustomer.State));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_COPIES, shippedCustomer.Copies));
							file.WriteLine(string.Format(FORMAT, SHIPMENT_COMMENT, shippedCustomer.Comment));
							file.WriteLine("");
						}
					}
					#endregion
					#region PICKUP_POINT
					// Pickup points are written whenever the list has entries, independent of the
					// Pickup flag. Each point gets its own header followed by one line holding the
					// whole point as a data string.
					for (int i = 0; i < orderData.PickupPoints.Count; ++i)
					{
						file.WriteLine("[PICKUP_POINT]");
						file.WriteLine(string.Format(FORMAT, "PICKUP_POINT_DATA",	SelfPickupPointData.SaveToDataString(orderData.PickupPoints[i])));
					}
					if (orderData.PickupPoints.Count > 0)
						file.WriteLine("");
					#endregion
					#region PAYMENT
					file.WriteLine(string.Format(FORMAT, PAYMENT_TYPE, (int)orderData.PaymentType));
					file.WriteLine(string.Format(FORMAT, PAYMENT_CONFIRM_NUMBER, orderData.PayConfirmNumber));
					file.WriteLine(string.Format(FORMAT, PAYMENT_STATUS, orderData.PaymentStatus));
					file.WriteLine(string.Format(FORMAT, PAYMENT_TIME, TelbeLia.Utilities.CultureSupport.FromDateTime(orderData.PaymentTime)));
					// TotalPrice is stored under PAYMENT_AMOUNT and PayedAmmount under
					// PAYMENT_EXTERNAL. Both are rounded to two decimals with Math.Round's default
					// to-even midpoint rule, so 19.999 becomes 20.
					file.WriteLine(string.Format(FORMAT, PAYMENT_AMOUNT, TelbeLia.Utilities.CultureSupport.FromDouble(Math.Round(orderData.OrderData.TotalPrice, 2))));
					file.WriteLine(string.Format(FORMAT, PAYMENT_EXTERNAL, TelbeLia.Utilities.CultureSupport.FromDouble(Math.Round(orderData.PayedAmmount, 2))));
					file.WriteLine(string.Format(FORMAT, WAS_PAID, (int)orderData.WasPaid));
					#endregion
					#region UPLOAD
					file.WriteLine(string.Format(FORMAT, UPLOAD_TO_FTP, orderData.UploadToFtp ? "1" : "0"));
					file.WriteLine(string.Format(FORMAT, UPLOAD_STATUS, (long)orderData.UploadStatus));
					file.WriteLine(string.Format(FORMAT, UPLOAD_ZIP_FILE_LOCAL_PATH, orderData.UploadZipLocalFilePath));
					#endregion
					#region PAGES
					file.WriteLine("");
					// Pages close the file: START_PAGES, then for each page PAGE_START, its name
					// and type, and PAGE_END, then END_PAGES. The reader starts a new page on each
					// PAGE_START and ignores the other markers.
					file.WriteLine(START_PAGES);
					for (int i = 0; i < orderData.Pages.Count; i++)
					{
						AlbumOrderData.AlbumPage page = (AlbumOrderData.AlbumPage)orderData.Pages[i];
						file.WriteLine(PAGE_START);
						file.WriteLine(string.Format(FORMAT, PAGE_NAME, page.Name));
						file.WriteLine(string.Format(FORMAT, PAGE_TYPE, (int)page.PageType));
						file.WriteLine(PAGE_END);
					}
					file.WriteLine(END_PAGES);
					#endregion
					file.Close();
				}
				catch (Exception exc)
				{
					retVal = false;
					OnException(exc);
				}
			}
			return retVal;
		}
		/// <summary>
		/// Opens the target with append set to false, so an existing file of that name is
		/// truncated. It writes UTF-16 text with a byte-order mark, which StreamReader's default
		/// encoding detection uses to read it back.
		/// </summary>
		private bool WriteAlbumOrder(string albumOrderFileName, AlbumOrderData orderData)
		{
			bool retVal = false;
			StreamWriter file = null;
			try
			{
				retVal = WriteAlbumOrder(file = new StreamWriter(albumOrderFileName, false, System.Text.Encoding.Unicode), orderData);
			}
			catch (Exception exc)
			{
				retVal = false;
				OnException(exc);
			}
			finally
			{
				if (file != null)
					file.Close();
			}
			return retVal;
		}

		/// <summary>
		/// Saves m_orderData to its .aorder path under baseFolder, creating the order folder first.
		/// Returns false for a null order, a folder that cannot be created, or a failed write.
		/// </summary>
		public bool WriteAlbumOrder(string baseFolder)
		{
			if (m_orderData == null)
				return false;
			string albumOrderFile = FileAlbumOrder.GetAlbumOrderFilePath(baseFolder, m_orderData.OrderData.Number);
			try
			{
				// Succeeds without change when the folder already exists.
				System.IO.Directory.CreateDirectory(Path.GetDirectoryName(albumOrderFile));
			}
			catch (Exception exc)
			{
				OnException(exc);
				return false;
			}
			bool bRet = true;
			// Stays empty until the temporary path is chosen, so the cleanup below does nothing if
			// no path was ever chosen.
			string tmpFilePath = String.Empty;
			try
			{
				// Writes into a randomly named file in the same folder first, so a write that
				// fails part-way leaves any existing order file as it was. Only a complete write
				// is copied over the target.
				bool wao = WriteAlbumOrder(tmpFilePath = Path.Combine(Path.GetDirectoryName(albumOrderFile), Path.GetRandomFileName()), m_orderData);
				bRet = wao;
				if (wao)
				{
					// Overwrites the existing order file.
					File.Copy(tmpFilePath, albumOrderFile, true);
				}
			}
			catch (Exception exc)
			{
				OnException(exc);
				bRet = false;
			}
			finally
			{
				// The temporary file is removed on every path, and any error from deleting it is
				// ignored so it cannot change the result.
				try
				{
					if (!String.IsNullOrEmpty(tmpFilePath) && File.Exists(tmpFilePath))
					{
						File.Delete(tmpFilePath);
					}
				}
				catch { }
			}
			return bRet;
		}
		/// <summary>
		/// Splits a line at its first '=' into a trimmed name and value, so " COVER_NAME = Red =
		/// Dark" gives "COVER_NAME" and "Red = Dark". A line with no '=' becomes the whole trimmed
		/// line as the name with an empty value, which is how bare markers such as PAGE_START are
		/// matched.
		/// </summary>
		private static void Parse(string line, ref string paramName, ref string paramValue)
		{
			int separatorPos = -1;
			if ((separatorPos = line.IndexOf(SEPARATOR)) >= 0)
			{
				paramName = line.Substring(0, separatorPos).Trim();
				paramValue = line.Substring(separatorPos + SEPARATOR.Length).Trim();
			}
			else
			{
				paramName = line.Trim();
				paramValue = string.Empty;
			}
		}
		/// <summary>
		/// Fills the caller's albumOrderData line by line and returns false if anything throws.
		/// Because the caller supplies the object, after a failure it keeps every field that was
		/// set before the bad line.
		/// </summary>
		public static bool ReadAlbumOrder(string albumOrderPath, AlbumOrderData albumOrderData)
		{
			bool bRet = true;
			// Placeholders, so that page or customer keys seen before any PAGE_START or section
			// header have an object to write into. These two objects are never added to the order,
			// so such values are dropped.
			AlbumOrderData.AlbumPage albumPage = new AlbumOrderData.AlbumPage(albumOrderData);
			AlbumShippedCustomer shippedCustomer = new AlbumShippedCustomer();
			string paramName = string.Empty, paramValue = string.Empty;
			StreamReader file = null;
			try
			{
				// StreamReader detects the UTF-16 byte-order mark that the writer puts first.
				file = new StreamReader(albumOrderPath);
				string line;
				while ((line = file.ReadLine()) != null)
				{
					if (string.IsNullOrEmpty(line))
						continue;
					Parse(line, ref paramName, ref paramValue);
					// The first matching key wins, and unmatched names such as START_PAGES,
					// PAGE_END and END_PAGES fall through without effect. Numbers go through
					// Convert, so an empty or non-numeric value throws and ends the read with
					// false; only CUSTOMER_ID and END_CUSTOMER read empty as 0. ORDER_STATUS is
					// parsed as a 16-bit integer. Flags count as true only for exactly 1.
					if (string.Compare(paramName, ORDER_NUMBER, false) == 0)
						albumOrderData.OrderData.Number = paramValue;
					else if (string.Compare(paramName, ORDER_STATUS, false) == 0)
						albumOrderData.OrderData.Status = (OrderStatusTypes)Convert.ToInt16(paramValue);
					else if (string.Compare(paramName, SAMPLE_ALBUM, false) == 0)
						albumOrderData.SampleAlbum = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, LOCK_ALBUM_PAGES, false) == 0)
						albumOrderData.LockAlbumPages = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, DESCRIPTION, false) == 0)
						albumOrderData.OrderData.Description = paramValue;
					else if (string.Compare(paramName, CUSTOMER_ID, false) == 0)
						albumOrderData.OrderData.CustomerId = string.IsNullOrEmpty(paramValue) == true ? 0 : Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, END_CUSTOMER, false) == 0)
						albumOrderData.OrderData.EndCustomerId = string.IsNullOrEmpty(paramValue) == true ? 0 : Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, COMMENT, false) == 0)
						albumOrderData.OrderData.Comment = paramValue;
					else if (string.Compare(paramName, COLOR_CORRECT, false) == 0)
						albumOrderData.OrderData.RequestColorCorrect = (ColorCorrectTypes)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, SHIPMENT, false) == 0)
						albumOrderData.Shipment = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, PICKUP, false) == 0)
						albumOrderData.Pickup = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, CREATED_TIME, false) == 0)
						albumOrderData.OrderData.CreatedTime = TelbeLia.Utilities.CultureSupport.ToDateTime(paramValue);
					else if (string.Compare(paramName, CD_OUTPUT, false) == 0)
						albumOrderData.OrderData.CDOutput = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, ORDER_TYPE, false) == 0)
						albumOrderData.OrderType = (OutputTypes)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PAPER_SURFACE, false) == 0)
						albumOrderData.PaperSurface = (PaperSurfaces)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, FINISHING, false) == 0)
						albumOrderData.Finishing = paramValue;
					else if (string.Compare(paramName, TEMPLATE_SET_NAME, false) == 0)
						albumOrderData.TemplateSetName = paramValue;
					else if (string.Compare(paramName, PHYSICAL_ALBUM_NAME, false) == 0)
						albumOrderData.PhysicalAlbumName = paramValue;
					else if (string.Compare(paramName, COVER_NAME, false) == 0)
						albumOrderData.CoverName = paramValue;
					else if (string.Compare(paramName, COVER_MATERIAL, false) == 0)
						albumOrderData.CoverMaterial = paramValue;
					else if (string.Compare(paramName, COVER_TEXTURE, false) == 0)
						albumOrderData.CoverTexture = paramValue;
					else if (string.Compare(paramName, COVER_COLOR, false) == 0)
						albumOrderData.CoverColor = paramValue;
					else if (string.Compare(paramName, NUMBERING, false) == 0)
						albumOrderData.Numbering = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, NUMBERING_LOC_Y, false) == 0)
						albumOrderData.NumberLocX = (AlbumNumberLocX)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, NUMBERING_LOC_X, false) == 0)
						albumOrderData.NumberLocY = (AlbumNumberLocY)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PAGE_BG_COLOR, false) == 0)
						albumOrderData.BGColor = TemplateFile.GetColorFromStr(paramValue);
					else if (string.Compare(paramName, PAGE_BG_IMAGE, false) == 0)
						albumOrderData.BGImage = paramValue;
					else if (string.Compare(paramName, PAGE_BG_OPACITY, false) == 0)
						albumOrderData.BGOpacity = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PAGE_BG_OPACITY_COLOR, false) == 0)
						albumOrderData.BGOpacityColor = TemplateFile.GetColorFromStr(paramValue);
					else if (string.Compare(paramName, COPIES_NUMBER, false) == 0)
						albumOrderData.OrderData.Copies = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PAGE_START, false) == 0)
						albumOrderData.Pages.Add(albumPage = new AlbumOrderData.AlbumPage(albumOrderData));
					else if (string.Compare(paramName, PAGE_NAME, false) == 0)
					{
						// In version 551 each PAGE_NAME adds a new page here instead of waiting
						// for PAGE_START. This relies on FILE_VERSION having been read before the
						// page lines.
						if (albumOrderData.FileVersion == 551)
							albumOrderData.Pages.Add(albumPage = new AlbumOrderData.AlbumPage(albumOrderData));
						albumPage.Name = paramValue;
					}
					else if (string.Compare(paramName, PAGE_TYPE, false) == 0)
						albumPage.PageType = (AlbumPageType)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, "[ORDER_DISCOUNT]", false) == 0)
					{
						// CouponEx.ReadCoupon reads the following lines from the same reader, so
						// the main loop resumes after whatever it consumed. The coupon is kept
						// only if it reports success.
						CouponEx coupon = new CouponEx();
						if (CouponEx.ReadCoupon(file, coupon) == true)
						{
							albumOrderData.Coupon = coupon;
						}
					}
					else if (string.Compare(paramName, "ALBUM_FINISHING", false) == 0 && string.Compare(paramValue, "BEGIN", false) == 0)
					{
						// Same pattern for the finishing block: the helper reads its lines from
						// the shared reader, and Finishings is replaced only on success.
						System.Collections.Generic.List<FinishingEx> finishings = new System.Collections.Generic.List<FinishingEx>();
						if (FinishingEx.ReadFinishingCollection(file, finishings) == true)
						{
							albumOrderData.Finishings = finishings;
						}
					}
					else if (string.Compare(paramName, "[SHIPPED_CUSTOMER]", false) == 0)
						albumOrderData.ShippedCustomers.Add(shippedCustomer = new AlbumShippedCustomer());

            #region EXTENDED SHIPMENT
                    else if (string.Compare(paramName, "SHIPMENT_TYPE", false) == 0)
                    {
                        // Any SHIPMENT_TYPE value triggers this. The extended shipment attaches to
                        // the customer from the latest header, and a failed read leaves that
                        // customer with no extended shipment.
                        ShipmentEx shipment = new ShipmentEx();
                        if (ShipmentEx.ReadShipment(file, shipment) == true)
                        {
                            shippedCustomer.Shipment = shipment;
                        }
                        else
                        {
                            shippedCustomer.Shipment = null;
                        }
                    }
            #endregion
					else if (String.Compare(paramName, SHIPMENT_FNAME, false) == 0)
						shippedCustomer.FirstName = paramValue;
					else if (String.Compare(paramName, SHIPMENT_LNAME, false) == 0)
						shippedCustomer.LastName = paramValue;
					else if (String.Compare(paramName, SHIPMENT_PHONE, false) == 0)
						shippedCustomer.Phone = paramValue;
					else if (String.Compare(paramName, SHIPMENT_CELLULAR, false) == 0)
						shippedCustomer.Cellular = paramValue;
					else if (String.Compare(paramName, SHIPMENT_STREET, false) == 0)
						shippedCustomer.Street = paramValue;
					else if (String.Compare(paramName, SHIPMENT_STREET_NUM, false) == 0)
						shippedCustomer.StreetNumber = paramValue;
					else if (String.Compare(paramName, SHIPMENT_ZIP_CODE, false) == 0)
						shippedCustomer.ZipCode = paramValue;
					else if (String.Compare(paramName, SHIPMENT_CITY, false) == 0)
						shippedCustomer.City = paramValue;
					else if (String.Compare(paramName, SHIPMENT_COUNTRY, false) == 0)
						shippedCustomer.Country = paramValue;
					else if (String.Compare(paramName, SHIPMENT_STATE, false) == 0)
						shippedCustomer.State = paramValue;
					else if (String.Compare(paramName, SHIPMENT_COPIES, false) == 0)
						shippedCustomer.Copies = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, SHIPMENT_METHOD, false) == 0)
						shippedCustomer.ShipMethod = paramValue;
					else if (string.Compare(paramName, SHIPMENT_COMMENT, false) == 0)
						shippedCustomer.Comment = paramValue;
					else if (string.Compare(paramName, "[PICKUP_POINT]", false) == 0)
						albumOrderData.ShippedCustomers.Add(shippedCustomer = new AlbumShippedCustomer());
					else if (string.Compare(paramName, "PICKUP_POINT_DATA", false) == 0)
					{
						// the point is kept by itself: the customer its header began is not one
						albumOrderData.ShippedCustomers.Remove(shippedCustomer);
						// If loading yields null, the point is not added.
						SelfPickupPointData pickupPoint = SelfPickupPointData.LoadFromDataString(paramValue);
						if (pickupPoint != null)
							albumOrderData.PickupPoints.Add(pickupPoint);
					}
					else if (String.Compare(paramName, PICKUP_PHONE, false) == 0)
						shippedCustomer.Phone = paramValue;
					else if (String.Compare(paramName, PICKUP_CELLULAR, false) == 0)
						shippedCustomer.Cellular = paramValue;
					else if (String.Compare(paramName, PICKUP_STREET, false) == 0)
						shippedCustomer.Street = paramValue;
					else if (String.Compare(paramName, PICKUP_STREET_NUM, false) == 0)
						shippedCustomer.StreetNumber = paramValue;
					else if (String.Compare(paramName, PICKUP_ZIP_CODE, false) == 0)
						shippedCustomer.ZipCode = paramValue;
					else if (String.Compare(paramName, PICKUP_CITY, false) == 0)
						shippedCustomer.City = paramValue;
					else if (String.Compare(paramName, PICKUP_COUNTRY, false) == 0)
						shippedCustomer.Country = paramValue;
					else if (String.Compare(paramName, PICKUP_STATE, false) == 0)
						shippedCustomer.State = paramValue;
					else if (String.Compare(paramName, PICKUP_COPIES, false) == 0)
						shippedCustomer.Copies = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PICKUP_POINT_NAME, false) == 0)
						shippedCustomer.ShipMethod = paramValue;
					else if (string.Compare(paramName, PICKUP_COMMENT, false) == 0)
						shippedCustomer.Comment = paramValue;
					else if (string.Compare(paramName, PAYMENT_TYPE, false) == 0)
						albumOrderData.PaymentType = (PaymentTypes)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, PAYMENT_CONFIRM_NUMBER, false) == 0)
						albumOrderData.PayConfirmNumber = paramValue;
					else if (string.Compare(paramName, PAYMENT_STATUS, false) == 0)
						albumOrderData.PaymentStatus = paramValue;
					else if (string.Compare(paramName, PAYMENT_TIME, false) == 0)
						albumOrderData.PaymentTime = TelbeLia.Utilities.CultureSupport.ToDateTime(paramValue);
					else if (string.Compare(paramName, PAYMENT_AMOUNT, false) == 0)
						albumOrderData.OrderData.TotalPrice = Math.Round(TelbeLia.Utilities.CultureSupport.ToDouble(paramValue), 2);
					else if (string.Compare(paramName, PAYMENT_EXTERNAL, false) == 0)
						albumOrderData.PayedAmmount = Math.Round(TelbeLia.Utilities.CultureSupport.ToDouble(paramValue), 2);
					else if (string.Compare(paramName, WAS_PAID, false) == 0)
						albumOrderData.WasPaid = (PaymentStatusTypes)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, UPLOAD_TO_FTP, false) == 0)
						albumOrderData.UploadToFtp = Convert.ToInt32(paramValue) == 1 ? true : false;
					else if (string.Compare(paramName, UPLOAD_STATUS, false) == 0)
						albumOrderData.UploadStatus = (UploadStatusTypes)Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, UPLOAD_ZIP_FILE_LOCAL_PATH, false) == 0)
						albumOrderData.UploadZipLocalFilePath = paramValue;
					else if (string.Compare(paramName, FILE_VERSION, false) == 0)
						albumOrderData.FileVersion = Convert.ToInt32(paramValue);
					else if (string.Compare(paramName, "LAB_NAME", false) == 0)
						albumOrderData.PhotoLabName = paramValue;
				}
			}
			catch (Exception exc)
			{
				// Any exception, including a malformed number, ends the read: the message box is
				// shown and false is returned.
				OnException(exc);
				bRet = false;
			}
			finally
			{
				if (file != null)
					file.Close();
			}
			return bRet;
		}
		/// <summary>
		/// Finds the order file under baseFolder by order number, reads it into a new
		/// AlbumOrderData, then fixes up derived data using the album type files in albumFolder. A
		/// missing file returns false and leaves m_orderData untouched; a failed read still
		/// replaces m_orderData with the partly filled object.
		/// </summary>
		public bool ReadAlbumOrder(string baseFolder, string orderNumber, string albumFolder)
		{
			bool bRet;
			string albumOrderPath = FileAlbumOrder.GetAlbumOrderFilePath(baseFolder, orderNumber);
			if ((bRet = File.Exists(albumOrderPath)) == true)
			{
				if ((bRet = FileAlbumOrder.ReadAlbumOrder(albumOrderPath, m_orderData = new AlbumOrderData())) == true)
				{
					// Version 551 data is converted in place to 552 before the remaining steps see
					// it.
					if (m_orderData.FileVersion == 551)
						new FileConversionUtils(m_orderData, albumFolder).Convert(552);

					// MiddlePageCount is recomputed from the physical album type only when that
					// type can be read; otherwise it is left unchanged.
					TemplateFileAlbumType tfa = new TemplateFileAlbumType(albumFolder);
					if (tfa.ReadPhysicalAlbum(m_orderData.PhysicalAlbumName))
						m_orderData.MiddlePageCount = AlbumOrderData.CalcMiddlePagesNumber(m_orderData, tfa.AlbumTypeData);

					// numebr of covers can be change in template type file - we are updating this case
					if (m_orderData.ShippedCustomers.Count == 1)
						m_orderData.ShippedCustomers[0].Copies = m_orderData.OrderData.Copies;

					// A created time still at DateTime.MinValue after reading is replaced by the
					// order file's creation time.
					if (m_orderData.OrderData.CreatedTime == DateTime.MinValue)
						m_orderData.OrderData.CreatedTime = File.GetCreationTime(albumOrderPath);
				}
			}
			else
			{
			}
			return bRet;
		}
	}
}
