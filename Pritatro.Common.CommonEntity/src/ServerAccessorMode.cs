namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// This enum type determine whether to using the RMServer Test EJB
    /// </summary>
    public enum ServerAccessorMode
    {
        /// <summary>
        /// Regular
        /// </summary>
        Regular = 0,

        /// <summary>
        /// Test
        /// </summary>
        Test,

        /// <summary>
        /// Names the command line and settings use for the same modes.
        /// </summary>
        Default = Regular,
        DataCaptureCaseTest = Test,
        NileAccess = Test
    }
}
