namespace Pritatro.Common.Communication
{
    /// <summary>
    /// Values start at 10 and are set explicitly, so they stay stable across releases; renumbering
    /// or inserting a member between them would change the codes other parties read for the same
    /// termination reason.
    /// </summary>
    public enum TerminationReasonCode
    {
        /// <summary>
        /// Job completed successfully.
        /// </summary>
        JobComplete = 10,

        /// <summary>
        /// The session is aborted by server.
        /// The server may notify this to the client by closing the web socket connection
        /// instead of sending StatusMessage with TermsReason == SessionAbort
        /// </summary>
        SessionAbort = 11,

       /// <summary>
        /// The client is inactive for too long and the session timed out.
        /// </summary>
        InactivityTimerExpired = 12,

       /// <summary>
        /// The client has performed user initiated factory reset.
        /// </summary>
       FactoryReset = 13,

       /// <summary>
        /// No job available
        /// </summary>
        HaveNoJob = 14,
    }
}
