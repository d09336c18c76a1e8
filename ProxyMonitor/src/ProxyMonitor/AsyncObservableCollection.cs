/*
 * Extends ObservableCollection so it can be changed from worker threads while bound to WPF.
 * Collection-change notifications go to each handler separately: a handler owned by a
 * DispatcherObject on another thread is invoked through that object's dispatcher. Property-change
 * notifications are posted to the SynchronizationContext captured at construction. It also adds
 * JobData-only helpers that set the item's parent, skip duplicates and swallow exceptions; they
 * hide rather than override the base members, so they run only through a reference of this type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Threading;
using System;
using System.Linq;

namespace ProxyMonitor
{
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Captured on the constructing thread, normally the UI thread, and used by
        /// OnPropertyChanged to route notifications.
        /// </summary>
        private SynchronizationContext currentContext = SynchronizationContext.Current;

        public AsyncObservableCollection()
        {
        }

        /// <summary>
        /// This constructor will avoid modify the same collection with WCF invoke parameters.
        /// </summary>
        /// <param name="list"></param>
        public AsyncObservableCollection(IEnumerable<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Redeclaring the event gives this class its own handler list, which OnCollectionChanged
        /// walks one delegate at a time instead of calling base.OnCollectionChanged.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Handlers run inside BlockReentrancy, which marks the collection busy until the using
        /// block ends.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                NotifyCollectionChangedEventHandler eventHandler = this.CollectionChanged;
                if (eventHandler == null)
                    return;

                foreach (NotifyCollectionChangedEventHandler item in eventHandler.GetInvocationList())
                {
                    DispatcherObject dispatcherObject = item.Target as DispatcherObject;

                    // dispatcherObject is null if Delegate was not in a DispatcherObject
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        // Invoke is synchronous: the calling thread blocks until that dispatcher
                        // runs the handler at SystemIdle priority.
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.SystemIdle,
                        item, this, e);
                    }
                    else
                    {
                        item(this, e);
                    }
                }
            }
        }

        private void RaiseCollectionChanged(object param)
        {
            try
            {
                lock (JobViewModel.lockCollection)
                {
                    OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// On the captured context the event fires immediately. From any other thread it is posted,
        /// so Count and Item[] notifications may arrive after the change has returned.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (SynchronizationContext.Current == currentContext)
                RaisePropertyChanged(e);
            else
                currentContext.Post(RaisePropertyChanged, e);
        }

        private void RaisePropertyChanged(object param)
        {
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }

        /// <summary>
        /// Acts only on JobData items. An absent item is ignored, and exceptions are swallowed.
        /// </summary>
        public void Remove(T item)
        {
            if (item is JobData)
            {
                try
                {
                    if (this.Contains(item))
                    {
                        base.Remove(item);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Keeps the existing instance in the list and copies the new item's values onto it, so
        /// bindings to that object update. The item's position does not change.
        /// </summary>
        public void ReplaceWith(T item)
        {
            if (item is JobData)
            {
                try
                {
                    if (this.Contains(item))
                    {
                        int index = this.IndexOf(item);
                        JobData oldJobData = this.ElementAt<T>(index) as JobData;
                        JobData newJobData = item as JobData;

                        // Add current job to parent item.
                        newJobData.SetParent(this);
                        newJobData.CopyTo(oldJobData);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The index argument is not used: a JobData item that is not already present always goes
        /// to position 0 after its parent is set. Duplicates and non-JobData items are ignored.
        /// </summary>
        public void Insert(int index, T item)
        {
            if (item is JobData)
            {
                try
                {
                    if (!this.Contains(item))
                    {
                        // Add current job to parent item.
                        JobData newItem = item as JobData;
                        newItem.SetParent(this);

                        base.Insert(0, item);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The first item with the same non-empty SerialNumber decides the result: true if its
        /// State matches, false otherwise. For example, if the first match has state Start and the
        /// query has Start, it returns true. No match, or any exception during the scan, gives
        /// false.
        /// </summary>
        public bool FindLatestNoJobNoManage(T item)
        {
            if (item is JobData)
            {
                JobData originalJob = item as JobData;

                try
                {
                    foreach (T tempItem in this)
                    {
                        JobData itemToCompare = tempItem as JobData;
                        if (itemToCompare.SerialNumber == originalJob.SerialNumber && originalJob.SerialNumber.Length > 0)
                        {
                            if (itemToCompare.State == originalJob.State)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
