/*
 * Reads whole files into memory and clears the cache directory from time to time. ClearCache is
 * throttled by a static timestamp shared by all callers: it runs at most once per
 * CacheClearInterval. It lets a CacheStrategy built on Configuration.Storage decide, file by file,
 * what to remove, and it logs failures instead of throwing them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;

namespace Pritatro.Common.RMServer
{
    internal static class Storage
    {

        public static bool Load(string fileName, out byte[] data, ICommonLog logger)
        {
            byte[] buffer = null;

            try
            {
                using (BinaryReader reader = new BinaryReader(new FileStream(fileName, FileMode.Open)))
                {
                    // The length is cast to int because ReadBytes takes an int count.
                    buffer = reader.ReadBytes((int)reader.BaseStream.Length);
                }

                data = buffer;

                return true;
            }
            catch (Exception e)
            {
                // Failures are logged and rethrown, so callers see an exception and never a false
                // result.
                Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.EXCEPTION, e.Message);
                logger.Loging(e.Message, LogLevel.L5);
                throw;
            }
        }

        /// <summary>
        /// Starting at DateTime.MinValue makes the first call in the process clear the cache.
        /// </summary>
        private static DateTime lastTimeClearCache = DateTime.MinValue;
        
        public static void ClearCache(string directory, AppConfiguration appConfiguration, ICommonLog logger)
        {
            try
            {
                DateTime current = DateTime.Now;

                //Optimized cache time interval judgement by the configuration of "CacheClearInterval"
                if ((current - lastTimeClearCache) < appConfiguration.CacheClearInterval)
                {
                    // e.g. with a 10-minute interval, a call 4 minutes after the last clear
                    // returns here without touching the directory.
                    logger.Loging("[Storage] not longer enough to clear cache", LogLevel.L2);
                    return;
                }

                // The time is stored before the files are cleared, so a clear that fails still
                // blocks further attempts for one interval.
                lastTimeClearCache = current;

                logger.Loging("[Storage] Clear cache files", LogLevel.L2);
                string[] files = Directory.GetFiles(directory);

                CacheStrategy strategy = new CacheStrategy(Configuration.Storage);

                foreach (string file in files)
                {
                    try
                    {
                        FileInfo info = new FileInfo(file);


                        strategy.TryClearFile(info, appConfiguration);
                    }
                    catch (Exception e)
                    {
                        // A failure on one file is logged and the loop moves on to the next.
                        logger.Loging(string.Format(CultureInfo.InvariantCulture,
                            "[Storage] Clear cache file failure [{0}]",
                            e.Message), LogLevel.L5);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Loging( e.Message, LogLevel.L5);
            }
        }
    }
}
