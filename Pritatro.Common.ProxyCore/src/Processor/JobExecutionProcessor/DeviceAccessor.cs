/*
 * Runs device read and write operations for one proxy work object through an injected device
 * operation service, and stores each result back on that work object. ReadExtendedInfo sets the
 * GUI item to ReadVersion and fills DevInfo. WriteRadio and ReadRadio then use
 * DevInfo.SerialNumber in their log lines and error messages, and replace Pba with the value the
 * service returns. ReadRadio, and the error paths of both methods, read DevInfo without a null
 * check, so DevInfo has to be set before they run. Failures are rethrown as CommonException with
 * the serial number in the message; on a write, identical data only sets a flag.
 */
using System;
using System.Globalization;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonLog;
using Pritatro.Common.CustomException;
using Pritatro.Common.GuiWcfContract;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.UIController;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.ProxyCore.Processor.JobExecutionProcessor
{
    public class DeviceAccessor
	{
        private readonly AstroOtapProxyWorkObject workObj;
        private readonly IDeviceOperationService opService;
        private readonly int retryTimes;
        private readonly GUIManager _guiManager;
        private readonly ICommonLog _logger;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create an accessor;
        /// _tryTimes becomes the retry count passed to the extended-info read.
        /// </summary>
        internal DeviceAccessor(AstroOtapProxyWorkObject _workObj, IDeviceOperationService _opService, int _tryTimes, GUIManager guiManager, ICommonLog logger)
        {
            workObj = _workObj;
            opService = _opService;
            retryTimes = _tryTimes;
            _guiManager = guiManager;
            _logger = logger;
        }

        public void ReadExtendedInfo()
        {
            // Guid.Parse throws a FormatException if WorkID is not a GUID string.
            _guiManager.UpdateGUIItemsStatus(Guid.Parse(workObj.WorkID.WorkID), GuiStatusInfo.GuiState.ReadVersion, workObj.ConnectionType);
            // The returned object is cast to DeviceInfo, so any other type throws
            // InvalidCastException.
            workObj.DevInfo = (DeviceInfo)opService.ReadExtendedDeviceInfoWithRetry(retryTimes, opService.RadioOperation);
        }

        public void WriteRadio(ProxyWorkObject.TaskContent task, RadioOperation opType, bool pendingDeploy)
        {
            try
            {
                string serialNumber = string.Empty;
                if (workObj?.DevInfo?.SerialNumber != null)
                {
                    serialNumber = workObj?.DevInfo?.SerialNumber;
                    // A trailing '=' is taken as Base64 padding, so the serial number is decoded
                    // to ASCII before logging; other values are logged as they are.
                    if (serialNumber.EndsWith("=", System.StringComparison.Ordinal))
                    {
                        serialNumber = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(serialNumber));
                    }
                }

                if (serialNumber != null)
                {
                    _logger.Loging(string.Format("Start writing device : {0}", serialNumber), LogLevel.Critical);
                }
                // The current Pba is passed in and replaced by the one the service returns.
                workObj.Pba = opService.WriteDevice(workObj.Pba, opType, pendingDeploy);
                if (serialNumber != null)
                {
                    _logger.Loging(string.Format("Writing device : {0} is successful", serialNumber), LogLevel.Critical);
                }

                // The session ID is recorded only when the write returns normally.
                workObj.AdditionInfoList[AddtionsInfoConstKey.SessionId] = opService.GetSessionID();
            }
            catch (CommonException e)
            {
                // Identical data is not an error here: the flag is set and nothing is thrown, so
                // no session ID is stored for this write.
                if (e.ErrorCode == CommonErrorCode.CmDeviceIdenticalData)
                {
                    workObj.Task.IsIdentical = true;
                }
                else
                {
                    string msg = string.Format(CultureInfo.InvariantCulture, "Write radio failed, serial number: {0}", workObj.DevInfo.SerialNumber);
                    // Keeps the service's error code but replaces the message, and the original
                    // exception is not attached.
                    throw new CommonException(e.ErrorCode, msg);
                }
            }
            catch (Exception)
            {
                // Any other exception is reported as CmWriteDataToRadioFailure.
                string msg = string.Format(CultureInfo.InvariantCulture, "Write radio failed for device, number: {0}", workObj.DevInfo.SerialNumber);
                throw new CommonException(CommonErrorCode.CmWriteDataToRadioFailure, msg);
            }
        }

        public void ReadRadio(ProxyWorkObject.TaskContent task, RadioOperation opType, bool pendingDeploy = false)
        {
            try
            {
                _logger.Loging(string.Format("Start reading device : {0}", workObj.DevInfo.SerialNumber), LogLevel.Critical);
                workObj.Pba = opService.ReadDevice(workObj.Pba, opType, pendingDeploy);
                _logger.Loging(string.Format("Reading device : {0} is successful", workObj.DevInfo.SerialNumber), LogLevel.Critical);
            }
            catch (CommonException e)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Read radio failed for device, number: {0}", workObj.DevInfo.SerialNumber);
                // Keeps the original error code and only rewrites the message.
                throw new CommonException(e.ErrorCode, msg);
            }
            catch (Exception)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, "Read radio failed for device, number: {0}", workObj.DevInfo.SerialNumber);
                // Non-CommonException failures become CmReadRadoiFailure.
                throw new CommonException(CommonErrorCode.CmReadRadoiFailure, msg);
            }
        }
	}

}
