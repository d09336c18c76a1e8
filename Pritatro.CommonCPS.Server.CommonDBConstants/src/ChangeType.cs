namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// How a record changed.
    /// </summary>
    [System.Serializable]
    public enum ChangeType
    {
        AutoDeleted
    }
}
