namespace CommonUtility
{
    using System;
    using System.IO;
    using System.Collections.Generic;

    /// <summary>
    /// Temporary files go under the common application data folder, in a fixed subfolder.
    /// </summary>
    public static class FileIO
    {
        private const string TEMP_FOLDER_NAME = @"Pritatro\CommonCPS\RM Job Processor";

        public static string CruncherTempFolder
        {
            get
            {
                return TEMP_FOLDER_NAME;
            }
        }

        /// <summary>
        /// Each call creates a GUID-named file; with a null buffer the path is returned but no file
        /// is created.
        /// </summary>
        public static string GerenateTemperaryFile(byte[] dataBuf)
        {
            string filename;
            string tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                TEMP_FOLDER_NAME);
            
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            filename = Path.Combine(tempDir,
                Guid.NewGuid().ToString());

            if (dataBuf != null)
            {
                // OpenOrCreate does not truncate, which matters only if the GUID name already
                // exists.
                using (FileStream fsEncode = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                    fsEncode.Write(dataBuf, 0, dataBuf.Length);
                    fsEncode.Flush();
                    fsEncode.Close();
                }
            }
            return filename;
        }

        public static byte[] ReadFile(string filepath)
        {
            using (FileStream fscrypt = new FileStream(filepath, FileMode.Open, FileAccess.Read))
            {
                byte[] bytecrypt = new byte[fscrypt.Length];

                // A single Read may return fewer bytes than requested, and the returned count is
                // not checked; lengths above int range overflow the cast.
                fscrypt.Read(bytecrypt, 0, (int)fscrypt.Length);
                fscrypt.Close();
                return bytecrypt;
            }
        }

        /// <summary>
        /// Copies the specified directory and optionally all sub directories.
        /// </summary>
        /// <param name="sourceDirName">The source directory name. This can be a relative or fully qualified path.</param>
        /// <param name="destDirName">The destination directory name. This can be a relative or fully qualified path.</param>
        /// <param name="copySubDirs">
        ///    True to copy all the sub directories of the specified directory, False otherwise.
        /// </param>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the directory named sourceDirName.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            //Get an array of all sub directories in this folder.
            DirectoryInfo[] diSub = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo f in files)
            {
                string destFilePath = Path.Combine(destDirName, f.Name);
                // Set the destination file to be overwritten.
                f.CopyTo(destFilePath, true);
            }

            // If copying sub directories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in diSub)
                {
                    string destSubDir = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, destSubDir, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Delete the specified directory and its all children (files and directories) whatsoever.
        /// </summary>
        /// <param name="sourceDirName"></param>
        public static void DeleteDirectoryForcely(string sourceDirName)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // A missing directory is treated as already deleted, with no error.
            if (!dir.Exists)
            {
                return;
            }

            // Boring disk clean up.
            foreach (DirectoryInfo subdir in dir.GetDirectories())
            {
                DeleteDirectoryForcely(subdir.FullName);
            }

            // Get the files in the directory and delete them.
            foreach (FileInfo file in dir.GetFiles())
            {
                // Clears read-only and other attributes, which would otherwise make File.Delete
                // throw.
                File.SetAttributes(file.FullName, FileAttributes.Normal);
                File.Delete(file.FullName);
            }

            // Runs last, since the directory must be empty by now for a non-recursive delete to
            // succeed.
            dir.Delete();
        }
    }
}
