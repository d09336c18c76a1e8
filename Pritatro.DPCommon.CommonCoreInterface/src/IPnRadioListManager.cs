/*
 * Contract for running PN radio list processing between a start and a stop, checking a radio's
 * status within a talk group to update progress.
 */
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.DPCommon.CommonCoreInterface
{
    public interface IPnRadioListManager
    {
        bool StartPnRadioListProcessing();
        void ProcessPNList();
        void StopPnRadioListProcessing();
        void CheckRadioStatusAndUpdateProgress(int talkGroup, DeviceInfo radioItem);
    }
}
