namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The kind of a stored data-mining query. The RM server stores the values; these programs name none.
    /// </summary>
    [System.Serializable]
    public enum DataMiningQueryType
    {
    }
}
