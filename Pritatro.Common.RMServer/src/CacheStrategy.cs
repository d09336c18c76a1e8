/*
 * Decides whether one cached file should be deleted, using the free disk space and the clock
 * sampled once when the strategy is built. TryClearFile skips files whose name ItemsInUse tracks
 * and files it cannot open exclusively. It then finds the size band the file falls into and
 * deletes the file if free space is at or below that band's capacity or its last access is older
 * than that band's time limit.
 */
using System;
using System.IO;
using Pritatro.Common.CommonConfigFiles;

namespace Pritatro.Common.RMServer
{
    class CacheStrategy
    {
        long availableFreeSpace;

        DateTime currentTime;
        public CacheStrategy(string storage)
        {
            // Free space and time are snapshots, so deletions made through this same instance do
            // not raise availableFreeSpace for later files.
            DriveInfo drive = new DriveInfo(Path.GetPathRoot(storage));
            availableFreeSpace = drive.AvailableFreeSpace;
            currentTime = DateTime.Now;
        }

        public void TryClearFile(FileInfo fileInfo, AppConfiguration appConfiguration)
        {
            if (IsFileInUse(fileInfo))
            {
                return;
            }

            var needDelete = false;
            long previous = 0;
            // Thresholds act as ascending size bands, and a file matches the first entry whose
            // Size is at least its length and above the previous Size. With sizes 10 and 100, a
            // 50-byte file skips the first band and matches the second. A file larger than every
            // Size matches none and is kept, and a zero-length file never satisfies the length
            // above previous test.
            foreach (var one in appConfiguration.CacheThresholds)
            {
                if (fileInfo.Length > previous && fileInfo.Length <= one.Size)
                {
                    if (availableFreeSpace <= one.DiskCapacity || (currentTime - fileInfo.LastAccessTime) > one.Time)
                    {
                        needDelete = true;
                    }

                    break;
                }

                previous = one.Size;
            }

            if (needDelete)
            {
                File.Delete(fileInfo.FullName);
            }
        }

        static bool IsFileInUse(FileInfo file)
        {
            if (ItemsInUse.Instance.Exist(file.Name))
            {
                return true;
            }

            try
            {
                // Opening read-write with FileShare.None throws IOException while any other handle
                // is open, and that case counts as in use.
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {

                }
            }
            catch (IOException)
            {
                return true;
            }

            return false;
        }
    }
}
