/*
 * Resolves the folders the executor writes to and keeps a job backup folder bounded. Both folder
 * properties prefer Globals.LogPath when it names an existing directory, and otherwise fall back
 * to fixed paths under the machine-wide application data folder. The Create methods only ever
 * create those fallback paths. InitBackupFolder prunes the Backup subfolder, the same folder that
 * GetBackupFilePath in ExecutorUtility builds paths into.
 */
using System;
using System.IO;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;

namespace Pritatro.Executor.CommonUtility
{
    public class EnvironmentHelper
    {
        /// <summary>
        /// Fixed at type initialisation, while the property below may return Globals.LogPath
        /// instead.
        /// </summary>
        static readonly string cruncherFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Pritatro\\CommonCPS\\RM Job Processor";
        public static string CruncherFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(Globals.LogPath) && Directory.Exists(Globals.LogPath))
                {
                    return Globals.LogPath;
                }
                return cruncherFolder;
            }
        }

        /// <summary>
        /// Computed once when the type is first used, so the folder name read from AppConfiguration
        /// at that moment is kept for the life of the process.
        /// </summary>
        static readonly string proxyFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Pritatro\\CommonCPS\\" + AppConfiguration.Instance.GetDpFolderName;
        public static string ProxyFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(Globals.LogPath) && Directory.Exists(Globals.LogPath))
                {
                    return Globals.LogPath;
                }
                else
                {
                    return proxyFolder;
                }
            }
        }

        /// <summary>
        /// Creates the fallback path even when CruncherFolder currently resolves to
        /// Globals.LogPath.
        /// </summary>
        public static void CreateCruncherFolder()
        {
            if (!Directory.Exists(cruncherFolder))
            {
                Directory.CreateDirectory(cruncherFolder);
            }
        }

        public static void CreateProxyFolder()
        {
            if (!Directory.Exists(proxyFolder))
            {
                Directory.CreateDirectory(proxyFolder);
            }
        }

        /// <summary>
        /// Creates dataFolder\Backup if it is missing and returns. Otherwise, when the folder holds
        /// more than 300 files, it keeps only the 50 newest. Example: with 320 files, they are
        /// sorted by LastWriteTime and the first 270 deleted; exactly 300 files are left alone. Any
        /// exception, including one from a single delete, is logged and ends the pruning.
        /// </summary>
        public static void InitBackupFolder(string dataFolder, ICommonLog logger)
        {
            string backupFolderPath = Path.Combine(dataFolder, "Backup");
            try
            {
                if (!Directory.Exists(backupFolderPath))
                {
                    Directory.CreateDirectory(backupFolderPath);
                    return;
                }

                DirectoryInfo backupFolder = new DirectoryInfo(backupFolderPath);
                FileInfo[] files = backupFolder.GetFiles();
                // Sort the files based on LastWriteTime numeral
                if (files.Length > 300)
                {
                    DateTime[] refTimeList = new DateTime[files.Length];
                    for (int i = 0; i < files.Length; i++)
                    {
                        refTimeList[i] = files[i].LastWriteTime;
                    }
                    // Sorts the files array in step with its timestamp keys, oldest first.
                    Array.Sort(refTimeList, files);

                    for (int j = 0; j < (files.Length - 50); j++)
                    {
                        File.Delete(files[j].FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Loging(ex);
            }
        }
    }
}
