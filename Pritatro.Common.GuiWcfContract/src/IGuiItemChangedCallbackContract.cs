/*
 * Implemented by clients to receive notifications; the call is one-way, so the service does not
 * wait for a reply.
 */
using System.ServiceModel;

namespace Pritatro.Common.GuiWcfContract
{  
    public interface IGuiItemChangedCallbackContract
    {
        [OperationContract(IsOneWay = true)]
        void GuiItemChangedCallbackMethod(GuiItemChangedEventArgs guiItemChangedEvent);
    }
}
