/*
 * Connects proxy work items for radios to a job server through ServerAccessor: it finds the job
 * for a device, downloads its PBA and packages, moves the job through running, pending and
 * finished states, and uploads results. QueryJob must run first, because it stores JobSummary on
 * the work item, and DownloadLastPBA, CPToFile and UpdateDPJobStatus all read it. The work item's
 * TimeStamp is shared state: each status call sends the current value and most calls store the new
 * one the server returns. Most public methods log a FaultException<CommonExceptionData> and
 * rethrow it unchanged, and wrap any other exception in a CustomException<AdaptorLayerExpArg>
 * without an inner exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using EnvironmentHelper = Pritatro.Executor.CommonUtility.EnvironmentHelper;
using System.IO;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.CustomExp;
using Pritatro.Common.CustomExp.ProxyExp;
using Pritatro.Common.Communication.Pba;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Common.RMServer;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.Common.CommonLib;
using ConfigUtilities = Pritatro.Common.CommonConfigFiles.ConfigUtilities;

namespace Pritatro.Common.ProxyCore.Service
{
    /// <summary>
    /// Implements both job service interfaces over one server accessor. It keeps no per-job state
    /// of its own, because everything job-specific lives on the work item passed in.
    /// </summary>
    public class DPJobService : IDPJobService, Pritatro.DPCommon.CommonCoreInterface.IJobService
    {
        /// <summary>
        /// Supplies SequenceFirst, read by CPToFile, and the folder parts used by
        /// CombinePbaAndDeviceInfo.
        /// </summary>
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;
        /// <summary>
        /// Appended to downloaded PBA file names in CPToFile. CombinePbaAndDeviceInfo adds its own
        /// lowercase ".xml" and does not use this constant.
        /// </summary>
        private const string FilePbaPostfix = ".XML";

        public DPJobService(IDPServerAccessor serverAccessor, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _appConfiguration = appConfiguration;
            ServerAccessor = serverAccessor;
            _logger = logger;
        }

        public IDPServerAccessor ServerAccessor { get; }

        /// <summary>
        /// True only for a WiFi item whose linked radio already reports the job's firmware version,
        /// using an exact, case-sensitive string comparison. For example, "R02.10" on both sides
        /// gives true, and "r02.10" against "R02.10" gives false.
        /// </summary>
        public bool CanMoveServerTransferJobToCompleteState(JobSummary jobSummary,
            AstroOtapProxyWorkObject item)
        {
            return item.ConnectionType is ConnectionMethod.WiFi
                   && jobSummary.FirmwareVer == item.LinkedDevice.RadioIdentific.SoftwareVersion;
        }

        public void MarkTaskAsCompleted(AstroOtapProxyWorkObject workItem,
            ProxyWorkObject.TaskContent task,
            ushort sessionId)
        {
            // The server returns a new timestamp after removing the task. Storing it on the work
            // item keeps the next status call, which sends workItem.TimeStamp, in step with the
            // server. Guid.Parse throws if JobUuid is not a valid GUID string.
            byte[] newTimeStamp = ServerAccessor.DeleteCompletedTaskFromJob(Guid.Parse(workItem.JobUuid), task.Uuid,
                sessionId);
            workItem.TimeStamp = newTimeStamp;
        }

        public bool IsJobInTransferredState(JobSummary jobSummary)
        {
            return jobSummary.JobStatus == JobStatus.Transferred;
        }

        /// <summary>
        /// Uses the job summary's UUID and timestamp rather than the work item's.
        /// IsTransferJobToCompleteStatus is always set, and the OTAP flag is added only for WiFi
        /// connections.
        /// </summary>
        public UpdateDPJobData UpdateJobRequestToMoveTransferredToPerformed(AstroOtapProxyWorkObject item,
            JobSummary jobSummary)
        {
            UpdateDPJobData jobData = new UpdateDPJobData(item.ConnectionType)
            {
                JobUuid = jobSummary.JobUuid.ToString(),
                TimeStamp = jobSummary.TimeStamp
            };
            jobData.IsTransferJobToCompleteStatus = true;
            if (item != null && item.ConnectionType is ConnectionMethod.WiFi)
            {
                jobData.UpdateRequest.IsOTAPJob = true;
            }

            return jobData;
        }

        public JobQueryResult QueryJob(IWorkObject workObject)
        {
            // Only AstroOtapProxyWorkObject items are handled, since every later step reads its
            // LinkedDevice and ConnectionType.
            AstroOtapProxyWorkObject item = workObject as AstroOtapProxyWorkObject;

            try
            {
                JobSummary job = null;
                const DeviceIDType idType = DeviceIDType.DeviceID;
                string idValue = item.LinkedDevice.DeviceID;
                JobQueryResult result = QueryJobForSingleDevice(idType, idValue, out job);
                // A job already in Transferred state is reported as NoJob. If the radio is on WiFi
                // and already runs the job's firmware, the server is also told to finish the job.
                // Example: the job wants "R02.10" and the radio reports "R02.10", so FinishJob is
                // called and the caller still sees NoJob.
                if (result == JobQueryResult.HaveJob && IsJobInTransferredState(job))
                {
                    result = JobQueryResult.NoJob;
                    if (CanMoveServerTransferJobToCompleteState(job, item))
                    {
                        UpdateDPJobData jobData = UpdateJobRequestToMoveTransferredToPerformed(item, job);
                        ServerAccessor.FinishJob(jobData);
                    }
                }
                if (result == JobQueryResult.HaveJob)
                {
                    // A job whose connection method does not fit the item's connection type is
                    // hidden as NoJob, and the item is left without tasks or JobSummary.
                    if (!ConfigUtilities.IsConnTypeCompatibleWithJob(item.ConnectionType, job.ConnectionMethod))
                    {
                        result = JobQueryResult.NoJob;
                    }
                    else
                    {
                        // Converts the job's tasks to DPTask entries and copies them onto the
                        // item. The returned item is used from then on, and JobSummary is stored
                        // on it for DownloadLastPBA and FinishJob.
                        List<DPTask> tlist = DPUtility.OutputTaskDetails(job.Tasks, _logger);
                        item = DPUtility.TasksInfosTransfer(item, tlist);
                        item.JobSummary = job;
                    }
                }
                return result;
            }
            catch (FaultException<CommonExceptionData> f)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture, "Exception occured when querying job from RM Server: {0}",
                        f.Message), LogLevel.FATAL);
                // Server faults are rethrown unchanged so callers keep the fault detail. Any other
                // failure is wrapped below with the formatted message and the item's string form
                // appended.
                throw;
            }
            catch (Exception exc)
            {
                _logger.Loging("Query Job Exception: " + exc.Message, LogLevel.FATAL);
                string s = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);
                throw new CustomException<AdaptorLayerExpArg>(
                    new AdaptorLayerExpArg(AdaptorName.DPServer, "QueryJobForDevice", s + item),
                    innerException: null);
            }
        }

        /// <summary>
        /// Sends a one-element ID list and reads only the first result. A null or empty reply gives
        /// NoJob. A result without a summary gives NoJob for a managed radio and NoManage
        /// otherwise. When a job is found, its serial number is upper-cased with invariant culture,
        /// except for the "LEX F10" product, so "ab12" becomes "AB12".
        /// </summary>
        private JobQueryResult QueryJobForSingleDevice(DeviceIDType idType, string ID,
            out JobSummary jobSummary)
        {
            jobSummary = null;
            List<string> idList = new List<string>() {ID};
            List<DPJobQueryResult> dpJobQueryResults = ServerAccessor.QueryJobForDevice(idType, idList);
            if (dpJobQueryResults == null || dpJobQueryResults.Count == 0)
            {
                _logger.Loging("Server Error: DPJobQueryResult == null", LogLevel.WARN);
                return JobQueryResult.NoJob;
            }

            jobSummary = dpJobQueryResults[0].JobSummary;
            if (jobSummary == null)
            {
                if (dpJobQueryResults[0].IsManagedRadio)
                {
                    _logger.Loging("Query job result: NoJob", LogLevel.INFO);
                    return JobQueryResult.NoJob;
                }
                else
                {
                    _logger.Loging("Query job result: NoManage", LogLevel.INFO);
                    return JobQueryResult.NoManage;
                }
            }

            if (!string.IsNullOrEmpty(jobSummary.SerialNumber) && jobSummary.ProductIdentifier != "LEX F10")
            {
                jobSummary.SerialNumber = jobSummary.SerialNumber.ToUpperInvariant();
            }

            return JobQueryResult.HaveJob;
        }

        /// <summary>
        /// Download the last PBA from the server.
        /// </summary>
        /// <returns> return null if downloading faild; return the PBA </returns>
        public FileInfo DownloadLastPBA(AstroOtapProxyWorkObject workItem, TaskOpType taskType)
        {
            try
            {
                // Needs JobSummary from an earlier QueryJob. A null reply from the server is
                // logged and turned into a null return instead of an exception.
                byte[] pbaFile = ServerAccessor.DownloadLastPBA(workItem.JobSummary.PbaFileUuid.ToString(),
                    taskType);
                if (pbaFile == null)
                {
                    _logger.Loging(" Download last PBA failed: " + workItem.JobSummary.PbaFileUuid.ToString(),
                        LogLevel.FATAL);
                    return null;
                }
                else
                {
                    _logger.Loging("ConnectionType=" + workItem.ConnectionType.ToString(), LogLevel.INFO);
                    // CPToFile writes the decoded PBA to disk and returns its path, which becomes
                    // the FileInfo handed back to the caller.
                    return new FileInfo(CPToFile(workItem, pbaFile, taskType));
                }
            }
            catch (FaultException<CommonExceptionData> f)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture, "Exception occured when download last PBA: {0}",
                        f.Message), LogLevel.FATAL);
                throw;
            }
            catch (Exception exc)
            {
                string s = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);
                throw new CustomException<AdaptorLayerExpArg>(
                    new AdaptorLayerExpArg(AdaptorName.DPServer, "DownloadLastPBA", s + workItem),
                    innerException: null);
            }
        }

        /// <summary>
        /// Wraps DownloadPackages_Logic with the same fault handling as the other server calls:
        /// faults are rethrown and anything else is wrapped.
        /// </summary>
        public void DownloadPackages(PACType pacType, TaskOpType taskType, AstroOtapProxyWorkObject proxyWorkItem)
        {
            try
            {
                DownloadPackages_Logic(pacType, taskType, proxyWorkItem);
            }
            catch (FaultException<CommonExceptionData> f)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture, "Exception occured when download packages: {0}",
                        f.Message), LogLevel.FATAL);
                throw;
            }
            catch (Exception exc)
            {
                string s = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);
                throw new CustomException<AdaptorLayerExpArg>(
                    new AdaptorLayerExpArg(AdaptorName.DPServer, "DownloadPackages", s + proxyWorkItem),
                    innerException: null);
            }
        }

        public void DownloadPackages_Logic(PACType pacType, TaskOpType taskType, AstroOtapProxyWorkObject proxyWorkItem)
        {
            // Download the packages only when packageList is nonempty for Write operation.
            if (taskType == TaskOpType.CPWrite || taskType == TaskOpType.FWDL)
            {
                // Reads the PBA XML from proxyWorkItem.PbaFileInfo, so the file that
                // DownloadLastPBA returned must already be assigned there.
                PbaObject pbaObj = PbaObject.DeserializeFrom(proxyWorkItem.PbaFileInfo.FullName);
                Dictionary<string, string> files = pbaObj.FindFiles();
                if (files.Count != 0)
                {
                    List<string> packageList = new List<string>();
                    foreach (string fileName in files.Keys)
                    {
                        if (!packageList.Contains(fileName))
                        {
                            packageList.Add(fileName);
                        }
                    }

                    // Builds one entry per package name with Size set to 0, in the order the names
                    // were collected.
                    KeyValuePair<string, DownlaodItemParam>[] packInfoList = new KeyValuePair<string, DownlaodItemParam>[packageList.Count];
                    int index = 0;
                    foreach (string file in packageList)
                    {
                        KeyValuePair<string, DownlaodItemParam> p =
                            new KeyValuePair<string, DownlaodItemParam>(file, new DownlaodItemParam { Size = 0 });
                        packInfoList[index] = p;
                        ++index;
                    }

                    // The async result is kept on the work item so that later code can wait on it.
                    // CPWrite does not wait here and continues while the download runs.
                    proxyWorkItem.PackagesDownloadAsyncResult = ServerAccessor.AsyncDownloadPackages(proxyWorkItem.JobUuid, packInfoList);

                    // FWDL blocks until the download completes. If the async state holds a
                    // CommonException, that exception is thrown so the firmware step never runs on
                    // missing packages.
                    if (taskType == TaskOpType.FWDL)
                    {
                        proxyWorkItem.PackagesDownloadAsyncResult.AsyncWaitHandle.WaitOne();
                        object result = proxyWorkItem.PackagesDownloadAsyncResult.AsyncState;
                        if (result is CommonException)
                        {
                            _logger.Loging("object result = proxyWorkItem.PackagesDownloadAsyncResult.AsyncState;",
                                LogLevel.INFO);
                            throw ((CommonException)result);
                        }
                    }

                    // Points each file at the job's storage folder. Example: file "a.bin" in job
                    // "1234" becomes Path.Combine(Storage, "1234", "a.bin").
                    Dictionary<string, string> newFileDirDic = new Dictionary<string, string>();
                    foreach (string fileName in files.Keys)
                    {
                        string newFilepath = Path.Combine(RMServer.Configuration.Storage, proxyWorkItem.JobUuid,
                            fileName);
                        newFileDirDic.Add(fileName, newFilepath);
                    }

                    pbaObj.ReplaceFilesPath(newFileDirDic);
                }

                // Writes any in-memory file content out to the same job folder and reports whether
                // that changed the PBA.
                bool contentModified = pbaObj.GenerateFileFromMemory(Path.Combine(RMServer.Configuration.Storage, proxyWorkItem.JobUuid));
                // The PBA XML is written back only when its file paths were replaced or its
                // content changed. Otherwise the file on disk is left untouched.
                if ((files.Count != 0) || contentModified)
                {
                    pbaObj.Serialize(proxyWorkItem.PbaFileInfo.FullName);
                }
            }
        }

        public void FinishJob(IWorkObject workObject)
        {
            // Casts to the proxy work item and hands it to UpdateDPJobStatus, which builds and
            // sends the finish request.
            AstroOtapProxyWorkObject proxyWorkObj = workObject as AstroOtapProxyWorkObject;

            UpdateDPJobStatus(proxyWorkObj);
        }

        public void UpdateJobStatusToRunning(AstroOtapProxyWorkObject workItem)
        {
            try
            {
                // The WiFi proxy OTAP case whose first task is FWDL always calls StartExecutingJob
                // with false, even when the job is already marked running.
                if (workItem.ConnectionType == ConnectionMethod.WiFi && workItem.DevInfo != null && workItem.DevInfo.ConnectionInfo != null
                    && workItem.DevInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.Proxy && workItem.Task != null
                    && workItem.Task.TasksList != null && workItem.Task.TasksList.FirstOrDefault() != null && workItem.Task.TasksList[0].TaskOpType == TaskOpType.FWDL)
                {
                    workItem.TimeStamp = ServerAccessor.StartExecutingJob(ConvertExecutorJobBase(workItem),false).Timestamp;
                }
                else if (!workItem.IsJobStatusRunning)
                {
                    if (workItem != null && workItem.DevInfo?.SerialNumber != null && workItem != null && workItem.DevInfo?.RadioID != null)
                    {
                        _logger.Loging(string.Format("FWDL-OTAP : inside UpdateJobStatusToRunning() Radio S/N: {0} ID: {1}", 
                            workItem.DevInfo.SerialNumber, workItem.DevInfo.RadioID), LogLevel.INFO);
                    }
                    workItem.TimeStamp = ServerAccessor.StartExecutingJob(ConvertExecutorJobBase(workItem), true).Timestamp;
                }
                // Set after either branch, so a later call for a non-FWDL item skips the server.
                workItem.IsJobStatusRunning = true;
            }
            catch (FaultException<CommonExceptionData> f)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture,
                        "Exception occured when update job status to running: {0}", f.Message),
                    LogLevel.FATAL);
                // Server faults record SystemError and the fault's own error code on the item
                // before rethrowing as CommonException. Other failures record CommunicationError
                // below, so callers can tell the two apart through ServerError.
                workItem.ServerError.ServerErrorType = ServerErrorType.SystemError;
                workItem.ServerError.ServerErrorCode = f.Detail.ErrorCode;
                throw new CommonException(f.Detail);
            }
            catch (Exception exc)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture,
                        "Communication Exception occured when update job status to running: {0}", exc.Message),
                    LogLevel.FATAL);
                workItem.ServerError.ServerErrorType = ServerErrorType.CommunicationError;
                workItem.ServerError.ServerErrorCode = CommonErrorCode.CommunicationError;
                string s = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);
                throw new CustomException<AdaptorLayerExpArg>(
                    new AdaptorLayerExpArg(AdaptorName.DPServer, "UpdateJobStatusToRunning", s + workItem),
                    innerException: null);
            }
        }

        private Pritatro.CommonCPS.Server.EntityModel.ExecutorJobBase ConvertExecutorJobBase(AstroOtapProxyWorkObject workItem)
        {
            // new Guid(string) throws a FormatException when JobUuid is not a GUID. The current
            // TimeStamp is sent so the server can check it against its own.
            return new Pritatro.CommonCPS.Server.EntityModel.ExecutorJobBase
            {
                JobUuid = new Guid(workItem.JobUuid),
                TimeStamp = workItem.TimeStamp
            };
        }

        public void UpdateJobStatusToPending(AstroOtapProxyWorkObject workItem)
        {
            try
            {
                // Rolls the job back on the server and keeps the timestamp it returns. Failures
                // are logged with the formatted message and rethrown as they are.
                workItem.TimeStamp = ServerAccessor.RollbackJob(ConvertExecutorJobBase(workItem)).Timestamp;
            }
            catch (Exception exc)
            {
                string s = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);

                _logger.Loging(s, LogLevel.FATAL);
                throw;
            }
        }

        public void UploadErrorCode(IWorkObject workItem, CommonErrorCode errorCode)
        {
            // Reports the failure code for the job. The job UUID must parse as a GUID.
            ServerAccessor.JobFailed(new Guid(workItem.JobUuid), errorCode);
        }

        #region Private Methods

        /// <summary>
        /// One radio is done with the task,then update server status
        /// </summary>
        /// <param name="workItem"></param>
        private void UpdateDPJobStatus(AstroOtapProxyWorkObject workItem)
        {
            // Starts from the item's own UUID and timestamp. For task types other than CPWrite,
            // FWDL and CPRead, only these are sent to FinishJob.
            UpdateDPJobData jobData = new UpdateDPJobData(workItem.ConnectionType)
            {
                JobUuid = workItem.JobUuid,
                TimeStamp = workItem.TimeStamp,
            };

            //Upload CP
            try
            {
                if (workItem.MajorTaskType == TaskOpType.CPWrite ||
                    workItem.MajorTaskType == TaskOpType.FWDL)
                {
                    _logger.Loging("Upload CP For Proxy By Write.", LogLevel.INFO);
                    // The session ID comes from AdditionInfoList under the SESSIONID key. A
                    // missing key or a non-numeric value throws, and the general catch below wraps
                    // it.
                    workItem.JobSummary.SessionID = Int32.Parse(workItem.AdditionInfoList[AddtionsInfoConstKey.SESSIONID],
                        CultureInfo.InvariantCulture);
                    // Null or empty version strings are sent as "" so the request never carries
                    // null for these fields.
                    jobData.UpdateRequest.FirmwareVer = string.IsNullOrEmpty(workItem.JobSummary.FirmwareVer) ? "" : workItem.JobSummary.FirmwareVer;
                    jobData.UpdateRequest.PrevFirmwareVer = string.IsNullOrEmpty(workItem.DevInfo.SoftwareVersion) ? "" : workItem.DevInfo.SoftwareVersion;
                    jobData.UpdateRequest.RequestedCpVer = string.IsNullOrEmpty(workItem.JobSummary?.CodeplugVersion) ? "" : workItem.JobSummary.CodeplugVersion;
                    jobData.UpdateRequest.CrunchedCpVer = string.IsNullOrEmpty(workItem.Pba?.CodeplugData?.CPVersion) ? "" : workItem.Pba.CodeplugData.CPVersion;
                    jobData.UpdateRequest.SessionID = !workItem.JobSummary.SessionID.HasValue ? 0
                        : workItem.JobSummary.SessionID.Value;
                    jobData.UpdateRequest.IsOTAPJob = workItem.ConnectionType == ConnectionMethod.WiFi;
                    // IsWiFiJob depends on the device instance name containing "WiFi", which is
                    // separate from the connection-method check used for IsOTAPJob.
                    jobData.UpdateRequest.IsWiFiJob = workItem.DevInfo.ConnectionInfo?.DeviceInstance != null &&
                        workItem.DevInfo.ConnectionInfo.DeviceInstance.Contains("WiFi");
                    jobData.UpdateRequest.IsFWDLJob = workItem.DevInfo != null && workItem.DevInfo.ConnectionInfo != null
                    && workItem.DevInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.Proxy && workItem.Task != null
                    && workItem.Task.TasksList != null && workItem.Task.TasksList[0].TaskOpType == TaskOpType.FWDL;
                    jobData.IsIdenticalWrite = workItem.Task.IsIdentical;
                    jobData.IsSwitchOverOnly = false;
                    // An identical write sends no PBA data. Only a changed codeplug gets the
                    // combined PBA and device info.
                    if (!jobData.IsIdenticalWrite)
                    {
                        jobData.XpbaData = CombinePbaAndDeviceInfo(workItem);
                    }
                }
                else if (workItem.MajorTaskType == TaskOpType.CPRead)
                {
                    _logger.Loging("Upload CP for Proxy by Read.", LogLevel.INFO);
                    if (workItem.DevInfo != null)
                    {
                        // Casts DevInfo to AstroDeviceInfo, so any other DeviceInfo type throws
                        // InvalidCastException, which the general catch then wraps.
                        jobData.UpdateRequest.MaceType = ((AstroDeviceInfo)workItem.DevInfo).MaceSecureHardwareType;
                        jobData.UpdateRequest.MaceVersion = ((AstroDeviceInfo)workItem.DevInfo).MaceSecureHardwareVersion;
                    }

                    // A read always uploads the combined PBA and device info, whatever the MACE
                    // fields held.
                    jobData.XpbaData = CombinePbaAndDeviceInfo(workItem);
                }

                ServerAccessor.FinishJob(jobData);
            }
            catch (FaultException<CommonExceptionData> f)
            {
                _logger.Loging(
                    string.Format(CultureInfo.InvariantCulture, "Exception occured when querying job from RM Server: {0}",
                        f.Message), LogLevel.FATAL);
                throw;
            }
            catch (Exception exc)
            {
                string formatExceptionMsg = DPExecutorUtility.FormatExpMsg(exc, toConsole: true);
                throw new CustomException<AdaptorLayerExpArg>(
                    new AdaptorLayerExpArg(AdaptorName.DPServer, "WirelessUpdateCPForProxy",
                        formatExceptionMsg + workItem), innerException: null);
            }
        }

        public JobStatusUpdateResult UpdateFWDLWithRadioProgressAsync(AstroOtapProxyWorkObject matchingWorkItem, UpdateDPJobData updateJobReq)
        {
            JobStatusUpdateResult result = new JobStatusUpdateResult();
            try
            {
                // The PBA and device info are attached only when the codeplug write has finished
                // and the job is not being restarted. Every other progress update goes out without
                // them.
                if (updateJobReq.UpdateRequest.IsFWDLCodeplugWriteComplete && !updateJobReq.UpdateRequest.IsFwdlRestartJob)
                {
                    updateJobReq.XpbaData = CombinePbaAndDeviceInfo(matchingWorkItem);
                }
                // Runs synchronously and returns the server's result. Any failure is logged and
                // rethrown unchanged.
                result = ServerAccessor.UpdateFWDLProgressJob(updateJobReq);
            }
            catch (Exception)
            {
                _logger.Loging("FWDL: Exception occurred updating radio download progress.", LogLevel.FATAL);
                throw;
            }
            return result;
        }

        private bool CheckUpgradeAbility(JobSummary job, PbaObject radioPBA, ConnectionMethod connectionMethod,
            ProductFamily family)
        {
            // The result depends only on the connection method and the job. It is the job's
            // UpgradeAbility for WiFi with a known value, and false in every other case, including
            // a null value.
            if (connectionMethod == ConnectionMethod.WiFi && job != null)
            {
                if (job.UpgradeAbility.HasValue)
                {
                    return job.UpgradeAbility.Value;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// write CP to a file
        /// </summary>
        /// <param name="wi"></param>
        /// <param name="pbaFile"></param>
        /// <returns></returns>
        private string CPToFile(AstroOtapProxyWorkObject wi, byte[] pbaFile, TaskOpType taskType)
        {
            List<byte[]> CPCheckSumList = new List<byte[]>(2);
            JobSummary jobSummary = wi.JobSummary;

            // Decode gives a list where entry 0 holds the PBA bytes and entry 1 holds a serialized
            // DeviceInfo, which is cast back here.
            CPCheckSumList = CombineTool.Decode(pbaFile);
            DeviceInfo devInfoDecode = (DeviceInfo)CombineTool.ByteArrayToObject(CPCheckSumList[1]);

            if (devInfoDecode?.ConnectionInfo != null &&
                wi.ConnectionType == ConnectionMethod.WiFi)
            {
                // Over WiFi, the session ID stored in the decoded device info replaces the item's
                // SessionId.
                wi.SessionId = devInfoDecode.ConnectionInfo.SessionID;
            }

            // Builds the name as serial number, "_", work ID with its hyphens removed, then
            // ".XML", inside the job's storage folder. Example: serial "AB12" and work ID "1a-2b"
            // give "AB12_1a2b.XML".
            string pbaFileName =
                Path.Combine(RMServer.Configuration.StorageJobFolder(jobSummary.JobUuid.ToString()),
                    jobSummary.SerialNumber + "_" + wi.WorkID.WorkID.Replace("-", "")) + FilePbaPostfix;
            // checkVersion: false lets a PBA of any version be read and rewritten as XML.
            PbaObject.DeserializeFromBytes(CPCheckSumList[0], checkVersion: false).Serialize(pbaFileName);

            SerializationHelper.SetFilePermission(pbaFileName);

            // Backup mode is active only when SequenceFirst is exactly "Backup" in an ordinal,
            // case-sensitive comparison.
            if (string.Compare(_appConfiguration.SequenceFirst, "Backup", StringComparison.Ordinal) == 0)
            {
                PbaObject.DeserializeFromBytes(CPCheckSumList[0], checkVersion: false).Serialize(pbaFileName);
                string newName = wi.JobSummary.JobName;
                // Makes the job name usable in a file name. For example, "Job:1" becomes "Job_1".
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    newName = newName.Replace(c, '_');
                }
                string pbaFileNameBackup = DPExecutorUtility.GetBackupFilePath(
                                                    EnvironmentHelper.ProxyFolder, pbaFileName, newName)
                                                + ".xpba";
                try
                {
                    // The backup keeps the raw downloaded bytes with an ".xpba" extension. A
                    // failed write is only logged, so the backup never stops the download.
                    File.WriteAllBytes(pbaFileNameBackup, pbaFile);
                }
                catch (Exception e)
                {
                    _logger.Loging(e);
                }
            }

            // Returns the path only if the file really exists. Otherwise it throws with the path
            // as the message, which callers wrap like any other failure.
            if (File.Exists(pbaFileName))
            {
                return pbaFileName;
            }
            else
            {
                throw new ApplicationException(pbaFileName);
            }
        }

        private byte[] CombinePbaAndDeviceInfo(AstroOtapProxyWorkObject workObj)
        {
            // Writes the PBA under ProxyFolder, then ProxyFilesFolderPath, then PbaFileFolderPath.
            string pbaFilePath = Path.Combine(
                EnvironmentHelper.ProxyFolder,
                _appConfiguration.ProxyFilesFolderPath,
                _appConfiguration.PbaFileFolderPath);
            // The "N" format gives 32 hex digits without hyphens, so "1a2b…" style IDs produce
            // names like RadioID_1a2b….xml. Guid.Parse throws if WorkID is not a GUID.
            string guidString = Guid.Parse(workObj.WorkID.WorkID).ToString("N");
            string xmlPbaName = workObj.DevInfo.RadioID + "_" + guidString + ".xml";

            string xmlPbaPath = Path.Combine(pbaFilePath, xmlPbaName);
            // The value returned by Serialize is kept as an int and passed to Encode along with
            // the file path.
            int ret = (int)workObj.Pba.Serialize(xmlPbaPath);

            if (workObj.DevInfo.ConnectionInfo != null)
            {
                // The archive session ID from the PBA overwrites the connection session ID before
                // encoding, so the encoded device info carries it.
                workObj.DevInfo.ConnectionInfo.SessionID = workObj.Pba.CodeplugData.ArchiveSessionID;
            }

            SerializationHelper.SetFilePermission(xmlPbaPath);
            // Packs the PBA file and the updated device info into a single byte array for the
            // server upload.
            return CombineTool.Encode(xmlPbaPath, ret, workObj.DevInfo);
        }

        public void GetLicense(string ID, out byte[] response)
        {
            // Passes the request straight to the server accessor, which fills the response.
            ServerAccessor.GetLicense(ID, out response);
        }

        public Guid ReplaceCVNWithOMAP(Guid cvnFileUuid)
        {
            // Returns the server's replacement UUID for the given CVN file UUID unchanged.
            return ServerAccessor.ReplaceCVNWithOMAP(cvnFileUuid);
        }

        #endregion
    }
}
