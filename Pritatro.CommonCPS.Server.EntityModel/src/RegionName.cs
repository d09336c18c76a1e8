namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// The region a radio is built for.
    /// </summary>
    [System.Serializable]
    public enum RegionName
    {
        REGION_NA,
        REGION_NA_NPSPAC,
        REGION_EU,
        REGION_MIDDLE_EAST,
        REGION_ASIA
    }
}
