namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This emun types tell the executor job type
    /// </summary>
    public enum ExecutorJobType
    {
        /// <summary>
        /// Read type
        /// </summary>
        Read = 0,

        /// <summary>
        /// Write type
        /// </summary>
        Write,

        /// <summary>
        /// Version type
        /// </summary>
        Version,

        /// <summary>
        /// Undefine type
        /// </summary>
        Undefined,
    }
}
