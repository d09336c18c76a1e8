/*
 * Turns server job summaries into AstroOtapProxyWorkObject work items for the work item manager.
 * For a newly offered job it skips serial numbers already buffered, unlocks and then locks the job
 * on the server, and requires a WACN. It then builds a presence identifier and creates the item in
 * the downloading stage. For orphaned firmware-download jobs it polls the server until the query
 * succeeds, retrying every minute. It keeps wireless-compatible jobs in listed statuses and
 * rebuilds each as a reconstructed item in the uploading stage, with device info taken from the
 * summary. Both paths finish by copying job details onto the item through DPUtility.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Proxy.CCCAdapter;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Device;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.JobServiceAccessor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Threading.Tasks;

namespace Pritatro.Common.ProxyCore.Service
{
    /// <summary>
    /// The only consumer shown, CreateWorkItemFromDevice, ignores it.
    /// </summary>
    public class WorkItemCreationArgs
    {
        public IDeviceBase Device { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
        public bool Ready { get; set; }
        public JobSummary JobSummary { get; set; }
        public WorkStatus WorkStatus { get; set; }
        public ConnectionMethod ConnMethod { get; set; }
    }

    public class DPWorkItemFactory : IDPWorkItemFactory, IWorkItemFactory
    {
        private readonly DPWorkItemManager _dpWorkItemManager;
        private readonly DPDeviceService _dpDeviceService;
        private readonly DeviceFactory _deviceFactory;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public DPWorkItemFactory(DPWorkItemManager dpWorkItemManager, DPDeviceService dpDeviceService,
             DeviceFactory deviceFactory, AppConfiguration appConfiguration, ICommonLog logger)
        {
            _dpWorkItemManager = dpWorkItemManager;
            _dpDeviceService = dpDeviceService;
            _deviceFactory = deviceFactory;
            _appConfiguration = appConfiguration;
            _logger = logger;
        }
        /// <summary>
        /// Leaves every collaborator null. On such an instance only CreateWorkItem,
        /// CreateWorkItemFromDevice and CreatePresentityForDevice run without touching a field.
        /// </summary>
        public DPWorkItemFactory()
        { }
        /// <summary>
        /// Always returns null, whatever the event.
        /// </summary>
        public IWorkObject CreateWorkItem(IEventObject evt)
        {
            return null;
        }

        /// <summary>
        /// Returns true only when a work object was built and the manager's AddWorkItem accepted
        /// it. A null work object or a refused add both give false.
        /// </summary>
        public bool CreateWorkItemFromJobSummary(IDPServerAccessor serverAccessor, ConnectionMethod connType, JobSummary job, IDeviceBase device)
        {
            bool result = false;
            var workObject = CreateProxyWorkObjectFromJobSummary(serverAccessor, connType, job, device);
            if (null != workObject)
            {
                _logger.Loging("add new work item: " + connType.ToString() + " - " + job.DeviceID, LogLevel.Debug);
                result = _dpWorkItemManager.AddWorkItem(workObject);
                _logger.Loging("Create new work item finished" + connType.ToString() + "_" + job.DeviceID, LogLevel.Debug);
            }
            if(!result)
            {
                _logger.Loging("Work item already exist " + job.JobUuid.ToString(), LogLevel.Debug);
            }
            return result;
        }

        public AstroOtapProxyWorkObject CreateProxyWorkObjectFromJobSummary(IDPServerAccessor serverAccessor, ConnectionMethod connType, JobSummary job, IDeviceBase device)
        {
            // A job whose serial number is already buffered returns null without any server call.
            // Otherwise the job is unlocked and then locked again with the same UUID and
            // timestamp, and a failed lock returns null.
            if (!_dpWorkItemManager.FindWorkItemInBufferedPNListBySerialNumber(job.SerialNumber))
            {
                serverAccessor.UnlockJob(new ExecutorJobBase
                {
                    JobUuid = job.JobUuid,
                    TimeStamp = job.TimeStamp
                });
            }
            else
            {
                return null;
            }

            if (false == serverAccessor.LockJob(new ExecutorJobBase
            {
                JobUuid = job.JobUuid,
                TimeStamp = job.TimeStamp
            }))
            {
                return null;
            }

            // Checked after locking, so a job with no WACN is unlocked again with no work item.
            if(job.WacnID == null)
            {
                serverAccessor.UnlockJob(new ExecutorJobBase
                {
                    JobUuid = job.JobUuid,
                    TimeStamp = job.TimeStamp
                });
                return null;
            }
            // The WACN and the device's radio ID must parse as int, or int.Parse throws after the
            // job is already locked.
            string presityJson = CreatePresentityForDevice(job.WacnID.ToString(), _appConfiguration.AstroSystemId, device.RadioID, _appConfiguration.AgencySIPDomain);
            RadioPresenceData onLinePresenceData = new RadioPresenceData();
            // A fresh job starts in the Downloading stage with the device in Offering state and an
            // empty presence record.
            var workObject = AstroOtapProxyWorkObject.CreateAstroOtapProxyWorkObject(
                                connType,
                                _appConfiguration.PNMode,
                                job,
                                device,
                                presityJson,
                                onLinePresenceData,
                                WorkStatus.Downloading,
                                 DeviceState.Offering);

            // Runs after creation, so the copied job information is applied to the finished work
            // object.
            DPUtility.AssignJobInformationForWorkItem(workObject, job, _logger);

            return workObject;
        }

        /// <summary>
        /// Always returns null; the arguments are not read.
        /// </summary>
        public AstroOtapProxyWorkObject CreateWorkItemFromDevice(WorkItemCreationArgs item)
        {
            return null;
        }

        /// <summary>
        /// Blocks the caller until the server query returns, and the query itself retries without
        /// limit. The result is a list of rebuilt work items; they are returned to the caller and
        /// not added to the manager here.
        /// </summary>
        public List<AstroOtapProxyWorkObject> CreateWorkItemForOrphantFwdlActiveJobs(IDPServerAccessor serverAccessor)
        {
            var resultWorkObject = new List<AstroOtapProxyWorkObject>();
            List<JobSummary> remoteActiveJobs = new List<JobSummary>();
            var task = Task.Run(() => QueryServerForListOfActiveFwdlDPJobs(serverAccessor));
            task.Wait();
            remoteActiveJobs = task.Result;

            // Only wireless is considered, so jobs whose connection method is incompatible with
            // wireless are skipped.
            ConnectionMethod connType = ConnectionMethod.Wireless;

            if (remoteActiveJobs != null && remoteActiveJobs.Count > 0)
            {
                foreach (JobSummary rJob in remoteActiveJobs)
                {
                    // Summaries that are null or lack a serial number are skipped before the
                    // status filter.
                    if (rJob != null && rJob.SerialNumber != null && ConfigUtilities.IsConnTypeCompatibleWithJob(connType, rJob.ConnectionMethod))
                    {

                        //the below status list contains status retrieved from server
                        //so those status matching this list need to be reconstructed into workitem and resent for farther operation
                        if (rJob.JobStatus == JobStatus.Servicing ||
                            rJob.JobStatus == JobStatus.DownloadStartedToRadio ||
                            rJob.JobStatus == JobStatus.FwdlDownloadedToRadio ||
                            rJob.JobStatus == JobStatus.FwdlUploadStarted ||
                            rJob.JobStatus == JobStatus.FwdlJobUploaded ||
                            rJob.JobStatus == JobStatus.FwdlJobAppliedSuccessfully ||
                            rJob.JobStatus == JobStatus.FwdlJobCompletedSuccessfully ||
                            rJob.JobStatus == JobStatus.FwdlUpdateTalkgroupXcmpCompleted ||
                            rJob.JobStatus == JobStatus.FwdlJobReapplySuccessful ||
                            rJob.JobStatus == JobStatus.FwdlJobReapplyFailed ||
                            rJob.JobStatus == JobStatus.FwdlDownloadFailedAndRollbackStarted ||
                            rJob.JobStatus == JobStatus.FwdlJobReverted)

                        {
                            // The radio is built before the WACN check, so a job without a WACN
                            // still creates a radio but yields no work item.
                            IDeviceBase radio = _deviceFactory.CreateRadioFromJobSummary(connType, rJob);
                            if (null != rJob.WacnID)
                            {
                                var presityJson = CreatePresentityForDevice(rJob.WacnID.ToString(), _appConfiguration.AstroSystemId, radio.RadioID, _appConfiguration.AgencySIPDomain);
                                RadioPresenceData presenceData = new RadioPresenceData();
                                // Rebuilt items start in the Uploading stage with the device in
                                // PnOff state, and are flagged Reconstructed just below.
                                var workObject = AstroOtapProxyWorkObject.CreateAstroOtapProxyWorkObject(
                                                connType,
                                                _appConfiguration.PNMode,
                                                rJob,
                                                radio,
                                                presityJson,
                                                presenceData,
                                                WorkStatus.Uploading,
                                                DeviceState.PnOff);
                                workObject.WorkListItemStatus = WorkListItemStatus.Reconstructed;
                                DeviceInfo devInfo = new DeviceInfo();
                                devInfo.Family = ProductFamily.Astro;
                                devInfo.SerialNumber = rJob.SerialNumber;
                                devInfo.RadioID = rJob.RadioID.ToString();
                                // Drops the first character of the firmware version, so a
                                // five-character value keeps its last four. A null value throws
                                // NullReferenceException and an empty one throws
                                // ArgumentOutOfRangeException.
                                devInfo.PendingBBFSuiteVersion = rJob.FirmwareVer.Substring(1);
                                devInfo.ConnectionInfo = new ConnectionInfo();
                                devInfo.ConnectionInfo.ConnectionType = ConnectionType.Network;
                                devInfo.GdgJobRadioStatusInfo = new GdgJobRadioStatus();
                                // Nullable fields the server left empty take their default values
                                // here.
                                devInfo.GdgJobRadioStatusInfo.GdgJobRadioProgress = rJob.FwdlDownloadProgress.GetValueOrDefault();
                                devInfo.GdgJobRadioStatusInfo.IsCodeplugUpdated = rJob.IsFwdlCodeplugWriteCompleted.GetValueOrDefault();
                                devInfo.GdgJobRadioStatusInfo.IsXcmpTalkGroupCompleted = rJob.IsFwdlTalkgroupXcmpCompleted.GetValueOrDefault();
                                devInfo.GdgJobRadioStatusInfo.ServerJobGuid = rJob.JobUuid.ToString();
                                devInfo.GdgJobRadioStatusInfo.ServerJobTimeStamp = rJob.TimeStamp;
                                // Marks the device info as a restarted firmware-download job,
                                // unlike the fresh path, which builds no device info here.
                                devInfo.GdgJobRadioStatusInfo.IsFwdlRestartJob = true;
                                devInfo.GdgJobRadioStatusInfo.FwdLanguagePack = rJob.FwdLanguagePack.GetValueOrDefault();
                                devInfo.GdgJobRadioStatusInfo.FwdLanguagePackVersion = rJob.FwdLanguagePackVersion;

                                DPUtility.AssignJobInformationForWorkItem(workObject, rJob, _logger);

                                // Assigned last, so this rebuilt device info is what the item
                                // keeps, whatever the creation and assignment steps set before.
                                workObject.DevInfo = devInfo;

                                resultWorkObject.Add(workObject);
                            }
                        }
                    }
                }
            }
            return resultWorkObject;
        }

        /// <summary>
        /// Loops until ListRunningFwdlDPJobs returns without throwing. Each failure is logged
        /// without its exception detail and followed by a wait. The server's result is returned as
        /// is, even if null, which the caller checks.
        /// </summary>
        public List<JobSummary> QueryServerForListOfActiveFwdlDPJobs(IDPServerAccessor serverAccessor)
        {
            bool success = false;
            List<JobSummary> remoteActiveJobs = new List<JobSummary>();

            while (false == success)
            {
                try
                {
                    remoteActiveJobs = serverAccessor.ListRunningFwdlDPJobs();
                    success = true;
                }
                catch (Exception)
                {
                    _logger.Loging("FWDL : Exception occurred when reconstructing GDG jobs.", LogLevel.Error);
                }

                if (false == success)
                {
                    _logger.Loging("FWDL : Cannot establish connection to server when reconstructing GDG jobs. Will retry in one minute.", LogLevel.Error);
                    // 60000 ms is one minute, and the calling thread is blocked for all of it.
                    Thread.Sleep(60000);
                }
            }

            return remoteActiveJobs;
        }


        /// <summary>
        /// Formats each number as lowercase hex, left-padded with zeros to 5, 3 and 6 digits. For
        /// example, WACN "1", system 10 and unit "255" with domain d give
        /// "pres:suid.00001.00a.0000ff@d". PadLeft never truncates, so longer values keep all their
        /// digits.
        /// </summary>
        public string CreatePresentityForDevice(string wacnID, int systemID, string unitID, string SIPDomain)
        {
            return "pres:suid." + (int.Parse(wacnID)).ToString("x").PadLeft(5, '0') + "." + (systemID).ToString("x").PadLeft(3, '0') + "." +
            (int.Parse(unitID)).ToString("x").PadLeft(6, '0') + "@" + SIPDomain;
        }
    }
}
