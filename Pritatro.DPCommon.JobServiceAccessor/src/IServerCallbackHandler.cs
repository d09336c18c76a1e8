/*
 * Single-method contract for receiving server-pushed event objects through OnServerEvent.
 */
using Pritatro.CommonCPS.Server.JobServerContract;
using Pritatro.Common.CommonEntity;

namespace Pritatro.DPCommon.JobServiceAccessor
{
    public interface IServerCallbackHandler
    {
        void OnServerEvent(IEventObject evtObj);
    }
}
