/*
 * Full GUI service contract. It adds job, server-status and device operations to the inherited
 * session operations and declares the same callback contract, so clients still receive the same
 * notifications. Jobs are addressed by a Guid work id.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.GuiWcfContract
{
    [ServiceContract(CallbackContract = typeof(IGuiItemChangedCallbackContract))]
    public interface IGuiWcfContract : IExecutorGUIOperation
    {
        #region API

        [OperationContract]
        PACType QueryPACType();

        [OperationContract]
        void ExectueJob(Guid workId);

        [OperationContract]
        void CancelJob(Guid workId);

        [OperationContract]
        bool GetRMServerStatus();

        [OperationContract]
        bool AskDpIfConnectedToServer();

        [OperationContract]
        bool AskDpIfWorkingOnWiredMode();

        [OperationContract]
        bool AtLeastOneJobIsRunning();

        [OperationContract]
        List<DeviceInfo> ScanConnectedDevices(ConnectionType connectionType);
        #endregion
    }
}
