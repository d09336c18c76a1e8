/*
 * Forwards operation progress percentages to the GUI item of one work GUID; the status argument is
 * ignored.
 */
using System;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.UIController;
using IOperationEventHandler = Pritatro.DPCommon.CommonCoreInterface.IOperationEventHandler;

namespace Pritatro.Common.ProxyCore.Processor
{
    internal class OperationProgress : IOperationEventHandler
    {
        /// <summary>
        /// Identifies the GUI item updated on every progress callback; fixed at construction.
        /// </summary>
        readonly Guid _guid;
        readonly GUIManager _guiManager;

        public void OnProgress(int progress, ProgressStatus evtArgs)
        {
            _guiManager.UpdateGUIItemsProgress(_guid, progress);
        }

        public OperationProgress(Guid guid, GUIManager guiManager)
        {
            _guid = guid;
            _guiManager = guiManager;
        }
    }
}
