/*
 * Keeps a process-wide reference count of item ids in use. Apply adds one reference per item of a
 * group, and Release removes one, dropping an id when its count reaches zero. CacheStrategy uses
 * Exist to skip a cache file whose name is a tracked id. All access goes through one lock, and
 * each Apply must be paired with a Release of the same group for counts to return to zero.
 */
using System.Collections.Generic;

namespace Pritatro.Common.RMServer
{
    class ItemInUse
    {
        /// <summary>
        /// The count starts at one because an entry is created for its first user.
        /// </summary>
        private int referenceCount = 1;
        public ItemInUse(string id)
        {
            Id = id;
            referenceCount = 1;
        }

        public string Id { get; set; }

        public void Ref()
        {
            referenceCount++;
        }

        public void Unref()
        {
            referenceCount--;
        }

        public bool CanDelete
        {
            // True once every reference is released. Apply twice then Release twice takes the
            // count 1, 2, 1, 0.
            get { return referenceCount == 0; }
        }
    }

    class ItemsInUse
    {
        static ItemsInUse instance;
        public static ItemsInUse Instance
        {
            get { return instance; }
        }

        Dictionary<string, ItemInUse> referenceItems = new Dictionary<string, ItemInUse>();
        private object sync = new object();

        private ItemsInUse()
        {
        }

        static ItemsInUse()
        {
            instance = new ItemsInUse();
        }

        public void Apply(Group workGroup)
        {
            lock(sync)
            {
                foreach(var item in workGroup.Items)
                {
                    // Duplicate ids within one group add one reference each, so Release must see
                    // the same list to balance them.
                    if(referenceItems.ContainsKey(item.Id))
                    {
                        referenceItems[item.Id].Ref();
                    }
                    else
                    {
                        referenceItems.Add(item.Id, new ItemInUse(item.Id));
                    }
                }
            }
        }

        public void Release(Group workGroup)
        {
            lock (sync)
            {
                foreach (var item in workGroup.Items)
                {
                    // Ids that were never applied are skipped instead of being counted down.
                    if (referenceItems.ContainsKey(item.Id))
                    {
                        var itemInUse = referenceItems[item.Id];                        
                        itemInUse.Unref();

                        if (itemInUse.CanDelete)
                        {
                            referenceItems.Remove(itemInUse.Id);
                        }
                    }
                }
            }
        }

        public bool Exist(string id)
        {
            lock (sync)
            {
                // The match is on the exact id string and is case-sensitive.
                return referenceItems.ContainsKey(id);
            }
        }
    }
}
