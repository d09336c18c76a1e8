namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The kind of client that opens a session on the RM server.
    /// </summary>
    [System.Serializable]
    public enum ClientType
    {
        DP
    }
}
