/*
 * Loads a plug-in assembly from the application startup folder and wraps the first exported type
 * whose direct base class is EncryptDecryptSDK, forwarding the decrypt check, encryption and
 * decryption to it. If the DLL is absent, holds no matching type, or loading throws, the wrapped
 * instance stays null and each call returns false without touching the files. Exceptions thrown
 * while loading or by the plug-in go to GeneralUtils.OnException and are turned into false.
 */
using System;
using System.IO;
using System.Reflection;
using AlbumMaker.Utils;
using EncryptingDecryptingSDK;

namespace AlbumMaker
{
    public class EncrypDecryptSDK
    {
        protected EncryptDecryptSDK m_encryptDecryptSDK = null;

        public EncrypDecryptSDK()
        {
            string strDLLPath = Path.Combine(CrossPlatform.OsUtils.ApplicationStartup, "EncryptingDecryptingSDK.dll");

            if (File.Exists(strDLLPath))
            {
                try
                {
                    Type MyTypeInDll = null;
                    Assembly myDllAssembly = Assembly.LoadFile(strDLLPath);
                    Type[] types = myDllAssembly.GetExportedTypes();
                    for (int i = 0; i < types.Length; i++)
                    {
                        // BaseType looks one level up only, so a class deriving from
                        // EncryptDecryptSDK through an intermediate class is not picked; the first
                        // direct subclass in export order wins.
                        if (types[i].BaseType != null && types[i].BaseType == typeof(EncryptDecryptSDK))
                        {
                            MyTypeInDll = types[i];
                            break;
                        }
                    }

                    if (MyTypeInDll != null)
                    {
                        // CreateInstance by full name needs a public parameterless constructor;
                        // the as cast yields null instead of throwing if the object is not an
                        // EncryptDecryptSDK.
                        m_encryptDecryptSDK = myDllAssembly.CreateInstance(MyTypeInDll.FullName) as EncryptDecryptSDK;
                    }
                }
                catch (System.Exception e)
                {
                    GeneralUtils.OnException(e);
                    // Reset so a failure partway through leaves the wrapper in the same no-plug-in
                    // state as a missing DLL.
                    m_encryptDecryptSDK = null;
                }
            }
        }
        
        /// <summary>
        /// False covers three cases alike: no plug-in loaded, the plug-in answering false, or the
        /// plug-in throwing.
        /// </summary>
        public bool DecryptFileRequired(string fileName)
        {
            bool nRes = false;

            if (m_encryptDecryptSDK != null)
            {
                try
                {
                    nRes = m_encryptDecryptSDK.DecryptFileRequired(fileName);
                }
                catch (System.Exception e)
                {
                    nRes = false;
                    GeneralUtils.OnException(e);
                }
            }

            return nRes;
        }

        /// <summary>
        /// Same pattern as DecryptFileRequired: false when no plug-in is loaded, when the plug-in
        /// reports failure, or after an exception is reported.
        /// </summary>
        public bool EncryptFile(string inputFile, string outputFile)
        {
            bool nRes = false;

            if (m_encryptDecryptSDK != null)
            {
                try
                {
                    nRes = m_encryptDecryptSDK.EncryptFile(inputFile, outputFile);
                }
                catch (System.Exception e)
                {
                    nRes = false;
                    GeneralUtils.OnException(e);
                }
            }

            return nRes;
        }

        public bool DecryptFile(string inputFile, string outputFile)
        {
            bool nRes = false;

            if (m_encryptDecryptSDK != null)
            {
                try
                {
                    nRes = m_encryptDecryptSDK.DecryptFile(inputFile, outputFile);
                }
                catch (System.Exception e)
                {
                    nRes = false;
                    GeneralUtils.OnException(e);
                }
            }

            return nRes;
        }
    }
}
