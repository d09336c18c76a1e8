/*
 * Extends ServiceController with a CommandLine property that reads the installed service's binary
 * path, arguments included, from the Service Control Manager. It calls the Win32
 * QueryServiceConfig function twice: first with no buffer to learn the size, then with an
 * unmanaged buffer of that size whose contents are marshalled into QUERY_SERVICE_CONFIG. Both the
 * buffer and the service handle are released in finally blocks, even on failure.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace Pritatro.DPCommon.CommonUtility
{
    public class ExecutorServiceController : ServiceController
    {
        public ExecutorServiceController(string serviceName)
            : base(serviceName)
        { }

        /// <summary>
        /// The Win32 error the size probe is expected to produce; anything else is treated as a
        /// real failure.
        /// </summary>
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        public string CommandLine
        {
            get
            {
                System.IntPtr serviceHandle = System.IntPtr.Zero;
                SafeHandle ownedHandle = null;
                try
                {
                    ownedHandle = ServiceHandle;
                    serviceHandle = ownedHandle.DangerousGetHandle();
                    int bytesNeeded;
                    // A zero-size buffer makes the call fail and report the required size in
                    // bytesNeeded.
                    NativeMethods.QueryServiceConfig(serviceHandle, (IntPtr)0, 0, out bytesNeeded);

                    if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "QueryServiceConfig failed.");

                    IntPtr ptr = IntPtr.Zero;
                    try
                    {
                        // The buffer must hold the structure plus the strings it points to, which
                        // is why its size comes from the probe rather than from the structure
                        // size.
                        ptr = Marshal.AllocHGlobal((IntPtr)bytesNeeded);

                        if (!NativeMethods.QueryServiceConfig(serviceHandle, ptr, bytesNeeded, out bytesNeeded))
                            throw new Win32Exception(Marshal.GetLastWin32Error(), "QueryServiceConfig failed.");

                        QUERY_SERVICE_CONFIG config = new QUERY_SERVICE_CONFIG();

                        // Copies the fixed fields and turns the LPWStr pointers into managed
                        // strings, so the returned string stays valid after the buffer is freed.
                        Marshal.PtrToStructure(ptr, config);

                        return config.lpBinaryPathName;
                    }
                    finally
                    {
                        if (ptr != IntPtr.Zero)
                            Marshal.FreeHGlobal(ptr);
                    }
                }
                finally
                {
                    if (ownedHandle != null)
                        ownedHandle.Dispose();
                }
            }
        }

        #region Native Methods

        /// <summary>
        /// Field order and types follow the Win32 QUERY_SERVICE_CONFIG layout; it is a class so
        /// that PtrToStructure can fill an existing object.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class QUERY_SERVICE_CONFIG
        {
            public int dwServiceType;
            public int dwStartType;
            public int dwErrorControl;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpBinaryPathName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpLoadOrderGroup;
            public int dwTagId;
            /// <summary>
            /// Kept as a raw pointer because the value is a double-null-terminated list, which
            /// LPWStr marshalling would cut off at the first name.
            /// </summary>
            public IntPtr lpDependencies;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpServiceStartName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDisplayName;
        }

        private static class NativeMethods
        {
            [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", CharSet = CharSet.Unicode, SetLastError = true)]
            [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
            public static extern bool CloseServiceHandle(IntPtr handle);

            [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern bool QueryServiceConfig(IntPtr serviceHandle, IntPtr query_service_config_ptr, int bufferSize, out int bytesNeeded);
        }

        #endregion
    }

}
