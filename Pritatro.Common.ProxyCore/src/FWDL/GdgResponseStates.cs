namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    /// Session status texts of the GDG replies; the controller and the monitor compare the reply's
    /// status with a member's name.
    /// </summary>
    public enum GdgResponseStates
    {
        PENDING_START,
        Failed
    }

    /// <summary>
    /// Error code texts of the GDG error replies, compared by name.
    /// </summary>
    public enum GdgErrorResponseStates
    {
        SESSION_ALREADY_TERMINATED,
        START_FAILED,
        BROADCAST_END_MISMATCH,
        SESSION_DOES_NOT_EXIST,
        START_IN_PROGRESS
    }
}
