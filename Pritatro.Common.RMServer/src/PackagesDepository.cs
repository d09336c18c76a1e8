/*
 * Tracks groups of files to download, hands them to a TaskManager and, once a group finishes,
 * decrypts its files on the thread pool and completes the group's AsyncResult. Apply registers a
 * group in _groups and its AsyncResult in _events, then queues it with the TaskManager and
 * ItemsInUse. When the TaskManager finds a group Complete or Faulted, it calls UpdateGroupStatus.
 * That queues the ID in _complete and wakes a long-running worker, which removes the group and its
 * result, marks the group Obsolete and starts decryption. _groups, _events and _complete are
 * shared by these threads and are only touched under _lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Common.RMServer
{
    public class PackagesDepository : IDisposable
    {
        private readonly AppConfiguration _appConfiguration;

        private readonly ICommonLog _logger;
        
        /// <summary>
        /// Groups accepted by Apply and not yet handed to decryption, keyed by group ID.
        /// </summary>
        private Dictionary<string, Group> _groups = new Dictionary<string, Group>();

        /// <summary>
        /// The AsyncResult returned to the caller for each pending group; SetError stores an
        /// exception in it while downloads are still running.
        /// </summary>
        private Dictionary<string, AsyncResult> _events = new Dictionary<string, AsyncResult>();

        /// <summary>
        /// IDs of groups the TaskManager has finished, waiting for the worker thread.
        /// </summary>
        private Queue<string> _complete = new Queue<string>();

        private readonly object _lock;

        private Task _task;
        /// <summary>
        /// Auto-reset signal that wakes the worker thread when _complete gains an ID, when the
        /// worker is restarted, or on dispose.
        /// </summary>
        private readonly AutoResetEvent _processTask;
        private volatile bool _disposed;

        readonly TaskManager _taskManager;

        public PackagesDepository(DownloadItems downloadItems, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _appConfiguration = appConfiguration;

            _logger = logger;

            _lock = new object();
            _processTask = new AutoResetEvent(false);

            // The worker is started before the TaskManager is created; until UpdateGroupStatus
            // queues an ID, it only waits.
            InitThread();

            _taskManager = new TaskManager(downloadItems, this, appConfiguration, logger);
        }

        private void InitThread()
        {
            _task = new Task(WorkThread, this, TaskCreationOptions.LongRunning);
            // CheckTaskThread restarts the worker whenever it ends while the depository is not
            // disposed.
            _task.ContinueWith(CheckTaskThread);
            _task.Start();
        }

        // Called from TaskManager.ProcessTask on another thread
        internal void UpdateGroupStatus(string groupId)
        {
            lock (_lock)
            {
                // The queue is changed under the lock because the worker dequeues from it; the
                // signal is raised after the lock is released.
                _complete.Enqueue(groupId);
            }

            _processTask.Set();
        }

        private void WorkThread(object para)
        {
            PackagesDepository depository = (PackagesDepository)para;

            bool isNextTask = false;
            // isNextTask skips the wait while IDs remain, because an auto-reset event merges
            // several Set calls into one wake-up; e.g. if two groups finish before the worker
            // waits, one signal is left, and the loop drains both IDs before it waits again.
            while (!depository._disposed && (isNextTask || depository._processTask.WaitOne()))
            {
                isNextTask = true;

                try
                {
                    string groupId = string.Empty;
                    lock (depository._lock)
                    {
                        if (depository._complete.Count > 0)
                        {
                            groupId = depository._complete.Dequeue();
                        }
                        else
                        {
                            // The queue is empty, so the next pass waits on the event.
                            isNextTask = false;
                            continue;
                        }
                    }

                    lock (depository._lock)
                    {
                        Group workGroup = null;
                        if (depository._groups.TryGetValue(groupId, out workGroup))
                        {
                            // Once the group and its result are removed here, later SetError calls
                            // for this ID find nothing and return false.
                            depository._groups.Remove(groupId);

                            workGroup.Status = Status.Obsolete;

                            // Decrypt files
                            AsyncResult ar = null;
                            if (depository._events.TryGetValue(groupId, out ar))
                            {
                                depository._events.Remove(groupId);
                                // Decryption runs on the thread pool, so the lock is held only
                                // while the work is queued.
                                BeginDecryptGroupFiles(workGroup, ar);
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    // The exception is logged and the loop goes on; isNextTask is still true, so
                    // the queue is checked again without waiting.
                    Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.EXCEPTION, e.Message);
                    _logger.Loging(e.Message, LogLevel.L5);
                }
            }
        }

        /// <summary>
        /// Apply a group with automatically generated group ID.
        /// </summary>
        /// <param name="items">Items to be downloaded.</param>
        /// <returns>Returns async result.</returns>
        public IAsyncResult Apply(KeyValuePair<string, DownlaodItemParam>[] items)
        {
            string groupId = string.Empty;

            lock (_lock)
            {
                // Make sure
                do
                {
                    // A new GUID is drawn as long as it collides with a registered group.
                    groupId = Guid.NewGuid().ToString();
                }
                while (_groups.ContainsKey(groupId));

                // The overload is called while this lock is held; Monitor locks are reentrant, so
                // its own lock on _lock succeeds and no other Apply can take the ID in between.
                return Apply(groupId, items);
            }
        }

        /// <summary>
        /// Apply a group.
        /// </summary>
        /// <param name="groupId">Specified group ID</param>
        /// <param name="items">Items to be downloaded.</param>
        /// <returns>Return async result. When all files in the group are downloaded and Hash
        /// codes have been verified, all files in the group are decrypted.</returns>
        public IAsyncResult Apply( string groupId, KeyValuePair<string, DownlaodItemParam>[] items)
        {
            IAsyncResult ar = null;
            bool added = false;

            // Every failure, including an empty or duplicate group ID, is caught below and
            // reported through the returned result's AsyncState instead of being thrown.
            try
            {
                if (string.IsNullOrEmpty(groupId))
                {
                    throw new ArgumentException("Invalid group id for Depository.");
                }

                Group workGroup = new Group();

                lock (_lock)
                {
                    if (_groups.ContainsKey(groupId))
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                            "Depository has already contained the group id [{0}].", groupId));
                    }

                    workGroup.Id = groupId;
                    workGroup.Storage = Configuration.Storage;
                    workGroup.Status = Status.Created;

                    _groups.Add(workGroup.Id, workGroup);
                    // Records that _groups now holds this ID, so the catch block knows it has to
                    // remove it again.
                    added = true;

                    Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.INFORMATION,
                        "[GROUP] Add " + workGroup.Id);

                    // Create async result
                    AsyncResult result = new AsyncResult();
                    ar = result;
                    _events.Add(workGroup.Id, result);

                    // Add items and convert them to decrypt items
                    foreach (KeyValuePair<string, DownlaodItemParam> item in items)
                    {
                        Item entry = new Item();
                        entry.Id = item.Key;
                        entry.GroupId = workGroup.Id;
                        // A null item parameter leaves Size, NeedPersistent and CacheCode at the
                        // Item defaults.
                        if(item.Value != null)
                        {
                            entry.Size = item.Value.Size;
                            entry.NeedPersistent = item.Value.NeedPersistent;
                            // A cache code is kept only when NeedCacheCode is set; otherwise null
                            // is passed on to the download and to decryption.
                            if (item.Value.NeedCacheCode)
                            {
                                entry.CacheCode = item.Value.CacheCode;
                            }
                            else
                            {
                                entry.CacheCode = null;
                            }
                        }
                        
                        entry.Status = Status.Created;

                        workGroup.Items.Add(entry);

                        Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.INFORMATION,
                            "[ITEM] Add " + entry.Id);
                    }

                    // TaskManager resets the group and its items to WaitingToRun and queues the
                    // group for a download channel.
                    _taskManager.Apply(workGroup);

                    // Items in use
                    ItemsInUse.Instance.Apply(workGroup);
                }
            }

            // Return immediately with the AsyncResult containing an exception
            catch (Exception e)
            {
                Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.EXCEPTION, e.Message);
                _logger.Loging(e.Message, LogLevel.L5);

                lock (_lock)
                {
                    if (added)
                    {
                        _groups.Remove(groupId);
                        AsyncResult registered = null;
                        // Only the result this call registered is removed.
                        if (_events.TryGetValue(groupId, out registered) && registered == ar)
                        {
                            _events.Remove(groupId);
                        }
                    }
                }

                // If the failure came before the result was created, a fresh one is made; e.g. an
                // empty groupId returns a new AsyncResult that is already complete, with a
                // DownloadFileFailed exception as its state.
                AsyncResult failed = (ar as AsyncResult) ?? new AsyncResult();
                failed.AsyncState = new CommonException(CommonErrorCode.DownloadFileFailed, e);
                failed.Complete();
                ar = failed;
            }

            return ar;
        }

        /// <summary>
        /// Clear temporary files in the specific group.
        /// </summary>
        /// <param name="groupId">The group ID.</param>
        public void ClearTemporary(string groupId)
        {
            if (string.IsNullOrEmpty(groupId))
            {
                throw new ArgumentException("Invalid group id for Depository.");
            }

            // Removal of the group's temporary files is left to PackageCrypto.
            PackageCrypto.Instance.ClearTemporary(groupId, _logger);
        }

        private void BeginDecryptGroupFiles(Group workGroup, AsyncResult ar)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<byte[]> buffers = new List<byte[]>();

                // If any item is Faulted, no file is decrypted and AsyncState stays as SetError
                // left it, which is the download exception.
                if (!workGroup.Items.Where(x => x.Status == Status.Faulted).Any())
                {
                    try
                    {
                        // The buffers follow the order of workGroup.Items, which is the order of
                        // the items passed to Apply.
                        foreach (Item item in workGroup.Items)
                        {
                            buffers.Add(PackageCrypto.Instance.Decrypt(workGroup.Id, item.Id, item.CacheCode, item.NeedPersistent,
                                _appConfiguration, _logger));
                        }

                        ar.AsyncState = buffers;
                    }
                    catch (Exception e)
                    {
                        // A failed decryption reports DownloadNeedRetry, unlike the
                        // DownloadFileFailed used for download errors.
                        CommonException ce = new CommonException(CommonErrorCode.DownloadNeedRetry, e);
                        ar.AsyncState = ce;
                    }
                }

                // Release and Complete run whether decryption succeeded, failed or was skipped, so
                // items of faulted groups are released too.
                ItemsInUse.Instance.Release(workGroup);
                ar.Complete();

            });        
        }

        /// <summary>
        /// Called by TaskManager when a download throws. It only records the exception; the result
        /// is completed later, once the group finishes. It returns false if the group was never
        /// registered or has already been handed to decryption.
        /// </summary>
        internal bool SetError(string groupId, Exception e)
        {
            bool containsGroup = false;

            AsyncResult result = null;
            lock (_lock)
            {
                if (_events.TryGetValue(groupId, out result))
                {
                    containsGroup = true;
                    result.AsyncState = e;
                }
            }

            return containsGroup;
        }

        internal void CheckTaskThread(Task task)
        {
            string reason = "";

            // After Dispose the worker is expected to end, so it is not restarted.
            if (_disposed)
            {
                task.Dispose();
                return;
            }

            if (task.IsFaulted)
            {
                reason = task.Exception.Message;
            }
            //if task faulted, this will be called by TaskScheduler, hence needs to recreate a new task to avoid task state as "Cancelled"
            Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.ERROR, "Check task thread: " + reason);
            // A new worker replaces the one that ended, and the signal makes it check _complete at
            // once, so IDs queued in the meantime do not wait.
            _task = new Task(WorkThread, this, TaskCreationOptions.LongRunning);
            _task.ContinueWith(CheckTaskThread);
            _task.Start();
            _processTask.Set();
            task.Dispose();
        }

        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The flag is set before the signal so the woken worker sees it and leaves its loop;
            // an AggregateException from a faulted worker is ignored during disposal.
            _disposed = true;
            _processTask?.Set();
            try
            {
                _task?.Wait();
            }
            catch (AggregateException)
            {
            }
            _task?.Dispose();
            _processTask?.Dispose();
        }
        #endregion
    }
}
