/*
 * Encrypts cached package files and decrypts them for use through one process-wide instance
 * holding one AES object. Keys are derived per package id by folding the UTF-16 bytes of the
 * configured key plus the id into 16 bytes, and the same bytes serve as the IV. Downloader writes
 * through CreateEncryptStream. Decrypt later reads the cache file and either writes the plain
 * bytes into a per-group folder under Storage or returns them in memory, and ClearTemporary
 * removes that folder.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonConfigFiles;
using System.Globalization;

namespace Pritatro.Common.RMServer
{
    class PackageCrypto : IDisposable
    {
        static PackageCrypto instant;
       
        private SymmetricAlgorithm cmCrypto;
        private const int keySize = 128; // 128-bit for AES
        private PackageCrypto()
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] crytoKey = encoding.GetBytes(Configuration.CrytoKey);

            // Nothing changes the AES object's mode or padding, so the library defaults (CBC with
            // PKCS7) apply to both directions.
            cmCrypto = Aes.Create();
        }

        static PackageCrypto()
        {
            instant = new PackageCrypto();
        }

        public static PackageCrypto Instance
        {
            get { return instant; }
        }

        /// <summary>
        /// JavaModule need not encrypt file
        /// <para>.Netmodule will encrypts temporary file, because task has contain some sensitive data</para>
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] EncryptData(byte[] source)
        {
            return source;
        }

	    /// <summary>
        /// encrupte as per the packacge id
        /// </summary>
        public Stream CreateEncryptStream(string id, Stream ouput)
        {
            // Key and IV both come from the id, so the decrypting side must pass the same string
            // as packageId.
            var key = GetKey(id);

            // Disposing the returned stream writes the final padded block and, by default, also
            // disposes ouput.
            return new CryptoStream(ouput, cmCrypto.CreateEncryptor(key, key), CryptoStreamMode.Write);
        }

		public byte[] Decrypt(string groupId, string packageId, string cacheCode, bool NeedPersistent, AppConfiguration appConfiguration, ICommonLog logger)
        {
            FileStream encryptedFile = null;
            try
            {
                string filePath = Path.Combine(Configuration.Storage, Downloader.GetCacheFilePath(packageId, cacheCode));
                // Plain copies go to Storage\groupId\packageId, where ClearTemporary removes them
                // together for the group.
                string decryptoinFilePath = Path.Combine(Configuration.Storage, groupId, packageId);
                var dirPath = Path.Combine(Configuration.Storage, groupId);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                var key = GetKey(packageId);

                // FileShare.ReadWrite lets other handles stay open on the cache file. While this
                // one is open, CacheStrategy's exclusive open fails, so the file is not cleared
                // mid-read.
                encryptedFile = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using (CryptoStream cs = new CryptoStream(encryptedFile, cmCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read))
                {
                    // From here the CryptoStream owns the file stream and closes it. Nulling the
                    // variable keeps the catch block from disposing it again.
                    encryptedFile = null;
                    // When persisted, the plain file is written, overwriting any earlier copy, and
                    // the method returns null. Otherwise the bytes are returned and nothing is
                    // written to disk.
                    if (NeedPersistent)
                    {
                        using (FileStream decryptedFile = new FileStream(decryptoinFilePath, FileMode.Create))
                        {
                            byte[] datas = new byte[40960];
                            int l;
                            while ((l = cs.Read(datas, 0, datas.Length)) > 0)
                            {
                                decryptedFile.Write(datas, 0, l);
                            }
                        }
                    }
                    else
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] datas = new byte[40960];
                            int l;
                            while ((l = cs.Read(datas, 0, datas.Length)) > 0)
                            {
                                ms.Write(datas, 0, l);
                            }

                            return ms.ToArray();
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                // Disposes only when the failure came before the CryptoStream took ownership of
                // the file stream.
                encryptedFile?.Dispose();
                logger.Loging(string.Format(CultureInfo.InvariantCulture, "Decrypt package [{0}] for group [{1}] failure [{2}]", packageId, groupId, ex.Message), LogLevel.ERROR);
                throw;
            }
        }

        /// <summary>
        /// Each byte i of the UTF-16 text is added modulo 256 into key[i % 16], so bytes 0, 16 and
        /// 32 all sum into key[0]. The 16-byte result means AES-128, and equal ids always give
        /// equal keys.
        /// </summary>
        private byte[] GetKey(string id)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] tmpKey = encoding.GetBytes(Configuration.CrytoKey + "-" + id);
            byte[] key;
            int len = 128/8;
            key = new byte[len];
            key.Initialize();
            for (int i = 0; i < tmpKey.Length; i++)
            {
                key[i % len] = (byte)((key[i % len] + tmpKey[i]) & 0xff);
            }

            return key;
        }

        public void ClearTemporary(string groupId, ICommonLog logger)
        {
            // Deletes the files one by one, logging each failure, then removes the folder
            // recursively. No exception reaches the caller.
            try
            {
                var dirPath = Path.Combine(Configuration.Storage, groupId);
                if (!Directory.Exists(dirPath))
                    return;

                foreach (var filePath in Directory.GetFiles(dirPath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        logger.Loging(string.Format(CultureInfo.InvariantCulture, "Delete temporary file [{0}] failure [{1}]", filePath, ex.Message), LogLevel.ERROR);
                    }
                }

                try
                {
                    // The recursive delete also removes subfolders and any file the first pass
                    // could not delete, if it can be deleted now.
                    Directory.Delete(dirPath, true);
                }
                catch (Exception ex)
                {
                    logger.Loging(string.Format(CultureInfo.InvariantCulture, "Delete temporary folder [{0}] failure [{1}]", groupId, ex.Message), LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                logger.Loging(ex);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Releases the shared AES object that every encrypt and decrypt call uses.
            if (cmCrypto != null)
            {
                cmCrypto.Dispose();
            }
        }

        #endregion
    }
}
