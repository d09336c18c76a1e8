namespace Pritatro.Common.Proxy.CCCAdapter
{
    /// <summary>
    /// Receives the radio events the CCC adapter passes on.
    /// </summary>
    public interface ICCCDeviceEventHandler
    {
        void OnDeviceEvent(CCCDeviceEventArgs evtArgs);
    }
}
