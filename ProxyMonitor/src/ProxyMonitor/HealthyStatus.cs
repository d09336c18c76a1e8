namespace ProxyMonitor
{
    /// <summary>
    /// State of the monitor's channel to the executor's GUI service.
    /// </summary>
    public enum HealthyStatus
    {
        WorkWell,
        CanNotContactProxyService,
        CertificatError,
        CommunicationChannelFaulted,
        ReceiveDataError,
        ReceiveDataTimeout,
        UnknownError
    }
}
