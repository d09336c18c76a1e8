/*
 * Reads a protected certificate password from disk and manages certificates in Windows X509
 * stores. GetClientCertPassword unprotects a seed file with machine-scope DPAPI and derives an
 * entropy value from it through HMAC-SHA256. It then uses that entropy to unprotect the password
 * file into a read-only SecureString. ImportCertificateToStore parses the store names with
 * ParseEnum, loads a password-protected certificate file and asks CanAddCertificateToStore whether
 * to add it; that check may first remove same-CN certificates from either known issuer. Every
 * store operation here opens its own X509Store and closes it in a finally block.
 */
using Pritatro.Common.CustomException;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Pritatro.Security.SamlTokenComponent
{
    public class SamlTokenCertificateUtility
    {
        /// <summary>
        /// Issuer distinguished names compared with plain string equality against
        /// X509Certificate2.Issuer, so a certificate counts as one of these only when its issuer
        /// text matches exactly, including order and spacing.
        /// </summary>
        private const string TORLALIO_ROOT_ISSUER = @"CN=Pritatro_Solutions_Default_COMMON_CPS_CA, O=Pritatro_Solutions Inc, C=US";
        private const string TORLALIO_ENTITY_ISSUER = @"C=US, O=Pritatro_Solutions_LMR, CN=Pritatro_Solutions_Default_COMMON_CPS_IM_CA";
        /// <summary>
        /// File names of the protected password and the protected seed, both looked up inside the
        /// directory passed to GetClientCertPassword.
        /// </summary>
        private const string EncryptedPswdFile = "aptDpCfg.info";
        private const string EncryptedSeedFile = "aptDp.info";

        /// <summary>
        /// Returns the password, or null when any step inside the try fails, because the catch only
        /// writes to the console. Both files must exist first, otherwise CommonException with
        /// InvalidParameter is thrown before any decryption starts. With
        /// DataProtectionScope.LocalMachine the data can only be unprotected on the machine that
        /// protected it.
        /// </summary>
        internal static SecureString GetClientCertPassword(string dir)
        {
            SecureString sPassword = null;
            byte[] encryptedSeed = null;
            byte[] decryptedSeed = null;
            byte[] seedSignature = null;
            byte[] seedMSB = null;
            byte[] hmacSeed = null;
            byte[] protectedData = null;
            byte[] decryptData = null;
            byte[] entropy = null;
            string encDataPath, entropyPath;
            if (!string.IsNullOrEmpty(dir) && Directory.Exists(dir))
            {
                // Adds a separator only when dir lacks a trailing one, e.g. "C:\cfg" becomes
                // "C:\cfg\aptDpCfg.info" while "C:\cfg\" is used as is.
                if (dir[dir.Length - 1] != Path.DirectorySeparatorChar)
                {
                    encDataPath = dir + Path.DirectorySeparatorChar + EncryptedPswdFile;
                    entropyPath = dir + Path.DirectorySeparatorChar + EncryptedSeedFile;
                }
                else
                {
                    encDataPath = dir + EncryptedPswdFile;
                    entropyPath = dir + EncryptedSeedFile;
                }
            }
            else
            {
                throw new CommonException(CommonErrorCode.InvalidParameter);
            }
            if (!File.Exists(encDataPath))
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, string.Format(CultureInfo.InvariantCulture, "enc data path not found: {0}", encDataPath));
            }
            if (!File.Exists(entropyPath))
            {
                throw new CommonException(CommonErrorCode.InvalidParameter, string.Format(CultureInfo.InvariantCulture, "seed file not found {0}", entropyPath));
            }
            try
            {
                encryptedSeed = GetDataFromFile(entropyPath);

                // The seed is unprotected without extra entropy, and its plaintext becomes the
                // HMAC key below.
                decryptedSeed = ProtectedData.Unprotect(encryptedSeed, null, DataProtectionScope.LocalMachine);

                seedMSB = Encoding.UTF8.GetBytes("{E39F9128-307E-44EE-BE6D-140C594AA61A}");

                // seedSignature is 32 bytes. In the copy, bytes 0 to 31 are OR-ed with the
                // matching signature byte and bit 0, and later bytes with the signature byte at
                // idx - 32 and bit 1. For a 40-byte seed, bytes 32 to 39 use signature bytes 0 to
                // 7. Only seeds of 32 to 64 bytes stay within both arrays; other lengths throw
                // inside the try, and the method returns null.
                using (var hmacSHA256Obj = new HMACSHA256(decryptedSeed))
                {
                    seedSignature = hmacSHA256Obj.ComputeHash(seedMSB);
                    hmacSeed = new byte[decryptedSeed.Length];
                    Array.Copy(decryptedSeed, hmacSeed, decryptedSeed.Length);
                    for (int idx = 0; idx < seedSignature.Length; idx++)
                    {
                        hmacSeed[idx] = (byte)(seedSignature[idx] | hmacSeed[idx] | 1);
                    }
                    for (int idx = seedSignature.Length; idx < hmacSeed.Length; idx++)
                    {
                        hmacSeed[idx] = (byte)(hmacSeed[idx] | seedSignature[idx - seedSignature.Length] | 2);
                    }
                    // The entropy is the seed-keyed HMAC of that modified copy; it must equal the
                    // entropy used when the password file was protected, or Unprotect throws.
                    entropy = hmacSHA256Obj.ComputeHash(hmacSeed);

                    protectedData = GetDataFromFile(encDataPath);

                    decryptData = ProtectedData.Unprotect(protectedData, entropy, DataProtectionScope.LocalMachine);

                    // Decodes the bytes as UTF-8, copies each character into the SecureString and
                    // then clears the temporary char array.
                    char[] decryptedChars = Encoding.UTF8.GetChars(decryptData);
                    sPassword = new System.Security.SecureString();
                    foreach (char ch in decryptedChars)
                    {
                        sPassword.AppendChar(ch);
                    }
                    sPassword.MakeReadOnly();
                    Array.Clear(decryptedChars, 0, decryptedChars.Length);
                }

            }
            catch (Exception e)
            {
                Console.WriteLine("Error Retrieving data: " + e.Message);
            }
            finally
            {
                // Runs on success and on failure, clearing every intermediate buffer; ZeroOut
                // skips any buffer still null because an earlier step failed.
                ZeroOut(encryptedSeed);
                ZeroOut(decryptedSeed);
                ZeroOut(seedMSB);
                ZeroOut(seedSignature);
                ZeroOut(hmacSeed);
                ZeroOut(entropy);
                ZeroOut(protectedData);
                ZeroOut(decryptData);
            }
            return sPassword;
        }
        /// <summary>
        /// Clears an array in place and ignores null or empty arrays.
        /// </summary>
        private static void ZeroOut(Array data)
        {
            if (data != null && data.Length > 0)
            {
                Array.Clear(data, 0, data.Length);
            }
        }
        /// <summary>
        /// Reads the whole file at once; the length is cast to int, so files must be under 2 GB. A
        /// missing file or a read failure becomes a new plain Exception that carries only the
        /// original message.
        /// </summary>
        private static byte[] GetDataFromFile(string path)
        {
            byte[] returnByte = null;
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            returnByte = br.ReadBytes((int)fs.Length);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Error while processing certificate file: " + e.Message);
                }
            }
            else
            {
                throw new Exception("The file path does not exist!");
            }
            return returnByte;
        }

        /// <summary>
        /// Decides whether cert may be added and removes superseded entries as a side effect. The
        /// store lookup by subject name can return near matches, so only entries whose exact CN
        /// equals the new one count. For such an entry from either known issuer, it is removed when
        /// forceReplace is set, or when its thumbprint differs and its NotBefore is earlier;
        /// otherwise adding is refused. A same-CN entry from any other issuer always blocks the
        /// add, e.g. an identical certificate already present without forceReplace yields false.
        /// </summary>
        private static bool CanAddCertificateToStore(StoreLocation storeLocation, StoreName storeName, X509Certificate2 cert, bool forceReplace)
        {
            bool addCertificateToStore = true;

            string strCN = GetCNfromDN(cert.SubjectName);
            X509Certificate2Collection storecollection = GetCertificatesFromStore(storeLocation, storeName,
                X509FindType.FindBySubjectName, strCN);
            if (storecollection != null && storecollection.Count > 0)
            {
                X509Certificate2Enumerator x509ceCurrent = storecollection.GetEnumerator();
                while (x509ceCurrent.MoveNext())
                {
                    X509Certificate2 storecert = (X509Certificate2)x509ceCurrent.Current;
                    if (GetCNfromDN(storecert.SubjectName) == strCN)
                    {
                        if ((storecert.Issuer == TORLALIO_ROOT_ISSUER) || (storecert.Issuer == TORLALIO_ENTITY_ISSUER))
                        {
                            if (forceReplace || ((storecert.Thumbprint != cert.Thumbprint) && storecert.NotBefore < cert.NotBefore))
                            {
                                RemoveCertificateToStore(storeLocation, storeName, storecert);
                            }
                            else
                            {
                                addCertificateToStore = false;
                            }
                        }
                        else
                        {
                            addCertificateToStore = false;
                        }
                    }
                }
            }
            return addCertificateToStore;
        }

        /// <summary>
        /// Opens the store read-only and returns matches including invalid certificates (validOnly
        /// is false); the store is closed even if Find throws.
        /// </summary>
        public static X509Certificate2Collection GetCertificatesFromStore(StoreLocation storeLocation, StoreName storeName,
            X509FindType findType, string findValue)
        {
            X509Certificate2Collection storecollection = null;
            X509Store store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                storecollection = store.Certificates.Find(findType, findValue, false);
            }
            finally
            {
                store.Close();
            }
            return storecollection;
        }

        /// <summary>
        /// Takes the text after the first '=' of each comma-separated part that starts with "CN".
        /// If several parts match, the last one wins, and null is returned when none match, e.g.
        /// "CN=svc, O=Org" gives "svc". Commas inside quoted values are split like any other comma.
        /// </summary>
        public static string GetCNfromDN(X500DistinguishedName dn)
        {
            string sCN = null;
            string[] split = dn.Name.Split(',');
            if (split != null)
            {
                for (int j = 0; j < split.Length; j++)
                {
                    string strTrim = split[j].Trim();
                    if (strTrim.StartsWith("CN", StringComparison.Ordinal))
                    {
                        int ieq = strTrim.IndexOf("=", StringComparison.Ordinal);
                        sCN = strTrim.Substring(ieq + 1).Trim();
                    }
                }
            }
            return sCN;
        }

        /// <summary>
        /// Returns the certificate's CN, or an empty string when either store name fails to parse,
        /// in which case nothing is loaded. The CN is returned whether or not the certificate was
        /// actually added.
        /// </summary>
        public static string ImportCertificateToStore(string fileName, SecureString psw,
            string strStoreLocation, string strStoreName, bool forceReplace)
        {
            Object sL = ParseEnum(typeof(StoreLocation), strStoreLocation);
            Object sN = ParseEnum(typeof(StoreName), strStoreName);
            string strCN = string.Empty;
            if (sL != null && sN != null)
            {
                StoreLocation storeLocation = (StoreLocation)sL;
                StoreName storeName = (StoreName)sN;
                // PersistKeySet keeps the imported private key after the object is disposed;
                // MachineKeySet stores it in the machine key set to match a LocalMachine store.
                X509KeyStorageFlags flags = X509KeyStorageFlags.PersistKeySet;
                if (storeLocation == StoreLocation.LocalMachine)
                {
                    flags |= X509KeyStorageFlags.MachineKeySet;
                }
                using (X509Certificate2 cert = new X509Certificate2(fileName, psw, flags))
                {
                    strCN = GetCNfromDN(cert.SubjectName);
                    if (CanAddCertificateToStore(storeLocation, storeName, cert, forceReplace))
                    {
                        X509Store store = new X509Store(storeName, storeLocation);
                        try
                        {
                            store.Open(OpenFlags.ReadWrite);
                            store.Add(cert);
                        }
                        finally
                        {
                            store.Close();
                        }
                    }
                }
            }
            return strCN;
        }

        // Check if customer cert is avilable in system
        public static bool IsCustomerCertificateInStore(StoreLocation storeLocation, StoreName storeName, string commonName)
        {
            // Becomes true when any found certificate has exactly this CN and an issuer other than
            // both known issuers; same-CN certificates from the known issuers are ignored.
            bool isCustomerCertInStore = false;
            X509Store store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection storecollection = store.Certificates.Find(X509FindType.FindBySubjectName, commonName, false);
                if (storecollection != null && storecollection.Count > 0)
                {
                    X509Certificate2Enumerator x509ceCurrent = storecollection.GetEnumerator();
                    while (x509ceCurrent.MoveNext())
                    {
                        X509Certificate2 storecert = (X509Certificate2)x509ceCurrent.Current;
                        if (GetCNfromDN(storecert.SubjectName) == commonName
                            && storecert.Issuer != TORLALIO_ROOT_ISSUER && storecert.Issuer != TORLALIO_ENTITY_ISSUER)
                        {
                            isCustomerCertInStore = true;
                        }
                    }
                }
            }
            finally
            {
                store.Close();
            }
            return isCustomerCertInStore;
        }


        /// <summary>
        /// Logs any failure to the console and rethrows it, so a store that cannot be opened
        /// reaches the caller instead of yielding false.
        /// </summary>
        public static bool IsCertificateInStore(StoreLocation storeLocation, StoreName storeName,
            X509FindType findType, string findValue)
        {
            bool found = false;
            X509Store store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                found = store.Certificates.Find(findType, findValue, false).Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("==IsCertificateInStore==" + ex.Message);
                throw;
                
            }
            finally
            {
                store.Close();
            }
            return found;
        }

        /// <summary>
        /// Does nothing for a null certificate; otherwise it opens the store read-write for this
        /// one removal.
        /// </summary>
        public static void RemoveCertificateToStore(StoreLocation storeLocation, StoreName storeName, X509Certificate2 cert)
        {
            if (cert != null)
            {
                X509Store store = new X509Store(storeName, storeLocation);
                try
                {
                    store.Open(OpenFlags.ReadWrite);
                    store.Remove(cert);
                }
                finally
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// Compares name case-insensitively with the enum's member names and returns the boxed
        /// value, or null when none match, e.g. "localmachine" gives StoreLocation.LocalMachine.
        /// Numeric strings never match because only names are compared.
        /// </summary>
        public static object ParseEnum(Type T, string name)
        {
            Object enumObj = null;
            string[] names = Enum.GetNames(T);
            foreach (string s in names)
            {
                if (string.Equals(s, name, StringComparison.OrdinalIgnoreCase))
                {
                    enumObj = Enum.Parse(T, s);
                }
            }
            return enumObj;
        }
    }
}
