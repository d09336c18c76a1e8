namespace Pritatro.Executor.CommonUtility
{
    /// <summary>
    /// Represents the validateable partitions available on a radio.
    /// </summary>
    public enum PcrPartition: byte
    {
        /// <summary>
        /// Represents the application partition.
        /// </summary>
        Application = 0x80,

        /// <summary>
        /// Represents the security partition.
        /// </summary>
        Security = 0x81,

        /// <summary>
        /// Represents the tune partition.
        /// </summary>
        Tune = 0x82,

        /// <summary>
        /// Represents the configuration file partition.
        /// </summary>
        Cfs = 0x87,

        /// <summary>
        /// Represents the codeplug partition.
        /// </summary>
        Ucl = 0x93
    }
}
