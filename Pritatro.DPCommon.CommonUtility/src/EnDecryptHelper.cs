/*
 * Encrypts every file of a folder into a second folder, and decrypts such a folder or a single
 * file back, streaming the bytes through wrappers from EnDecryptStreamHelper keyed by a
 * caller-supplied id. A file is copied only when its source was written at or after the target, so
 * repeated runs rewrite only changed files. Each written file is then passed to
 * SerializationHelper.SetFilePermission. The shared instance is created on first read of Instance.
 */
using Pritatro.Common.CommonLib;
using System;
using System.Globalization;
using System.IO;

namespace Pritatro.DPCommon.CommonUtility
{
    public class EnDecryptHelper
    {
        private static EnDecryptHelper instance;
        private EnDecryptHelper()
        {

        }

        public static EnDecryptHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EnDecryptHelper();
                }

                return instance;
            }
        }

        private Stream CreateEncryptStream(string id, Stream source)
        {
            return EnDecryptStreamHelper.Instance.CreateEncryptStream(id, source);
        }

        private Stream CreateDecryptStream(string id, Stream source)
        {
            return EnDecryptStreamHelper.Instance.CreateDecryptStream(id, source);
        }

        /// <summary>
        /// Only top-level files are processed, not subfolders. The target folder is created even
        /// when the source folder is missing, and in that case the method returns without writing
        /// anything.
        /// </summary>
        public void EncryptWholeFolder(string itemJobPath, string itemEncryptJobPath, string id)
        {
            if (!Directory.Exists(itemEncryptJobPath))
            {
                Directory.CreateDirectory(itemEncryptJobPath);
            }
            if (!Directory.Exists(itemJobPath))
            {
                return;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(itemJobPath);
            foreach (FileInfo file in directoryInfo.GetFiles())
            {
                string targetFileFullName = Path.Combine(itemEncryptJobPath, file.Name);
                string sourceFileFullName = file.FullName; 

                if (IsSourceNewerThanTarget(sourceFileFullName, targetFileFullName))
                {
                    using (FileStream sourceFileStreamEncrypt = new FileStream(sourceFileFullName, FileMode.Open, FileAccess.Read))
                    {
                        // FileMode.Create truncates an existing target, so a shorter new output
                        // leaves no old bytes behind.
                        using (FileStream targetFileStreamEncrypt = new FileStream(targetFileFullName, FileMode.Create))
                        {
                            // Nested usings dispose the encrypt stream before the target file
                            // stream, so anything the wrapper writes on disposal still reaches the
                            // open file.
                            using (Stream encryptStream = CreateEncryptStream(id, targetFileStreamEncrypt))
                            {
                                byte[] buffer = new byte[1024 * 1024];
                                int bytesRead;
                                // Reads in 1 MB chunks; the loop ends when Read returns 0 at the
                                // end of the source.
                                while ((bytesRead = sourceFileStreamEncrypt.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    encryptStream.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                    }
                    // Permissions are set only after the usings have closed the file.
                    SerializationHelper.SetFilePermission(targetFileFullName);
                }
            }
        }

        /// <summary>
        /// Works like EncryptWholeFolder in reverse, except that a missing encrypted folder throws
        /// instead of returning; the plain folder is created before that check.
        /// </summary>
        public void DecryptTheJobFolder(string itemEncryptJobPath, string itemJobPath, string jobUUID)
        {
            if (!Directory.Exists(itemJobPath))
            {
                Directory.CreateDirectory(itemJobPath);
            }
            if (!Directory.Exists(itemEncryptJobPath))
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Failed in DecryptTheJobFolder. No folder named {0}.", itemEncryptJobPath));
            }
            
            DirectoryInfo folder = new DirectoryInfo(itemEncryptJobPath);
            foreach (FileInfo file in folder.GetFiles())
            {
                string targetFileFullName = Path.Combine(itemJobPath, file.Name);
                string sourceFileFullName = file.FullName;

                if (IsSourceNewerThanTarget(sourceFileFullName, targetFileFullName))
                {
                    using (FileStream sourceFileStreamDecrypt = new FileStream(sourceFileFullName, FileMode.Open, FileAccess.Read))
                    {
                        // Here the wrapper reads from the encrypted source, and the plain bytes
                        // are written straight to the target in 40 KB chunks.
                        using (Stream decryptStream = CreateDecryptStream(jobUUID, sourceFileStreamDecrypt))
                        {
                            using (FileStream targetFileStreamDecrypt = new FileStream(targetFileFullName, FileMode.Create))
                            {
                                byte[] buffer = new byte[1024 * 40];
                                int bytesRead;
                                while ((bytesRead = decryptStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    targetFileStreamDecrypt.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                    }
                    SerializationHelper.SetFilePermission(targetFileFullName);
                }
            }
        }

        private bool IsSourceNewerThanTarget(string sourceFileFullName, string targetFileFullName)
        {
            FileInfo fileinfoSource = new FileInfo(sourceFileFullName);
            FileInfo fileinfoTarget = new FileInfo(targetFileFullName);

            // A missing target reports the earliest file time the system uses, so it always counts
            // as older and the copy runs; equal times also copy.
            if (fileinfoSource.LastWriteTimeUtc.CompareTo(fileinfoTarget.LastWriteTimeUtc) >= 0)
            {
                return true;
            }

            return false;
        }
        

        /// <summary>
        /// Single-file form of the decrypt loop; when the target is newer than the source, it
        /// returns without writing.
        /// </summary>
        public void DecryptFileToFile(string sourcePath, string targetPath, string jobUUID)
        {
            if(!IsSourceNewerThanTarget(sourcePath, targetPath))
            {
                return;
            }
            using (FileStream FileStreamSource = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
            {
                using (Stream decryptStream = CreateDecryptStream(jobUUID, FileStreamSource))
                {
                    using (FileStream FileStreamTarget = new FileStream(targetPath, FileMode.Create))
                    {
                        byte[] buffer = new byte[1024 * 40];
                        int bytesRead;
                        while ((bytesRead = decryptStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            FileStreamTarget.Write(buffer, 0, bytesRead);
                        }
                    }
                }
            }
            SerializationHelper.SetFilePermission(targetPath);
        }

    }
}
