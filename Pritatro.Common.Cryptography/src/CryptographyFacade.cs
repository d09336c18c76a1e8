using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using Pritatro.Common.Cryptography.Exceptions;
using Pritatro.Security.SamlTokenComponent;

namespace Pritatro.Common.Cryptography
{
    /// <summary>
    /// Finds the certificates named by the configuration section "CertificateSection"
    /// (ClientCertificate entries for this client, the ServerCertificate entry for the server identity)
    /// </summary>
    public static class CryptographyFacade
    {
        private const string SectionName = "CertificateSection";
        private const string ClientGroup = "ClientCertificate";
        private const string ServerGroup = "ServerCertificate";

        /// <summary>
        /// Gives the identity the server's certificate proves
        /// </summary>
        public static ServerIdentityProvider GetServerIdentityProvider()
        {
            return new ServerIdentityProvider();
        }

        /// <summary>
        /// Sets the client certificate of a channel factory
        /// </summary>
        public static void SetCertificate(this ChannelFactory factory)
        {
            factory.Credentials.ClientCertificate.Certificate = FindCertificate(ClientGroup);
        }

        /// <summary>
        /// Sets the client certificate of a discovery client
        /// </summary>
        public static void SetCertificate(this DiscoveryClient client)
        {
            client.ChannelFactory.SetCertificate();
        }

        /// <summary>
        /// The one certificate the entries of a group find in their stores
        /// </summary>
        internal static X509Certificate2 FindCertificate(string group)
        {
            var section = ConfigurationManager.GetSection(SectionName) as List<CertificateObj>;
            if (section == null)
            {
                throw new ConfigSectionNotFoundException(SectionName);
            }

            var found = new X509Certificate2Collection();
            bool groupFound = false;
            foreach (var entry in section)
            {
                if (entry == null || entry.certificateType != group)
                {
                    continue;
                }

                groupFound = true;
                var store = new X509Store(entry.storeName, entry.storeLocation);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    found.AddRange(store.Certificates.Find(entry.findType, entry.value, false));
                }
                finally
                {
                    store.Close();
                }
            }

            if (!groupFound)
            {
                throw new CertificateGroupNotFoundException(group);
            }
            if (found.Count == 0)
            {
                throw new NoCertificatesFoundException(group);
            }
            if (found.Count > 1)
            {
                throw new ToManyCertificatesException(group, found.Count);
            }
            return found[0];
        }

        /// <summary>
        /// Endpoint identity of the server, from its configured certificate
        /// </summary>
        public class ServerIdentityProvider
        {
            public EndpointIdentity Get()
            {
                return new X509CertificateEndpointIdentity(FindCertificate(ServerGroup));
            }
        }
    }
}
