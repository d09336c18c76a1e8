namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// How a radio feature may be changed.
    /// </summary>
    [System.Serializable]
    public enum FeatureStatus
    {
        None,
        Disabled,
        Immutable,
        Editable
    }
}
