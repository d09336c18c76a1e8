/*
 * Ensures an RM file is in the local cache in encrypted form and returns its size. Process returns
 * at once when the cache file exists. Otherwise it opens an RM channel and retries failures up to
 * serverInteractRetry extra times, and its finally block closes the channel. Download checks the
 * server's cache code, streams the content in slices through PackageCrypto's encrypt stream into a
 * temp file in Storage, then moves that file to the path from GetCacheFilePath.
 */
using System;
using System.Globalization;
using System.IO;
using Pritatro.Common.CommonLog;

namespace Pritatro.Common.RMServer
{
    class TaskParameter
    {
        public TaskManager TaskManager { get; set; }
    }

    public class Downloader
    {
        public const int DOWNLOAD_FAILED = -1;
        public static int Process(ChannelManagement channelManager, string id, string cacheCode, int serverInteractRetry, ICommonLog logger)
        {
            Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.INFORMATION, "[DOWNLOAD] ");
            Pritatro.DPCommon.JobServiceAccessor.RMClient channelProxy = null;
            try
            {
                var filePath = GetCacheFilePath(id, cacheCode);
                if (File.Exists(filePath))
                {
                    try
                    {
                        var fileInfo = new FileInfo(filePath);
                        // Touching LastAccessTime keeps CacheStrategy's age check from treating a
                        // file still being served as stale. A failure here is ignored because the
                        // file is still usable.
                        fileInfo.LastAccessTime = DateTime.Now;
                    }
                    catch (Exception)
                    {
                    }
                    return (int)new FileInfo(filePath).Length;
                }

                logger.Loging(string.Format(CultureInfo.InvariantCulture, "[Downloader] Downloading file [{0}]", id), LogLevel.INFORMATION);

				// The counter only advances in catch, so there are up to serverInteractRetry + 1
				// attempts. With retry 2, attempts 0 and 1 are logged and retried, and the failure
				// of attempt 2 is rethrown.
				for (int i = 0; ; )
                {
                    try
                    {
                        channelProxy = channelManager.OpenChannel(Pritatro.Common.CommonEntity.ChannelType.RM, "", "", "", 0, true, "");
                        if (channelProxy == null)
                        {
                            logger.Loging("[Downloader] No available channel", LogLevel.INFORMATION);
                            // A missing channel is not retried; the call ends with
                            // DOWNLOAD_FAILED.
                            return DOWNLOAD_FAILED;
                        }

                        return Download(channelProxy.Methods, id, cacheCode);
                    }
                    catch
                    {
                        logger.Loging(string.Format(CultureInfo.InvariantCulture, "[Downloader] Download file [{0}] failure, retry [{1}]", id, i), LogLevel.INFORMATION);
                        if (i >= serverInteractRetry)
                        {
                            throw;
                        }

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure that leaves the loop, including the last retry, is logged and
                // rethrown, so callers see an exception rather than DOWNLOAD_FAILED.
                logger.Loging(ex.Message, LogLevel.ERROR);
                throw;
            }
            finally
            {
                // Close errors are logged and swallowed so they do not replace the result or the
                // original exception.
                try
                {
                    if (channelProxy != null)
                    {
                        channelManager.CloseChannel(channelProxy);
                    }
                }
                catch (Exception ex)
                {
                    logger.Loging(ex);
                }
            }
        }

        private static int Download(Pritatro.CommonCPS.Server.JobServerContract.IJobServer jobService, string id, string cacheCode)
        {

            // new Guid throws FormatException when id is not a GUID string. Inside Process, that
            // counts as a failed attempt and is retried.
            var rmFile = jobService.GetFile(new Guid(id));


            if (rmFile.CacheCode != cacheCode)
            {
                throw new Exception("[Downloader]: CacheCode mismatch for File: " + id);
            }

            // Writing under a random name and moving at the end keeps a partly written file from
            // ever appearing at the cache path that Process checks.
            var tempPath = Path.Combine(Configuration.Storage, Guid.NewGuid().ToString());

            using (var outputStream = new System.IO.FileStream(tempPath, System.IO.FileMode.Create))
            {
				using (System.IO.Stream cryptoStream = PackageCrypto.Instance.CreateEncryptStream(id, outputStream))
                {
                    int maxLength = 40960;
                    int startPosition = 0;

                    // Reads slices of up to 40960 bytes and advances by the count actually
                    // returned. A 100000-byte file takes 40960, 40960 and 18080 bytes. A null
                    // Length makes the comparison false, so no slice is read.
                    while (startPosition < rmFile.Length)
                    {
						var rmfile = jobService.GetFileContentEnhancement(rmFile, startPosition, maxLength);

						if (rmfile.Length > 0)
                        {
                            cryptoStream.Write(rmfile, 0, rmfile.Length);
                            startPosition += rmfile.Length;
                        }
                        else
                        {
							// An empty slice before the end aborts, because without it the loop
							// would never advance.
							throw new Exception("[Downloader] Return 0 byte from GetFileContentEnhancement");
						}
                    }
                }
            }

            // File.Move throws when the target already exists. Within one process, DownloadItems
            // keeps a second download of the same id from running at the same time.
            File.Move(tempPath, GetCacheFilePath(id, cacheCode));

            return rmFile.Length ?? DOWNLOAD_FAILED;
        }

		/// <summary>
		/// The cache path is Storage\id, or Storage\id_cacheCode when a cache code is given, so
		/// each cache code of an id gets its own file.
		/// </summary>
		public static string GetCacheFilePath(string id, string cacheCode)
        {
            var filePath = Path.Combine(Configuration.Storage, id);
            if (!string.IsNullOrEmpty(cacheCode))
            {
                filePath = filePath + "_" + cacheCode;
            }

            return filePath;
        }
    }
}
