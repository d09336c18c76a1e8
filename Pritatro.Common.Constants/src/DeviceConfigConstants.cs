namespace Pritatro.Common.Constants
{
    /// <summary>
    /// Texts the job engine logs in place of device data it does not have.
    /// </summary>
    public static class DeviceConfigConstants
    {
        public const string DATA_NULL = "NULL";
    }
}
