namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// ASTRO is fixed at 0, and the rest follow it in order.
    /// </summary>
    public enum PACType
    {
        ASTRO = 0,
        PCR,
        TETRA,
        PBB,
        MIXED,
        Converged,

        /// <summary>
        /// The executor's PAC (ASTRO OTAP device programmer): its job executors are keyed on ASTROOTAP.
        /// </summary>
        PACs_Z5M4,
        ASTROOTAP = PACs_Z5M4,
        UNRESTRICT,
    }
}
