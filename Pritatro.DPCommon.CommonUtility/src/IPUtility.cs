/*
 * Decides whether a host name or IP address string refers to the local machine. Loopback addresses
 * match at once. Anything else is looked up in a set holding the machine name, the DNS host name
 * and its addresses, and "localhost". That set is built on demand and kept in a MemoryCache for
 * five minutes, and a network address change evicts it so the next lookup rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Caching;

namespace Pritatro.DPCommon.CommonUtility
{
    public class IPUtility
    {
        private static IPUtility _instance = null;
        private const string localHostNamesAndAddresses = "localHostNamesAndAddresses";
        /// <summary>
        /// This is an absolute expiry: the set is rebuilt at most five minutes after it was built,
        /// whether or not it was used in between.
        /// </summary>
        private readonly TimeSpan Expiration = TimeSpan.FromMinutes(5);
        private object lock_LocalHostNamesAndAddresses = new object();

        private Lazy<MemoryCache> cacheLazy = new Lazy<MemoryCache>(
            () =>
            {
                NameValueCollection config = new NameValueCollection();
                config.Add("CacheMemoryLimitMegabytes", "100");
                return new MemoryCache("IPUtility", config);
            });

        private IPUtility()
        {
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(AddressChangedCallback);    
        }

        // Define the network event callbacks.
        private void AddressChangedCallback(object sender, EventArgs e)
        {
            lock (lock_LocalHostNamesAndAddresses)
            {
                cacheLazy.Value.Remove(localHostNamesAndAddresses);
            }
        }

        public static IPUtility Instance()
        {
            if (_instance == null)
            {
                _instance = new IPUtility();
            }

            return _instance;
        }

        private HashSet<string> LocalHostNamesAndAdresses
        {
            get
            {
                lock (lock_LocalHostNamesAndAddresses)
                {
                    // Checking, building and reading all happen under the same lock that the
                    // address-change handler takes, so an eviction cannot land between the steps.
                    if (!cacheLazy.Value.Contains(localHostNamesAndAddresses))
                    {
                        HashSet<string> hashSet = new HashSet<string>();
                        // Names are lower-cased to match the lower-cased lookup in
                        // IsLocalIpAddress; addresses are stored in the form IPAddress.ToString
                        // gives.
                        hashSet.Add(Environment.MachineName.ToLowerInvariant());
                        IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                        hashSet.Add(hostEntry.HostName.ToLowerInvariant());
                        foreach (IPAddress ip in hostEntry.AddressList)
                            hashSet.Add(ip.ToString());
                        hashSet.Add("localhost");

                        cacheLazy.Value.Add(localHostNamesAndAddresses, hashSet, DateTimeOffset.UtcNow.Add(Expiration));
                    }
                    return cacheLazy.Value.Get(localHostNamesAndAddresses) as HashSet<string>;
                }
            }
        }

        public bool IsLocalIpAddress(string hostNameOrAddress)
        {
            IPAddress address = null;

            if (IPAddress.TryParse(hostNameOrAddress, out address) && IPAddress.IsLoopback(address))
                return true;

            // This is an exact string match after lower-casing, so an address written differently
            // from IPAddress.ToString is not found.
            if (LocalHostNamesAndAdresses.Contains(hostNameOrAddress.ToLowerInvariant()))
                return true;

            return false;
        }
    }
}
