namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// ASTRO radio option IDs, as numbers the RM server stores; the device programmer names none.
    /// </summary>
    [System.Serializable]
    public enum ASTRO_OptionIDs
    {
    }
}
