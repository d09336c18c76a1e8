/*
 * Shared static state: a channel-down signal set by JobViewModel, a base timeout in milliseconds,
 * and a service name.
 */
using System.Threading;



namespace ProxyMonitor
{
    public static class GlobalVaribles
    {
        public static AutoResetEvent channelChecker = new AutoResetEvent(false);
        public static int timeOutMilliSeconds = 60000;
        public static string serviceName = "PritatroAPXRMDeviceProgrammer";
    }
}
