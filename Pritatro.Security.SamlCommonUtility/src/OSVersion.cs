using System.Runtime.InteropServices;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// Operating system versions told apart by OSUtility.GetOSVersion, oldest first
    /// </summary>
    public enum OSVersion
    {
        Unknown,
        Windows_95,
        Windows_98,
        Windows_98_SE,
        Windows_NT_3_51,
        Windows_NT_4_0,
        Windows_2000,
        Windows_XP_or_2003,
        Windows_Vista_or_2008,
        Windows_Vista_SP2_or_2008_SP2,
        Windows_7_or_2008R2,
        Windows_8_or_2012_and_Above
    }

    /// <summary>
    /// Lowest OS version that carries each network stack
    /// </summary>
    public static class NwStackMode
    {
        /// <summary>
        /// .NET 4.5 (token based channels)
        /// </summary>
        public const OSVersion NetFx45 = OSVersion.Windows_Vista_SP2_or_2008_SP2;

        /// <summary>
        /// WCF of .NET 4.8 (websocket channels)
        /// </summary>
        public const OSVersion Wcf48 = OSVersion.Windows_8_or_2012_and_Above;
    }

    /// <summary>
    /// Named OS versions
    /// </summary>
    public static class OSVersionInfo
    {
        /// <summary>
        /// Windows 10 (major version 10) is reported as Windows_8_or_2012_and_Above
        /// </summary>
        public const OSVersion Windows10 = OSVersion.Windows_8_or_2012_and_Above;
    }

    /// <summary>
    /// kernel32 OSVERSIONINFOEX, filled by GetVersionEx
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct OSVERSIONINFO
    {
        public int dwOSVersionInfoSize;
        public int dwMajorVersion;
        public int dwMinorVersion;
        public int dwBuildNumber;
        public int dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public short wServicePackMajor;
        public short wServicePackMinor;
        public short wSuiteMask;
        public byte wProductType;
        public byte wReserved;
    }
}
