using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// This utility class provides simple lookup functions for returning network
    /// information.
    /// </summary>
    public class NetworkInfoUtility
    {
        /// <summary>
        /// GetLocalHostName
        /// </summary>
        /// <returns> Machine DNS host name</returns>
        public static string GetLocalHostName()
        {
            return Dns.GetHostName();
        }

        /// <summary>
        /// Gets the fully qualified host name 
        /// </summary>
        /// <returns> Fully qualified host name</returns>
        public static string GetLocalHostFQDN()
        {
            // Built from the DNS host name plus the IP domain name when one is set.
            string machineFQDN = string.Empty;
            string domainName = string.Empty;

            try
            {
                domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
            catch (Exception ex)
            {
                //The Exception is eaten up here and we throw a new exception to wrap up the actual exception.
                throw new Exception("Error retreiving the machine domain name - " + ex.Message, ex);
            }

            try
            {
                machineFQDN = Dns.GetHostName();

                // Appends the domain only if it is not already there. The test is
                // case-insensitive, e.g. "pc1" with domain "corp.local" gives "pc1.corp.local",
                // while "PC1.CORP.LOCAL" is left as it is.
                if (!string.IsNullOrEmpty(domainName) && !machineFQDN.ToUpperInvariant().EndsWith("." + domainName.ToUpperInvariant(), StringComparison.Ordinal))
                {
                    machineFQDN = machineFQDN + "." + domainName;
                }
            }
            catch (Exception ex)
            {
                //The Exception is eaten up here and we throw a new exception to wrap up the actual exception.
                throw new Exception("Error while retreiving the local host fqdn - " + ex.Message, ex);
            }

            // Any failure is rethrown wrapped in a plain Exception, with the original kept as the
            // inner exception.
            return machineFQDN;
        }

        /// <summary>
        /// Returns whether hostname is local host
        /// </summary>
        /// <param name="hostname">Input fully qualified host name</param>
        /// <returns> Returns whether hostname is local host</returns>
        public static bool IsLocalHost(string hostname)
        {
            //Going by assumption that all connections from localhost would have 127.0.0.1 as the address 
            //										 Or
            //										 ::1 if IPv6
            bool bRet = false;

            //Validate the hostname passed...
            if (!string.IsNullOrEmpty(hostname))
            {
                // Checks run from cheapest to most costly: the literal "localhost", then the bare
                // host name, then the FQDN, and only then DNS resolution of both names.
                try
                {
                    if (!string.Equals(hostname, "localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        //machine host_name set with dns
                        string localhostName = Dns.GetHostName();
                        if (!string.Equals(hostname, localhostName, StringComparison.OrdinalIgnoreCase))
                        {
                            string localHostFQDN = NetworkInfoUtility.GetLocalHostFQDN();
                            if (!string.Equals(hostname, localHostFQDN, StringComparison.OrdinalIgnoreCase))
                            {
                                // Both lookups can throw for unknown names; the catch below turns
                                // that into false.
                                IPAddress[] localhostNameIPAddress = Dns.GetHostAddresses(localhostName);
                                IPAddress[] hostnameIPAddress = Dns.GetHostAddresses(hostname);

                                if (hostnameIPAddress != null)
                                {
                                    //Traverse all address for the hostname and not just the first one...
                                    foreach (IPAddress hostnameIP in hostnameIPAddress)
                                    {
                                        // A loopback address in the resolved set is enough to
                                        // count the host as local.
                                        if (IPAddress.IsLoopback(hostnameIP))
                                        {
                                            //Loop back check (Will hit if IPv6 is disabled)
                                            bRet = true;
                                            break;
                                        }
                                        else if (localhostNameIPAddress != null)
                                        {
                                            //This will hit only if IPv6 is enabled...
                                            //We need to traverse thru all entries in the local host as many virtual
                                            //adapters and other interfaces might be active....
                                            //checking for all combinations....                                        
                                            foreach (IPAddress localIP in localhostNameIPAddress)
                                            {
                                                // Addresses are compared as text, so the same
                                                // address must format the same way on both sides to
                                                // match.
                                                if (string.Equals(localIP.ToString(), hostnameIP.ToString(), StringComparison.OrdinalIgnoreCase))
                                                {
                                                    bRet = true;
                                                    break;
                                                }
                                            }

                                            // Stops the outer loop as soon as the inner loop has
                                            // found a match.
                                            if (bRet)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                bRet = true;
                            }
                        }
                        else
                        {
                            bRet = true;
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    // Assuming it is not called from local host
                    Console.WriteLine("Local host validation exception - Assuming the host is not local..." + ex.Message, ex);
                }
            }

            // Empty or null input, and any resolution exception, give false.
            return bRet;
        }
    }
}
