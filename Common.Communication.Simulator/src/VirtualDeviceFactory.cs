/*
 * Builds simulated radios for the communication layer. The constructor passes its collaborators to
 * DeviceFactoryBase and lists the virtual PIDs, and CreateRadio wraps the given profile in a
 * VirtualTorlalioDevice and always reports success.
 */
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.CommunicationManager;

namespace Common.Communication.Simulator
{
    public class VirtualDeviceFactory : DeviceFactoryBase
    {
        public VirtualDeviceFactory(ICommunicationManager communicationManager, ICommunicationPipeFactory communicationPipeFactory, ISequenceManagerFactory sequenceManagerFactory) :
            base(communicationManager, communicationPipeFactory, sequenceManagerFactory)
        {
            // These three strings are the PIDs that VirtualDeviceDetector.AttachDevice assigns to
            // virtual Astro, PCR and PBB profiles.
            PIDList = new string[] { "99999", "99998", "_PBB_VirtualDevice" };
        }
        protected override bool CreateRadio(out ITorlalioDevice radio, IRadioProfile hwProfile)
        {
            radio = new VirtualTorlalioDevice(hwProfile);

            return true;
        }
    }
}
