using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CommonEntity;
using Pritatro.DPCommon.CommonCoreInterface;

namespace Pritatro.Common.CommonCore
{
    /// <summary>
    /// The encrypted upload cache files (.pcp) of jobs whose result could not reach the server yet.
    /// The dispatcher's cache recovery reads them back into work items; a path leaves the list once
    /// its result was uploaded or its job ended.
    /// </summary>
    public static class CacheUploadFileList
    {
        private static readonly List<string> cacheFiles = new List<string>();
        private static readonly object listLock = new object();

        public static bool HaveUploadCacheFile()
        {
            lock (listLock)
            {
                return cacheFiles.Count > 0;
            }
        }

        public static bool IsFileInCach(string filePath)
        {
            lock (listLock)
            {
                return cacheFiles.Contains(filePath, StringComparer.OrdinalIgnoreCase);
            }
        }

        public static List<string> GetCacheFileList()
        {
            lock (listLock)
            {
                return new List<string>(cacheFiles);
            }
        }

        public static void AddNewUploadCacheFileNotRemoveWorkList(string filePath)
        {
            lock (listLock)
            {
                if (!cacheFiles.Contains(filePath, StringComparer.OrdinalIgnoreCase))
                {
                    cacheFiles.Add(filePath);
                }
            }
        }

        /// <summary>
        /// Lists the file and takes its work item out of the work item manager: the item comes back
        /// from the file when the cache is recovered.
        /// </summary>
        public static void AddNewUploadCacheFileAndRemoveFromWorkList(string filePath, IWorkObject workItem, IServiceFactory serviceFactory)
        {
            AddNewUploadCacheFileNotRemoveWorkList(filePath);
            serviceFactory.GetWorkItemManager().RemoveWorkItem(workItem);
        }

        public static void RemoveUploadCacheFile(string filePath)
        {
            lock (listLock)
            {
                cacheFiles.RemoveAll(f => string.Equals(f, filePath, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
