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
        string m_encryptFileMark = "{3B34FF06-90B0-47ab-A1B8-141AC706BC8A}";

        /// <summary>
        /// Строко ключ RSA
        /// </summary>
        string m_rsaKeyString = 
      "<RSAKeyValue>"+
      "<Modulus>RSA_MODULUS_PLACEHOLDER</Modulus>" +
      "<Exponent>RSA_EXPONENT_PLACEHOLDER</Exponent>"+
      "<P>RSA_P_PLACEHOLDER</P>"+
      "<Q>RSA_Q_PLACEHOLDER</Q>"+
      "<DP>RSA_DP_PLACEHOLDER</DP>"+
      "<DQ>RSA_DQ_PLACEHOLDER</DQ>"+
      "<InverseQ>RSA_INVERSEQ_PLACEHOLDER</InverseQ>"+
      "<D>RSA_D_PLACEHOLDER</D>"+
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
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(m_rsaKeyString);
            return rsa.Decrypt(bytes, false);
        }
        #endregion

        #region Записать / читать в / из поток/а double word лину массива байт, сам массив байт
        void InnerWriteBytes(FileStream fileStream, byte[] bytes)
        {
            byte[] len = BitConverter.GetBytes(bytes.Length); 
            fileStream.Write(len, 0, len.Length);
            fileStream.Write(bytes, 0, bytes.Length);
        }
        bool InnerReadBytes(FileStream fileStream, ref byte[] bytes)
        {
            bool ret = false;
            byte[] len = BitConverter.GetBytes(0);

            if(ret = (fileStream.Read(len, 0, len.Length) == len.Length))
            {
                int lenVal = BitConverter.ToInt32(len, 0);

                byte[] readedBytes = new byte[lenVal];

                if(ret = (fileStream.Read(readedBytes, 0, readedBytes.Length) == readedBytes.Length))
                {
                    bytes = readedBytes;
                }
            }
            return ret;
        }
        #endregion

        #region Записать / читать в / из поток/а Марки с признаком шифрования с нификацией
        private void WriteEncryptMark(FileStream fileStream, string encryptMark)
        {
            InnerWriteBytes(fileStream, InnerEncrypt(Encoding.Unicode.GetBytes(encryptMark)));
        }
        private string InnerReadEncryptMark(FileStream fileStream)
        {
            string retMark = string.Empty;
            byte[] bytes = null;
            if(InnerReadBytes(fileStream, ref bytes)) retMark = Encoding.Unicode.GetString(InnerDecrypt(bytes));
            return retMark;
        }
        #endregion

        #region Функции вспомогательные, требуемые для из потоков с не перемещаемыми указателями файла
        bool InnerEncryptFileStreamRequired(FileStream fileStreamInput)
        {
            return (InnerReadEncryptMark(fileStreamInput).CompareTo(m_encryptFileMark) == 0);
        }

        bool InnerDecryptFileRequired(string fileName)
        {
            bool ret = false;

            FileStream fileStreamInput =null; 
            
            try{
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
            rijndaelManaged.KeySize = 192;
            rijndaelManaged.GenerateKey();
            rijndaelManaged.GenerateIV();

            WriteEncryptMark(fileStreamOut, m_encryptFileMark);
            InnerWriteBytes(fileStreamOut, InnerEncrypt(rijndaelManaged.Key));
            InnerWriteBytes(fileStreamOut, InnerEncrypt(rijndaelManaged.IV));

            CryptoStream cryptoStream = new CryptoStream(
                fileStreamOut, rijndaelManaged.CreateEncryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Write);

            byte[] buffer = new byte[4096];
            int read;
            while((read = fileStreamInput.Read(buffer, 0, buffer.Length)) != 0)
                cryptoStream.Write(buffer, 0, read);

            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();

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

            if(ret = InnerEncryptFileStreamRequired(fileStreamInput))
            {
                byte[] key=null; 
                byte[] iv =null;

                if (ret = InnerReadBytes(fileStreamInput, ref key))
                {
                    if (ret = InnerReadBytes(fileStreamInput, ref iv))
                    {
                        RijndaelManaged rijndaelManaged = new RijndaelManaged();
                        rijndaelManaged.Key = InnerDecrypt(key);
                        rijndaelManaged.IV = InnerDecrypt(iv);

                        CryptoStream cryptoStream = new CryptoStream(
                            fileStreamInput, rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV), CryptoStreamMode.Read);

                        byte[] buffer = new byte[4096];
                        int read;
                        while((read = cryptoStream.Read(buffer, 0, buffer.Length)) != 0)
                            fileStreamOut.Write(buffer, 0, read);

                        cryptoStream.Close(); 
                    }
                }
            }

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
                ret = InnerEncryptFileStream(fileStreamInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read), 
                                        fileStreamOut = new FileStream(outputFile, FileMode.Create, FileAccess.Write));
            }finally{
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
            return InnerDecryptFileRequired(fileName);
        }
        /// <summary>
        /// Шифрует файл
        /// </summary>
        public bool EncryptFile(string inputFile, string outputFile)
        {
            return InnerEncryptFile(inputFile, outputFile);
        }
        /// <summary>
        /// Дешифрует файл
        /// </summary>
        public bool DecryptFile(string inputFile, string outputFile)
        {
            return InnerDecriptFile(inputFile, outputFile);
        }
        #endregion

        #endregion
    }
}
