namespace Pritatro.Common.Communication
{
    /// <summary>
    /// The single member is fixed at 10, so any added reset reasons need their own explicit values.
    /// </summary>
    public enum FactorResetReasonCode
    {
        /// <summary>
        /// The client performs a factory reset to administratively force
        /// re-establishment of a new AMP session.A STOP message is sent immediately
        /// before the factory reset is actually performed.
        /// </summary>
        AdminFactoryReset = 10,
    }
}
