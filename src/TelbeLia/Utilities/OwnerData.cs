/*
 * Stores a list of contacts as an encrypted XML file. OwnerData and Owner are XML-serializable
 * mirrors of ContactData, and CopyFrom and CopyTo convert between them in both directions.
 * SaveOwners wraps each contact in an Owner, serializes the list to a randomly named temporary
 * file, encrypts that file into the target and deletes the temporary one. LoadOwners runs the same
 * path in reverse. Both methods hand any exception to ConfigUtil.OnException instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using TelbeLia.Objects;

using LxOs = CrossPlatform.OsUtils;

namespace TelbeLia.Utilities
{
    #region class OwnerData
    /// <summary>
    /// Each public string field is serialized as an XML element of the same name and starts as an
    /// empty string.
    /// </summary>
    public class OwnerData
    {
        [XmlElement("Company")]
        public string Company = string.Empty;
        [XmlElement("Description")]
        public string Description = string.Empty;
        [XmlElement("Street1")]
        public string Street1 = string.Empty;
        [XmlElement("Street2")]
        public string Street2 = string.Empty;
        [XmlElement("City")]
        public string City = string.Empty;
        [XmlElement("State")]
        public string State = string.Empty;
        [XmlElement("Country")]
        public string Country = string.Empty;
        [XmlElement("Zip")]
        public string Zip = string.Empty;
        [XmlElement("Phone1")]
        public string Phone1 = string.Empty;
        [XmlElement("Phone2")]
        public string Phone2 = string.Empty;
        [XmlElement("Fax")]
        public string Fax = string.Empty;
        [XmlElement("Email")]
        public string Email = string.Empty;
        [XmlElement("Web")]
        public string Web = string.Empty;

        public OwnerData()
        {
        }

        /// <summary>
        /// Does nothing if either argument is null. Only OwnerData fields are copied, so an Owner's
        /// Code is left unchanged.
        /// </summary>
        public static void Copy(OwnerData from, OwnerData to)
        {
            if(from != null && to != null)
            {
                to.Company = from.Company; 
                to.Description = from.Description;
                to.Street1 = from.Street1;
                to.Street2 = from.Street2;
                to.City = from.City;
                to.State = from.State;
                to.Country = from.Country;
                to.Zip = from.Zip;
                to.Phone1 = from.Phone1;
                to.Phone2 = from.Phone2;
                to.Fax = from.Fax;
                to.Email = from.Email;
                to.Web = from.Web;
            }

        }

        /// <summary>
        /// Field names differ between the two types: Street goes to Street1, StreetNumber to
        /// Street2, ZipCode to Zip, Phone to Phone1 and Cellular to Phone2. It is virtual so that
        /// Owner can also map Code.
        /// </summary>
        public virtual void CopyFrom(ContactData contactData)
        {
            Company = contactData.Company;
            Description = contactData.Description;
            Street1 = contactData.Street;
            Street2 = contactData.StreetNumber;
            City = contactData.City;
            State = contactData.State;
            Country = contactData.Country;
            Zip = contactData.ZipCode;
            Phone1 = contactData.Phone;
            Phone2 = contactData.Cellular;
            Fax = contactData.Fax;
            Email = contactData.Email;
            Web = contactData.Web;
        }
        /// <summary>
        /// Fills the given object with the reverse mapping and returns that same instance, which
        /// lets CreateContactData build and fill in one expression.
        /// </summary>
        public virtual ContactData CopyTo(ContactData contactData)
        {
            contactData.Company = Company;
            contactData.Description = Description;
            contactData.Street = Street1;
            contactData.StreetNumber = Street2;
            contactData.City = City;
            contactData.State = State;
            contactData.Country = Country;
            contactData.ZipCode = Zip;
            contactData.Phone = Phone1;
            contactData.Cellular = Phone2;
            contactData.Fax = Fax;
            contactData.Email = Email;
            contactData.Web = Web;

            return contactData;
        }
    }
    #endregion

    #region class Owner
    public class Owner : OwnerData
    {
        [XmlElement("Code")]
        public string Code = string.Empty;

        public Owner()
        {
        }
        /// <summary>
        /// CopyFrom is virtual, so this call runs Owner's override and sets Code as well.
        /// </summary>
        public Owner(ContactData contactData)
        {
            CopyFrom(contactData);
        }

        //-----------------------------------------------------------------
        public override void CopyFrom(ContactData contactData)
        {
            base.CopyFrom(contactData);

            // Code round-trips through ContactData.Number; CopyTo writes it back.
            Code = contactData.Number;
        }
        //-----------------------------------------------------------------
        public override ContactData CopyTo(ContactData contactData)
        {
            base.CopyTo(contactData);

            contactData.Number = Code;
            
            return contactData;
        }
        //-----------------------------------------------------------------
        public ContactData CreateContactData()
        {
            // Returns a new ContactData with every mapped field, including Number, taken from this
            // Owner.
            return CopyTo(new ContactData());
        }
    }
    #endregion

    #region class OwnersUtil
    public class OwnersUtil
    {
        #region Members
        public const string DefFileName = "fck8503.dat";
        #endregion Members

        #region Public Methods

        #region SaveOwners
        /// <summary>
        /// Returns nothing and reports failures only through ConfigUtil.OnException, so callers
        /// cannot tell whether the save succeeded.
        /// </summary>
        public static void SaveOwners(List<ContactData> owners, string fileName)
        {
            string tempFileName = string.Empty;

            try
            {
                List<Owner> serOwners = new List<Owner>();

                int index = 0;
                while(index < owners.Count) serOwners.Add(new Owner(owners[index++]));

                // An empty list creates no temporary file and deletes any existing target, so
                // saving zero contacts removes the file rather than writing an empty list.
                if(serOwners.Count > 0)
                {
                    // Serializes to a random file name under the user's ApplicationData folder;
                    // only the encrypted copy is written to fileName.
                    tempFileName= Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            Path.GetRandomFileName());


                    FileStream fileXML =
                        new FileStream(tempFileName, FileMode.Create, FileAccess.Write, FileShare.None);

                    // Serializes as List<Owner>, the same type that LoadOwners passes to its
                    // deserializer.
                    XmlSerializer serializer = new XmlSerializer(serOwners.GetType());
                    serializer.Serialize(fileXML, serOwners);

                    fileXML.Close();
                }
                else if(File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                // Encryption runs only if the temporary file was created, which is not the case
                // when the list is empty.
                if(!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName))
                {
                    CryptoUtil.Encrypt(tempFileName, fileName);
                }
            }
            catch(Exception ex)
            {
                ConfigUtil.OnException(ex);
            }
            finally
            {
                try
                {
                    // Deletes the unencrypted temporary file whether or not the save succeeded;
                    // deletion errors are ignored.
                    if(!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName)) File.Delete(tempFileName);
                }
                catch
                {
                }
            }
        }
        #endregion SaveOwners
        #region LoadOwners
        /// <summary>
        /// Returns an empty list when fileName is null, empty or missing, and also when decryption
        /// or deserialization throws.
        /// </summary>
        public static List<ContactData> LoadOwners(string fileName)
        {
            string tempFileName = string.Empty;
            List<ContactData> loadedOwners = new List<ContactData>();

            try
            {
                if(!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    // Decrypts to a random file name under the temporary path given by
                    // LxOs.GetTempPath.
                    tempFileName= Path.Combine(
                            LxOs.GetTempPath(),
                            Path.GetRandomFileName());

                    CryptoUtil.Decrypt(fileName, tempFileName);
                }

                if(!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName))
                {
                    using(FileStream fileXML =
                        new FileStream(tempFileName, FileMode.Open, FileAccess.Read,
                        FileShare.None))
                    {

                // Десериализуем данные из XML файла
                    XmlSerializer deserializer = new XmlSerializer(typeof(List<Owner>));
                    // The deserializer type must match the List<Owner> used by SaveOwners, or
                    // Deserialize throws and the exception goes to ConfigUtil.OnException.
                    List<Owner> serOwners = (List<Owner>)deserializer.Deserialize(fileXML);

                    fileXML.Close();

                    int index = 0;
                    while(index < serOwners.Count)loadedOwners.Add(serOwners[index++].CreateContactData());
                    }
                }
            }
            catch(Exception ex)
            {
                ConfigUtil.OnException(ex);
            }
            finally
            {
                try
                {
                    // Removes the decrypted temporary file in every case; errors while deleting it
                    // are ignored.
                    if(!String.IsNullOrEmpty(tempFileName) && File.Exists(tempFileName)) File.Delete(tempFileName);
                }
                catch
                {
                }
            }

            return loadedOwners;
        }
        #endregion LoadOwners
        #region class CryptoUtil
        /// <summary>
        /// File format: a 4-byte key length, the key, a 4-byte IV length, the IV, then the Rijndael
        /// ciphertext. A fresh key and IV are generated for each file.
        /// </summary>
        public class CryptoUtil
        {
            private static int m_keySize = 192;
            /// <summary>
            /// Loads the key from its XML string and encrypts with PKCS#1 v1.5 padding. DecryptRSA
            /// reverses this with the same key string.
            /// </summary>
            private static byte[] EncryptRSA(byte[] buffer, string rsaKeyString)
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(rsaKeyString);
                return rsa.Encrypt(buffer, false);
            }

            private static byte[] DecryptRSA(byte[] buffer, string rsaKeyString)
            {
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(rsaKeyString);
                return rsa.Decrypt(buffer, false);
            }

            private static void InnerEncrypt(FileStream fileStreamInput, FileStream fileStreamOut)
            {
                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                // m_keySize of 192 bits gives a 24-byte key, with a 16-byte IV for the default
                // 128-bit block.
                rijndaelManaged.KeySize = m_keySize;
                rijndaelManaged.GenerateKey();
                rijndaelManaged.GenerateIV();

                // Lengths are 4-byte integers in machine byte order. A 24-byte key is written as 4
                // header bytes plus 24 key bytes.
                byte[] arrRSAKeyLength = BitConverter.GetBytes(rijndaelManaged.Key.Length);
                fileStreamOut.Write(arrRSAKeyLength, 0, arrRSAKeyLength.Length);
                fileStreamOut.Write(rijndaelManaged.Key, 0, rijndaelManaged.Key.Length);

                byte[] arrIVLength = BitConverter.GetBytes(rijndaelManaged.IV.Length);
                fileStreamOut.Write(arrIVLength, 0, arrIVLength.Length);
                fileStreamOut.Write(rijndaelManaged.IV, 0, rijndaelManaged.IV.Length);

                CryptoStream cryptoStream = new CryptoStream(
                    fileStreamOut, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write);

                byte[] buffer = new byte[4096];
                int read;

                while((read = fileStreamInput.Read(buffer, 0, buffer.Length)) > 0)
                    cryptoStream.Write(buffer, 0, read);

                // Writes the final padded block. The CryptoStream is not closed here; the caller's
                // using block closes the output file.
                cryptoStream.FlushFinalBlock();
            }
            private static void InnerDecrypt(FileStream fileStreamInput, FileStream fileStreamOut)
            {

                // One 4-byte buffer is reused for both length headers, read in the order
                // InnerEncrypt wrote them.
                byte[] rsaLength = BitConverter.GetBytes(0);
                fileStreamInput.Read(rsaLength, 0, rsaLength.Length);

                // The stored length sizes the key array; a header of 24 yields a 24-byte key.
                byte[] key = new byte[BitConverter.ToInt32(rsaLength, 0)];
                fileStreamInput.Read(key, 0, key.Length);

                fileStreamInput.Read(rsaLength, 0, rsaLength.Length);

                byte[] iv = new byte[BitConverter.ToInt32(rsaLength, 0)];
                fileStreamInput.Read(iv, 0, iv.Length);

                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                // Derived from the stored key: 24 bytes × 8 = 192 bits.
                rijndaelManaged.KeySize = key.Length * 8;
                rijndaelManaged.Key = key;
                rijndaelManaged.IV = iv;

                CryptoStream cryptoStream = new CryptoStream(
                    fileStreamInput, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Read);
                byte[] buffer = new byte[4096];

                int read;

                // Reads until the CryptoStream returns 0; the last read strips the padding.
                while((read = cryptoStream.Read(buffer, 0, buffer.Length)) > 0)
                    fileStreamOut.Write(buffer, 0, read);

            }

            /// <summary>
            /// The stream overloads read and write from the current positions and leave closing the
            /// streams to the caller.
            /// </summary>
            public static void Encrypt(FileStream fileStreamInput, FileStream fileStreamOut)
            {
                InnerEncrypt(fileStreamInput, fileStreamOut); 
            }

            public static void Decrypt(FileStream fileStreamInput, FileStream fileStreamOut)
            {
                InnerDecrypt(fileStreamInput, fileStreamOut);
            }

            /// <summary>
            /// FileShare.None locks both files while they are open, and the output is created or
            /// truncated before encrypting. The using blocks dispose both streams even if an
            /// exception is thrown.
            /// </summary>
            public static void Encrypt(string fileInput, string fileOutput)
            {
                using(FileStream fileStreamInput = new FileStream(fileInput, FileMode.Open, FileAccess.Read, FileShare.None))
                using(FileStream fileStreamOut = new FileStream(fileOutput, FileMode.Create, FileAccess.Write, FileShare.None))
                {

                InnerEncrypt(fileStreamInput, fileStreamOut);

                fileStreamInput.Close();
                fileStreamOut.Close();
                }
            }
            /// <summary>
            /// The input must be in the layout that Encrypt writes; the output is created or
            /// truncated before decrypting.
            /// </summary>
            public static void Decrypt(string fileInput, string fileOutput)
            {
                using(FileStream fileStreamInput = new FileStream(fileInput, FileMode.Open, FileAccess.Read, FileShare.None))
                using(FileStream fileStreamOut = new FileStream(fileOutput, FileMode.Create, FileAccess.Write, FileShare.None))
                {

                InnerDecrypt(fileStreamInput, fileStreamOut);

                fileStreamInput.Close();
                fileStreamOut.Close();
                }
            }
        }
        #endregion class CryptoUtil

        #endregion Public Methods
    }
    #endregion class OwnersUtil
}
