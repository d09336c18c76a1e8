namespace Pritatro.Common.CommonEntity
{
    public enum ServerHostType
    {
        /// <summary>
        /// Host role: JP, DP or mixed.
        /// </summary>
        JP,
        DP,
        Mixed,

        /// <summary>
        /// The executor's host type is fixed to Host5611: the device programmer, which the RM
        /// server client checks as Server (open a DP session) and SingleHost (take server events).
        /// </summary>
        Host5611 = DP,
        Server = DP,
        SingleHost = DP,
        LWS_SERVER,
        RMServer,
    }
}
