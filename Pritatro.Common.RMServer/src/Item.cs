/*
 * Describes one package in a group: its id, owning group id, size, cache code and whether its
 * decrypted form is to be kept on disk. Changing Status updates TimeStamp, so TimeStamp records
 * the last real status change rather than the creation time.
 */
using System;

namespace Pritatro.Common.RMServer
{
    class Item
    {
        private string id;
        private string groupId;
        private int size;
        private DateTime timeStamp;
        private Status status;
        private string flag;
        private bool needPersistent;


        public Item()
        {
            this.id = string.Empty;
            this.groupId = string.Empty;
            this.size = 0;
            // The cache code is held in the flag field and starts as an empty string.
            // Downloader.GetCacheFilePath adds no suffix for an empty code.
            this.flag = string.Empty;
            this.timeStamp = DateTime.Now;
            this.status = Status.Empty;
        }

        /// <summary>
        /// The unique id
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// To identify the package is batch file or jobpackage
        /// </summary>
        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        /// <summary>
        /// Total storage of the package
        /// </summary>
        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        public Status Status
        {
            get { return status; }
            set
            {
                // Assigning the current status again leaves TimeStamp unchanged, so setting Empty
                // on a new item keeps its creation time.
                if (value != status)
                {
                    status = value;
                    timeStamp = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// 与数据库记录情况尽量保持一致，
        /// 以避免同一个加密文件在内存里被解密多次
        /// </summary>
        public string CacheCode
        {
            get { return flag; }
            set { flag = value; }
        }

        /// <summary>
        /// The constructor does not set this flag, so it starts false.
        /// </summary>
        public bool NeedPersistent
        {
            get { return needPersistent; }
            set { needPersistent = value; }
        }

        /// <summary>
        /// Timestamp of last Operation
        /// </summary>
        public DateTime TimeStamp
        {
            get { return timeStamp; }
        }
    }
}
