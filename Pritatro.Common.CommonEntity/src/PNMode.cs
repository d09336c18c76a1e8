namespace Pritatro.Common.CommonEntity
{
    public enum PNMode
    {
        /// <summary>
        /// PN mode: none, with PN or without PN.
        /// </summary>
        None,
        WithPN,
        WithoutPN,

        /// <summary>
        /// Names the settings, the configuration GUI and the job engine use: without OTAP the
        /// radios are reached by IP; the PN server index 0 (none) means without PN (call back by
        /// radio ID, OTAP in the background); a chosen PN server means with PN (daemon).
        /// </summary>
        IP = None,
        Call_Back = WithoutPN,
        OtapWithBg = WithoutPN,
        ID = WithoutPN,
        Daemon = WithPN,
        OtapWithFg = WithPN,
        DPWithPn = WithPN,
        PN_POP25 = WithPN,
        True = WithPN,
        NONAUTO = WithPN,
        FORCE = WithPN
    }
}
