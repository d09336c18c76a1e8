namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The kind of package a batch job applies to radios.
    /// </summary>
    [System.Serializable]
    public enum PackageType
    {
        FeatureSetPackage,
        CodePlugPackage,
        FirmwarePackage,
        PhysicalInfoPackage,
        RadioIDPackage
    }
}
