/*
 * Lets one thread block on a (session, serial number) key until another thread signals it, and
 * hands the waiter the Guid recorded when the key was armed. Hold creates the entry with a
 * single-slot semaphore and takes the slot. Wait claims the entry and blocks on that semaphore,
 * and Release returns the slot so that Wait can finish and remove the entry. All dictionary access
 * goes through one static lock, but Wait blocks outside it so that Release can run.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pritatro.DPCommon.CommonUtility
{
    public sealed class HoldOnHelper
    {
        /// <summary>
        /// Keys compare by value through IdenticalKeyComparer, so two IdenticalKey objects with the
        /// same session and serial number find the same entry.
        /// </summary>
        private static readonly Dictionary<IdenticalKey, Flags> hold = null;
        private static readonly object syncLock = new object();
        private const int RES_CNT = 1;

        private HoldOnHelper()
        {
        }

        static HoldOnHelper()
        {
            if (hold == null)
            {
                lock (syncLock)
                    {
                    if (hold == null)
                    {
                        hold = new Dictionary<IdenticalKey, Flags>(new IdenticalKeyComparer());
                    }
                }
            }
        }

        /// <summary>
        /// An existing key keeps its semaphore and its first Guid; a second Hold does not replace
        /// them.
        /// </summary>
        static void Add(IdenticalKey key, Guid guiItemGuid)
        {
            if (!hold.ContainsKey(key))
            {
                hold.Add(key, new Flags{Content = new SemaphoreSlim(RES_CNT),IsGotten = false, GuiItemGuid = guiItemGuid});
            }
        }

        static void Remove(IdenticalKey key)
        {
            if (hold.ContainsKey(key))
            {
                hold.Remove(key);
            }
        }

        static Flags GetValueByKey(IdenticalKey key)
        {
            Flags flags = null;

            hold.TryGetValue(key, out flags);

            return flags;
        }

        public static void Hold(IdenticalKey key, Guid guiItemGuid)
        {
            lock (syncLock)
            {
                Add(key,guiItemGuid);
                var currentSemaphoreSlim = GetValueByKey(key).Content;

                // The slot is taken only if it is free, so a repeated Hold never blocks while
                // holding the lock.
                if (currentSemaphoreSlim != null && currentSemaphoreSlim.CurrentCount == RES_CNT)
                {
                    currentSemaphoreSlim.Wait();
                }
            }
        }

        public static Guid Wait(IdenticalKey key)
        {
            Flags flags = null;
            lock (syncLock)
            {
                flags = GetValueByKey(key);

                // Only one Wait is allowed per entry: a second Wait on the same key, or a Wait
                // with no prior Hold, throws.
                if (flags != null && !flags.IsGotten)
                {
                    flags.IsGotten = true;
                }
                else
                {
                    throw new Exception("Can not find the Gui Item.");
                }
            }

            // Blocking happens outside the lock; holding it here would stop Release from ever
            // getting in.
            flags.Content.Wait();

            lock (syncLock)
            {
                // The entry is removed only if it is still the one waited on, so an entry created
                // by a later Hold after Dispose is not dropped.
                if (GetValueByKey(key) == flags)
                {
                    Remove(key);
                }
            }

            return flags.GuiItemGuid;

        }

        public static void Release(IdenticalKey key)
        {
            lock (syncLock)
            {
                var flags = GetValueByKey(key);
                if (flags != null)
                {
                    var currentSemaphoreSlim = flags.Content;

                    // Releases only when the slot is taken, which keeps the count at most 1; a
                    // Release before any Hold finds no entry and does nothing.
                    if (currentSemaphoreSlim != null && currentSemaphoreSlim.CurrentCount == 0)
                    {
                        currentSemaphoreSlim.Release();    
                    }
                }
            }
        }

        public static void Dispose()
        {
            lock (syncLock)
            {
                // Clears every entry without releasing any semaphore, so a later Release on a
                // cleared key finds nothing to signal.
                hold.Clear();
            }
        }

        public static int CurrentResourceCount
        {
            get
            {
                return hold.Count;
            }
        }


    }

    /// <summary>
    /// Per-key state: the semaphore, whether a Wait has claimed the entry, and the Guid given at
    /// Hold.
    /// </summary>
    class Flags
    {
        public SemaphoreSlim Content { get; set; }
        public bool IsGotten { get; set; }
        public Guid GuiItemGuid { get; set; }
    }
}
