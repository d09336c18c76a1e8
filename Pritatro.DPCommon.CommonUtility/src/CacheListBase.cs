/*
 * Keeps one process-wide list for each element type, created lazily by GetInstance, and wraps
 * adding, removing, lookup and clearing in a lock on a shared static object. Callers fetch the
 * instance first, and every helper method then acts on that same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Pritatro.DPCommon.CommonUtility
{
    public class CacheListBase <TVal> : List<TVal>
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TVal has its own
        /// lock and its own instance.
        /// </summary>
        private static readonly object syncRoot = new Object();
        private static volatile CacheListBase<TVal> _singletonInstance = null;
        
        private CacheListBase()
        {
            
        }

        public static CacheListBase<TVal> GetInstance()
        {           
            // The outer check skips the lock once the instance exists; the inner check stops two
            // threads that both saw null from each building an instance.
            if (null == _singletonInstance)
            {
                lock (CacheListBase<TVal>.syncRoot)
                {
                    if (null == _singletonInstance)
                    {
                        _singletonInstance = new CacheListBase<TVal>();
                    }
                }
            }
            return _singletonInstance;
        }

        public void AddItems(List<TVal> list)
        {
            lock (CacheListBase<TVal>.syncRoot)
            {
                _singletonInstance.AddRange(list);
            }            
        }

        /// <summary>
        /// Returns the count left after a successful removal, or int.MinValue when the item was
        /// absent, so a result of 0 means the list is now empty, not that the call failed.
        /// </summary>
        public int RemoveItem(TVal radioID)
        {
            lock (CacheListBase<TVal>.syncRoot)
            {
                if (_singletonInstance.Remove(radioID))
                {
                    return _singletonInstance.Count;
                }
                else
                {
                    return int.MinValue;
                }
            }
        }

        public bool IsContains(TVal item)
        {
            lock (CacheListBase<TVal>.syncRoot)
            {
                return _singletonInstance.Contains(item);
            }
        }

        public void ClearCacheList()
        {
            lock (CacheListBase<TVal>.syncRoot)
            {
                _singletonInstance.Clear();
            }
        }     

    }
}
