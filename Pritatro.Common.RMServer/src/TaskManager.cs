/*
 * Runs downloads for queued file groups on a fixed number of channels. Apply resets a group to
 * WaitingToRun and queues it. The ProcessTask loop, woken by _processTask, clears the cache, frees
 * the slots of finished groups, packs the other groups to the front of _taskGroups, fills empty
 * slots from the queue and reports finished IDs to PackagesDepository.UpdateGroupStatus. One
 * WorkThread per channel, woken by _startWork, claims a WaitingToRun item from a slotted group,
 * downloads it outside the lock and records the outcome. UpdateGroupStatus marks a group Complete
 * or Faulted once none of its items are waiting or running. Statuses, the queue and the slots are
 * only changed under _lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.RMServer
{
    internal class TaskManager : IDisposable
    {
        private Task _task;
        private readonly DownloadItems _downloadItems;

        private PackagesDepository _packagesDepository;

        private readonly AppConfiguration _appConfiguration;

        private readonly ICommonLog _logger;

        /// <summary>
        /// Groups accepted by Apply that have no slot yet, in arrival order.
        /// </summary>
        private readonly Queue<Group> _groupQueue = new Queue<Group>();
        /// <summary>
        /// One slot per channel for the groups being downloaded; workers only take items from
        /// groups in these slots.
        /// </summary>
        private readonly Group[] _taskGroups = new Group[Configuration.AmountOfChannels];
        private readonly object _lock = new object();
        /// <summary>
        /// The worker tasks, one per channel; CheckTaskThreads finds the worker to replace by its
        /// task ID here.
        /// </summary>
        private readonly Task[] _tasks = new Task[Configuration.AmountOfChannels];
        /// <summary>
        /// Wakes the ProcessTask loop; it is set by Apply, by idle workers and when a group
        /// finishes.
        /// </summary>
        private AutoResetEvent _processTask = new AutoResetEvent(false);
        /// <summary>
        /// Each Set releases one waiting worker; a worker sets it again after each download so the
        /// wake-up passes along.
        /// </summary>
        private AutoResetEvent _startWork= new AutoResetEvent(false);
        private volatile bool _disposed;

        public TaskManager(DownloadItems downloadItems, PackagesDepository packagesDepository, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _downloadItems = downloadItems;

            _packagesDepository = packagesDepository;

            _appConfiguration = appConfiguration;

            _logger = logger;

            InitThreads();
        }

        private void InitThreads()
        {
            _task = new Task(ProcessTask, this, TaskCreationOptions.LongRunning);
            _task.ContinueWith(CheckTaskThreads);
            _task.Start();

            for (int i = 0; i < _tasks.Length; ++i)
            {
                TaskParameter parameter = new TaskParameter();

                parameter.TaskManager = this;
                Task task = new Task(WorkThread, parameter, TaskCreationOptions.LongRunning);
                _tasks[i] = task;
                task.ContinueWith(CheckTaskThreads);
                task.Start();
            }
        }

        void ProcessTask(object para)
        {
            TaskManager taskManager = (TaskManager)para;
            
            // WaitOne comes first, so after Dispose sets the event the loop wakes once more and
            // then exits on the flag.
            while (taskManager._processTask.WaitOne() && !taskManager._disposed)
            {
                try
                {
                    // This runs on every pass, but Storage.ClearCache throttles itself.
                    Storage.ClearCache(Configuration.Storage, _appConfiguration, _logger);

                    List<string> completedGroups = new List<string>();

                    lock (taskManager._lock)
                    {
                        for (int i = 0; i < taskManager._taskGroups.Length; ++i)
                        {
                            Group taskGroup = taskManager._taskGroups[i];
                            // Only Complete or Faulted groups leave their slot; Running and
                            // WaitingToRun groups stay.
                            if (taskGroup != null && CanRemove(taskGroup))
                            {
                                Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.INFORMATION,
                                    "[GROUP] " + taskGroup.Status + " " + taskGroup.Id);

                                string id = taskGroup.Id;

                                taskManager._taskGroups[i] = null;
                                completedGroups.Add(id);
                            }
                        }

                        // Compaction example: slots [A, null, C] with D queued become [A, C, D].
                        // At i = 1, C moves down; at i = 2, the now empty slot takes D. The Length
                        // > i + 1 check skips the scan for the last slot.
                        for (int i = 0; i < taskManager._taskGroups.Length; ++i)
                        {
                            if (taskManager._taskGroups[i] == null && taskManager._taskGroups.Length > (i + 1))
                            {
                                for (int j = i + 1; j < taskManager._taskGroups.Length; ++j)
                                {
                                    if (taskManager._taskGroups[j] != null)
                                    {
                                        taskManager._taskGroups[i] = taskManager._taskGroups[j];
                                        taskManager._taskGroups[j] = null;
                                        break;
                                    }
                                }
                            }

                            if (taskManager._taskGroups[i] == null && taskManager._groupQueue.Count > 0)
                            {
                                taskManager._taskGroups[i] = taskManager._groupQueue.Dequeue();
                                // Each filled slot wakes one worker.
                                taskManager._startWork.Set();
                            }
                        }
                    }

                    // The depository is notified after this lock is released; its
                    // UpdateGroupStatus takes only the depository's own lock.
                    foreach (string id in completedGroups)
                    {
                        _packagesDepository.UpdateGroupStatus(id);
                    }
                    
                }
                catch (Exception e)
                {
                    Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.EXCEPTION, e.Message);
                    _logger.Loging(e.Message, LogLevel.L5);
                }
            }
        }

        static bool CanRemove(Group group)
        {
            return group.Status == Status.Complete || group.Status == Status.Faulted;
        }

        private void WorkThread(object para)
        {
            TaskManager taskManager = ((TaskParameter) para).TaskManager;

            Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.INFORMATION,
                "[THREAD]  started");

            bool isNextTask = false;

            Group taskGroup = null;
            Item waitingTask = null;

            // isNextTask lets a worker that has just finished a download look for more work at
            // once instead of waiting.
            while ((isNextTask || taskManager._startWork.WaitOne()) && !taskManager._disposed)
            {
                isNextTask = true;

                waitingTask = null;

                try
                {
                    bool needWork = false;

                    lock (taskManager._lock)
                    {
                        // A worker stays with the group of its last item while that group has
                        // waiting items; otherwise it scans the slots in order for the first
                        // waiting item.
                        if (taskGroup != null)
                        {
                            foreach (Item task in taskGroup.Items)
                            {
                                if (task.Status == Status.WaitingToRun)
                                {
                                    needWork = true;
                                    waitingTask = task;
                                    break;
                                }
                            }
                        }

                        if (!needWork)
                        {
                            taskGroup = null;
                            
                            for (int i = 0; i < taskManager._taskGroups.Length; ++i)
                            {
                                Group group = taskManager._taskGroups[i];
                                if (group != null)
                                {
                                    foreach (Item task in group.Items)
                                    {
                                        if (task.Status == Status.WaitingToRun)
                                        {
                                            needWork = true;
                                            waitingTask = task;
                                            taskGroup = group;
                                            break;
                                        }
                                    }
                                }

                                if(needWork)
                                {
                                    break;
                                }
                            }
                        }

                        //Update states
                        if (needWork)
                        {
                            // The item is marked Running under the lock so no other worker can
                            // claim it.
                            taskGroup.Status = Status.Running;
                            waitingTask.Status = Status.Running;
                        }
                    }
                    
                    if (!needWork)
                    {
                        // No slot has a waiting item, so the worker asks the manager loop to
                        // refresh the slots and then waits for _startWork.
                        isNextTask = false;
                        taskManager._processTask.Set();
                        continue;
                    }

                    // The download runs outside the lock so other workers can claim items in the
                    // meantime.
                    bool complete = taskManager._downloadItems.Download(waitingTask.Id,waitingTask.CacheCode);

                    lock (taskManager._lock)
                    {
                        if (complete)
                        {
                            waitingTask.Status = Status.Complete;
                            if(UpdateGroupStatus(ref taskGroup))
                            {
                                taskManager._processTask.Set();
                            }
                        }
                        else
                        {
                            // A false result puts the item back to WaitingToRun, so the next
                            // worker that scans its group picks it up again.
                            waitingTask.Status = Status.WaitingToRun;
                        }
                    }

                    // Wakes another waiting worker so it checks for items that are still waiting.
                    taskManager._startWork.Set();
                }
                catch (Exception e)
                {
                    _logger.Loging(e.Message, LogLevel.L5);

                    // Set errors
                    if (waitingTask != null)
                    {
                        // The exception is stored in the group's result before the item is marked
                        // Faulted; because one item is Faulted, the depository later skips
                        // decryption and keeps this exception as the result.
                        _packagesDepository.SetError(taskGroup.Id, new CommonException(CommonErrorCode.DownloadFileFailed, e));

                        lock (taskManager._lock)
                        {
                            // Mask as faulted status
                            waitingTask.Status = Status.Faulted;

                            _logger.Loging(string.Format(CultureInfo.InvariantCulture,
                                "[Downloader] File [{0}] downloaded {1}", waitingTask.Id, waitingTask.Status),
                                LogLevel.L2);

                            // Update group status
                            if (UpdateGroupStatus(ref taskGroup))
                            {
                                taskManager._processTask.Set();
                            }
                        }
                    }
                }
            }

            // Passes the stop on to the next worker waiting on the same event.
            taskManager._startWork.Set();
        }

        /// <summary>
        /// Example: items [Complete, Faulted] give isCompleted true and completeSuccess false, so
        /// the group becomes Faulted; [Complete, Running] returns false and leaves the group status
        /// as it was. A group with no items becomes Complete. The loop stops early once both flags
        /// are false.
        /// </summary>
        private static bool UpdateGroupStatus(ref Group group)
        {
            bool isCompleted = true;
            bool completeSuccess = true;
            foreach (Item task in group.Items)
            {
                if (completeSuccess && task.Status != Status.Complete)
                {
                    completeSuccess = false;
                }

                if (isCompleted)
                {
                    if (task.Status == Status.Running || task.Status == Status.WaitingToRun)
                    {
                        isCompleted = false;
                    }
                }

                if (!completeSuccess && !isCompleted)
                {
                    break;
                }
            }

            if (isCompleted)
            {
                group.Status = completeSuccess ? Status.Complete : Status.Faulted;
            }

            return isCompleted;
        }


        public void Apply(Group taskGroup)
        {
            lock (_lock)
            {
                // The statuses are set under the lock because workers read them under the same
                // lock.
                taskGroup.Status = Status.WaitingToRun;

                foreach (Item task in taskGroup.Items)
                {
                    task.Status = Status.WaitingToRun;
                }

                _groupQueue.Enqueue(taskGroup);
            }

            // The manager loop decides when the group gets a slot.
            _processTask.Set();
        }

        internal void CheckTaskThreads(Task task)
        {
            string reason = "";

            // After disposal the ended task is only disposed; it is not replaced.
            if (_disposed)
            {
                task.Dispose();
                return;
            }

            if (task.IsFaulted)
            {
                reason = task.Exception.Message;
            }
            Tracer.Write(Tracer.GetMethodName(), Tracer.GetLineNumber(), Tracer.Type.ERROR, "Check task thread: " + reason);
            //if task faulted, this will be called by TaskScheduler, hence needs to recreate a new task to avoid task state as "Cancelled"
            if (_task.Id == task.Id)
            {
                // The manager loop is replaced and woken at once so finished groups and queued
                // ones are handled.
                _task = new Task(ProcessTask, this, TaskCreationOptions.LongRunning);
                _task.ContinueWith(CheckTaskThreads);
                _task.Start();
                _processTask.Set();
            }
            // A worker is replaced at the same index with its TaskParameter reused, and _startWork
            // is set so waiting items are picked up.
            for (int i = 0; i < _tasks.Length; ++i)
            {
                if (_tasks[i].Id == task.Id)
                {
                    using (Task newTask = new Task(WorkThread, task.AsyncState, TaskCreationOptions.LongRunning))
                    {
                        newTask.ContinueWith(CheckTaskThreads);
                        _tasks[i] = newTask;
                        newTask.Start();
                        _startWork.Set();
                    }
                    break;
                }
            }
            task.Dispose();
        }

        #region Clean up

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

            // The flag is set before the signals so both loops exit when they wake; Task.WaitAll
            // needs every worker to leave its loop, and an AggregateException from faulted tasks
            // is ignored.
            _disposed = true;
            _processTask?.Set();
            _startWork?.Set();
            try
            {
                _task?.Wait();
                Task.WaitAll(_tasks);
            }
            catch (AggregateException)
            {
            }
            _task?.Dispose();

            _processTask ?.Dispose();

            _startWork?.Dispose();
        }

        #endregion
    }
}
