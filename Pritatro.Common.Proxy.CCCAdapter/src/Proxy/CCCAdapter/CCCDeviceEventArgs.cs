namespace Pritatro.Common.Proxy.CCCAdapter
{
    using Pritatro.Common.Communication.CommonUtil;
    using System;
    using Pritatro.Common.Communication.Service;
    using Pritatro.DPCommon.CommonCoreInterface;

    /// <summary>
    /// CCC Device event
    /// </summary>
    public class CCCDeviceEventArgs : EventArgs
    {
        private CCCDeviceEventType _evtType;
        private DeviceInfo _devInfo;

        /// <summary>
        /// Device event type
        /// </summary>
        public CCCDeviceEventType EvtType
        {
            get { return _evtType; }
        }
        /// <summary>
        /// Device information
        /// </summary>
        public DeviceInfo DevInfo
        {
            get { return _devInfo; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="evtType">CCC device event type</param>
        /// <param name="devInfo">CCC device info</param>
        public CCCDeviceEventArgs(CCCDeviceEventType evtType, DeviceInfo devInfo)
        {
            // Both values are set only here and exposed read-only, so an event's type and device
            // cannot change after it is raised.
            _evtType = evtType;
            _devInfo = devInfo;
        }
    }

    /// <summary>
    /// Operation event adapter, to convert CCC operation to DP operation event
    /// </summary>
    class OperationEventAdapter : IOperationServiceEvent
    {
        IOperationEventHandler _opEvtHandler;

        /// <summary>
        /// Progress event
        /// </summary>
        /// <param name="percentComplete">percentage completion</param>
        /// <param name="status">progress status</param>
        public void OnProgress(int percentComplete, ProgressStatus status)
        {
            // A null handler is accepted by the constructor, so progress reports are then dropped
            // silently instead of throwing.
            if (_opEvtHandler != null)
            {
                // Percentage and status are forwarded unchanged; no range check is made here, so
                // the handler sees whatever the service reports.
                _opEvtHandler.OnProgress(percentComplete, status);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="evtHandler">event handler</param>
        public OperationEventAdapter(IOperationEventHandler evtHandler)
        {
            _opEvtHandler = evtHandler;
        }
    }

    /// <summary>
    /// CCC device event type
    /// </summary>
    public enum CCCDeviceEventType
    {
        /// <summary>
        /// Explicit values are fixed so the numbers stay stable if they are stored or compared as
        /// integers; new members should take new numbers.
        /// </summary>
        DEV_ATTACH = 0,
        DEV_DETACH = 1,
        DEV_SWITCH_OVER = 2,
        RRP_MASTER_LOST = 3,
        DeviceDetached = DEV_DETACH,
        DeviceSubscribed = 4,
        DeviceUnsubscribed = 5,
    }
}
