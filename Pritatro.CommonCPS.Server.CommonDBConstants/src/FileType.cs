namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// The kind of a file stored on the RM server for a job.
    /// </summary>
    [System.Serializable]
    public enum FileType
    {
        PBA
    }
}
