namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// What a device identifier in a job query names: the radio itself, or the radio as the
    /// device programmer knows it.
    /// </summary>
    [System.Serializable]
    public enum DeviceIDType
    {
        DeviceID,
        ProxyDeviceID
    }
}
