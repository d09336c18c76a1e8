namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// How a radio is reached; a set of flags, so a configuration or a job can name several.
    /// The values up to USBOrWIFIOrBT are the RM server's wire values.
    /// </summary>
    [System.Serializable]
    [System.Flags]
    public enum ConnectionMethod
    {
        None = 0,
        WIRED = 1,
        OTAP = 2,
        RRP = 4,
        PROVISIONING = 8,
        DMR3RRP = 16,
        WIFI = 32,
        BLUETOOTH = 64,
        USBOrWIFI = 33,
        USBOrWIFIOrBT = 97,

        /// <summary>
        /// Names callers use for the same methods: work items are created as AIR or Wireless,
        /// executors and resources are keyed on Wireless, OTA and OVER_THE_AIR, and the job
        /// service and downloader test WiFi and Enhanced; all are the over-the-air method.
        /// </summary>
        NONE = None,
        Wired = WIRED,
        USB = WIRED,
        USB_CDC = WIRED,
        PhysicalConnectionUsb = WIRED,
        OTA = OTAP,
        AIR = OTAP,
        Wireless = OTAP,
        WiFi = OTAP,
        Enhanced = OTAP,
        OVER_THE_AIR = OTAP,
        ASTRO_OTAP = OTAP,
        BT = BLUETOOTH,

        /// <summary>
        /// Further methods of their own.
        /// </summary>
        PN = 128,
        HTTP = 256,
        OTC = 512,
        DEVICEID = 1024,
        INSTANT_TRANSMIT_DEVICE = 2048,
        INSTANT_TRANSMIT_SERVER = 4096,
        GINA_APPS = 8192,
        ASTRO25Trunking = 16384,
        RMClient = 32768,
        PhysicalConnectionRtu = 65536,
        CM_Any = 131072,
        CM_Nile = 262144,
        CM_Ethernet_IP = 524288
    }
}
