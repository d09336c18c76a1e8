/*
 * Runs a job's task list against one device through a device operation service. Concrete
 * subclasses supply device lookup, the upgrade and write steps, and, per task type, the operation
 * parameters and handlers that Run looks up. Run resolves device info and opens an operation
 * service from the parameters registered for the job's major task type. It wraps that service in a
 * DeviceAccessor, validates the radio against the job summary, then runs each task's handler in
 * list order and marks it complete. A failure inside the session rolls device changes back and
 * rethrows, and the accessor is cleared afterwards either way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Force.DeepCloner;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.ProxyCore.Processor.JobExecutionProcessor;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.Common.UIController;
using IJobExecutor = Pritatro.DPCommon.CommonCoreInterface.IJobExecutor;
using IOperationEventHandler = Pritatro.DPCommon.CommonCoreInterface.IOperationEventHandler;

namespace Pritatro.Common.ProxyCore.Processor
{
    public abstract class JobExecutor : IJobExecutor
    {
        /// <summary>
        /// Set only while Run is inside the session: it is created after the operation service
        /// opens and reset to null by EndExecution, and ValidateDevice and DoReadTask both depend
        /// on it.
        /// </summary>
        protected DeviceAccessor _deviceAccessor;
        protected AstroOtapProxyWorkObject? _proxyWorkObj;
        /// <summary>
        /// Retry count, fixed at 3 by the constructor and passed to both the operation service and
        /// the DeviceAccessor.
        /// </summary>
        protected int _tryTimes;

        protected IDPJobService _dpJobService;
        protected IDeviceService _dpDevService;
        /// <summary>
        /// Run reads only the entry for the job's major task type, which supplies the radio
        /// operation and pending-deploy flag for the whole session; filled through
        /// AddOperationParameters.
        /// </summary>
        protected Dictionary<TaskOpType, DeviceOperationParameters> TaskOP_RadioOP_Map_Table = new Dictionary<TaskOpType, DeviceOperationParameters>();
        /// <summary>
        /// Holds one handler per task type, filled through AddTaskHandler; ExecuteTask looks up
        /// every task in the list here.
        /// </summary>
        protected Dictionary<TaskOpType, TaskHandler> TaskHandlerTable = new Dictionary<TaskOpType, TaskHandler>();

        public abstract ConnectionMethod DPConnectionMethod { get; }
        
        protected readonly GUIManager GuiManager;
        protected readonly ICommonLog _logger;

        protected JobExecutor(IDPJobService jobService,
            IDeviceService devService,
            IWorkObject workObj,
            GUIManager guiManager,
            ICommonLog logger)
        {
            // Stored only when the work object is an AstroOtapProxyWorkObject; any other type
            // leaves this null.
            _proxyWorkObj = workObj as AstroOtapProxyWorkObject;
            _dpJobService = jobService;
            _dpDevService = devService;
            _tryTimes = 3;
            GuiManager = guiManager;
            _logger = logger;
        }

        public IWorkObject WorkObject => _proxyWorkObj;

        private DeviceOperationParameters GetOperationParametersByTask(TaskOpType type)
        {
            // Returns null for an unregistered type instead of throwing; Run turns that null into
            // an "Unsupported task type" exception.
            if (TaskOP_RadioOP_Map_Table.Keys.Contains(type))
            {
                return TaskOP_RadioOP_Map_Table[type];
            }
            return null;
        }

        private TaskHandler GetTaskHandlerByTask(TaskOpType type)
        {
            if (TaskHandlerTable.Keys.Contains(type))
            {
                return TaskHandlerTable[type];
            }
            return null;
        }

        protected virtual void ValidateBasicInfo(AstroOtapProxyWorkObject workObj)
        {
            string errMsg = string.Empty;

            // The job serial must equal the device's unicode serial exactly (ordinal,
            // case-sensitive), while the model check below runs only when the job carries a model
            // number, so an empty job model accepts any device model.
            if (!string.Equals(workObj.JobSummary.SerialNumber, _dpDevService.GetUnicodeSerialNumber(workObj.DevInfo),
                    StringComparison.Ordinal))
            {
                errMsg = string.Format(CultureInfo.InvariantCulture,
                    "DeviceID number mismatched, job number: {0}, device number: {1}", workObj.JobSummary.SerialNumber,
                    workObj.DevInfo.SerialNumber);
                throw new CommonException(CommonErrorCode.JobInfoAndDeviceInfoMismatchSerialNumber, errMsg);
            }

            if (!string.IsNullOrEmpty(workObj.JobSummary.ModelNumber) &&
                string.Compare(workObj.JobSummary.ModelNumber, workObj.DevInfo.ModelNumber, StringComparison.Ordinal) != 0)
            {
                errMsg = string.Format(CultureInfo.InvariantCulture,
                    "Model number mismatched, job number: {0}, device number: {1}", workObj.JobSummary.ModelNumber,
                    workObj.DevInfo.ModelNumber);
                throw new CommonException(CommonErrorCode.JobInfoAndDeviceInfoMismatchModelNumber, errMsg);
            }
        }

        protected void UpdateJobStatusToRunning(AstroOtapProxyWorkObject item)
        {
            // Skips the service call only when the first task is a CPS upgrade and the job is
            // already marked running; every other case, including a null stored work object,
            // reaches it.
            if (!(_proxyWorkObj != null && _proxyWorkObj.Task?.TasksList[0]?.TaskOpType == TaskOpType.CPSUpgrade &&
                  _proxyWorkObj.IsJobStatusRunning))
            {
                //CPS service will check the radio status to make sure it can be upgraded.
                _dpJobService.UpdateJobStatusToRunning(item);
                if (item?.DevInfo?.SerialNumber != null && item?.DevInfo?.RadioID != null)
                {
                    _logger.Loging(
                        $"FWDL-OTAP _proxyWorkObj : done UpdateJobStatusToRunning() Radio S/N: {item.DevInfo.SerialNumber} ID: {item.DevInfo.RadioID}");
                }
            }
        }

        public void Run(IOperationEventHandler progress)
        {
            AstroOtapProxyWorkObject? workObj = _proxyWorkObj;
            var originalDeviceInfo = GetDeviceInfo(workObj);
            DeviceInfo deepCopyOriginalDeviceInfo = new();
            if (originalDeviceInfo != null)
            {
                // For an OTAP base-cloning job on a subscriber connection, a deep copy of the
                // device info is kept for the outer catch; for all other jobs the copy stays an
                // empty DeviceInfo.
                if (workObj?.ConnectionType == ConnectionMethod.OTAP && workObj.Task?.TasksList?[0].TaskOpType == TaskOpType.BaseCloning && originalDeviceInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.Subscriber)
                {
                    deepCopyOriginalDeviceInfo = deepCopyOriginalDeviceInfo.CloneDevInfo(originalDeviceInfo);
                }
            }

            // Only the major task type selects operation parameters for the session, even when the
            // task list holds several task types.
            var opEntry = GetOperationParametersByTask(workObj.MajorTaskType);
            if (opEntry == null)
            {
                throw new Exception("Unsupported task type!");
            }

            if (workObj.PbaFileInfo != null)
            {
                // The PBA is loaded before GetSessionParameter, which checks Pba.CodeplugData to
                // decide whether to pass the previous session ID.
                workObj.Pba = PbaObject.DeserializeFrom(workObj.PbaFileInfo.FullName);
            }

            var sessionParameter = GetSessionParameter(workObj);

            // Subclass hook called after session parameters are built and before the operation
            // service is created; the base version does nothing.
            ExecutingBeforeOpenSession();

            try
            {
                // The service is disposed when this block exits, after the inner catch has
                // requested rollback and EndExecution has run.
                using (var deviceOperationService = _dpDevService.CreateOperationService(originalDeviceInfo, progress, opEntry.OpType, this._tryTimes, sessionParameter, opEntry.PendingDeploy))
                {
                    try
                    {
                        _deviceAccessor = new DeviceAccessor(workObj, deviceOperationService, _tryTimes, GuiManager, _logger);

                        GdgJobRadioStatus gdgJobRadioStatus = null;
                        // The radio-status info is snapshotted before ValidateDevice and written
                        // back afterwards, so whatever reading extended info leaves in that field
                        // is replaced by the earlier value.
                        if (workObj.DevInfo != null && workObj.DevInfo.GdgJobRadioStatusInfo != null)
                        {
                            gdgJobRadioStatus = workObj.DevInfo.GdgJobRadioStatusInfo.DeepClone();
                        }

                        ValidateDevice();

                        if (gdgJobRadioStatus != null)
                        {
                            workObj.DevInfo.GdgJobRadioStatusInfo = gdgJobRadioStatus;
                        }

                        // Tasks run one after another in list order; the first exception stops the
                        // loop, so later tasks are neither run nor marked complete.
                        foreach (var task in workObj.Task.TasksList)
                        {
                            ExecuteTask(task, workObj, originalDeviceInfo, deviceOperationService);
                            // XPR_Satellite devices skip per-task completion marking, and every
                            // other device reports each task with the session ID from the original
                            // device info.
                            if (workObj?.DevInfo?.Family != ProductFamily.XPR_Satellite)
                            {
                                MarkTaskAsCompleted(task, originalDeviceInfo.ConnectionInfo.SessionID);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Rollback is requested on the operation service before the error is
                        // logged and rethrown, so it happens even for a cancelled job.
                        deviceOperationService.RollbackDeviceChange();
                        _logger.Loging("Task execution failed: " + ex.Message);
                        throw;
                    }
                    finally
                    {
                        EndExecution();
                    }

                    // All done! 
                    workObj.WorkStatus = WorkStatus.SUCCESS;
                }
            }
            catch (Exception)
            {
                // Puts the deep copy back only in the same case in which it was taken and only
                // when DevInfo has become null; the exception is rethrown unchanged in all cases.
                if (workObj.Task?.TasksList?[0].TaskOpType == TaskOpType.BaseCloning && 
                    workObj.ConnectionType == ConnectionMethod.OTAP && 
                    deepCopyOriginalDeviceInfo.ConnectionInfo.OtapConnectionType == OTAPConnectionType.Subscriber && 
                    workObj.DevInfo == null)
                {
                    // Backup the deep copy device info in the work object
                    workObj.DevInfo = deepCopyOriginalDeviceInfo;
                }
                throw;
            }
        }

        private void MarkTaskAsCompleted(ProxyWorkObject.TaskContent task, ushort sessionId)
        {
            _dpJobService.MarkTaskAsCompleted(_proxyWorkObj, task, sessionId);
        }

        private void ExecuteTask(ProxyWorkObject.TaskContent task, AstroOtapProxyWorkObject workObj,
            DeviceInfo devInfo, IDeviceOperationService iOpService)
        {
            // Checked before every task, so cancellation, deletion or expiry takes effect between
            // tasks, and the thrown JobCancelled passes through Run's rollback path.
            if (workObj.IsJobStop)
            {
                _logger.Loging("Job has been cancelled, deleted or expired. So ignore this job.");
                throw new CommonException(CommonErrorCode.JobCancelled);
            }

            // A task type with no handler is only logged as an error and execution continues; Run
            // still marks that task completed.
            TaskHandler handler = GetTaskHandlerByTask(task.TaskOpType);
            if (handler != null)
            {
                handler(workObj, iOpService, task);
            }
            else
            {
                _logger.Loging("Unexpected task type: " + task.TaskOpType, LogLevel.Error);
            }
        }

        protected virtual void EndExecution()
        {
            _deviceAccessor = null;
        }

        protected virtual SessionParameter GetSessionParameter(AstroOtapProxyWorkObject workObj)
        {
            // The previous session ID stays 0 unless the PBA carries codeplug data, in which case
            // the work object's stored session ID is used; with no PBA file the result is
            // SessionParameter(0, true).
            ushort prevSessionId = 0;
            if (workObj?.Pba?.CodeplugData != null)
            {
                prevSessionId = workObj.SessionId;
                _logger.Loging("previous session id: " + prevSessionId);
            }

            return new SessionParameter(prevSessionId, true);
        }

        protected abstract DeviceInfo GetDeviceInfo(AstroOtapProxyWorkObject workObj);

        protected virtual void ValidateDevice()
        {
            // The job is set to running before Validate runs, so a validation failure here comes
            // after that status change and then goes through Run's rollback.
            _deviceAccessor.ReadExtendedInfo();
            UpdateJobStatusToRunning(_proxyWorkObj);
            Validate(_proxyWorkObj);
        }

        protected virtual void ExecutingBeforeOpenSession()
        {
        }

        protected abstract void DoUpgradeTask(AstroOtapProxyWorkObject workObj, IDeviceOperationService opService,
            ProxyWorkObject.TaskContent task);

        protected abstract void DoWriteTask(AstroOtapProxyWorkObject workObj, IDeviceOperationService opService,
            ProxyWorkObject.TaskContent task);

        protected virtual void DoReadTask(AstroOtapProxyWorkObject workObj, IDeviceOperationService opService,
            ProxyWorkObject.TaskContent task)
        {
            // Guid.Parse throws FormatException unless WorkID is in GUID form. The GUI shows
            // Reading before the read, and afterwards the job summary's firmware version is copied
            // from DevInfo's software version.
            GuiManager.UpdateGUIItemsStatus(Guid.Parse(workObj.WorkID.WorkID), GuiStatusInfo.GuiState.Reading,
                workObj.ConnectionType);
            _deviceAccessor.ReadRadio(task, opService.RadioOperation);
            workObj.JobSummary.FirmwareVer = workObj.DevInfo.SoftwareVersion;
        }

        protected TDeviceInfo ConstructDeviceInfo<TDeviceInfo>(AstroOtapProxyWorkObject workObj)
            where TDeviceInfo : DeviceInfo, new()
        {
            // Builds a minimal device info from the linked device alone: its connection type
            // converted by CommonDataConverter, its logic ID as unique address, and its radio ID
            // and serial number; all other fields keep TDeviceInfo's defaults.
            var devInfo = new TDeviceInfo()
            {
                ConnectionInfo = new ConnectionInfo()
                {
                    ConnectionType = CommonDataConverter.ToCCCConnectionType(workObj.LinkedDevice.ConnectionType),
                    UniqueAddress = workObj.LinkedDevice.RadioIdentific.LogicID
                },

                RadioID = workObj.LinkedDevice.RadioIdentific.RadioID,
                SerialNumber = workObj.LinkedDevice.SerialNumber
            };

            return devInfo;
        }

        protected DeviceInfo GetDeviceInfoFromCCC(AstroOtapProxyWorkObject workObj)
        {
            string devId = workObj.LinkedDevice.DeviceID;
            // The device is looked up by the linked device's ID under this executor's connection
            // method; a missing device becomes NotFoundCorrespondingDevice, reported with the
            // job's serial number.
            DeviceInfo devInfo = _dpDevService.GetDeviceInfo(DPConnectionMethod, devId);
            if (devInfo == null)
            {
                throw new CommonException(CommonErrorCode.NotFoundCorrespondingDevice,
                    "Device not found " + workObj.JobSummary.SerialNumber);
            }

            return devInfo;
        }

        #region validation

        protected void Validate(AstroOtapProxyWorkObject workObj)
        {
            // Identity is checked before sync state, so a wrong device fails with a mismatch error
            // rather than an unknown-state error.
            ValidateBasicInfo(workObj);
            ValidateIsRadioInSync(workObj);
        }

        private static void ValidateIsRadioInSync(AstroOtapProxyWorkObject workObj)
        {
            // Only programming and cloning jobs on AmpDeviceInfo devices are checked. The radio is
            // in sync when the job's last-set UUID is null or matches, the software versions
            // match, and the BP version matches or the job has none; any mismatch raises
            // UnknownDeviceStateErrorTryLater.
            if (workObj.JobSummary.JobType == JobType.PROGRAMMING ||
                workObj.JobSummary.JobType == JobType.CLONING)
            {
                if (workObj.DevInfo is AmpDeviceInfo devInfo)
                {
                    bool sessionIdEqual = workObj.JobSummary.LastSetJobUUId == null ||
                                          workObj.JobSummary.LastSetJobUUId == devInfo.LastSetJobUuid;
                    bool firmwareVersionsAreEqual =
                        FirmwareVersionsAreEqual(workObj.JobSummary.SoftwareVersion, devInfo.SoftwareVersion);
                    bool bpFirmwareVersionsAreEqual = string.IsNullOrEmpty(workObj.JobSummary.BpFirmwareVersion) ||
                                                      FirmwareVersionsAreEqual(workObj.JobSummary.BpFirmwareVersion,
                                                          devInfo.BpFirmwareVersion);

                    if (!sessionIdEqual || !firmwareVersionsAreEqual || !bpFirmwareVersionsAreEqual)
                    {
                        throw new CommonException(CommonErrorCode.UnknownDeviceStateErrorTryLater);
                    }
                }
            }
        }

        private static bool FirmwareVersionsAreEqual(string a, string b)
        {
            // The first character is compared as is and the rest is parsed as System.Version, so
            // "R01.02.03" equals "R1.2.3", but "R1.2" differs from "R1.2.0" because a missing
            // build number is not zero. Empty strings or unparsable tails throw.
            return a[0] == b[0] && Version.Parse(a.Substring(1)) == Version.Parse(b.Substring(1));
        }

        #endregion

        #region add op map

        protected void AddOperationParameters(TaskOpType type, DeviceOperationParameters param)
        {
            InternalAddTaskHandler(TaskOP_RadioOP_Map_Table, type, param);
        }

        protected void AddTaskHandler(TaskOpType type, TaskHandler taskHandler)
        {
            InternalAddTaskHandler(TaskHandlerTable, type, taskHandler);
        }

        private static void InternalAddTaskHandler<T>(Dictionary<TaskOpType, T> map, TaskOpType type, T handler)
        {
            // Each task type can be registered only once per table; a second registration throws
            // instead of replacing the first.
            if (map.Keys.Contains(type))
            {
                throw new Exception("Duplicated task op type!");
            }

            map[type] = handler;
        }

        #endregion
    }
}
