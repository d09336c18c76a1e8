/*
 * Builds AstroDevice instances from three sources: a radio ID with a serial number, a stored
 * DeviceInfo record, or a job summary. Each new device starts with status Unknown and gets a logic
 * ID taken from its input. The job-summary path reads the PN mode from the injected
 * AppConfiguration to choose whether the radio ID or the foreign IP identifies the device.
 */
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.ProxyCore.Processor;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.DPCommon.CommonUtility;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.CommonCore;

namespace Pritatro.Common.ProxyCore.Device
{
    public class DeviceFactory
    {
        private readonly AppConfiguration _appConfiguration;

        public DeviceFactory(AppConfiguration appConfiguration)
        {
            _appConfiguration = appConfiguration;
        }

        /// <summary>
        /// create radio instance from id and serial number
        /// </summary>
        public IDeviceBase CreateRadioFromScratch(string radioID, string serialNumber, ConnectionMethod type, IDeviceBase device = null, string softwareVersion = null)
        {
            // The logic ID is set to the serial number, not the radio ID, so two radios sharing a
            // serial number get the same logic ID.
            return (new AstroDevice(radioID, serialNumber, softwareVersion)
            {
                RadioStatus = DeviceStatus.Unknown,
                ConnectionType = type,
                RadioIdentific = { LogicID = serialNumber }
            });
        }

        /// <summary>
        /// create radio from deviceinfo
        /// </summary>
        public IDeviceBase CreateRadioFromDeviceInfo(DeviceInfo devInfo)
        {
            // Expects devInfo and its ConnectionInfo to be non-null; either being null throws a
            // NullReferenceException.
            return (new AstroDevice(devInfo.RadioID, devInfo.SerialNumber, devInfo.SoftwareVersion)
            {
                RadioStatus = DeviceStatus.Unknown,
                ConnectionType = CommonDataConverter.ToProgrammingType(devInfo.ConnectionInfo.ConnectionType),
                RadioIdentific = { LogicID = devInfo.SerialNumber }
            });
         }

        public IDeviceBase CreateRadioFromJobSummary(ConnectionMethod type, JobSummary jobSummary)
        {
             return CreateOtapDevice(type, jobSummary);
        }

        private IDeviceBase CreateOtapDevice(ConnectionMethod type, JobSummary jobSummary)
        {
            IDeviceBase radio = null;
            // In ID mode the radio ID becomes both the device ID and the logic ID. In IP mode the
            // foreign IP fills both roles.
            if (_appConfiguration.PNMode == PNMode.ID && jobSummary.RadioID != null)
            {
                radio = new AstroDevice(jobSummary.RadioID.ToString(), jobSummary.SerialNumber, jobSummary.FirmwareVer)
                {
                    ConnectionType = type,
                    RadioStatus = DeviceStatus.Unknown,
                    RadioIdentific = { LogicID = jobSummary.RadioID.ToString() },
                    DeviceAlias = jobSummary.RadioAlias != null ? jobSummary.RadioAlias : ""
                };
            }
            else if(_appConfiguration.PNMode == PNMode.IP && jobSummary.ForeignIP != null)
            {
                radio = new AstroDevice(jobSummary.ForeignIP, jobSummary.SerialNumber, jobSummary.FirmwareVer)
                {
                    ConnectionType = type,
                    RadioStatus = DeviceStatus.Unknown,
                    RadioIdentific = { LogicID = jobSummary.ForeignIP},
                    DeviceAlias = jobSummary.RadioAlias != null ? jobSummary.RadioAlias : ""
                };
            }
            // Returns null when the field for the configured mode is null, or when the mode is
            // neither ID nor IP, so callers must check for null.
            return radio;
        }

    }
}
