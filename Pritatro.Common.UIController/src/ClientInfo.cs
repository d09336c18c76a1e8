/*
 * Holds one GUI client's id and callback channel, and takes the client out of GUIClientManager's
 * registry when that channel closes or faults.
 */
using System;
using Pritatro.Common.CommonLog;
using Pritatro.Common.GuiWcfContract;
namespace Pritatro.Common.UIController
{
    public class ClientInfo
    {
        private readonly GUIClientManager _guiClientManager;
        private readonly ICommonLog _logger;

        public ClientInfo(Guid clientId, IGuiItemChangedCallbackContract callback, GUIClientManager guiClientManager,ICommonLog logger)
        {
            this.ClientId = clientId;
            this.ClientCallback = callback;
            _guiClientManager = guiClientManager;
            _logger = logger;
            // Closed and Faulted go to one handler, so either event ends the registration; a null
            // callback gets no handlers.
            if (callback != null)
            {
                ((System.ServiceModel.ICommunicationObject)callback).Closed += new EventHandler(clientChannel_Closed);
                ((System.ServiceModel.ICommunicationObject)callback).Faulted += new EventHandler(clientChannel_Closed);
            }
        }
        void clientChannel_Closed(Object sender, EventArgs e)
        {
            // The null check makes the handler act once even if both events fire, because the
            // first run clears ClientCallback.
            if (ClientCallback != null)
            {
                _logger.Loging("A channel Closed.", LogLevel.Info);
                this.ClientCallback = null;
                _guiClientManager.RemoveClient(this.ClientId);
            }
        }

        public Guid ClientId { get; set; }
        public IGuiItemChangedCallbackContract ClientCallback { get; set; }
    }
}
