/*
 * P/Invoke declarations for the netapi32 join-status query: NetGetJoinInformation returns
 * ERROR_SUCCESS on success and hands back a domain or workgroup name buffer, which the caller must
 * free with NetApiBufferFree.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritatro.Common.ConfigurationGUI
{
    /// <summary>
    /// netapi32 calls of DomainHelper.
    /// </summary>
    internal static class NativeMethods
    {
        public const int ERROR_SUCCESS = 0;

        public enum NetJoinStatus
        {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int NetGetJoinInformation(string server, out IntPtr domain, out NetJoinStatus status);

        [DllImport("netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr buffer);
    }
}
