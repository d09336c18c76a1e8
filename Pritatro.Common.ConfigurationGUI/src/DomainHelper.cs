/*
 * Reports whether the local computer is joined to a domain by asking the Windows network API for
 * its join status.
 */
using System;

namespace Pritatro.Common.ConfigurationGUI
{
    public class DomainHelper
    {
        public static bool IsInDomain()
        {
            NativeMethods.NetJoinStatus status;
            IntPtr pDomain;
            int ret = NativeMethods.NetGetJoinInformation(null, out pDomain, out status);
            // The returned name buffer is freed before the return code is checked, so it is
            // released when the call fails as well.
            if (pDomain != IntPtr.Zero)
            {
                NativeMethods.NetApiBufferFree(pDomain);
            }

            if (ret == NativeMethods.ERROR_SUCCESS)
            {
                return status == NativeMethods.NetJoinStatus.NetSetupDomainName;
            }
            else
            {
                // Any return code other than success becomes a general exception, so callers get
                // an exception rather than false.
                throw new Exception("Domain Info Get Failed");
            }
        }
    }
}
