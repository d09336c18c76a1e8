using System;

namespace Pritatro.DPCommon.CommonUtility
{
    public static class FullyQualifiedDomainName
    {
        /// <summary>
        /// Appends the domain unless the host name already ends with it, e.g. "pc1" and
        /// "corp.local" give "pc1.corp.local".
        /// </summary>
        public static string GetFQDN()
        {
            string domainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = System.Net.Dns.GetHostName();
            domainName = "." + domainName;
            if (domainName != "." && !hostName.EndsWith(domainName, StringComparison.Ordinal))  // if hostname does not already include domain name
            {
                hostName += domainName;   // add the domain name part
            }
            return hostName;                    // return the fully qualified name
        }
    }
}
