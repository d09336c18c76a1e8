namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// How a configuration's top set is copied. The RM server stores the values; these programs name none.
    /// </summary>
    [System.Serializable]
    public enum CopySetOptions
    {
    }
}
