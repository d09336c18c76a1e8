using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonCore;
using Pritatro.Common.CommonCore.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Proxy.Model;
using Pritatro.Common.CommonEntity;
using Pritatro.DPCommon.CommonCoreInterface;
using Pritatro.Common.CustomException;


namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Decides whether a radio named in an XCMP job can be programmed now, based on the buffered PN
    /// presence list when PN mode is on.
    /// </summary>
    public class ASTRO_FWDL_RadioPresenceMonitor
    {
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;

        public ASTRO_FWDL_RadioPresenceMonitor(AppConfiguration appConfiguration, ICommonLog logger)
        {
            _appConfiguration = appConfiguration;
            _logger = logger;
        }

        /// <summary>
        /// Only reads serviceFactory in DPWithPn mode, so a null factory is accepted in every other
        /// mode. On a present radio it overwrites the job's connection address with the address
        /// seen in the PN stream.
        /// </summary>
        public virtual bool IsFwdlRadioPresent(IDeviceService devService, DeviceInfo radioDevInfo, IServiceFactory serviceFactory = null)
        {
            bool isPresent = false; //flag used to determine if the radio is ready to receive XCMP programing command  

            // Without PN there is no presence information, so every radio is treated as present
            // and the caller goes straight to opening a session.
            if (_appConfiguration.PNMode == PNMode.DPWithPn)
            {
                //Check if the device and the requested operation are valid. 
                //There was an error instead of a warning upon checking device presence through PN stream when 
                //dealing with E-Comm subscriber units because the unit was using multicast 
                AstroOtapProxyWorkObject presentRadio = ((IDPWorkItemManager)serviceFactory.GetWorkItemManager()).GetMatchingRadioFromBufferedPNList(radioDevInfo);

                // A match that is in the list but not marked Present counts as absent, so the
                // caller keeps the job and only moves its retry timestamp.
                if (null != presentRadio && presentRadio.PresenceInfo == Presence.Present)
                {
                    _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} is PRESENT", radioDevInfo.SerialNumber, radioDevInfo.RadioID), LogLevel.Debug);
                    isPresent = true;
                    //Override the requested ip address in the radio xcmp job with the ip address of the present radio from pn stream
                    radioDevInfo.ConnectionInfo.UniqueAddress = presentRadio.IpAddress;
                }
                else
                {
                    _logger.Loging(string.Format("FWDL : Radio S/N: {0} ID: {1} is NOT PRESENT", radioDevInfo.SerialNumber, radioDevInfo.RadioID), LogLevel.Debug);
                }
            }
            else
            {
                isPresent = true;
            }
            return isPresent;
        }
    }
}
