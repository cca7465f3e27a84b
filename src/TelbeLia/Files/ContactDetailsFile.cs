/*
 * Saves and restores a ContactData as "KEY = value" text lines, one line per field. The stream
 * overloads do the work, and the file overloads only open a UTF-16 (Encoding.Unicode) file,
 * delegate to them and close it. Person fields are handled only when the caller's flag is set: the
 * customer number and names, plus title and birthday for AlbumMakerEndCustomerData. Address and
 * communication fields are always handled. Reading matches keys without regard to case and ignores
 * unknown ones, so key order does not matter and missing keys leave the object's current values in
 * place.
 */
using System;
using System.Globalization;
using System.Text;
using System.IO;

using TelbeLia.Objects;

using TelbeLia.Utilities;

namespace TelbeLia.Files
{
	public class ContactDetailsFile
	{
		public ContactDetailsFile()
		{
		}

        /// <summary>
        /// Writes the keys in a fixed order. Any exception, including one from a null writer or
        /// contact, is swallowed and turns into false, and lines written before the failure stay in
        /// the stream.
        /// </summary>
        public static bool WriteContactData(StreamWriter writer, ContactData contact, bool writePersonDetails, bool emptyLine)
        {
            bool ret = false;
            try
            {
                if (writePersonDetails)
                {
                    // String.Format renders a null argument as empty, so a null FirstName still
                    // produces the line "FIRST_NAME = ".
                    writer.WriteLine(string.Format("{0} = {1}", "CUSTOMER_NUMBER", contact.Number));
					writer.WriteLine(string.Format("{0} = {1}", "FIRST_NAME", contact.FirstName));
					writer.WriteLine(string.Format("{0} = {1}", "MIDDLE_NAME", contact.MiddleName));
					writer.WriteLine(string.Format("{0} = {1}", "LAST_NAME", contact.LastName));
                    if (contact is AlbumMakerEndCustomerData)
                    {
                        AlbumMakerEndCustomerData amcc = contact as AlbumMakerEndCustomerData;
                        writer.WriteLine(string.Format("{0} = {1}", "CUSTOMER_TITEL", String.IsNullOrEmpty(amcc.Titel) ? string.Empty : amcc.Titel));
                        // DateTime.MinValue stands for "no birthday" and is written as an empty
                        // value. The reader turns an empty value back into MinValue, so this case
                        // survives a round trip.
                        writer.WriteLine(string.Format("{0} = {1}", "CUSTOMER_BIRTHDAY", amcc.BirthDate != DateTime.MinValue ? CultureSupport.FromDateTime(amcc.BirthDate).ToString() : string.Empty));
                    }
                }
				// "NAME" carries Company and "NUMBER" carries StreetNumber; the customer's own
				// number uses the separate key CUSTOMER_NUMBER.
				writer.WriteLine(string.Format("{0} = {1}", "NAME", contact.Company));
				writer.WriteLine(string.Format("{0} = {1}", "NUMBER", contact.StreetNumber));
				writer.WriteLine(string.Format("{0} = {1}", "STREET", contact.Street));
				writer.WriteLine(string.Format("{0} = {1}", "CITY", contact.City));
				writer.WriteLine(string.Format("{0} = {1}", "ZIP", contact.ZipCode));
				writer.WriteLine(string.Format("{0} = {1}", "STATE", contact.State));
				writer.WriteLine(string.Format("{0} = {1}", "COUNTRY", contact.Country));
				writer.WriteLine(string.Format("{0} = {1}", "PHONE", contact.Phone));
				writer.WriteLine(string.Format("{0} = {1}", "CELLULAR", contact.Cellular));
				writer.WriteLine(string.Format("{0} = {1}", "FAX", contact.Fax));
				writer.WriteLine(string.Format("{0} = {1}", "EMAIL", contact.Email));
				// The flag is stored as "1" or "0", and the reader treats only an exact "1" as
				// true.
				writer.WriteLine(string.Format("{0} = {1}", "FTP", contact.HasFTP ? "1" : "0"));
				writer.WriteLine(string.Format("{0} = {1}", "FTP_SERVER", contact.FTPServer));
				writer.WriteLine(string.Format("{0} = {1}", "WEB", contact.Web));
                writer.WriteLine(string.Format("{0} = {1}", "DESCRIPTION", contact.Description));
                // The reader skips blank lines, so this separator does not affect reading.
                if (emptyLine)
                    writer.WriteLine("");
                ret = true;
            }
            catch
            {
                ret = false;
            }
            return ret;
        }



        /// <summary>
        /// Reads to the end of the stream and assigns each recognised key as it comes, so when a
        /// key appears twice the later value wins. On an exception it shows the message and returns
        /// false, and properties already assigned keep their new values.
        /// </summary>
        public static bool ReadContactData(StreamReader reader, ContactData contact, bool readPersonDetails)
        {

            try
            {
                string oneline = string.Empty;
                string key = string.Empty;
                string val = string.Empty;

                while (reader.Peek() != -1)
                {

                    oneline = reader.ReadLine();
                    if (!string.IsNullOrEmpty(oneline)) // skip empty lines
                    {
                        // key and val are reused across lines and applied only when
                        // FileSupport.ParseLine returns true; other lines are skipped.
                        if (FileSupport.ParseLine(oneline, ref key, ref val))
                        {

                            // The comparison is case-insensitive under the invariant culture, so
                            // "customer_number" also matches.
                            if (String.Compare(key, "CUSTOMER_NUMBER", true, CultureInfo.InvariantCulture) == 0)
                            {
                                // With readPersonDetails false the key is still claimed by this
                                // branch and its value dropped, rather than falling through to the
                                // later keys.
                                if (readPersonDetails)
                                    contact.Number = val;
                            }
							else if (String.Compare(key, "FIRST_NAME", true, CultureInfo.InvariantCulture) == 0)
							{
                                if (readPersonDetails)
                                    contact.FirstName = val;
							}
							else if (String.Compare(key, "MIDDLE_NAME", true, CultureInfo.InvariantCulture) == 0)
							{
								if (readPersonDetails)
									contact.MiddleName = val;
							}
							else if (String.Compare(key, "LAST_NAME", true, CultureInfo.InvariantCulture) == 0)
							{
								if (readPersonDetails)
									contact.LastName = val;
							}
                            else if (String.Compare(key, "CUSTOMER_TITEL", true, CultureInfo.InvariantCulture) == 0)
                            {
                                if (readPersonDetails)
                                {
                                    // For any other ContactData type, title and birthday lines are
                                    // read and discarded.
                                    if (contact is AlbumMakerEndCustomerData)
                                    {
                                        ((AlbumMakerEndCustomerData)contact).Titel = val;
                                    }
                                }
                            }
                            else if (String.Compare(key, "CUSTOMER_BIRTHDAY", true, CultureInfo.InvariantCulture) == 0)
                            {
                                if (readPersonDetails)
                                {
                                    if (contact is AlbumMakerEndCustomerData)
                                    {
                                        // The inner try keeps one unreadable birthday from
                                        // aborting the rest of the record: the date becomes
                                        // MinValue and reading carries on.
                                        try
                                        {
                                            ((AlbumMakerEndCustomerData)contact).BirthDate = string.IsNullOrEmpty(val) ? DateTime.MinValue : CultureSupport.ToDateTime(val);
                                        }
                                        catch
                                        {
                                            ((AlbumMakerEndCustomerData)contact).BirthDate = DateTime.MinValue;
                                        }
                                    }
                                }
                            }
							else if (String.Compare(key, "NAME", true, CultureInfo.InvariantCulture) == 0)
								contact.Company = val;

							else if (String.Compare(key, "NUMBER", true, CultureInfo.InvariantCulture) == 0)
								contact.StreetNumber = val;

							else if (String.Compare(key, "STREET", true, CultureInfo.InvariantCulture) == 0)
								contact.Street = val;

							else if (String.Compare(key, "CITY", true, CultureInfo.InvariantCulture) == 0)
								contact.City = val;

							else if (String.Compare(key, "ZIP", true, CultureInfo.InvariantCulture) == 0)
								contact.ZipCode = val;

							else if (String.Compare(key, "STATE", true, CultureInfo.InvariantCulture) == 0)
								contact.State = val;

							else if (String.Compare(key, "COUNTRY", true, CultureInfo.InvariantCulture) == 0)
								contact.Country = val;

							else if (String.Compare(key, "PHONE", true, CultureInfo.InvariantCulture) == 0)
								contact.Phone = val;

							else if (String.Compare(key, "CELLULAR", true, CultureInfo.InvariantCulture) == 0)
								contact.Cellular = val;

							else if (String.Compare(key, "FAX", true, CultureInfo.InvariantCulture) == 0)
								contact.Fax = val;

							else if (String.Compare(key, "EMAIL", true, CultureInfo.InvariantCulture) == 0)
								contact.Email = val;

							else if (String.Compare(key, "FTP", true, CultureInfo.InvariantCulture) == 0)
								contact.HasFTP = (val == "1");

							else if (String.Compare(key, "FTP_SERVER", true, CultureInfo.InvariantCulture) == 0)
								contact.FTPServer = val;

							else if (String.Compare(key, "WEB", true, CultureInfo.InvariantCulture) == 0)
								contact.Web = val;

                            else if (String.Compare(key, "DESCRIPTION", true, CultureInfo.InvariantCulture) == 0)
                                contact.Description = val;

                        }
                    }

                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Overwrites the file instead of appending (second constructor argument false). On an
        /// exception it traces the full exception, shows its message and returns false.
        /// </summary>
        public static bool WriteContactData(string filename, ContactData contact, bool writePersonDetails)
		{
            bool ret = false;
            try
            {
                CrossPlatform.Tracer.Trace("WriteContactData: Opening stream");
                // The encoding must match the one ReadContactData(string, ...) opens the file
                // with.
                StreamWriter writer = new StreamWriter(filename, false, System.Text.Encoding.Unicode);

                ret = WriteContactData(writer, contact, writePersonDetails, false);

                writer.Close();
            }
            catch (Exception exc)
            {
                CrossPlatform.Tracer.Trace("WriteContactData: Error:\r\n" + exc.ToString());
                System.Windows.Forms.MessageBox.Show(exc.Message);
                ret = false;
                return ret;
            }
            return ret;
		}



		/// <summary>
		/// Returns the stream reader's result. If the file cannot be opened, for example because it
		/// does not exist, it shows the message and returns false.
		/// </summary>
		public static bool ReadContactData(string filename, ContactData contact, bool readPersonDetails)
		{
            bool ret = false;
            try
            {
                StreamReader reader = new StreamReader(filename, System.Text.Encoding.Unicode);

                ret = ReadContactData(reader, contact, readPersonDetails);
                reader.Close();
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
                ret = false;
                return ret;
            }

            return ret;
		}


	}
}
