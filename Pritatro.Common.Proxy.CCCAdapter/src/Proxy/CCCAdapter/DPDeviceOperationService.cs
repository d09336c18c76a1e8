using System;
using System.Threading;
using System.Globalization;
using Pritatro.CommonCPS.ResourceRepository;

using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.Communication.CommunicationManager;
using Pritatro.Common.Communication.Service;
using Pritatro.Common.CommonLog;

namespace Pritatro.Common.Proxy.CCCAdapter
{
    /// <summary>
    /// Holds one radio session for one operation type, reopening it when a call asks for a
    /// different type.
    /// </summary>
    public class DPDeviceOperationService : IDeviceOperationService, IDisposable
    {
        /// <summary>
        /// Both intervals are in milliseconds: 5 s between retries, 2 s between closing and
        /// reopening a session.
        /// </summary>
        private const int RetryInterval = 5 * 1000;
        private const int ReOpSessionInterval = 2 * 1000;
        private IDeviceOperation _devOp;
        private readonly ICommonLog _logger;
        private DeviceInfo _devInfo;
        private IOperationServiceEvent _evtHandler;
        private RadioOperation _opType;
        Boolean _Inited;
        Boolean _pendingDeploy;
        Int32 _tryTimes;
        private readonly DeviceServiceManager _deviceServiceManager;

        /// <summary>
        /// Dispose(false) does not close the session, so no managed object is touched on the
        /// finalizer thread.
        /// </summary>
        ~DPDeviceOperationService()
        {
            Dispose(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes only a session that was actually opened. The finally block clears the state even
        /// when CloseSession throws, so a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            //close device operation session
            if (disposing && (_devOp != null) && _Inited)
            {
                try
                {
                    // _pendingDeploy is true after RollbackDeviceChange or any failed read, write
                    // or upgrade.
                    _devOp.CloseSession(_devInfo, _pendingDeploy);
                }
                catch (Exception ex)
                {
                    _logger.Loging("Closing Session: " + ex.Message, LogLevel.CRITICAL);
                    throw;
                }
                finally
                {
                    _Inited = false;
                    _devOp = null;
                }
            }
        }

        #endregion

        public void RollbackDeviceChange()
        {
            _pendingDeploy = true;
        }

        public RadioOperation RadioOperation
        {
            get { return _opType; }
        }

        /// <summary>
        /// Makes up to _tryTimes attempts with 5 s between them; e.g. 3 tries wait at most 10 s.
        /// With _tryTimes of zero or less nothing is opened and _Inited stays false.
        /// </summary>
        protected void OpenSessionWithRetry(SessionParameter sessionPara)
        {
            for (int i = _tryTimes; i > 0; i--)
            {
                try
                {
                    _logger.Loging("OpenSessionWithRetry: " + i.ToString(), LogLevel.WARN);
                    _logger.Loging("Session Parameters: " + sessionPara.PreviousSessionID, LogLevel.INFO);
                    _logger.Loging(string.Format("Session Ids in use: {0}/{1}", SessionIdGenerator.Instance.GetSessionID.Count, UInt16.MaxValue), LogLevel.WARN);
                    // When there is no operation service or no connection info, no session is
                    // opened, yet _Inited is still set.
                    if (_devOp != null)
                    {
                        if (_devInfo?.ConnectionInfo != null)
                        {
                            var tempSessionID = _devOp.OpenSession(_devInfo, _opType, sessionPara, false);
                            // The ID is kept so a later reopen can pass it as the previous session
                            // ID.
                            _devInfo.ConnectionInfo.SessionID = tempSessionID;
                        }
                    }
                    _Inited = true;
                    break;
                }
                catch (CommonException ex)
                {
                    // Only CommonException is retried; any other exception ends the loop at once.
                    // The last failure keeps its error code.
                    if (i > 1)
                    {
                        Thread.Sleep(RetryInterval);
                    }
                    else
                    {
                        string str = string.Format(CultureInfo.InvariantCulture, "Failed to open session to device, number: {0}", _devInfo.SerialNumber);
                        throw new CommonException(ex.ErrorCode, str);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the current session, waits 2 s, then opens a new one with the previous session
        /// ID. Nothing happens when the type already matches.
        /// </summary>
        protected void CorrectSessionOpType(RadioOperation opType)
        {
            if (_opType != opType)
            {
                // Dispose also suppresses finalization, so after a switch the new session is
                // closed only by an explicit Dispose. If closing throws, _opType is unchanged, and
                // the next call only reopens because _devOp is already null.
                Dispose();
                Thread.Sleep(ReOpSessionInterval);
                _devOp = _deviceServiceManager.GetDeviceOperationService(_evtHandler);
                RadioOperation prevOpType = _opType;
                _opType = opType;
                try
                {
                    OpenSessionWithRetry(new SessionParameter(_devInfo.ConnectionInfo.SessionID, true, null));
                }
                catch
                {
                    _opType = prevOpType;
                    throw;
                }
            }
        }

        /// <summary>
        /// Zero maps to None and any other value maps to XNL; e.g. 1 and 4 both give XNL.
        /// </summary>
        protected SwitchOverOption ConvertSWOptions(int options)
        {
            if (options == 0)
            {
                return SwitchOverOption.None;
            }
            else
            {
                return SwitchOverOption.XNL;
            }
        }

        internal DPDeviceOperationService(
                 DeviceInfo devInfo,
                 IOperationServiceEvent opEvtHandler,
                 RadioOperation opType,
                 Int32 tryTimes,
                 SessionParameter para,
                 Boolean pendingDeploy,
                 DPDeviceService dpDeviceService,
                 DeviceServiceManager deviceServiceManager,
                 ICommonLog logger)
        {
            _devInfo = devInfo;
            _evtHandler = opEvtHandler;
            _opType = opType;
            _pendingDeploy = pendingDeploy;
            _Inited = false;
            _tryTimes = tryTimes;

            //create device service session
            _deviceServiceManager = deviceServiceManager;
            // The logger is assigned before the session is opened because OpenSessionWithRetry
            // logs on every attempt.
            _devOp = _deviceServiceManager.GetDeviceOperationService(opEvtHandler);
            _logger = logger;

            //According to Task #311211, Spec 4.2 3.1.1, no session for DetectOnly mode
            if (opType != RadioOperation.DETECTONLY)
            {
                // A failure here throws out of the constructor after all retries are used.
                OpenSessionWithRetry(para);
            }
        }

        /// <summary>
        /// Get Session ID
        /// </summary>
        /// <returns>Session ID</returns>
        public string GetSessionID()
        {
            return _devInfo.ConnectionInfo.SessionID.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Read IDCC extended device information
        /// </summary>
        /// <param name="tryTimes">try times</param>
        /// <param name="opType">operation type</param>
        /// <returns>IDCC extended device information</returns>
        public ExtendedDeviceInfo ReadExtendedDeviceInfoWithRetry(int tryTimes, RadioOperation opType)
        {
            // With tryTimes of zero or less no read is made and null is returned.
            ExtendedDeviceInfo exDevInfo = null;
            string str = string.Empty;

            //while device is in pd operation mode, the session is automaticlly closed
            //by device and cannot be used to read device information, so reopen session
            CorrectSessionOpType(opType);

            //the device is rebooted during locking/unlocking, but it needs some time
            //to recover from previous opreation such as authentication, ori ecc.
            while (tryTimes > 0)
            {
                try
                {
                    _logger.Loging("ReadExtendedDeviceInfo: ReadExtendedDeviceInfoWithRetry: " + tryTimes.ToString(), LogLevel.INFO);
                    // E.g. tryTimes 3 gives up to three reads with two 5 s pauses. Only
                    // CommonException is retried; other errors are wrapped as DEVICE_ERROR_BASE at
                    // once.
                    exDevInfo = _devOp.ReadExtendedDeviceInfo(_devInfo);
                }
                catch (CommonException ex)
                {
                    tryTimes--;
                    //Use retry only when failed to read the device information in lock/unlock failure
                    //In this version, the device shall be rebooted in this two operations
                    if (tryTimes > 0)
                    {
                        Thread.Sleep(RetryInterval);
                    }
                    else
                    {
                        str = string.Format(CultureInfo.InvariantCulture,
                            "Failed to read extended information of device, seiral number: {0}, error code: {1}",
                            _devInfo.SerialNumber, ex.ErrorCode);
                        throw new CommonException(ex.ErrorCode, str);
                    }
                    continue;
                }
                catch (Exception ex)
                {
                    str = string.Format(CultureInfo.InvariantCulture,
                        "Failed to read extended information of device, seiral number: {0}, error: {1}",
                        _devInfo.SerialNumber, ex);
                    throw new CommonException(CommonErrorCode.DEVICE_ERROR_BASE, str);
                }
                break;
            }
            return exDevInfo;
        }

        /// <summary>
        /// Read IDCC device information
        /// </summary>
        /// <param name="tryTimes">try times</param>
        /// <param name="opType">operation type</param>
        /// <returns>IDCC device information</returns>
        public DeviceInfo ReadDeviceInfoWithRetry(int tryTimes, RadioOperation opType)
        {
            // Same retry rules as ReadExtendedDeviceInfoWithRetry: null when tryTimes is zero or
            // less, 5 s between CommonException retries.
            DeviceInfo devInfo = null;
            string str = string.Empty;

            //while device is in pd operation mode, the session is automaticlly closed
            //by device and cannot be used to read device information, so reopen session
            CorrectSessionOpType(opType);

            //the device is rebooted during locking/unlocking, but it needs some time
            //to recover from previous opreation such as authentication, ori ecc.
            while (tryTimes > 0)
            {
                try
                {
                    _logger.Loging("ReadDeviceInfo: ReadDeviceInfoWithRetry: " + tryTimes.ToString(), LogLevel.INFO);
                    devInfo = _devOp.ReadDeviceInfo(_devInfo);
                }
                catch (CommonException ex)
                {
                    tryTimes--;
                    //Use retry only when failed to read the device information in lock/unlock failure
                    //In this version, the device shall be rebooted in this two operations
                    if (tryTimes > 0)
                    {
                        Thread.Sleep(RetryInterval);
                    }
                    else
                    {
                        //Bug 673737 - RM Automation:Both Device Info and File System data data is not captured
                        str = string.Format(CultureInfo.InvariantCulture,
                            Resources.DP_Failed_To_Read_Device_Info,
                            _devInfo.SerialNumber, ex.ErrorCode);
                        throw new CommonException(ex.ErrorCode, str);
                    }
                    continue;
                }
                catch (Exception ex)
                {
                    //Bug 673737 - RM Automation:Both Device Info and File System data data is not captured
                    str = string.Format(CultureInfo.InvariantCulture,
                        Resources.DP_Failed_To_Read_Device_Info,
                        _devInfo.SerialNumber, ex);
                    throw new CommonException(CommonErrorCode.DEVICE_ERROR_BASE, str);
                }
                break;
            }
            return devInfo;
        }

        /// <summary>
        /// Read device
        /// </summary>
        /// <param name="pba">data container</param>
        /// <param name="opType">operation type</param>
        /// <param name="pendingDeploy">need deploy or not</param>
        /// <returns>PBA with read data</returns>
        public PbaObject ReadDevice(PbaObject pba, RadioOperation opType, bool pendingDeploy)
        {
            string str = string.Empty;
            try
            {
                //if it is in PD operation mode, it must reopen session because the after enter operation mode
                //the session will be closed by the device automaticlly
                CorrectSessionOpType(opType);
                // Set only after the session switch succeeds, so it governs how the session
                // closes.
                _pendingDeploy = pendingDeploy;
                return _devOp.ReadDevice(_devInfo, pba);
            }
            catch (CommonException ex)
            {
                //Save the exception information
                //Bug 732754 - Issues with commit functionality in RM for existing Discovered devices
                str = string.Format(CultureInfo.InvariantCulture,
                     "Failed to read device, number: {0} - {1}", _devInfo.SerialNumber, ex.Message);
                HandleException();
                throw new CommonException(ex.ErrorCode, str);
            }
            catch (Exception)
            {
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to read device, number: {0}", _devInfo.SerialNumber);
                HandleException();
                // Errors other than CommonException lose their original type and become
                // READ_DEVICE_ERROR.
                throw new CommonException(CommonErrorCode.READ_DEVICE_ERROR, str);
            }
        }

        /// <summary>
        /// Write device
        /// </summary>
        /// <param name="pba">data container</param>
        /// <param name="opType">operation type</param>
        /// <param name="pendingDeploy">need deploy or not</param>
        /// <returns>PBA with write data</returns>
        public PbaObject WriteDevice(PbaObject pba, RadioOperation opType, bool pendingDeploy)
        {
            string str = string.Empty;
            try
            {
                //if it is in PD operation mode, it must reopen session because the after enter operation mode
                //the session will be closed by the device automaticlly
                CorrectSessionOpType(opType);
                _pendingDeploy = pendingDeploy;
                return _devOp.WriteDevice(_devInfo, pba, null);
            }
            catch (CommonException ex)
            {
                //Save the exception information 
                //Bug 732754 - Issues with commit functionality in RM for existing Discovered devices
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to write device, number: {0} - {1}", _devInfo.SerialNumber, ex.Message);
                HandleException();
                throw new CommonException(ex.ErrorCode, str);
            }
            catch (Exception)
            {
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to write device, number: {0}", _devInfo.SerialNumber);
                HandleException();
                // Errors other than CommonException lose their original type and become
                // WRITE_DEVICE_ERROR.
                throw new CommonException(CommonErrorCode.WRITE_DEVICE_ERROR, str);
            }
        }

        /// <summary>
        /// Update device
        /// </summary>
        /// <param name="pba">data container</param>
        /// <param name="opType">operation type</param>
        /// <param name="pendingDeploy">need deploy or not</param>
        public void UpdateFw(PbaObject pba, RadioOperation opType, bool pendingDeploy)
        {
            string str = string.Empty;
            try
            {
                //if it is in PD operation mode, it must reopen session because the after enter operation mode
                //the session will be closed by the device automaticlly
                CorrectSessionOpType(opType);
                _pendingDeploy = pendingDeploy;
                _devOp.UpdateDevice(_devInfo, pba, null);
            }
            catch (CommonException ex)
            {
                //FW upgrade progress failed(If the process failed in some progress)
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to upgrade device, number: {0} - {1}", _devInfo.SerialNumber, ex.Message);
                HandleException();
                // GENERAL_ERROR becomes WRITE_DEVICE_ERROR; every other code is kept.
                if (ex.ErrorCode == CommonErrorCode.GENERAL_ERROR)
                {
                    throw new CommonException(CommonErrorCode.WRITE_DEVICE_ERROR, str);
                }
                else
                {
                    throw new CommonException(ex.ErrorCode, str);
                }
            }
            catch (Exception)
            {
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to upgrade device, number: {0}", _devInfo.SerialNumber);
                HandleException();
                throw new CommonException(CommonErrorCode.WRITE_DEVICE_ERROR, str);
            }
        }

        public bool SetDeviceForFWDL(RadioOperation opType, ushort talkgroup, string fwVersion)
        {
            string str = string.Empty;
            // Outside the try, so a failed session switch propagates unwrapped. This method never
            // changes _pendingDeploy.
            CorrectSessionOpType(opType);

            bool result = false;
            try
            {
                _logger.Loging("SetDeviceForFWDL: SetFWDLConfig: ", LogLevel.INFO);
                result = _devOp.SetFWDLConfig(_devInfo, talkgroup, fwVersion);
            }
            catch (Exception ex)
            {
                str = string.Format(CultureInfo.InvariantCulture,
                    "Failed to set TG and version for FWDL on device, serial number: {0}, error: {1}", _devInfo.SerialNumber, ex);
                // Every failure, including CommonException, is reported as DEVICE_ERROR_BASE, so
                // the original error code is lost.
                throw new CommonException(CommonErrorCode.DEVICE_ERROR_BASE, str);
            }

            return result;
        }

        /// <summary>
        /// After a failed operation the session is closed with pendingDeploy set to true.
        /// </summary>
        private void HandleException()
        {
            _pendingDeploy = true;
        }   
    }
}
