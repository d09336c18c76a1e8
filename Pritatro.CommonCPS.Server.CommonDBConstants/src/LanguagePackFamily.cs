namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Explicit values keep stored families stable. A new family needs the next unused number.
    /// </summary>
    public enum LanguagePackFamily
    {
        // Start of R01.08.00
        Trbo = 0,
        Paradise = 1,

        // Start of GCDWS61.02.00
        Malta = 2,
        // End of GCDWS61.02.00
    }
}
