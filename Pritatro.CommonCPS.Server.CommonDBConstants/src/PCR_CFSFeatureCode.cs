namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// PCR feature codes, as numbers the RM server stores; the device programmer names none.
    /// </summary>
    [System.Serializable]
    public enum PCR_CFSFeatureCode
    {
    }
}
