using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel.CallBacks;
using Pritatro.CommonCPS.Server.ServiceModel.CallBack;

namespace Pritatro.CommonCPS.ServerCallbackContract
{
    /// <summary>
    /// Callback contract of the job server: the events it pushes to a connected client
    /// </summary>
    public interface IServerCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnServerEvent(ClientEventInfo e);

        [OperationContract(IsOneWay = true)]
        void OnRMServerEvent(ServerEventInfo e);
    }
}
