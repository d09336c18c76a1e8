/*
 * Deduplicates concurrent downloads of the same file id. The first caller for an id registers a
 * DownloadItemResult, runs Downloader.Process and records Success. Later callers block on that
 * entry's event until the first one finishes, then read the same Success. Entries sit in one
 * dictionary under one lock and are removed, signaled and disposed as soon as the download ends,
 * so a later request starts afresh and Downloader serves it from the cache file when one exists.
 */
using System;
using System.Collections.Generic;

using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;

namespace Pritatro.Common.RMServer
{
    public class DownloadItems
    {
        private readonly ChannelManagement _channelManager;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;
        public DownloadItems(ChannelManagement channelManager
            , AppConfiguration appConfiguration
            , ICommonLog logger)
        {
            this._channelManager = channelManager;
            this._appConfiguration = appConfiguration;
            this._logger = logger;
        }

        readonly Dictionary<string, DownloadItemResult> itemsDownloading = new Dictionary<string, DownloadItemResult>();
        readonly object sync = new object();

        /// <summary>
        /// The check and the insert share one lock, so exactly one concurrent caller per id gets
        /// isNew = true.
        /// </summary>
        private DownloadItemResult Add(string id, out bool isNew)
        {
            lock (sync)
            {
                if (!itemsDownloading.ContainsKey(id))
                {
                    var ditem = new DownloadItemResult();
                    itemsDownloading.Add(id, ditem);
                    isNew = true;
                    return ditem;
                }

                isNew = false;
                return itemsDownloading[id];
            }
        }

        private void Remove(string id)
        {
            // Removing the entry before Set means a caller arriving after this point creates a new
            // entry instead of waiting on a handle about to be disposed. Exceptions here are
            // logged, not thrown.
            lock (sync)
            {
                if (itemsDownloading.ContainsKey(id))
                {
                    try
                    {
                        var ditem = itemsDownloading[id];
                        itemsDownloading.Remove(id);
                        ditem.WaitHandle.Set();
                        ditem.WaitHandle.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.Loging(ex);
                    }
                }
            }
        }

        public bool Download(string id, string cacheCode)
        {
            bool isNew;
            var isDownloaded = Add(id, out isNew);
            if (isNew)
            {
                try
                {
                    // If Process throws, Success stays false and the exception reaches this caller
                    // after the finally block has released the waiters.
                    isDownloaded.Size = Downloader.Process(_channelManager, id, cacheCode, _appConfiguration.ServerInteractRetry, _logger);
                    isDownloaded.Success = isDownloaded.Size != Downloader.DOWNLOAD_FAILED;
                }
                finally
                {
                    // Runs even when Process throws, so waiters are never left blocked.
                    Remove(id);
                }
            }
            else
            {
                try
                {
                    // A waiter that reaches WaitOne after the owner disposed the handle gets
                    // ObjectDisposedException. It is ignored because Success was already set
                    // before disposal.
                    isDownloaded.WaitHandle.WaitOne();
                }
                catch (ObjectDisposedException)
                {
                }
                catch (Exception ex)
                {
                    _logger.Loging(ex);
                }
            }

            // For a waiter this is the Success recorded by the owning caller. Size is not passed
            // back.
            return isDownloaded.Success;
        }
    }
}
