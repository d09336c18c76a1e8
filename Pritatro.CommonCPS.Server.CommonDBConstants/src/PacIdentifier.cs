namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The PAC a client or event belongs to, as the RM server identifies it.
    /// </summary>
    [System.Serializable]
    public enum PacIdentifier
    {
        INVALID_WIN_USERNAME
    }
}
