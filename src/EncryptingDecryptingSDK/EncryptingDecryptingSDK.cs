/*
 * Encrypts and decrypts files with a hybrid scheme: a fresh random Rijndael key and IV encrypt the
 * file body, and the RSA key held in m_rsaKeyString encrypts a fixed marker string, that key and
 * that IV. An encrypted file is three length-prefixed RSA blocks (marker, key, IV) followed by the
 * Rijndael ciphertext. Decryption first reads and compares the marker block, which both identifies
 * the format and advances the stream to the key block, so the header must be read in exactly the
 * order it was written. The public methods only forward to private file-level methods, which open
 * the streams and close them in finally blocks.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace EncryptingDecryptingSDK
{
    /// <summary>
    /// Предоставляет методы шифрования - дешифрования файлов.
    /// </summary>
    public class EncryptingDecryptingSDK
    {
        #region Поля
        /// <summary>
        /// Marker text that InnerEncryptFileStream writes RSA-encrypted at the start of each output
        /// file. InnerEncryptFileStreamRequired decrypts that block and compares it with this value
        /// to recognise the format.
        /// </summary>
        string m_encryptFileMark = "{3B34FF06-90B0-47ab-A1B8-141AC706BC8A}";

        /// <summary>
        /// Строко ключ RSA
        /// </summary>
        string m_rsaKeyString = 
      "<RSAKeyValue>"+
      "<Modulus>5NKmNMRRkIRGd4tFXVxTWmK+I6eycfeQPvmQQpKbcTtUQ1zWNZDOUHj0RJsoCutncsvErrxDnSHg8rL5hZnUaHVrPlSr1j+9VMwfwxk5VBTgigSyyIZ3pqhs41NwBEnWvL30suJfu4MgvOKvslvIrixaPi1T/QhYX9fp8yUnLZAZ//k+d9+Es++zFhdZwlEsvGoWn5xyOaW3/pVe1zSdo7AvtwIg7zm2wi2ekcvh0IMfeCIU3dUD/vVDPpTrFVrWMPNsJklfzUlpGSq2JlVJqaPMvr+fTAAc1Hqv3sB5Ndeyb+HCh2/6FYKvb5qAnfm6zXcfLrvqtec3nvMZo0PM2w==</Modulus>" +
      "<Exponent>AQAB</Exponent>"+
      "<P>+KNVU0uo9mBHj8hgG7bCTddDlmDhg0sl/JVW6HkzeB8kWus+ATZpqfYzVVKzvfYfso3iLnP9paM69ZVjkK3Gy3+/MKIkXQFQKjiQ5sx1RTCcq8EJnnilkZqZLPcIb7diVj3AEL7e7ml04jwTj+yejmHRXinrDtd0a4IK+RcVKYE=</P>"+
      "<Q>65keIR7rGpjPk4qxfQOwF4PYZ4iypcVgBOjelvGoJ9+3D6hzyucO6E2ghIoWT/7CsAu9EUxRtcGnhPeSg18V5BKz2vqgoXcCqmhognLnHVOo5BXfOvdKoO/OB9Ccl+alwXlDbNBr9CwpQXA7dOQ2g03oyRbQhNajl7UO317MDFs=</Q>"+
      "<DP>RzP/K2tvZ58K31Iys70Sx9ftsxLrgf3zUvIxgUG0S6IfdyoHB7HdcJ7g9H5Kmwvw5+FZ9JOi/9xO9iVh7fzWAVEEH5lPcJL/sheg53eF3dqeA1G0v30tbRUo6IeWEughcTEd363Jid0JbABoWb8ZaQz6OE0o04c//8mt+sdxeAE=</DP>"+
      "<DQ>T8NrO/NnzX1m6aDPLnANMijlH0hck1sbgw4ELj5qm/VV2OtDKLLJjUSaz8SggTzTVR7kR/L6xvplaNMYu3l5w9nBIqYvs/rC4Eaw+1lDfd5RE8eD6EbI8Wu+6U5rddIU1Efl1/VIV0aMQSdqOcz518KMyWf7+L1ibX5TJrTFiHk=</DQ>"+
      "<InverseQ>qdvj5lXXxWe8Tb3joxnzwKFZ4FFb2eYvOtj5RFO04pqN+3pIRd/F4zW6c3SAjOzb6M+GZSz0EctzAg0/Ve0s+E5Gd+vIioZ3nxAVsRZS7tgXlqSJDCpuYDnOTxgmftROhvaDsBZChEeQaO+3pxrJ/7zwd5/v9cUC+dkfCpyjSpA=</InverseQ>"+
      "<D>3NddJ+ItYk/3fprAqHlZzQstvVW1SH8JDW5pR4cdVKxRB+6KowoNxObnwWsJu3g00DtPqOD0VKwE4dfQMJwlv2dLyM2JRu8feL7FDNPEW50GlM4yCoyU4Bj/dmrp2om1IVYn25nVkTDeIM6biYVB6q/NrOKsg7JRMLc/CLbb2AC/bOQr/KbMnBE0tqFQCpt9TDFGcjEPAwyjY8Sj6nr82d+sIAgAxKwm33cd/SA1a2v3vL0CmEqOTZ1BawQFPyIZfbIi+bX1Bj4xTssuEGE7HPqVx5+mOFx332Rr0QJgoIbyKegDIocR5hIavbKVWok+WwAtPNvBIz1cs7mfSQE1AQ==</D>"+
      "</RSAKeyValue>";

        #endregion

        #region Методы

        #region Шифрование-дешифрование в памяти

        #region Шифрование / дешифрование байтового массива на RSA на строковом ключе
        /// <summary>
        /// Шифрование байтового массива RSA на строковом ключе
        /// </summary>
        /// <param name="bytes">Массив байт</param>
        /// <returns>Массив байт</returns>
        byte[] InnerEncrypt(byte[] bytes)
        {
            // A new provider loads the XML key string on every call. Encrypt with false uses
            // PKCS#1 v1.5 padding, so the input must be shorter than the key modulus minus 11
            // bytes. The inputs here are the 76-byte UTF-16 marker, the 24-byte key and the
            // 16-byte IV.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(m_rsaKeyString);
            return rsa.Encrypt(bytes, false);
        }
        /// <summary>
        /// Дешифрование байтового массива RSA на строковом ключе
        /// </summary>
        /// <param name="bytes">Массив байт</param>
        /// <returns>Массив байт</returns>
        byte[] InnerDecrypt(byte[] bytes)
        {
            // Decryption needs the private parameters in the key string. A block that was not
            // produced with this key throws CryptographicException, which only
            // InnerReadEncryptMark catches.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(m_rsaKeyString);
            return rsa.Decrypt(bytes, false);
        }
        #endregion

        #region Записать / читать в / из поток/а double word лину массива байт, сам массив байт
        void InnerWriteBytes(FileStream fileStream, byte[] bytes)
        {
            // BitConverter gives a 4-byte length in machine byte order. For example, a 10-byte
            // array is written as 4 header bytes plus 10 data bytes, 14 bytes in all.
            byte[] len = BitConverter.GetBytes(bytes.Length); 
            fileStream.Write(len, 0, len.Length);
            fileStream.Write(bytes, 0, bytes.Length);
        }
        bool InnerReadBytes(FileStream fileStream, ref byte[] bytes)
        {
            bool ret = false;
            // GetBytes(0) serves only to get a 4-byte buffer for the length header.
            byte[] len = BitConverter.GetBytes(0);

            // Returns false when fewer than 4 bytes remain, for example at end of file.
            if(ret = (fileStream.Read(len, 0, len.Length) == len.Length))
            {
                int lenVal = BitConverter.ToInt32(len, 0);
                // Rejects a negative length or one larger than the bytes left in the file. This
                // stops a non-encrypted file whose first four bytes form a large number from
                // causing a huge allocation.
                if (lenVal < 0 || lenVal > fileStream.Length - fileStream.Position) return false;

                byte[] readedBytes = new byte[lenVal];

                if(ret = (fileStream.Read(readedBytes, 0, readedBytes.Length) == readedBytes.Length))
                {
                    // The caller's array is replaced only after a full read, so on failure it
                    // keeps its previous value, such as null.
                    bytes = readedBytes;
                }
            }
            return ret;
        }
        #endregion

        #region Записать / читать в / из поток/а Марки с признаком шифрования с нификацией
        private void WriteEncryptMark(FileStream fileStream, string encryptMark)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, and
            // InnerReadEncryptMark decodes with the same encoding.
            InnerWriteBytes(fileStream, InnerEncrypt(Encoding.Unicode.GetBytes(encryptMark)));
        }
        private string InnerReadEncryptMark(FileStream fileStream)
        {
            string retMark = string.Empty;
            byte[] bytes = null;
            // Returns an empty string when the length block is unreadable or RSA decryption fails
            // with CryptographicException. An arbitrary plain file is therefore reported as not
            // encrypted instead of throwing.
            try { if(InnerReadBytes(fileStream, ref bytes)) retMark = Encoding.Unicode.GetString(InnerDecrypt(bytes)); }
            catch (CryptographicException) { }
            return retMark;
        }
        #endregion

        #region Функции вспомогательные, требуемые для из потоков с не перемещаемыми указателями файла
        bool InnerEncryptFileStreamRequired(FileStream fileStreamInput)
        {
            // Reads from the stream's current position and leaves it just past the marker block.
            // Callers must pass a stream positioned at the file start, and InnerDecryptFileStream
            // relies on this advance to reach the key block.
            return (InnerReadEncryptMark(fileStreamInput).CompareTo(m_encryptFileMark) == 0);
        }

        bool InnerDecryptFileRequired(string fileName)
        {
            bool ret = false;

            FileStream fileStreamInput =null; 
            
            try{
            // Errors from opening the file, such as a missing file, are not caught and reach the
            // caller of DecryptFileRequired.
            ret = InnerEncryptFileStreamRequired(fileStreamInput = new FileStream(fileName, FileMode.Open, FileAccess.Read));
             }finally{
           if(fileStreamInput != null)fileStreamInput.Close();
             }

            return ret;
        }
        #endregion
        /// <summary>
        /// Шифрование потока
        /// Входной поток открывается для чтения, выходной для записи
        /// </summary>
        /// <param name="fileStreamInput">Входной поток</param>
        /// <param name="fileStreamOut">Выходной поток</param>
        private bool InnerEncryptFileStream(FileStream fileStreamInput, FileStream fileStreamOut)
        {
            // создаем ключ (размер 24 байта, 192 бита)
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            // 192 bits gives a 24-byte key. The block size stays at the default 128 bits, so the
            // generated IV is 16 bytes.
            rijndaelManaged.KeySize = 192;
            rijndaelManaged.GenerateKey();
            rijndaelManaged.GenerateIV();

            // These three writes fix the header layout (marker, key, IV) that
            // InnerDecryptFileStream reads back in the same order.
            WriteEncryptMark(fileStreamOut, m_encryptFileMark);
            // The session key and IV are stored only in RSA-encrypted form, so only this RSA key
            // string can recover them.
            InnerWriteBytes(fileStreamOut, InnerEncrypt(rijndaelManaged.Key));
            InnerWriteBytes(fileStreamOut, InnerEncrypt(rijndaelManaged.IV));

            CryptoStream cryptoStream = new CryptoStream(
                fileStreamOut, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write);

            byte[] buffer = new byte[4096];
            int read;
            // Copies the input in 4096-byte chunks until Read returns 0; an empty input yields a
            // single padding block.
            while((read = fileStreamInput.Read(buffer, 0, buffer.Length)) != 0)
                cryptoStream.Write(buffer, 0, read);

            // FlushFinalBlock writes the padded last block; without it the final partial block
            // would be missing. Closing the CryptoStream also closes fileStreamOut.
            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();

            // There is no false path: any failure surfaces as an exception.
            return true;
        }
        /// <summary>
        /// Дешифрование потока
        /// Входной поток открывается для чтения, выходной для записи
        /// </summary>
        /// <param name="fileStreamInput">Входной поток, должен быть зашифрован</param>
        /// <param name="fileStreamOut"> Выходной поток</param>
        private bool InnerDecryptFileStream(FileStream fileStreamInput, FileStream fileStreamOut)
        {
            bool ret = false;

            // This call consumes the marker block, so the key and IV blocks are read next,
            // directly from the current position.
            if(ret = InnerEncryptFileStreamRequired(fileStreamInput))
            {
                byte[] key=null; 
                byte[] iv =null;

                if (ret = InnerReadBytes(fileStreamInput, ref key))
                {
                    if (ret = InnerReadBytes(fileStreamInput, ref iv))
                    {
                        RijndaelManaged rijndaelManaged = new RijndaelManaged();
                        // Corrupt key or IV blocks throw CryptographicException here. It is not
                        // caught and propagates out of DecryptFile.
                        rijndaelManaged.Key = InnerDecrypt(key);
                        rijndaelManaged.IV = InnerDecrypt(iv);

                        CryptoStream cryptoStream = new CryptoStream(
                            fileStreamInput, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Read);

                        byte[] buffer = new byte[4096];
                        int read;
                        // The last read removes the Rijndael padding. Ciphertext that does not
                        // match the key throws CryptographicException.
                        while((read = cryptoStream.Read(buffer, 0, buffer.Length)) != 0)
                            fileStreamOut.Write(buffer, 0, read);

                        // Closing the CryptoStream also closes fileStreamInput.
                        cryptoStream.Close(); 
                    }
                }
            }

            // Closes the input on every non-throwing path, including a marker mismatch. The
            // caller's second Close on the same stream has no further effect.
            fileStreamInput.Close();

            return ret;
        }

        #region Файловый интерфейс. Все имена файлов задаются как полные
        /// <summary>
        /// Шифрование файла
        /// </summary>
        private bool InnerEncryptFile(string inputFile, string outputFile)
        {
            bool ret = false; 
            
            FileStream fileStreamOut = null;
            FileStream fileStreamInput = null;
            try{
                // The output is opened with FileMode.Create before anything is read, so an
                // existing outputFile is truncated even if encryption then throws.
                ret = InnerEncryptFileStream(fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read), 
                                        fileStreamOut = new FileStream(outputFile, FileMode.Create, FileAccess.Write));
            }finally{
              // Runs after success or an exception. Streams already closed through the
              // CryptoStream are closed again without effect.
              if(fileStreamInput != null)fileStreamInput.Close();
              if(fileStreamOut != null)fileStreamOut.Close();
            }

            return ret;
        }
        /// <summary>
        /// Дешифрование файла
        /// </summary>
        /// <param name="inputFile">Входной файл, должен быть зашифрован</param>
        /// <param name="outputFile"> Выходной файл</param>
        private bool InnerDecriptFile(string inputFile, string outputFile)
        {
            bool ret = false;
          
            FileStream fileStreamOut = null;
            FileStream fileStreamInput = null;
            
            try{
                // outputFile is created before the marker check, so a file that is not in this
                // format leaves an empty outputFile and the method returns false.
                ret = InnerDecryptFileStream(fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read)
                                        , fileStreamOut = new FileStream(outputFile, FileMode.Create, FileAccess.Write));
            }finally
            {
              if(fileStreamInput != null)fileStreamInput.Close();
              if(fileStreamOut != null)fileStreamOut.Close(); 
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// Проверяет, зашифрован ли файл
        /// </summary>
        public bool DecryptFileRequired(string fileName)
        {
            // True only when the file starts with a readable marker block equal to
            // m_encryptFileMark.
            return InnerDecryptFileRequired(fileName);
        }
        /// <summary>
        /// Шифрует файл
        /// </summary>
        public bool EncryptFile(string inputFile, string outputFile)
        {
            // Returns true on success; errors are thrown rather than reported as false.
            return InnerEncryptFile(inputFile, outputFile);
        }
        /// <summary>
        /// Дешифрует файл
        /// </summary>
        public bool DecryptFile(string inputFile, string outputFile)
        {
            // False when the input lacks the marker or has a truncated header; cryptographic and
            // I/O errors are thrown.
            return InnerDecriptFile(inputFile, outputFile);
        }
        #endregion

        #endregion
    }
}
