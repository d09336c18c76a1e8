using System;

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// How a radio is reached. The values are those the monitor's service reference mirrors; the
    /// other names are the ones other parts use for the same links (NETWORK, Network and Wireless
    /// are the OTAP link, RRP the DMR3 network link).
    /// </summary>
    [Flags]
    public enum ConnectionType
    {
        None = 0,
        NO_CONNECTION = None,
        VCOM = 1,
        USB = VCOM,
        CPS_LOCAL_USB = VCOM,
        RS232 = 2,
        NetAdapter = 4,
        CONNECTION_TYPE_ETHERNET_DISCOVERY = NetAdapter,
        LENetwork = 8,
        CONNECTION_TYPE_ETHERNET_TRUNKING = LENetwork,
        Otap = 16,
        NETWORK = Otap,
        Network = Otap,
        Wireless = Otap,
        CONNECTION_TYPE_OTAP_TRUNKING = Otap,
        Bluetooth = 32,
        CONNECTION_TYPE_BLUETOOTH_CONVENTIONAL = Bluetooth,
        WIFI = 64,
        CONNECTION_TYPE_WIFI_TRUNKING = WIFI,
        Fudally = 128,
        Provisioning = 256,
        DMR3Network = 512,
        RRP = DMR3Network,
        VirtualConnection = 1024,
        CDMA = 2048,
        CONNECTION_TYPE_PN = 8192,
        USBBB = 16384,
        MMC = 32768,
        Any = 65535,
        Bootstrap = 65536,
    }

    /// <summary>
    /// The link an OTAP radio is reached over.
    /// </summary>
    public enum OTAPConnectionType
    {
        NONE = 0,
        DirectOTAP,
        TCP,
        UDP,
        Proxy,
        Subscriber,
        BLE,
        RF,
    }

    /// <summary>
    /// Radio product families. The names are also the JSON values AMP radios report.
    /// </summary>
    [Flags]
    public enum ProductFamily
    {
        UNKNOWN = 0,
        ASTRO25 = 1,
        Astro = ASTRO25,
        PROD_TYPE_ASTRO = 2,
        PMD_PRODUCT_FAMILY_ASTRO_LEGACY = PROD_TYPE_ASTRO,
        PROD_TYPE_STAR_ASTRO = 4,
        ASTRO_MASTERCOM = 8,
        XPR_Satellite = 32,
        ProductFamilies_IVISTAR = 64,
        ProductFamilies_IVISTAR_FB = 128,
        ProductFamilies_PALLADIO = 256,
        ProductFamilies_SAGAMORE = 512,
    }

    /// <summary>
    /// Families compared with DeviceInfo.Family.
    /// </summary>
    public static class DeviceFamily
    {
        public const ProductFamily RRP = ProductFamily.ProductFamilies_IVISTAR;
        public const ProductFamily RRP_KINETIS_HOST = ProductFamily.ProductFamilies_IVISTAR_FB;
    }

    /// <summary>
    /// The operation a radio session is opened for. Names that stand for the same operation share
    /// a value, so a session opened under one name closes under the other.
    /// </summary>
    public enum RadioOperation
    {
        None = 0,
        Read,
        READ_RADIO = Read,
        RI_RADIO_RAW_READ = Read,
        Write,
        RI_RADIO_WRITE = Write,
        FragmentRead,
        GoSecure,
        DeviceClone,
        UnSecure,
        ReadDeviceInfo,
        READ_DEVICE_INFO = ReadDeviceInfo,
        UpgradeFirmware,
        RW_WRITE_WIRELESS_FW = UpgradeFirmware,
        DETECTONLY,
    }

    public enum ProgressStatus
    {
        None = 0,
    }

    public enum RadioState
    {
        Normal = 0,
        CPS,
    }

    public enum RRPWorkMode
    {
        Normal = 0,
        FlexTest,
    }

    public enum ProgrammingStatus
    {
        NotStarted = 0,
        InProgress,
        Completed,
    }

    public enum DeviceControlOperationType
    {
        None = 0,
    }

    public enum DeviceControlResult
    {
        Success = 0,
        Failure,
    }

    /// <summary>
    /// How the TLS material authenticates: a pre-shared key (both names) or a certificate.
    /// </summary>
    public enum AuthenticationType : short
    {
        AUTH_TYPE_PSK = 0,
        PRESHAREKEY = AUTH_TYPE_PSK,
        AUTH_TYPE_CERTIFICATE = 1,
        PASSWORD_INDEX = 2,
    }

    /// <summary>
    /// Form of a certificate file: PFX (PKCS#12) or PEM.
    /// </summary>
    public enum StreamType
    {
        PFX = 0,
        PEM,
    }

    public enum WorkMode
    {
        NORMAL_MODE = 0,
        SHARED,
    }
}

namespace Pritatro.Common.Communication.CommonUtil
{
    /// <summary>
    /// The security a TLS link is set up with, passed as an int secMode.
    /// </summary>
    public enum SecurityModeTypes
    {
        PSK = 0,
        PSK_WITH_NULL,
        PSK_OR_NULL,
        ECC,
        PSK_AND_RSA,
        PSK_WITH_NULL_AND_RSA,
    }
}
