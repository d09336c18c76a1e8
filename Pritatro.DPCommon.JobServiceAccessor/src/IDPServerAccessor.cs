using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.JobServerContract;
using System;
using System.Collections.Generic;
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    /// <summary>
    /// Job server operations for device programming, on top of the shared executor job contract.
    /// </summary>
    public interface IDPServerAccessor:IExecutorJobService
    {
        // interface for service batch job related information updating
        List<JobSummary> ListPendingDPJobs(int connectionMethods);

        List<DPJobQueryResult> QueryJobForDevice(DeviceIDType idType, List<String> idList);

        byte[] DownloadLastPBA(String uuid, TaskOpType taskType);
       
        List<Package> GetVAPacakgesList(PACType pacType);

        void FinishJob(UpdateDPJobData dpJobData);

        JobStatusUpdateResult UpdateFWDLProgressJob(UpdateDPJobData dpJobData);
        List<JobSummary> ListRunningOtapJobs();
        JobStatusUpdateResult MoveDpJobToPending(Guid jobUuid, byte[] timeStamp);

        List<JobSummary> ListRunningFwdlDPJobs();

        // interface for kettle job related information updating
        bool LockJob(ExecutorJobBase jobInfo);

        void UnlockJob(ExecutorJobBase jobInfo);

        /// <summary>
        /// autoRevertJobStatus defaults to true, so the caller must opt out to keep the new status
        /// on failure.
        /// </summary>
        JobStatusUpdateResult StartExecutingJob(ExecutorJobBase jobInfo, bool autoRevertJobStatus = true);

        JobStatusUpdateResult RollbackJob(ExecutorJobBase jobInfo);

        /// <summary>
        /// Returns bytes instead of a status result, unlike the other job updates.
        /// </summary>
        byte[] DeleteCompletedTaskFromJob(Guid jobUuid, Guid taskUuid, int sessionId);
        bool CheckRadioFeatures(string radioSN, List<int> featureNames);

        /// <summary>
        /// The licence bytes come back through the out parameter instead of a return value.
        /// </summary>
        void GetLicense(string ID, out byte[] response);
        bool PerformAutoAddDevice(AutoAddRadioRequest request);

        /// <summary>
        /// Check the canceled or removed jobs based on the download status off jobs
        /// </summary>
        /// <param name="downloadedStatusOffJobUuids"></param>
        /// <returns></returns>
        List<string> CheckCanceledOrRemovedJobs(List<string> downloadedStatusOffJobUuids);

        List<JobSummary> ListWiredPendingAndSchedulingDPJob();

        JobSummary GetJobSummaryForDP(Guid jobUuid);
        
        byte[] GetRMFileContent(string fileUUID);

        /// <summary>
        /// Download the packages async
        /// </summary>
        /// <param name="jobUuid">the job uuid</param>
        /// <param name="itemlist">the download item list</param>
        /// <returns></returns>
        IAsyncResult AsyncDownloadPackages(string jobUuid, KeyValuePair<string, DownlaodItemParam>[] itemlist);


        /// <summary>
        /// Replace the cvnFile to a OMAP cvn file if the OMAP condition is satisfied.
        /// </summary>
        /// <param name="cvnFileUuid">The original CVN file uuid.</param>
        /// <returns>If the original CVN file is omap OMAP type directly return it.
        /// If the OMAPCVN file exists in the RM SERVER returns the OMAP file id.
        /// If the omap cvn file doesn't exist in the RM SERVER return the original cvn file id.</returns>
        Guid ReplaceCVNWithOMAP(Guid cvnFileUuid);
    }
}
