namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Whether a compatible configuration must be for a portable or a mobile radio.
    /// </summary>
    [System.Serializable]
    public enum PortableOrMobileEnum
    {
        None
    }
}
