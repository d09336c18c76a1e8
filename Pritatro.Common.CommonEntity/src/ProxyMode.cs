namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Proxy Mode, valid value are Wired, Wireless, RRP, Mixed
    /// </summary>
    public enum ProxyMode
    {
        /// <summary>
        /// Proxy connection modes: wired, wireless, RRP or mixed.
        /// </summary>
        Wired,
        Wireless,
        RRP,
        Mixed,
        Websocket
    }
}
