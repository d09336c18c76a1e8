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
    }
}
