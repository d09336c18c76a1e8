namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// How a business-logic node's data may be used.
    /// </summary>
    [System.Serializable]
    public enum DataUsage
    {
        READWRITE
    }
}
