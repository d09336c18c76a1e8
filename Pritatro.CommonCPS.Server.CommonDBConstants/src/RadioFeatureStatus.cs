namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The state of a feature in a radio's feature set.
    /// </summary>
    [System.Serializable]
    public enum RadioFeatureStatus
    {
        None,
        Disabled,
        Enabled
    }
}
