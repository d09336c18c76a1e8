/*
 * Duplex contract for client sessions: a client opens and ends a session by its Guid and can ping
 * the service. Through the callback contract, each client supplies an
 * IGuiItemChangedCallbackContract implementation to receive notifications.
 */
using System;
using System.ServiceModel;

namespace Pritatro.Common.GuiWcfContract
{
    [ServiceContract(CallbackContract = typeof(IGuiItemChangedCallbackContract))]
    public interface IExecutorGUIOperation
    {
        [OperationContract]
        void OpenSession(Guid clientId);

        [OperationContract]
        void EndSession(Guid clientId);

        [OperationContract]
        bool Ping(Guid clientId);

        [OperationContract]
        int PingRMServer(string ITMServerName, string ITMServerPort, string oneTimePassword, bool serviceMode,
            string SelectedAuthMethod);
    }

}
