/*
 * Runs one radio session at a time. OpenSession finds the radio through the communication manager,
 * initialises it with a progress indicator tied to the event handler, opens the device's session,
 * and keeps the device together with an ID from SessionIdGenerator. ReadDevice, WriteDevice,
 * UpdateDevice and SetFWDLConfig need that open session and ignore their devInfo. The device info
 * reads look the radio up afresh when no session is open. CloseSession closes the device's
 * session, then releases the ID and forgets the device even when closing throws.
 */
using System;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationManager;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// One session on one radio: OpenSession finds the radio, the operations run on it, and
    /// CloseSession ends the session.
    /// </summary>
    internal class DeviceOperationService : IDeviceOperation
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly IOperationServiceEvent _evtHandler;
        /// <summary>
        /// Set only after the device has opened its session, so a failed OpenSession leaves this
        /// field as it was.
        /// </summary>
        private ITorlalioDevice _device;
        private ushort _sessionID;

        internal DeviceOperationService(ICommunicationManager communicationManager, IOperationServiceEvent evtHandler)
        {
            _communicationManager = communicationManager;
            _evtHandler = evtHandler;
        }

        public ushort OpenSession(DeviceInfo devInfo, RadioOperation operation, SessionParameter para, bool hostedDepotOperation = false)
        {
            var device = FindDevice(devInfo);
            device.Init(devInfo, operation, new OperationProgressIndicator(_evtHandler));
            var sessionID = device.OpenSession(operation, para);
            _device = device;
            // The caller gets the value Allocate returns for the device's own session ID, and
            // CloseSession releases that same value.
            _sessionID = SessionIdGenerator.Instance.Allocate(sessionID);
            return _sessionID;
        }

        public void CloseSession(DeviceInfo devInfo, bool pendingDeploy = false)
        {
            // Without an open session this returns at once, so a second CloseSession does nothing.
            if (_device == null)
            {
                return;
            }
            try
            {
                _device.CloseSession(pendingDeploy);
            }
            finally
            {
                // In finally, so the ID is released and the device forgotten even when the
                // device's CloseSession throws.
                SessionIdGenerator.Instance.Release(_sessionID);
                _device = null;
            }
        }

        public DeviceInfo ReadDeviceInfo(DeviceInfo devInfo)
        {
            // Uses the session's device whenever one is open, whatever devInfo names; otherwise
            // the lookup may ask the detectors to attach the radio.
            return (_device ?? FindDevice(devInfo)).ReadDeviceInfo();
        }

        public ExtendedDeviceInfo ReadExtendedDeviceInfo(DeviceInfo devInfo)
        {
            return (_device ?? FindDevice(devInfo)).ReadExtendedDeviceInfo();
        }

        public PbaObject ReadDevice(DeviceInfo devInfo, PbaObject referencePba)
        {
            return SessionDevice().ReadDevice(referencePba);
        }

        public PbaObject WriteDevice(DeviceInfo devInfo, PbaObject pba, string newPassword)
        {
            return SessionDevice().WriteDevice(pba, newPassword);
        }

        public void UpdateDevice(DeviceInfo devInfo, PbaObject pba, int? userDefersAllowed)
        {
            SessionDevice().UpdateDevice(pba, false, userDefersAllowed);
        }

        public bool SetFWDLConfig(DeviceInfo devInfo, ushort talkgroup, string fwVersion)
        {
            return SessionDevice().SetFWDLConfig(talkgroup, fwVersion);
        }

        /// <summary>
        /// None of the radios this stack holds offers radio parameters.
        /// </summary>
        public void ReadRadioParameters(DeviceInfo devInfo, RadioParameterPairs parameters)
        {
            throw new CommonException(CommonErrorCode.NotSupported, "Radio parameters cannot be read from this radio");
        }

        private ITorlalioDevice FindDevice(DeviceInfo devInfo)
        {
            // A null devInfo skips the lookup and reaches the same not-connected error, with
            // nothing after the colon in the message.
            var device = devInfo == null ? null : _communicationManager.FindDevice(devInfo);
            if (device == null)
            {
                throw new CommonException(CommonErrorCode.DEVICE_NOT_CONNECT_ERROR, "Radio not connected: " + devInfo?.SerialNumber);
            }
            return device;
        }

        private ITorlalioDevice SessionDevice()
        {
            // Every session-bound operation goes through here and fails with InvalidOperation
            // before OpenSession or after CloseSession.
            if (_device == null)
            {
                throw new CommonException(CommonErrorCode.InvalidOperation, "No session is open");
            }
            return _device;
        }
    }
}
