/*
 * Forwards each server-to-client WCF callback to whatever handler is attached. It raises the
 * handler on the WCF calling thread, because the synchronization context is switched off.
 */
using System;
using System.ServiceModel;
using Pritatro.Common.GuiWcfContract;

namespace Pritatro.Common.ConfigurationGUI.GuiWcfContractCallBack
{
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class GUIWCFCallBack : IGuiItemChangedCallbackContract
    {
        public EventHandler<GuiItemChangedEventArgs> GUIWCFCallBackEventHandler { get; set; }

        public void GuiItemChangedCallbackMethod(GuiItemChangedEventArgs changedEvent)
        {
            GUIWCFCallBackEventHandler?.Invoke(this,changedEvent);
        }
    }
}
