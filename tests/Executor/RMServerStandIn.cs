/*
 * AddJob builds a one-task OTAP job and queues it. ListPendingDPJobs and ListRunningFwdlDPJobs
 * drain that same queue. FinishJob, JobFailed and RollbackJob each post one report keyed by the
 * job's UUID into Reports, which a test reads with a timeout. Connect sets
 * Globals.bRMServerConnected and raises ServerConnectEventHandler. The remaining read calls return
 * fixed values, and the calls listed last throw NotSupportedException so that an unexpected call
 * fails the test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.JobServiceAccessor;

namespace Pritatro.Tests.Executor
{
    /// <summary>
    /// Stand-in for the RM server behind IDPServerAccessor: hands out the jobs given to it once,
    /// holds every lock, serves one last PBA and keeps what the executor reports for each job.
    /// The calls no job here makes are not supported.
    /// </summary>
    internal sealed class RMServerStandIn : IDPServerAccessor
    {
        /// <summary>
        /// Jobs can be added after the executor has started polling, so adds on the test thread and
        /// drains by the executor may overlap.
        /// </summary>
        private readonly ConcurrentQueue<JobSummary> pending = new ConcurrentQueue<JobSummary>();
        /// <summary>
        /// The value type depends on the call: an UpdateDPJobData from FinishJob, a CommonErrorCode
        /// from JobFailed, or JobStatus.PENDING from RollbackJob.
        /// </summary>
        public readonly BlockingCollection<KeyValuePair<Guid, object>> Reports = new BlockingCollection<KeyValuePair<Guid, object>>();
        /// <summary>
        /// Stays null until a test sets it. Every DownloadLastPBA call returns it, whatever uuid is
        /// asked for.
        /// </summary>
        public byte[] LastPba;

        public event ServerConnectEvent ServerConnectEventHandler;

        /// <summary>
        /// DeviceID is set to the serial number, and the job name is built from the radio ID: radio
        /// 11 gives "job11". The timestamp is 8 zero bytes. A PBA file UUID is passed only for
        /// write jobs.
        /// </summary>
        public JobSummary AddJob(string serialNumber, int radioId, TaskType task, Guid? pbaFileUuid = null)
        {
            var job = new JobSummary
            {
                JobUuid = Guid.NewGuid(),
                TimeStamp = new byte[8],
                SerialNumber = serialNumber,
                DeviceID = serialNumber,
                RadioID = radioId,
                WacnID = 1,
                JobName = "job" + radioId,
                PbaFileUuid = pbaFileUuid,
                ConnectionMethod = (int)ConnectionMethod.OTAP,
                Tasks = new List<JobSummary.TaskSummary> { new JobSummary.TaskSummary { Uuid = Guid.NewGuid(), TaskType = task } }
            };
            pending.Enqueue(job);
            return job;
        }

        public bool Connect()
        {
            Globals.bRMServerConnected = true;
            // Raised after the flag is set, so handlers already see the server as connected.
            ServerConnectEventHandler?.Invoke(this, new ServerConnectEventArgs(true));
            return true;
        }

        public List<JobSummary> ListPendingDPJobs(int connectionMethods)
        {
            var jobs = new List<JobSummary>();
            // Drains everything queued so far. A later call returns an empty list until AddJob
            // queues again.
            while (pending.TryDequeue(out var job))
            {
                jobs.Add(job);
            }
            return jobs;
        }

        public List<JobSummary> ListRunningOtapJobs() => new List<JobSummary>();
        public bool LockJob(ExecutorJobBase jobInfo) => true;
        public void UnlockJob(ExecutorJobBase jobInfo) { }
        public byte[] DownloadLastPBA(string uuid, TaskOpType taskType) => LastPba;
        public JobStatusUpdateResult StartExecutingJob(ExecutorJobBase jobInfo, bool autoRevertJobStatus = true)
            => new JobStatusUpdateResult { JobUuid = jobInfo.JobUuid, JobStatus = JobStatus.RUNNING, Timestamp = new byte[8] };
        public byte[] DeleteCompletedTaskFromJob(Guid jobUuid, Guid taskUuid, int sessionId) => new byte[8];
        /// <summary>
        /// The job UUID arrives as a string and is parsed back into a Guid, so this report is keyed
        /// the same way as those from JobFailed and RollbackJob.
        /// </summary>
        public void FinishJob(UpdateDPJobData dpJobData) => Reports.Add(new KeyValuePair<Guid, object>(Guid.Parse(dpJobData.JobUuid), dpJobData));
        public void JobFailed(Guid jobUuid, CommonErrorCode errorCode) => Reports.Add(new KeyValuePair<Guid, object>(jobUuid, errorCode));
        public JobStatusUpdateResult RollbackJob(ExecutorJobBase jobInfo)
        {
            Reports.Add(new KeyValuePair<Guid, object>(jobInfo.JobUuid, JobStatus.PENDING));
            return new JobStatusUpdateResult { JobUuid = jobInfo.JobUuid, JobStatus = JobStatus.PENDING, Timestamp = new byte[8] };
        }
        public List<string> CheckCanceledOrRemovedJobs(List<string> downloadedStatusOffJobUuids) => new List<string>();
        public bool Testavailble() => true;
        public bool CheckServerAvailable() => true;

        public List<DPJobQueryResult> QueryJobForDevice(DeviceIDType idType, List<string> idList) => throw new NotSupportedException();
        public List<Package> GetVAPacakgesList(PACType pacType) => throw new NotSupportedException();
        public JobStatusUpdateResult UpdateFWDLProgressJob(UpdateDPJobData dpJobData) => throw new NotSupportedException();
        public JobStatusUpdateResult MoveDpJobToPending(Guid jobUuid, byte[] timeStamp) => throw new NotSupportedException();
        /// <summary>
        /// Reads the same queue as ListPendingDPJobs, so a job handed out here is no longer
        /// pending. The argument 0 is ignored, as it is for every call.
        /// </summary>
        public List<JobSummary> ListRunningFwdlDPJobs() => ListPendingDPJobs(0);
        public bool CheckRadioFeatures(string radioSN, List<int> featureNames) => throw new NotSupportedException();
        public void GetLicense(string ID, out byte[] response) => throw new NotSupportedException();
        public bool PerformAutoAddDevice(AutoAddRadioRequest request) => throw new NotSupportedException();
        public List<JobSummary> ListWiredPendingAndSchedulingDPJob() => throw new NotSupportedException();
        public JobSummary GetJobSummaryForDP(Guid jobUuid) => throw new NotSupportedException();
        public byte[] GetRMFileContent(string fileUUID) => throw new NotSupportedException();
        public IAsyncResult AsyncDownloadPackages(string jobUuid, KeyValuePair<string, DownlaodItemParam>[] itemlist) => throw new NotSupportedException();
        public Guid ReplaceCVNWithOMAP(Guid cvnFileUuid) => throw new NotSupportedException();
        public List<KeyValuePair<int, long>> ListOTAPKeyKettle() => throw new NotSupportedException();
        public Dictionary<string, string> ListPreSharedKeyKettle() => throw new NotSupportedException();
    }
}
