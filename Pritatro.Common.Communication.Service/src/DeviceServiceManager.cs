using System;
using System.Collections.Generic;
using Common.Communication.Simulator;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationManager;

namespace Pritatro.Common.Communication.Service
{
    /// <summary>
    /// Entry to the radio stack: hands out the discovery service, which starts the detectors, and
    /// one operation service per radio session.
    /// </summary>
    public class DeviceServiceManager : IDisposable
    {
        private readonly ICommunicationManager _communicationManager;
        private readonly List<DeviceDiscoveryService> _discoveryServices = new List<DeviceDiscoveryService>();

        public DeviceServiceManager(ICommunicationManager communicationManager)
        {
            _communicationManager = communicationManager;
        }

        /// <summary>
        /// Starts finding radios; their arrivals and departures go to the event handler. A given
        /// log folder receives the stack's log, a given virtual radio folder becomes the
        /// simulator's folder.
        /// </summary>
        public IDeviceDiscovery GetDeviceDiscoveryService(InitializedParameters para, IDiscoveryServiceEvent evtHandler)
        {
            if (!String.IsNullOrEmpty(para?.LogFolder))
            {
                TraceLoggerPC.SetLogFolder(para.LogFolder);
            }
            if (!String.IsNullOrEmpty(para?.VRFolder))
            {
                VRDefinitions.VirtualDeviceFolder = para.VRFolder;
            }
            var service = new DeviceDiscoveryService(_communicationManager, evtHandler);
            lock (_discoveryServices)
            {
                _discoveryServices.Add(service);
            }
            _communicationManager.Start();
            return service;
        }

        /// <summary>
        /// A new operation service for one session; progress goes to the event handler, which may
        /// be null.
        /// </summary>
        public IDeviceOperation GetDeviceOperationService(IOperationServiceEvent evtHandler)
        {
            return new DeviceOperationService(_communicationManager, evtHandler);
        }

        public void Dispose()
        {
            lock (_discoveryServices)
            {
                foreach (var service in _discoveryServices)
                {
                    service.Dispose();
                }
                _discoveryServices.Clear();
            }
            _communicationManager.Stop();
        }
    }
}
