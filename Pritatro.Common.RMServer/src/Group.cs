/*
 * A mutable holder for a set of Items with an id, a storage tag and a status. ItemsInUse walks
 * Items to add and drop references while the group is in use.
 */
using System;
using System.Collections.Generic;

namespace Pritatro.Common.RMServer
{
    class Group
    {
        private string id;
        private string storage;
        private DateTime timeStamp;
        private Status status;

        private List<Item> items;

        public Group()
        {
            this.id = string.Empty;
            this.storage = string.Empty;
            // TimeStamp has no setter, so it stays the creation time.
            this.timeStamp = DateTime.Now;
            this.status = Status.Empty;
            this.items = new List<Item>();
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
        /// To indentify which module apply this group
        /// </summary>
        public string Storage
        {
            get { return storage; }
            set { storage = value; }
        }

        /// <summary>
        /// Status of group
        /// </summary>
        public Status Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
        }

        /// <summary>
        /// Returns the live list, and callers add to it directly.
        /// </summary>
        public List<Item> Items
        {
            get { return items; }
        }
    }
}
