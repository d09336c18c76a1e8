/*
 * Provides the executor factory for the ASTRO OTAP PAC type over wireless, and a shared base for
 * ASTRO executors that checks a work object's job against the connected device. The factory keeps
 * the job service, GUI manager and logger in its base and the app configuration itself, and passes
 * all of them to each executor it builds. The base executor's check throws a CommonException on
 * mismatch, with a different error code for serial-number and model-number failures.
 */
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Service;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Common.UIController;
using System.Globalization;

namespace Pritatro.Common.ProxyCore.Processor
{
    /// <summary>
    /// The attribute pairs this factory with the ASTRO OTAP PAC type and the wireless connection
    /// method.
    /// </summary>
    [JobExecutorCreate(Pritatro.CommonCPS.Server.CommonDBConstants.PACType.ASTROOTAP,
                       Pritatro.CommonCPS.Server.CommonDBConstants.ConnectionMethod.Wireless)]
    public class AstroWirelessJobExecutorFactory : BaseJobExecutorFactory
    {
        private readonly AppConfiguration _appConfiguration;
        public AstroWirelessJobExecutorFactory(IDPJobService jobService, GUIManager guiManager, AppConfiguration appConfiguration, ICommonLog logger)
                                            : base(jobService, guiManager, logger)
        {
            _appConfiguration = appConfiguration;
        }

        /// <summary>
        /// Each call builds a new executor: the work object and device service come from the
        /// caller, and everything else comes from this factory's state.
        /// </summary>
        public override IJobExecutor Create(IWorkObject workObj, IDeviceService deviceService)
        {
            return new ASTROWirelessJobExecutor(JobService, deviceService, workObj, GuiManager, _appConfiguration, _logger);
        }
    }

    /// <summary>
    /// Astro job executor
    /// </summary>
    internal abstract class ASTROJobExecutor : JobExecutor
    {
        public ASTROJobExecutor(IDPJobService jobService, IDeviceService devService, IWorkObject workObj, GUIManager guiManager, ICommonLog logger)
            : base(jobService, devService, workObj, guiManager,logger)
        {
        }

        /// <summary>
        /// The serial check always applies; the model check is skipped when the job has no model
        /// number or its tasks count as read-only.
        /// </summary>
        protected override void ValidateBasicInfo(AstroOtapProxyWorkObject workObj)
        {
            string errorString = string.Empty;
            // check serial number
            if (false == (string.Equals(workObj.JobSummary.SerialNumber, _dpDevService.GetUnicodeSerialNumber(workObj.DevInfo), System.StringComparison.Ordinal)))
            {
                errorString = string.Format(CultureInfo.InvariantCulture,
                                 "DeviceID number mismateched, job number: {0} , device number: {1}",
                                 workObj.JobSummary.SerialNumber, workObj.DevInfo.SerialNumber);
                throw new CommonException(CommonErrorCode.CommonUnexpectedErrorCode, errorString);
            }

            // check model number
            if (string.IsNullOrEmpty(workObj.JobSummary.ModelNumber) == false &&
                IsReadOperation(workObj) == false &&
                string.Compare(workObj.JobSummary.ModelNumber, workObj.DevInfo.ModelNumber, System.StringComparison.Ordinal) != 0)
            {
                // Reached when the job names a model, its tasks are not all reads, and the two
                // model strings differ ordinally; for example, a job with one read task and one
                // write task is still checked.
                errorString = string.Format(CultureInfo.InvariantCulture,
                                 "Model number mismateched, job number: {0} , device number: {1}",
                                  workObj.JobSummary.ModelNumber, workObj.DevInfo.ModelNumber);
                throw new CommonException(CommonErrorCode.RadioModelNumberMissMatch, errorString);
            }
        }

        /// <summary>
        /// Returns true only when the item, its task and its task list are all non-null and no task
        /// is anything but a ReadTask. A null anywhere gives false, so the model check runs. An
        /// empty task list gives true, because the loop never clears the flag, so the model check
        /// is skipped.
        /// </summary>
        private static bool IsReadOperation(AstroOtapProxyWorkObject item)
        {
            if (item != null && item.Task != null && item.Task.TasksList != null)
            {
                bool isAllRead = true;
                foreach (ProxyWorkObject.TaskContent taskItem in item.Task.TasksList)
                {
                    if (taskItem.TaskOpType != TaskOpType.ReadTask)
                    {
                        isAllRead = false;
                        break;
                    }
                }
                return isAllRead;
            }
            return false;
        }
    }
}
