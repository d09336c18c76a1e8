using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// This abstract class implements name/sid resolution utilities.
    /// </summary>
    public abstract class NameResolver
    {
        private const int WIN32_NO_ERROR = 0;
        /// <summary>
        /// Win32 error codes returned when the first sizing call fails.
        /// </summary>
        private const int WIN32_ERROR_INSUFFICIENT_BUFFER = 122;
        private const int WIN32_ERROR_INVALID_FLAGS = 1004;

        /// <summary>
        /// Category of security identifier
        /// </summary>
        public enum SID_NAME_USE
        {
            /// <summary>SidTypeUser</summary>
            SidTypeUser = 1,
            
            /// <summary>SidTypeGroup</summary>
            SidTypeGroup,
     
            /// <summary>SidTypeDomain</summary>
            SidTypeDomain,
     
            /// <summary>SidTypeAlias</summary> 
            SidTypeAlias,
     
            /// <summary>SidTypeWellKnownGroup</summary> 
            SidTypeWellKnownGroup,
     
            /// <summary>SidTypeDeletedAccount</summary>
            SidTypeDeletedAccount,
     
            /// <summary>SidTypeInvalid</summary> 
            SidTypeInvalid,
     
            /// <summary>SidTypeUnknown</summary>
            SidTypeUnknown,
     
            /// <summary>SidTypeComputer</summary>
            SidTypeComputer
        }

        private static class NativeMethods
        {
            /// <summary>
            /// The P/Invoke signature uses Unicode strings; SetLastError allows GetLastWin32Error
            /// after the call.
            /// </summary>
            [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern bool LookupAccountName(
                  [MarshalAs(UnmanagedType.LPWStr)] string lpSystemName,
                  [MarshalAs(UnmanagedType.LPWStr)] string lpAccountName,
                  [MarshalAs(UnmanagedType.LPArray)] byte[] Sid,
                  ref uint cbSid,
                  [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ReferencedDomainName,
                  ref uint cchReferencedDomainName,
                  out SID_NAME_USE peUse);

            /// <summary>
            /// Declared here but not called in this class.
            /// </summary>
            [DllImport("kernel32.dll")]
            public static extern IntPtr LocalFree(IntPtr hMem);
        }

        /// <summary>
        /// Returns whether a name can be resolved to a SID.
        /// </summary>
        /// <param name="systemName">Host/domain name to perform resolution on.</param>
        /// <param name="accountName">Application, user, or group name to be resolved.</param> 
        /// <returns>(true/false)</returns>
        public static bool IsNameResolveable(string systemName, string accountName)
        {
            byte[] sid = null;
            uint cbSid = 0;
            StringBuilder referencedDomainName = new StringBuilder(64);  // initial buffer size
            uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;
            SID_NAME_USE sidUse;
            int err = 0;

            // The first call passes a null SID buffer of size 0. It is expected to fail and report
            // the sizes it needs in cbSid and cchReferencedDomainName.
            if (!NativeMethods.LookupAccountName(systemName, accountName, sid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out sidUse))
            {
                err = Marshal.GetLastWin32Error();

                // Only these two errors lead to a retry. Any other error, such as an unknown
                // account, is returned as is.
                if (err == WIN32_ERROR_INSUFFICIENT_BUFFER || err == WIN32_ERROR_INVALID_FLAGS)
                {
                    // expand, reallocate, and retry
                    sid = new byte[cbSid];
                    referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
                    err = 0;

                    // The retry passes the same system name as the first call.
                    if (!NativeMethods.LookupAccountName(systemName, accountName, sid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out sidUse))
                    {
                        err = Marshal.GetLastWin32Error();
                    }
                }
            }

            // True when the first call succeeds or the retry succeeds; false for any error that
            // remains.
            return err == WIN32_NO_ERROR;
        }

        /// <summary>
        /// Returns whether a name can be resolved to a SID.
        /// </summary>
        /// <param name="accountName">Application, user, or group name to be resolved.</param> 
        /// <returns>(true/false)</returns>
        public static bool IsNameResolveable(string accountName)
        {
            // A null system name makes the lookup run on the local machine.
            return IsNameResolveable(null, accountName);
        }

        /// <summary>
        /// Returns SecurityIdentifier by resolving the application, user, or group name.
        /// </summary>
        /// <param name="systemName">Host/domain name to perform resolution on.</param>
        /// <param name="accountName">Application, user, or group name to be resolved.</param>
        /// <param name="outDomainName">ReferencedDomainName needed for some native calls</param>
        /// <returns>SecurityIdentifier</returns>
        public static SecurityIdentifier ResolveName(string systemName, string accountName, out string outDomainName)
        {
            SecurityIdentifier securityIdentifier = null;
            outDomainName = null;
            byte[] sid = null;
            uint cbSid = 0;
            StringBuilder referencedDomainName = new StringBuilder(64);  // initial buffer size
            uint cchReferencedDomainName = (uint)referencedDomainName.Capacity;
            SID_NAME_USE sidUse;
            int err = 0;

            // Same two-step sizing as IsNameResolveable. A SID is produced only when the retry
            // succeeds.
            if (!NativeMethods.LookupAccountName(systemName, accountName, sid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out sidUse))
            {
                err = Marshal.GetLastWin32Error();

                if (err == WIN32_ERROR_INSUFFICIENT_BUFFER || err == WIN32_ERROR_INVALID_FLAGS)
                {
                    // expand, reallocate, and retry.
                    sid = new byte[cbSid];
                    referencedDomainName.EnsureCapacity((int)cchReferencedDomainName);
                    err = 0;

                    // The retry passes the same system name as the first call.
                    if (NativeMethods.LookupAccountName(systemName, accountName, sid, ref cbSid, referencedDomainName, ref cchReferencedDomainName, out sidUse))
                    {
                        outDomainName = referencedDomainName.ToString();
                        securityIdentifier = new SecurityIdentifier(sid, 0);
                    }
                }
            }

            // Returns null, with outDomainName also null, whenever resolution fails.
            return securityIdentifier;
        }
    }
}
